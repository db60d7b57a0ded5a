using System;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using System.Collections;
using Opc.Ua.Client;
using Opc.Ua;
using Opc.Ua.Configuration;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Diagnostics;
using System.Net.NetworkInformation;
using Sharp7;
using MySql.Data.MySqlClient;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Net.Mail;
using MySqlX.XDevAPI.Relational;
using System.Text.Json;
using InverterEdgeV32netcore;
namespace InverterEdgeV32netcore
{
    using static MethodLibrary;
    using static EventPublish;

    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            public partial class ThreadStruct
            {
                //辅助线程1，用于更新一些是否配置的信息，触发trace
                public void AuxThread1(object sender, ElapsedEventArgs e)
                {
                    // The timer that raised the event carries in its Tag the ThreadAuxSet it was
                    // started with, and DataToAux is taken from that object.
                    MyTimer t = (MyTimer)sender;
                    object a = t.Tag;
                    ThreadAuxSet BE = (ThreadAuxSet)t.Tag;
                    //以下为显示用参数，正常不用
                    int hour = e.SignalTime.Hour;
                    int minute = e.SignalTime.Minute;
                    int second = e.SignalTime.Second;
                    //以上为显示用参数，正常不用
                    envent.Reset();
                    // This one-second pause comes after envent has been reset, so any
                    // ThreadDefined loop that reaches WaitOne during it blocks there.
                    MethodLibrary.Delayms(1000);
                    logger.WriteLog("辅助线程1开始");
                    // Testpermission starts as false and is only set on the branch without
                    // Simotion, so on the Simotion branch only LicenseStatus.PermanentLicesence
                    // can let the work run.
                    bool Testpermission = false;
                    try
                    {
                        
                        // If the licensekey table has no rows, Rows[0] below throws; the catch
                        // block logs the error, waits five seconds and sets envent again.
                        System.Data.DataTable table = MySQL.ReadDataFromSQL(SQLname, "licensekey");
                        if (Havesimotion)
                        {
                            logger.WriteLog("授权检测");
                            // A temporary license is checked again on every tick, and the result
                            // of CheckLicenseOK replaces LicenseStatus. A permanent license skips
                            // the check and keeps its current status.
                            if (LicenseStatus.TempLicesence)
                            {
                                logger.WriteLog("非永久授权");
                                LicenseStatus = CheckLisence.CheckLicenseOK(LogPath);
                            }
                            else
                            {
                                logger.WriteLog("永久授权");
                            }
                        }
                        else
                        {
                            // Testing is allowed only when column 2 of the first licensekey row
                            // reads exactly "1". Any other text, including "true", gives false.
                            if (table.Rows[0][2].ToString() == "1")
                            {
                                Testpermission = true;
                            }
                            else
                            {
                                Testpermission = false;
                            }
                        }


                        // When neither flag holds, the else branch launches another executable and
                        // kills this process, so envent is not set again on that path.
                        if (Testpermission || LicenseStatus.PermanentLicesence)
                        {
                            ThreadParameterStruct[][] DataToAux;
                            DataToAux = BE.DataToAux;
                            logger.WriteLog("事件记录");
                            // These four calls run in this fixed order on every licensed tick, and
                            // all of them work on the same DataToAux array from the timer Tag.
                            AuxEvent(DataToAux);
                            logger.WriteLog("辅助1故障记录");
                            FaultAlarmRecord(DataToAux);
                            logger.WriteLog("辅助1固定参数写入");
                            FixParameters(DataToAux);
                            logger.WriteLog("删除无效数据");
                            DelValidData();

                            DataTable dt;
                            // The configuration table is filtered step by step below so that its
                            // row positions line up with the first index of DataToAux.
                            dt = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfigKey);
                            // USS rows (address host:port) are left out, as Intialization leaves them out, so row n is the S7 row of DataToAux[n].
                            foreach (DataRow r in dt.Select().Where(r => r[2].ToString().Contains(":"))) dt.Rows.Remove(r);
                            // Indexes in OfflineNO are removed starting from the last one. With
                            // OfflineNO = [1, 3] and rows 0 to 4, removing 3 first and then 1
                            // leaves rows 0, 2 and 4. Removing 1 first would have moved the old
                            // row 4 into position 3. Indexes outside the table are skipped.
                            if (DataToAux[0][0].OfflineNO.Count !=0)
                            {
                                for (int i = DataToAux[0][0].OfflineNO.Count - 1; i >= 0; i--)
                                {
                                    int index = (int)DataToAux[0][0].OfflineNO[i];
                                    if (index >= 0 && index < dt.Rows.Count)
                                    {
                                        dt.Rows.RemoveAt(index);
                                    }
                                }
                            }

                            DataTable dt_copy;
                            // Clone copies only the columns. Rows whose column 1 is not "Simotion"
                            // are copied in order, and row i of dt_copy is then used together with
                            // DataToAux[i] in the loops below.
                            dt_copy = dt.Clone();
                            for (int i = 0; i < dt.Rows.Count; i++)
                            {
                                if (dt.Rows[i][1].ToString() != "Simotion")
                                {
                                    dt_copy.ImportRow(dt.Rows[i]);
                                }
                            }



                            logger.WriteLog("切换trace轴");
                            int[] traceCount = new int[dt_copy.Rows.Count];
                            if (dt_copy != null)
                            {
                                for (int i = 0; i < dt_copy.Rows.Count; i++)
                                {
                                    if (DataToAux[i][0].trace1.VectorType.ToString() == "S120MM")
                                    {
                                        traceCount[i]++;
                                    }
                                }

                                string[] uservectorTrace;
                                string[] uservectorTrace2;
                                string[] uservectorTrace2Speed;
                                uservectorTrace = new string[dt_copy.Rows.Count];
                                uservectorTrace2 = new string[dt_copy.Rows.Count];
                                uservectorTrace2Speed = new string[dt_copy.Rows.Count];

                                for (int i = 0; i < dt_copy.Rows.Count; i++)
                                {
                                    // A row takes part in trace selection unless column 16 is
                                    // exactly the string "false". The comparison is
                                    // case-sensitive.
                                    if (dt_copy.Rows[i][16].ToString() != "false")
                                    {
                                        // Column 12 selects the trace1 vector, column 13 the
                                        // trace2 vector and column 14 a trace2 speed text, which
                                        // is passed to Trace2Active unchanged.
                                        uservectorTrace[i] = dt_copy.Rows[i][12].ToString();
                                        uservectorTrace2[i] = dt_copy.Rows[i][13].ToString();
                                        uservectorTrace2Speed[i] = dt_copy.Rows[i][14].ToString();
                                        // "roll" or an empty cell makes trace1 step through the
                                        // axes: Auxnumber[i] goes up by one per tick and drops to
                                        // 0 when it reaches the TraceInverterNo count. With 3
                                        // entries the values run 1, 2, 0, 1 and so on. If
                                        // TraceInverterNo is empty, the counter is never wrapped.
                                        if (uservectorTrace[i] == "roll" || uservectorTrace[i] == "")
                                        {
                                            Auxnumber[i] = Auxnumber[i] + 1;
                                            if (DataToAux[i][0].trace1.TraceInverterNo.Count != 0)
                                            {
                                                if (Auxnumber[i] < DataToAux[i][0].trace1.TraceInverterNo.Count)
                                                {
                                                    Auxnumber[i] = Auxnumber[i];
                                                }
                                                else
                                                {
                                                    Auxnumber[i] = 0;
                                                }
                                            }
      
                                        }
                                        else
                                        {
                                            // A named vector is looked up in VectorName, and the
                                            // first match sets both TraceByCustomer and
                                            // Auxnumber[i]. If no name matches, Auxnumber[i] keeps
                                            // its value from the previous tick.
                                            for (int j = 0; j < DataToAux[i][0].trace1.VectorName.Count; j++)
                                            {
                                                if (DataToAux[i][0].trace1.VectorName[j].ToString() == uservectorTrace[i])
                                                {
                                                    DataToAux[i][0].trace1.TraceByCustomer = j;
                                                    Auxnumber[i] = j;
                                                    break;
                                                }
                                            }
                                        }



                                        // trace2 follows the same rule as trace1 but uses column
                                        // 13 and its own counter, Auxnumber2[i], which wraps at
                                        // trace2's TraceInverterNo count.
                                        if (uservectorTrace2[i] == "roll" || uservectorTrace2[i] == "")
                                        {
                                            Auxnumber2[i] = Auxnumber2[i] + 1;
                                            if (DataToAux[i][0].trace2.TraceInverterNo.Count != 0)
                                            {
                                                if (Auxnumber2[i] < DataToAux[i][0].trace2.TraceInverterNo.Count)
                                                {
                                                    Auxnumber2[i] = Auxnumber2[i];
                                                }
                                                else
                                                {
                                                    Auxnumber2[i] = 0;
                                                }
                                            }
                                            
                                        }
                                        else
                                        {
                                            for (int j = 0; j < DataToAux[i][0].trace2.VectorName.Count; j++)
                                            {
                                                if (DataToAux[i][0].trace2.VectorName[j].ToString() == uservectorTrace2[i])
                                                {
                                                    DataToAux[i][0].trace2.TraceByCustomer = j;
                                                    Auxnumber2[i] = j;
                                                    break;
                                                }
                                            }
                                        }


                                        logger.WriteLog
                                            ("trace设置," + Auxnumber[i].ToString() + "," + DataToAux[i][0].trace1.VectorName[Auxnumber[i]].ToString());
                                        // Inverter number, vector type and vector name are all
                                        // taken at the same Auxnumber[i] position. An index past
                                        // the end of these lists throws, and the catch block still
                                        // sets envent after five seconds.
                                        Trace1Active(DataToAux[i][0].trace1.TraceS7Client,
                                         Convert.ToInt16(DataToAux[i][0].trace1.TraceInverterNo[Auxnumber[i]]),
                                         DataToAux[i][0].trace1.VectorType[Auxnumber[i]].ToString(),
                                         DataToAux[i][0].trace1.VectorName[Auxnumber[i]].ToString(),
                                         DataToAux[i][0].HostIP
                                         );
                                        // trace2 is only activated when the trace1 vector picked
                                        // this tick has type "S120MM". It uses the Auxnumber2[i]
                                        // position and the column 14 speed text instead of a
                                        // vector name.
                                        if (DataToAux[i][0].trace1.VectorType[Auxnumber[i]].ToString() == "S120MM")
                                        {
                                            Trace2Active(DataToAux[i][0].trace2.TraceS7Client,
                                                Convert.ToInt16(DataToAux[i][0].trace2.TraceInverterNo[Auxnumber2[i]]),
                                                DataToAux[i][0].trace2.VectorType[Auxnumber2[i]].ToString(),
                                                uservectorTrace2Speed[i]
                                                );
                                            logger.WriteLog
                                            ("trace2设置，" + Auxnumber2[i].ToString() + "," + DataToAux[i][0].trace2.VectorName[Auxnumber2[i]].ToString() + "，自定义速度：" + uservectorTrace2Speed[i]);
                                        }
                                        
                                        
                                    }


                                }
                            }
                            else
                            {
                                logger.WriteLog("请检查配置数据库");
                            }
                            // envent stays reset for five more seconds after the traces are
                            // activated, and only then can the ThreadDefined loops pass WaitOne
                            // again.
                            MethodLibrary.Delayms(5000);
                            envent.Set();
                        }
                        else
                        {

                            logger.WriteLog("授权不正确");
                            // Starts InverterEdgeNetCore.exe from the application base folder in a
                            // minimized window, then kills the current process, so no code after
                            // Kill runs.
                            Process.Start(new ProcessStartInfo
                            {
                                FileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\InverterEdgeNetCore.exe",
                                Arguments = "",
                                WindowStyle = ProcessWindowStyle.Minimized
                            });
                            Process.GetCurrentProcess().Kill();

                        }
                        logger.WriteLog("辅助线程1结束");
                    }
                    catch (Exception ex)
                    {
                        // Setting envent in the catch block means a failed tick still releases the
                        // ThreadDefined loops instead of leaving them blocked until the next tick
                        // that succeeds.
                        logger.WriteLog(ex.ToString() + "辅助线程1错误");
                        System.Threading.Thread.Sleep(5000);
                        envent.Set();
                    }

                    
                }
                //辅助线程2，用于定时添加月份表格
                public void AuxThread2(object sender)
                {
                    // The new timer keeps the caller's argument in its Tag, runs every Aux2time
                    // milliseconds and calls the ElapsedEventArgs overload of AuxThread2.
                    MyTimer T1 = new MyTimer(1);
                    T1.Tag = sender;

                    T1.Enabled = true;
                    T1.Interval = (double)Aux2time;
                    T1.Start();
                    T1.Elapsed += new ElapsedEventHandler(AuxThread2);
                }
                public void AuxThread2(object sender, ElapsedEventArgs e)
                {
                    
                    logger.WriteLog("进入辅助线程2");
                    Stopwatch stopwatch_6 = Stopwatch.StartNew();
                    try
                    {
                        string currentDate_aux2;
                        DateTime time3 = DateTime.Now;
                        time3 = time3.ToLocalTime();
                        currentDate_aux2 = time3.ToString("yyyy_MM_dd");
                        // In the yyyy_MM_dd text, characters 5 and 6 are the month. Adding one
                        // gives the next month, so a month part of 05 gives the first five
                        // characters followed by "06".
                        int month = Convert.ToInt32(currentDate_aux2.Substring(5, 2)) + 1;
                        string temp = "0";
                        // Months 1 to 11 give the next month of the same year. December yields the
                        // next year's prefix with "01".
                        if (month <= 12)
                        {
                            temp = currentDate_aux2.Substring(0, 5) + month.ToString("00");
                        }
                        else
                        {
                            temp = time3.AddYears(1).ToString("yyyy_") + "01";
                        }

                        // Only the table name for the next month's real data is checked. When it
                        // is missing, CreatNewTableOneYear runs for all nine table prefixes,
                        // including those that may already exist.
                        if (MySQL.GetAllTableName(SQLname, SQLRealDataSheetName + temp).ContainSheetName == false)
                        {
                            MySQL.CreatNewTableOneYear(SQLRealDataSheetName);
                            MySQL.CreatNewTableOneYear(SQLRealData_ALMSheetName);
                            MySQL.CreatNewTableOneYear(SQLRealData_BLMSheetName);
                            MySQL.CreatNewTableOneYear(SQLRealData_CUSheetName);
                            MySQL.CreatNewTableOneYear(SQLRealData_SLMSheetName);
                            MySQL.CreatNewTableOneYear(SQLUserDefined);
                            MySQL.CreatNewTableOneYear(SQLInfeedFaultSheetName);
                            MySQL.CreatNewTableOneYear(SQLinverterFaultSheetName);
                            MySQL.CreatNewTableOneYear(SQLEventDataSheetName);
                            
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure is only logged. The next timer tick runs the same check again.
                        logger.WriteLog("添加月份表格有误" + ex.ToString());
                    }
                }


                public void AuxThread3(object sender)
                {
                    // This works the same way as AuxThread2's starter, but its interval comes from
                    // Aux3time and each tick runs Backup.
                    MyTimer T1 = new MyTimer(1);
                    T1.Tag = sender;
                    T1.Enabled = true;
                    T1.Interval = (double)Aux3time;
                    T1.Start();
                    T1.Elapsed += new ElapsedEventHandler(AuxThread3);
                }
                public void AuxThread3(object sender, ElapsedEventArgs e)
                {
                    
                    logger.WriteLog("进入辅助线程3，建立数据表格");
                    
                    // The stopwatch measures only the Backup call, and its elapsed milliseconds
                    // are logged when Backup returns.
                    Stopwatch stopwatch_10 = Stopwatch.StartNew();
                    Backup();
                    
                    stopwatch_10.Stop();
                    logger.WriteLog("建立数据表格时间" + stopwatch_10.ElapsedMilliseconds.ToString());
                }


                public void AuxThread4(object sender)
                {
                    // This timer uses a fixed interval instead of a configured one and attaches
                    // the AuxThread4 overload below, which has an empty body.
                    MyTimer T1 = new MyTimer(1);
                    T1.Tag = sender;
                    T1.Enabled = true;
                    T1.Interval = 7200000; //试验时间2小时 
                    T1.Start();
                    T1.Elapsed += new ElapsedEventHandler(AuxThread4);
                }
                public void AuxThread4(object sender, ElapsedEventArgs e)
                {
                }
                /// <summary>
                /// 自定义变量存储各轴线程
                /// </summary>
                public void ThreadCustomerDefined(object data)
                {
                    new MyTimer(1)
                    {
                        Enabled = true,
                        AutoReset = true
                    }.Start();
                    ThreadParameterStruct[][] DataToAux;
                    // The argument has to be a ThreadAuxSet. Its DataToAux is used here only for
                    // the OfflineNO list in DataToAux[0][0].
                    DataToAux = ((ThreadAuxSet)data).DataToAux;
                    DataTable dt;
                    // Columns of the user configuration rows used below: 1 device name, 2 inverter
                    // name, 5 CU name, 6 inverter number, 7 parameter number, 8 parameter index, 9
                    // data type and 11 bit number for Bool.
                    dt = MySQL.ReadDataFromSQL(SQLname, SQLUserConfig);
                    DataView dv_1;
                    dv_1 = new DataView(dt);
                    DataTable dt_Config;
                    dt_Config = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfigKey);
                    // Offline rows are removed by position, starting from the last listed index,
                    // as in AuxThread1. Here the positions apply to the configuration table as it
                    // was read.
                    if (DataToAux[0][0].OfflineNO.Count != 0)
                    {
                        for (int i = DataToAux[0][0].OfflineNO.Count - 1; i >= 0; i--)
                        {
                            int index = (int)DataToAux[0][0].OfflineNO[i];
                            if (index >= 0 && index < dt_Config.Rows.Count)
                            {
                                dt_Config.Rows.RemoveAt(index);
                            }
                        }
                    }

                    List<string> uservectorName = new List<string>();
                    List<string> uservectorNO = new List<string>();
                    ArrayList customerdefineInverterNO = new ArrayList();
                    DataToProtocolStruct DatatoMySQL = new DataToProtocolStruct();

                    // With an empty user configuration, nothing is built and no ThreadDefined
                    // thread is started.
                    if (dt.Rows.Count != 0)
                    {
                        try
                        {
                            DataTable dt_UserCU;

                            // 使用 DataView.ToTable() 方法创建一个新的 DataTable，只包含指定的列  
                            dt_UserCU = dv_1.ToTable(true, "设备名称", "变频器名称");
                            // Passing true to ToTable removes duplicate pairs, so there is one
                            // UserDefinedStruct for each distinct device and inverter name pair.
                            // Its fields are later matched against columns 1 and 2 of dt.
                            UserDefinedStruct[] userDefinedStruct = new UserDefinedStruct[dt_UserCU.Rows.Count];
                            ReadWriteResult[][] Userresult = new ReadWriteResult[dt_UserCU.Rows.Count][];
                            for (int i = 0; i < dt_UserCU.Rows.Count; i++)
                            {
                                List<string> custDefined_CU_Name = new List<string>();
                                userDefinedStruct[i].DeviceName = dt_UserCU.Rows[i][0].ToString();
                                userDefinedStruct[i].VectorName = dt_UserCU.Rows[i][1].ToString();

                                // Collects the CU names from column 5 of every row for this pair.
                                // A CU that appears on several rows is reduced to one entry by the
                                // Distinct call that follows.
                                for (int j = 0; j < dt.Rows.Count; j++)
                                {
                                    if (userDefinedStruct[i].DeviceName == dt.Rows[j][1].ToString() && userDefinedStruct[i].VectorName == dt.Rows[j][2].ToString())
                                    {
                                        custDefined_CU_Name.Add(dt.Rows[j][5].ToString());
                                    }
                                }
                                //去掉重复项           
                                custDefined_CU_Name = custDefined_CU_Name.Distinct().ToList();
                                userDefinedStruct[i].UserCU = new UserParameters[custDefined_CU_Name.Count];
                                int[] Userinverterno = new int[custDefined_CU_Name.Count];
                                for (int j = 0; j < custDefined_CU_Name.Count; j++)
                                {
                                    // Each CU gets its own S7Client and an S7MultiVar bound to
                                    // that client, so reads for different CUs do not share a
                                    // connection.
                                    userDefinedStruct[i].UserCU[j].UserS7Client.client = new Sharp7.S7Client();
                                    userDefinedStruct[i].UserCU[j].UserS7Client.s7multivar = new Sharp7.S7MultiVar(userDefinedStruct[i].UserCU[j].UserS7Client.client);
                                    userDefinedStruct[i].UserCU[j].CUName = custDefined_CU_Name[j].ToString();
                                    // The CU name is matched against column 3 of the configuration
                                    // table, and the address in column 2 is used with rack 0 and
                                    // slot 0. A CU with no matching row keeps an empty CUIP and is
                                    // never connected.
                                    for (int k = 0; k < dt_Config.Rows.Count; k++)
                                    {
                                        if (custDefined_CU_Name[j] == dt_Config.Rows[k][3].ToString())
                                        {
                                            userDefinedStruct[i].UserCU[j].CUIP = dt_Config.Rows[k][2].ToString();
                                            userDefinedStruct[i].UserCU[j].UserS7Client.client.ConnectTo(userDefinedStruct[i].UserCU[j].CUIP, 0, 0);
                                        }
                                    }

                                    UserDefindParameters s7parameters;
                                    s7parameters = new UserDefindParameters();
                                    s7parameters.parameterNo = new List<string>();
                                    s7parameters.InverterNO = new List<int>();
                                    s7parameters.parameterIndex = new List<int>();
                                    s7parameters.parameterDataType = new List<string>();
                                    s7parameters.IsBool = new List<bool>();
                                    s7parameters.BoolBit = new List<int>();
                                    // For every row of this device, inverter and CU, one entry is
                                    // added to each of the six lists. Every switch branch adds to
                                    // all three type lists, so the lists stay aligned by position.
                                    for (int k = 0; k < dt.Rows.Count; k++)
                                    {
                                        if (userDefinedStruct[i].VectorName == dt.Rows[k][2].ToString() && userDefinedStruct[i].DeviceName == dt.Rows[k][1].ToString() && userDefinedStruct[i].UserCU[j].CUName == dt.Rows[k][5].ToString())
                                        {
                                            s7parameters.parameterNo.Add(dt.Rows[k][7].ToString());
                                            s7parameters.InverterNO.Add(Convert.ToInt16(dt.Rows[k][6]));
                                            s7parameters.parameterIndex.Add(Convert.ToInt16(dt.Rows[k][8]));
                                            // Type mapping: Float becomes float; Int8 and Int16
                                            // become i16; Int32 becomes i32; Uint8 and Uint16
                                            // become u16; Uint32 becomes u32. Any other text is
                                            // read as u16 and logged.
                                            switch (dt.Rows[k][9].ToString())
                                            {
                                                case "Float":
                                                    s7parameters.parameterDataType.Add("float");
                                                    s7parameters.IsBool.Add(false);
                                                    s7parameters.BoolBit.Add(0);
                                                    break;
                                                case "Int8":
                                                    s7parameters.parameterDataType.Add("i16");
                                                    s7parameters.IsBool.Add(false);
                                                    s7parameters.BoolBit.Add(0);
                                                    break;
                                                case "Int16":
                                                    s7parameters.parameterDataType.Add("i16");
                                                    s7parameters.IsBool.Add(false);
                                                    s7parameters.BoolBit.Add(0);
                                                    break;
                                                case "Int32":
                                                    s7parameters.parameterDataType.Add("i32");
                                                    s7parameters.IsBool.Add(false);
                                                    s7parameters.BoolBit.Add(0);
                                                    break;
                                                case "Uint8":
                                                    s7parameters.parameterDataType.Add("u16");
                                                    s7parameters.IsBool.Add(false);
                                                    s7parameters.BoolBit.Add(0);
                                                    break;
                                                case "Uint16":
                                                    s7parameters.parameterDataType.Add("u16");
                                                    s7parameters.IsBool.Add(false);
                                                    s7parameters.BoolBit.Add(0);
                                                    break;
                                                case "Uint32":
                                                    s7parameters.parameterDataType.Add("u32");
                                                    s7parameters.IsBool.Add(false);
                                                    s7parameters.BoolBit.Add(0);
                                                    break;
                                                // A Bool is read as a 16-bit word. The bit number
                                                // from column 11 is stored so ThreadDefined can take
                                                // that bit out of the word with GetbitValue.
                                                case "Bool":
                                                    s7parameters.parameterDataType.Add("u16");
                                                    s7parameters.IsBool.Add(true);
                                                    s7parameters.BoolBit.Add(Convert.ToInt32(dt.Rows[k][11]));
                                                    break;
                                                default:
                                                    s7parameters.parameterDataType.Add("u16");
                                                    s7parameters.IsBool.Add(false);
                                                    s7parameters.BoolBit.Add(0);
                                                    logger.WriteLog("数据类型不对:" + dt.Rows[k][9].ToString());
                                                    break;
                                            }
                                        }
                                    }

                                    // IsBool and BitBool are only written for Bool entries. All
                                    // other entries keep the struct defaults, false and 0.
                                    userDefinedStruct[i].UserCU[j].parameters = new ParameterStruct[s7parameters.parameterNo.Count];
                                    for (int k = 0; k < s7parameters.parameterNo.Count; k++)
                                    {
                                        userDefinedStruct[i].UserCU[j].parameters[k].ParameterNo = s7parameters.parameterNo[k];
                                        userDefinedStruct[i].UserCU[j].parameters[k].ParameterIndex = s7parameters.parameterIndex[k];
                                        userDefinedStruct[i].UserCU[j].parameters[k].InverterNo = s7parameters.InverterNO[k];
                                        userDefinedStruct[i].UserCU[j].parameters[k].ParameterDataType = s7parameters.parameterDataType[k];
                                        if (s7parameters.IsBool[k])
                                        {
                                            userDefinedStruct[i].UserCU[j].parameters[k].IsBool = true;
                                            userDefinedStruct[i].UserCU[j].parameters[k].BitBool = s7parameters.BoolBit[k];

                                        }


                                    }

                                }

                            }
                            // One thread is started per UserDefinedStruct, all on the same new
                            // ThreadStruct instance. New threads run in the foreground by default,
                            // so these endless loops keep the process alive.
                            ParameterizedThreadStart[] cycle_time = new ParameterizedThreadStart[userDefinedStruct.Count()];
                            Thread[] cycle_read = new Thread[userDefinedStruct.Count()];
                            ThreadStruct oneThread;
                            oneThread = new ThreadStruct();
                            for (int i = 0; i < userDefinedStruct.Count(); i++)
                            {
                                cycle_time[i] = new ParameterizedThreadStart(oneThread.ThreadDefined);
                                cycle_read[i] = new Thread(cycle_time[i]);
                                cycle_read[i].Start(userDefinedStruct[i]);

                            }



                        }
                        catch (Exception ex)
                        {
                            // Threads are only started after the build loop finishes, so a failure
                            // while building the structures is logged and no reader thread starts.
                            logger.WriteLog("获取自定义数据失败" + ex);


                        }

                    }
                }

