/*
 * Reads the USS inverter list from a configuration table, connects each device, and writes
 * one-time records to MySQL: an asset row per device, newly found fault and alarm history entries,
 * and fixed parameters. It then groups the connected devices into thread slots and starts one
 * endless polling thread per slot. Each thread walks its devices in turn. It serves parameter read
 * and write requests queued in a table, writes real-time and CU rows to monthly tables, reruns the
 * fault catch-up when a device's fault value returns to "0", and restarts the process when the
 * configuration update flag is set. All writes go through DataToProtocols with a
 * DataToProtocolStruct naming the database and table, the row, whether to update, and the device
 * and inverter names.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using static InverterEdgeV32netcore.MethodLibrary;
using System.Text.RegularExpressions;
using System.Diagnostics;
using static InverterEdgeV32netcore.EventPublish;
using static InverterEdgeV32netcore.InverterEdgeV32.Program;
using MethodLib = InverterEdgeV32netcore.MethodLibrary;
using static InverterEdgeV32netcore.USSProtocol;

namespace InverterEdgeV32netcore
{
    /// <summary>
    ///变频器类型
    /// </summary>
    class USS
    {
        private static ManualResetEvent enventUSS = new ManualResetEvent(false);//线程同步
        /// <summary>
        /// Runs the USS startup in a fixed order. Devices are connected first, because every later
        /// step reads through each device's USSpro connection. Asset, fault and fixed-parameter
        /// records are written once, and only then are the polling threads started. Any exception
        /// escaping a step, such as a malformed address in Intialization, is logged and skips every
        /// remaining step, so no thread is started. The method returns as soon as the threads are
        /// started, so the final log line does not mean polling has ended.
        /// </summary>
        public static void USSMain(DataTable dtuss)
        {
            // On Linux the log folder and the MySQL host name are set to fixed values. Elsewhere
            // only the log folder is set, under the application base directory, and the MySQL host
            // is left as it is.
            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Linux))
            {
                LogPath = "/mnt/InverterEdge/20_log";
                MethodLib.MethodLibLogpath = "/mnt/InverterEdge/20_log";
                MySQL.SQLhost = "datamysql";
            }
            else
            {
                LogPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"\20_log";
            }
            try
            {
                //---变量
                USSClientStruct[] USSIP = Intialization(dtuss);
                logger.WriteLog("资产配置uss");
                Asset(USSIP);
                logger.WriteLog("记录故障uss");
                FaultRecord(USSIP);
                logger.WriteLog("固定数据uss");
                FixParameters(USSIP);
                // The same connected devices are split into thread slots; the devices of one slot
                // are later polled one after another by a single thread.
                List<USSClientStruct>[] ussdata = ReorganizeArrayByUSS(USSIP);
                logger.WriteLog("启动线程uss");
                USSThread(ussdata);
                logger.WriteLog("uss结束");
            }
            catch (Exception ex)
            {
                logger.WriteLog("USS主程序出错" + ex?.ToString());
            }
        }

        #region USS资产信息

        /// <summary>
        /// USS资产信息
        /// </summary>
        /// <param name="dtuss"></param>
        public static USSClientStruct[] Intialization(DataTable dtuss)
        {
            // Builds one device entry per configuration row: column 0 is the device name, 1 the
            // inverter type, 2 the address as host:port, 3 the CU name and 5 the inverter name.
            // Each row opens its own connection right away. A device whose connection reports not
            // connected is left out of the result for the rest of this run. An address without a
            // colon makes iparray[1] throw, which ends this method and, through USSMain's catch,
            // the whole startup.
            List<USSClientStruct> ussclist = new List<USSClientStruct>();

            for (int i = 0; i < dtuss.Rows.Count; i++)
            {
                USSClientStruct uss = new USSClientStruct();
                // Only the first two parts of the split are used, so any text after a second colon
                // is dropped; host and port stay strings and are passed to PNUSS as text.
                string[] iparray = dtuss.Rows[i][2].ToString().Split(':');
                uss.HostPort = iparray[1];
                uss.HostIP = iparray[0];
                uss.InverterType = dtuss.Rows[i][1].ToString();
                uss.DeviceName = dtuss.Rows[i][0].ToString();
                uss.InverterName = dtuss.Rows[i][5].ToString();
                uss.CUName = dtuss.Rows[i][3].ToString();
                uss.USSpro = new PNUSS(dtuss.Rows[i][1].ToString(), iparray[0], iparray[1]);//建立uss通讯
                if (uss.USSpro.IsConnected())//如果链接状态
                {
                    ussclist.Add(uss);
                }
            }
            return ussclist.ToArray();
        }


        /// <summary>
        /// USS按照IP重组数组:根据IP分配线程
        /// </summary>
        /// <param name="test"></param>
        /// <returns></returns>
        private static List<USSClientStruct>[] ReorganizeArrayByUSS(USSClientStruct[] test)
        {
            // 使用 Dictionary 来存储相同 HostIP 的实例
            Dictionary<string, List<USSClientStruct>> ipGroups = new Dictionary<string, List<USSClientStruct>>();
            // Groups devices by HostIP and packs the groups into thread slots. Slots start at 10
            // and groups are placed largest first. A group joins the current slot, and once the
            // running device count reaches 10 the next group moves on to the next slot. A slot can
            // therefore hold more than 10 devices, and unused slots stay null, which USSThread
            // skips.
            List<USSClientStruct> listctoD = new List<USSClientStruct>();
            List<USSClientStruct>[] data2D;
            // 将相同 HostIP 的实例分组
            foreach (var item in test)
            {
                if (ipGroups.ContainsKey(item.HostIP))
                {
                    ipGroups[item.HostIP].Add(item);
                }
                else
                {
                    ipGroups[item.HostIP] = new List<USSClientStruct> { item };
                }
            }
            //按降序对字典进行排序
            ipGroups = ipGroups.OrderByDescending(kv => kv.Value.Count).ToDictionary(kv => kv.Key, kv => kv.Value);
            // test.Length counts devices, not addresses. For example, 11 devices on one address
            // take this branch and end in one slot, while 10 devices on one address get 10
            // separate threads.
            if (test.Length > 10)
            {
                //ipGroups根据线程数量进行分配
                data2D = new List<USSClientStruct>[10];
                // Example with 15 devices in groups of 6, 4, 3 and 2. The 6 go to slot 0 (count
                // 6), and the 4 also go to slot 0 (count 10, so row becomes 1 and the count resets
                // to 0). The 3 and the 2 go to slot 1 (count 5). Two threads result, one polling
                // 10 devices and one polling 5; slots 2 to 9 stay null.
                int row = 0;
                // remainder is reduced below 10 whenever it reaches 10, so remainder / 10 in the
                // position formula is 0 at every use and the position equals row.
                int remainder = 0;
                foreach (var kv in ipGroups)
                {
                    int countINT = kv.Value.Count;
                    // row grows by at most one per group, and the array grows by 10 before row can
                    // pass its end, so the insert position is always inside the array.
                    if (row >= data2D.Length)
                    {
                        // 扩展数组大小
                        var newData2D = new List<USSClientStruct>[data2D.Length + 10];
                        Array.Copy(data2D, newData2D, data2D.Length);
                        data2D = newData2D;
                    }
                    // 计算当前数据应该插入的位置
                    int insertPosition = (row + remainder / 10) % data2D.Length;

                    // 如果该位置为空，则直接赋值，否则合并列表
                    if (data2D[insertPosition] == null)
                    {
                        // The first group in a slot is stored as its own list, so later AddRange
                        // calls append other groups' devices to the same list that ipGroups holds
                        // for that address.
                        data2D[insertPosition] = kv.Value;
                    }
                    else
                    {
                        data2D[insertPosition].AddRange(kv.Value);
                    }
                    remainder += countINT;
                    // A single group larger than 10 advances row only once. With a group of 25 the
                    // count becomes 5, and the next group starts in the next slot with that count
                    // already at 5.
                    if (remainder >= 10)
                    {
                        row++;
                        remainder = remainder % 10;
                    }
                }//组处理结束
            }
            else
            {
                //不足10的数目直接分配
                data2D = new List<USSClientStruct>[test.Length];

                // Each device is its own slot here, so devices sharing an address are polled by
                // separate threads.
                for (int i = 0; i < test.Length; i++)
                {
                    // 每个实例单独成组
                    data2D[i] = new List<USSClientStruct> { test[i] };
                }
            }
            // 返回分组结果
            return data2D;
        }
        #endregion
        #region 资产处理方法


        //资产处理方法
        private static void Asset(USSClientStruct[] asset)
        {
            // Builds and records one asset row per connected device. The row holds device name,
            // inverter name, today's date as yyyy/MM/dd, host IP, CU name, "--" and inverter type,
            // followed by the type-specific fields from AssetData. The try surrounds the whole
            // loop, so the first device whose read or conversion throws stops the records for all
            // later devices.
            ArrayList assetdata = new ArrayList();//资产数据
            string temp1 = DateTime.Now.ToLocalTime().ToString("yyyy_MM_dd");
            temp1.Substring(0, 7);
            try
            {
                for (int i = 0; i < asset.Count(); i++)
                {
                    // AssetInfo returns the raw values that AssetData slices by fixed positions;
                    // which positions are read depends on the inverter type.
                    string[] assetvalue = asset[i].USSpro.AssetInfo(asset[i].InverterType);
                    assetdata.Add(asset[i].DeviceName);
                    assetdata.Add(asset[i].InverterName);
                    assetdata.Add(temp1.Replace("_", "/"));
                    assetdata.Add(asset[i].HostIP);
                    assetdata.Add(asset[i].CUName);
                    assetdata.Add("--");
                    assetdata.Add(asset[i].InverterType);
                    //添加剩余数据个位CU物理密码临时
                    assetdata.AddRange(AssetData(assetvalue, asset[i].InverterType));//变频器电机信息
                    // The row is logged before the type at index 6 is rewritten, so the log shows
                    // the inverter type as configured.
                    logger.WriteLog("写入USS资产" + string.Join(",", assetdata.ToArray(typeof(string)) as string[]));
                    //添加类型
                    if (assetdata[6].ToString().Contains("G120"))
                    {
                        // Every type containing G120 is stored as "G120MM"; AssetData has already
                        // used the original type to choose the field layout.
                        assetdata[6] = "G120MM";
                    }
                    AssetRecod(assetdata);
                    // The list is cleared after AssetRecod returns so the next device starts with
                    // an empty row.
                    assetdata.Clear();
                }
            }
            catch (Exception ex)
            {
                // The log message includes the partly built row of the device that failed.
                logger.WriteLog("资产处理有误" + ex.Message + string.Join(",", assetdata.ToArray()));
            }
        }

        //定义FixData参方向数据后对方法
        private static ArrayList AssetData(string[] assetvalue, string vectortype)
        {
            // Turns the raw asset values into the type-specific tail of the asset row. Branches
            // are tested in order by substring, so a type containing both G120 and V90 takes the
            // first branch. Each known branch appends three type fields, the "1" marker,
            // order-number fields, a "-" marker, motor fields and a final "0". A null or
            // unrecognized type returns an empty list, leaving the row with only its seven header
            // fields.
            ArrayList assetdata = new ArrayList();
            string[] temp1v6, temp1v90, temp1se, temp2v6, temp2v90, temp2se;
            if (vectortype != null)
            {
                if (vectortype.Contains("G120") || vectortype == "V20")
                {
                    //订货号前后两部分数组
                    temp1v6 = new string[2];
                    // Positions 0 and 1 hold the two order-number parts, positions 2 to 9 the
                    // eight motor values, and positions 10 to 16 the seven type values. assetvalue
                    // must hold at least 17 entries or Array.Copy throws.
                    Array.Copy(assetvalue, 0, temp1v6, 0, 2);
                    temp1v6 = OrderNumber(temp1v6);
                    //变频器资产类型，除笔记本类型外
                    string[] assetisV6;
                    //变频器资产类型，除笔记本类型外
                    assetisV6 = new string[7];
                    Array.Copy(assetvalue, 10, assetisV6, 0, 7);
                    assetisV6 = AessetType(assetisV6);
                    //电机参数数据
                    temp2v6 = new string[8];
                    Array.Copy(assetvalue, 2, temp2v6, 0, 8);
                    //添加电机数据
                    temp2v6 = MotorData(temp2v6);
                    // Only the first three converted type values reach the row, whatever
                    // AessetType returns beyond them.
                    assetdata.AddRange(assetisV6.Take(3).ToList());
                    assetdata.Add("1");
                    assetdata.AddRange(temp1v6);
                    assetdata.Add("-");
                    assetdata.AddRange(temp2v6);
                    assetdata.Add("0");
                }
                else if (vectortype.Contains("V90"))
                {
                    //订货号前后两部分数组
                    temp1v90 = new string[3];
                    // The V90 order number uses three parts: positions 0 and 1 plus position 11,
                    // which is also the second entry of the type slice copied from positions 10 to
                    // 17. This branch needs at least 18 entries.
                    Array.Copy(assetvalue, 0, temp1v90, 0, 2);
                    temp1v90[2] = assetvalue[11];
                    temp1v90 = V90OrderNumber(temp1v90);
                    //变频器资产类型，除笔记本类型外
                    string[] assetisV90;
                    //变频器资产类型，除笔记本类型外
                    assetisV90 = new string[8];
                    Array.Copy(assetvalue, 10, assetisV90, 0, 8);
                    assetisV90 = AessetType(assetisV90);
                    //电机参数数据
                    temp2v90 = new string[8];
                    Array.Copy(assetvalue, 2, temp2v90, 0, 8);
                    //添加电机数据
                    temp2v90 = MotorData(temp2v90);
                    assetdata.AddRange(assetisV90.Take(3).ToList());
                    assetdata.Add("1");
                    assetdata.AddRange(temp1v90);
                    assetdata.Add("-");
                    assetdata.AddRange(temp2v90);
                    assetdata.Add("0");
                }
                else if (vectortype.Contains("SE70"))
                {
                    //订货号前后两部分数组
                    temp1se = new string[2];
                    Array.Copy(assetvalue, 0, temp1se, 0, 2);
                    // The SE70 layout takes the row's order field straight from temp1se[1], the
                    // second raw order-number part. Only position 10 is used as type text, while
                    // the motor slice covers positions 2 to 13, so positions 10 and 11 are read
                    // both as type text and as motor data.
                    SE70orderNumber(temp1se);
                    //6SE70变频器
                    assetdata.Add("6SE70");
                    assetdata.Add("V" + assetvalue[10]);
                    assetdata.Add("-");
                    assetdata.Add("1");
                    assetdata.Add("6SE70");
                    assetdata.Add(temp1se[1]);
                    assetdata.Add("-");

                    //电机参数数据
                    temp2se = new string[12];
                    Array.Copy(assetvalue, 2, temp2se, 0, 12);

                    //电机型号
                    temp2se = SE70MotorData(temp2se);
                    assetdata.AddRange(temp2se);
                    assetdata.Add("0");
                }
                else if (vectortype.Contains("DCM"))
                {
                    // DCM has no type or order values of its own: the whole raw array goes to
                    // DCMMotorData, and the fixed placeholder fields keep the same positions as in
                    // the other branches.
                    assetdata.Add("DCM CUD");
                    assetdata.Add("-");
                    assetdata.Add("-");
                    assetdata.Add("1");
                    assetdata.Add("DCM");
                    assetdata.Add("-");
                    assetdata.Add("-");
                    temp2se = DCMMotorData(assetvalue);
                    assetdata.AddRange(temp2se);
                    assetdata.Add("0");
                }
            }
            //添加固定数据
            return assetdata;
        }


        #region 记录资产和固定参数

        //资产记录
        public static void AssetRecod(ArrayList assetdata)
        {
            //分发结构体
            DataToProtocolStruct datatoprotocols = new DataToProtocolStruct();
            //数据库读取MySQL表单信息
            DataTable sqldt = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfigKey);
            // Inserts or updates one asset row, keyed by device name (row index 0) and inverter
            // name (row index 1). It first compares the configured names with those in the asset
            // table, and each name Assetisrepeat returns is passed to DelSQLFiledvalue on the
            // asset table. Both tables are reread on every call, so once per device in Asset.
            // Exceptions are logged and end only this call.
            List<string> device = new List<string>();
            List<string> inverter = new List<string>();
            try
            {
                for (int i = 0; i < sqldt.Rows.Count; i++)
                {
                    //添加设备名称
                    device.Add(sqldt.Rows[i][0].ToString());
                    //添加变频器
                    for (int h = 0; h < 8; h++)
                    {
                        // Columns 3 to 10 of each configuration row hold up to eight inverter
                        // names; names from all configuration rows are collected into one list.
                        inverter.Add(sqldt.Rows[i][h + 3].ToString());
                    }
                    //去除返回数据非空
                    int m = 0;
                    // Removes empty entries in place. m counts removals, so n - m is the current
                    // index and the bound Count + m keeps the number of visits equal to the
                    // original length. Example: ["A", "", "B"] visits index 0 (kept), index 1
                    // (removed, m = 1), then index 1 again, now "B", and stops when n reaches 3.
                    // The list is rescanned after each configuration row, so earlier entries are
                    // checked again.
                    for (int n = 0; n < inverter.Count + m; n++)
                    {
                        if (inverter[n - m] == "" || inverter[n - m] == null)
                        {
                            inverter.RemoveAt(n - m);
                            m++;
                        }
                    }
                }
                //联系数据库资产表格判断是否有重复变频器数据(z设备名称和变频器名称)没有就添加有就修改
                DataTable dtasset = MySQL.ReadDataFromSQL(SQLname, SQLAsset);//从数据库读取配置表数据
                List<string> updatedevice = new List<string>();
                List<string> updateinverter = new List<string>();
                if (dtasset.Rows.Count > 0)
                {
                    //待更行的数据
                    for (int i = 0; i < dtasset.Rows.Count; i++)
                    {
                        // Column 1 of the asset table is the device name and column 2 the inverter
                        // name. Only device names are made distinct, so an inverter name used
                        // under two devices appears twice.
                        updatedevice.Add(dtasset.Rows[i][1].ToString());
                        updateinverter.Add(dtasset.Rows[i][2].ToString());
                    }
                    updatedevice = updatedevice.Distinct().ToList();
                }

                //添加的设备
                List<string> adddevice = Assetisrepeat(device, updatedevice);
                List<string> addinverter = Assetisrepeat(inverter, updateinverter);
                //删除的数据
                if (adddevice.Count > 0)
                {
                    //删除设备
                    for (int i = 0; i < adddevice.Count; i++)
                    {
                        // The third argument names the column matched against each returned name;
                        // the last argument is passed on to DelSQLFiledvalue as given.
                        MySQL.DelSQLFiledvalue(SQLname, SQLAsset, "设备名称", adddevice[i], "功率单元类型");
                    }
                }
                if (addinverter.Count > 0)
                {
                    //删除设备
                    for (int i = 0; i < addinverter.Count; i++)
                    {
                        MySQL.DelSQLFiledvalue(SQLname, SQLAsset, "变频器名称", addinverter[i], "功率单元类型");
                    }
                }
                //接收到的设备名称和变频器名称在资产表格中是否有信息
                bool IsExists = false;
                //更新数据
                for (int i = 0; i < dtasset.Rows.Count; i++)
                {
                    // dtasset was read before the deletions above, so this match uses that earlier
                    // snapshot. Every matching row triggers its own update call with the same key.
                    if (dtasset.Rows[i][1].ToString() == assetdata[0].ToString() && dtasset.Rows[i][2].ToString() == assetdata[1].ToString())
                    {
                        datatoprotocols.SQLname = SQLname;
                        datatoprotocols.SQLTableName = SQLAsset;
                        datatoprotocols.DatatoMySQL = assetdata;
                        datatoprotocols.Update = true;
                        datatoprotocols.DeviceName = assetdata[0].ToString();
                        datatoprotocols.InverterName = assetdata[1].ToString();
                        DataToProtocols(datatoprotocols);
                        IsExists = true;
                    }
                }
                //添加数据
                if (!IsExists)
                {
                    // With no match the row is inserted once. DeviceName and InverterName are
                    // filled only on the update path above, not here.
                    datatoprotocols.SQLname = SQLname;
                    datatoprotocols.SQLTableName = SQLAsset;
                    datatoprotocols.DatatoMySQL = assetdata;
                    datatoprotocols.Update = false;
                    DataToProtocols(datatoprotocols);
                }
            }
            catch (Exception ex)
            {
                logger.WriteLog("资产信息出错" + ex?.ToString());
            }
        }
        #endregion

        #endregion

        #region 固定参数
        //固定参数处理方法
        private static void FixParameters(USSClientStruct[] fix)
        {
            // Records fixed parameters for each connected device. Exactly "G120" (not other G120
            // variants) and any V90 type go through FixRecod with the P500 values appended. SE70
            // and DCM types go through FixRecodSE70, and every other type writes nothing. Each row
            // starts with device name, inverter name and today's date as yyyy/MM/dd. One try
            // covers the whole loop, so the first failure skips the remaining devices, including a
            // short row rejected by GetRange in either record method.
            ArrayList fixdata = new ArrayList();//固定参数数据
            string temp1 = DateTime.Now.ToLocalTime().ToString("yyyy_MM_dd");
            temp1.Substring(0, 7);
            string[] temp1ar = new string[0];
            string[] temp2ar = new string[0];
            try
            {
                for (int i = 0; i < fix.Count(); i++)
                {
                    string invertertype = fix[i].InverterType;
                    if (invertertype == "G120" || (invertertype != null && invertertype.Contains("V90")))
                    {
                        fixdata.Add(fix[i].DeviceName);
                        fixdata.Add(fix[i].InverterName);
                        fixdata.Add(temp1.Replace("_", "/"));
                        // FixRecod treats the first 26 entries as fixed data, so the P500 values
                        // line up only when FixedParameter yields 23 values after the three header
                        // fields.
                        temp1ar = fix[i].USSpro.FixedParameter(fix[i].InverterType);//固定资产
                        temp2ar = fix[i].USSpro.ParameterP500(fix[i].InverterType);//另外的
                        fixdata.AddRange(temp1ar);
                        fixdata.AddRange(temp2ar);
                        FixRecod(fixdata);
                        fixdata.Clear();
                    }
                    else if (invertertype != null && invertertype.Contains("SE70"))
                    {
                        fixdata.Add(fix[i].DeviceName);
                        fixdata.Add(fix[i].InverterName);
                        fixdata.Add(temp1.Replace("_", "/"));
                        temp1ar = fix[i].USSpro.FixedParameterSE70();//固定资产
                        fixdata.AddRange(temp1ar);
                        FixRecodSE70(fixdata);
                        fixdata.Clear();
                    }
                    else if (invertertype != null && invertertype.Contains("DCM"))
                    {
                        fixdata.Add(fix[i].DeviceName);
                        fixdata.Add(fix[i].InverterName);
                        fixdata.Add(temp1.Replace("_", "/"));
                        temp1ar = fix[i].USSpro.FixedParameterDCM();//固定资产
                        fixdata.AddRange(temp1ar);
                        FixRecodSE70(fixdata);
                        fixdata.Clear();
                    }
                    fixdata.Clear();
                }
            }
            catch (Exception ex)
            {
                logger.WriteLog("写入固定参数有误" + ex.Message);
            }
        }

        /// <summary>
        /// 记录固定数据
        /// </summary>
        /// <param name="fixdata">记录固定数据</param>
        public static void FixRecod(ArrayList fixdata)
        {
            // Splits the row at index 26: entries 0 to 25 are the values to store and the rest are
            // the P500 values. Fewer than 26 entries make GetRange throw outside the try, so the
            // caller sees it. Exactly 26 leaves anotherdata empty, and the index read below then
            // throws inside the try and is logged.
            ArrayList fixdatasql = fixdata.GetRange(0, 26);//需要写入的固定数据
            ArrayList anotherdata = new ArrayList(fixdata.GetRange(26, fixdata.Count - 26));//其他数据
            //分发结构体
            DataToProtocolStruct datatoprotocols = new DataToProtocolStruct();

            try
            {
                DataTable dtfix = MySQL.ReadDataFromSQL(SQLname, SQLInverterParameter);//从数据库读取配置表数据
                datatoprotocols.SQLname = SQLname;
                datatoprotocols.SQLTableName = SQLInverterParameter;
                datatoprotocols.DeviceName = fixdata[0].ToString();
                datatoprotocols.InverterName = fixdata[1].ToString();
                if (anotherdata[0].ToString() == "2")
                {
                    // Each scaled value is value × percentage / 100 with two decimals. Index 12
                    // uses P500 entry 2, indices 15 and 16 entry 1, 17 and 18 entry 4, and 19 and
                    // 20 entry 3. Example: value "50" with entry 1 = "80" becomes 50 × 80 / 100 =
                    // "40.00". Values outside these indices keep their original text.
                    fixdatasql[12] = ((Convert.ToSingle(fixdatasql[12].ToString())) * (Convert.ToSingle(anotherdata[2])) / 100.0f).ToString("0.00");
                    fixdatasql[15] = ((Convert.ToSingle(fixdatasql[15].ToString())) * (Convert.ToSingle(anotherdata[1])) / 100.0f).ToString("0.00");
                    fixdatasql[16] = ((Convert.ToSingle(fixdatasql[16].ToString())) * (Convert.ToSingle(anotherdata[1])) / 100.0f).ToString("0.00");
                    fixdatasql[17] = ((Convert.ToSingle(fixdatasql[17].ToString())) * (Convert.ToSingle(anotherdata[4])) / 100.0f).ToString("0.00");
                    fixdatasql[18] = ((Convert.ToSingle(fixdatasql[18].ToString())) * (Convert.ToSingle(anotherdata[4])) / 100.0f).ToString("0.00");
                    fixdatasql[19] = ((Convert.ToSingle(fixdatasql[19].ToString())) * (Convert.ToSingle(anotherdata[3])) / 100.0f).ToString("0.00");
                    fixdatasql[20] = ((Convert.ToSingle(fixdatasql[20].ToString())) * (Convert.ToSingle(anotherdata[3])) / 100.0f).ToString("0.00");
                    datatoprotocols.DatatoMySQL = fixdatasql;
                }
                else
                {
                    datatoprotocols.DatatoMySQL = fixdatasql;
                }

                // Example: the 26 stored values plus "500" give 27 entries. "500" sits at index
                // 23, and the former entries 23 to 25 move to 24 to 26.
                datatoprotocols.DatatoMySQL.Insert(datatoprotocols.DatatoMySQL.Count - 3, "500");
                bool IsExists = false;
                for (int i = 0; i < dtfix.Rows.Count; i++)
                {
                    // Columns 1 and 2 of the parameter table hold device and inverter names. Each
                    // matching row triggers its own update, and the row is inserted only when none
                    // matches.
                    if (dtfix.Rows[i][1].ToString() == fixdata[0].ToString() && dtfix.Rows[i][2].ToString() == fixdata[1].ToString())//存在对应的设备串
                    {
                        datatoprotocols.Update = true;
                        DataToProtocols(datatoprotocols);
                        IsExists = true;
                    }
                }
                if (!IsExists)
                {
                    datatoprotocols.Update = false;
                    DataToProtocols(datatoprotocols);
                }
            }
            catch (Exception ex)
            {
                logger.WriteLog("获取固定参数出错" + ex?.ToString());
            }
        }

        //SE70变频器固定参数

        /// <summary>
        /// 记录固定数据
        /// </summary>
        /// <param name="fixdata">记录固定数据</param>
        public static void FixRecodSE70(ArrayList fixdata)
        {
            // Stores the first 27 entries unchanged, with no P500 split, no scaling and no
            // inserted "500"; it serves both SE70 and DCM rows. The update-or-insert rule is the
            // same as in FixRecod. GetRange sits outside the try, so a row shorter than 27 entries
            // throws to the caller.
            ArrayList fixdatasql = fixdata.GetRange(0, 27);//需要写入的固定数据
            //分发结构体
            DataToProtocolStruct datatoprotocols = new DataToProtocolStruct();

            try
            {
                DataTable dtfix = MySQL.ReadDataFromSQL(SQLname, SQLInverterParameter);//从数据库读取配置表数据
                datatoprotocols.SQLname = SQLname;
                datatoprotocols.SQLTableName = SQLInverterParameter;
                datatoprotocols.DeviceName = fixdata[0].ToString();
                datatoprotocols.InverterName = fixdata[1].ToString();
                datatoprotocols.DatatoMySQL = fixdatasql;
                bool IsExists = false;
                for (int i = 0; i < dtfix.Rows.Count; i++)
                {
                    if (dtfix.Rows[i][1].ToString() == fixdata[0].ToString() && dtfix.Rows[i][2].ToString() == fixdata[1].ToString())//存在对应的设备串
                    {
                        datatoprotocols.Update = true;
                        DataToProtocols(datatoprotocols);
                        IsExists = true;
                    }
                }
                if (!IsExists)
                {
                    datatoprotocols.Update = false;
                    DataToProtocols(datatoprotocols);

                }
            }
            catch (Exception ex)
            {
                logger.WriteLog("获取固定参数出错" + ex?.ToString());
            }
        }
        #endregion

        #region uss故障记录
        //uss故障记录
        static void FaultRecord(USSClientStruct[] faultdata)
        {
            try
            {
                // Catches up fault and alarm history per device against the last-fault table,
                // which is read once per call. For each device it reads the current last fault and
                // stores or updates it. Unless nothing changed, it reads the drive's fault history
                // and appends the entries newer than the stored one to the fault table. When the
                // stored alarm changed it does the same for alarms. The monitors in
                // ThreadReadRealData call this method again with a thread's whole device group.
                DataTable dslastfault = MySQL.ReadDataFromSQL(SQLname, SQLLastFaultSheetName);//从数据库读取配置表数据               
                for (int inverternum = 0; inverternum < faultdata.Count(); inverternum++)
                {
                    try
                    {
                        //分发结构体
                        DataToProtocolStruct datatoprotocols = new DataToProtocolStruct();
                        // One struct is used for the last-fault table and the other is reused for
                        // every fault and alarm row written for this device.
                        DataToProtocolStruct datatoprotocolsfault = new DataToProtocolStruct();
                        string[] lastfaultdata;//最近一次故障
                        ArrayList insertdata = new ArrayList();//数据库
                        ArrayList faultdt = new ArrayList();//存储故障记录
                        bool lastplc = false;//最近一次故障由PLC复位是false
                        bool lastnotchange = false;//最近30个故障历史没有更改
                        string lastr2, lastaction, lastAlarm, lastAlarmtime;
                        // Single quotes are doubled so names containing them still form a valid
                        // DataTable filter. Columns read below are 4 (last fault), 5 (lastaction),
                        // 7 (last alarm) and 8 (alarm time); column k + 4 holds lastfaultdata[k],
                        // matching the insert order further down.
                        DataRow[] result = dslastfault.Select("设备名称 = '" + faultdata[inverternum].DeviceName?.Replace("'", "''") + "' and 变频器名称 = '" + faultdata[inverternum].InverterName?.Replace("'", "''") + "'");
                        if (result.Count() != 0)
                        {
                            lastr2 = result.First().ItemArray[4].ToString();
                            string lastr2name = result.First().ItemArray[6].ToString();
                            lastaction = result.First().ItemArray[5].ToString();
                            lastAlarm = result.First().ItemArray[7].ToString();
                            string lastAlarmname = result.First().ItemArray[9].ToString();
                            lastAlarmtime = result.First().ItemArray[8].ToString();
                        }
                        else
                        {
                            // With no stored row, the history search below looks for fault "1"
                            // with action "0", and when no slot holds that pair all history values
                            // are read.
                            lastr2 = "1";
                            lastaction = "0";
                            lastAlarm = "1";
                            lastAlarmtime = "0";
                        }
                        // lastfaultdata holds index 0 the last fault, 1 the value compared with
                        // column 5, 3 and 4 the alarm and its time, and 7 the number later used as
                        // alarmrecord. All 8 are stored in that order after the key and timestamp.
                        lastfaultdata = LastFaultByUSS(faultdata[inverternum]);
                        //判断时否需要自动复位
                        if (lastfaultdata[0] != "0" || lastfaultdata[7] != "0")
                        {
                            // Work is done when index 0 or index 7 is non-zero, and a null index 0
                            // counts as unchanged. The stored row is device, inverter, timestamp,
                            // the 8 values, then "0" twice.
                            if (lastfaultdata[0] != null)
                            {
                                insertdata.Add(faultdata[inverternum].DeviceName);
                                insertdata.Add(faultdata[inverternum].InverterName);
                                insertdata.Add($"{DateTime.Now.ToLocalTime():yyyy'/'MM'/'dd HH:mm:ss}");
                                for (int i = 0; i < 8; i++)
                                {
                                    insertdata.Add(lastfaultdata[i]);
                                }
                                insertdata.Add("0");
                                insertdata.Add("0");
                                // With no stored row the new row is inserted, and lastnotchange
                                // stays false, so the history read below follows.
                                if (result.Count() == 0)
                                {
                                    datatoprotocols.SQLname = SQLname;
                                    datatoprotocols.SQLTableName = SQLLastFaultSheetName;
                                    datatoprotocols.DatatoMySQL = insertdata;
                                    datatoprotocols.Update = false;
                                    DataToProtocols(datatoprotocols);
                                    insertdata.Clear();
                                }
                                else
                                {
                                    // A changed alarm or alarm time sets lastplc, which later
                                    // starts the alarm catch-up. This is checked before deciding
                                    // whether the fault itself changed.
                                    if (result.First().ItemArray[7].ToString() != lastfaultdata[3].ToString() || result.First().ItemArray[8].ToString() != lastfaultdata[4].ToString())
                                    {
                                        lastplc = true;
                                    }
                                    // Any difference in fault, its column-5 value, alarm or alarm
                                    // time updates the stored row, and only when all four match is
                                    // the device skipped as unchanged. Example: stored fault "5"
                                    // and the drive now reports "6", so the row is updated and the
                                    // history read follows.
                                    if (result.First().ItemArray[4].ToString() != lastfaultdata[0].ToString() || result.First().ItemArray[5].ToString() != lastfaultdata[1].ToString() || result.First().ItemArray[7].ToString() != lastfaultdata[3].ToString() || result.First().ItemArray[8].ToString() != lastfaultdata[4].ToString())
                                    {
                                        datatoprotocols.SQLname = SQLname;
                                        datatoprotocols.SQLTableName = SQLLastFaultSheetName;
                                        datatoprotocols.DatatoMySQL = insertdata;
                                        datatoprotocols.Update = true;
                                        datatoprotocols.InverterName = faultdata[inverternum].InverterName;
                                        datatoprotocols.DeviceName = faultdata[inverternum].DeviceName;
                                        DataToProtocols(datatoprotocols);
                                        insertdata.Clear();
                                    }
                                    else
                                    {
                                        lastnotchange = true;
                                    }
                                }
                                insertdata.Clear();
                            }
                            else
                            {
                                lastnotchange = true;
                            }
                        }
                        else
                        {
                            lastnotchange = true;
                        }
                        if (!lastnotchange)
                        {
                            //最近一次故障为0
                            string[] lastfaultdata2 = faultdata[inverternum].USSpro.LastFault(faultdata[inverternum].InverterType);//最近一次故障
                            int newfaultindex = 64;
                            // When more than one slot matches, the match with the largest index
                            // wins, because the loop does not stop at the first one.
                            for (int i = 0; i < 7; i++)
                            {
                                // Finds where the stored last fault and its action code sit in the
                                // drive's 7 slots; the read then covers the newer entries before it, 8
                                // values each (i * 8; none when it is still case 0). With no match it reads all 64.
                                if (lastfaultdata2[i] == lastr2 && lastaction == lastfaultdata2[i + 7])
                                {
                                    newfaultindex = i * 8;
                                }
                            }
                            // FaultToRecord returns entries in groups of 8. Each group holds 0 the
                            // code, 1 a companion value, 2 and 3 the come time as milliseconds and
                            // day count, 4 and 5 the go time in the same form (as FaultTimeUSS
                            // treats them), and 6 and 7 values stored as they are. Groups with
                            // code "0" are empty slots and are skipped.
                            string[] tempfault = faultdata[inverternum].USSpro.FaultToRecord(newfaultindex, faultdata[inverternum].InverterType);
                            for (int i = 0; i < tempfault.Length; i += 8)
                            {
                                if (tempfault[i] != "0")
                                {
                                    ArrayList dtset = new ArrayList();
                                    dtset.Add(faultdata[inverternum].DeviceName);
                                    dtset.Add(faultdata[inverternum].InverterName);
                                    string temp5 = DateTime.Now.ToLocalTime().ToString("yyyy_MM_dd");
                                    temp5.Substring(0, 7);
                                    dtset.Add(temp5.Replace("_", "/"));
                                    DateTime rowTime = DateTime.Now.ToLocalTime();
                                    // The row time is the moment of writing, in the form
                                    // "HH:mm:ss" followed by the millisecond count and "ms"; the
                                    // fault's own times come from FaultTimeUSS.
                                    dtset.Add($"{rowTime:HH:mm:ss}" + " " + rowTime.Millisecond + "ms");

                                    dtset.Add(tempfault[i]);
                                    dtset.Add(tempfault[i + 1]);
                                    // The control unit's current time is read again for every
                                    // entry, so each entry is dated against a fresh clock value.
                                    string[] cutimeday = faultdata[inverternum].USSpro.CUTime(faultdata[inverternum].InverterType);
                                    string[] temp5arry = FaultTimeUSS(faultdata[inverternum].InverterType, tempfault[i + 3], tempfault[i + 5], tempfault[i + 2], tempfault[i + 4], cutimeday, faultdata[inverternum].InverterType);
                                    dtset.Add(temp5arry[0]);
                                    dtset.Add(temp5arry[1]);
                                    dtset.Add(tempfault[i + 6]);
                                    dtset.Add(tempfault[i + 7]);
                                    dtset.Add(temp5arry[2]);
                                    // The fault row holds device, inverter, date, time, code,
                                    // companion value, computed come time and go time, values 6
                                    // and 7, duration in minutes and "-".
                                    dtset.Add("-");
                                    datatoprotocolsfault.DatatoMySQL = dtset;
                                    datatoprotocolsfault.SQLname = SQLname;
                                    datatoprotocolsfault.SQLTableName = SQLFaultSheetName;
                                    datatoprotocolsfault.Update = false;
                                    datatoprotocolsfault.DeviceName = faultdata[inverternum].DeviceName;
                                    datatoprotocolsfault.InverterName = faultdata[inverternum].InverterName;
                                    DataToProtocols(datatoprotocolsfault);
                                    dtset.Clear();
                                }
                            }
                            //发过来lastplc的值
                            if (lastplc)
                            {
                                // alarmrecord sets the stride of the alarm array: field f of entry
                                // n sits at alarmrecord * f + n, with field 0 at index n itself.
                                int alarmrecord = Convert.ToInt16(lastfaultdata[7]);
                                string[] temp22 = faultdata[inverternum].USSpro.LastAlarm(alarmrecord, faultdata[inverternum].InverterType);
                                // Entries are visited from index 0 and written until one matches
                                // the stored alarm code and time (column 8 compared with field 2),
                                // so only the entries before the stored one are added. Example:
                                // alarmrecord 4 and 32 values gives 4 entries, and entry 1 has its
                                // code at temp22[1], field 1 at temp22[5] and field 2 at
                                // temp22[9]. If entry 2 matches, entries 0 and 1 are written and
                                // the loop stops. With no match every entry is written.
                                for (int n = 0; n < temp22.Length / 8; n++)
                                {
                                    if (temp22[n] == lastAlarm && temp22[alarmrecord * 2 + n] == lastAlarmtime)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        ArrayList dtreal2 = new ArrayList();
                                        dtreal2.Add(faultdata[inverternum].DeviceName);
                                        dtreal2.Add(faultdata[inverternum].InverterName);
                                        string temp5 = DateTime.Now.ToLocalTime().ToString("yyyy_MM_dd");
                                        temp5.Substring(0, 7);
                                        dtreal2.Add(temp5.Replace("_", "/"));
                                        DateTime rowTime = DateTime.Now.ToLocalTime();
                                        dtreal2.Add($"{rowTime:HH:mm:ss}" + " " + rowTime.Millisecond + "ms");
                                        dtreal2.Add(temp22[n]);
                                        dtreal2.Add(temp22[alarmrecord + n]);
                                        string[] cutimeday2 = faultdata[inverternum].USSpro.CUTime(faultdata[inverternum].InverterType);
                                        string[] ff = FaultTimeUSS(faultdata[inverternum].InverterType, temp22[alarmrecord * 3 + n], temp22[alarmrecord * 5 + n], temp22[alarmrecord * 2 + n], temp22[alarmrecord * 4 + n], cutimeday2, faultdata[inverternum].InverterType);
                                        dtreal2.Add(ff[0]);
                                        dtreal2.Add(ff[1]);
                                        dtreal2.Add(temp22[alarmrecord * 6 + n]);
                                        dtreal2.Add(temp22[alarmrecord * 7 + n]);
                                        dtreal2.Add(ff[2]);
                                        dtreal2.Add("-");
                                        datatoprotocolsfault.DatatoMySQL = dtreal2;
                                        datatoprotocolsfault.SQLname = SQLname;
                                        datatoprotocolsfault.SQLTableName = SQLFaultSheetName;
                                        datatoprotocolsfault.Update = false;
                                        datatoprotocolsfault.DeviceName = faultdata[inverternum].DeviceName;
                                        datatoprotocolsfault.InverterName = faultdata[inverternum].InverterName;
                                        DataToProtocols(datatoprotocolsfault);
                                        dtreal2.Clear();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A device whose read fails is logged and skipped; the others are still recorded.
                        logger.WriteLog("记录故障数据出错" + ex?.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                logger.WriteLog("记录故障数据出错" + ex?.ToString());
            }

        }

        #region 处理故障方法

        //最近一次故障数据处理
        private static string[] LastFaultByUSS(USSClientStruct fault)
        {
            // Passes the inverter type to LastFaultPro and returns its array as given; FaultRecord
            // reads indices 0 to 7 of it.
            string[] getdata = new string[8];
            getdata = fault.USSpro.LastFaultPro(fault.InverterType);
            //最后数据处理
            return getdata;
        }

        //USS故障时间计算
        public static string[] FaultTimeUSS(string cutype, string cometimeday, string gotimeday, string comtimems, string gotimems, string[] cutime, string VectorType)
        {
            // Converts drive-relative fault times into local wall-clock text and returns come
            // time, go time and duration in minutes. Types containing "SE" get "0" for all three.
            // Other types use cutime[1] as the current day count and cutime[0] as the current
            // milliseconds. A conversion failure is logged, and the entries not yet set stay null.
            string[] timearry = new string[3];
            //SE类型不需要计算
            if (VectorType != null && VectorType.Contains("SE"))
            {
                timearry[0] = "0";
                timearry[1] = "0";
                timearry[2] = "0";
            }
            else
            {
                try
                {
                    string[] cutime1 = cutime;
                    //发生故障的时间用日期和时间差0.25ms计算故障发生时间
                    long[] elapsed = new long[4];
                    // Elapsed ms = (CU day − come day) × 86,400,000 + CU ms − come ms. The cast to
                    // long makes the whole expression signed 64-bit, so the day product cannot
                    // overflow and a come time after the CU time gives a negative value rather
                    // than wrapping. Example: CU day 100 at 3,600,000 ms and come day 99 at 0 ms
                    // give 90,000,000 ms, which is 1 day, 1 hour, 0 min and 0 s.
                    long temp1 = ((long)Convert.ToUInt32(cutime1[1]) - Convert.ToUInt32(cometimeday)) * 24 * 3600 * 1000 + Convert.ToUInt32(cutime1[0]) - Convert.ToUInt32(comtimems);
                    elapsed[0] = temp1 / (1000 * 3600 * 24);
                    elapsed[1] = (temp1 % (1000 * 3600 * 24)) / (1000 * 3600);
                    elapsed[2] = ((temp1 % (1000 * 3600 * 24)) % (1000 * 3600)) / (1000 * 60);
                    elapsed[3] = (((temp1 % (1000 * 3600 * 24)) % (1000 * 3600)) % (1000 * 60)) / 1000;
                    // The elapsed days, hours, minutes and seconds are subtracted from the local
                    // time now. Leftover milliseconds are dropped, and the result uses the default
                    // DateTime text of the current culture.
                    timearry[0] = DateTime.Now.ToLocalTime().AddDays(-elapsed[0]).AddHours(-elapsed[1]).AddMinutes(-elapsed[2]).AddSeconds(-elapsed[3]).ToString();
                    temp1 = ((long)Convert.ToUInt32(cutime1[1]) - Convert.ToUInt32(gotimeday)) * 24 * 3600 * 1000 + Convert.ToUInt32(cutime1[0]) - Convert.ToUInt32(gotimems);
                    elapsed[0] = temp1 / (1000 * 3600 * 24);
                    elapsed[1] = (temp1 % (1000 * 3600 * 24)) / (1000 * 3600);
                    elapsed[2] = ((temp1 % (1000 * 3600 * 24)) % (1000 * 3600)) / (1000 * 60);
                    elapsed[3] = (((temp1 % (1000 * 3600 * 24)) % (1000 * 3600)) % (1000 * 60)) / 1000;
                    timearry[1] = DateTime.Now.ToLocalTime().AddDays(-elapsed[0]).AddHours(-elapsed[1]).AddMinutes(-elapsed[2]).AddSeconds(-elapsed[3]).ToString();
                    // Duration is go minus come in milliseconds, divided by 60,000. Example: come
                    // day 99 at 0 ms and go day 99 at 1,800,000 ms give "30.00" minutes.
                    temp1 = ((long)Convert.ToUInt32(gotimeday) - Convert.ToUInt32(cometimeday)) * 24 * 3600 * 1000 + Convert.ToUInt32(gotimems) - Convert.ToUInt32(comtimems);
                    timearry[2] = (Convert.ToDouble(temp1) / (1000 * 60)).ToString("0.00");
                }
                catch (Exception ex)
                {
                    logger.WriteLog(ex.ToString() + "FaultTime");
                }
            }
            return timearry;
        }

        #endregion
        #endregion



        #region USS线程实现
        //USS线程
        public static void USSThread(List<USSClientStruct>[] ussdata)
        {
            //线程总数
            Thread[] TarrUSS = new Thread[ussdata.Count()];//硬件同一IP同一读取实时数据表单
            // Starts one thread per non-null slot, each given its slot's devices as an array. The
            // threads share one USSThreadStruct instance, but ThreadReadRealData keeps all its
            // state in locals. New threads are foreground by default and these never return, so
            // they keep the process running after USSMain returns.
            USSThreadStruct thdt = new USSThreadStruct();
            USSClientStruct[][] USSTS = new USSClientStruct[ussdata.Length][];
            for (int i = 0; i < ussdata.Count(); i++)
            {
                if (ussdata[i] != null)
                {
                    USSTS[i] = ussdata[i].ToArray();
                    TarrUSS[i] = new Thread(thdt.ThreadReadRealData);
                    TarrUSS[i].Start(USSTS[i]);
                }
            }
        }

        //线程任务
        public class USSThreadStruct
        {
            //实时数据线程
            public void ThreadReadRealData(object data)
            {
                // Polls one group of devices forever, one after another. On each pass, for each
                // device, it serves queued parameter reads and writes, reads real-time values and
                // writes them to the current month's table, and feeds fault and status values to
                // the change monitors. For type "G120" it also writes a CU row. realrefreshtime is
                // never changed from 0, so the delay between devices adds no pause.
                int realrefreshtime = 0;//实时读取速度
                USSClientStruct[] usscs = (USSClientStruct[])data;
                int n = 0;//数据库参数读取计数
                          //参数读写
                int ParameterReadAndWrite = 0;
                // All four arrays are indexed by device position, so position i of each belongs to
                // usscs[i].
                string[][] modbariplist = new string[usscs.Count()][];
                MyClass[] mc = new MyClass[usscs.Count()];//上位机读写数据，1530周轮询
                DataToSQLMonitor[] DataToSQLMonitorArray = new DataToSQLMonitor[usscs.Count()];
                DataToSQLMonitor[] DataToSQLMonitorArrayFault = new DataToSQLMonitor[usscs.Count()];
                for (int i = 0; i < usscs.Count(); i++)
                {
                    // Each device keeps its own P500 values, which scale its own readings.
                    modbariplist[i] = usscs[i].USSpro.ParameterP500(usscs[i].InverterType);//P500参数
                    // Each device gets a MyClass instance for status changes and two
                    // DataToSQLMonitor instances. Both monitors call the static FaultRecord above
                    // with the array assigned to their r2Data.
                    mc[i] = new MyClass();
                    DataToSQLMonitorArray[i] = new DataToSQLMonitor();
                    DataToSQLMonitorArrayFault[i] = new DataToSQLMonitor();
                    //MyClass的报警控制器有变化
                    mc[i].OnMyValueChanged += r2Changed;
                    DataToSQLMonitorArray[i].OnMyValueChanged += FaultRecord;//故障监控
                    DataToSQLMonitorArrayFault[i].OnMyValueChanged += FaultRecord;//报警监控
                }
                //读取该线路下所有的uss设备
                while (true)
                {
                    //编号判断
                    if (n > 1000)
                    {
                        // n counts passes over the whole group and is checked before it is
                        // incremented, so the first check happens on pass 1002 and later ones
                        // every 1001 passes. Column 15 of the first configuration row is the
                        // update flag. An empty configuration table throws here, outside the
                        // per-device try, which ends this thread.
                        DataTable dtt = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfigKey);//从数据库读取配置表数据
                        string flag = dtt.Rows[0][15].ToString();
                        n = 0;
                        if (flag == "1")
                        {
                            //跟新配置，重启程序
                            MySQL.UpdateLifeDays(SQLname, SQLInverterConfig, "UpdateFlag", "id", "0");
                            // Resetting the flag first means the check no longer reads "1" after
                            // the restart. Emptying the asset table lets Asset refill it from the
                            // new configuration.
                            MySQL.TruncateTable(SQLname, SQLAsset);
                            logger.WriteLog("配置发生变化");
                            if (!windowsSystem)
                            {
                                // On non-Windows systems the new instance is started through
                                // dotnet with the DLL in the application directory. On both paths
                                // the current process is killed right after, which also ends every
                                // other polling thread.
                                Process.Start("dotnet", Path.Combine(AppContext.BaseDirectory, "InverterEdgeNetCore.dll"));
                                Process.GetCurrentProcess().Kill();
                            }
                            else
                            {
                                logger.WriteLog("配置发生变化，程序退出");
                                Process.Start(new ProcessStartInfo()
                                {
                                    FileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\InverterEdgeNetCore.exe",
                                    Arguments = "",
                                    WindowStyle = ProcessWindowStyle.Minimized
                                });
                                Process.GetCurrentProcess().Kill();
                            }
                        }

                    }
                    n++;
                    for (int i = 0; i < usscs.Count(); i++)
                    {
                        //参数读写
                        DataTable dt = MySQL.ReadDataFromSQL(SQLname, SQLParameters);//从数据库读取配置表数据
                        // The parameter table is reread for every device on every pass. The count
                        // covers rows of all devices, and a non-zero count only opens the
                        // filtering below, which keeps the rows whose columns 3 and 4 name this
                        // device.
                        ParameterReadAndWrite = 0;
                        for (int k = 0; k < dt.Rows.Count; k++)
                        {
                            if (dt.Rows[k][8].ToString() == "1" || dt.Rows[k][9].ToString() == "1")
                            {
                                ParameterReadAndWrite++;
                            }
                        }
                        //判断参数读写队列中是否有数据
                        if (ParameterReadAndWrite > 0)
                        {
                            ParameterReadAndWrite = 0;
                            ArrayList readlist = new ArrayList();
                            ArrayList readlist2 = new ArrayList();
                            ArrayList rid = new ArrayList();
                            ArrayList writelist = new ArrayList();
                            ArrayList writelist2 = new ArrayList();
                            ArrayList writelist3 = new ArrayList();
                            ArrayList wid = new ArrayList();
                            for (int k = 0; k < dt.Rows.Count; k++)
                            {
                                if (dt.Rows[k][8].ToString() == "1" && usscs[i].DeviceName == dt.Rows[k][3].ToString() && usscs[i].InverterName == dt.Rows[k][4].ToString())//读取参数
                                {
                                    // Column 5 is the parameter number with any P, p, R or r
                                    // removed, so "P1082" becomes "1082". Column 6 goes along
                                    // unchanged, column 7 is the value to write, and column 0 is
                                    // the row id used to update the flags.
                                    readlist.Add(Regex.Replace(dt.Rows[k][5].ToString(), "[PpRr]", ""));
                                    readlist2.Add(dt.Rows[k][6].ToString());
                                    rid.Add(dt.Rows[k][0].ToString());
                                }
                                if (dt.Rows[k][9].ToString() == "1" && usscs[i].DeviceName == dt.Rows[k][3].ToString() && usscs[i].InverterName == dt.Rows[k][4].ToString())//写入参数
                                {
                                    writelist.Add(Regex.Replace(dt.Rows[k][5].ToString(), "[PpRr]", ""));
                                    writelist2.Add(dt.Rows[k][6].ToString());
                                    wid.Add(dt.Rows[k][0].ToString());
                                    writelist3.Add(dt.Rows[k][7].ToString());
                                }
                            }
                            //参数读取
                            if (readlist.Count > 0)
                            {
                                string[] para = readlist.ToArray(typeof(string)) as string[];
                                string[] parasave = readlist2.ToArray(typeof(string)) as string[];
                                // Results are matched to rid by position, so ReadParameters must
                                // return one value per requested parameter in request order.
                                string[] readv = usscs[i].USSpro.ReadParameters(para, parasave, usscs[i].InverterType);
                                for (int k = 0; k < readv.Length; k++)
                                {
                                    // A result containing 'F' counts as a failed read: its flags
                                    // are left as they are, so the request stays queued and is
                                    // tried again on the next pass.
                                    if (!readv[k].ToString().Contains('F'))
                                    {
                                        MySQL.UpdateLifeDays(SQLname, SQLParameters, "读取", rid[k].ToString(), "0");
                                        MySQL.UpdateLifeDays(SQLname, SQLParameters, "参数值", rid[k].ToString(), readv[k].ToString());
                                        MySQL.UpdateLifeDays(SQLname, SQLParameters, "写入成功", rid[k].ToString(), "1");
                                    }
                                }
                            }
                            //参数写出
                            if (writelist.Count > 0)
                            {
                                for (int k = 0; k < writelist.Count; k++)
                                {
                                    // A write counts as done when WriteParameters returns "1".
                                    // Otherwise the parameter is read back and compared as text
                                    // with the requested value, so the two must match character
                                    // for character.
                                    string writeresult = usscs[i].USSpro.WriteParameters(writelist[k].ToString(), writelist2[k].ToString(), writelist3[k].ToString());
                                    if (writeresult == "1")//写出成功
                                    {
                                        MySQL.UpdateLifeDays(SQLname, SQLParameters, "写入", wid[k].ToString(), "0");
                                        MySQL.UpdateLifeDays(SQLname, SQLParameters, "写入成功", wid[k].ToString(), "1");
                                    }
                                    else
                                    {//没有写出成功
                                        string readv = usscs[i].USSpro.ReadSingleParameter(writelist[k].ToString(), "1", writelist2[k].ToString());
                                        if (readv == writelist3[k].ToString())//读取判断
                                        {
                                            MySQL.UpdateLifeDays(SQLname, SQLParameters, "写入", wid[k].ToString(), "0");
                                            MySQL.UpdateLifeDays(SQLname, SQLParameters, "写入成功", wid[k].ToString(), "1");
                                        }
                                        else
                                        {
                                            logger.WriteLog("写出参数失败，参数信息:" + writeresult + "--" + writelist[k].ToString() + "--" + writelist2[k].ToString() + "--" + writelist3[k]);
                                            // On a confirmed failure the write flag is set back to
                                            // "1", so the write is retried on every pass until it
                                            // succeeds, while the value column shows "Error".
                                            MySQL.UpdateLifeDays(SQLname, SQLParameters, "写入", wid[k].ToString(), "1");
                                            MySQL.UpdateLifeDays(SQLname, SQLParameters, "写入成功", wid[k].ToString(), "0");
                                            MySQL.UpdateLifeDays(SQLname, SQLParameters, "参数值", wid[k].ToString(), "Error");
                                        }
                                    }
                                }
                            }
                        }

                        // The real-time row holds device, inverter, date and time with
                        // milliseconds, followed by the device's values; for non-DCM types index k
                        // + 4 holds datareal[k] for k below 19.
                        ArrayList dtreal = new ArrayList();
                        //分发结构体
                        DataToProtocolStruct datatoprotocols = new DataToProtocolStruct();
                        ArrayList dtreal2 = new ArrayList();
                        DataToProtocolStruct datatoprotocols2 = new DataToProtocolStruct();
                        try
                        {
                            dtreal.Add(usscs[i].DeviceName);
                            dtreal.Add(usscs[i].InverterName);
                            string temp5 = DateTime.Now.ToLocalTime().ToString("yyyy_MM_dd");
                            temp5.Substring(0, 7);
                            dtreal.Add(temp5.Replace("_", "/"));
                            DateTime rowTime = DateTime.Now.ToLocalTime();
                            dtreal.Add($"{rowTime:HH:mm:ss}" + " " + rowTime.Millisecond + "ms");
                            string[] datareal = usscs[i].USSpro.RealTimeData(usscs[i].InverterType);
                            // DCM rows take every value, and a status of "1" or "2" at index 4 is
                            // stored as "0". No fault formatting, monitoring or P500 scaling is
                            // done for DCM.
                            if (usscs[i].InverterType == "DCM")
                            {
                                for (int k = 0; k < datareal.Length; k++)
                                {
                                    dtreal.Add(datareal[k].ToString());
                                }
                                if (dtreal[4].ToString() == "1" || dtreal[4].ToString() == "2")
                                {
                                    dtreal[4] = "0";
                                }
                                datatoprotocols.DatatoMySQL = dtreal;
                            }
                            else
                            {
                                // Other types copy values 0 to 18 here and values 21 to 23 further
                                // down after two computed ratios, using values 19 and 20 only as
                                // divisors. RealTimeData must return at least 24 values for these
                                // types.
                                for (int k = 0; k < 19; k++)
                                {
                                    dtreal.Add(datareal[k].ToString());
                                }

                                // "F1" or "F2" at the status position is treated as a lost link:
                                // the connection is closed and a new one is opened for the next
                                // pass, and no other processing of this read happens in this
                                // branch.
                                if (dtreal[4].ToString() == "F2" || dtreal[4].ToString() == "F1")
                                {
                                    logger.WriteLog("是不是F2断线了" + $"{DateTime.Now.ToLocalTime():HH:mm:ss}" + " " + DateTime.Now.ToLocalTime().Millisecond + "ms" + "TCP状态" + usscs[i].USSpro.IsConnected().ToString() + usscs[i].InverterName);
                                    usscs[i].USSpro.DisconnectDevice();
                                    usscs[i].USSpro = new PNUSS(usscs[i].InverterType, usscs[i].HostIP, usscs[i].HostPort);
                                }
                                else
                                {
                                    if (dtreal[7].ToString() != "0" && dtreal[7].ToString() != "F2" && dtreal[7].ToString() != "0.000")
                                    {
                                        ArrayList dtreal3 = new ArrayList();
                                        // dtreal3 refers to the same list as dtreal, not a copy.
                                        // The fault text and alarm prefix written through dtreal3
                                        // therefore also change the row stored to the real-time
                                        // table and the value given to the monitor below.
                                        dtreal3 = dtreal;
                                        if (dtreal[5].ToString() != "0")
                                        {
                                            dtreal3[5] = "";
                                            // FaultCurrent returns 8 codes followed by 8 matching
                                            // values, and codes are read until the first "0". Each
                                            // entry becomes F and the code, then the value in
                                            // binary, decimal and upper-case hex. Example: code
                                            // "5" with value "10" gives "F5-1010/10/A", and
                                            // entries are joined by ":". A value int.Parse cannot
                                            // read throws into the catch below, which reconnects
                                            // the device.
                                            string[] fr31 = usscs[i].USSpro.FaultCurrent(usscs[i].InverterType);
                                            for (int k = 0; k < 8; k++)
                                            {
                                                if (fr31[k] != "0")
                                                {
                                                    string temp6= Convert.ToString((int.Parse(fr31[k + 8])), 2);
                                                    string temp7 = fr31[k + 8];
                                                    string temp8 = Convert.ToString((int.Parse(fr31[k + 8])), 16).ToUpper();
                                                    string temp9 = ("F" + fr31[k]) + $"-{temp6}" +$"/{temp7}"+$"/{temp8}";
                                                    dtreal3[5] += temp9 + ":";
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                            // Drops the trailing ":" separator; if fr31[0] is "0"
                                            // no entry was appended and the text stays empty.
                                            dtreal3[5] = ((String)dtreal3[5]).TrimEnd(':');
                                        }
                                        if (dtreal[6].ToString() != "0")
                                        {
                                            dtreal3[6] = "A" + dtreal3[6];
                                        }
                                        // MyClass gets the status, the row and the type. Its value
                                        // is set only when the status is not "F3", so an "F3" read
                                        // leaves the previous status in place for change
                                        // detection.
                                        mc[i].r2Data.r2status = dtreal[4].ToString();
                                        mc[i].r2Data.DataToSQL = dtreal3;
                                        mc[i].r2Data.VectorType = usscs[i].InverterType;
                                        if (dtreal[4].ToString() != "F3")
                                        {
                                            mc[i].MyValue = dtreal[4].ToString();
                                        }
                                        // The monitor receives the whole group array, so when the
                                        // fault value clears, FaultRecord rechecks every device of
                                        // this thread, not only device i.
                                        DataToSQLMonitorArray[i].r2Data = usscs;
                                        DataToSQLMonitorArray[i].r2Data[i].DeviceName = usscs[i].DeviceName;
                                        DataToSQLMonitorArray[i].r2Data[i].InverterName = usscs[i].InverterName;
                                        if (dtreal[5].ToString() != "F3")
                                        {
                                            // The value compared here is the formatted fault text
                                            // or "0", since dtreal3 changed index 5 above. myValue
                                            // starts as null, so the first "0" a device reports
                                            // here also fires the monitor, as does every later
                                            // change from a non-"0" value to "0".
                                            DataToSQLMonitorArray[i].MyValue = dtreal[5].ToString();
                                        }
                                    }
                                    string ps1 = datareal[19];
                                    string ps2 = datareal[20];
                                    float pf1 = 0.0f, pf2 = 0.0f;
                                    // When the first P500 value is "2", value 8 (index 12) is
                                    // rescaled by P500 entry 1 as a percentage before the ratios
                                    // are formed. Example: "20" with entry 1 = "50" becomes
                                    // "10.00".
                                    if(modbariplist[i][0].ToString() == "2")
                                    {
                                        dtreal[12] = ((Convert.ToSingle(dtreal[12])) * (Convert.ToSingle(modbariplist[i][1])) / 100.0f).ToString("0.00");
                                    }
                                    // pf1 and pf2 are index 12 divided by raw values 19 and 20,
                                    // and a zero divisor leaves the ratio at 0. Example: 10.00 /
                                    // 40 gives "0.25".
                                    if (Convert.ToSingle(ps1) != 0)
                                    {
                                        pf1 = Convert.ToSingle(dtreal[12]) / Convert.ToSingle(ps1);
                                    }
                                    if (Convert.ToSingle(ps2) != 0)
                                    {
                                        pf2 = Convert.ToSingle(dtreal[12]) / Convert.ToSingle(ps2);
                                    }
                                    dtreal.Add(pf1.ToString("0.00"));
                                    dtreal.Add(pf2.ToString("0.00"));
                                    // Values 21 to 23 follow the two ratios at indices 25 to 27 of
                                    // the row.
                                    dtreal.Add(datareal[21]);
                                    dtreal.Add(datareal[22]);
                                    dtreal.Add(datareal[23]);
                                    // This scaling runs after pf1 and pf2 are computed, so the
                                    // ratios use the already scaled index 12 but the unscaled
                                    // divisors. Indices 19 and 20 here are datareal[15] and
                                    // datareal[16]; the appended pf values sit at 23 and 24.
                                    if (modbariplist[i][0].ToString() == "2")
                                    {
                                        dtreal[9] = ((Convert.ToSingle(dtreal[9])) * (Convert.ToSingle(modbariplist[i][2])) / 100.0f).ToString("0.00");
                                        dtreal[10] = ((Convert.ToSingle(dtreal[10])) * (Convert.ToSingle(modbariplist[i][1])) / 100.0f).ToString("0.00");
                                        dtreal[11] = ((Convert.ToSingle(dtreal[11])) * (Convert.ToSingle(modbariplist[i][1])) / 100.0f).ToString("0.00");
                                        dtreal[13] = ((Convert.ToSingle(dtreal[13])) * (Convert.ToSingle(modbariplist[i][2])) / 100.0f).ToString("0.00");
                                        dtreal[14] = ((Convert.ToSingle(dtreal[14])) * (Convert.ToSingle(modbariplist[i][2])) / 100.0f).ToString("0.00");
                                        dtreal[19] = ((Convert.ToSingle(dtreal[19])) * (Convert.ToSingle(modbariplist[i][1])) / 100.0f).ToString("0.00");
                                        dtreal[20] = ((Convert.ToSingle(dtreal[20])) * (Convert.ToSingle(modbariplist[i][1])) / 100.0f).ToString("0.00");
                                        datatoprotocols.DatatoMySQL = dtreal;
                                    }
                                    else
                                    {
                                        datatoprotocols.DatatoMySQL = dtreal;
                                    }
                                }
                            }
                            // Indices 5 and 6 hold the fault and alarm values; the text "0.000" is
                            // normalised to "0" before storing.
                            if(datatoprotocols.DatatoMySQL[5].ToString() == "0.000")
                            {
                                datatoprotocols.DatatoMySQL[5] = "0";
                            }
                            if (datatoprotocols.DatatoMySQL[6].ToString() == "0.000")
                            {
                                datatoprotocols.DatatoMySQL[6] = "0";
                            }
                            datatoprotocols.SQLname = SQLname;
                            // The table name ends with the first 7 characters of the "yyyy_MM_dd"
                            // date, i.e. year and month, so rows go to a new table each month.
                            datatoprotocols.SQLTableName = SQLRealDataSheetName + temp5.Substring(0, 7);
                            datatoprotocols.Update = false;
                            datatoprotocols.DeviceName = dtreal[0].ToString();
                            datatoprotocols.InverterName = dtreal[1].ToString();
                            DataToProtocols(datatoprotocols);
                            dtreal.Clear();
                            Delayms(realrefreshtime);
                            // Only the exact type "G120" gets a CU row: device name, CU name in
                            // the inverter position, date, time, then the CUData values. Index 7
                            // (CU value 3) is divided by 100, so "4525" becomes "45.25".
                            if (usscs[i].InverterType == "G120")
                            {
                                dtreal2.Add(usscs[i].DeviceName);
                                dtreal2.Add(usscs[i].CUName);
                                dtreal2.Add(temp5.Replace("_", "/"));
                                rowTime = DateTime.Now.ToLocalTime();
                                dtreal2.Add($"{rowTime:HH:mm:ss}" + " " + rowTime.Millisecond + "ms");
                                string[] CUread = usscs[i].USSpro.CUData(usscs[i].InverterType);
                                for (int k = 0; k < CUread.Length; k++)
                                {
                                    dtreal2.Add(CUread[k]);
                                }
                                dtreal2[7] = (Convert.ToSingle(dtreal2[7]) / 100.0f).ToString("0.00");
                                datatoprotocols2.SQLname = SQLname;
                                datatoprotocols2.SQLTableName = SQLRealData_CUSheetName + temp5.Substring(0, 7);
                                datatoprotocols2.Update = false;
                                datatoprotocols2.DeviceName = dtreal2[0].ToString();
                                datatoprotocols2.InverterName = dtreal2[1].ToString();
                                datatoprotocols2.DatatoMySQL = dtreal2;
                                DataToProtocols(datatoprotocols2);
                                dtreal2.Clear();
                            }
                        }
                        catch (Exception ex)
                        {
                            // This try covers the real-time part. A failure there is logged with
                            // the current millisecond, the device is reconnected, and the loop
                            // continues with the next device.
                            logger.WriteLog("读写实时数据错误" + ex?.ToString() + $"{DateTime.Now.ToLocalTime().Millisecond}");
                            try
                            {
                                usscs[i].USSpro.DisconnectDevice();
                                // If closing or creating the connection throws, USSpro keeps its
                                // previous instance and the next pass works with that one.
                                usscs[i].USSpro = new PNUSS(usscs[i].InverterType, usscs[i].HostIP, usscs[i].HostPort);
                            }
                            catch (Exception ex2)
                            {
                                logger.WriteLog("实时数据错误重新链接继续错误" + ex2?.ToString());
                            }
                        }
                    }
                }
            }
            
        }
        #endregion

        #region 故障监控
        /// <summary>
        /// 故障值变为0时触发记录
        /// </summary>
        public class DataToSQLMonitor
        {
            /// <summary>
            /// Fires OnMyValueChanged with r2Data when MyValue changes to "0" from any other value,
            /// including its initial null. Setting "0" again or setting any other value only stores
            /// it. The handler runs synchronously inside the setter before the new value is stored,
            /// so a FaultRecord run happens on the polling thread and delays the next device.
            /// Invoke throws if no handler is attached.
            /// </summary>
            public USSClientStruct[] r2Data;
            private string myValue;
            public string MyValue
            {
                get
                {
                    return myValue;
                }
                set
                {
                    if (value != myValue && myValue != "0" && value == "0")
                    {
                        WhenMyValueChange(r2Data);
                    }
                    myValue = value;
                }
            }
            public event MyValueChanged OnMyValueChanged;
            private void WhenMyValueChange(USSClientStruct[] monitordata)
            {
                OnMyValueChanged.Invoke(monitordata);
            }
            public delegate void MyValueChanged(USSClientStruct[] monitordata);
        }
        #endregion
    }
}
