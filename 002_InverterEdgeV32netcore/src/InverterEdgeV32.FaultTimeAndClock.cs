/*
 * Reads fault and alarm records from a drive over S7, compares two fault records, turns drive
 * clock stamps into local wall-clock times and a duration, and sets the drive clock from the PC.
 * Every drive access goes through MethodLibrary.ReadInverterParameterwithIndexbyS7 or
 * WriteInverterParameterwithIndexbyS7. Each call takes an array of ParameterStruct naming the
 * parameter number, index, data type and drive number, and returns Readresult strings in the same
 * order. The time methods share one clock layout: index 0 holds milliseconds since midnight and
 * index 1 holds days. GetLastFaultValue and FaultTime log failures through the shared logger and
 * return a partly filled array instead of throwing.
 */
using System;
using System.Net.Sockets;
using System.Numerics;
using System.Runtime.CompilerServices;

using static InverterEdgeV32netcore.InverterEdgeV32.Program;

namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            //public static MethodLibrary.Logger logger;
            //public static string[,] faultParameterNo ;
            //public static string[,] alarmParameterNo ;

            /// <summary>
            /// 读取最后故障码
            /// </summary>
            public static string[] GetLastFaultValue(MethodLibrary.S7Struct client, int inverterNO)
            {
                // Eight output slots; they stay null unless the fault or alarm test below passes,
                // and also when an exception reaches the catch.
                string[] lastFaultValue = new string[8];
                try
                {
                    MethodLibrary.ReadWriteResult InverterResult;
                    // faultParameterNo and alarmParameterNo are two-column tables of parameter
                    // number and data type, so Length / 2 is the row count. Only slots 0 and 1 of
                    // FaultParameter and slot 0 of AlarmParameter are ever filled.
                    MethodLibrary.ParameterStruct[][] FaultParameter = new MethodLibrary.ParameterStruct[faultParameterNo.Length / 2][];
                    MethodLibrary.ParameterStruct[][] AlarmParameter = new MethodLibrary.ParameterStruct[alarmParameterNo.Length / 2][];
                    FaultParameter[0] = new MethodLibrary.ParameterStruct[1];
                    FaultParameter[0][0].InverterNo = inverterNO;
                    FaultParameter[0][0].ParameterIndex = 0;
                    FaultParameter[0][0].ParameterNo = faultParameterNo[0, 0];//取得上次故障码 
                    FaultParameter[0][0].ParameterDataType = faultParameterNo[0, 1];
                    // InverterResult is assigned again by the combined read further down, so only
                    // that later result reaches the output.
                    InverterResult = MethodLibrary.ReadInverterParameterwithIndexbyS7(client, FaultParameter[0]);
                    //判断读取是否上次故障码是否为0
                    MethodLibrary.ParameterStruct[] ParameterCodeStructure = new MethodLibrary.ParameterStruct[1];
                    ParameterCodeStructure[0].InverterNo = inverterNO;
                    ParameterCodeStructure[0].ParameterDataType = "u16";
                    ParameterCodeStructure[0].ParameterIndex = 0;
                    ParameterCodeStructure[0].ParameterNo = "945";
                    // Reads parameter 945, index 0, as u16 and keeps its first result string for
                    // the comparison with "0".
                    string ParameterCode2 = MethodLibrary.ReadInverterParameterwithIndexbyS7(client, ParameterCodeStructure).Readresult[0];
                    int kousuu;
                    // kousuu is 8 on both branches, so the value read from 945 does not change the
                    // index used below.
                    if (ParameterCode2 != "0")
                    {
                        kousuu = 8;
                    }
                    else 
                    {
                        kousuu =8;
                    }
                    // Combined request: element 0 repeats table row 0 at index 0, and elements 1
                    // to n-1 are the other rows at index kousuu. A three-row table gives [row0@0,
                    // row1@8, row2@8]. Element 0 is rewritten with the same values on every pass.
                    // With a one-row table the loop never runs and element 0 keeps default values.
                    FaultParameter[1] = new MethodLibrary.ParameterStruct[faultParameterNo.Length / 2];
                    for (int i = 1; i < faultParameterNo.Length / 2; i++)
                    {
                        FaultParameter[1][0].InverterNo = inverterNO;
                        FaultParameter[1][0].ParameterIndex = 0;
                        FaultParameter[1][0].ParameterNo = faultParameterNo[0, 0];//取得上次故障码 
                        FaultParameter[1][0].ParameterDataType = faultParameterNo[0, 1];
                        FaultParameter[1][i].InverterNo = inverterNO;
                        FaultParameter[1][i].ParameterIndex = kousuu;
                        FaultParameter[1][i].ParameterNo = faultParameterNo[i, 0];
                        FaultParameter[1][i].ParameterDataType = faultParameterNo[i, 1];
                    }
                    // Result order follows the request, so Readresult[0] is row 0 at index 0 and
                    // Readresult[i] is row i at index 8.
                    InverterResult = MethodLibrary.ReadInverterParameterwithIndexbyS7(client, FaultParameter[1]);

                    //			读取C报警故障
                    AlarmParameter[0] = new MethodLibrary.ParameterStruct[alarmParameterNo.Length / 2];

                    MethodLibrary.ReadWriteResult res = new MethodLibrary.ReadWriteResult();
                    // Scans alarm indices from 7 down to 0. Every table row except parameter 2111
                    // is read at the current index, while 2111 is always read at index 0.
                    for (int i = 7; i >= 0; i--)
                    {
                        for (int j = 0; j < alarmParameterNo.Length / 2; j++)
                        {
                            AlarmParameter[0][j].InverterNo = inverterNO;
                            AlarmParameter[0][j].ParameterNo = alarmParameterNo[j, 0];
                            if (AlarmParameter[0][j].ParameterNo == "2111")
                            {
                                AlarmParameter[0][j].ParameterIndex = 0;
                            }
                            else
                            {
                                AlarmParameter[0][j].ParameterIndex = i;
                            };
                            AlarmParameter[0][j].ParameterDataType = alarmParameterNo[j, 1];
                        }
                        res = MethodLibrary.ReadInverterParameterwithIndexbyS7(client, AlarmParameter[0]);

                        //判断最新异常是否存在
                        if (res.Readresult[0].ToString() == "" || res.Readresult[1].ToString() != "0")
                        {
                            // Stops at the first index whose reply has an empty position 0 or a
                            // non-"0" position 1. If no index stops the scan, res keeps the reply
                            // for index 0.
                            break;
                        }

                    }
                    // The output is filled only when fault row 0 is non-"0", or when the alarm
                    // reply is non-"0" at both position 0 and position 4. Otherwise every slot of
                    // the returned array is null.
                    if (InverterResult.Readresult[0] != "0" || (res.Readresult[0] != "0" && res.Readresult[4] != "0"))
                    {
                        // Empty strings become "0" in both results. The count comes from the fault
                        // table, and the same count is used to index the alarm reply.
                        for (int i = 0; i < faultParameterNo.Length / 2; i++)
                        {
                            if (InverterResult.Readresult[i] == "")
                            {
                                InverterResult.Readresult[i] = "0";
                            }
                            if (res.Readresult[i] == "")
                            {
                                res.Readresult[i] = "0";
                            }

                        }
                        // Slots 0–2 take fault rows 1, 3 and 7. Slots 3–5 take alarm positions 1,
                        // 3 and 7. Slot 6 is fault row 0 and slot 7 is alarm position 0. A reply
                        // with fewer than eight entries throws IndexOutOfRangeException, which the
                        // catch logs.
                        lastFaultValue[0] = InverterResult.Readresult[1];
                        lastFaultValue[1] = InverterResult.Readresult[3];
                        lastFaultValue[2] = InverterResult.Readresult[7];
                        lastFaultValue[3] = res.Readresult[1];
                        lastFaultValue[4] = res.Readresult[3];
                        lastFaultValue[5] = res.Readresult[7];
                        lastFaultValue[6] = InverterResult.Readresult[0];
                        lastFaultValue[7] = res.Readresult[0];
                    }

                    return lastFaultValue;
                }
                catch (Exception ex)
                {
                    // The log line carries the exception text, the method name and the drive
                    // number.
                    logger.WriteLog(ex.ToString() + "GetLastFaultValue," + inverterNO.ToString());
                    return lastFaultValue;
                }
            }

            /// <summary>
            ///	判断上个故障码 	
            /// </summary>
            public static bool LastFault(string FaultNow, string LastFault, string FaultNowDay, string FaultNowms, string LastFaultDay, string LastFaultms)
            {

                // Uses ordinal string equality on all three pairs: code, day and millisecond
                // stamp. Any difference, even "0" against "00", gives false.
                if (FaultNow == LastFault && FaultNowDay == LastFaultDay && FaultNowms == LastFaultms)
                {
                    return true;
                }
                else return false;
            }

            /// <summary>
            /// 故障时间取得*
            /// </summary>
            public static string[] FaultTime(MethodLibrary.S7Struct client, string cutype, string cometimeday, string gotimeday, string comtimems, string gotimems)
            {
                // Slot 0 is the come time, slot 1 the go time and slot 2 the duration in minutes.
                // Slots not yet set stay null if an exception ends the method early.
                string[] lastFaultTime = new string[3];
                try
                {
                    string[] arytime = new string[2];


                    MethodLibrary.ParameterStruct[] cometimestructure = new MethodLibrary.ParameterStruct[2];
                    MethodLibrary.ReadWriteResult[] Read_cometimestructure = new MethodLibrary.ReadWriteResult[2];
                    MethodLibrary.ParameterStruct[] gX120cometimestructure = new MethodLibrary.ParameterStruct[2];
                    MethodLibrary.ReadWriteResult[] GX120Read_cometimestructure = new MethodLibrary.ReadWriteResult[2];
                    // Both requests ask for indices 0 and 1 of a u32 clock parameter on drive 1:
                    // 3102 generally, 2114 for G120. The formula below treats index 0 as
                    // milliseconds and index 1 as days.
                    for (int i = 0; i < 2; i++)
                    {
                        cometimestructure[i].InverterNo = 1;
                        cometimestructure[i].ParameterNo = "3102";
                        cometimestructure[i].ParameterDataType = "u32";
                        cometimestructure[i].ParameterIndex = i;

                        gX120cometimestructure[i].InverterNo = 1;
                        gX120cometimestructure[i].ParameterNo = "2114";
                        gX120cometimestructure[i].ParameterDataType = "u32";
                        gX120cometimestructure[i].ParameterIndex = i;
                    }
                    // Exact, case-sensitive match on "G120".
                    if (cutype == "G120")
                    {
                        // The loop runs once, and that single read returns both indices. arytime
                        // is then overwritten with the values passed through UInt32, which throws
                        // on non-numeric text and lands in the catch.
                        for (int i = 0; i < 1; i++)
                        {
                            GX120Read_cometimestructure[i] = MethodLibrary.ReadInverterParameterwithIndexbyS7(client, gX120cometimestructure);
                            arytime[i] = GX120Read_cometimestructure[i].Readresult[i];
                        }
                        uint returnField1 = Convert.ToUInt32(GX120Read_cometimestructure[0].Readresult[1]);
                        uint returnField = Convert.ToUInt32(GX120Read_cometimestructure[0].Readresult[0]);
                        arytime[0] = returnField.ToString();
                        arytime[1] = returnField1.ToString();
                        logger.WriteLog(returnField1.ToString() + ":" + GX120Read_cometimestructure[0].Readresult[1].ToString());
                    }
                    else
                    {
                        // Reads the same two-entry request twice, taking index 0 from the first
                        // reply and index 1 from the second.
                        for (int i = 0; i < 2; i++)
                        {
                            Read_cometimestructure[i] = MethodLibrary.ReadInverterParameterwithIndexbyS7(client, cometimestructure);
                            arytime[i] = Read_cometimestructure[i].Readresult[i];
                        }
                    }


                    // Day difference times 86400000 plus the millisecond difference, in long.
                    // Example: drive clock day 20000 ms 3600000, fault came day 19999 ms 0, gives
                    // 86400000 + 3600000 = 90000000 ms elapsed. If the come time is later than the
                    // drive clock the span goes negative.
                    long returntimems = ((long)Convert.ToUInt32(arytime[1]) - Convert.ToUInt32(cometimeday)) * 86400000 + Convert.ToUInt32(arytime[0]) - Convert.ToUInt32(comtimems);
                    // Splits the span into parts. For example, 90000000 ms gives 1 day, 1 hour, 0
                    // minutes and 0 seconds, and any remainder below 1000 ms is dropped.
                    long returntimeday = returntimems / 86400000;
                    long returntimehour = (returntimems % 86400000) / 3600000;
                    long returntimeminute = (returntimems % 86400000 % 3600000) / 60000;
                    long returntimesecond = (returntimems % 86400000 % 3600000 % 60000) / 1000;
                    // DateTime.Now is already local, so ToLocalTime leaves it unchanged. A
                    // negative span gives negative parts, and subtracting them moves the result
                    // forward in time.
                    DateTime dt = DateTime.Now;
                    dt = dt.ToLocalTime();
                    dt = dt.AddDays(0 - returntimeday);
                    dt = dt.AddHours(0 - returntimehour);
                    dt = dt.AddMinutes(0 - returntimeminute);
                    DateTime dt2;
                    dt2 = dt.AddSeconds(0 - returntimesecond);

                    // The quoted slashes keep '/' whatever date separator the current culture
                    // uses.
                    lastFaultTime[0] = dt2.ToString("yyyy'/'MM'/'dd HH:mm:ss");

                    // Same conversion for the go stamp, measured against the same drive clock
                    // reading.
                    returntimems = ((long)Convert.ToUInt32(arytime[1]) - Convert.ToUInt32(gotimeday)) * 86400000 + Convert.ToUInt32(arytime[0]) - Convert.ToUInt32(gotimems);
                    returntimeday = returntimems / 86400000;
                    returntimehour = (returntimems % 86400000) / 3600000;
                    returntimeminute = (returntimems % 86400000 % 3600000) / 60000;
                    returntimesecond = (returntimems % 86400000 % 3600000 % 60000) / 1000;
                    dt = DateTime.Now;
                    dt = dt.ToLocalTime();
                    dt = dt.AddDays(0 - returntimeday);
                    dt = dt.AddHours(0 - returntimehour);
                    dt = dt.AddMinutes(0 - returntimeminute);
                    dt2 = dt.AddSeconds(0 - returntimesecond);

                    lastFaultTime[1] = dt2.ToString("yyyy'/'MM'/'dd HH:mm:ss");



                    // The names are crossed: iCometimeday holds the go day and igotimeday the come
                    // day. The test accepts a go day 0 to 49 days after the come day, and
                    // long.Parse throws on non-numeric text.
                    long iCometimeday = long.Parse(gotimeday);
                    long igotimeday = long.Parse(cometimeday);
                    if (50 > iCometimeday - igotimeday && iCometimeday - igotimeday >= 0)
                    {

                        // Example: come at day 19999, 3600000 ms and go at day 19999, 3690000 ms
                        // gives 90000 ms, written as "1.50" minutes. The "0.00" format uses the
                        // current culture's decimal separator.
                        returntimems = ((long)Convert.ToUInt32(gotimeday) - Convert.ToUInt32(cometimeday)) * 86400000 + Convert.ToUInt32(gotimems) - Convert.ToUInt32(comtimems);
                        lastFaultTime[2] = (((Convert.ToDouble(returntimems)) / 60000)).ToString("0.00");
                    }
                    else
                    {
                        // Outside that range the duration is reported as "0", and both day values
                        // are logged.
                        lastFaultTime[2] = "0";
                        logger.WriteLog("故障时间不对,2130=" + cometimeday + "2136=" + gotimeday);
                    }
                    return lastFaultTime;
                }
                catch (Exception ex)
                {
                    logger.WriteLog(ex.ToString() + "FaultTime");
                    return lastFaultTime;
                }
            }

            ///<summary>
            /// 时间同步
            ///</summary>
            public static void SynchronizationInverterSystemTimeS120(MethodLibrary.S7Struct client)
            {
                // There is no try/catch here, so exceptions from the S7 reads and writes propagate
                // to the caller.
                string message = "同步时间";

                // Jan1st1970 has an unspecified kind, so subtracting it from local time counts
                // whole local days since 1970-01-01.
                DateTime Jan1st1970 = new DateTime(1970, 1, 1);
                DateTime MyPCTime = DateTime.Now.ToLocalTime();
                uint synctimeday = Convert.ToUInt32(Math.Floor((MyPCTime - Jan1st1970).TotalDays));
                // Milliseconds since local midnight. For example, 14:30:15.250 gives 50400000 +
                // 1800000 + 15000 + 250 = 52215250. The maximum, 86399999, fits in int before the
                // conversion.
                uint synctimems = Convert.ToUInt32(MyPCTime.Hour * 3600000 + MyPCTime.Minute * 60000 + MyPCTime.Second * 1000 + MyPCTime.Millisecond);

                MethodLibrary.ReadWriteResult mreadResult;

                MethodLibrary.ReadWriteResult my_WriteResult = new MethodLibrary.ReadWriteResult();


                MethodLibrary.ParameterStruct[] TimeStructure = new MethodLibrary.ParameterStruct[2];
                MethodLibrary.ParameterStruct[] TimedayStructure = new MethodLibrary.ParameterStruct[1];
                MethodLibrary.ParameterStruct[] TimemsStructure = new MethodLibrary.ParameterStruct[1];

                // TimeStructure sets 3100 to 1 and 3103 to 2 at index 0 on drive 1. It is used
                // both as the read request and as the write request.
                TimeStructure[0].ParameterNo = "3100";
                TimeStructure[0].ParameterIndex = 0;
                TimeStructure[0].ParameterDataType = "i16";
                TimeStructure[0].InverterNo = 1;
                TimeStructure[0].ParameterValue = "1";

                TimeStructure[1].ParameterNo = "3103";
                TimeStructure[1].ParameterIndex = 0;
                TimeStructure[1].ParameterDataType = "i16";
                TimeStructure[1].InverterNo = 1;
                TimeStructure[1].ParameterValue = "2";

                // Index 1 of 3101 receives the day count and index 0 the milliseconds, the same
                // layout FaultTime reads back.
                TimedayStructure[0].ParameterNo = "3101";
                TimedayStructure[0].ParameterIndex = 1;
                TimedayStructure[0].ParameterDataType = "u32";
                TimedayStructure[0].InverterNo = 1;
                TimedayStructure[0].ParameterValue = synctimeday.ToString();

                TimemsStructure[0].ParameterNo = "3101";
                TimemsStructure[0].ParameterIndex = 0;
                TimemsStructure[0].ParameterDataType = "u32";
                TimemsStructure[0].InverterNo = 1;
                TimemsStructure[0].ParameterValue = synctimems.ToString();


                // Only Readresult[0], from parameter 3100, decides the path. The two ifs test
                // opposite conditions on the same reply, so exactly one of them runs.
                mreadResult = MethodLibrary.ReadInverterParameterwithIndexbyS7(client, TimeStructure);
                if (mreadResult.Readresult[0] == "1")
                {
                    // The day is written before the milliseconds. The message keeps only the log
                    // of the millisecond write, because the day write's result is overwritten.
                    my_WriteResult = MethodLibrary.WriteInverterParameterwithIndexbyS7(client, TimedayStructure);
                    my_WriteResult = MethodLibrary.WriteInverterParameterwithIndexbyS7(client, TimemsStructure);
                    message = my_WriteResult.log + "同步时间";
                    logger.WriteLog(message);
                }
                if (mreadResult.Readresult[0] != "1")
                {
                    // When 3100 is not 1, both 3100 and 3103 are written first. The clock values
                    // are written only if that write reports success.
                    my_WriteResult = MethodLibrary.WriteInverterParameterwithIndexbyS7(client, TimeStructure);
                    if (my_WriteResult.success == true)
                    {
                        my_WriteResult = MethodLibrary.WriteInverterParameterwithIndexbyS7(client, TimedayStructure);
                        my_WriteResult = MethodLibrary.WriteInverterParameterwithIndexbyS7(client, TimemsStructure);
                        message = my_WriteResult.log + "同步时间" + my_WriteResult.success.ToString();
                        logger.WriteLog(message);
                    }
                    else
                    {
                        my_WriteResult.log = "时间同步失败";
                        message = my_WriteResult.log;
                        logger.WriteLog(message);
                    }
                }
            }


        }
    }
}