                public void ThreadDefined(object sender)
                {
                    UserDefinedStruct userDefinedStruct;
                    userDefinedStruct = new UserDefinedStruct();
                    userDefinedStruct = (UserDefinedStruct)sender;
                    // Setting envent before the loop lets the first WaitOne pass without waiting
                    // for the next AuxThread1 tick.
                    envent.Set();
                    while (true)
                    {
                        // Each cycle waits on envent and then 400 ms before reading, so one cycle
                        // takes about 400 ms plus the S7 read time.
                        envent.WaitOne();
                        Delayms(400);
                        ReadWriteResult[] Userresult = new ReadWriteResult[userDefinedStruct.UserCU.Count()];
                        DataToProtocolStruct Mysql_data;
                        Mysql_data = new DataToProtocolStruct();
                        Userresult = new ReadWriteResult[userDefinedStruct.UserCU.Count()];/*定义好结果用于存储读到的那个轴内容*/
                        // Row layout: 0 device, 1 inverter, 2 date, 3 time, then the non-Bool
                        // values padded with "0" up to 12 entries, then the Bool bits padded with
                        // "0" up to 20 entries.
                        ArrayList databox2 = new ArrayList();
                        databox2.Add(userDefinedStruct.DeviceName);
                        databox2.Add(userDefinedStruct.VectorName);
                        string currentDate;
                        DateTime time1 = DateTime.Now;
                        time1 = time1.ToLocalTime();
                        currentDate = time1.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                        databox2.Add(currentDate);
                        DateTime rowTime = DateTime.Now.ToLocalTime();
                        // The millisecond count is not zero-padded. A reading 7 ms into the second
                        // gives the time text followed by " 7ms".
                        databox2.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                        for (int i1 = 0; i1 < userDefinedStruct.UserCU.Count(); i1++)
                        {

                            Userresult[i1] = new ReadWriteResult();
                            // Values are only appended when the read succeeds. If one CU fails,
                            // the values of the next CU move into earlier columns, and the padding
                            // fills the end of the row.
                            Userresult[i1] = ReadInverterParameterwithIndexbyS7(userDefinedStruct.UserCU[i1].UserS7Client, userDefinedStruct.UserCU[i1].parameters);
                            if (Userresult[i1].success)
                            {
                                for (int k = 0; k < Userresult[i1].Readresult.Count(); k++)
                                {
                                    if (userDefinedStruct.UserCU[i1].parameters[k].IsBool == false)
                                    {
                                        databox2.Add(Userresult[i1].Readresult[k]);
                                    }
                                }
                            }
                        }
                        {
                            // Four header entries plus up to eight values fill 12 positions. With
                            // five values there are 9 entries, so three "0"s are added. With more
                            // than eight values the count is negative, nothing is added and the
                            // Bool columns start later.
                            var length1 = 12 - databox2.Count;
                            for (int i = 0; i < length1; i++)
                            {
                                databox2.Add("0");
                            }
                        }



                        // Bool values are added in a second pass, after the value padding, each as
                        // the number GetbitValue takes from the read word at BitBool.
                        for (int im = 0; im < userDefinedStruct.UserCU.Count(); im++)
                        {
                            for (int k = 0; k < Userresult[im].Readresult.Count(); k++)
                            {
                                if (userDefinedStruct.UserCU[im].parameters[k].IsBool)
                                {
                                    int number = GetbitValue(Convert.ToInt32(Userresult[im].Readresult[k]), userDefinedStruct.UserCU[im].parameters[k].BitBool);
                                    databox2.Add(number.ToString());
                                }
                            }
                        }
                        {
                            // This pads the row to 20 entries, leaving positions 12 to 19 for Bool
                            // bits when there are exactly 12 entries before them.
                            var length1 = 20 - databox2.Count;
                            for (int i = 0; i < length1; i++)
                            {
                                databox2.Add("0");
                            }
                        }


                        Mysql_data.SQLname = SQLname;
                        // The monthly table name is SQLUserDefined followed by "yyyy_MM", taken
                        // from the first seven characters of the date with "/" replaced by "_".
                        Mysql_data.SQLTableName = SQLUserDefined + currentDate.Substring(0, 7).Replace("/", "_");
                        Mysql_data.DatatoMySQL = databox2;
                        Mysql_data.Update = false;
                        Mysql_data.DeviceName = databox2[0].ToString();
                        Mysql_data.InverterName = databox2[1].ToString();
                        DataToProtocols(Mysql_data);
                        databox2.Clear();
                    }
                }


