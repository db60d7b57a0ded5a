/*
 * Keeps a MySQL asset table in step with the drive devices listed in the configuration table. The
 * configuration rows are read and ordered so that row n belongs to Deviceinfo[n]. Offline devices
 * get placeholder inserts and are then dropped in memory, and stored asset names that no longer
 * appear in the configuration are deleted. Each remaining device is read through its Client, and
 * its type label decides how many records it yields and which fields they hold. Every record goes
 * to EventPublish.DataToProtocols as an update when the asset snapshot taken at the start already
 * holds the same device and drive name pair, and as an insert otherwise.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Collections;
using MySqlX.XDevAPI.Relational;
using System.Diagnostics;
using static InverterEdgeV32netcore.EventPublish;
using static InverterEdgeV32netcore.MethodLibrary;
using OpcUaHelper;
using System.Collections.Generic;
using System.Dynamic;
using NPOI.Util;
using Newtonsoft.Json;
using InverterEdgeV32netcore;
using System.Net.Sockets;

namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            /// <summary>
            /// Takes one array per configured device. Element [0] of each carries the Client used
            /// for every read and write, the r2 value and a VectorType, and
            /// Deviceinfo[0][0].OfflineNO lists the configuration row indexes of offline devices.
            /// Later elements supply VectorType for each further drive found on the device, so
            /// Deviceinfo[n] must be at least as long as the number of drives counted for device n.
            /// Nothing is returned; all output goes through DataToProtocols and
            /// MySQL.DelSQLFiledvalue.
            /// </summary>
            public static void AessettoMySQL(ThreadParameterStruct[][] Deviceinfo)
            {
                // One try covers the whole pass. Any exception, such as a failed read, a short
                // result array or an index past the end of a row, is logged by the catch below and
                // ends the pass. Records already published and rows already deleted before the
                // exception stay as they are.
                try
                {
                    //获取表里的基础数据
                    DataTable IT = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfigKey);
                    // USS rows (address host:port) go last, so IT row n is the S7 row of Deviceinfo[n] as Intialization numbered them.
                    if (IT.Rows.Count > 0) IT = IT.AsEnumerable().OrderBy(r => r[2].ToString().Contains(":")).CopyToDataTable();
                    // The asset table is read only once. Every duplicate check below compares a
                    // new record against this snapshot, using column 1 for the device name and
                    // column 2 for the drive name, and the existing-row branches also take column
                    // 14 from it.
                    DataTable AST = MySQL.ReadDataFromSQL(SQLname, SQLAsset);

                    // OfflineNO holds row indexes into the sorted configuration table. For each
                    // such row, one placeholder asset row is sent for each non-empty drive name
                    // column. The row is then removed from IT, so that the per-device loop further
                    // down sees only online devices.
                    if(Deviceinfo[0][0].OfflineNO.Count != 0)   //有设备断连，删除base表中对应的设备基础数据
                    {
                        EventPublish.DataToProtocolStruct dataToProtocolStruct1= new EventPublish.DataToProtocolStruct();
                        ArrayList ListofProtocol = new ArrayList();

                        for (int DCMNo = 0; DCMNo < Deviceinfo[0][0].OfflineNO.Count; DCMNo++)
                        {
                            // Columns 4 to 10 are the seven drive name slots checked for each
                            // offline row. An empty cell is skipped; a database null also reads as
                            // the empty string through ToString. A row whose address column
                            // contains a colon is skipped for every slot, so no placeholder is
                            // made for it.
                            for (int PGUNo = 0; PGUNo < 7; PGUNo++)
                            {
                                if (IT.Rows[(int)Deviceinfo[0][0].OfflineNO[DCMNo]][4 + PGUNo].ToString() != "" && !IT.Rows[(int)Deviceinfo[0][0].OfflineNO[DCMNo]][2].ToString().Contains(":"))
                                {
                                    // The placeholder layout is device name, drive name, join
                                    // date, columns 2..4 from IT, "-", the device type, then
                                    // 11 more "-" fields. That makes 19 fields in total, the same
                                    // count that the online paths send (18 fields plus the alarm
                                    // table).
                                    ListofProtocol.Add(IT.Rows[(int)Deviceinfo[0][0].OfflineNO[DCMNo]][0]);
                                    ListofProtocol.Add(IT.Rows[(int)Deviceinfo[0][0].OfflineNO[DCMNo]][4 + PGUNo]);     //inverter_name
                                    DateTime utcNow = DateTime.UtcNow;
                                    TimeZoneInfo localTimeZone = TimeZoneInfo.Local;
                                    DateTime localTime = TimeZoneInfo.ConvertTimeFromUtc(utcNow, localTimeZone);
                                    // The join date is the current local date. The quoted slashes
                                    // in the format string make the separator a literal '/',
                                    // whatever date separator the current culture uses.
                                    ListofProtocol.Add(localTime.ToString("yyyy'/'MM'/'dd"));   //inverter_joindate
                                    ListofProtocol.Add(IT.Rows[(int)Deviceinfo[0][0].OfflineNO[DCMNo]][2]);
                                    ListofProtocol.Add(IT.Rows[(int)Deviceinfo[0][0].OfflineNO[DCMNo]][3]);
                                    // Column 4 is also the first drive name slot. So for PGUNo 0
                                    // the same drive name appears both at position 1 and at
                                    // position 5 of the placeholder.
                                    ListofProtocol.Add(IT.Rows[(int)Deviceinfo[0][0].OfflineNO[DCMNo]][4]);
                                    ListofProtocol.Add("-");
                                    ListofProtocol.Add(IT.Rows[(int)Deviceinfo[0][0].OfflineNO[DCMNo]][1]);
                                    for(int protocolNO = 0;protocolNO<11;protocolNO++)
                                    {
                                        ListofProtocol.Add("-");
                                    }
                                    // The placeholder is sent as an insert (Update false) only
                                    // when no stored row has this device name in column 1 and this
                                    // drive name in column 2. An existing row for an offline drive
                                    // is therefore left as it was and is not overwritten with
                                    // dashes.
                                    bool isrepeat = false;
                                    for(int DataBaseNo = 0;DataBaseNo<AST.Rows.Count;DataBaseNo++)
                                    {
                                        if(AST.Rows[DataBaseNo][1].ToString() == ListofProtocol[0].ToString() && AST.Rows[DataBaseNo][2].ToString() == ListofProtocol[1].ToString())
                                        {
                                            isrepeat = true;
                                            break;
                                        }
                                    }
                                    if(!isrepeat)
                                    {
                                        // dataToProtocolStruct1 and ListofProtocol are reused for
                                        // every drive of every offline device. The list is emptied
                                        // right after the call, so the next drive starts again
                                        // from position 0 with its own 19 fields.
                                        dataToProtocolStruct1.SQLname = SQLname;
                                        dataToProtocolStruct1.SQLTableName = SQLAsset;
                                        dataToProtocolStruct1.DatatoMySQL=ListofProtocol;
                                        dataToProtocolStruct1.Update = false;
                                        EventPublish.DataToProtocols(dataToProtocolStruct1);
                                    }
                                    isrepeat = false;
                                    ListofProtocol.Clear();
                                }
                            }
                        }

                        // 遍历并删除行
                        for (int index = Deviceinfo[0][0].OfflineNO.Count - 1; index >= 0; index--)
                        {
                            int rowIndex = (int)Deviceinfo[0][0].OfflineNO[index]; // 确保是从0开始的索引
                            // An index outside the current row range is skipped instead of
                            // throwing, so that entry leaves IT unchanged.
                            if (rowIndex >= 0 && rowIndex < IT.Rows.Count)
                            {
                                IT.Rows.RemoveAt(rowIndex);
                            }
                        }
                    }
                    
                    //格式化获取的数据
                    List<string> Assetlist = new List<string> { };
                    List<string> Assetlist2 = new List<string> { };
                    for (int n = 0; n < IT.Rows.Count; n++)
                    {
                        Assetlist.Add(IT.Rows[n][0].ToString());
                        for (int m = 0; m < 8; m++)
                        {
                            Assetlist2.Add(IT.Rows[n][m + 3].ToString());   //移除逆变器列表中空数据

                        }
                        int cnt = 0;
                        // The loop bound grows by one with every removal, and i - cnt stays on the
                        // element that slid into the removed place. For example, with ["a", "",
                        // "b"]: i = 0 keeps "a"; i = 1 removes "" and sets cnt to 1; i = 2 checks
                        // index 1, now "b", and keeps it; i = 3 reaches the bound of 2 + 1 and
                        // stops. The pass runs over the whole accumulated list after each row is
                        // added.
                        for (int i = 0; i < Assetlist2.Count + cnt; i++)
                        {
                            if (Assetlist2[i - cnt] == "" || Assetlist2[i - cnt] == null)
                            {
                                Assetlist2.RemoveAt(i - cnt);
                                cnt++;
                            }
                        }

                    }

                    // LineNumber sets how many indexes, 0 to 13, are read for each P107 parameter
                    // when a device is scanned for drives. At most 14 drives can therefore be
                    // counted per device.
                    int LineNumber = 14;
                    //设置资产表中与当前线程相关的列表
                    List<string> Columnlist = new List<string> { };
                    List<string> Columnlist2 = new List<string> { };

                    // Columnlist collects the stored device names from column 1, with duplicates
                    // removed. Columnlist2 collects the stored drive names from column 2, with
                    // duplicates kept. Both are matched against the configured name lists built
                    // above.
                    if (AST.Rows.Count > 0)     //表中数据生成列表
                    {
                        for (int i = 0; i < AST.Rows.Count; i++)
                        {
                            Columnlist.Add(AST.Rows[i][1].ToString());
                            Columnlist2.Add(AST.Rows[i][2].ToString());
                        }
                        Columnlist = Columnlist.Distinct().ToList();
                    }
                    // The lists returned by Assetisrepeat are used as names to delete. Each entry
                    // of the first list is deleted through the device name field, and each entry
                    // of the second through the drive name field, with one DelSQLFiledvalue call
                    // per name. An empty list makes no call.
                    List<string> DeleteAssetList = Assetisrepeat(Assetlist, Columnlist);
                    List<string> DeleteAssetList2 = Assetisrepeat(Assetlist2, Columnlist2);
                    if (DeleteAssetList.Count > 0)
                    {
                        for (int i = 0; i < DeleteAssetList.Count; i++)
                        {
                            MySQL.DelSQLFiledvalue(SQLname, SQLAsset, "设备名称", DeleteAssetList[i], "功率单元类型");
                        }
                    }
                    if (DeleteAssetList2.Count > 0)
                    {
                        for (int i = 0; i < DeleteAssetList2.Count; i++)
                        {
                            MySQL.DelSQLFiledvalue(SQLname, SQLAsset, "变频器名称", DeleteAssetList2[i], "功率单元类型");
                        }
                    }

                    // Only the number of fields in the asset table is used. It sizes each
                    // Assetother array, which has one slot per table field. The DCM branch writes
                    // slot 18 and the other branches write up to slot 17, so a table with fewer
                    // fields makes those writes throw into the outer catch.
                    List<string> MySQLTableName = MySQL.GetTableFieldNameListFromMysql(SQLname, SQLAsset);
                    // P107 is read as a two-column table, with the parameter number in column 0
                    // and the data type in column 1, so Length / 2 is its row count. For example,
                    // 4 rows give 8 elements and 4 parameter arrays. Only the first two rows are
                    // read back, so P107 needs at least two rows.
                    MethodLibrary.ParameterStruct[][] parameterStructs = new MethodLibrary.ParameterStruct[(P107.Length / 2)][];
                    MethodLibrary.ReadWriteResult[] readWriteResults = new ReadWriteResult[2];
                    // DataList, dataToProtocolStruct and VectorNo are shared by all devices and
                    // drives. DataList is cleared after each publish in every branch, and VectorNo
                    // is cleared at the end of each device. This keeps the positions in VectorNo
                    // in line with the Vectorcnt counter of the current device.
                    ArrayList DataList = new ArrayList();
                    EventPublish.DataToProtocolStruct dataToProtocolStruct = new EventPublish.DataToProtocolStruct();
                    ArrayList VectorNo = new ArrayList();

                    // IT row IterNo is used as the configuration row of Deviceinfo[IterNo]. This
                    // lines up only because offline rows were removed above and the sort matches
                    // the numbering used for Deviceinfo. IT must have at least as many rows as
                    // Deviceinfo has entries.
                    for (int IterNo = 0; IterNo < Deviceinfo.Count(); ++IterNo)   //读设备参数，获取设备数据
                    {
                        // The cases are tried in order: the exact labels "G120" and "g120" first,
                        // then any value containing "V90", then any value containing "DCM", then
                        // the default. A label such as "V90 DCM" therefore takes the V90 branch. A
                        // lower-case "v90" does not match the case-sensitive Contains and falls
                        // through to the default.
                        switch (IT.Rows[IterNo][1].ToString().Trim()) //判断是否为G120变频器
                        {
                            // For these two exact labels, one record is published for the device
                            // as a whole. Drive object 1 is the target of every read, and no P107
                            // scan is made.
                            case "G120":
                            case "g120":
                                // The record is built straight into DataList. Its fields are
                                // column 0, column 5, the date, columns 2 and 3, a dash, the
                                // VectorType, four type strings, two order number strings, the
                                // serial string, every value MotorData returns and, last, column
                                // 11.
                                DataList.Add(IT.Rows[IterNo][0].ToString().Trim()); //编号
                                DataList.Add(IT.Rows[IterNo][5].ToString().Trim()); //设备名称
                                DataList.Add(string.Format("{0:yyyy'/'MM'/'dd}", DateTime.Now.ToLocalTime()));  //加入数据 日期yyyy/MM/dd
                                DataList.Add(IT.Rows[IterNo][2].ToString().Trim());  //连接变频器1名称
                                DataList.Add(IT.Rows[IterNo][3].ToString().Trim());  //连接IP
                                DataList.Add("-");  //命令数据标识符
                                DataList.Add(Deviceinfo[IterNo][0].VectorType); //矢量控制状态

                                // Parameter 964 is read at indexes 0 to 6 from drive object 1 as
                                // seven u16 values. AessetType turns them into strings, and the
                                // first four are appended. The array allocated just before the
                                // call is replaced by its result.
                                MethodLibrary.ParameterStruct[] G120Type = new MethodLibrary.ParameterStruct[7];
                                for (int i = 0; i < 7; i++)
                                {
                                    G120Type[i].ParameterNo = "964";
                                    G120Type[i].ParameterDataType = "u16";
                                    G120Type[i].ParameterIndex = i;
                                    G120Type[i].InverterNo = 1;
                                }
                                ReadWriteResult G120TypeRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                string[] Type = new string[4];
                                Type = AessetType(G120TypeRead.Readresult);
                                for (int i = 0; i < 4; i++)
                                {
                                    DataList.Add(Type[i]);
                                }
                                // The first two rows of the asset table (parameter number, data
                                // type) are read at index 0. OrderNumber turns the two results
                                // into two strings, and both are appended.
                                MethodLibrary.ParameterStruct[] AssetBase = new MethodLibrary.ParameterStruct[2];
                                for (int i = 0; i < 2; i++)
                                {
                                    AssetBase[i].ParameterNo = asset[i, 0];
                                    AssetBase[i].ParameterDataType = asset[i, 1];
                                    AssetBase[i].ParameterIndex = 0;
                                    AssetBase[i].InverterNo = 1;
                                }
                                string[] OrderNumbers = new string[2];
                                OrderNumbers = OrderNumber(MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, AssetBase).Readresult);    //G120订货号
                                DataList.Add(OrderNumbers[0]);
                                DataList.Add(OrderNumbers[1]);

                                // Parameter 7758 is read at indexes 0 to 15, giving 16 u16 values.
                                // SNnumber joins them into a single string, which is appended as
                                // one field.
                                MethodLibrary.ParameterStruct[] SNParameter = new MethodLibrary.ParameterStruct[16];
                                for (int i = 0; i < 16; i++)
                                {
                                    SNParameter[i].ParameterNo = "7758";
                                    SNParameter[i].ParameterDataType = "u16";
                                    SNParameter[i].ParameterIndex = i;
                                    SNParameter[i].InverterNo = 1;
                                }
                                string SNnum = SNnumber(MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, SNParameter).Readresult);
                                DataList.Add(SNnum);

                                // Every row of the asset table after the first two is treated as a
                                // motor parameter. For example, with 6 rows (12 elements), 6 - 2 =
                                // 4 parameters from rows 2 to 5 are read, each at index 0. Every
                                // value MotorData returns is appended, so the record length
                                // follows that count.
                                MethodLibrary.ParameterStruct[] MotorParameters = new MethodLibrary.ParameterStruct[asset.Length/2 - 2];
                                for (int i = 0; i < (asset.Length/2 - 2); i++)
                                {
                                    MotorParameters[i].ParameterNo = asset[i + 2, 0];
                                    MotorParameters[i].ParameterDataType = asset[i + 2, 1];
                                    MotorParameters[i].ParameterIndex = 0;
                                    MotorParameters[i].InverterNo = 1;
                                }
                                string[] Data = MotorData(MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, MotorParameters).Readresult);
                                for (int i = 0; i < Data.Count(); i++)
                                {
                                    DataList.Add(Data[i]);
                                }
                                DataList.Add(IT.Rows[IterNo][11].ToString().Trim());    //警报表

                                // The loop does not stop at the first match. Each stored row with
                                // the same device and drive name gets its own update publish,
                                // keyed by that row's own column 1 and column 2 values. An insert
                                // is sent only when no row matched.
                                bool isrepeat = false;
                                for (int i = 0; i < AST.Rows.Count; i++)
                                {
                                    if (AST.Rows[i][1].ToString() == DataList[0].ToString() && AST.Rows[i][2].ToString() == DataList[1].ToString())
                                    {
                                        dataToProtocolStruct.SQLname = SQLname;
                                        dataToProtocolStruct.SQLTableName = SQLAsset;
                                        dataToProtocolStruct.DatatoMySQL = DataList;
                                        dataToProtocolStruct.Update = true;
                                        dataToProtocolStruct.DeviceName = AST.Rows[i][1].ToString();
                                        dataToProtocolStruct.InverterName = AST.Rows[i][2].ToString();
                                        EventPublish.DataToProtocols(dataToProtocolStruct);
                                        isrepeat = true;
                                    }
                                }
                                if (!isrepeat)
                                {
                                    dataToProtocolStruct.SQLname = SQLname;
                                    dataToProtocolStruct.SQLTableName = SQLAsset;
                                    dataToProtocolStruct.DatatoMySQL = DataList;
                                    dataToProtocolStruct.Update = false;
                                    EventPublish.DataToProtocols(dataToProtocolStruct);
                                }
                                DataList.Clear();
                                break;
                            // For devices whose label contains "V90", slots 0, 2, 3, 4 and 5 come
                            // from the configuration row and the date. Slot 1 (the drive name) and
                            // the drive-specific slots are filled later, for each drive found.
                            // Slot 5 takes column 4 here, where the G120 record has a dash at that
                            // position.
                            case string v90Type when v90Type.Contains("V90"):
                            case string v90Name when v90Name.Contains("V90"):
                                string[] Assetother = new string[MySQLTableName.Count];
                                Assetother[0] = IT.Rows[IterNo][0].ToString().Trim();
                                Assetother[2] = string.Format("{0:yyyy'/'MM'/'dd}", DateTime.Now.ToLocalTime());
                                Assetother[3] = IT.Rows[IterNo][2].ToString().Trim();
                                Assetother[4] = IT.Rows[IterNo][3].ToString().Trim();
                                Assetother[5] = IT.Rows[IterNo][4].ToString().Trim();

                                // Each P107 row becomes an array of 14 entries covering indexes 0
                                // to 13 on drive object 1. The arrays are rebuilt for every device
                                // even though their contents do not change.
                                for (int i = 0; i < (P107.Length / 2); i++)  //create parameter list
                                {
                                    parameterStructs[i] = new MethodLibrary.ParameterStruct[LineNumber];
                                    for (int j = 0; j < LineNumber; j++)
                                    {
                                        parameterStructs[i][j].InverterNo = 1;
                                        parameterStructs[i][j].ParameterNo = P107[i, 0];
                                        parameterStructs[i][j].ParameterDataType = P107[i, 1];
                                        parameterStructs[i][j].ParameterIndex = j;
                                    }
                                }
                                // readWriteResults[0] receives the 14 values of the first P107
                                // parameter and readWriteResults[1] the 14 values of the second.
                                // Index i in both results refers to the same slot. The new
                                // ReadWriteResult assigned first is replaced at once by the read
                                // result.
                                for (int i = 0; i < 2; i++) //clear read result
                                {
                                    readWriteResults[i] = new ReadWriteResult();
                                    readWriteResults[i] = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, parameterStructs[i]); //read MAIN Parameters
                                }
                                int Invertercnt = 0;
                                ArrayList ConnectNo = new ArrayList();

                                // Only slots whose first value is "11" or "600" are counted. For
                                // example, "11" at index 2 and "600" at index 5 give Invertercnt 2
                                // and VectorNo {2, 5}, and ConnectNo takes the second parameter's
                                // values at indexes 2 and 5. Only the "11" drive is published
                                // later; the "600" drive is counted but skipped by the switch.
                                for (int i = 0; i < LineNumber; i++)  //Check Invaild parameters and get vector device
                                {
                                    if (readWriteResults[0].Readresult[i] == "11" || readWriteResults[0].Readresult[i] == "600")
                                    {
                                        Invertercnt = Invertercnt + 1;   //count Inverter Number
                                        ConnectNo.Add(readWriteResults[1].Readresult[i]);     //get device connect number
                                        VectorNo.Add(i);    //get vector device number
                                    }
                                }

                                MethodLibrary.ParameterStruct[] V90Type = new MethodLibrary.ParameterStruct[7];
                                for (int i = 0; i < 7; i++)
                                {
                                    V90Type[i].ParameterNo = "964";
                                    V90Type[i].ParameterDataType = "u16";
                                    V90Type[i].ParameterIndex = i;
                                    V90Type[i].InverterNo = 1;
                                }
                                // This read of parameter 964 is kept as V90TypeResult because its
                                // entry 1 is also passed to V90OrderNumber further down.
                                ReadWriteResult V90TypeResult = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, V90Type);
                                Type = new string[4];
                                Type = AessetType(V90TypeResult.Readresult);
                                // Parameter 29018 is read once as a float, and its text is cut
                                // into a version string that replaces Type[1]. The string is a V,
                                // the first character, then characters 1 and 2, then characters 3
                                // and 4, joined by dots. A result text of "40201" gives
                                // "V4.02.01". A text shorter than five characters makes Substring
                                // throw into the outer catch.
                                MethodLibrary.ParameterStruct[] Software = new MethodLibrary.ParameterStruct[1];
                                Software[0] = new ParameterStruct();
                                Software[0].ParameterDataType = "float";
                                Software[0].InverterNo = 1;
                                Software[0].ParameterIndex = 0;
                                Software[0].ParameterNo = "29018";
                                ReadWriteResult SoftVerResult = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, Software);
                                Type[1] = "V" + SoftVerResult.Readresult[0][0].ToString() + "." + SoftVerResult.Readresult[0].Substring(1, 2) + "." + SoftVerResult.Readresult[0].Substring(3, 2);

                                // Type entries 0 to 3, with the version string in entry 1, fill
                                // slots 7 to 10 of the record.
                                for (int i = 0; i < 4; i++)
                                {
                                    Assetother[i + 7] = Type[i];
                                }

                                // Both arrays get one entry per counted drive, but this branch
                                // fills only entry 0, with the single serial read below. Later
                                // drives keep null, which becomes "-" when the record's null slots
                                // are replaced. If no drive was counted, the arrays are empty and
                                // the write to entry 0 throws into the outer catch.
                                string[] SN = new String[Invertercnt];
                                string[] OrderNumberList = new String[Invertercnt];

                                // The order numbers come from the first two asset table rows read
                                // on drive object 2 rather than 1. V90OrderNumber also receives
                                // entry 1 of the parameter 964 read. Its two results go to slots
                                // 11 and 12 for every drive of this device.
                                AssetBase = new MethodLibrary.ParameterStruct[2];
                                for (int i = 0; i < 2; i++)
                                {
                                    AssetBase[i].ParameterNo = asset[i, 0];
                                    AssetBase[i].ParameterDataType = asset[i, 1];
                                    AssetBase[i].ParameterIndex = 0;
                                    AssetBase[i].InverterNo = 2;
                                }
                                ReadWriteResult OrderNumberRead0 = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, AssetBase);
                                OrderNumbers = V90OrderNumber(new string[] { OrderNumberRead0.Readresult[0], OrderNumberRead0.Readresult[1], V90TypeResult.Readresult[1] });
                                SNParameter = new MethodLibrary.ParameterStruct[16];
                                for (int i = 0; i < 16; i++)
                                {
                                    SNParameter[i].ParameterNo = "7758";
                                    SNParameter[i].ParameterDataType = "u16";
                                    SNParameter[i].ParameterIndex = i;
                                    SNParameter[i].InverterNo = 1;
                                }
                                string SNvalue = SNnumber(MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, SNParameter).Readresult);
                                SN[0] = SNvalue;
                                OrderNumberList[0] = OrderNumbers[1];

                                // count walks the drive name columns. The first "11" drive takes
                                // its name from column 5, the next from column 6, and so on. count
                                // advances only on "11" entries, so a "600" entry does not use up
                                // a column.
                                int count = 0;
                                for (int Vectorcnt = 0; Vectorcnt < Invertercnt; Vectorcnt++)
                                {
                                    // VectorNo[Vectorcnt] is the scan index recorded for this
                                    // drive, and the value at that index selects the case. A
                                    // skipped value still takes a Vectorcnt position, so
                                    // Deviceinfo[IterNo][Vectorcnt], ConnectNo[Vectorcnt] and
                                    // SN[Vectorcnt] all stay paired with the same drive.
                                    switch (readWriteResults[0].Readresult[Convert.ToInt16(VectorNo[Vectorcnt])])
                                    {
                                        case "11":
                                            Assetother[6] = Deviceinfo[IterNo][Vectorcnt].VectorType;    //矢量设备
                                            IT.Rows[IterNo][4].ToString().Trim();
                                            Assetother[1] = IT.Rows[IterNo][count + 5].ToString().Trim();
                                            count = count + 1;
                                            MethodLibrary.ParameterStruct[] AssetBase2 = new MethodLibrary.ParameterStruct[2];
                                            Assetother[11] = OrderNumbers[0];
                                            Assetother[12] = OrderNumbers[1];

                                            // Motor parameters are read from this drive's own
                                            // object number (ConnectNo), not from object 1. The
                                            // first four values from MotorData fill slots 14 to
                                            // 17, so MotorData must return at least four.
                                            MotorParameters = new MethodLibrary.ParameterStruct[(asset.Length / 2 - 2)];
                                            for (int i = 0; i < (asset.Length / 2 - 2); i++)
                                            {
                                                MotorParameters[i].ParameterNo = asset[i + 2, 0];
                                                MotorParameters[i].ParameterDataType = asset[i + 2, 1];
                                                MotorParameters[i].ParameterIndex = 0;
                                                MotorParameters[i].InverterNo = Convert.ToInt32(ConnectNo[Vectorcnt]);
                                            }
                                            Data = MotorData(MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, MotorParameters).Readresult);
                                            Assetother[13] = SN[Vectorcnt];
                                            for (int i = 0; i < 4; i++)
                                            {
                                                Assetother[i + 14] = Data[i];
                                            }

                                            // If a stored row matches and r2 of the device's first
                                            // element converts to 0, slot 13 takes the serial
                                            // stored in that row's column 14 instead of the value
                                            // just read. Slots 0 to 17 then go into DataList, null
                                            // slots become "-", and column 11 is appended as the
                                            // 19th field. An update keyed by the stored names is
                                            // then sent.
                                            isrepeat = false;
                                            for (int i = 0; i < AST.Rows.Count; i++)
                                            {
                                                if (AST.Rows[i][1].ToString() == Assetother[0].ToString() && AST.Rows[i][2].ToString() == Assetother[1].ToString())
                                                {
                                                    if (Convert.ToInt32(Deviceinfo[IterNo][0].r2) == 0)
                                                    {
                                                        Assetother[13] = AST.Rows[i][14].ToString();
                                                    }
                                                    for (int p = 0; p < 18; p++)
                                                    {
                                                        DataList.Add(Assetother[p]);
                                                    }
                                                    for (int j = 0; j < DataList.Count; j++)
                                                    {
                                                        if (DataList[j] == null)
                                                        {
                                                            DataList[j] = "-";
                                                        }
                                                    }
                                                    DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                    dataToProtocolStruct.SQLname = SQLname;
                                                    dataToProtocolStruct.SQLTableName = SQLAsset;
                                                    dataToProtocolStruct.DatatoMySQL = DataList;
                                                    dataToProtocolStruct.Update = true;
                                                    dataToProtocolStruct.DeviceName = AST.Rows[i][1].ToString();
                                                    dataToProtocolStruct.InverterName = AST.Rows[i][2].ToString();
                                                    EventPublish.DataToProtocols(dataToProtocolStruct);
                                                    isrepeat = true;
                                                }
                                            }
                                            // When no stored row matched, the same 19-field record
                                            // is sent as an insert. The column-14 substitution
                                            // does not apply, because there is no stored row to
                                            // take it from.
                                            if (!isrepeat)
                                            {
                                                for (int i = 0; i < 18; i++)
                                                {
                                                    DataList.Add(Assetother[i]);
                                                }
                                                for (int j = 0; j < DataList.Count; j++)
                                                {
                                                    if (DataList[j] == null)
                                                    {
                                                        DataList[j] = "-";
                                                    }
                                                }
                                                DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                dataToProtocolStruct.SQLname = SQLname;
                                                dataToProtocolStruct.SQLTableName = SQLAsset;
                                                dataToProtocolStruct.DatatoMySQL = DataList;
                                                dataToProtocolStruct.Update = false;
                                                EventPublish.DataToProtocols(dataToProtocolStruct);
                                            }
                                            DataList.Clear();
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;
                            // For labels containing "DCM", one record is built for the device
                            // itself, with no P107 scan. The name comes from column 5. Slot 5 is a
                            // dash, and slots 6 and 11 hold the literal "DCM" instead of a
                            // VectorType and an order number.
                            case string dcmType when dcmType.Contains("DCM"):
                                Assetother = new string[MySQLTableName.Count];
                                Assetother[0] = IT.Rows[IterNo][0].ToString().Trim();
                                Assetother[1] = IT.Rows[IterNo][5].ToString().Trim();
                                Assetother[2] = string.Format("{0:yyyy'/'MM'/'dd}", DateTime.Now.ToLocalTime());
                                Assetother[3] = IT.Rows[IterNo][2].ToString().Trim();
                                Assetother[4] = IT.Rows[IterNo][3].ToString().Trim();
                                Assetother[5] = "-";
                                Assetother[6] = "DCM";

                                // Parameter 964, indexes 0 to 6, is read and converted by
                                // AessetType as in the other branches. The first four strings go
                                // to slots 7 to 10.
                                G120Type = new MethodLibrary.ParameterStruct[7];
                                for (int i = 0; i < 7; i++)
                                {
                                    G120Type[i].ParameterNo = "964";
                                    G120Type[i].ParameterDataType = "u16";
                                    G120Type[i].ParameterIndex = i;
                                    G120Type[i].InverterNo = 1;
                                }
                                G120TypeRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                Type = new string[4];
                                Type = AessetType(G120TypeRead.Readresult);
                                for (int i = 0; i < 4; i++)
                                {
                                    Assetother[i + 7] = Type[i];
                                }
                                Assetother[11] = "DCM";

                                // Parameter 9206 is written at indexes 1 and 2. Both values are
                                // set on every pass of the loop, so the write sends "2" to index 1
                                // and "24" to index 2. After a 30 ms wait, parameter 9208 is read
                                // at indexes 0 to 15, and SNnumber joins the values into slot 13.
                                G120Type = new MethodLibrary.ParameterStruct[2];
                                for (int i = 0; i < 2; i++)
                                {
                                    G120Type[i].ParameterNo = "9206";
                                    G120Type[i].ParameterDataType = "u32";
                                    G120Type[i].ParameterIndex = i + 1;
                                    G120Type[i].InverterNo = 1;
                                    G120Type[0].ParameterValue = "2";
                                    G120Type[1].ParameterValue = "24";
                                }
                                MethodLibrary.WriteInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                MethodLibrary.Delayms(30);
                                G120Type = new MethodLibrary.ParameterStruct[16];
                                for (int i = 0; i < 16; i++)
                                {
                                    G120Type[i].ParameterNo = "9208";
                                    G120Type[i].ParameterDataType = "i16";
                                    G120Type[i].ParameterIndex = i;
                                    G120Type[i].InverterNo = 1;
                                }
                                G120TypeRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                SN = new string[1];
                                SN[0] = SNnumber(G120TypeRead.Readresult);
                                Assetother[13] = SN[0];

                                // The same steps run again with "23" at index 2, and 18 indexes of
                                // 9208 are read into slot 12. The two 9208 reads differ only in
                                // the value written just before each one. Each read must therefore
                                // stay after its own write and wait, or the two strings change
                                // places or mix.
                                G120Type = new MethodLibrary.ParameterStruct[2];
                                for (int i = 0; i < 2; i++)
                                {
                                    G120Type[i].ParameterNo = "9206";
                                    G120Type[i].ParameterDataType = "u32";
                                    G120Type[i].ParameterIndex = i + 1;
                                    G120Type[i].InverterNo = 1;
                                    G120Type[0].ParameterValue = "2";
                                    G120Type[1].ParameterValue = "23";
                                }
                                MethodLibrary.WriteInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                MethodLibrary.Delayms(30);
                                G120Type = new MethodLibrary.ParameterStruct[18];
                                for (int i = 0; i < 18; i++)
                                {
                                    G120Type[i].ParameterNo = "9208";
                                    G120Type[i].ParameterDataType = "i16";
                                    G120Type[i].ParameterIndex = i;
                                    G120Type[i].InverterNo = 1;
                                }
                                G120TypeRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                OrderNumberList = new string[1];
                                OrderNumberList[0] = SNnumber(G120TypeRead.Readresult);
                                Assetother[12] = OrderNumberList[0];

                                // DCMasset is read as a two-column table like P107, with every row
                                // read at index 0 on drive object 2. The first four values from
                                // DCMMotorData fill slots 14 to 17, so it must return at least
                                // four.
                                G120Type = new MethodLibrary.ParameterStruct[DCMasset.Length / 2];
                                for (int i = 0; i < (DCMasset.Length / 2); i++)
                                {
                                    G120Type[i].ParameterNo = DCMasset[i, 0];
                                    G120Type[i].ParameterDataType = DCMasset[i, 1];
                                    G120Type[i].ParameterIndex = 0;
                                    G120Type[i].InverterNo = 2;
                                }
                                G120TypeRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                string[] DCMData = DCMMotorData(G120TypeRead.Readresult);
                                for (int i = 0; i < 4; i++)
                                {
                                    Assetother[i + 14] = DCMData[i];
                                }

                                // Slot 18 is set to "0" only in this branch. It is the position
                                // where the other branches append column 11 of the configuration
                                // row.
                                Assetother[18] = "0";
                                isrepeat = false;
                                // The DCM record is the whole Assetother array, one entry per
                                // asset table field. It is sent without null replacement and
                                // without the column-11 field the other branches append, so any
                                // slot past 18 is sent as null. As elsewhere, each matching stored
                                // row triggers its own update publish.
                                for (int i = 0; i < AST.Rows.Count; i++)
                                {
                                    if (AST.Rows[i][1].ToString() == Assetother[0].ToString() && AST.Rows[i][2].ToString() == Assetother[1].ToString())
                                    {
                                        if (Convert.ToInt32(Deviceinfo[IterNo][0].r2) == 0)
                                        {
                                            Assetother[13] = AST.Rows[i][14].ToString();
                                        }
                                        for (int p = 0; p < Assetother.Count(); p++)
                                        {
                                            DataList.Add(Assetother[p]);
                                        }
                                        dataToProtocolStruct.SQLname = SQLname;
                                        dataToProtocolStruct.SQLTableName = SQLAsset;
                                        dataToProtocolStruct.DatatoMySQL = DataList;
                                        dataToProtocolStruct.Update = true;
                                        dataToProtocolStruct.DeviceName = AST.Rows[i][1].ToString();
                                        dataToProtocolStruct.InverterName = AST.Rows[i][2].ToString();
                                        EventPublish.DataToProtocols(dataToProtocolStruct);
                                        isrepeat = true;
                                    }
                                }
                                if (!isrepeat)
                                {
                                    for (int i = 0; i < Assetother.Count(); i++)
                                    {
                                        DataList.Add(Assetother[i]);
                                    }
                                    dataToProtocolStruct.SQLname = SQLname;
                                    dataToProtocolStruct.SQLTableName = SQLAsset;
                                    dataToProtocolStruct.DatatoMySQL = DataList;
                                    dataToProtocolStruct.Update = false;
                                    EventPublish.DataToProtocols(dataToProtocolStruct);
                                }
                                DataList.Clear();
                                break;
                            // Every other label scans the 14 P107 slots like the V90 branch, but
                            // accepts a wider set of values. For each accepted drive it reads a
                            // serial and a second string, then publishes one record whose layout
                            // depends on the slot value.
                            default:
                                Assetother = new string[MySQLTableName.Count];
                                // Assetother is allocated once per device and reused for each of
                                // its drives. Every case below rewrites slots 1, 6 and 11 to 17,
                                // so no drive-specific value carries over from the previous drive.
                                Assetother[0] = IT.Rows[IterNo][0].ToString().Trim();
                                Assetother[2] = string.Format("{0:yyyy'/'MM'/'dd}", DateTime.Now.ToLocalTime());
                                Assetother[3] = IT.Rows[IterNo][2].ToString().Trim();
                                Assetother[4] = IT.Rows[IterNo][3].ToString().Trim();
                                Assetother[5] = IT.Rows[IterNo][4].ToString().Trim();

                                for (int i = 0; i < (P107.Length / 2); i++)  //create parameter list
                                {
                                    parameterStructs[i] = new MethodLibrary.ParameterStruct[LineNumber];
                                    for (int j = 0; j < LineNumber; j++)
                                    {
                                        parameterStructs[i][j].InverterNo = 1;
                                        parameterStructs[i][j].ParameterNo = P107[i, 0];
                                        parameterStructs[i][j].ParameterDataType = P107[i, 1];
                                        parameterStructs[i][j].ParameterIndex = j;
                                    }
                                }
                                for (int i = 0; i < 2; i++) //clear read result
                                {
                                    readWriteResults[i] = new ReadWriteResult();
                                    readWriteResults[i] = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, parameterStructs[i]); //read MAIN Parameters
                                }
                                Invertercnt = 0;
                                ConnectNo = new ArrayList();
                                for (int i = 0; i < LineNumber; i++)  //Check Invaild parameters and get vector device
                                {
                                    // A slot is counted only when its value is one of the fifteen
                                    // strings listed; any other value, including "600" or an empty
                                    // result, is skipped. For example, "11" at index 0, "30" at
                                    // index 3 and "0" everywhere else give Invertercnt 2 and
                                    // VectorNo {0, 3}. ConnectNo then holds the second parameter's
                                    // values at indexes 0 and 3.
                                    if (readWriteResults[0].Readresult[i] != "12" && readWriteResults[0].Readresult[i] != "11" && readWriteResults[0].Readresult[i] != "10" && readWriteResults[0].Readresult[i] != "20" && readWriteResults[0].Readresult[i] != "30" && readWriteResults[0].Readresult[i] != "1" && readWriteResults[0].Readresult[i] != "2" && readWriteResults[0].Readresult[i] != "102" && readWriteResults[0].Readresult[i] != "41" && readWriteResults[0].Readresult[i] != "16" && readWriteResults[0].Readresult[i] != "13" && readWriteResults[0].Readresult[i] != "14" && readWriteResults[0].Readresult[i] != "18" && readWriteResults[0].Readresult[i] != "40" && readWriteResults[0].Readresult[i] != "15")
                                        continue;
                                    else
                                    {
                                        Invertercnt = Invertercnt + 1;   //count Inverter Number
                                        ConnectNo.Add(readWriteResults[1].Readresult[i]);     //get device connect number
                                        VectorNo.Add(i);    //get vector device number
                                    }

                                }

                                // Type is kept after its first four entries are copied, because
                                // the "1"/"2"/"102" case later reads its fifth entry.
                                G120Type = new MethodLibrary.ParameterStruct[7];
                                for (int i = 0; i < 7; i++)
                                {
                                    G120Type[i].ParameterNo = "964";
                                    G120Type[i].ParameterDataType = "u16";
                                    G120Type[i].ParameterIndex = i;
                                    G120Type[i].InverterNo = 1;
                                }
                                G120TypeRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                Type = new string[4];
                                Type = AessetType(G120TypeRead.Readresult);
                                for (int i = 0; i < 4; i++)
                                {
                                    Assetother[i + 7] = Type[i];
                                }

                                SN = new string[Invertercnt];
                                OrderNumberList = new string[Invertercnt];

                                // For each counted drive, parameter 121 is read at index 0 from
                                // the drive's object number. For object 1 no read is made and "1"
                                // is used instead. That value is written to 9206 index 1 before
                                // each of the two 9208 reads below, so each drive gets its own SN
                                // entry and OrderNumberList entry.
                                for (int i = 0; i < Invertercnt; i++)
                                {
                                    MethodLibrary.ReadWriteResult readResult= new ReadWriteResult();
                                    MethodLibrary.ParameterStruct[] ActiveNumber = new MethodLibrary.ParameterStruct[1];
                                    ActiveNumber[0] = new ParameterStruct();
                                        ActiveNumber[0].ParameterNo = "121";
                                        ActiveNumber[0].ParameterDataType = "u16";
                                        ActiveNumber[0].ParameterIndex = 0;
                                        ActiveNumber[0].InverterNo = Convert.ToInt16(ConnectNo[i]);
                                    if (ActiveNumber[0].InverterNo != 1)
                                    { 
                                        readResult = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, ActiveNumber); 
                                    }
                                    else
                                    { 
                                        readResult.Readresult = new string[1];
                                        readResult.Readresult[0] = "1";
                                    }
                                    // The two write-wait-read sequences run only when r2 of the
                                    // device's first element converts to a non-zero value;
                                    // otherwise both strings are "--". A drive that matches a
                                    // stored row then takes slot 13 from column 14. For a drive
                                    // with no stored row, the "--" value is what gets published.
                                    if (Convert.ToInt32(Deviceinfo[IterNo][0].r2) != 0)
                                    {

                                        G120Type = new MethodLibrary.ParameterStruct[2];
                                        for (int j = 0; j < 2; j++)
                                        {
                                            G120Type[j].ParameterNo = "9206";
                                            G120Type[j].ParameterDataType = "u32";
                                            G120Type[j].ParameterIndex = j + 1;
                                            G120Type[j].InverterNo = 1;
                                            G120Type[0].ParameterValue = readResult.Readresult[0].ToString();
                                            G120Type[1].ParameterValue = "24";
                                        }
                                        MethodLibrary.WriteInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                        MethodLibrary.Delayms(30);
                                        G120Type = new MethodLibrary.ParameterStruct[16];
                                        for (int j = 0; j < 16; j++)
                                        {
                                            G120Type[j].ParameterNo = "9208";
                                            G120Type[j].ParameterDataType = "i16";
                                            G120Type[j].ParameterIndex = j;
                                            G120Type[j].InverterNo = 1;
                                        }
                                        G120TypeRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                        SN[i] = SNnumber(G120TypeRead.Readresult);
                                        

                                        G120Type = new MethodLibrary.ParameterStruct[2];
                                        for (int j = 0; j < 2; j++)
                                        {
                                            G120Type[j].ParameterNo = "9206";
                                            G120Type[j].ParameterDataType = "u32";
                                            G120Type[j].ParameterIndex = j + 1;
                                            G120Type[j].InverterNo = 1;
                                            G120Type[0].ParameterValue = readResult.Readresult[0].ToString();
                                            G120Type[1].ParameterValue = "23";
                                        }
                                        MethodLibrary.WriteInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                        MethodLibrary.Delayms(30);
                                        G120Type = new MethodLibrary.ParameterStruct[18];
                                        for (int j = 0; j < 18; j++)
                                        {
                                            G120Type[j].ParameterNo = "9208";
                                            G120Type[j].ParameterDataType = "i16";
                                            G120Type[j].ParameterIndex = j;
                                            G120Type[j].InverterNo = 1;
                                        }
                                        G120TypeRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, G120Type);
                                        OrderNumberList[i] = SNnumber(G120TypeRead.Readresult);
                                    }
                                    else
                                    {
                                        SN[i] = "--";
                                        OrderNumberList[i] = "--";
                                    }
                                    
                                }
                                // count is reset for each device and advances only in the "11"
                                // group case below. Those drives take their names from columns 5,
                                // 6 and onward in scan order, while the other cases use the fixed
                                // columns 3 or 4.
                                count = 0;
                                for (int Vectorcnt = 0; Vectorcnt < Invertercnt; Vectorcnt++)
                                {
                                    switch (readWriteResults[0].Readresult[Convert.ToInt16(VectorNo[Vectorcnt])])
                                    {
                                        case "1":
                                        case "102":
                                        case "2":
                                            // For "1", "2" and "102" the drive name comes from
                                            // column 3. Slots 11 to 17 are first set to "-". Slot
                                            // 12 then gets the fifth AessetType entry and slot 13
                                            // the serial read for this drive.
                                            Assetother[1] = IT.Rows[IterNo][3].ToString().Trim();
                                            Assetother[6] = Deviceinfo[IterNo][Vectorcnt].VectorType;    //矢量设备
                                            for (int i = 0; i < 7; i++)
                                            {
                                                Assetother[11 + i] = "-";
                                            }
                                            Assetother[12] = Type[4];
                                            Assetother[13] = SN[Vectorcnt];

                                            isrepeat = false;
                                            for (int i = 0; i < AST.Rows.Count; i++)
                                            {
                                                if (AST.Rows[i][1].ToString() == Assetother[0].ToString() && AST.Rows[i][2].ToString() == Assetother[1].ToString())
                                                {
                                                    // When the device's r2 converts to 0, the stored
                                                    // column-14 value replaces slot 13. That value is
                                                    // written to the log together with the drive name.
                                                    if (Convert.ToInt32(Deviceinfo[IterNo][0].r2) == 0)
                                                    {
                                                        Assetother[13] = AST.Rows[i][14].ToString();
                                                        logger.WriteLog("原来装置：" + Assetother[1].ToString() + "的SN号：" + Assetother[13]);
                                                    }
                                                    for (int p = 0; p < 18; p++)
                                                    {
                                                        DataList.Add(Assetother[p]);
                                                    }
                                                    for (int j = 0; j < DataList.Count; j++)
                                                    {
                                                        if (DataList[j] == null)
                                                        {
                                                            DataList[j] = "-";
                                                        }
                                                    }
                                                    DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                    dataToProtocolStruct.SQLname = SQLname;
                                                    dataToProtocolStruct.SQLTableName = SQLAsset;
                                                    dataToProtocolStruct.DatatoMySQL = DataList;
                                                    dataToProtocolStruct.Update = true;
                                                    dataToProtocolStruct.DeviceName = AST.Rows[i][1].ToString();
                                                    dataToProtocolStruct.InverterName = AST.Rows[i][2].ToString();
                                                    EventPublish.DataToProtocols(dataToProtocolStruct);
                                                    isrepeat = true;
                                                }
                                            }
                                            if (!isrepeat)
                                            {
                                                for (int i = 0; i < 18; i++)
                                                {
                                                    DataList.Add(Assetother[i]);
                                                }
                                                for (int j = 0; j < DataList.Count; j++)
                                                {
                                                    if (DataList[j] == null)
                                                    {
                                                        DataList[j] = "-";
                                                    }
                                                }
                                                DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                dataToProtocolStruct.SQLname = SQLname;
                                                dataToProtocolStruct.SQLTableName = SQLAsset;
                                                dataToProtocolStruct.DatatoMySQL = DataList;
                                                dataToProtocolStruct.Update = false;
                                                EventPublish.DataToProtocols(dataToProtocolStruct);
                                            }
                                            DataList.Clear();
                                            break;
                                        case "10":
                                        case "20":
                                        case "30":
                                        case "40":
                                            // For "10", "20", "30" and "40" the drive name comes
                                            // from column 4. Several such drives on one device
                                            // therefore share one name and match the same stored
                                            // row. Order numbers are read from this drive's object
                                            // number into slots 11 and 12, and motor slots 14 to
                                            // 17 are dashes.
                                            Assetother[1] = IT.Rows[IterNo][4].ToString().Trim();
                                            Assetother[6] = Deviceinfo[IterNo][Vectorcnt].VectorType;    //矢量设备
                                            AssetBase = new MethodLibrary.ParameterStruct[2];
                                            for (int i = 0; i < 2; i++)
                                            {
                                                AssetBase[i].ParameterNo = asset[i, 0];
                                                AssetBase[i].ParameterDataType = asset[i, 1];
                                                AssetBase[i].ParameterIndex = 0;
                                                AssetBase[i].InverterNo = Convert.ToInt32(ConnectNo[Vectorcnt]);
                                            }
                                            ReadWriteResult OrderNumberRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, AssetBase);
                                            OrderNumbers = OrderNumber(OrderNumberRead.Readresult);    //G120订货号
                                            Assetother[11] = OrderNumbers[0];
                                            Assetother[12] = OrderNumbers[1];
                                            Assetother[13] = SN[Vectorcnt];
                                            for (int i = 0; i < 4; i++)
                                            {
                                                Assetother[14 + i] = "-";
                                            }
                                            isrepeat = false;
                                            for (int i = 0; i < AST.Rows.Count; i++)
                                            {
                                                if (AST.Rows[i][1].ToString() == Assetother[0].ToString() && AST.Rows[i][2].ToString() == Assetother[1].ToString())
                                                {
                                                    if (Convert.ToInt32(Deviceinfo[IterNo][0].r2) == 0)
                                                    {
                                                        Assetother[13] = AST.Rows[i][14].ToString();
                                                    }
                                                    for (int p = 0; p < 18; p++)
                                                    {
                                                        DataList.Add(Assetother[p]);
                                                    }
                                                    for (int j = 0; j < DataList.Count; j++)
                                                    {
                                                        if (DataList[j] == null)
                                                        {
                                                            DataList[j] = "-";
                                                        }
                                                    }
                                                    DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                    dataToProtocolStruct.SQLname = SQLname;
                                                    dataToProtocolStruct.SQLTableName = SQLAsset;
                                                    dataToProtocolStruct.DatatoMySQL = DataList;
                                                    dataToProtocolStruct.Update = true;
                                                    dataToProtocolStruct.DeviceName = AST.Rows[i][1].ToString();
                                                    dataToProtocolStruct.InverterName = AST.Rows[i][2].ToString();
                                                    // A record is sent only when slot 1, the drive name,
                                                    // is not empty. A blank column 4 gives "" after
                                                    // Trim; a database null also gives "". In that case
                                                    // nothing is sent, but isrepeat still becomes true,
                                                    // so no insert follows either.
                                                    if (DataList[1].ToString() != "")
                                                    {
                                                        EventPublish.DataToProtocols(dataToProtocolStruct);
                                                    }
                                                    isrepeat = true;
                                                }
                                            }
                                            if (!isrepeat)
                                            { 
                                                for (int i = 0; i < 18; i++)
                                                {
                                                    DataList.Add(Assetother[i]);
                                                }
                                                for (int j = 0; j < DataList.Count; j++)
                                                {
                                                    if (DataList[j] == null)
                                                    {
                                                        DataList[j] = "-";
                                                    }
                                                }
                                                DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                dataToProtocolStruct.SQLname = SQLname;
                                                dataToProtocolStruct.SQLTableName = SQLAsset;
                                                dataToProtocolStruct.DatatoMySQL = DataList;
                                                dataToProtocolStruct.Update = false;
                                                // The same empty-name check applies to the insert. A
                                                // drive with a blank column 4 produces no asset row
                                                // at all.
                                                if (DataList[1].ToString() != "")
                                                {
                                                    EventPublish.DataToProtocols(dataToProtocolStruct);
                                                }
                                            }
                                            DataList.Clear();
                                            break;
                                            
                                        case "41":
                                            // For "41" the drive name comes from column 4 and slot
                                            // 11 is a fixed string. Slots 12 to 17 are dashes. No
                                            // parameter is read for this drive. Slot 13 holds a
                                            // dash unless a matching stored row and an r2 of 0
                                            // bring in column 14.
                                            Assetother[1] = IT.Rows[IterNo][4].ToString().Trim();
                                            Assetother[6] = Deviceinfo[IterNo][Vectorcnt].VectorType;    //矢量设备
                                            Assetother[11] = "SINAMIVS GH150 BLMMV";
                                            for (int i = 0; i < 6; i++)
                                            {
                                                Assetother[12 + i] = "-";
                                            }
                                            isrepeat = false;
                                            for (int i = 0; i < AST.Rows.Count; i++)
                                            {
                                                if (AST.Rows[i][1].ToString() == Assetother[0].ToString() && AST.Rows[i][2].ToString() == Assetother[1].ToString())
                                                {
                                                    if (Convert.ToInt32(Deviceinfo[IterNo][0].r2) == 0)
                                                    {
                                                        Assetother[13] = AST.Rows[i][14].ToString();
                                                    }
                                                    for (int p = 0; p < 18; p++)
                                                    {
                                                        DataList.Add(Assetother[p]);
                                                    }
                                                    for (int j = 0; j < DataList.Count; j++)
                                                    {
                                                        if (DataList[j] == null)
                                                        {
                                                            DataList[j] = "-";
                                                        }
                                                    }
                                                    DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                    dataToProtocolStruct.SQLname = SQLname;
                                                    dataToProtocolStruct.SQLTableName = SQLAsset;
                                                    dataToProtocolStruct.DatatoMySQL = DataList;
                                                    dataToProtocolStruct.Update = true;
                                                    dataToProtocolStruct.DeviceName = AST.Rows[i][1].ToString();
                                                    dataToProtocolStruct.InverterName = AST.Rows[i][2].ToString();
                                                    if (DataList[1].ToString() != "")
                                                    {
                                                        EventPublish.DataToProtocols(dataToProtocolStruct);
                                                    }
                                                    isrepeat = true;
                                                }
                                            }
                                            if (!isrepeat)
                                            {
                                                for (int i = 0; i < 18; i++)
                                                {
                                                    DataList.Add(Assetother[i]);
                                                }
                                                for (int j = 0; j < DataList.Count; j++)
                                                {
                                                    if (DataList[j] == null)
                                                    {
                                                        DataList[j] = "-";
                                                    }
                                                }
                                                DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                dataToProtocolStruct.SQLname = SQLname;
                                                dataToProtocolStruct.SQLTableName = SQLAsset;
                                                dataToProtocolStruct.DatatoMySQL = DataList;
                                                dataToProtocolStruct.Update = false;
                                                if (DataList[1].ToString() != "")
                                                {
                                                    EventPublish.DataToProtocols(dataToProtocolStruct);
                                                }
                                            }
                                            DataList.Clear();
                                            break;

                                        case "12":
                                        case "11":
                                        case "13":
                                        case "16":
                                        case "14":
                                        case "15":
                                        case "18":
                                            // For the "11" group the name comes from column 5 +
                                            // count. Order numbers and motor data are read from
                                            // this drive's object number. Slot 13 takes the SN
                                            // entry, except that "16", "13", "14" and "18" take
                                            // the second string, read after "23" was written to
                                            // 9206.
                                            Assetother[6] = Deviceinfo[IterNo][Vectorcnt].VectorType;    //矢量设备
                                            IT.Rows[IterNo][4].ToString().Trim();
                                            Assetother[1] = IT.Rows[IterNo][count + 5].ToString().Trim();
                                            count = count + 1;

                                            AssetBase = new MethodLibrary.ParameterStruct[2];
                                            for (int i = 0; i < 2; i++)
                                            {
                                                AssetBase[i].ParameterNo = asset[i, 0];
                                                AssetBase[i].ParameterDataType = asset[i, 1];
                                                AssetBase[i].ParameterIndex = 0;
                                                AssetBase[i].InverterNo = Convert.ToInt32(ConnectNo[Vectorcnt]);
                                            }
                                            OrderNumberRead = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, AssetBase);
                                            OrderNumbers = OrderNumber(OrderNumberRead.Readresult);    //G120订货号
                                            Assetother[11] = OrderNumbers[0];
                                            Assetother[12] = OrderNumbers[1];
                                            MotorParameters = new MethodLibrary.ParameterStruct[(asset.Length / 2 - 2)];
                                            for (int i = 0; i < (asset.Length / 2 - 2); i++)
                                            {
                                                MotorParameters[i].ParameterNo = asset[i + 2, 0];
                                                MotorParameters[i].ParameterDataType = asset[i + 2, 1];
                                                MotorParameters[i].ParameterIndex = 0;
                                                MotorParameters[i].InverterNo = Convert.ToInt32(ConnectNo[Vectorcnt]);
                                            }
                                            ReadWriteResult ReadResult = MethodLibrary.ReadInverterParameterwithIndexbyS7(Deviceinfo[IterNo][0].Client, MotorParameters);
                                            Data = MotorData(ReadResult.Readresult);
                                            Assetother[13] = SN[Vectorcnt];
                                            // For example, with drives "11" and then "16", the
                                            // first gets SN[0] and the name from column 5. The
                                            // second gets OrderNumberList[1] in slot 13 and the
                                            // name from column 6.
                                            if (readWriteResults[0].Readresult[Convert.ToInt16(VectorNo[Vectorcnt])] == "16" || readWriteResults[0].Readresult[Convert.ToInt16(VectorNo[Vectorcnt])] == "13" || readWriteResults[0].Readresult[Convert.ToInt16(VectorNo[Vectorcnt])] == "14" || readWriteResults[0].Readresult[Convert.ToInt16(VectorNo[Vectorcnt])] == "18")
                                            {
                                                Assetother[13] = OrderNumberList[Vectorcnt];
                                            }
                                            for (int i = 0; i < 4; i++)
                                            {
                                                Assetother[i + 14] = Data[i];
                                            }
                                            isrepeat = false;
                                            for (int i = 0; i < AST.Rows.Count; i++)
                                            {
                                                if (AST.Rows[i][1].ToString() == Assetother[0].ToString() && AST.Rows[i][2].ToString() == Assetother[1].ToString())
                                                {
                                                    if (Convert.ToInt32(Deviceinfo[IterNo][0].r2) == 0)
                                                    {
                                                        Assetother[13] = AST.Rows[i][14].ToString();
                                                    }
                                                    for (int p = 0; p < 18; p++)
                                                    {
                                                        DataList.Add(Assetother[p]);
                                                    }
                                                    for (int j = 0;j < DataList.Count;j++) 
                                                    {
                                                        if (DataList[j] == null)
                                                        {
                                                            DataList[j] = "-";
                                                        }
                                                    }
                                                    DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                    dataToProtocolStruct.SQLname = SQLname;
                                                    dataToProtocolStruct.SQLTableName = SQLAsset;
                                                    dataToProtocolStruct.DatatoMySQL = DataList;
                                                    dataToProtocolStruct.Update = true;
                                                    dataToProtocolStruct.DeviceName = AST.Rows[i][1].ToString();
                                                    dataToProtocolStruct.InverterName = AST.Rows[i][2].ToString();
                                                    // As in the other cases, an empty drive name sends
                                                    // nothing while still marking the drive as matched.
                                                    if (DataList[1].ToString() != "")
                                                    {
                                                        EventPublish.DataToProtocols(dataToProtocolStruct);
                                                    }
                                                    isrepeat = true;
                                                }
                                            }
                                            if (!isrepeat)
                                            {
                                                for (int i = 0; i < 18; i++)
                                                {
                                                    DataList.Add(Assetother[i]);
                                                }
                                                for (int j = 0; j < DataList.Count; j++)
                                                {
                                                    if (DataList[j] == null)
                                                    {
                                                        DataList[j] = "-";
                                                    }
                                                }
                                                DataList.Add(IT.Rows[IterNo][11].ToString().Trim());
                                                dataToProtocolStruct.SQLname = SQLname;
                                                dataToProtocolStruct.SQLTableName = SQLAsset;
                                                dataToProtocolStruct.DatatoMySQL = DataList;
                                                dataToProtocolStruct.Update = false;
                                                if (DataList[1].ToString() != "")
                                                {
                                                    EventPublish.DataToProtocols(dataToProtocolStruct);
                                                }
                                            }
                                            DataList.Clear();
                                            break;
                                        default:
                                            break;

                                    }
                                }
                                break;
                        }
                        // Clearing VectorNo here makes the next device's recorded indexes start at
                        // position 0, in line with its own Vectorcnt. For a "G120" or "DCM" device
                        // it is already empty, since those branches record nothing.
                        VectorNo.Clear();
                    }
                }
                catch (Exception e)
                {
                    // The log entry joins the exception text, its stack trace and the method name.
                    // The exception is not rethrown, so the caller sees the same return whether
                    // the pass finished or stopped partway.
                    logger.WriteLog(e + "----" + e.StackTrace.ToString() + "AessettoMySQL");
                }
            }
        }
    }
}
