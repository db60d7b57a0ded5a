/*
 * Stores device readings in MySQL and uploads them to a server. DataToProtocols copies a
 * DataToProtocolStruct into a DataToProtocol and hands it to DataRecive.GetBack. GetBack writes
 * the main table on the caller's thread, copies the row into a capped temp table on a pool thread,
 * and may start a background upload. The upload reads the protocol options and either posts form
 * data through WriteToPost and Post or hands the message to the MQTT module, then waits the
 * configured interval. The static flags MQTTstart, OfflineExist and Online and the shared
 * offlinedata queue coordinate these tasks, so payloads whose send failed are resent in order once
 * a later Post succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static InverterEdgeV32netcore.InverterEdgeV32;
using static InverterEdgeV32netcore.MethodLibrary;

namespace InverterEdgeV32netcore
{
    public class EventPublish
    {
        /// <summary>
        ///接受obj并解析传到对应数据库存储
        /// </summary>
        public delegate Task myDelegate(DataToProtocol str);
        /// <summary>
        /// myDelegate returns a Task, but OnMsgComming discards the result of Invoke; with several
        /// subscribers Invoke yields only the last one's Task, so no handler is awaited by the
        /// caller.
        /// </summary>
        public static event myDelegate myEvent;
        static public void OnMsgComming(DataToProtocol devicename)//将数据发送
        {
            // A null message is dropped silently, so nothing is raised for it.
            if (devicename != null)
            {
                myEvent.Invoke(devicename);
            }
        }
        /// <summary>
        /// Carries one reading through the pipeline. Data is the row for the main table, DatatoTemp
        /// the row for the temp table and Datatopost the string copy used to build uploads. URL is
        /// filled in later by GetBackFromProtocol from the protocol options.
        /// </summary>
        public class DataToProtocol
        {
            public string SQLname;
            public string SQLTabelname;
            public ArrayList Data;
            public ArrayList DatatoTemp;
            public Boolean UpData;
            public string DeviceName;
            public string InverterName;
            public string URL;
            public string[] Datatopost;
            public string MQTTtopic;
        }
        /// <summary>
        /// The empty list created first is replaced by the caller's DatatoMySQL, so Data and
        /// DatatoTemp both refer to that same ArrayList rather than to copies.
        /// </summary>
        public static void DataToProtocols(DataToProtocolStruct Data)
        {
            DataToProtocol device = new DataToProtocol();
            device.Data = new ArrayList();
            device.SQLname = Data.SQLname;
            device.SQLTabelname = Data.SQLTableName;
            device.Data = Data.DatatoMySQL;
            device.UpData = Data.Update;
            device.DeviceName = Data.DeviceName;
            device.InverterName = Data.InverterName;
            device.MQTTtopic = Data.MQTTtopic;
            var ttt = new DataRecive();//新建对象
            // With a null DatatoMySQL the reading is neither stored nor uploaded, since GetBack is
            // only called inside this branch.
            if (Data.DatatoMySQL != null)
            {
                // ToArray(typeof(string)) throws InvalidCastException if any element is not a
                // string, so every value in DatatoMySQL must already be a string.
                device.Datatopost = (string[])Data.DatatoMySQL.ToArray(typeof(string));
                device.DatatoTemp = Data.DatatoMySQL;
                DataRecive.GetBack(device);
            }
        }
        /// <summary>
        /// Input shape accepted from callers of DataToProtocols; its fields map one to one onto
        /// DataToProtocol, except that DatatoMySQL feeds Data, DatatoTemp and Datatopost.
        /// </summary>
        public class DataToProtocolStruct
        {
            public string SQLname;
            public string SQLTableName;
            public ArrayList DatatoMySQL;
            public Boolean Update;
            public string DeviceName;
            public string InverterName;
            public string MQTTtopic;
        }
        /// <summary>
        /// True while an upload task from MethodAsync is running; GetBack starts no new upload
        /// until it is cleared, whether that upload goes over HTTP or MQTT.
        /// </summary>
        public static bool MQTTstart = false;
        /// <summary>
        /// True while a resend task from MethodOffline is running, so a second resend is not
        /// started over the same queue.
        /// </summary>
        public static bool OfflineExist = false;
        /// <summary>
        /// Queue of form dictionaries whose send failed. Post and the catch in WriteToPost append
        /// to it, and the resend removes entries from the front; the synchronized wrapper makes
        /// each single Add, RemoveAt or Count call thread-safe across the pool threads.
        /// </summary>
        public static ArrayList offlinedata = ArrayList.Synchronized(new ArrayList());
        /// <summary>
        /// Result of the most recent Post: true after a response was received, false after any send
        /// error.
        /// </summary>
        public static bool Online = false;
        /// <summary>
        /// 接收对接程序处理后的obj等
        /// </summary>
        public class DataToExchange
        {
            /// <summary>
            /// Instance-level counterpart of the static event: subscribers attach to publishevent
            /// on a DataToExchange object, and OnMsgComming forwards non-null messages to them
            /// synchronously.
            /// </summary>
            public delegate void DataToPublish(DataToProtocol value);
            public event DataToPublish publishevent;//对接模板所有数据接口
            public void OnMsgComming(DataToProtocol devicename)//将数据发送
            {
                if (devicename != null)
                {
                    publishevent(devicename);
                }
            }
        }
        public static bool test = false;
        /// <summary>
        ///handle存储，发送post等
        /// </summary>
        public class DataRecive
        {
            public static void GetBack(DataToProtocol msg)//数据返回模块进行存数据库及argetbackprotocol然后发送
            {
                // WriteToMySQL runs on the caller's thread and catches and logs its own errors, so
                // a failed insert or update does not stop the temp copy or the upload.
                WriteToMySQL(msg);//存MYSQL数据库
                // MethodAsyncSQL is async void and returns to GetBack at its first await, so the
                // temp-table write proceeds on a pool thread while GetBack continues.
                MethodAsyncSQL(msg);//写入临时表
                // Uploads run only when no earlier upload is still in flight. The offline resend
                // is started alongside them on the same condition, unless one is already running.
                if (MQTTstart == false)
                {
                    MethodAsync(msg);//发送post
                    if (OfflineExist == false)
                    {
                        MethodOffline(msg);//离线数据补发
                    }
                }
                // Second way in for the resend: it runs when no resend is active, the queue is not
                // empty and the last Post succeeded. MethodOffline sets OfflineExist before its
                // first await, so if the block above already started a resend this check sees true
                // and starts no duplicate.
                if (OfflineExist == false && offlinedata.Count != 0 && Online == true)
                {
                    Program.logger.WriteLog("进入离线线程");
                    MethodOffline(msg);//离线数据补发
                }
            }

            //异步方法
            private static async void MethodAsync(DataToProtocol msg)
            {
                // The flag is raised before the first await, while still on GetBack's thread, so
                // the next GetBack call already sees it.
                MQTTstart = true;//必须设置成true否则每隔几秒会新建很多异步
                                 //必须放到try catch里面
                try
                {
                    // The flag stays true for the whole upload, including the interval delay at
                    // the end of GetBackFromProtocol, so that delay also limits how often GetBack
                    // can start a new upload.
                    await DoSomething(msg);
                    MQTTstart = false;
                }
                catch (Exception ex)
                {

                    Program.logger.WriteLog("发送云数据有误" + ex);
                    MQTTstart = false;
                }
                finally
                {
                    MQTTstart = false;
                }
            }
            /// <summary>
            /// Runs GetBackFromProtocol on the thread pool; the constant string in the Task is not
            /// used by MethodAsync.
            /// </summary>
            static Task<String> DoSomething(DataToProtocol msg)
            {
                // 使用Task.Run()来运行一个可能会阻塞的方法
                return Task.Run(() =>
                {
                    GetBackFromProtocol(msg);
                    return "返回值";
                });
            }
            private static void GetBackFromProtocol(DataToProtocol msg)////判断发送哪个协议
            {
                string SQLSetting = "protocoloptions";
                try
                {
                    // Each row of protocoloptions describes one protocol: column 2 holds the
                    // enable flag "1" and column 4 the server address. The row's position picks
                    // the protocol, row 0 for the HTTP form post and row 1 for MQTT.
                    DataTable protocoloptions = MySQL.ReadDataFromSQL(Program.SQLname, SQLSetting);
                    // 10 acts as "no row enabled": it matches neither branch below, so nothing is
                    // sent, but the interval delay still runs.
                    int protocolswitch = 10;
                    DataInterface.DataTomodule dataTomodule = new DataInterface.DataTomodule();//工厂类，数据出
                    if (protocoloptions.Rows.Count > 0)
                    {
                        // The first row flagged "1" wins. For example, flags "0","1","1" give
                        // protocolswitch 1 and the MQTT path, and the third row is ignored.
                        for (int h = 0; h < protocoloptions.Rows.Count; h++)
                        {
                            if (protocoloptions.Rows[h][2].ToString() == "1")
                            {
                                protocolswitch = h;
                                break;
                            }
                        }
                        if (protocolswitch == 0)
                        {
                            if (protocoloptions.Rows[0][4] != null)
                            {
                                // The address is stored on the shared message, so WriteToPost and
                                // any later resend started with this same object post to it.
                                msg.URL = protocoloptions.Rows[0][4].ToString();
                            }
                            else
                            {
                                Program.logger.WriteLog("没设置服务器地址");
                            }
                            WriteToPost(msg);
                        }
                        if (protocolswitch == 1)
                        {
                            var dataobj = new DataInterface.DataToMQTT();
                            // The MQTT path is handled entirely by the DataInterface factory;
                            // WriteToPost and the offline queue are not involved.
                            dataTomodule.WriteToInterface(dataobj, msg);
                        }
                        // The interval is read from column 3 of the first row of the protocol
                        // settings table as a number with a unit suffix. "2h" gives 7200 seconds,
                        // "5m" gives 300 and "30s" gives 30; an unknown suffix leaves timecount
                        // empty, which becomes "0" and means no delay. An empty setting makes
                        // Substring throw, which the catch below logs and no delay follows.
                        string intervaltime = MySQL.ReadDataFromSQL(Program.SQLname, DataInterface.SQLprotocolSet).Rows[0][3].ToString();
                        string timecount = "";
                        switch (intervaltime.Substring(intervaltime.Length - 1, 1))
                        {
                            case "h": timecount = (Convert.ToInt32(intervaltime.Substring(0, intervaltime.Length - 1)) * 3600).ToString(); ; break;
                            case "m": timecount = (Convert.ToInt32(intervaltime.Substring(0, intervaltime.Length - 1)) * 60).ToString(); break;
                            case "s": timecount = intervaltime.Substring(0, intervaltime.Length - 1); break;
                        }
                        if (timecount == "")
                        {
                            timecount = "0";
                        }
                        // Delayms blocks this pool thread, not GetBack's caller, for the interval
                        // in milliseconds, e.g. 300 seconds becomes 300000.
                        Delayms(Convert.ToInt32(timecount) * 1000);
                    }
                }
                catch (Exception ex)
                {
                    string DataTemp = string.Join(",", msg.Data.ToArray()) + msg.SQLTabelname;
                    Program.logger.WriteLog("异步写入服务器有误，" + ex.ToString());
                }
            }

            //TASK异步执行函数
            private static async void MethodAsyncSQL(DataToProtocol msg)
            {
                //必须放到try catch里面
                try
                {
                    // The copy gives the background task its own lists: new ArrayList and Clone
                    // make shallow copies of Data, DatatoTemp and Datatopost, so later changes to
                    // the caller's lists do not reach the temp-table write.
                    await DelrealdataSql(new DataToProtocol
                    {
                        SQLname = msg.SQLname,
                        SQLTabelname = msg.SQLTabelname,
                        Data = new ArrayList(msg.Data),
                        DatatoTemp = new ArrayList(msg.DatatoTemp),
                        UpData = msg.UpData,
                        DeviceName = msg.DeviceName,
                        InverterName = msg.InverterName,
                        URL = msg.URL,
                        Datatopost = (string[])msg.Datatopost.Clone(),
                        MQTTtopic = msg.MQTTtopic
                    });

                }
                catch (Exception ex)
                {

                    Program.logger.WriteLog("DELrealdata" + ex);
                }
            }
            /// <summary>
            /// Runs DelSQL on the thread pool so GetBack's caller does not wait for the count, trim
            /// and insert.
            /// </summary>
            static Task<String> DelrealdataSql(DataToProtocol msg)
            {
                // 使用Task.Run()来运行一个可能会阻塞的方法
                return Task.Run(() =>
                {
                    DelSQL(msg);
                    return "返回值";
                });
            }
            /// <summary>
            /// Keeps a per-table temp copy near a fixed size by counting its rows, deleting the
            /// surplus and then inserting the new row.
            /// </summary>
            private static void DelSQL(DataToProtocol msg)
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                int limitnum = 3000;
                // Only table names containing realdata, eventrecord or faultrecord get a temp
                // copy; any other message is ignored here.
                if (msg.SQLTabelname.Contains("realdata") || msg.SQLTabelname.Contains("eventrecord") || msg.SQLTabelname.Contains("faultrecord"))
                {
                    string SQLtablenametemp;
                    if (!msg.SQLTabelname.Contains("faultrecord"))
                    {
                        // Tables other than fault records drop the last seven characters of their
                        // name before the temp suffix is added; fault-record tables keep the full
                        // name.
                        SQLtablenametemp = msg.SQLTabelname.Substring(0, msg.SQLTabelname.Length - 7);
                    }
                    else
                    {
                        SQLtablenametemp = msg.SQLTabelname;
                    }
                    SQLtablenametemp = SQLtablenametemp + "temp111";
                    // The surplus is worked out from the count read before the insert. With 3005
                    // rows, 5 are deleted and the insert then brings the table to 3001, so after
                    // each single-row write it holds at most limitnum plus one rows.
                    int count = MySQL.SQLCount(msg.SQLname, SQLtablenametemp);
                    if (count > limitnum)
                    {
                        stopwatch.Start();
                        MySQL.SQLdell(msg.SQLname, SQLtablenametemp, count - limitnum);
                        stopwatch.Stop();
                        MySQL.WriteInverterDataToMysql(msg.SQLname, SQLtablenametemp, msg.DatatoTemp);
                    }
                    else
                    {
                        MySQL.WriteInverterDataToMysql(msg.SQLname, SQLtablenametemp, msg.DatatoTemp);
                    }
                    if (count > 100000000)
                    {
                        MySQL.TruncateTable(msg.SQLname, SQLtablenametemp);//清空数据库
                    }
                }
            }

            //离线数据补发
            private static async void MethodOffline(DataToProtocol msg)
            {
                // OfflineExist is set synchronously before the await. GetBackFromProtocolOffline
                // catches exceptions from its resend loop, so the awaited task normally completes
                // and the flag is cleared.
                OfflineExist = true;
                await DoSomethingOffline(msg);
                OfflineExist = false;
            }
            /// <summary>
            /// Runs the resend on the thread pool; the constant string result is not used.
            /// </summary>
            static Task<String> DoSomethingOffline(DataToProtocol msg)
            {
                // 使用Task.Run()来运行一个可能会阻塞的方法
                return Task.Run(() =>
                {
                    GetBackFromProtocolOffline(msg);
                    return "返回值";
                });
            }
            private static void GetBackFromProtocolOffline(DataToProtocol msg)
            {
                if (offlinedata.Count != 0)
                {
                    // The count is taken once, so entries queued during this pass wait for the
                    // next one. Each step posts the head and then removes it; a failing Post
                    // appends the same dictionary at the tail first. For example, with [A,B], if A
                    // fails the queue becomes [A,B,A] and then [B,A], so nothing is lost and the
                    // order rotates.
                    int offlinecount = offlinedata.Count;
                    Program.logger.WriteLog(offlinecount.ToString());
                    string result = "";
                    try
                    {
                        Program.logger.WriteLog("写入offline," + msg.SQLTabelname + "," + string.Join(",", (string[])msg.Data.ToArray(typeof(string))) + offlinecount.ToString());
                        for (int i = 0; i < offlinecount; i++)
                        {
                            // Post returns an empty string in every path, so the logged result is
                            // empty; success shows only in Online and in whether the entry is
                            // queued again.
                            result = Post(msg.URL, (Dictionary<string, string>)offlinedata[0]);
                            Program.logger.WriteLog(result);
                            offlinedata.RemoveAt(0);
                        }
                        Program.logger.WriteLog("写入离线数据成功," + msg.SQLTabelname + "," + string.Join(",", (string[])msg.Data.ToArray(typeof(string))));
                    }
                    catch (Exception ex)
                    {
                        Program.logger.WriteLog("写入离线数据有误" + ex);
                    }
                }
            }
        }
        public class PostToOffline
        {
        }
        /// <summary>
        /// Rows for the table named exactly datarecord are not stored here and only go through the
        /// upload. UpData selects an update matched on DeviceName and InverterName; otherwise a new
        /// row is inserted. Errors are logged with the row contents and are not rethrown.
        /// </summary>
        public static void WriteToMySQL(DataToProtocol data)//写入MYSQL模块
        {
            try
            {
                if (data.SQLTabelname != "datarecord")
                {
                    if (data.UpData == false)
                    {
                        MySQL.WriteInverterDataToMysql(data.SQLname, data.SQLTabelname, data.Data);
                    }
                    else
                    {
                        MySQL.UpdateInverterDataToMysql(data.SQLname, data.SQLTabelname, data.Data, data.DeviceName, data.InverterName);
                    }
                }
            }
            catch (Exception e)
            {
                string DataTemp = string.Join(",", data.Data.ToArray()) + data.SQLTabelname + "---" + data.DeviceName + "变频器名称" + data.InverterName + "是否更新" + data.UpData.ToString();
                Program.logger.WriteLog("写入数据库失败。" + e.ToString() + DataTemp);
            }
        }
        /// <summary>
        /// Builds and sends the upload for one reading. The variable table gives per row a name
        /// suffix (column 3), a group KPI, MOMO, ALM, SLM or BLM (column 4) and an enable flag
        /// (column 5). The values keep the table's row order, so disabled rows are removed from
        /// postarray by position before names and values are paired.
        /// </summary>
        public static void WriteToPost(DataToProtocol data)//写POST内容模块(获取全部并做筛选，重新编号)
        {
            ArrayList postarray = new ArrayList();
            ArrayList postvariable = new ArrayList();
            ArrayList selfaddarray = new ArrayList();
            int KPISelfaddress = 0;
            int MOMOSelfaddress = 0;
            int ALMSelfaddress = 0;
            int SLMSelfaddress = 0;
            int BLMSelfaddress = 0;
            int variableall = 0;
            Dictionary<string, string> urlvariables = new Dictionary<string, string>();//在前面定义类型
            try
            {
                System.Data.DataTable protocoloptions = MySQL.ReadDataFromSQL(Program.SQLname, DataInterface.SQLprotocolSet);//读取服务器设置
                System.Data.DataTable SelfVariable = MySQL.ReadDataFromSQL(Program.SQLname, DataInterface.SQLprotocolVariable);//从SQL读服务器对应自编号
                variableall = SelfVariable.Rows.Count;
                // First pass counts the rows in each group; these counts turn a table row index
                // into a position in postarray for the groups that follow KPI.
                for (int i = 0; i < variableall; i++)
                {
                    if (SelfVariable.Rows[i][4].ToString() != null)
                    {
                        if (SelfVariable.Rows[i][4].ToString() == "KPI")
                        {
                            KPISelfaddress++;//性能数据变量数
                        }
                        if (SelfVariable.Rows[i][4].ToString() == "MOMO")
                        {
                            MOMOSelfaddress++;//实时数据变量数
                        }
                        if (SelfVariable.Rows[i][4].ToString() == "ALM")
                        {
                            ALMSelfaddress++;//实时数据变量数
                        }
                        if (SelfVariable.Rows[i][4].ToString() == "SLM")
                        {
                            SLMSelfaddress++;//实时数据变量数
                        }
                        if (SelfVariable.Rows[i][4].ToString() == "BLM")
                        {
                            BLMSelfaddress++;
                        }
                    }
                }
                // The device ID from column 5 of the first settings row becomes the eqpId in the
                // JSON payload.
                string DeviceID = protocoloptions.Rows[0][5].ToString();//读取设备ID
                // postarray is a fresh copy of Datatopost, so the removals below and the quoting
                // in RealDataPost leave the message's own array untouched.
                for (int i = 0; i < data.Datatopost.Count(); i++)
                {
                    postarray.Add(data.Datatopost[i]);
                }
                string SQLTabelname = data.SQLTabelname;

                #region 20221202修改-实时数据变量筛选
                // Plain real-time tables drop four leading entries, then remove disabled MOMO
                // values. selfaddarray holds table indexes of disabled rows; subtracting the KPI
                // count gives the position, and ss accounts for earlier removals. With 3 KPI rows
                // and disabled rows at indexes 4 and 6, positions 1 and then 6-3-1=2 are removed,
                // which is original position 3 after the shift.
                if (SQLTabelname.Contains("realdata") && !SQLTabelname.Contains("blm") && !SQLTabelname.Contains("alm") && !SQLTabelname.Contains("slm") && !SQLTabelname.Contains("cu"))//实时数据(没带告警的表就是实时数据表)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        postarray.RemoveAt(0);//去掉ACTUALDATE
                    }
                    for (int i = 0; i < SelfVariable.Rows.Count; i++)
                    {
                        if (SelfVariable.Rows[i][4].ToString() == "MOMO")
                        {
                            if (SelfVariable.Rows[i][5].ToString() == "1")
                            {
                                postvariable.Add(data.DeviceName + "_" + data.InverterName + SelfVariable.Rows[i][3].ToString());
                            }
                            else//启用标志位0
                            {
                                selfaddarray.Add(i);//删掉的数据位,未删之前
                            }
                        }
                    }
                    int ss = 0;
                    for (int i = 0; i < selfaddarray.Count; i++)
                    {
                        postarray.RemoveAt(Convert.ToInt16(selfaddarray[i]) - KPISelfaddress - ss);
                        ss++;
                    }
                }
                #endregion

                #region 20221202修改-告警数据变量筛选
                else if (SQLTabelname.Contains("realdata_alm"))
                {
                    for (int i = 0; i < 4; i++)
                    {
                        postarray.RemoveAt(0);//去掉ACTUALDATE
                    }
                    for (int i = 0; i < SelfVariable.Rows.Count; i++)
                    {
                        if (SelfVariable.Rows[i][4].ToString() == "ALM")
                        {
                            if (SelfVariable.Rows[i][5].ToString() == "1")
                            {
                                postvariable.Add(data.DeviceName + "_" + data.InverterName + SelfVariable.Rows[i][3].ToString());
                            }
                            else//启用标志位0
                            {
                                selfaddarray.Add(i);//删掉的数据位,未删之前
                            }
                        }
                    }
                    int ss = 0;
                    for (int i = 0; i < selfaddarray.Count; i++)
                    {
                        postarray.RemoveAt(Convert.ToInt16(selfaddarray[i]) - KPISelfaddress - MOMOSelfaddress - ss);
                        ss++;
                    }
                }
                #endregion

                #region 20221202修改-告警数据变量筛选
                else if (SQLTabelname.Contains("realdata_blm"))
                {
                    for (int i = 0; i < 4; i++)
                    {
                        postarray.RemoveAt(0);//去掉ACTUALDATE
                    }
                    for (int i = 0; i < SelfVariable.Rows.Count; i++)
                    {
                        if (SelfVariable.Rows[i][4].ToString() == "BLM")
                        {
                            if (SelfVariable.Rows[i][5].ToString() == "1")
                            {
                                postvariable.Add(data.DeviceName + "_" + data.InverterName + SelfVariable.Rows[i][3].ToString());
                            }
                            else//启用标志位0
                            {
                                selfaddarray.Add(i);//删掉的数据位,未删之前
                            }
                        }
                    }
                    int ss = 0;
                    for (int i = 0; i < selfaddarray.Count; i++)
                    {
                        // BLM positions here are offset by the KPI, MOMO and ALM row counts. This
                        // rests on the BLM rows following those three groups in the variable table.
                        postarray.RemoveAt(Convert.ToInt16(selfaddarray[i]) - KPISelfaddress - MOMOSelfaddress - ALMSelfaddress - ss);
                        ss++;
                    }
                }
                #endregion

                #region 20221202修改-告警数据变量筛选
                else if (SQLTabelname.Contains("realdata_slm"))
                {
                    for (int i = 0; i < 4; i++)
                    {
                        postarray.RemoveAt(0);//去掉ACTUALDATE
                    }
                    for (int i = 0; i < SelfVariable.Rows.Count; i++)
                    {
                        if (SelfVariable.Rows[i][4].ToString() == "SLM")
                        {
                            if (SelfVariable.Rows[i][5].ToString() == "1")
                            {
                                postvariable.Add(data.DeviceName + "_" + data.InverterName + SelfVariable.Rows[i][3].ToString());
                            }
                            else//启用标志位0
                            {
                                selfaddarray.Add(i);//删掉的数据位,未删之前
                            }
                        }
                    }
                    int ss = 0;
                    for (int i = 0; i < selfaddarray.Count; i++)
                    {
                        // SLM positions are offset by the KPI, MOMO, ALM and BLM row counts, the
                        // groups before the SLM rows in the variable table.
                        postarray.RemoveAt(Convert.ToInt16(selfaddarray[i]) - KPISelfaddress - MOMOSelfaddress - ALMSelfaddress - BLMSelfaddress - ss);
                        ss++;
                    }
                }
                #endregion

                #region 20221202修改-性能数据变量筛选
                else if (SQLTabelname.Contains("datarecord"))
                {
                    for (int i = 0; i < 2; i++)
                    {
                        postarray.RemoveAt(0);//去掉ACTUALDATE
                    }
                    for (int i = 0; i < SelfVariable.Rows.Count; i++)
                    {
                        if (SelfVariable.Rows[i][4].ToString() == "KPI")
                        {
                            if (SelfVariable.Rows[i][5].ToString() == "1")
                            {
                                postvariable.Add(data.DeviceName + "_" + data.InverterName + SelfVariable.Rows[i][3].ToString());
                            }
                            else//启用标志位0
                            {
                                selfaddarray.Add(i);//删掉的数据位,未删之前
                            }
                        }
                    }
                    int ss = 0;
                    for (int i = 0; i < selfaddarray.Count; i++)
                    {
                        postarray.RemoveAt(Convert.ToInt16(selfaddarray[i]) - ss);
                        ss++;
                    }
                }
                #endregion
                //区分无告警后，最开始执行
                #region 20221202修改-单独把实时数据的postarray赋值
                if (data.SQLTabelname.Contains("realdata") && !SQLTabelname.Contains("blm") && !SQLTabelname.Contains("alm") && !SQLTabelname.Contains("slm") && !SQLTabelname.Contains("cu") && postarray != null)
                {
                    // RealDataPost pairs names and values by position, so after filtering
                    // postvariable and postarray must line up one to one.
                    string aaa = RealDataPost(DeviceID, postvariable, postarray, data.DeviceName, data.InverterName);
                    urlvariables = new Dictionary<string, string> { { "timestamp", DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") }, { "plc", aaa } };//这个变量命名是为了上服务器识别，必须是timestamp、plc
                    // Post catches its own failures and queues the payload itself, so a failed
                    // send does not reach the catch below.
                    Post(data.URL, urlvariables);
                }
                #endregion

                #region 分别发送告警实时数据 只发送有数据的
                // postarray[0] is the first value left after the leading entries are dropped and
                // disabled values removed; if nothing is left, the index throws and the catch
                // below logs it.
                if (data.SQLTabelname.Contains("realdata_alm") || data.SQLTabelname.Contains("realdata_slm") || data.SQLTabelname.Contains("realdata_blm"))
                {
                    //因为告警 平常没数据 暂时设为首位为0就发送 目的还是为了少发送数据
                    if (postarray != null && postarray[0].ToString() == "0")
                    {
                        string aaa = RealDataPost(DeviceID, postvariable, postarray, data.DeviceName, data.InverterName);
                        urlvariables = new Dictionary<string, string> { { "timestamp", DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss") }, { "plc", aaa } };//这个变量命名是为了上服务器识别，必须是timestamp、plc
                        Post(data.URL, urlvariables);
                    }
                }
                #endregion

                return;

            }
            catch (Exception e)
            {
                Program.logger.WriteLog("发送有误," + string.Join(",", selfaddarray.ToArray()) + e.ToString() + "," + data.SQLTabelname + "，变量内容，" + string.Join(",", (string[])postvariable.ToArray(typeof(string))) + e.ToString());
                // When the send throws, whatever urlvariables held at that point is queued. If the
                // failure happened before a payload was built, nothing is queued.
                if (urlvariables.Count > 0)
                {
                    offlinedata.Add(urlvariables);//离线数据
                }
                postvariable.Clear();
                selfaddarray.Clear();
            }
            finally
            {
                postvariable.Clear();
                selfaddarray.Clear();
            }
        }
        private static string HttpPost(string Url, string postDataStr)
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();
            Console.WriteLine("start");
            try
            {
                GC.Collect();
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.ContentLength = Encoding.UTF8.GetByteCount(postDataStr);
                request.Timeout = 1200000;
                System.Net.ServicePointManager.Expect100Continue = false;//与 POST 一起使用。指定是否使用 Expect 100-Continue 握手的 ServicePoint接口
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;
                request.KeepAlive = false;
                request.ProtocolVersion = HttpVersion.Version10;
                StreamWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.GetEncoding("gb2312"));
                writer.Write(postDataStr);
                writer.Close();
                var response = (HttpWebResponse)request.GetResponse();
                stopWatch.Stop();
                Console.WriteLine(stopWatch.ElapsedMilliseconds);
                stopWatch.Reset();
                TimeSpan timespan = stopWatch.Elapsed;
                Stream stream = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                string postrespond = reader.ReadToEnd();
                reader.Close();
                stream.Close();

                Console.WriteLine(stopWatch.ElapsedMilliseconds.ToString() + "2");

                return postrespond;
            }
            catch (Exception ex)
            {
                stopWatch.Stop();
                TimeSpan timespan = stopWatch.Elapsed;
                Program.logger.WriteLog(ex.ToString());
                return "";
            }
        }
        /// <summary>
        /// 字典形式编码POST
        /// </summary>
        public static string Post(string url, Dictionary<string, string> dic)//修改是否在线
        {
            string result = "";
            Dictionary<string, string> offlineData = new Dictionary<string, string>();
            try
            {
                //写post数据。
                GC.Collect();
                // WebRequest.Create throws for a malformed URL, and that path is handled by the
                // outer catch.
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.Timeout = 10000;
                req.KeepAlive = false;
                StringBuilder builder = new StringBuilder();
                // The counter puts "&" before every pair except the first, e.g. {timestamp, plc}
                // becomes "timestamp=…&plc=…".
                int i = 0;
                // 构建请求的字符串
                foreach (KeyValuePair<string, string> item in dic)
                {
                    // 在参数之间加入&符号
                    if (i > 0)
                        builder.Append("&");
                    // Keys and values are URL encoded, so &, =, + or % inside a value keep their meaning.
                    builder.AppendFormat("{0}={1}", WebUtility.UrlEncode(item.Key), WebUtility.UrlEncode(item.Value));
                    i++;
                }
                // The form body is sent as UTF-8 bytes; the request stream is opened here, which
                // is when a connection failure surfaces.
                byte[] data = Encoding.UTF8.GetBytes(builder.ToString());  // 对请求字符串进行编码

                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);  // 发送POST请求
                    reqStream.Close();
                }
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;
                try
                {
                    ((HttpWebResponse)req.GetResponse()).Dispose();
                    Online = true;
                }
                catch (WebException WebEx)
                {
                    Online = false;
                    //发送post参数到离线数据队列
                    offlineData = dic;
                    offlinedata.Add(offlineData);
                    Program.logger.WriteLog("getresponse,离线数据数量" + offlinedata.Count.ToString() + "," + WebEx.ToString());
                }
            }
            catch (Exception ex)
            {
                // Errors outside GetResponse, such as a bad URL or a failed connect while writing
                // the body, are logged, the server is marked offline and the payload is queued.
                Online = false;
                offlinedata.Add(dic);
                Program.logger.WriteLog("写post出错," + dic + " 出错原因：" + ex.ToString());
            }
            return result;
        }
        /// <summary>
        /// Builds {"data":[{"eqpId":"&lt;DeviceID&gt;","&lt;name&gt;":"&lt;value&gt;",...}]} from
        /// postdata names and value entries paired by index; DeviceID "D1", names ["x"] and values
        /// ["12"] give {"data":[{"eqpId":"D1","x":"12"}]}. It returns an empty string when
        /// devicename is null or when building throws, for example when there are no names or fewer
        /// values than names.
        /// </summary>
        public static string RealDataPost(string DeviceID, ArrayList postdata, ArrayList value, string devicename, string invertername)
        {
            string Snotestring = "";
            try
            {

                string postcontent = "";
                // The verbatim literal @"""" is a single double-quote character, used to wrap
                // every name and value.
                string biaocheng = @"""";
                string eqpCodecontent = biaocheng + DeviceID + biaocheng;
                ArrayList standarddatatemp = new ArrayList();
                if (devicename != null)
                {
                    for (int j = 0; j < postdata.Count; j++)
                    {
                        standarddatatemp.Add(biaocheng + postdata[j].ToString() + biaocheng);
                        // The value list is rewritten in place with quotes added, so the caller's
                        // postarray holds the quoted values after this call.
                        value[j] = biaocheng + value[j].ToString() + biaocheng;
                    }
                    for (int i = 0; i < postdata.Count; i++)
                    {
                        postcontent += standarddatatemp[i].ToString() + ":" + value[i] + ",";
                    }
                    // Substring removes the trailing comma added after the last pair; with no
                    // pairs the length is -1 and it throws, which the catch logs.
                    Snotestring = "{\"data\":[{\"eqpId\":" + eqpCodecontent + "," + postcontent.Substring(0, postcontent.Length - 1) + "}]}";
                }
            }
            catch (Exception ex)
            {
                Program.logger.WriteLog("整理post格式" + ex.Message);
            }
            return Snotestring;
        }
    }
}
