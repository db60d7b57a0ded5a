/*
 * Finds drive fault and alarm entries that are newer than the last fault stored for each drive,
 * publishes them as fault-sheet rows and keeps the last-fault table current, all through
 * EventPublish.DataToProtocols. The first pass walks every group of drives and compares the
 * summary from GetLastFaultValue with the stored last-fault row, then inserts or updates that row.
 * For changed drives it reads the fault history over S7 in chunks and publishes each non-zero
 * entry. The outer flags set in that pass carry over: only drives left unflagged, and whose type
 * does not contain CU, get the second pass, which reads the alarm history entry by entry,
 * publishes the entries LastFault does not report as known and updates the last-fault row once per
 * drive. Every read uses the client of the first drive in its group with the drive's own
 * InverterNo, and any exception ends the whole run and is only logged.
 */
using Opc.Ua;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using static InverterEdgeV32netcore.MethodLibrary;

namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            /// <summary>
            /// Fault holds one array of drive entries per group. The first entry of each group
            /// supplies the Client and VectorType used for every read in that group, so each group
            /// must keep at least one entry after filtering, or Fault[i][0] throws inside the try
            /// and the run ends at the log call. The inner arrays are replaced in place, so the
            /// caller's array also loses its empty entries.
            /// </summary>
            public static void FaultAlarmRecord(ThreadParameterStruct[][] Fault)
            {
                // Drops every entry whose VectorName is empty and rebuilds the group from the rest
                // in their original order. A group of four with two empty names becomes a group of
                // two, and all later loops index this filtered array.
                for (int i = 0; i < Fault.Length; i++)
                {
                    List<ThreadParameterStruct> ValidInverters = new List<ThreadParameterStruct>();
                    for (int j = 0; j < Fault[i].Length; j++)
                    {
                        if(Fault[i][j].VectorName != "")
                        {
                            ValidInverters.Add(Fault[i][j]);
                        }
                    }
                    Fault[i] = ValidInverters.ToArray();
                }

                // Last-fault rows are built as 13 values: device, drive, timestamp, the eight
                // GetLastFaultValue values at indexes 3 to 10, then two "0" fillers at 11 and 12.
                // Row index n lines up with table column n+1, as the comparisons below against
                // columns 4, 5, 7 and 8 show.
                ArrayList LastFaultData = new ArrayList(); //变频器上一次故障状态与当前故障状态发生变化时记录一次的数据，不存在这些数据就停止拷贝
                ArrayList FaultInfoData = new ArrayList(); //变频器故障记录信息，每次进来拷贝拼接PLC的数据，等下一次进来判断如果不是0的话就把拷贝的最后一条记录推送出去再继续拷贝拼接
                ArrayList AlarmInfoData = new ArrayList(); //变频器报警记录信息，每次进来拷贝拼接PLC的数据，等下一次进来判断如果不是0的话就把拷贝的最后一条记录推送出去再继续拷贝拼接
                // The table is read once here for the first pass; the alarm pass reads it again
                // before each of its last-fault updates, so those updates start from the row as
                // stored at that moment.
                DataTable LastFaultSheet = MySQL.ReadDataFromSQL(SQLname, SQLLastFaultSheetName);
                // faultParameterNo is a two-column table of parameter number and data type, so
                // Length / 2 is its row count: nine rows give Length 18 and nine slots.
                // Fault_Read[k] holds the values of parameter row k across history indexes. Row 1
                // carries the code, row 2 the value published next to it, rows 3, 4, 7 and 8 feed
                // FaultTime, and rows 5 and 6 are copied unchanged.
                ParameterStruct[][] Fault_Read = new ParameterStruct[faultParameterNo.Length / 2][];
                // FaultNo_1_2 is the request buffer handed to ReadInverterParameterwithIndexbyS7
                // and is reallocated to the exact size of every request, so this first length of
                // 20 is never the size of a read.
                ParameterStruct[] FaultNo_1_2 = new ParameterStruct[20];
                // Alarm_Read and AlarmNo_1_2 play the same roles for alarmParameterNo, whose rows
                // follow the same number/type layout.
                ParameterStruct[][] Alarm_Read = new ParameterStruct[alarmParameterNo.Length / 2][];
                ParameterStruct[] AlarmNo_1_2 = new ParameterStruct[20];
                // FaultData_1_2[k] holds only the latest S7 result for parameter row k; in the
                // chunked reads each chunk's values are copied into Fault_Read before the next
                // request replaces the result.
                ReadWriteResult[] FaultData_1_2 = new ReadWriteResult[faultParameterNo.Length / 2]; //故障结果
                ReadWriteResult[] AlarmData_1_2 = new ReadWriteResult[faultParameterNo.Length / 2]; //报警结果
                // These per-drive arrays keep the stored columns the alarm pass compares against:
                // Device takes column 7, Inverter column 9 and Sensor column 8. A drive with no
                // stored row gets "1", "0" and "0" instead.
                string[][] LastFaultRelayOnTimeInverter = new string[Fault.Count()][];
                string[][] LastFaultRelayOnTimeSensor = new string[Fault.Count()][];
                string[][] LastFaultRelayOnTimeDevice = new string[Fault.Count()][];
                // outer[i][j] true means the drive is finished after the first pass, with no fault
                // history read and no alarm pass. It stays false only when a non-null summary was
                // read and there was either no stored row or a stored row that differs.
                bool[][] outer = new bool[Fault.Count()][];
                // outer2s[i][j] becomes true when stored column 7 or 8 differs from summary value
                // 3 or 4.
                bool[][] outer2s = new bool[Fault.Count()][];
                // Both publish descriptors are reused for every send. Each send sets SQLname,
                // SQLTableName, DatatoMySQL and Update. Update false is used for new rows. Update
                // true, together with DeviceName and InverterName, aims at the stored row of one
                // drive.
                EventPublish.DataToProtocolStruct SendData_LastFaultData = new EventPublish.DataToProtocolStruct();
                EventPublish.DataToProtocolStruct SendData_FaultInfoData = new EventPublish.DataToProtocolStruct();

                Stopwatch stopwatch = new Stopwatch(); 
                // Set from summary value 7 of each drive that has a non-null summary in the first
                // pass. The alarm pass reuses it as the eleventh field of its last-fault rows,
                // writing "0" while it is still empty.
                string LastFaultExtraValue = "";
                try
                {
                    //记录每个无线设备连上的变频器的故障
                    for (int i = 0; i < Fault.Count(); i++)//遍历PLC列表
                    {
                        // For groups whose first drive's type contains S120 or DCM,
                        // SynchronizationInverterSystemTimeS120 runs on the group client before
                        // any drive of the group is read.
                        if (Fault[i][0].VectorType.Contains("S120") || Fault[i][0].VectorType.Contains("DCM"))
                        {
                            SynchronizationInverterSystemTimeS120(Fault[i][0].Client);
                        }

                        // All flags start false for every drive and are only ever set to true
                        // below.
                        outer[i] = new bool[Fault[i].Count()]; //true为不记录普通故障，如果最后一次存在数据库中的值与当前值不一样则将传感器值更新到数据库中
                        outer2s[i] = new bool[Fault[i].Count()]; //true为不记录传感器故障，如果最后一次存在数据库中的值与当前值不一样则将传感器值更新到数据库中

                        LastFaultRelayOnTimeInverter[i] = new string[Fault[i].Count()];
                        LastFaultRelayOnTimeSensor[i] = new string[Fault[i].Count()];
                        LastFaultRelayOnTimeDevice[i] = new string[Fault[i].Count()];

                        for (int j = 0; j < Fault[i].Count(); j++) //遍历变频器列表，对比最后一次的故障值和存储的最后一次故障(TransactSystem数据库-表LastFaultSheet的数据)是否一样，相同则不记录，不同将这次的故障存到数据库并继续下一步操作
                        {
                            // When true, this forces the detailed history read at the end of this
                            // drive's step, even when the block scan alone would read nothing
                            // more.
                            bool LastFaultDataChange = false;
                            // Only the first matching row is used anywhere below. With no match,
                            // every stored value falls back to the defaults in the else branch.
                            DataRow[] DataRow_LastFaultDatarow = LastFaultSheet.Select("设备名称 = '" + Fault[i][j].DeviceName + " ' and 变频器名称 = '" + Fault[i][j].VectorName + "'");
                            // Counts how many of the eight sampled history blocks start with a
                            // non-zero fault code; this count bounds the block scan below.
                            int ReadandWriteActiveFlagNumber = 0;

                            string DataRow_LastFaultDatarow_LastFaultRelayOnTimeInverter;
                            string DataRow_LastFaultDatarow_LastFaultSensorID;
                            string DataRow_LastFaultRelayOnTimeSensor;
                            if (DataRow_LastFaultDatarow.Count() != 0) //如果查询结果不为0,取出LastFaultRelayOnTimeInverter、LastFaultSensorID、LastFaultAirconditionOnTimeInverter、LastFaultRelayOnTimeSensor、LastFaultSensorData、LastFaultTemperature赋值到ParameterValue[4]、ParameterValue[5]、ParameterValue[6]、ParameterValue[7]、ParameterValue[8]、ParameterValue[9]，判断当前故障记录与数据库中最后的故障记录是否相同来决定是否发送SQL语言存储新的故障记录
                            {
                                // Stored columns 4, 5 and 6 feed LastFault in the fault scan,
                                // while columns 7, 9 and 8 go to the alarm-pass arrays. The
                                // Inverter array takes column 9 and the Sensor array column 8.
                                DataRow_LastFaultDatarow_LastFaultRelayOnTimeInverter = DataRow_LastFaultDatarow[0].ItemArray[4].ToString();
                                DataRow_LastFaultDatarow_LastFaultSensorID = DataRow_LastFaultDatarow[0].ItemArray[5].ToString();
                                DataRow_LastFaultRelayOnTimeSensor = DataRow_LastFaultDatarow[0].ItemArray[6].ToString();
                                LastFaultRelayOnTimeDevice[i][j] = DataRow_LastFaultDatarow[0].ItemArray[7].ToString();
                                LastFaultRelayOnTimeInverter[i][j] = DataRow_LastFaultDatarow[0].ItemArray[9].ToString();
                                LastFaultRelayOnTimeSensor[i][j] = DataRow_LastFaultDatarow[0].ItemArray[8].ToString();
                            }
                            else //如果数据库中查询无结果，LastFault表中初始化值:LastFaultRelayOnTimeInverter(继电器吸合时间-自然)，LastFaultSensorID(上一次最早报故障的传感器ID-0)，LastFaultAirconditionOnTimeInverter(空调压缩机运行时间-0)，LastFaultRelayOnTimeSensor(继电器吸合时间-0)，LastFaultSensorData(空调压缩机运行时间-0)，LastFaultTemperature(上一次传感器故障值然-0)
                            {
                                // Defaults for a drive with no stored row: the fault-scan
                                // LastFault inputs get "1", "0" and "0", and the alarm arrays get
                                // "1", "0" and "0" in Device, Inverter, Sensor order.
                                DataRow_LastFaultDatarow_LastFaultRelayOnTimeInverter = "1";
                                DataRow_LastFaultDatarow_LastFaultSensorID = "0";
                                DataRow_LastFaultRelayOnTimeSensor = "0";
                                LastFaultRelayOnTimeDevice[i][j] = "1";
                                LastFaultRelayOnTimeInverter[i][j] = "0";
                                LastFaultRelayOnTimeSensor[i][j] = "0";
                            }
                            // GetLastFaultValue reads the drive's current last-fault summary
                            // through the group's client. Eight of its values are used, and a null
                            // first value means there is nothing to record for this drive.
                            string[] LastFaultData_Combine_1_2 = GetLastFaultValue(Fault[i][j].Client, Fault[i][j].parameters[0].InverterNo);
                            if (LastFaultData_Combine_1_2[0] != null) //如果有最新的故障代码发生，则执行记录
                            {
                                LastFaultExtraValue = LastFaultData_Combine_1_2[7];
                                LastFaultData.Add(Fault[i][j].DeviceName);
                                LastFaultData.Add(Fault[i][j].VectorName);
                                // The timestamp at index 2 holds date and time, unlike the
                                // time-only stamp the alarm pass writes in the same position.
                                LastFaultData.Add(string.Format("{0:yyyy'/'MM'/'dd HH:mm:ss}", DateTime.Now.ToLocalTime()));
                                for (int i1 = 0; i1 < 8; i1++)
                                {
                                    // Copies summary values 0 to 7 into indexes 3 to 10, so
                                    // summary value k always sits at row index k + 3.
                                    LastFaultData.Add(LastFaultData_Combine_1_2[i1]);
                                }
                                // The two "0" fillers make the row 13 values long, indexes 0 to
                                // 12, which the update branch relies on when it overwrites index
                                // 12.
                                LastFaultData.Add("0");
                                LastFaultData.Add("0");

                                // With no stored row, the summary is inserted as a new row only
                                // when its first value is non-empty. An empty first value sends
                                // nothing and the Clear after the branch discards the row. In both
                                // cases outer stays false, so the drive's history is still read.
                                if (DataRow_LastFaultDatarow.Count() == 0) //如果发现读出的故障数据没有被记录，且无线设备ID没有记录在LastFault数据库中，就拷贝故障的当时数据并标识为新的记录完成，并存储在数据库中，结束拷贝
                                {
                                    if (LastFaultData_Combine_1_2[0] != "")
                                    {
                                        // After this insert the drive keeps outer false, so its
                                        // fault history is read below and its alarms are checked
                                        // in the second pass.
                                        SendData_LastFaultData.SQLname = SQLname;
                                        SendData_LastFaultData.SQLTableName = SQLLastFaultSheetName;
                                        SendData_LastFaultData.DatatoMySQL = LastFaultData;
                                        SendData_LastFaultData.Update = false;
                                        EventPublish.DataToProtocols(SendData_LastFaultData); //TransactSystem数据库-表LastFaultSheet新插入故障结束
                                        LastFaultData.Clear();
                                    }
                                }
                                else //这一次的故障记录与数据库中最后一条记录相同，则不记录
                                {
                                    // A stored column 4 or 5 that differs from summary value 0 or
                                    // 1 marks a new fault. This later forces the detailed history
                                    // read.
                                    if (DataRow_LastFaultDatarow[0].ItemArray[4].ToString() != LastFaultData_Combine_1_2[0].ToString() || DataRow_LastFaultDatarow[0].ItemArray[5].ToString() != LastFaultData_Combine_1_2[1].ToString()) //如果最后的故障和变频器发送的最后故障不一致，表示有新故障发生，记录故障用
                                    {
                                        LastFaultDataChange = true;
                                    }
                                    if (DataRow_LastFaultDatarow[0].ItemArray[7].ToString() != LastFaultData_Combine_1_2[3].ToString() || DataRow_LastFaultDatarow[0].ItemArray[8].ToString() != LastFaultData_Combine_1_2[4].ToString()) //如果最后记录的传感器ID和最后故障的传感器ID或存储的最后一条传感器故障与当前故障记录的传感器故障相同就不再记录了
                                    {
                                        outer2s[i][j] = true;
                                    }
                                    // The row is updated when any of the four compared columns
                                    // differs; this condition is the union of the two checks
                                    // above.
                                    if (DataRow_LastFaultDatarow[0].ItemArray[4].ToString() != LastFaultData_Combine_1_2[0].ToString() || DataRow_LastFaultDatarow[0].ItemArray[5].ToString() != LastFaultData_Combine_1_2[1].ToString() || DataRow_LastFaultDatarow[0].ItemArray[7].ToString() != LastFaultData_Combine_1_2[3].ToString() || DataRow_LastFaultDatarow[0].ItemArray[8].ToString() != LastFaultData_Combine_1_2[4].ToString()) //如果最后记录的故障和故障记录表最后一次存储的故障不一致，则将故障数据存储在数据库中，修改TransactSystem数据库-表LastFaultSheet的最后故障和传感器故障
                                    {
                                        SendData_LastFaultData.SQLname = SQLname;
                                        SendData_LastFaultData.SQLTableName = SQLLastFaultSheetName;
                                        // Before the update, indexes 6, 7, 8, 10 and 12 are
                                        // replaced with stored columns 7, 8, 9, 11 and 13. Only
                                        // the timestamp, summary values 0, 1, 2 and 6 (indexes 3,
                                        // 4, 5 and 9) and the "0" at index 11 therefore change in
                                        // the stored row. For example, summary value 3 at index 6
                                        // gives way to stored column 7.
                                        LastFaultData[6] = DataRow_LastFaultDatarow[0].ItemArray[7].ToString(); //上一次报传感器的无线设备ID->当前需要存储的数据为读取到变频器的时间数据
                                        LastFaultData[7] = DataRow_LastFaultDatarow[0].ItemArray[8].ToString(); //上一次报传感器的传感器ID->当前需要存储的数据为读取到变频器的时间数据
                                        LastFaultData[8] = DataRow_LastFaultDatarow[0].ItemArray[9].ToString(); //上一次报传感器的温度水平(空调控制下)->当前需要存储的数据为读取到变频器的时间数据
                                        LastFaultData[10] = DataRow_LastFaultDatarow[0].ItemArray[11].ToString();//上一次报传感器故障下的继电器吸合时间->当前需要存储的数据为读取到变频器的时间数据
                                        LastFaultData[12] = DataRow_LastFaultDatarow[0].ItemArray[13].ToString();//上一次报传感器故障下的空调压缩机运行时间->当前需要存储的数据为读取到变频器的时间数据
                                        SendData_LastFaultData.DatatoMySQL = LastFaultData;
                                        SendData_LastFaultData.Update = true;
                                        SendData_LastFaultData.InverterName = Fault[i][j].VectorName;
                                        SendData_LastFaultData.DeviceName = Fault[i][j].DeviceName;
                                        EventPublish.DataToProtocols(SendData_LastFaultData);//修改TransactSystem数据库-表LastFaultSheet最新传感器故障和故障更新结束
                                        // Set again so that a change found only in stored columns
                                        // 7 or 8 also forces the history read.
                                        LastFaultDataChange = true;
                                        LastFaultData.Clear();
                                    }
                                    else
                                    {
                                        // The summary matches the stored row, so this drive skips
                                        // both the history read and the alarm pass.
                                        outer[i][j] = true; //与数据库中最后故障相同不用记录，在这个循环中就不记录了
                                    }
                                }
                                // Clears whatever the branches left, including a row that was
                                // built but not sent because its first summary value was empty.
                                LastFaultData.Clear();
                            }
                            else//没有最新的故障记录发生
                            {
                                // A null first summary value flags the drive as done, so neither
                                // its fault history nor its alarms are read.
                                outer[i][j] = true;
                            }

                            if (!outer[i][j])
                            {
                                // Samples every fault parameter row from 1 up at eight history
                                // indexes, 0, 8, …, 56, with one S7 request per row. Each row gets
                                // 64 slots because the detailed read may fill indexes up to 63.
                                for (int i1 = 1; i1 < faultParameterNo.Length / 2; i1++)//读取在线变频器的故障记录1到19和17到18
                                {
                                    Fault_Read[i1] = new ParameterStruct[64];
                                    FaultNo_1_2 = new ParameterStruct[1];
                                    // Before each row's sample, parameter row 0 is read as a
                                    // single value at index 0 through a one-slot request.
                                    Fault_Read[0] = new ParameterStruct[1];//查询对应变频器的下标0
                                    Fault_Read[0][0] = new ParameterStruct();//查询对应变频器的下标0
                                    Fault_Read[0][0].InverterNo = Fault[i][j].parameters[0].InverterNo;
                                    Fault_Read[0][0].ParameterNo = faultParameterNo[0, 0];
                                    Fault_Read[0][0].ParameterIndex = 0;//查询对应变频器的下标0
                                    Fault_Read[0][0].ParameterDataType = faultParameterNo[0, 1];
                                    FaultNo_1_2[0] = Fault_Read[0][0];
                                    Fault_Read[0][0].ParameterValue = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2).Readresult[0];//查询对应变频器的值

                                    FaultNo_1_2 = new ParameterStruct[8];
                                    for (int i2 = 0; i2 < 8; i2++)
                                    {
                                        Fault_Read[i1][i2] = new ParameterStruct();
                                        Fault_Read[i1][i2].InverterNo = Fault[i][j].parameters[0].InverterNo;
                                        Fault_Read[i1][i2].ParameterNo = faultParameterNo[i1, 0];
                                        Fault_Read[i1][i2].ParameterDataType = faultParameterNo[i1, 1];
                                        // Index 8 * i2 takes the first entry of each block of
                                        // eight history entries, so the eight results cover
                                        // indexes 0, 8, …, 56.
                                        Fault_Read[i1][i2].ParameterIndex = 8 * i2;
                                        FaultNo_1_2[i2] = Fault_Read[i1][i2];
                                    }
                                    // One request reads the eight samples of this row. Results
                                    // come back in request order and are copied into the matching
                                    // slots.
                                    FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);
                                    for (int i2 = 0; i2 < 8; i2++)
                                    {
                                        Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2];
                                    }
                                }
                                // Counts the non-zero codes among the eight samples of row 1. For
                                // samples 12, 7, 0, 0, 0, 0, 0, 0 the count is 2.
                                for (int i1 = 0; i1 < 8; i1++)//查询变频器故障的条目
                                {
                                    Fault_Read[1][i1].ParameterValue = FaultData_1_2[1].Readresult[i1];
                                    if (FaultData_1_2[1].Readresult[i1] != "0")
                                    {
                                        ReadandWriteActiveFlagNumber++;
                                    }
                                }
                                // Ends as a multiple of 8 that sets how many history entries
                                // beyond the first seven the detailed read covers. It stays 0 when
                                // no sample has a non-zero code.
                                int IndexLastTimeCount = 0;

                                // Walks the samples from index 0 upward. The first sample
                                // LastFault reports true for ends the walk; if none does, the
                                // value from the last iteration is kept.
                                for (int i1 = 0; i1 <= ReadandWriteActiveFlagNumber; i1++)
                                {
                                    if (ReadandWriteActiveFlagNumber != 0)//如果有最新故障发生
                                    {
                                        // LastFault receives the sampled code and rows 7 and 3 at
                                        // that sample, along with stored columns 4, 6 and 5 (or
                                        // their defaults).
                                        if (LastFault(Fault_Read[1][i1].ParameterValue, DataRow_LastFaultDatarow_LastFaultRelayOnTimeInverter, Fault_Read[7][i1].ParameterValue, Fault_Read[3][i1].ParameterValue, DataRow_LastFaultRelayOnTimeSensor, DataRow_LastFaultDatarow_LastFaultSensorID))//如果最新的故障(当前时间)早于LastFaultSheet中的最后故障(当前逻辑中LastFaultSheet与LastFault记录数据相同)，则将查询的偏移量减去8进入if条件获取最新故障的值
                                        {
                                            // A true result steps back one block from this sample:
                                            // sample index 16 gives 8, and sample indexes 0 or 8
                                            // give 0.
                                            if (Fault_Read[1][i1].ParameterIndex > 8)
                                            {
                                                IndexLastTimeCount = Fault_Read[1][i1].ParameterIndex - 8;
                                                break;
                                            }
                                            else
                                            {
                                                IndexLastTimeCount = 0;
                                                break;
                                            }
                                        }
                                        else//如果这次发生的故障与上次的故障相同，则进入该流程，开始读取后面的故障
                                        {
                                            // Without a true result, the range spans the counted
                                            // blocks. With a count of 2 and a non-zero first
                                            // sample the result is 8 * (2 - 1) = 8; with a zero
                                            // first sample it is 8 * 2 = 16.
                                            if (Fault_Read[1][0].ParameterValue == "0")
                                            {
                                                IndexLastTimeCount = 8 * ReadandWriteActiveFlagNumber;
                                            }
                                            else
                                            {
                                                IndexLastTimeCount = 8 * (ReadandWriteActiveFlagNumber - 1);
                                            }
                                        }
                                    }
                                    else//如果没有最新故障发生则退出循环
                                    {
                                        // With no non-zero sample there is a single iteration, and
                                        // the value stays 0.
                                        IndexLastTimeCount = 0;
                                    }
                                }
                                // The detailed read runs for a scan result of 16 or more, or when
                                // a summary change was seen. A result of 0 or 8 without a change
                                // reads nothing more and publishes no fault rows for this drive.
                                if ((IndexLastTimeCount != 0 && IndexLastTimeCount != 8) || LastFaultDataChange)//如果故障小于8条，说明只有一条故障
                                {
                                    // For every parameter row from 1 up, request descriptors are
                                    // rebuilt for consecutive indexes 0 to IndexLastTimeCount + 6,
                                    // replacing the strided samples. A scan result of 16 gives 23
                                    // entries per row.
                                    for (int i1 = 1; i1 < faultParameterNo.Length / 2; i1++)//依 照变频器故障的条目读取到其他ID，如21(最后故障时间)，
                                    {
                                        for (int i2 = 0; i2 < IndexLastTimeCount + 7; i2++)
                                        {
                                            Fault_Read[i1][i2] = new ParameterStruct();
                                            Fault_Read[i1][i2].InverterNo = Fault[i][j].parameters[0].InverterNo;
                                            Fault_Read[i1][i2].ParameterNo = faultParameterNo[i1, 0];
                                            Fault_Read[i1][i2].ParameterDataType = faultParameterNo[i1, 1];
                                            Fault_Read[i1][i2].ParameterIndex = i2;
                                        }

                                        // Requests are split into chunks of at most 16 values.
                                        // Because IndexLastTimeCount is a multiple of 8 no larger
                                        // than 56, the entry count is always 7, 15, 23, …, 63 and
                                        // never exactly 16, 32 or 48, so the strict bounds leave
                                        // no gap. Counts of 7 and 15 take one request.
                                        if (IndexLastTimeCount + 7 < 16)
                                        {
                                            FaultNo_1_2 = new ParameterStruct[IndexLastTimeCount + 7];//定义变频器故障的条目需要查询的数量
                                            for (int i2 = 0; i2 < IndexLastTimeCount + 7; i2++)
                                            {
                                                FaultNo_1_2[i2] = Fault_Read[i1][i2];
                                            }
                                            // Results come back in request order, so Readresult[n]
                                            // belongs to index n here and to index n + 16, n + 32
                                            // or n + 48 in the later chunks.
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            for (int i2 = 0; i2 < IndexLastTimeCount + 7; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2];//将数据赋给ParameterValue
                                            }
                                        }
                                        // Counts of 23 and 31 take two requests: 16 values first,
                                        // then the remaining 7 or 15, whose results are stored
                                        // back from index 16.
                                        if (IndexLastTimeCount + 7 < 32 && IndexLastTimeCount + 7 > 16)
                                        {
                                            FaultNo_1_2 = new ParameterStruct[16];
                                            for (int i2 = 0; i2 < 16; i2++)
                                            {
                                                FaultNo_1_2[i2] = Fault_Read[i1][i2];
                                            }
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            FaultNo_1_2 = new ParameterStruct[IndexLastTimeCount + 7 - 16];
                                            for (int i2 = 0; i2 < 16; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2];//将数据赋给ParameterValue
                                            }
                                            for (int i2 = 16; i2 < IndexLastTimeCount + 7; i2++)
                                            {
                                                FaultNo_1_2[i2 - 16] = Fault_Read[i1][i2];
                                            }
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            for (int i2 = 16; i2 < IndexLastTimeCount + 7; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2 - 16];//将数据赋给ParameterValue
                                            }
                                        }
                                        // Counts of 39 and 47 take three requests: 16, 16 and then
                                        // the remaining 7 or 15 from index 32.
                                        if (IndexLastTimeCount + 7 < 48 && IndexLastTimeCount + 7 > 32)
                                        {
                                            FaultNo_1_2 = new ParameterStruct[16];
                                            for (int i2 = 0; i2 < 16; i2++)
                                            {
                                                FaultNo_1_2[i2] = Fault_Read[i1][i2];
                                            }
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            for (int i2 = 0; i2 < 16; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2];//将数据赋给ParameterValue
                                            }
                                            for (int i2 = 16; i2 < 32; i2++)
                                            {
                                                FaultNo_1_2[i2 - 16] = Fault_Read[i1][i2];
                                            }
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            for (int i2 = 16; i2 < 32; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2 - 16];//将数据赋给ParameterValue
                                            }
                                            FaultNo_1_2 = new ParameterStruct[IndexLastTimeCount + 7 - 32];
                                            for (int i2 = 32; i2 < IndexLastTimeCount + 7; i2++)
                                            {
                                                FaultNo_1_2[i2 - 32] = Fault_Read[i1][i2];
                                            }
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            for (int i2 = 32; i2 < IndexLastTimeCount + 7; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2 - 32];//将数据赋给ParameterValue
                                            }
                                        }
                                        // Counts of 55 and 63 take four requests: three of 16 and
                                        // then the remaining 7 or 15 from index 48.
                                        if (IndexLastTimeCount + 7 > 48)
                                        {
                                            FaultNo_1_2 = new ParameterStruct[16];
                                            for (int i2 = 0; i2 < 16; i2++)
                                            {
                                                FaultNo_1_2[i2] = Fault_Read[i1][i2];
                                            }
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            for (int i2 = 0; i2 < 16; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2];//将数据赋给ParameterValue
                                            }
                                            for (int i2 = 16; i2 < 32; i2++)
                                            {
                                                FaultNo_1_2[i2 - 16] = Fault_Read[i1][i2];
                                            }
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            for (int i2 = 16; i2 < 32; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2 - 16];//将数据赋给ParameterValue
                                            }
                                            for (int i2 = 32; i2 < 48; i2++)
                                            {
                                                FaultNo_1_2[i2 - 32] = Fault_Read[i1][i2];
                                            }
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            for (int i2 = 32; i2 < 48; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2 - 32];//将数据赋给ParameterValue
                                            }
                                            FaultNo_1_2 = new ParameterStruct[IndexLastTimeCount + 7 - 48];
                                            for (int i2 = 48; i2 < IndexLastTimeCount + 7; i2++)
                                            {
                                                FaultNo_1_2[i2 - 48] = Fault_Read[i1][i2];
                                            }
                                            FaultData_1_2[i1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, FaultNo_1_2);//查询数据
                                            for (int i2 = 48; i2 < IndexLastTimeCount + 7; i2++)
                                            {
                                                Fault_Read[i1][i2].ParameterValue = FaultData_1_2[i1].Readresult[i2 - 48];//将数据赋给ParameterValue
                                            }
                                        }
                                    }
                                    // Goes through every entry that was read, in index order from
                                    // 0, and builds a fault-sheet row for each entry whose code is
                                    // not "0".
                                    for (int i1 = 0; i1 < IndexLastTimeCount + 7; i1++)//从16条变频器故障记录中读取一条写到存储单元并记录到TransactSystem数据库-表FaultSheet中
                                    {
                                        if (Fault_Read[1][i1].ParameterValue != "0")
                                        {
                                            FaultInfoData.Clear();
                                            FaultInfoData.Add(Fault[i][j].DeviceName);
                                            FaultInfoData.Add(Fault[i][j].VectorName);
                                            // Date and time are written as separate fields, with
                                            // the milliseconds appended unpadded to the time, for
                                            // example 14:05:09 37ms.
                                            FaultInfoData.Add(string.Format("{0:yyyy'/'MM'/'dd}", DateTime.Now.ToLocalTime()));
                                            DateTime rowTime = DateTime.Now.ToLocalTime();
                                            FaultInfoData.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                            // The code is stored with an F prefix, so code 12
                                            // becomes F12; alarm rows use an A prefix in the same
                                            // position.
                                            FaultInfoData.Add("F" + Fault_Read[1][i1].ParameterValue);
                                            FaultInfoData.Add(Fault_Read[2][i1].ParameterValue);
                                            // FaultTime turns rows 7, 8, 3 and 4 of the entry into
                                            // three strings, using the group's client and type.
                                            // The entry is published only when the second string
                                            // is not "0".
                                            string[] FaultTimeData = FaultTime(Fault[i][0].Client, Fault[i][0].VectorType, Fault_Read[7][i1].ParameterValue, Fault_Read[8][i1].ParameterValue, Fault_Read[3][i1].ParameterValue, Fault_Read[4][i1].ParameterValue);
                                            if (FaultTimeData[1] != "0")
                                            {
                                                // The row ends as 12 fields, finishing with "-";
                                                // rows 5 and 6 sit between the second and third
                                                // FaultTime strings.
                                                FaultInfoData.Add(FaultTimeData[0]);
                                                FaultInfoData.Add(FaultTimeData[1]);
                                                FaultInfoData.Add(Fault_Read[5][i1].ParameterValue);
                                                FaultInfoData.Add(Fault_Read[6][i1].ParameterValue);
                                                FaultInfoData.Add(FaultTimeData[2]);
                                                FaultInfoData.Add("-");
                                                SendData_FaultInfoData.SQLname = SQLname;
                                                SendData_FaultInfoData.SQLTableName = SQLFaultSheetName;
                                                SendData_FaultInfoData.DatatoMySQL = FaultInfoData;
                                                SendData_FaultInfoData.Update = false;
                                                EventPublish.DataToProtocols(SendData_FaultInfoData);  //发送推送记录
                                                FaultInfoData.Clear();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    stopwatch.Restart();
                    for (int i = 0; i < Fault.Count(); i++)//遍历PLC列表
                    {
                        for (int j = 0; j < Fault[i].Count(); j++) //遍历变频器列表，对比最后一次的故障值和存储的最后一次故障(TransactSystem数据库-表LastFaultSheet的数据)是否一样，相同则不记录，不同将这次的故障存到数据库并继续下一步操作
                        {
                            // The alarm pass covers only drives whose type does not contain CU in
                            // any letter case and whose outer flag stayed false. A drive with an
                            // unchanged or null summary therefore skips its alarm history too.
                            if (Fault[i][j].VectorType.IndexOf("CU", StringComparison.OrdinalIgnoreCase) < 0 && outer[i][j] == false) //无线遍历一直发送信号不过滤故障
                            {
                                int ReadandWriteActiveFlagNumber = 0;
                                bool LastFaultInAlarm = false;
                                // Reads alarm row 0 at index 0 in a one-value request. A "0" there
                                // ends the pass for this drive, with no alarm rows and no
                                // last-fault update.
                                Alarm_Read[0] = new ParameterStruct[1];
                                Alarm_Read[0][0] = new ParameterStruct();
                                AlarmNo_1_2 = new ParameterStruct[1];
                                Alarm_Read[0][0].InverterNo = Fault[i][j].parameters[0].InverterNo;
                                Alarm_Read[0][0].ParameterNo = alarmParameterNo[0, 0];
                                Alarm_Read[0][0].ParameterIndex = 0;
                                Alarm_Read[0][0].ParameterDataType = alarmParameterNo[0, 1];
                                AlarmNo_1_2[0] = Alarm_Read[0][0];
                                Alarm_Read[0][0].ParameterValue = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, AlarmNo_1_2).Readresult[0];
                                AlarmNo_1_2 = new ParameterStruct[8];
                                if (Alarm_Read[0][0].ParameterValue != "0")
                                {
                                    // Samples alarm row 1 at indexes 0, 8, …, 56 in one request
                                    // and counts its non-zero codes, as the fault scan does.
                                    Alarm_Read[1] = new ParameterStruct[8];
                                    for (int i2 = 0; i2 < 8; i2++)
                                    {
                                        Alarm_Read[1][i2] = new ParameterStruct();
                                        Alarm_Read[1][i2].InverterNo = Fault[i][j].parameters[0].InverterNo;
                                        Alarm_Read[1][i2].ParameterNo = alarmParameterNo[1, 0];
                                        Alarm_Read[1][i2].ParameterDataType = alarmParameterNo[1, 1];
                                        Alarm_Read[1][i2].ParameterIndex = i2 * 8;
                                        AlarmNo_1_2[i2] = Alarm_Read[1][i2];
                                    }
                                    AlarmData_1_2[1] = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, AlarmNo_1_2);
                                    for (int i2 = 0; i2 < 8; i2++)
                                    {
                                        Alarm_Read[1][i2].ParameterValue = AlarmData_1_2[1].Readresult[i2];
                                    }
                                    for (int i2 = 0; i2 < 8; i2++)//查询变频器报警的条目,
                                    {
                                        if (Alarm_Read[1][i2].ParameterValue != "0")
                                        {
                                            ReadandWriteActiveFlagNumber++;
                                        }
                                        Alarm_Read[i2] = new ParameterStruct[alarmParameterNo.Length / 2];
                                    }
                                    bool JudgeAlarmChange = false;
                                    bool IsRecordLasFaultSheetLast = false;
                                    // Reads history indexes 7 down to 0, one request per index
                                    // covering every alarm parameter row; the row whose parameter
                                    // number is 2111 is always read at index 0. Data.Readresult
                                    // follows alarmParameterNo order: 1 is the code, 2 the
                                    // published value, 3, 4, 7 and 8 feed FaultTime, and 5 and 6
                                    // are copied.
                                    for (int i2 = 7; i2 >= 0; i2--) //只读最新的一条报警记录并报警，找最后一条报警记录的故障
                                    {
                                        ParameterStruct[] AlarmNo_N_2 = new ParameterStruct[alarmParameterNo.Length / 2];
                                        for (int i3 = 0; i3 < alarmParameterNo.Length / 2; i3++)//读取在线变频器的报警记录126到183
                                        {
                                            AlarmNo_N_2[i3].InverterNo = Fault[i][j].parameters[0].InverterNo;
                                            AlarmNo_N_2[i3].ParameterNo = alarmParameterNo[i3, 0];
                                            if (AlarmNo_N_2[i3].ParameterNo == "2111")
                                            {
                                                AlarmNo_N_2[i3].ParameterIndex = 0;
                                            }
                                            else
                                            {
                                                AlarmNo_N_2[i3].ParameterIndex = i2;
                                            }
                                            AlarmNo_N_2[i3].ParameterDataType = alarmParameterNo[i3, 1];
                                        }

                                        ReadWriteResult Data = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, AlarmNo_N_2);

                                        // LastFault compares the entry with the stored columns
                                        // kept for this drive. JudgeAlarmChange keeps the result
                                        // for the last entry checked, which is index 0 unless the
                                        // walk breaks earlier.
                                        LastFaultInAlarm = LastFault(Data.Readresult[1], LastFaultRelayOnTimeDevice[i][j], Data.Readresult[7], Data.Readresult[3], LastFaultRelayOnTimeInverter[i][j], LastFaultRelayOnTimeSensor[i][j]);//LastFaultInAlarm的值通过与最新报警的状态进行判断是否相同，
                                        JudgeAlarmChange = LastFaultInAlarm;

                                        // The first non-zero entry that is not reported as known
                                        // triggers this drive's single last-fault update. The
                                        // table is read again so stored columns 4, 5, 6 and 10 are
                                        // current. Indexing [0] requires the row to exist;
                                        // otherwise the exception reaches the outer handler and no
                                        // later drive is processed.
                                        if (!IsRecordLasFaultSheetLast && Data.Readresult[1] != "0" && !LastFaultInAlarm)
                                        {
                                            IsRecordLasFaultSheetLast = true;
                                            DataRow[] DataRow_LastFaultDatarow2 = MySQL.ReadDataFromSQL(SQLname, SQLLastFaultSheetName).Select("设备名称 = '" + Fault[i][j].DeviceName + " ' and 变频器名称 = '" + Fault[i][j].VectorName + "'");
                                            LastFaultData = new ArrayList();
                                            LastFaultData.Add(Fault[i][j].DeviceName);
                                            LastFaultData.Add(Fault[i][j].VectorName);
                                            // Index 2 holds only the time of day with
                                            // milliseconds. It is followed by stored columns 4 to
                                            // 6, the entry's code and rows 3 and 7, stored column
                                            // 10, the extra value or "0", and two "0" fillers: 13
                                            // values in all.
                                            DateTime rowTime = DateTime.Now.ToLocalTime();
                                            LastFaultData.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                            LastFaultData.Add(DataRow_LastFaultDatarow2[0].ItemArray[4].ToString());
                                            LastFaultData.Add(DataRow_LastFaultDatarow2[0].ItemArray[5].ToString());
                                            LastFaultData.Add(DataRow_LastFaultDatarow2[0].ItemArray[6].ToString());
                                            LastFaultData.Add(Data.Readresult[1]);
                                            LastFaultData.Add(Data.Readresult[3]);
                                            LastFaultData.Add(Data.Readresult[7]);
                                            LastFaultData.Add(DataRow_LastFaultDatarow2[0].ItemArray[10].ToString());
                                            // Logs row 3 and row 7 of the entry and stored column
                                            // 4, joined by underscores.
                                            logger.WriteLog(Data.Readresult[3] + "_" + Data.Readresult[7] + "_" + DataRow_LastFaultDatarow2[0].ItemArray[4].ToString());
                                            if (LastFaultExtraValue != "") 
                                            {
                                                LastFaultData.Add(LastFaultExtraValue);
                                            }
                                            else
                                            {
                                                LastFaultData.Add("0");
                                            }
                                            LastFaultData.Add("0");
                                            LastFaultData.Add("0");
                                            SendData_LastFaultData.SQLname = SQLname;
                                            SendData_LastFaultData.SQLTableName = SQLLastFaultSheetName;
                                            SendData_LastFaultData.DatatoMySQL = LastFaultData;
                                            SendData_LastFaultData.DeviceName = Fault[i][j].DeviceName;
                                            SendData_LastFaultData.InverterName = Fault[i][j].VectorName;
                                            SendData_LastFaultData.Update = true;
                                            EventPublish.DataToProtocols(SendData_LastFaultData);
                                            LastFaultData.Clear();
                                        }

                                        // Zero codes are passed over without stopping. The first
                                        // non-zero entry LastFault reports as known stops the
                                        // walk, so entries at lower indexes are not read.
                                        if (Data.Readresult[1] != "0")
                                        {
                                            if (LastFaultInAlarm) //如果最新的报警记录和最后一次故障记录相同则退出本次循环，因为最后一次故障记录表已经有最新的记录，所以不需要再进行本次循环的报警记录发送
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                // The alarm row follows the fault-row layout with an
                                                // A prefix. The third FaultTime string goes through
                                                // decimal.Parse and is written with two decimals, so
                                                // 3.5 becomes 3.50; a non-numeric value throws to
                                                // the outer handler.
                                                AlarmInfoData.Add(Fault[i][j].DeviceName);
                                                AlarmInfoData.Add(Fault[i][j].VectorName);
                                                AlarmInfoData.Add(string.Format("{0:yyyy'/'MM'/'dd}", DateTime.Now.ToLocalTime()));
                                                DateTime rowTime = DateTime.Now.ToLocalTime();
                                                AlarmInfoData.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                                AlarmInfoData.Add("A" + Data.Readresult[1]);
                                                AlarmInfoData.Add(Data.Readresult[2]);
                                                string[] FaultTimeData = FaultTime(Fault[i][0].Client, Fault[i][0].VectorType, Data.Readresult[7], Data.Readresult[8], Data.Readresult[3], Data.Readresult[4]);
                                                AlarmInfoData.Add(FaultTimeData[0]);
                                                AlarmInfoData.Add(FaultTimeData[1]);
                                                AlarmInfoData.Add(Data.Readresult[5]);
                                                AlarmInfoData.Add(Data.Readresult[6]);
                                                AlarmInfoData.Add(decimal.Parse(FaultTimeData[2]).ToString("0.00"));
                                                AlarmInfoData.Add("-");
                                                SendData_FaultInfoData.SQLname = SQLname;
                                                SendData_FaultInfoData.SQLTableName = SQLFaultSheetName;
                                                SendData_FaultInfoData.DatatoMySQL = AlarmInfoData;
                                                SendData_FaultInfoData.Update = false;
                                                EventPublish.DataToProtocols(SendData_FaultInfoData);
                                                AlarmInfoData.Clear();
                                            }
                                        }
                                    }
                                    // Runs only when LastFault returned false for the last entry
                                    // checked, which is index 0 whenever the walk above did not
                                    // break.
                                    if (!JudgeAlarmChange)//如果最新的报警记录和最后一次故障记录不相同则继续下面的循环
                                    {
                                        bool outer1 = false;
                                        // Reads indexes 8 to 63 one entry at a time; i3 = 2 and i4
                                        // = 5 read index 21. The first entry that is known or has
                                        // code "0" sets outer1 and ends both loops.
                                        for (int i3 = 1; i3 < 8; i3++) //从第二条报警读取到最后一条报警记录
                                        {
                                            for (int i4 = 0; i4 < 8; i4++) //每条报警记录读取8条参数
                                            {
                                                ParameterStruct[] AlarmNo_N_2 = new ParameterStruct[alarmParameterNo.Length / 2];
                                                for (int i5 = 0; i5 < alarmParameterNo.Length / 2; i5++)//读取在线变频器的报警记录126到183
                                                {
                                                    AlarmNo_N_2[i5].InverterNo = Fault[i][j].parameters[0].InverterNo;
                                                    AlarmNo_N_2[i5].ParameterNo = alarmParameterNo[i5, 0];
                                                    if (AlarmNo_N_2[i5].ParameterNo == "2111")
                                                    {
                                                        AlarmNo_N_2[i5].ParameterIndex = 0;
                                                    }
                                                    else
                                                    {
                                                        AlarmNo_N_2[i5].ParameterIndex = i3 * 8 + i4;
                                                    }
                                                    AlarmNo_N_2[i5].ParameterDataType = alarmParameterNo[i5, 1];
                                                }

                                                ReadWriteResult Data = ReadInverterParameterwithIndexbyS7(Fault[i][0].Client, AlarmNo_N_2);
                                                LastFaultInAlarm = LastFault(Data.Readresult[1], LastFaultRelayOnTimeDevice[i][j], Data.Readresult[7], Data.Readresult[3], LastFaultRelayOnTimeInverter[i][j], LastFaultRelayOnTimeSensor[i][j]);//LastFaultInAlarm的值通过与最新报警的状态进行判断是否相同，
                                                JudgeAlarmChange = LastFaultInAlarm;

                                                // A new non-zero entry is published first. Only
                                                // after that can it trigger the last-fault update,
                                                // because the else branch leaves before the update
                                                // check.
                                                if (!LastFaultInAlarm && Data.Readresult[1] != "0")
                                                {
                                                    AlarmInfoData.Add(Fault[i][j].DeviceName);
                                                    AlarmInfoData.Add(Fault[i][j].VectorName);
                                                    AlarmInfoData.Add(string.Format("{0:yyyy'/'MM'/'dd}", DateTime.Now.ToLocalTime()));
                                                    DateTime rowTime = DateTime.Now.ToLocalTime();
                                                    AlarmInfoData.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                                    AlarmInfoData.Add("A" + Data.Readresult[1]);
                                                    AlarmInfoData.Add(Data.Readresult[2]);
                                                    string[] FaultTimeData = FaultTime(Fault[i][0].Client, Fault[i][0].VectorType, Data.Readresult[7], Data.Readresult[8], Data.Readresult[3], Data.Readresult[4]);
                                                    AlarmInfoData.Add(FaultTimeData[0]);
                                                    AlarmInfoData.Add(FaultTimeData[1]);
                                                    AlarmInfoData.Add(Data.Readresult[5]);
                                                    AlarmInfoData.Add(Data.Readresult[6]);
                                                    AlarmInfoData.Add(decimal.Parse(FaultTimeData[2]).ToString("0.00"));
                                                    AlarmInfoData.Add("-");
                                                    SendData_FaultInfoData.SQLname = SQLname;
                                                    SendData_FaultInfoData.SQLTableName = SQLFaultSheetName;
                                                    SendData_FaultInfoData.DatatoMySQL = AlarmInfoData;
                                                    SendData_FaultInfoData.Update = false;
                                                    EventPublish.DataToProtocols(SendData_FaultInfoData);  //发送推送记录
                                                    AlarmInfoData.Clear();
                                                }
                                                else
                                                {
                                                    outer1 = true;
                                                    break;
                                                }
                                                // Only new non-zero entries get this far, so this
                                                // check reduces to whether the drive's update was
                                                // already sent during the index 7 to 0 walk.
                                                if (!IsRecordLasFaultSheetLast && Data.Readresult[1] != "0")//如果是最新的的数据，且一直没有记录过，就发送一次更新LastFaultSheetLast表
                                                {
                                                    IsRecordLasFaultSheetLast = true;
                                                    // The row is read fresh, as in the first walk, and
                                                    // [0] again requires it to exist.
                                                    DataRow[] DataRow_LastFaultDatarow2 = MySQL.ReadDataFromSQL(SQLname, SQLLastFaultSheetName).Select("设备名称 = '" + Fault[i][j].DeviceName + " ' and 变频器名称 = '" + Fault[i][j].VectorName + "'");
                                                    LastFaultData = new ArrayList();
                                                    LastFaultData.Add(Fault[i][j].DeviceName);
                                                    LastFaultData.Add(Fault[i][j].VectorName);
                                                    DateTime rowTime = DateTime.Now.ToLocalTime();
                                                    LastFaultData.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                                                    LastFaultData.Add(DataRow_LastFaultDatarow2[0].ItemArray[4].ToString());
                                                    LastFaultData.Add(DataRow_LastFaultDatarow2[0].ItemArray[5].ToString());
                                                    LastFaultData.Add(DataRow_LastFaultDatarow2[0].ItemArray[6].ToString());
                                                    LastFaultData.Add(Data.Readresult[1]);
                                                    LastFaultData.Add(Data.Readresult[3]);
                                                    LastFaultData.Add(Data.Readresult[7]);
                                                    LastFaultData.Add(DataRow_LastFaultDatarow2[0].ItemArray[10].ToString());
                                                    logger.WriteLog(Data.Readresult[3] + "_" + Data.Readresult[7] + "_" + DataRow_LastFaultDatarow2[0].ItemArray[4].ToString());
                                                    if (LastFaultExtraValue != "") 
                                                    {
                                                        LastFaultData.Add(LastFaultExtraValue);
                                                    }
                                                    else
                                                    {
                                                        LastFaultData.Add("0");
                                                    }
                                                    LastFaultData.Add("0");
                                                    LastFaultData.Add("0");
                                                    SendData_LastFaultData.SQLname = SQLname;
                                                    SendData_LastFaultData.SQLTableName = SQLLastFaultSheetName;
                                                    SendData_LastFaultData.DatatoMySQL = LastFaultData;
                                                    SendData_LastFaultData.DeviceName = Fault[i][j].DeviceName;
                                                    SendData_LastFaultData.InverterName = Fault[i][j].VectorName;
                                                    SendData_LastFaultData.Update = true;
                                                    EventPublish.DataToProtocols(SendData_LastFaultData);
                                                    LastFaultData.Clear();
                                                }
                                            }
                                            if (outer1)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Any exception, including an empty group, a missing stored row or a
                    // non-numeric FaultTime value, is logged in full with the marker text
                    // appended, and the drives not yet handled are skipped for this call.
                    logger.WriteLog(ex.ToString() + "故障报警记录");
                }
            }
        }
    }
}