                public void ThreadCustomerDefinedBackup(object sender, ElapsedEventArgs e)
                {
                    MyTimer t = (MyTimer)sender;
                    object a = t.Tag;

                    //以下为显示用参数，正常不用
                    int hour = e.SignalTime.Hour;
                    int minute = e.SignalTime.Minute;
                    int second = e.SignalTime.Second;
                    //以上为显示用参数，正常不用
                    if (hour == 0 && minute == 0)
                    {
                    }
                }


                public static void IsBackupUserDefined()
                {
                    string date1;
                    DateTime time1 = DateTime.Now;
                    time1 = time1.ToLocalTime();
                    string currentDate = time1.ToString("yyyy-MM-dd").Substring(0, 7).Replace("-", "/");
                    date1 = MySQL.GetDateForSendRealdatarecord(SQLname, SQLUserDefined);
                    if (currentDate != date1)
                    {
                        
                    }
                }
                /// <summary>
                /// Main_entry runs on the calling thread. Any exception it throws is logged here
                /// and not passed on.
                /// </summary>
                public void AuxThreadCapacitor(object send)
                {
                    logger.WriteLog("电容辅助线程");
                    try
                    {
                        new capacitor_alone_dll.Capacitor().Main_entry();
                    }
                    catch (Exception ex)
                    {
                        
                        logger.WriteLog("电容：" + ex);
                    }

                }
                /// <summary>
                /// The timer is started before the count is checked, but AuxTry is only attached
                /// while the stored count is 30 or less. A count too large for Int16 throws, is
                /// logged, and no handler is attached.
                /// </summary>
                public void AuxThreadTry(object sender)
                {
                    MyTimer T1 = new MyTimer(1);
                    T1.Tag = sender;
                    ThreadAuxSet BE = (ThreadAuxSet)sender;

                    T1.Enabled = true;
                    T1.Interval = (double)tryinterval;
                    T1.Start();
                    int trytime = 0;
                    DataToProtocolStruct Mysql_data;
                    Mysql_data = new DataToProtocolStruct();
                    Mysql_data.SQLname = SQLname;
                    Mysql_data.Update = true;
                    Mysql_data.SQLTableName = "trylicense";
                    Mysql_data.DatatoMySQL = new ArrayList();
                    try
                    {
                        DataTable readdata;
                        readdata = MySQL.ReadDataFromSQL(SQLname, "trylicense");
                        trytime = Convert.ToInt16(readdata.Rows[0][2]);
                        logger.WriteLog("读到的试用时长" + trytime.ToString());
                        // Counts of 31 or more end the trial. The count is written back with a
                        // leading "0", the trylicense flag is cleared, and another executable is
                        // launched before this process is killed.
                        if (trytime > 30)
                        {

                            Mysql_data.DatatoMySQL.Add("0");
                            Mysql_data.DatatoMySQL.Add(trytime);
                            MySQL.UpdateTryDataToMysql(SQLname, "trylicense", Mysql_data.DatatoMySQL);
                            trylicense = false;
                            logger.WriteLog("试用期结束，请购买正式版本");

                            Process.Start(new ProcessStartInfo
                            {
                                FileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\InverterEdgeNetCore.exe",
                                Arguments = "",
                                WindowStyle = ProcessWindowStyle.Minimized
                            });
                            Process.GetCurrentProcess().Kill();
                        }
                        else
                        {
                            T1.Elapsed += new ElapsedEventHandler(AuxTry);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.WriteLog("测试线程出错。" + ex);
                    }

                }

                /// <summary>
                /// Runs on every tick while the trial is active. It reads the count from column 2
                /// of the first trylicense row and either ends the trial or stores the count plus
                /// one.
                /// </summary>
                public void AuxTry(object sender, ElapsedEventArgs e)
                {
                    logger.WriteLog("进入试用");
                    MyTimer all = (MyTimer)sender;
                    
                    ThreadAuxSet BE = (ThreadAuxSet)all.Tag;
                    
                    DataToProtocolStruct Mysql_data;
                    Mysql_data = new DataToProtocolStruct();
                    Mysql_data.SQLname = SQLname;
                    Mysql_data.Update = true;
                    Mysql_data.SQLTableName = "trylicense";
                    Mysql_data.DatatoMySQL = new ArrayList();

                    int trytime = 0;
                    try
                    {
                        DataTable readdata;
                        readdata = MySQL.ReadDataFromSQL(SQLname, "trylicense");
                        trytime = Convert.ToInt16(readdata.Rows[0][2]);
                        logger.WriteLog("读到的试用时长" + trytime.ToString());
                        // Example: a stored count of 30 is raised to 31 and saved on one tick, and
                        // the next tick sees 31, which is greater than 30, and ends the trial.
                        if (trytime > 30)
                        {

                            Mysql_data.DatatoMySQL.Add("0");
                            Mysql_data.DatatoMySQL.Add(trytime);
                            MySQL.UpdateTryDataToMysql(SQLname, "trylicense", Mysql_data.DatatoMySQL);
                            trylicense = false;
                            logger.WriteLog("试用期结束，请购买正式版本");
                            Process.Start(new ProcessStartInfo
                            {
                                FileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\InverterEdgeNetCore.exe",
                                Arguments = "",
                                WindowStyle = ProcessWindowStyle.Minimized
                            });
                            Process.GetCurrentProcess().Kill();
                        }
                        else
                        {
                            // The increased count is written as text together with a leading "1",
                            // while the ending branch writes "0" and the unchanged count.
                            trytime++;
                            Mysql_data.DatatoMySQL.Add("1");
                            Mysql_data.DatatoMySQL.Add(trytime.ToString());
                            MySQL.UpdateTryDataToMysql(SQLname, "trylicense", Mysql_data.DatatoMySQL);
                        }
                        logger.WriteLog("试用时长" + trytime.ToString());
                    }
                    catch (Exception ex)
                    {
                        logger.WriteLog("试用线程出错。" + ex);
                    }
  
                }

            }


        }
    }
}
