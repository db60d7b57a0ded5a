/*
 * Configures a drive's second trace recorder over S7, reads its recorded points back, and turns
 * drive status, fault and alarm codes into Chinese and English event text. Trace2Active stops
 * recording through parameter 4700 and writes fault triggers and trace settings from the shared
 * static tables. It then sets a speed threshold and switches recording back on.
 * RecordCurrentTraceData reads the 1024 points and batch-inserts them as comma-joined rows.
 * Eventr2, EventFault and EventAlarm build text arrays from a switch and from database tables
 * named by the shared SQL strings, and AuxEvent polls status, fault and alarm parameters for each
 * device and passes them to EventToSQL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using static InverterEdgeV32netcore.InverterEdgeV32.Program;
namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            //public static MethodLibrary.Logger logger;//日志对象
            //public static string SQLname;
            //public static bool V41 = false;
            //public static string SQLCurrentRecord;
            //public static string SQLeventidinfo;
            //public static string SQLFaultsolution;
            //public static string SQLFaultsolutionen;
            ///// <summary>
            ///// Trace2参数值
            ///// </summary>
            //public static string[] inverterTrace2SettingParameterValue;
            ///// <summary>
            ///// Trace2参数下标
            ///// </summary>
            //public static string[,] inverterTrace2SettingParameterNo;
            ///// <summary>
            ///// Trace2信号源参数下标
            ///// </summary>
            //public static string[,] inverterTrace1SettingSignalParameterNo;
            ///// <summary>
            ///// Trace2故障触发MM参数下标
            ///// </summary>
            //public static string[,] inverterTrace2FaultTriggerMMParameterNo;
            ///// <summary>
            ///// Trace2信号记录参数下标
            ///// </summary>
            //public static string[] inverterTrace2RecordParameterNo;
            /// <summary>
            /// Trace2开始配置(可不停机配置)
            /// </summary>
            /// <param name="TraceS7client">变频器设备通道</param>
            /// <param name="inverterNO">变频器机组号</param>
            /// <param name="inverterType">变量器MM机型</param>
            /// <param name="speed">单MM机架速度</param>
            public static void Trace2Active(MethodLibrary.S7Struct TraceS7client, int inverterNO, string inverterType, string speed)
            {
                // Scale factor for the actual speed, used only when the caller passes no speed.
                float k = 0.01F;
                // Only these three rack types are configured; for any other inverterType the
                // method returns without touching the drive.
                if (inverterType == "S120MM" || inverterType == "G130MM" || inverterType == "G150MM")//配置话MM机架
                {
                    //关闭激活切换
                    MethodLibrary.ParameterStruct[] WriteParametertrace = new MethodLibrary.ParameterStruct[1];
                    // Every write in this method goes to control module 1, while the speed read
                    // further down addresses inverterNO instead.
                    WriteParametertrace[0].InverterNo = 1;//控制模块号
                    WriteParametertrace[0].ParameterNo = "4700";//trace2设置参数记录停止
                    WriteParametertrace[0].ParameterDataType = "i16";//int16
                    // Writing 0 to index 1 of parameter 4700 halts recording before the triggers
                    // and settings are written; the same one-element array is reused at the end
                    // with "1" to restart it.
                    WriteParametertrace[0].ParameterIndex = 1;
                    WriteParametertrace[0].ParameterValue = "0";
                    MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, WriteParametertrace);

                    //配置故障触发器
                    MethodLibrary.ParameterStruct[] WriteParametertrace1 = new MethodLibrary.ParameterStruct[inverterTrace2FaultTriggerMMParameterNo.Length / 2];
                    // One trigger per row of the two-column table: Length / 2 is its row count, so
                    // a [3,2] table has Length 6 and gives 3 writes. Parameter number and data
                    // type come from row i of inverterTrace1SettingSignalParameterNo, which
                    // therefore needs at least as many rows.
                    for (int i = 0; i < (inverterTrace2FaultTriggerMMParameterNo.Length / 2); i++)
                    {
                        WriteParametertrace1[i].InverterNo = 1;
                        WriteParametertrace1[i].ParameterNo = inverterTrace1SettingSignalParameterNo[i, 0];
                        WriteParametertrace1[i].ParameterDataType = inverterTrace1SettingSignalParameterNo[i, 1];
                        WriteParametertrace1[i].ParameterIndex = 1;
                        string MagBinary = Convert.ToString(Convert.ToInt32(inverterTrace2FaultTriggerMMParameterNo[i, 0]), 2);//调制框
                        string UnitBinary = Convert.ToString(inverterNO, 2).PadLeft(6, '0');//机组号
                        string DOBinary = Convert.ToString(Convert.ToInt32(inverterTrace2FaultTriggerMMParameterNo[i, 1]), 2).PadLeft(10, '0');//数字输出
                        // Three binary fields are concatenated: the unpadded frame value, the unit
                        // number padded to 6 digits and the output padded to 10, i.e. frame<<16 |
                        // unit<<10 | output while unit < 64 and output < 1024. Example: frame 1,
                        // inverterNO 3, output 5 give "1"+"000011"+"0000000101" = 65536 + 3072 + 5
                        // = 68613. PadLeft never truncates, so a unit of 64 or more lengthens the
                        // string and pushes the frame bits higher.
                        WriteParametertrace1[i].ParameterValue = Convert.ToInt32(MagBinary + UnitBinary + DOBinary, 2).ToString();
                    }
                    // All triggers go out in one call, before any trace settings are written.
                    MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, WriteParametertrace1);

                    //配置Trace2
                    MethodLibrary.ParameterStruct[] WriteParametertrace2 = new MethodLibrary.ParameterStruct[inverterTrace2SettingParameterNo.Length / 3];
                    // Rows of the three-column settings table supply parameter number, data type
                    // and index; values come from inverterTrace2SettingParameterValue in the same
                    // row order, so it needs at least as many entries. Entry 1 and the last entry
                    // are overwritten below before this array is written.
                    for (int i = 0; i < (inverterTrace2SettingParameterNo.Length / 3); i++)
                    {
                        WriteParametertrace2[i].InverterNo = 1;
                        WriteParametertrace2[i].ParameterNo = inverterTrace2SettingParameterNo[i, 0];
                        WriteParametertrace2[i].ParameterDataType = inverterTrace2SettingParameterNo[i, 1];
                        WriteParametertrace2[i].ParameterIndex = Convert.ToInt32(inverterTrace2SettingParameterNo[i, 2]);
                        WriteParametertrace2[i].ParameterValue = inverterTrace2SettingParameterValue[i];
                    }
                    //写MM机架速度[1]
                    MethodLibrary.ParameterStruct[] ReadParameterTrace1 = new MethodLibrary.ParameterStruct[1];
                    MethodLibrary.ReadWriteResult result1Trace = new MethodLibrary.ReadWriteResult();
                    // The speed is read from unit inverterNO, parameter 311 at index 0, as a
                    // float.
                    ReadParameterTrace1[0].InverterNo = inverterNO;
                    ReadParameterTrace1[0].ParameterNo = "311";//实际电机速度
                    ReadParameterTrace1[0].ParameterDataType = "float";
                    ReadParameterTrace1[0].ParameterIndex = 0;
                    string TraceSpeed = "";
                    // The read happens even when a speed is supplied; its result is then ignored,
                    // and a failed read does not stop the configuration.
                    result1Trace = MethodLibrary.ReadInverterParameterwithIndexbyS7(TraceS7client, ReadParameterTrace1);
                    if (speed == null)
                    {
                        // With no speed given, the threshold is 1% of the actual motor speed read
                        // from parameter 311. A reading of 1500 gives "15". If the read fails,
                        // recording is switched back on and nothing else is written.
                        if (!result1Trace.success)
                        {
                            WriteParametertrace[0].ParameterValue = "1";
                            MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, WriteParametertrace);
                            return;
                        }
                        // float.Parse and ToString both follow the current culture's number
                        // format.
                        TraceSpeed = (float.Parse(result1Trace.Readresult[0]) * k).ToString();//默认1.0%速度点
                    }
                    else
                    {
                        // A caller-supplied speed string is written unchanged, without parsing or
                        // scaling.
                        TraceSpeed = speed;//便利电机速度点
                    }
                    // The threshold always goes into the second settings entry, so the settings
                    // table needs at least two rows.
                    WriteParametertrace2[1].ParameterValue = TraceSpeed;
                    //写MM机架速度[1]【结束】
                    string MagBinaryend = Convert.ToString(Convert.ToInt32("63"), 2);//调制框
                    string UnitBinaryend = Convert.ToString(inverterNO, 2).PadLeft(6, '0');//机组号
                    string DOBinaryend = Convert.ToString(0, 2).PadLeft(10, '0');//数字输出
                    // The last settings entry gets the same packing with a fixed frame 63 and
                    // output 0; for inverterNO 3 that is 63 * 65536 + 3 * 1024 = 4131840.
                    WriteParametertrace2[inverterTrace2SettingParameterNo.Length / 3 - 1].ParameterValue = Convert.ToInt32(MagBinaryend + UnitBinaryend + DOBinaryend, 2).ToString();
                    // All settings are written in one call, after the triggers and before
                    // recording restarts.
                    MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, WriteParametertrace2);

                    //激活切换
                    WriteParametertrace[0].ParameterValue = "1";
                    // Recording is switched back on only after both the trigger and settings
                    // writes; their results are not examined, so the restart happens whatever they
                    // returned.
                    MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, WriteParametertrace);
                }
            }
            /// <summary>
            /// 记录Trace时变数据
            /// </summary>
            /// <param name="InverterS7client"></param>
            public static void RecordCurrentTraceData(MethodLibrary.S7Struct InverterS7client, string DeviceName, string InverterName, string InverterType)
            {

                // Times the whole 1024-point readout; the elapsed milliseconds end up in a local
                // string.
                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Start();
                // RecordCurrentTrace gathers the fields of one row and is cleared after each
                // point; RecordCurrentTracelist holds the joined rows until the batch insert.
                ArrayList RecordCurrentTrace = new ArrayList();
                List<string> RecordCurrentTracelist = new List<string> { };
                // One row per recorded point: i from 0 to 1023 is used as the parameter index,
                // selecting the sample within each record parameter.
                for (int i = 0; i < 1024; i++)
                {
                    RecordCurrentTrace.Add(DeviceName);//设备名称
                    RecordCurrentTrace.Add(InverterName);//变频器名称
                    // Date and time come from separate DateTime.Now calls, so a row taken across
                    // midnight can pair one day's date with the next day's time; ToLocalTime
                    // leaves DateTime.Now unchanged.
                    RecordCurrentTrace.Add(DateTime.Now.ToLocalTime().ToString("yyyy'/'MM'/'dd"));//记录日期
                    DateTime rowTime = DateTime.Now.ToLocalTime();
                    // Milliseconds are not padded, so 7 ms appears as "7ms" and 120 ms as "120ms".
                    RecordCurrentTrace.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond + "ms");//记录时间

                    // The request always has eight slots, but only the first
                    // inverterTrace2RecordParameterNo.Length are filled; more than eight record
                    // parameters would throw IndexOutOfRangeException in the loop below.
                    MethodLibrary.ParameterStruct[] ReadParameterTrace1 = new MethodLibrary.ParameterStruct[8];
                    MethodLibrary.ReadWriteResult result1Trace = new MethodLibrary.ReadWriteResult();
                    for (int j = 0; j < inverterTrace2RecordParameterNo.Length; j++)
                    {
                        // Each record parameter is read as a float from control module 1 at sample
                        // index i.
                        ReadParameterTrace1[j].InverterNo = 1;
                        ReadParameterTrace1[j].ParameterNo = inverterTrace2RecordParameterNo[j];
                        ReadParameterTrace1[j].ParameterDataType = "float";
                        ReadParameterTrace1[j].ParameterIndex = i;
                    }
                    result1Trace = MethodLibrary.ReadInverterParameterwithIndexbyS7(InverterS7client, ReadParameterTrace1);
                    // The unused slots of the eight always read as empty, so a failed read shows
                    // in the first value.
                    if (result1Trace.Readresult[0] == null)
                    {
                        // On a failed read the library log is written and the method returns; rows
                        // gathered before it are dropped unwritten, because the batch insert
                        // happens only at 1024 rows.
                        logger.WriteLog("读取Trace数据有误" + result1Trace.log);
                        return;
                    }
                    // Only the first four values enter the row, so record parameters past the
                    // fourth are read but not stored.
                    for (int o = 0; o < 4; o++)
                    {
                        RecordCurrentTrace.Add(result1Trace.Readresult[o]);
                    }
                    // Fields are joined with commas, so a device or inverter name containing a
                    // comma adds columns to the row; the cast requires every field to be a string.
                    RecordCurrentTracelist.Add(string.Join(",", (string[])RecordCurrentTrace.ToArray(typeof(string))));
                    // With one row per iteration over 1024 iterations, the count reaches 1024 only
                    // after the last point, so the whole trace goes to SQLCurrentRecord on SQLname
                    // in one batch.
                    if (RecordCurrentTracelist.Count >= 1024)
                    {
                        MySQL.BatchSQL(SQLname, SQLCurrentRecord, RecordCurrentTracelist);
                        RecordCurrentTracelist.Clear();
                    }
                    RecordCurrentTrace.Clear();
                }
                stopwatch.Stop();
                string timerun = stopwatch.ElapsedMilliseconds.ToString();

            }
            /// <summary>
            /// 获取1234版本的事件信息（包含Unicode编码）
            /// </summary>
            /// <param name="version">是否切换到4.1</param>
            /// <param name="DeviceType">变频器类型</param>
            /// <param name="drivestatus">变频器状态字</param>
            /// <returns>返回1234版本事件信息</returns>
            public static string[] Eventr2(bool version, string DeviceType, string drivestatus)
            {
                // The event table is read only when version is true; otherwise the empty table is
                // left and only the switch texts are returned.
                DataTable dataTable = new DataTable();
                if (version == true)
                {
                    dataTable = MySQL.ReadDataFromSQL(SQLname, SQLeventidinfo);
                }
                // Nine slots: 0 and 1 hold Chinese and English text, 2 the event code, 3 to 7
                // database columns and 8 the raw status. Without a table match only slots 0 and 1
                // are filled and the rest stay null.
                string[] info = new string[9];
                string eventcode = "0";
                // drivestatus is matched as an exact string, so "010" or " 10" falls to the
                // default case.
                switch (drivestatus)
                {
                    case "0":
                        eventcode = "E0200";
                        info[0] = "运行";
                        info[1] = "Running";
                        break;
                    case "10":
                        // Statuses 10, 31 and 35 give a different code for S120CU, G130CU, G150CU
                        // and SL150CU than for other types; 31, 44 and 60 also split off BLM, SLM,
                        // ALM and BLM_MV.
                        if (DeviceType == "S120CU" || DeviceType == "G130CU" || DeviceType == "G150CU" || DeviceType == "SL150CU")
                        {
                            eventcode = "E0201";
                            info[0] = "运行就绪";
                            info[1] = "Ready";
                        }
                        else
                        {
                            eventcode = "E0202";
                            info[0] = "运行-将“使能设定值”设置为“1” (p1142-p1152)";
                            info[1] = "Operation - set (enable  setpoint) = 1 (p1142-p1152)";
                        }
                        break;
                    case "11":
                        eventcode = "E0203";
                        info[0] = "运行-将“使能速度控制”设置为“1” (p0856)";
                        info[1] = "Operation - set (enable speed controller) = 1 (p0856)";
                        break;
                    case "12":
                        eventcode = "E0204";
                        info[0] = "运行-冻结斜波发生器-将“斜波发生器启动”设为“1” (p1141)";
                        info[1] = "Operation RFG frozen set (RFG start) = 1 (p1141)";
                        break;
                    case "13":
                        eventcode = "E0205";
                        info[0] = "运行-将“使能斜波发生器”设置为“1” (p1140)";
                        info[1] = "Operation - set (enable RFG) = 1 (p1140)";
                        break;
                    case "14":
                        eventcode = "E0206";
                        info[0] = "运行-MotID-励磁或制动开启-SS2-STOP-C";
                        info[1] = "Oper. - MotID excit running and/or  brake opens SS2 STOP C";
                        break;
                    case "15":
                        eventcode = "E0207";
                        info[0] = "运行-打开制动(p1215)";
                        info[1] = "Operation - open brake (p1215)";
                        break;
                    case "16":
                        eventcode = "E0208";
                        info[0] = "运行-通过信号将(ON/OFF1)=1 取消(OFF1)制动";
                        info[1] = "Operation - withdraw braking with OFF1 using (ON/OFF1) = 1";
                        break;
                    case "17":
                        eventcode = "E0209";
                        info[0] = "运行-只能通过OFF2中断OFF3制动";
                        info[1] = "Operation - braking with OFF3 can only be interrupted with OFF2";
                        break;
                    case "18":
                        eventcode = "E0210";
                        info[0] = "运行-在故障时制动-消除故障原因-应答故障";
                        info[1] = "Operation - brake on fault -remove fault- acknowledge";
                        break;
                    case "19":
                        eventcode = "E0211";
                        info[0] = "运行-电枢短路/直流制动生效(p1230,p1231)";
                        info[1] = "Operation - armature short-circ./DC brake act. (p1230, p1231)";
                        break;
                    case "20":
                        eventcode = "E0212";
                        info[0] = "等待启动";
                        info[1] = "Wait for run-up";
                        break;
                    case "21":
                        eventcode = "E0213";
                        info[0] = "运行就绪- 设置“使能运行” = “1” (p0852)";
                        info[1] = "Ready for operation - set (Enable operation) = 1 (p0852)";
                        break;
                    case "22":
                        eventcode = "E0214";
                        info[0] = "运行就绪- 正在去磁(p0347)";
                        info[1] = "Ready for operation - de-magnetizing running (p0347)";
                        break;
                    case "23":
                        eventcode = "E0215";
                        info[0] = "运行就绪- 设置“供电运行” = “1” (p0864)";
                        info[1] = "Ready for operation - set (Infeed operation)=1 (p0864)";
                        break;
                    case "25":
                        eventcode = "E0216";
                        info[0] = "等待 Drive-CliQ 组件自动进行固件升级";
                        info[1] = "Wait for automatic FW update of DRIVE-CLiQ components";
                        break;
                    case "31":
                        // Three-way split: the CU names first, then BLM, SLM, ALM and BLM_MV, then
                        // every other DeviceType gets E0219.
                        if (DeviceType == "S120CU" || DeviceType == "G130CU" || DeviceType == "G150CU" || DeviceType == "SL150CU")
                        {
                            eventcode = "E0217";
                            info[0] = "结束调试";
                            info[1] = "Commissioning tool download active";
                        }
                        else if (DeviceType == "BLM" || DeviceType == "SLM" || DeviceType == "ALM" || DeviceType == "BLM_MV")
                        {
                            eventcode = "E0218";
                            info[0] = "接通就绪-预充电正在进行(p0857)";
                            info[1] = "Ready for switching on - precharging running (p0857)";
                        }
                        else
                        {
                            eventcode = "E0219";
                            info[0] = "接通就绪-设置(ON/OFF1) = “0/1” (p0840)";
                            info[1] = "Ready for switching on - set (ON/OFF1) =0/1 (p0840)";
                        }
                        break;
                    case "32":
                        eventcode = "E0220";
                        info[0] = " 接通就绪-设置(ON/OFF1) = “0/1” (p0840)";
                        info[1] = "Ready for switching on - set (ON/OFF1）=0/1 (p0840)";
                        break;
                    case "33":
                        eventcode = "E0221";
                        info[0] = " 移除-复位拓扑结构的错误";
                        info[1] = "Remove/acknowledge topology error";
                        break;
                    case "35":
                        if (DeviceType == "S120CU" || DeviceType == "G130CU" || DeviceType == "G150CU" || DeviceType == "SL150CU")
                        {
                            eventcode = "E0222";
                            info[0] = "执行初步调试";
                            info[1] = "Carry out first commissioning";
                        }
                        else
                        {
                            eventcode = "E0223";
                            info[0] = "接通禁止-执行初步调试(p0010)";
                            info[1] = "Switching on inhibited - carry out first commissioning (p0010)";
                        }
                        break;
                    case "41":
                        eventcode = "E0224";
                        info[0] = "接通禁止-设置(ON/OFF1) = “0” (p0840)";
                        info[1] = " Switching on inhibited - set （ON/OFF1 ）=0  (p0840)";
                        break;
                    case "42":
                        eventcode = "E0225";
                        info[0] = "接通禁止-设置(ON/OFF2) = “0” (p0844-p0845)";
                        info[1] = "Switching on inhibited - set (ON/OFF2)=1  (p0844-p0845)";
                        break;
                    case "43":
                        eventcode = "E0226";
                        info[0] = "接通禁止-设置(ON/OFF3) = “0” (p0848-p0849)";
                        info[1] = "Switching on inhibited - set (OC/OFF3)=1 (p0848-p0849)";
                        break;
                    case "44":
                        if (DeviceType == "BLM" || DeviceType == "SLM" || DeviceType == "ALM" || DeviceType == "BLM_MV")
                        {
                            eventcode = "E0227";
                            info[0] = "接通禁止-给端子EP提供24V电压(硬件)";
                            info[1] = "Switching on inhibited - connect 24 V to terminal EP (hardware)";
                        }
                        else
                        {
                            eventcode = "E0228";
                            info[0] = "接通禁止-给STO端子提供24V电压(硬件)";
                            info[1] = "Switching on inhibited - supply STO terminal w/ 24 V (hardware)";
                        }
                        break;
                    case "45":
                        eventcode = "E0229";
                        info[0] = "接通禁止-消除故障原因-应答故障";
                        info[1] = "Switching on inhibited - remove fault cause-acknowledge fault";
                        break;
                    case "46":
                        eventcode = "E0230";
                        info[0] = "接通禁止-结束调试模式(p0009-p0010)";
                        info[1] = "Switching on inhibited - exit commissioning mode (p0009-p0010)";
                        break;
                    case "60":
                        if (DeviceType == "BLM" || DeviceType == "SLM" || DeviceType == "ALM" || DeviceType == "BLM_MV")
                        {
                            eventcode = "E0231";
                            info[0] = "整流单元禁用/不可运行";
                            info[1] = "Infeed deactivated/not operational";
                        }
                        else
                        {
                            eventcode = "E0232";
                            info[0] = "驱动对象禁用 / 不可运行";
                            info[1] = "Drive object deactivated/not operational";
                        }
                        break;
                    case "70":
                        eventcode = "E0233";
                        info[0] = "初始化";
                        info[1] = "Initialization";
                        break;
                    case "71":
                        eventcode = "E0234";
                        info[0] = "准备就绪";
                        info[1] = "Ready";
                        break;
                    case "80":
                        eventcode = "E0235";
                        info[0] = "正在复位";
                        info[1] = "Reset active";
                        break;
                    case "99":
                        eventcode = "E0236";
                        info[0] = "软件内部错误";
                        info[1] = "Internal software error";
                        break;
                    case "101":
                        eventcode = "E0237";
                        info[0] = "设定拓扑结构";
                        info[1] = "Specify topology";
                        break;
                    case "111":
                        eventcode = "E0238";
                        info[0] = "插入传动对象";
                        info[1] = "Insert drive object";
                        break;
                    case "112":
                        eventcode = "E0239";
                        info[0] = "删除传动对象";
                        info[1] = "Delete drive object";
                        break;
                    case "113":
                        eventcode = "E0240";
                        info[0] = "修改传动对象号";
                        info[1] = "Change drive object number";
                        break;
                    case "114":
                        eventcode = "E0241";
                        info[0] = "修改组件号";
                        info[1] = "Change component number";
                        break;
                    case "115":
                        eventcode = "E0242";
                        info[0] = "执行参数下载";
                        info[1] = "Run parameter download";
                        break;
                    case "117":
                        eventcode = "E0243";
                        info[0] = "删除组件";
                        info[1] = "Delete component";
                        break;
                    case "200":
                        eventcode = "E0244";
                        info[0] = "等待启动/子系统启动";
                        info[1] = "Wait for booting/partial booting";
                        break;
                    case "250":
                        eventcode = "E0245";
                        info[0] = "设备报告拓扑结构错误";
                        info[1] = " Device signals a topology error";
                        break;
                    // Any status not listed, including null, ends here with E0246.
                    default:
                        eventcode = "E0246";
                        info[0] = "无法识别装置状态请查看r2";
                        info[1] = "Unable to identify device status- please check r2";
                        break;


                }
                // Each table row whose column 1 equals the event code overwrites slots 0 to 8.
                // There is no break, so with duplicate codes the last matching row wins; with no
                // match the switch texts stay and slots 2 to 8 remain null.
                if (version == true)
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        if (eventcode == dataTable.Rows[i][1].ToString())
                        {
                            // Columns 7 and 8 replace the switch texts and columns 3, 5, 6, 9 and
                            // 10 fill slots 3 to 7, so the table needs at least eleven columns or
                            // the indexer throws.
                            info[0] = dataTable.Rows[i][7].ToString();
                            info[1] = dataTable.Rows[i][8].ToString();
                            info[2] = eventcode;
                            info[3] = dataTable.Rows[i][3].ToString();
                            info[4] = dataTable.Rows[i][5].ToString();
                            info[5] = dataTable.Rows[i][6].ToString();
                            info[6] = dataTable.Rows[i][9].ToString();
                            info[7] = dataTable.Rows[i][10].ToString();
                            info[8] = drivestatus.ToString();
                        }
                    }
                }
                return info;
            }

            /// <summary>
            /// 输出故障代码对应文本1234
            /// </summary>
            /// <param name="faultcode">故障代码</param>
            /// <returns>返回故障文本</returns>
            public static string[] EventFault(string faultcode)
            {
                // Eight slots: 0 and 6 from the first table, 1 and 7 from the second, 2 the
                // prefixed code, 3 the fixed "0", and 4 and 5 fixed labels.
                string[] info = new string[8];
                string faultcode1 = ("F" + faultcode);
                // Both tables are loaded from the database on every call.
                DataTable Faultsolution = MySQL.ReadDataFromSQL(SQLname,SQLFaultsolution);

                DataTable Faultsolutionzh = MySQL.ReadDataFromSQL(SQLname, SQLFaultsolutionen);
                info[2] = faultcode1;
                info[3] = "0";
                info[4] = "装置故障";
                info[5] = "Device Fault";
                for (int i = 0; i < Faultsolution.Rows.Count; i++)
                {

                    // Non-digits are stripped from column 1 before comparing, so a stored "F07801"
                    // matches faultcode "07801" but not "7801"; the caller's code must carry the
                    // same leading zeros. The first matching row wins because of the break.
                    if (faultcode == System.Text.RegularExpressions.Regex.Replace(Faultsolution.Rows[i][1].ToString(), @"\D", ""))
                    {
                        info[0] = Faultsolution.Rows[i][2].ToString();
                        info[6] = Faultsolution.Rows[i][4].ToString();
                        break;
                    }

                }
                // The second table is matched the same way and independently, so a code found in
                // only one table leaves the other table's two slots null.
                for (int i = 0; i < Faultsolutionzh.Rows.Count; i++)
                {
                    if (faultcode == System.Text.RegularExpressions.Regex.Replace(Faultsolutionzh.Rows[i][1].ToString(), @"\D", ""))
                    {
                        info[1] = Faultsolutionzh.Rows[i][2].ToString();
                        info[7] = Faultsolutionzh.Rows[i][4].ToString();
                        break;
                    }

                }
                return info;
            }
            /// <summary>
            /// Splits on every colon and keeps empty pieces: "a::b" gives "a", "", "b"; a string
            /// with no colon returns a one-element array, and null input throws
            /// NullReferenceException.
            /// </summary>
            public static string[] SplitByColon(string input)
            {
                return input.Split(':');
            }
            /// <summary>
            /// 输出报警代码对应文本1234
            /// </summary>
            /// <param name="Alarmcode">报警代码</param>
            /// <returns>返回报警文本</returns>
            public static string[] EventAlarm(string Alarmcode)
            {
                // Same slot layout and lookup as EventFault, except for the "A" prefix, the fixed
                // "2" in slot 3 and the alarm labels.
                string[] info = new string[8];
                string Alarmcode1 = ("A" + Alarmcode);
                DataTable Faultsolution = MySQL.ReadDataFromSQL(SQLname, SQLFaultsolution);

                DataTable Faultsolutionzh = MySQL.ReadDataFromSQL(SQLname, SQLFaultsolutionen);
                info[2] = Alarmcode1;
                info[3] = "2";
                info[4] = "装置报警";
                info[5] = "Device Alarm";
                for (int i = 0; i < Faultsolution.Rows.Count; i++)
                {

                    // Matching strips non-digits from column 1, so a stored "A07910" matches
                    // "07910"; the first matching row in each table wins.
                    if (Alarmcode == System.Text.RegularExpressions.Regex.Replace(Faultsolution.Rows[i][1].ToString(), @"\D", ""))
                    {
                        info[0] = Faultsolution.Rows[i][2].ToString();
                        info[6] = Faultsolution.Rows[i][4].ToString();
                        break;
                    }

                }
                // Filled independently of the first table, so slots 1 and 7 can stay null while 0
                // and 6 are set.
                for (int i = 0; i < Faultsolutionzh.Rows.Count; i++)
                {
                    if (Alarmcode == System.Text.RegularExpressions.Regex.Replace(Faultsolutionzh.Rows[i][1].ToString(), @"\D", ""))
                    {
                        info[1] = Faultsolutionzh.Rows[i][2].ToString();
                        info[7] = Faultsolutionzh.Rows[i][4].ToString();
                        break;
                    }

                }
                return info;
            }
            /// <summary>
            /// 读取事件信
            /// </summary>
            /// <param name="EventToSQLAux">变频器参数数据</param>
            public static void AuxEvent(ThreadParameterStruct[][] EventToSQLAux)
            {

                ArrayList AuxTEvent = new ArrayList();
                string SQLCurrentRecordAux;

                try
                {

                    // Walks each group and each device in it; a failed read only logs and moves
                    // on, but any exception skips every remaining device for this call.
                    for (int i = 0; i < EventToSQLAux.Count(); i++)
                    {
                        for (int j = 0; j < EventToSQLAux[i].Count(); j++)
                        {

                            AuxTEvent.Add(EventToSQLAux[i][j].DeviceName);
                            AuxTEvent.Add(EventToSQLAux[i][j].VectorName);
                            SQLCurrentRecordAux = DateTime.Now.ToLocalTime().ToString("yyyy'/'MM'/'dd");//记录日期
                            AuxTEvent.Add(SQLCurrentRecordAux);//记录日期
                            DateTime rowTime = DateTime.Now.ToLocalTime();
                            AuxTEvent.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond + "ms");//记录时间
                            MethodLibrary.ParameterStruct[] ReadParameter = new MethodLibrary.ParameterStruct[3];
                            MethodLibrary.ReadWriteResult ReadResult = new MethodLibrary.ReadWriteResult();

                            //状态字输入信号
                            string[,] ReadDatatemp = { { "2", "i16" }, { "2131", "u16" }, { "2132", "u16" } };//参数号/参数类型
                            for (int o = 0; o < 3; o++)
                            {
                                ReadParameter[o].ParameterNo = ReadDatatemp[o, 0];
                                ReadParameter[o].ParameterIndex = 0;
                                ReadParameter[o].ParameterDataType = ReadDatatemp[o, 1];
                                // The inverter number comes from the device's first configured
                                // parameter, so parameters must hold at least one entry.
                                ReadParameter[o].InverterNo = EventToSQLAux[i][j].parameters[0].InverterNo;
                            }
                            ReadResult = MethodLibrary.ReadInverterParameterwithIndexbyS7(EventToSQLAux[i][j].Client, ReadParameter);
                            if (ReadResult.success)
                            {
                                // Readresult[1] from 2131 is passed as Faultcode and Readresult[2]
                                // from 2132 as Alarmcode; Version takes the shared V41 flag and
                                // Controlvalid the fixed "0E4".
                                EventToSQL(new DataToEnventSQL { Devicename = EventToSQLAux[i][j].DeviceName, Version = V41, Vectorname = EventToSQLAux[i][j].VectorName, Status = ReadResult.Readresult[0].ToString(), Controlvalid = "0E4", Alarmcode = ReadResult.Readresult[2].ToString(), Faultcode = ReadResult.Readresult[1].ToString(), VectorType = EventToSQLAux[i][j].VectorType });
                            }
                            else
                            {
                                // The failure is logged with the library message and the loop
                                // continues with the next device.
                                logger.WriteLog("辅助线程读取故障代码有误" + ReadResult.log);
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception text is logged with the method name appended and is not
                    // rethrown, so callers see no error.
                    logger.WriteLog(ex.ToString() + "AuxEvent");
                }
            }
        }
    }
}
