/*
 * Polls a group of drive objects over S7 without end, turns each object's readings into one row,
 * and passes the row to EventPublish.DataToProtocols. Each pass walks the ThreadParameterStruct
 * entries in order and picks a reading section by VectorType, so a G120 entry goes through both
 * the CU and MM sections. Every section fills the shared list ar, expands fault and alarm codes,
 * and pushes values into MyClass and FaultClass instances wired to r2Changed and FaultAlarmRecord.
 * Vdc, carried between entries, links the power-section readings to the CU trace handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using static InverterEdgeV32netcore.InverterEdgeV32.Program;
using static InverterEdgeV32netcore.InverterEdgeV32.Program.ThreadStruct;
namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            public partial class ThreadStruct
            {

                /// <summary>
                /// Thread entry point. data must be a ThreadParameterStruct[] or the cast below
                /// throws before anything runs. The method never returns. It attaches the event
                /// handlers, signals Program.envent, and then loops: each pass waits on the event,
                /// reads every entry and pauses for 1 ms.
                /// </summary>
                public void ThreadReadRealData(Object data)
                {

                    ThreadParameterStruct[] threadParameters1 = (ThreadParameterStruct[])data;
                    ArrayList[] ar1 = new ArrayList[threadParameters1.Count()];
                    // Holds the result of the last trace activation or stop decision in the CU
                    // section. It is reassigned there and written into log lines, and is read
                    // nowhere else in this method.
                    bool ActiveTrace_Flag1 = false;
                    // Last value taken from ar[9] by the BLM, SLM, ALM, MM, SL150MM or DCM
                    // sections, starting at "100". The CU trace branches compare it with 500, so
                    // they stay closed until one of those sections has stored a value above 500.
                    // It survives across entries and passes, so a CU entry sees whatever the last
                    // such entry wrote, whether that happened earlier in this pass or in an
                    // earlier one.
                    string Vdc = "100";
                    // Counts passes where the connection check failed. Nothing in this method
                    // resets it, so the reconnect message is logged for the first 99 failures
                    // only, while the reconnect call itself runs every time.
                    int FailT = 0;
                    for (int i = 0; i < threadParameters1.Count(); i++)
                    {
                        ar1[i] = new ArrayList();
                        ar1[i].Add(threadParameters1[i].r2);
                    }
                    List<string> warn = new List<string>();
                    #region 事件订阅
                    // The MyClass instances carry status values to r2Changed, one per reading
                    // section. mc1 serves the CU types, mc2 the SL150CU types, mc3 BLM, mc4 SLM
                    // and mc5 ALM; MyClass_DCM and the per-entry arrays below serve the remaining
                    // sections. Separate instances keep values from one section out of the
                    // instance another section assigns to.
                    MyClass mc1 = new MyClass();

                    mc1.OnMyValueChanged += r2Changed;
                    MyClass mc2 = new MyClass();
                    mc2.OnMyValueChanged += r2Changed;
                    MyClass mc3 = new MyClass();
                    mc3.OnMyValueChanged += r2Changed;
                    MyClass mc4 = new MyClass();
                    mc4.OnMyValueChanged += r2Changed;
                    MyClass mc5 = new MyClass();
                    mc5.OnMyValueChanged += r2Changed;
                    // Indexed by entry position j. Only the SL150MM section assigns to it, so each
                    // SL150MM entry keeps its own instance while the other slots are created but
                    // not assigned.
                    MyClass[] MyClass_MM = new MyClass[threadParameters1.Count()];
                    MyClass MyClass_DCM = new MyClass();
                    MyClass_DCM.OnMyValueChanged += r2Changed;
                    for (int i = 0; i < threadParameters1.Count(); i++)
                    {
                        MyClass_MM[i] = new MyClass();
                        MyClass_MM[i].OnMyValueChanged += r2Changed;

                    }


                    // Per-entry instances for the MM family section (S120MM, G120, G130MM and the
                    // rest of that list), one per position j, so two entries of that family never
                    // share a status object.
                    MyClass[] MyClass_All_r2 = new MyClass[threadParameters1.Count()];
                    for (int i = 0; i < threadParameters1.Count(); i++)
                    {
                        MyClass_All_r2[i] = new MyClass();
                        MyClass_All_r2[i].OnMyValueChanged += r2Changed;
                    }
                    // The FaultClass instances receive the fault field ar[5] and route it to
                    // FaultAlarmRecord. faultClass11 serves CU, faultClass13 ALM, faultClass15
                    // BLM, faultClass17 SLM and faultClass19 DCM. SL150CU rows assign to none of
                    // them.
                    FaultClass faultClass11 = new FaultClass();
                    faultClass11.OnMyValueChanged += FaultAlarmRecord;
                    FaultClass faultClass13 = new FaultClass();
                    faultClass13.OnMyValueChanged += FaultAlarmRecord;
                    FaultClass faultClass15 = new FaultClass();
                    faultClass15.OnMyValueChanged += FaultAlarmRecord;
                    FaultClass faultClass17 = new FaultClass();
                    faultClass17.OnMyValueChanged += FaultAlarmRecord;
                    // Per-entry fault instances for the MM family, indexed by j like
                    // MyClass_All_r2.
                    FaultClass[] faultClasses11 = new FaultClass[threadParameters1.Count()];
                    FaultClass faultClass19 = new FaultClass();
                    faultClass19.OnMyValueChanged += FaultAlarmRecord;
                    for (int i = 0; i < threadParameters1.Count(); i++)
                    {
                        faultClasses11[i] = new FaultClass();
                        faultClasses11[i].OnMyValueChanged += FaultAlarmRecord;
                    }
                    // Per-entry fault instances for SL150MM entries, indexed by j like MyClass_MM.
                    FaultClass[] faultClass21 = new FaultClass[threadParameters1.Count()];
                    for (int i = 0; i < threadParameters1.Count(); i++)    
                    {
                        faultClass21[i] = new FaultClass();
                        faultClass21[i].OnMyValueChanged += FaultAlarmRecord;

                    }
                    #endregion
                    // Signalled only after every MyClass and FaultClass handler is attached, so no
                    // MyValue assignment can happen before r2Changed and FaultAlarmRecord are
                    // subscribed.
                    Program.envent.Set();
                    // Pause in milliseconds after the parameter write in the A2050/A2070 alarm
                    // branch of the CU section.
                    int Delay = 50;
                    // These remember the pair last read from parameter 4797, index 1 in HOINO and
                    // index 0 in LAST_HOINO. A new record is taken only when both readings differ
                    // from them. Both start at "0", so a first reading of "0" at either index
                    // counts as a repeat.
                    string HOINO = "0";
                    string LAST_HOINO = "0";
                    // Captured once. Every header timestamp, except the G120 rebuild in the MM
                    // section, is UtcNow converted into this zone.
                    TimeZoneInfo localZone = TimeZoneInfo.Local;

                    // One pass of this loop reads every entry once. Exceptions are caught inside,
                    // so the loop itself only stops with the process.
                    while (true)
                    {
                        // Each pass blocks here until Program.envent is signalled. The event is a
                        // Program static, so this thread shares it with any other code that
                        // signals or waits on it.
                        Program.envent.WaitOne();//等待事件信号
                        // ar is the row under construction for one entry. Every section ends with
                        // ar.Clear(), and so does the end of each entry, so values never carry
                        // into the next entry. data1 is created once per pass and reused for every
                        // entry. A field that a section does not set keeps what an earlier entry
                        // in the same pass put there; for example, CU, SL150CU and BLM rows never
                        // set DeviceName or InverterName.
                        ArrayList ar = new ArrayList();
                        EventPublish.DataToProtocolStruct data1 = new EventPublish.DataToProtocolStruct();
                        // The try wraps the whole entry loop. An exception that escapes a section
                        // therefore ends the pass: later entries are skipped until the next pass,
                        // and the catch at the bottom logs the row and clears it.
                        try
                        {
                            for (var j = 0; j < threadParameters1.Count(); j++)
                            {
                                // Every entry is gated on the connection state of the first
                                // entry's client, while the reads below use
                                // threadParameters1[j].Client. When the check fails, the else
                                // branch reconnects that first client instead of reading.
                                if (threadParameters1[0].Client.client.Connected) //判断与变频器通信是否正常
                                {
                                    Stopwatch stopwatch = new Stopwatch();
                                    stopwatch.Start();
                                    // Reused by every section. After a two-batch read it holds
                                    // only the second batch's results, and later lines index into
                                    // that second set.
                                    MethodLibrary.ReadWriteResult parameterReading = new MethodLibrary.ReadWriteResult();
                                    MethodLibrary.ParameterStruct[] parameterStruct = new MethodLibrary.ParameterStruct[threadParameters1[j].parameters.Count()];
                                    // Every row starts with four header fields: device name,
                                    // vector name, date and time. Readings therefore start at
                                    // index 4. ar[4] goes to r2status and MyValue, ar[5] to a
                                    // FaultClass, ar[6] gets the A prefix, and in the power
                                    // sections ar[7] decides whether a row is published.
                                    ar.Add(threadParameters1[j].DeviceName);
                                    ar.Add(threadParameters1[j].VectorName);
                                    DateTime utcNow = DateTime.UtcNow;
                                    DateTime localNow = TimeZoneInfo.ConvertTimeFromUtc(utcNow, localZone);
                                    // dateString1 keeps the first seven characters of yyyy_MM_dd,
                                    // the year, an underscore and the month. It is appended to
                                    // each table name, so rows go to one table per month.
                                    string dateString1 = localNow.ToString("yyyy_MM_dd");
                                    dateString1 = dateString1.Substring(0, 7);

                                    var format = localNow.ToString("yyyy_MM_dd");


                                    // The date column uses slashes, so yyyy_MM_dd is stored as
                                    // yyyy/MM/dd.
                                    ar.Add(format.Replace("_", "/"));

                                    // Milliseconds are not zero-padded: 7 ms gives "7ms" and 120
                                    // ms gives "120ms" after the HH:mm:ss part and a space.
                                    ar.Add(localNow.ToString("HH:mm:ss") + " " + localNow.Millisecond.ToString() + "ms");

                                    #region 读取CU数据
                                    // CU types read CUparameters rather than parameters. An empty
                                    // CUparameters skips the whole section without clearing ar, so
                                    // the header stays for any later section the entry matches.
                                    if (threadParameters1[j].VectorType == "S120CU" || threadParameters1[j].VectorType == "G130CU" || threadParameters1[j].VectorType == "G150CU" || threadParameters1[j].VectorType == "V90CU" || threadParameters1[j].VectorType == "G120" || threadParameters1[j].VectorType == "DCMCU")
                                    {
                                        try
                                        {
                                            parameterStruct = threadParameters1[j].CUparameters;
                                            if (parameterStruct.Count() > 0)
                                            {
                                                // A failed read shows up as a null first result. The
                                                // error is logged, but the lines after the if/else
                                                // still run on that result.
                                                parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                                if (parameterReading.Readresult[0] == null)
                                                {
                                                    Program.logger.WriteLog(parameterReading.log + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].DeviceName + "CU读写错误," + threadParameters1[j].Client.client.Connected);
                                                }
                                                else
                                                {

                                                    // Every result except the last is appended as
                                                    // returned. The last one is appended separately
                                                    // below, divided by 100.
                                                    for (int i = 0; i < parameterReading.Readresult.Count() - 1; i++)
                                                    {
                                                        ar.Add(parameterReading.Readresult[i]);
                                                    }
                                                }
                                                // The last CU result is stored as value/100 with two
                                                // decimals, so "12345" becomes "123.45". After a
                                                // failed read, ar holds only the header and this
                                                // value, so the ar[5] access below throws, and the
                                                // section's catch clears the row without publishing.
                                                ar.Add((Convert.ToSingle(parameterReading.Readresult[parameterReading.Readresult.Count() - 1]) / 100f).ToString("0.00"));
                                                ArrayList dataToMySQL1;
                                                dataToMySQL1 = new ArrayList();
                                                // dataToMySQL1 ends up referring to the same list as
                                                // ar. The fault and alarm rewrites below therefore
                                                // also change ar, which is what mc1.r2Data and data1
                                                // pass on.
                                                dataToMySQL1 = ar;
                                                // A fault field other than "0" triggers a read of
                                                // the detail parameters, and ar[5] is replaced by
                                                // the text built from them.
                                                if (ar[5].ToString() != "0")
                                                {
                                                    dataToMySQL1[5] = "";
                                                    // Indexes 0 to 7 of parameter 947, read as u32 from
                                                    // the InverterNo of the entry's first parameter.
                                                    MethodLibrary.ParameterStruct[] parameters1 = new MethodLibrary.ParameterStruct[8];
                                                    for (int i = 0; i < 8; i++)
                                                    {
                                                        parameters1[i].ParameterNo = "947";
                                                        parameters1[i].ParameterIndex = i;
                                                        parameters1[i].ParameterDataType = "u32";
                                                        parameters1[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                    }

                                                    MethodLibrary.ReadWriteResult parameterReading1 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters1);
                                                    // 创建参数数组报并存在异常
                                                    MethodLibrary.ParameterStruct[] parameters2 = new MethodLibrary.ParameterStruct[8];

                                                    // The same eight indexes of parameter 949. Result i
                                                    // here pairs with result i of the 947 read.
                                                    for (int i = 0; i < 8; i++)
                                                    {
                                                        parameters2[i].ParameterNo = "949";
                                                        parameters2[i].ParameterIndex = i;
                                                        parameters2[i].ParameterDataType = "u32";
                                                        parameters2[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                    }
                                                    MethodLibrary.ReadWriteResult parameterReading2 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters2);


                                                    // The pairs are walked until the first 947 value of
                                                    // "0". Each non-zero pair adds "F<947>-<949
                                                    // binary>/<949 decimal>/<949 upper-case hex>:". For
                                                    // example, 947 giving "123" with 949 giving "10",
                                                    // followed by a 947 of "0", yields
                                                    // "F123-1010/10/A:".
                                                    for (int i = 0; i < 8; i++)
                                                    {
                                                        if (parameterReading1.Readresult[i] == "0")
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // long.Parse throws on a null or non-numeric 949
                                                            // result, and that exception ends this section in
                                                            // its catch.
                                                            string faultoperation = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 2);
                                                            string faultoperation1 = parameterReading2.Readresult[i];
                                                            string faultoperation2 = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 16).ToUpper();
                                                            string value = "F" + parameterReading1.Readresult[i] + "-" + faultoperation + "/" + faultoperation1 + "/" + faultoperation2;

                                                            dataToMySQL1[5] = dataToMySQL1[5] + value + ":";

                                                        }

                                                    }
                                                    // Removes the final colon. At least one pair must
                                                    // have been appended: with an empty field the length
                                                    // becomes -1, Substring throws, and the catch clears
                                                    // the row.
                                                    dataToMySQL1[5] = dataToMySQL1[5].ToString().Substring(0, dataToMySQL1[5].ToString().Length - 1);
                                                }
                                                // Non-zero alarm values get an "A" prefix, so "2050"
                                                // becomes "A2050". The comparison with A2050 and
                                                // A2070 further down relies on this prefix.
                                                if (ar[6].ToString() != "0")
                                                {
                                                    dataToMySQL1[6] = "A" + dataToMySQL1[6];
                                                }


                                                // r2Data is filled before MyValue is assigned, so
                                                // anything triggered by that assignment sees this
                                                // row's data, type and status.
                                                mc1.r2Data.r2status = ar[4].ToString();

                                                mc1.r2Data.DataToSQL = dataToMySQL1;
                                                mc1.r2Data.VectorType = threadParameters1[j].VectorType;
                                                // G120's status change is recorded by its MM section.
                                                if (threadParameters1[j].VectorType != "G120")
                                                {
                                                    mc1.MyValue = ar[4].ToString();
                                                }

                                                // Wraps the entry array in a one-element jagged
                                                // array for the FaultClass. threadParameter2[0] ends
                                                // up as threadParameters1 itself, not a copy, so the
                                                // handler sees the live entries.
                                                ThreadParameterStruct[][] threadParameter2 = new ThreadParameterStruct[1][];
                                                threadParameter2[0] = new ThreadParameterStruct[threadParameters1.Count()];
                                                threadParameter2[0] = threadParameters1;

                                                faultClass11.r2Data = threadParameter2;
                                                // faultClass11 gets the rewritten fault text, or "0"
                                                // when there was no fault, because ar[5] was
                                                // replaced above.
                                                faultClass11.MyValue = ar[5].ToString();
                                                // CU rows go to the CU real-data table for the
                                                // current month. Update is false on every row this
                                                // method publishes.
                                                data1.SQLname = Program.SQLname;
                                                data1.SQLTableName = Program.SQLRealData_CUSheetName + dateString1;
                                                data1.DatatoMySQL = ar;
                                                data1.Update = false;
                                                EventPublish.DataToProtocols(data1);


                                                // For alarm A2050 or A2070, the code writes 0 to
                                                // parameter 4700 index 0 on InverterNo 1 and then
                                                // pauses for Delay (50 ms). All the trace checks in
                                                // the else branch are skipped for this entry in this
                                                // pass.
                                                if (ar[6].ToString() == "A2050" || ar[6].ToString() == "A2070")
                                                {
                                                    MethodLibrary.ParameterStruct[] tp4 = new MethodLibrary.ParameterStruct[1];

                                                    tp4[0].ParameterValue = "0";
                                                    tp4[0].InverterNo = 1;
                                                    tp4[0].ParameterIndex = 0;
                                                    tp4[0].ParameterNo = "4700";
                                                    tp4[0].ParameterDataType = "i16";
                                                    MethodLibrary.ReadWriteResult rc11 = MethodLibrary.WriteInverterParameterwithIndexbyS7(threadParameters1[j].Client, tp4);
                                                    System.Threading.Thread.Sleep(Delay);
                                                }
                                                else
                                                {
                                                    // Otherwise one request reads 4705 index 0, 4705
                                                    // index 1 and 4710 index 0 from the first entry's
                                                    // InverterNo. rc11.Readresult[0], [1] and [2] hold
                                                    // them in that order, and the branches below test
                                                    // them independently.
                                                    MethodLibrary.ParameterStruct[] tp3 = new MethodLibrary.ParameterStruct[3];
                                                    for (int i = 0; i < 2; i++)
                                                    {
                                                        tp3[i].InverterNo = threadParameters1[0].parameters[0].InverterNo;
                                                        tp3[i].ParameterNo = "4705";
                                                        tp3[i].ParameterDataType = "i16";
                                                        tp3[i].ParameterIndex = i;
                                                    }
                                                    tp3[2].InverterNo = threadParameters1[0].parameters[0].InverterNo;
                                                    tp3[2].ParameterNo = "4710";
                                                    tp3[2].ParameterDataType = "i16";
                                                    tp3[2].ParameterIndex = 0;

                                                    MethodLibrary.ReadWriteResult rc11 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, tp3);
                                                    // A first value of "2" together with a third value
                                                    // of "8" or "6" only sets the flag. Nothing is read
                                                    // or written here.
                                                    if (rc11.Readresult[0] == "2")
                                                    {
                                                        if (rc11.Readresult[2] == "8" || rc11.Readresult[2] == "6")
                                                        {
                                                            ActiveTrace_Flag1 = true;

                                                        }
                                                    }

                                                    // A first value of "4" leads to a read of 4797
                                                    // indexes 0 and 1 on InverterNo 1. That pair is
                                                    // compared with the one remembered from the last
                                                    // record.
                                                    if (rc11.Readresult[0] == "4")
                                                    {
                                                        MethodLibrary.ParameterStruct[] tp1 = new MethodLibrary.ParameterStruct[2];


                                                        for (int i = 0; i < 2; i++)
                                                        {
                                                            tp1[i].InverterNo = 1;
                                                            tp1[i].ParameterDataType = "u32";
                                                            tp1[i].ParameterNo = "4797";
                                                            tp1[i].ParameterIndex = i;
                                                        }
                                                        MethodLibrary.ReadWriteResult rc1 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, tp1);
                                                        // Both readings must differ from the stored pair.
                                                        // With LAST_HOINO "5" and HOINO "9", a reading of
                                                        // "6" at index 0 and "10" at index 1 records, while
                                                        // "5" and "10" counts as a repeat. In both cases
                                                        // Trace1Active runs afterwards.
                                                        if (rc1.Readresult[1].ToString() != HOINO && rc1.Readresult[0].ToString() != LAST_HOINO)
                                                        {
                                                            logger.WriteLog("读取trace数据");
                                                            // The pair is stored before recording. The same pair
                                                            // is therefore treated as a repeat on later passes
                                                            // even if the record call throws.
                                                            LAST_HOINO = rc1.Readresult[0].ToString();
                                                            HOINO = rc1.Readresult[1].ToString();

                                                            ActiveTrace_Flag1 = false;
                                                            // The trace1 arrays on the first entry are indexed
                                                            // through Program.Auxnumber[j], which maps this
                                                            // entry's position to a slot in those arrays.
                                                            Program.RecordInverterFaultTriggerTraceDataByAll(threadParameters1[0].Client, threadParameters1[0].DeviceName, threadParameters1[0].trace1.VectorName[Program.Auxnumber[j]].ToString(), threadParameters1[0].trace1.VectorType[Program.Auxnumber[j]].ToString());//记录故障数据
                                                            ActiveTrace_Flag1 = Trace1Active(threadParameters1[j].Client, Convert.ToInt16(threadParameters1[0].trace1.TraceInverterNo[Program.Auxnumber[j]]), threadParameters1[0].trace1.VectorType[Program.Auxnumber[j]].ToString(), threadParameters1[0].DeviceName, threadParameters1[0].HostIP);//再次开启故障数据采集

                                                        }
                                                        else
                                                        {
                                                            logger.WriteLog("读取trace数据重复");
                                                            ActiveTrace_Flag1 = Trace1Active(threadParameters1[j].Client, Convert.ToInt16(threadParameters1[0].trace1.TraceInverterNo[Program.Auxnumber[j]]), threadParameters1[0].trace1.VectorType[Program.Auxnumber[j]].ToString(), threadParameters1[0].DeviceName, threadParameters1[0].HostIP);//再次开启故障数据采集
                                                        }
                                                    }
                                                    // A third value of "2" triggers reactivation only
                                                    // when Vdc is above 500, and only after a 1 s pause.
                                                    // That sleep holds up every remaining entry of this
                                                    // pass.
                                                    if (rc11.Readresult[2] == "2")
                                                    {
                                                        if (Convert.ToSingle(Vdc) > 500)
                                                        {
                                                            System.Threading.Thread.Sleep(1000);
                                                            ActiveTrace_Flag1 = Trace1Active(threadParameters1[j].Client, Convert.ToInt16(threadParameters1[0].trace1.TraceInverterNo[Program.Auxnumber[j]]), threadParameters1[0].trace1.VectorType[Program.Auxnumber[j]].ToString(), threadParameters1[0].VectorName, threadParameters1[0].HostIP);//
                                                            logger.WriteLog("更改了电容trace，主线程激活trace" + ActiveTrace_Flag1.ToString());
                                                        }
                                                    }
                                                    else if (rc11.Readresult[0] != "1" && rc11.Readresult[0] != "2" && rc11.Readresult[0] != "3" && threadParameters1[j].traceon && Convert.ToSingle(Vdc) > 500)
                                                    {
                                                        logger.WriteLog("主线程trace的状态：" + rc11.Readresult[0] + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].HostIP + "," + Program.Auxnumber[j].ToString() + ",电压" + Vdc);
                                                        if (Convert.ToSingle(Vdc) > 500)
                                                        {
                                                            System.Threading.Thread.Sleep(5000);
                                                            ActiveTrace_Flag1 = Trace1Active(threadParameters1[j].Client, Convert.ToInt16(threadParameters1[0].trace1.TraceInverterNo[Program.Auxnumber[j]]), threadParameters1[0].trace1.VectorType[Program.Auxnumber[j]].ToString(), threadParameters1[0].VectorName, threadParameters1[0].HostIP);//
                                                            logger.WriteLog("主线程激活trace" + ActiveTrace_Flag1.ToString());
                                                        }


                                                    }
                                                    // Write request for parameter 4700 index 1 with
                                                    // value 0. It is sent only in the first-value "0"
                                                    // case below.
                                                    MethodLibrary.ParameterStruct[] stopTraceParameter = new MethodLibrary.ParameterStruct[1];
                                                    stopTraceParameter[0].InverterNo = 1;
                                                    stopTraceParameter[0].ParameterIndex = 1;
                                                    stopTraceParameter[0].ParameterValue = "0";
                                                    stopTraceParameter[0].ParameterDataType = "i16";
                                                    stopTraceParameter[0].ParameterNo = "4700";
                                                    // A second value of "4" records the current trace
                                                    // data, whatever the other two values were.
                                                    if (rc11.Readresult[1] == "4")
                                                    {
                                                        Program.RecordCurrentTraceData(threadParameters1[0].Client, threadParameters1[0].trace1.DeviceName, threadParameters1[0].trace1.VectorName[Program.Auxnumber[j]].ToString(), threadParameters1[0].trace1.VectorType[Program.Auxnumber[j]].ToString());
                                                    }

                                                    // A first value of "0" with Vdc above 500 sends the
                                                    // 4700 write. If traceon is set and the third value
                                                    // is not "2", the else-if above also matched, so
                                                    // Trace1Active ran earlier in this same pass before
                                                    // this write.
                                                    if (rc11.Readresult[0] == "0" && Convert.ToSingle(Vdc) > 500)
                                                    {
                                                        logger.WriteLog("r4705=0,看看其他参数");
                                                        ActiveTrace_Flag1 = false;
                                                        MethodLibrary.ReadWriteResult rc2 = MethodLibrary.WriteParamterbyS7(threadParameters1[0].Client, stopTraceParameter[0]);
                                                        logger.WriteLog("停止trace" + rc2.success);
                                                    }

                                                }
                                                ArrayList dataToMySQL;
                                                dataToMySQL = new ArrayList();

                                                // The row is cleared here. The G120 path of the MM
                                                // section depends on this and rebuilds the header
                                                // itself.
                                                ar.Clear();
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // Any failure in the CU section, including index and
                                            // parse errors after a failed read, is logged here and
                                            // the row cleared. Processing continues with the
                                            // remaining sections for this entry.
                                            logger.WriteLog("读写CU参数有误1" + e.ToString());
                                            ar.Clear();
                                        }
                                    }
                                    #endregion
                                    #region 读取SL150CU的数据
                                    // SL150CU-type entries follow the CU steps, but use the
                                    // regular parameters list with no emptiness check and skip all
                                    // trace handling and FaultClass updates. They publish to the
                                    // CU table.
                                    if (threadParameters1[j].VectorType == "SL150CU" || threadParameters1[j].VectorType == "GL150CU" || threadParameters1[j].VectorType == "GM150CU" || threadParameters1[j].VectorType == "GH150CU" || threadParameters1[j].VectorType == "SM150CU")
                                    {
                                        //检查参数是否为空
                                        try
                                        {
                                            parameterStruct = threadParameters1[j].parameters;
                                            // A null parameters list or a failed read lands in
                                            // this section's catch, or leaves only the header plus
                                            // one scaled value in ar.
                                            parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                            if (parameterReading.Readresult[0] == null)
                                            {
                                                Program.logger.WriteLog(parameterReading.log + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].DeviceName + "CU读写错误," + threadParameters1[j].Client.client.Connected);

                                            }
                                            else
                                            {

                                                // As in the CU section, the last result is left out
                                                // here and appended below divided by 100 with two
                                                // decimals.
                                                for (int i = 0; i < parameterReading.Readresult.Count() - 1; i++)
                                                {
                                                    ar.Add(parameterReading.Readresult[i]);
                                                }
                                            }
                                            ar.Add((Convert.ToSingle(parameterReading.Readresult[parameterReading.Readresult.Count() - 1]) / 100f).ToString("0.00"));
                                            ArrayList dataToMySQL1;
                                            dataToMySQL1 = new ArrayList();
                                            dataToMySQL1 = ar;
                                            // The same 947/949 fault expansion as in the CU
                                            // section. dataToMySQL1 is again the same list as ar,
                                            // so ar[5] is rewritten in place.
                                            if (ar[5].ToString() != "0")
                                            {
                                                dataToMySQL1[5] = "";
                                                MethodLibrary.ParameterStruct[] parameters1 = new MethodLibrary.ParameterStruct[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters1[i].ParameterNo = "947";
                                                    parameters1[i].ParameterIndex = i;
                                                    parameters1[i].ParameterDataType = "u32";
                                                    parameters1[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }

                                                MethodLibrary.ReadWriteResult parameterReading1 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters1);
                                                // 创建参数数组报并存在异常
                                                MethodLibrary.ParameterStruct[] parameters2 = new MethodLibrary.ParameterStruct[8];

                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters2[i].ParameterNo = "949";
                                                    parameters2[i].ParameterIndex = i;
                                                    parameters2[i].ParameterDataType = "u32";
                                                    parameters2[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }
                                                MethodLibrary.ReadWriteResult parameterReading2 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters2);


                                                for (int i = 0; i < 8; i++)
                                                {
                                                    if (parameterReading1.Readresult[i] == "0")
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        string faultoperation = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 2);
                                                        string faultoperation1 = parameterReading2.Readresult[i];
                                                        string faultoperation2 = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 16).ToUpper();
                                                        string value = "F" + parameterReading1.Readresult[i] + "-" + faultoperation + "/" + faultoperation1 + "/" + faultoperation2;

                                                        dataToMySQL1[5] = dataToMySQL1[5] + value + ":";

                                                    }

                                                }
                                                dataToMySQL1[5] = dataToMySQL1[5].ToString().Substring(0, dataToMySQL1[5].ToString().Length - 1);
                                            }
                                            if (ar[6].ToString() != "0")
                                            {
                                                dataToMySQL1[6] = "A" + dataToMySQL1[6];
                                            }
                                            // mc2 is assigned for every SL150CU entry, with no
                                            // G120-style exception, so its status always reaches
                                            // r2Changed.
                                            mc2.r2Data.DataToSQL = dataToMySQL1;
                                            mc2.r2Data.VectorType = threadParameters1[j].VectorType;
                                            mc2.r2Data.r2status = ar[4].ToString();
                                            mc2.MyValue = ar[4].ToString();
                                            data1.SQLname = Program.SQLname;
                                            data1.SQLTableName = Program.SQLRealData_CUSheetName + dateString1;
                                            data1.DatatoMySQL = ar;
                                            data1.Update = false;

                                            EventPublish.DataToProtocols(data1);
                                            ar.Clear();

                                        }
                                        catch (Exception e)
                                        {
                                            // Logs the exception and clears the row, so nothing
                                            // from a failing SL150CU entry is published and the
                                            // entry moves on to the remaining sections.
                                            Program.logger.WriteLog("写入SL150CU出错" + e);
                                            ar.Clear();
                                        }
                                    }
                                    #endregion
                                    #region  读取BLM数据
                                    // BLM entries have no try of their own. An exception here goes
                                    // to the outer catch and ends the whole pass.
                                    if (threadParameters1[j].VectorType == "BLM" || threadParameters1[j].VectorType == "BLM_MV")
                                    {
                                        parameterStruct = threadParameters1[j].parameters;
                                        parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        // Null results are logged and skipped rather than
                                        // replaced. Any null shifts every later value one position
                                        // left, so the fixed indexes used below (5, 6, 7 and 9)
                                        // then point at different readings.
                                        for (int i = 0; i < parameterReading.Readresult.Count(); i++)
                                        {
                                            if (parameterReading.Readresult[i] == null)
                                            {
                                                Program.logger.WriteLog(parameterReading.log);
                                            }
                                            else
                                            {
                                                ar.Add(parameterReading.Readresult[i]);
                                            }
                                        }
                                        // An ar[7] of "0" skips fault expansion, the status and
                                        // fault events, and publishing. Vdc is still updated from
                                        // ar[9].
                                        if (ar[7].ToString() != "0")
                                        {
                                            ArrayList dataToMySQL1 = new ArrayList();
                                            dataToMySQL1 = ar;


                                            // The same 947/949 fault expansion as in the CU
                                            // section, run only when ar[7] is not "0".
                                            if (ar[5].ToString() != "0")
                                            {
                                                dataToMySQL1[5] = "";
                                                MethodLibrary.ParameterStruct[] parameters1 = new MethodLibrary.ParameterStruct[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters1[i].ParameterNo = "947";
                                                    parameters1[i].ParameterIndex = i;
                                                    parameters1[i].ParameterDataType = "u32";
                                                    parameters1[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }

                                                MethodLibrary.ReadWriteResult parameterReading1 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters1);
                                                // 创建参数数组报并存在异常
                                                MethodLibrary.ParameterStruct[] parameters2 = new MethodLibrary.ParameterStruct[8];

                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters2[i].ParameterNo = "949";
                                                    parameters2[i].ParameterIndex = i;
                                                    parameters2[i].ParameterDataType = "u32";
                                                    parameters2[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }
                                                MethodLibrary.ReadWriteResult parameterReading2 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters2);


                                                for (int i = 0; i < 8; i++)
                                                {
                                                    if (parameterReading1.Readresult[i] == "0")
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        string faultoperation = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 2);
                                                        string faultoperation1 = parameterReading2.Readresult[i];
                                                        string faultoperation2 = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 16).ToUpper();
                                                        string value = "F" + parameterReading1.Readresult[i] + "-" + faultoperation + "/" + faultoperation1 + "/" + faultoperation2;

                                                        dataToMySQL1[5] = dataToMySQL1[5] + value + ":";

                                                    }

                                                }
                                                dataToMySQL1[5] = dataToMySQL1[5].ToString().Substring(0, dataToMySQL1[5].ToString().Length - 1);
                                            }
                                            if (ar[6].ToString() != "0")
                                            {
                                                dataToMySQL1[6] = "A" + dataToMySQL1[6];
                                            }
                                            mc3.r2Data.DataToSQL = dataToMySQL1;
                                            mc3.r2Data.VectorType = threadParameters1[j].VectorType;
                                            mc3.r2Data.r2status = ar[4].ToString();
                                            mc3.MyValue = ar[4].ToString();

                                            // faultClass15 receives the live entry array and the
                                            // rewritten fault text, in that order, so its handler
                                            // sees the array before the value changes.
                                            ThreadParameterStruct[][] threadParameter = new ThreadParameterStruct[1][];
                                            threadParameter[0] = new ThreadParameterStruct[threadParameters1.Count()];
                                            threadParameter[0] = threadParameters1;
                                            faultClass15.r2Data = threadParameter;
                                            faultClass15.MyValue = ar[5].ToString();

                                        }
                                        // BLM rows go to the BLM table for the month. DeviceName
                                        // and InverterName are not set, so data1 keeps earlier
                                        // values for them.
                                        data1.SQLname = Program.SQLname;
                                        data1.SQLTableName = Program.SQLRealData_BLMSheetName + dateString1;
                                        // When P505 is "2", ar[9] is rescaled by P2000[1]/100. For
                                        // example, 50 with P2000[1] of 600 gives "300.00". P2000
                                        // values must parse as numbers or the conversion throws.
                                        if (threadParameters1[j].P505 == "2")
                                        {
                                            ar[9] = (Convert.ToSingle(ar[9]) * Convert.ToSingle(threadParameters1[j].P2000[1]) / 100f).ToString("0.00");

                                            data1.DatatoMySQL = ar;
                                        }
                                        else
                                        {
                                            data1.DatatoMySQL = ar;
                                        }

                                        data1.Update = false;
                                        // Vdc takes ar[9] after any scaling, on every BLM row,
                                        // published or not. CU entries later in this pass or in
                                        // later passes read it.
                                        Vdc = ar[9].ToString();
                                        if (ar[7].ToString() != "0")
                                        {
                                            EventPublish.DataToProtocols(data1);

                                        }
                                        ar.Clear();
                                    }
                                    #endregion

                                    #region  读取SLM数据
                                    // SLM entries follow the BLM flow: null results are skipped,
                                    // ar[7] gates events and publishing, and there is no local
                                    // try, so errors end the pass.
                                    if (threadParameters1[j].VectorType == "SLM")
                                    {
                                        parameterStruct = threadParameters1[j].parameters;
                                        parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        for (int i = 0; i < parameterReading.Readresult.Count(); i++)
                                        {
                                            if (parameterReading.Readresult[i] == null)
                                            {
                                                Program.logger.WriteLog(parameterReading.log);
                                            }
                                            else
                                            {
                                                ar.Add(parameterReading.Readresult[i]);
                                            }
                                        }
                                        // An ar[7] of "0" skips the fault expansion and the mc4
                                        // and faultClass17 events. The row is then also left
                                        // unpublished below.
                                        if (ar[7].ToString() != "0")
                                        {
                                            ArrayList dataToMySQL1 = new ArrayList();
                                            dataToMySQL1 = ar;


                                            if (ar[5].ToString() != "0")
                                            {
                                                dataToMySQL1[5] = "";
                                                MethodLibrary.ParameterStruct[] parameters1 = new MethodLibrary.ParameterStruct[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters1[i].ParameterNo = "947";
                                                    parameters1[i].ParameterIndex = i;
                                                    parameters1[i].ParameterDataType = "u32";
                                                    parameters1[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }

                                                MethodLibrary.ReadWriteResult parameterReading1 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters1);
                                                // 创建参数数组报并存在异常
                                                MethodLibrary.ParameterStruct[] parameters2 = new MethodLibrary.ParameterStruct[8];

                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters2[i].ParameterNo = "949";
                                                    parameters2[i].ParameterIndex = i;
                                                    parameters2[i].ParameterDataType = "u32";
                                                    parameters2[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }
                                                MethodLibrary.ReadWriteResult parameterReading2 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters2);


                                                for (int i = 0; i < 8; i++)
                                                {
                                                    if (parameterReading1.Readresult[i] == "0")
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        string faultoperation = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 2);
                                                        string faultoperation1 = parameterReading2.Readresult[i];
                                                        string faultoperation2 = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 16).ToUpper();
                                                        string value = "F" + parameterReading1.Readresult[i] + "-" + faultoperation + "/" + faultoperation1 + "/" + faultoperation2;

                                                        dataToMySQL1[5] = dataToMySQL1[5] + value + ":";

                                                    }

                                                }
                                                dataToMySQL1[5] = dataToMySQL1[5].ToString().Substring(0, dataToMySQL1[5].ToString().Length - 1);
                                            }
                                            if (ar[6].ToString() != "0")
                                            {
                                                dataToMySQL1[6] = "A" + dataToMySQL1[6];
                                            }
                                            mc4.r2Data.DataToSQL = dataToMySQL1;
                                            mc4.r2Data.VectorType = threadParameters1[j].VectorType;
                                            mc4.r2Data.r2status = ar[4].ToString();
                                            mc4.MyValue = ar[4].ToString();

                                            ThreadParameterStruct[][] threadParameter = new ThreadParameterStruct[1][];
                                            threadParameter[0] = new ThreadParameterStruct[threadParameters1.Count()];
                                            threadParameter[0] = threadParameters1;
                                            // faultClass17 gets the same live-array wrapper as the
                                            // BLM and CU sections, then the fault text.
                                            faultClass17.r2Data = threadParameter;
                                            faultClass17.MyValue = ar[5].ToString();

                                        }
                                        data1.SQLname = Program.SQLname;
                                        data1.SQLTableName = Program.SQLRealData_SLMSheetName + dateString1;
                                        // When P505 is "2", each column is scaled by its own P2000
                                        // slot: 9, 14 and 15 by [1], 10 by [0], 11 by [2] and 12
                                        // by [4]. All become two-decimal strings, and P2000 needs
                                        // at least five entries.
                                        if (threadParameters1[j].P505 == "2")
                                        {
                                            ar[9] = (Convert.ToSingle(ar[9]) * Convert.ToSingle(threadParameters1[j].P2000[1]) / 100f).ToString("0.00");
                                            ar[10] = (Convert.ToSingle(ar[10]) * Convert.ToSingle(threadParameters1[j].P2000[0]) / 100f).ToString("0.00");
                                            ar[11] = (Convert.ToSingle(ar[11]) * Convert.ToSingle(threadParameters1[j].P2000[2]) / 100f).ToString("0.00");
                                            ar[12] = (Convert.ToSingle(ar[12]) * Convert.ToSingle(threadParameters1[j].P2000[4]) / 100f).ToString("0.00"); ;
                                            ar[14] = (Convert.ToSingle(ar[14]) * Convert.ToSingle(threadParameters1[j].P2000[1]) / 100f).ToString("0.00");
                                            ar[15] = (Convert.ToSingle(ar[15]) * Convert.ToSingle(threadParameters1[j].P2000[1]) / 100f).ToString("0.00");
                                            data1.DatatoMySQL = ar;
                                        }
                                        else
                                        {
                                            data1.DatatoMySQL = ar;
                                        }

                                        data1.Update = false;
                                        // SLM rows set DeviceName and InverterName from the
                                        // header, unlike BLM and CU rows.
                                        data1.DeviceName = ar[0].ToString();
                                        data1.InverterName = ar[1].ToString();
                                        // Vdc takes the scaled ar[9], as in the BLM section,
                                        // whether or not the row is published.
                                        Vdc = ar[9].ToString();
                                        if (ar[7].ToString() != "0")
                                        {
                                            EventPublish.DataToProtocols(data1);

                                        }
                                        ar.Clear();
                                    }
                                    #endregion

                                    #region  读取ALM数据
                                    // ALM entries have their own try, so a failure clears the row
                                    // and moves on to later sections instead of ending the pass.
                                    if (threadParameters1[j].VectorType == "ALM" || threadParameters1[j].VectorType == "ALM_MV")
                                    {
                                        try
                                        {
                                            parameterStruct = threadParameters1[j].parameters;
                                            parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                            if (parameterReading.Readresult[0] == null)
                                            {
                                                Program.logger.WriteLog(parameterReading.log + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].DeviceName + "alm读写错误," + threadParameters1[j].Client.client.Connected);
                                            }
                                            else
                                            {
                                                // Unlike CU, every result is appended as read, the
                                                // last one included. A null first result appends
                                                // nothing, so ar[7] below throws into the catch.
                                                for (int i = 0; i < parameterReading.Readresult.Count(); i++)
                                                    ar.Add(parameterReading.Readresult[i]);

                                            }
                                            // An ar[7] of "0" skips fault expansion and the mc5
                                            // and faultClass13 events. The row is still built but
                                            // not published.
                                            if (ar[7].ToString() != "0")
                                            {
                                                ArrayList dataToMySQL1 = new ArrayList();
                                                dataToMySQL1 = ar;
                                                if (ar[5].ToString() != "0")
                                                {
                                                    dataToMySQL1[5] = "";
                                                    MethodLibrary.ParameterStruct[] parameters1 = new MethodLibrary.ParameterStruct[8];
                                                    for (int i = 0; i < 8; i++)
                                                    {
                                                        parameters1[i].ParameterNo = "947";
                                                        parameters1[i].ParameterIndex = i;
                                                        parameters1[i].ParameterDataType = "u32";
                                                        parameters1[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                    }

                                                    MethodLibrary.ReadWriteResult parameterReading1 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters1);
                                                    // 创建参数数组报并存在异常
                                                    MethodLibrary.ParameterStruct[] parameters2 = new MethodLibrary.ParameterStruct[8];

                                                    for (int i = 0; i < 8; i++)
                                                    {
                                                        parameters2[i].ParameterNo = "949";
                                                        parameters2[i].ParameterIndex = i;
                                                        parameters2[i].ParameterDataType = "u32";
                                                        parameters2[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                    }
                                                    MethodLibrary.ReadWriteResult parameterReading2 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters2);


                                                    for (int i = 0; i < 8; i++)
                                                    {
                                                        if (parameterReading1.Readresult[i] == "0")
                                                        {
                                                            break;
                                                        }
                                                        else
                                                        {
                                                            string faultoperation = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 2);
                                                            string faultoperation1 = parameterReading2.Readresult[i];
                                                            string faultoperation2 = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 16).ToUpper();
                                                            string value = "F" + parameterReading1.Readresult[i] + "-" + faultoperation + "/" + faultoperation1 + "/" + faultoperation2;

                                                            dataToMySQL1[5] = dataToMySQL1[5] + value + ":";

                                                        }

                                                    }
                                                    dataToMySQL1[5] = dataToMySQL1[5].ToString().Substring(0, dataToMySQL1[5].ToString().Length - 1);
                                                }
                                                if (ar[6].ToString() != "0")
                                                {
                                                    dataToMySQL1[6] = "A" + dataToMySQL1[6];
                                                }
                                                mc5.r2Data.DataToSQL = dataToMySQL1;
                                                mc5.r2Data.VectorType = threadParameters1[j].VectorType;
                                                mc5.r2Data.r2status = ar[4].ToString();
                                                mc5.MyValue = ar[4].ToString();
                                                ThreadParameterStruct[][] threadParameter = new ThreadParameterStruct[1][];
                                                threadParameter[0] = new ThreadParameterStruct[threadParameters1.Count()];
                                                threadParameter[0] = threadParameters1;
                                                faultClass13.r2Data = threadParameter;
                                                faultClass13.MyValue = ar[5].ToString();
                                            }

                                            data1.SQLname = Program.SQLname;
                                            data1.SQLTableName = Program.SQLRealData_ALMSheetName + dateString1;
                                            // Same scaling as SLM, plus ar[17], which is also
                                            // scaled by P2000[1]. This needs at least 18 entries
                                            // in ar.
                                            if (threadParameters1[j].P505 == "2")
                                            {
                                                ar[9] = (Convert.ToSingle(ar[9]) * Convert.ToSingle(threadParameters1[j].P2000[1]) / 100f).ToString("0.00");
                                                ar[10] = (Convert.ToSingle(ar[10]) * Convert.ToSingle(threadParameters1[j].P2000[0]) / 100f).ToString("0.00");
                                                ar[11] = (Convert.ToSingle(ar[11]) * Convert.ToSingle(threadParameters1[j].P2000[2]) / 100f).ToString("0.00");
                                                ar[12] = (Convert.ToSingle(ar[12]) * Convert.ToSingle(threadParameters1[j].P2000[4]) / 100f).ToString("0.00");
                                                ar[14] = (Convert.ToSingle(ar[14]) * Convert.ToSingle(threadParameters1[j].P2000[1]) / 100f).ToString("0.00");
                                                ar[15] = (Convert.ToSingle(ar[15]) * Convert.ToSingle(threadParameters1[j].P2000[1]) / 100f).ToString("0.00");
                                                ar[17] = (Convert.ToSingle(ar[17]) * Convert.ToSingle(threadParameters1[j].P2000[1]) / 100f).ToString("0.00");
                                                data1.DatatoMySQL = ar;
                                            }
                                            else
                                            {
                                                data1.DatatoMySQL = ar;
                                            }

                                            data1.Update = false;
                                            data1.DeviceName = ar[0].ToString();
                                            data1.InverterName = ar[1].ToString();
                                            // Vdc takes the scaled ar[9], as in the other power
                                            // sections.
                                            Vdc = ar[9].ToString();
                                            // This topic applies to the ALM row only. The previous
                                            // topic is restored after publishing.
                                            var previousTopic = data1.MQTTtopic;
                                            data1.MQTTtopic = "Realdata_ALM";
                                            if (ar[7].ToString() != "0")
                                            {
                                                EventPublish.DataToProtocols(data1);
                                            }
                                            data1.MQTTtopic = previousTopic;
                                            ar.Clear();
                                        }
                                        catch (Exception e)
                                        {
                                            // Logs the row built so far, joined with commas,
                                            // together with the exception, then clears the row.
                                            Program.logger.WriteLog("ALM读写有误," + string.Join(",", (string[])ar.ToArray(typeof(string))) + e.ToString());
                                            ar.Clear();
                                        }
                                    }
                                    #endregion

                                    #region  读取MM数据
                                    // The MM family reads its parameters in two batches, computes
                                    // current ratios, adds quality and extra columns, and
                                    // publishes to the general real-data table.
                                    if (threadParameters1[j].VectorType == "S120MM" || threadParameters1[j].VectorType == "G120" || threadParameters1[j].VectorType == "G130MM" || threadParameters1[j].VectorType == "G150MM" || threadParameters1[j].VectorType == "GL150MM" || threadParameters1[j].VectorType == "GM150MM" || threadParameters1[j].VectorType == "GH150MM" || threadParameters1[j].VectorType == "V90MM" || threadParameters1[j].VectorType == "SM150MM")
                                    {
                                        // G120 entries have already been through the CU section,
                                        // which cleared ar, so the header is rebuilt here. Other
                                        // MM types still carry the header added at the start of
                                        // the entry. This timestamp comes from DateTime.Now rather
                                        // than the UTC conversion above.
                                        if (threadParameters1[j].VectorType == "G120")
                                        {
                                            ar.Add(threadParameters1[j].DeviceName);
                                            ar.Add(threadParameters1[j].VectorName);
                                            ar.Add(format.Replace("_", "/"));

                                            DateTime rowTime = DateTime.Now.ToLocalTime();
                                            ar.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");

                                        }
                                        // The first batch is the first 15 parameters and the
                                        // second batch is the rest. An entry needs at least 15
                                        // parameters, otherwise this copy loop throws.
                                        parameterStruct = new MethodLibrary.ParameterStruct[15];
                                        for (int i = 0; i < 15; i++)
                                        {

                                            parameterStruct[i] = threadParameters1[j].parameters[i];
                                        }
                                        parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        if (parameterReading.Readresult[0] == null)
                                        {
                                            Program.logger.WriteLog(parameterReading.log + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].DeviceName + "MM1读写错误," + threadParameters1[j].Client.client.Connected);
                                        }
                                        else
                                        {
                                            // All first-batch results are appended, so ar[4] to
                                            // ar[18] hold them when the header was present and
                                            // nothing failed.
                                            for (int i = 0; i < parameterReading.Readresult.Count(); i++)
                                            {
                                                ar.Add(parameterReading.Readresult[i]);
                                            }
                                        }

                                        // The second batch covers every parameter from position 15
                                        // onward, in order.
                                        parameterStruct = new MethodLibrary.ParameterStruct[threadParameters1[j].parameters.Count() - 15];
                                        for (int i = 15; i < threadParameters1[j].parameters.Count(); i++)
                                        {
                                            parameterStruct[i - 15] = threadParameters1[j].parameters[i];
                                        }
                                        parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        if (parameterReading.Readresult[0] == null)
                                        {
                                            Program.logger.WriteLog(parameterReading.log + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].DeviceName + "MM2读写错误," + threadParameters1[j].Client.client.Connected);
                                        }
                                        else
                                        {
                                            // Results from five before the end onward are not
                                            // appended. Indexes 3 to 7 of this batch are still
                                            // used directly below, for the rated currents and
                                            // three trailing columns.
                                            for (int i = 0; i < parameterReading.Readresult.Count() - 5; i++)
                                            {
                                                ar.Add(parameterReading.Readresult[i]);
                                            }
                                        }
                                        // An ar[8] of "0" makes the code disconnect the entry's
                                        // client and reconnect it to the first entry's HostIP with
                                        // two zero arguments. The row is still processed
                                        // afterwards.
                                        if (ar[8].ToString() == "0")
                                        {
                                            logger.WriteLog("断线了，重新连接一次,IP地址" + threadParameters1[0].HostIP + "," + ar[0] + "," + ar[1]);
                                            threadParameters1[j].Client.client.Disconnect();
                                            threadParameters1[j].Client.client.ConnectTo(threadParameters1[0].HostIP, 0, 0);
                                        }
                                        #region 计算MM数据的IRMS电流和激励电流和电机实际电流之比

                                        string RotorRatedCurrent;
                                        string MotorRatedCurrent;
                                        // The rotor rated value is second-batch index 3 as read.
                                        // The motor rated value is second-batch index 4 multiplied
                                        // by the value read from parameter 306; for example, "2"
                                        // and "50" give "100".
                                        RotorRatedCurrent = parameterReading.Readresult[3];

                                        MethodLibrary.ParameterStruct[] iv1 = new MethodLibrary.ParameterStruct[1];
                                        MethodLibrary.ReadWriteResult rc12 = new MethodLibrary.ReadWriteResult();//得到电机额定电流

                                        iv1[0].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                        iv1[0].ParameterNo = "306";
                                        iv1[0].ParameterDataType = "u16";
                                        iv1[0].ParameterIndex = 0;
                                        // rc12 is read for every MM row. If its first result is
                                        // null, calling ToString on it throws into the outer catch
                                        // and ends the pass.
                                        rc12 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, iv1);
                                        float a11 = Convert.ToSingle(parameterReading.Readresult[4]) * Convert.ToSingle(rc12.Readresult[0].ToString());
                                        MotorRatedCurrent = (a11).ToString();

                                        #endregion

                                        // An ar[7] of "0" skips fault expansion and the per-entry
                                        // events, but unlike the other sections the row can still
                                        // be published through ar[25] below.
                                        if (ar[7].ToString() != "0")
                                        {
                                            ArrayList dataToMySQL1 = new ArrayList();
                                            dataToMySQL1 = ar;

                                            if (ar[5].ToString() != "0")
                                            {
                                                dataToMySQL1[5] = "";
                                                MethodLibrary.ParameterStruct[] parameters1 = new MethodLibrary.ParameterStruct[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters1[i].ParameterNo = "947";
                                                    parameters1[i].ParameterIndex = i;
                                                    parameters1[i].ParameterDataType = "u32";
                                                    parameters1[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }

                                                MethodLibrary.ReadWriteResult parameterReading1 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters1);
                                                // 创建参数数组报并存在异常
                                                MethodLibrary.ParameterStruct[] parameters2 = new MethodLibrary.ParameterStruct[8];

                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters2[i].ParameterNo = "949";
                                                    parameters2[i].ParameterIndex = i;
                                                    parameters2[i].ParameterDataType = "u32";
                                                    parameters2[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }
                                                MethodLibrary.ReadWriteResult parameterReading2 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters2);


                                                for (int i = 0; i < 8; i++)
                                                {
                                                    if (parameterReading1.Readresult[i] == "0")
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        string faultoperation = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 2);
                                                        string faultoperation1 = parameterReading2.Readresult[i];
                                                        string faultoperation2 = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 16).ToUpper();
                                                        string value = "F" + parameterReading1.Readresult[i] + "-" + faultoperation + "/" + faultoperation1 + "/" + faultoperation2;

                                                        dataToMySQL1[5] = dataToMySQL1[5] + value + ":";

                                                    }

                                                }
                                                dataToMySQL1[5] = dataToMySQL1[5].ToString().Substring(0, dataToMySQL1[5].ToString().Length - 1);
                                            }
                                            if (ar[6].ToString() != "0")
                                            {
                                                dataToMySQL1[6] = "A" + dataToMySQL1[6];
                                            }
                                            // MM family status goes to the per-entry
                                            // MyClass_All_r2[j] and the fault text to
                                            // faultClasses11[j], so entries in different positions
                                            // keep separate state.
                                            MyClass_All_r2[j].r2Data.r2status = ar[4].ToString();
                                            MyClass_All_r2[j].r2Data.DataToSQL = dataToMySQL1;
                                            MyClass_All_r2[j].r2Data.VectorType = threadParameters1[j].VectorType;
                                            MyClass_All_r2[j].MyValue = ar[4].ToString();
                                            ThreadParameterStruct[][] threadParameter = new ThreadParameterStruct[1][];
                                            threadParameter[0] = new ThreadParameterStruct[threadParameters1.Count()];
                                            threadParameter[0] = threadParameters1;
                                            faultClasses11[j].r2Data = threadParameter;
                                            faultClasses11[j].MyValue = ar[5].ToString();
                                        }
                                        #region 读取质量等级参数
                                        // QualityParameter is a two-column table of parameter
                                        // number and data type, and Length/2 is its row count: 3
                                        // rows give Length 6 and three reads. Only the first
                                        // result is appended, and "0" is appended if the read
                                        // fails.
                                        parameterStruct = new MethodLibrary.ParameterStruct[Program.QualityParameter.Length / 2];
                                        MethodLibrary.ReadWriteResult qualityReading = new MethodLibrary.ReadWriteResult();
                                        for (int i = 0; i < Program.QualityParameter.Length / 2; i++)
                                        {
                                            parameterStruct[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                            parameterStruct[i].ParameterNo = Program.QualityParameter[i, 0];
                                            parameterStruct[i].ParameterDataType = Program.QualityParameter[i, 1];
                                            parameterStruct[i].ParameterIndex = 0;
                                        }
                                        qualityReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        if (qualityReading.success)
                                        {
                                            ar.Add(qualityReading.Readresult[0]);
                                        }
                                        else
                                        {
                                            ar.Add("0");
                                        }

                                        #endregion

                                        #region 计算电机额定和实际电流比和转子和激励实际电流比
                                        float value1 = 0;     //转子和激励实际电流比
                                        float value2 = 0;     //电机额定和实际电流比
                                        // When P505 is "2", ar[12] is rescaled before the ratios,
                                        // so both ratios use the scaled value.
                                        if (threadParameters1[j].P505 == "2")
                                        {
                                            ar[12] = (Convert.ToSingle(ar[12]) * Convert.ToSingle(threadParameters1[j].P2000[2]) / 100f).ToString("0.00");
                                        }
                                        // Each ratio is ar[12] as a percentage of a rated current,
                                        // and a rated value of 0 leaves that ratio at 0. For
                                        // example, ar[12] of 40 with rotor 80 gives "50.00", and
                                        // with motor 100 gives "40.00".
                                        if (Convert.ToSingle(RotorRatedCurrent) != 0)
                                        {
                                            value1 = ((Convert.ToSingle(ar[12]) * 100f) / Convert.ToSingle(RotorRatedCurrent));
                                        }
                                        if (Convert.ToSingle(MotorRatedCurrent) != 0)
                                        {
                                            value2 = ((Convert.ToSingle(ar[12]) * 100f) / Convert.ToSingle(MotorRatedCurrent));
                                        }
                                        ar.Add(value1.ToString("0.00"));
                                        ar.Add(value2.ToString("0.00"));
                                        #endregion
                                        // Second-batch indexes 5, 6 and 7 follow the two ratios at
                                        // the end of the row.
                                        ar.Add(parameterReading.Readresult[5]);
                                        ar.Add(parameterReading.Readresult[6]);
                                        ar.Add(parameterReading.Readresult[7]);
                                        MethodLibrary.ParameterStruct[] tp = new MethodLibrary.ParameterStruct[1];
                                        tp[0].ParameterNo = "252";
                                        tp[0].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                        tp[0].ParameterDataType = "u32";
                                        tp[0].ParameterIndex = 0;
                                        MethodLibrary.ReadWriteResult rc3 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, tp);

                                       
                                            data1.SQLname = Program.SQLname;
                                            data1.SQLTableName = Program.SQLRealDataSheetName + dateString1;
                                            // When P505 is "2": 9 is scaled by P2000[1], 10 and 11
                                            // by [0], 13 and 14 by [3], and 19 and 20 by [2].
                                            // ar[12] was already scaled above.
                                            if (threadParameters1[j].P505 == "2")
                                            {
                                                ar[9] = (Convert.ToSingle(ar[9]) * Convert.ToSingle(threadParameters1[j].P2000[1]) / 100f).ToString("0.00");
                                                ar[10] = (Convert.ToSingle(ar[10]) * Convert.ToSingle(threadParameters1[j].P2000[0]) / 100f).ToString("0.00");
                                                ar[11] = (Convert.ToSingle(ar[11]) * Convert.ToSingle(threadParameters1[j].P2000[0]) / 100f).ToString("0.00");
                                                ar[13] = (Convert.ToSingle(ar[13]) * Convert.ToSingle(threadParameters1[j].P2000[3]) / 100f).ToString("0.00");
                                                ar[14] = (Convert.ToSingle(ar[14]) * Convert.ToSingle(threadParameters1[j].P2000[3]) / 100f).ToString("0.00");
                                                ar[19] = (Convert.ToSingle(ar[19]) * Convert.ToSingle(threadParameters1[j].P2000[2]) / 100f).ToString("0.00");
                                                ar[20] = (Convert.ToSingle(ar[20]) * Convert.ToSingle(threadParameters1[j].P2000[2]) / 100f).ToString("0.00");
                                                data1.DatatoMySQL = ar;
                                            }
                                            else
                                            {
                                                data1.DatatoMySQL = ar;
                                            }
                                            data1.Update = false;
                                            data1.DeviceName = ar[0].ToString();
                                            data1.InverterName = ar[1].ToString();
                                            // Vdc takes ar[9] after any scaling, so later CU
                                            // entries compare the scaled value with 500.
                                            Vdc = ar[9].ToString();
                                            // MM rows are also published when ar[25] is not "0".
                                            // Which reading sits at 25 depends on how many values
                                            // the two batches added.
                                            if (ar[7].ToString() != "0" || ar[25].ToString() != "0")
                                            {
                                                EventPublish.DataToProtocols(data1);
                                            }
                                            ar.Clear();
                                        
                                    }
                                    #endregion

                                    #region  读取SL150MM数据
                                    // SL150MM entries share the MM two-batch flow, with a
                                    // different rated-current source, fixed scaling and extra
                                    // trailing reads.
                                    if (threadParameters1[j].VectorType == "SL150MM")
                                    {
                                        parameterStruct = new MethodLibrary.ParameterStruct[15];
                                        for (int i = 0; i < 15; i++)
                                        {

                                            parameterStruct[i] = threadParameters1[j].parameters[i];
                                        }
                                        parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        if (parameterReading.Readresult[0] == null)
                                        {
                                            Program.logger.WriteLog(parameterReading.log + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].DeviceName + "MM1读写错误," + threadParameters1[j].Client.client.Connected);
                                        }
                                        else
                                        {
                                            for (int i = 0; i < parameterReading.Readresult.Count(); i++)
                                            {
                                                ar.Add(parameterReading.Readresult[i]);
                                            }
                                        }

                                        // As in the MM section, the second batch is every
                                        // parameter from position 15 onward, and results from five
                                        // before the end are dropped.
                                        parameterStruct = new MethodLibrary.ParameterStruct[threadParameters1[j].parameters.Count() - 15];
                                        for (int i = 15; i < threadParameters1[j].parameters.Count(); i++)
                                        {
                                            parameterStruct[i - 15] = threadParameters1[j].parameters[i];
                                        }
                                        parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        if (parameterReading.Readresult[0] == null)
                                        {
                                            Program.logger.WriteLog(parameterReading.log + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].DeviceName + "MM2读写错误," + threadParameters1[j].Client.client.Connected);
                                        }
                                        else
                                        {
                                            for (int i = 0; i < parameterReading.Readresult.Count() - 5; i++)
                                            {
                                                ar.Add(parameterReading.Readresult[i]);
                                            }
                                        }
                                        // A zero at ar[8] makes the code disconnect and reconnect,
                                        // as in the MM section. Processing of the row then
                                        // continues.
                                        if (ar[8].ToString() == "0")
                                        {
                                            logger.WriteLog("断线了，重新连接一次,IP地址" + threadParameters1[0].HostIP + "," + ar[0] + "," + ar[1]);
                                            threadParameters1[j].Client.client.Disconnect();
                                            threadParameters1[j].Client.client.ConnectTo(threadParameters1[0].HostIP, 0, 0);
                                        }
                                        #region 计算MM数据的IRMS电流和激励电流和电机实际电流之比

                                        string RotorRatedCurrent;
                                        string MotorRatedCurrent;
                                        RotorRatedCurrent = parameterReading.Readresult[3];
                                        // Here the motor rated value is index 4 as read, without
                                        // the parameter 306 multiplier used by the MM family.
                                        MotorRatedCurrent = parameterReading.Readresult[4];

                                        #endregion

                                        if (ar[7].ToString() != "0")
                                        {
                                            ArrayList dataToMySQL1 = new ArrayList();
                                            dataToMySQL1 = ar;

                                            if (ar[5].ToString() != "0")
                                            {
                                                dataToMySQL1[5] = "";
                                                MethodLibrary.ParameterStruct[] parameters1 = new MethodLibrary.ParameterStruct[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters1[i].ParameterNo = "947";
                                                    parameters1[i].ParameterIndex = i;
                                                    parameters1[i].ParameterDataType = "u32";
                                                    parameters1[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }

                                                MethodLibrary.ReadWriteResult parameterReading1 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters1);
                                                // 创建参数数组报并存在异常
                                                MethodLibrary.ParameterStruct[] parameters2 = new MethodLibrary.ParameterStruct[8];

                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters2[i].ParameterNo = "949";
                                                    parameters2[i].ParameterIndex = i;
                                                    parameters2[i].ParameterDataType = "u32";
                                                    parameters2[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }
                                                MethodLibrary.ReadWriteResult parameterReading2 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters2);


                                                for (int i = 0; i < 8; i++)
                                                {
                                                    if (parameterReading1.Readresult[i] == "0")
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        string faultoperation = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 2);
                                                        string faultoperation1 = parameterReading2.Readresult[i];
                                                        string faultoperation2 = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 16).ToUpper();
                                                        string value = "F" + parameterReading1.Readresult[i] + "-" + faultoperation + "/" + faultoperation1 + "/" + faultoperation2;

                                                        dataToMySQL1[5] = dataToMySQL1[5] + value + ":";

                                                    }

                                                }
                                                dataToMySQL1[5] = dataToMySQL1[5].ToString().Substring(0, dataToMySQL1[5].ToString().Length - 1);
                                            }
                                            if (ar[6].ToString() != "0")
                                            {
                                                dataToMySQL1[6] = "A" + dataToMySQL1[6];
                                            }
                                            // SL150MM status and fault go to the per-entry
                                            // MyClass_MM[j] and faultClass21[j].
                                            MyClass_MM[j].r2Data.r2status = ar[4].ToString();
                                            MyClass_MM[j].r2Data.DataToSQL = dataToMySQL1;
                                            MyClass_MM[j].r2Data.VectorType = threadParameters1[j].VectorType;
                                            MyClass_MM[j].MyValue = ar[4].ToString();
                                            ThreadParameterStruct[][] threadParameter = new ThreadParameterStruct[1][];
                                            threadParameter[0] = new ThreadParameterStruct[threadParameters1.Count()];
                                            threadParameter[0] = threadParameters1;
                                            faultClass21[j].r2Data = threadParameter;
                                            faultClass21[j].MyValue = ar[5].ToString();
                                        }
                                        #region 读取质量等级参数
                                        parameterStruct = new MethodLibrary.ParameterStruct[Program.QualityParameter.Length / 2];
                                        MethodLibrary.ReadWriteResult qualityReading = new MethodLibrary.ReadWriteResult();

                                        for (int i = 0; i < Program.QualityParameter.Length / 2; i++)
                                        {
                                            parameterStruct[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                            parameterStruct[i].ParameterNo = Program.QualityParameter[i, 0];
                                            parameterStruct[i].ParameterDataType = Program.QualityParameter[i, 1];
                                            parameterStruct[i].ParameterIndex = 0;
                                        }
                                        // Vdc is taken from ar[9] before ar[9] is replaced by the
                                        // parameter 74 reading further down, so Vdc and the
                                        // published column can differ.
                                        Vdc = ar[9].ToString();
                                        qualityReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        if (qualityReading.success)
                                        {
                                            ar.Add(qualityReading.Readresult[0]);
                                        }
                                        else
                                        {
                                            ar.Add("0");
                                        }

                                        #endregion

                                        #region 计算电机额定和实际电流比和转子和激励实际电流比
                                        float value1 = 0;     //转子和激励实际电流比
                                        float value2 = 0;     //电机额定和实际电流比

                                        // ar[12] is scaled by P2000[2] for every SL150MM entry,
                                        // whatever P505 is, and the ratios below use that scaled
                                        // value.
                                        ar[12] = (Convert.ToSingle(ar[12]) * Convert.ToSingle(threadParameters1[j].P2000[2]) / 100f).ToString("0.00");
                                        if (Convert.ToSingle(RotorRatedCurrent) != 0)
                                        {
                                            // Dividing first and multiplying by 100 gives the same
                                            // percentage as in the MM section, up to float
                                            // rounding. For example, 40 against 80 gives "50.00".
                                            value1 = ((Convert.ToSingle(ar[12]) / Convert.ToSingle(RotorRatedCurrent)) * 100f);
                                        }
                                        if (Convert.ToSingle(MotorRatedCurrent) != 0)
                                        {
                                            value2 = ((Convert.ToSingle(ar[12]) / Convert.ToSingle(MotorRatedCurrent)) * 100f);
                                        }
                                        ar.Add(value1.ToString("0.00"));
                                        ar.Add(value2.ToString("0.00"));
                                        #endregion
                                        // Second-batch indexes 5, 6 and 7 follow the ratios at the
                                        // end of the row, as in the MM family.
                                        ar.Add(parameterReading.Readresult[5]);
                                        ar.Add(parameterReading.Readresult[6]);
                                        ar.Add(parameterReading.Readresult[7]);
                                        // Reads parameters 252, 74, 1641 and 390 in one request.
                                        // Results [1], [2] and [3] of rc3 are used below.
                                        MethodLibrary.ParameterStruct[] tp = new MethodLibrary.ParameterStruct[4];
                                        tp[0].ParameterNo = "252";
                                        tp[0].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                        tp[0].ParameterDataType = "u32";
                                        tp[0].ParameterIndex = 0;

                                        tp[1].ParameterNo = "74";
                                        tp[1].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                        tp[1].ParameterDataType = "float";
                                        tp[1].ParameterIndex = 0;

                                        tp[2].ParameterNo = "1641";
                                        tp[2].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                        tp[2].ParameterDataType = "float";
                                        tp[2].ParameterIndex = 0;

                                        tp[3].ParameterNo = "390";
                                        tp[3].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                        tp[3].ParameterDataType = "float";
                                        tp[3].ParameterIndex = 0;
                                        MethodLibrary.ReadWriteResult rc3 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, tp);
                                            data1.SQLname = Program.SQLname;
                                            data1.SQLTableName = Program.SQLRealDataSheetName + dateString1;
                                            // The published ar[9] is the parameter 74 reading. The
                                            // scalings that follow run without checking P505.
                                            ar[9] = rc3.Readresult[1].ToString();
                                            ar[10] = (Convert.ToSingle(ar[10]) * Convert.ToSingle(threadParameters1[j].P2000[0]) / 100f).ToString("0.00");
                                            ar[11] = (Convert.ToSingle(ar[11]) * Convert.ToSingle(threadParameters1[j].P2000[0]) / 100f).ToString("0.00");
                                            ar[13] = (Convert.ToSingle(ar[13]) * Convert.ToSingle(threadParameters1[j].P2000[3]) / 100f).ToString("0.00");
                                            ar[14] = (Convert.ToSingle(ar[14]) * Convert.ToSingle(threadParameters1[j].P2000[3]) / 100f).ToString("0.00");
                                            ar[19] = (Convert.ToSingle(ar[19]) * Convert.ToSingle(threadParameters1[j].P2000[2]) / 100f).ToString("0.00");
                                            ar[20] = (Convert.ToSingle(ar[20]) * Convert.ToSingle(threadParameters1[j].P2000[2]) / 100f).ToString("0.00");
                                            // ar[19] ends up as the 1641 reading times the 390
                                            // reading over 100. For example, 50 and 20 give
                                            // "10.00".
                                            ar[19] = (Convert.ToSingle(rc3.Readresult[2]) * Convert.ToSingle(rc3.Readresult[3]) / 100f).ToString("0.00");
                                            data1.DatatoMySQL = ar;
                                            data1.Update = false;
                                            data1.DeviceName = ar[0].ToString();
                                            data1.InverterName = ar[1].ToString();
                                            // SL150MM rows are published only when ar[7] is not
                                            // "0", with no second gate like the ar[25] check in
                                            // the MM family.
                                            if (ar[7].ToString() != "0")
                                            {
                                                EventPublish.DataToProtocols(data1);
                                            }
                                            ar.Clear();
                                        
                                    }
                                    #endregion

                                    #region  读取直流侧模块数据
                                    // DCM entries read two batches like MM, but insert fixed
                                    // filler values and publish to the same real-data table as MM
                                    // rows.
                                    if (threadParameters1[j].VectorType == "DCM")
                                    {


                                        parameterStruct = new MethodLibrary.ParameterStruct[15];
                                        for (int i = 0; i < 15; i++)
                                        {

                                            parameterStruct[i] = threadParameters1[j].parameters[i];
                                        }
                                        parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        if (parameterReading.Readresult[0] == null)
                                        {
                                            Program.logger.WriteLog(parameterReading.log + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].DeviceName + "MM1读写错误," + threadParameters1[j].Client.client.Connected);
                                        }
                                        else
                                        {
                                            // First-batch results 0 to 10 go to ar[4] to ar[14],
                                            // then "20", result 11, "20", and results 12 to 14.
                                            // ar[15] and ar[17] are therefore always "20", and the
                                            // batch must return at least 15 results.
                                            for (int i = 0; i < 11; i++)
                                            {
                                                ar.Add(parameterReading.Readresult[i]);
                                            }
                                            ar.Add("20");
                                            ar.Add(parameterReading.Readresult[11]);
                                            ar.Add("20");
                                            ar.Add(parameterReading.Readresult[12]);
                                            ar.Add(parameterReading.Readresult[13]);
                                            ar.Add(parameterReading.Readresult[14]);

                                        }
                                        parameterStruct = new MethodLibrary.ParameterStruct[threadParameters1[j].parameters.Count() - 15];
                                        for (int i = 15; i < threadParameters1[j].parameters.Count(); i++)
                                        {
                                            parameterStruct[i - 15] = threadParameters1[j].parameters[i];
                                        }
                                        parameterReading = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameterStruct);
                                        if (parameterReading.Readresult[0] == null)
                                        {
                                            Program.logger.WriteLog(parameterReading.log + "," + threadParameters1[j].VectorName + "," + threadParameters1[j].DeviceName + "MM2读写错误," + threadParameters1[j].Client.client.Connected);
                                        }
                                        else
                                        {
                                            // The second batch adds only index 0, then index 3, or
                                            // "20" in place of index 3 when it reads "0".
                                            ar.Add(parameterReading.Readresult[0]);
                                            if (parameterReading.Readresult[3].ToString() != "0")
                                            {
                                                ar.Add(parameterReading.Readresult[3]);
                                            }
                                            else
                                            {
                                                ar.Add("20");
                                            }

                                        }
                                        // A zero at ar[8] makes the code disconnect and reconnect,
                                        // as in the MM sections.
                                        if (ar[8].ToString() == "0")
                                        {
                                            logger.WriteLog("断线了，重新连接一次,IP地址" + threadParameters1[0].HostIP + "," + ar[0] + "," + ar[1]);
                                            threadParameters1[j].Client.client.Disconnect();
                                            threadParameters1[j].Client.client.ConnectTo(threadParameters1[0].HostIP, 0, 0);
                                        }
                                        #region 计算MM数据的IRMS电流和激励电流和电机实际电流之比

                                        string RotorRatedCurrent;
                                        string MotorRatedCurrent;
                                        // Rated currents come from second-batch indexes 1 and 2 as
                                        // read.
                                        RotorRatedCurrent = parameterReading.Readresult[1];
                                        MotorRatedCurrent = parameterReading.Readresult[2];

                                        #endregion

                                        #region  记录故障数据
                                        if (ar[7].ToString() != "0")
                                        {
                                            ArrayList dataToMySQL1 = new ArrayList();
                                            dataToMySQL1 = ar;

                                            if (ar[5].ToString() != "0")
                                            {
                                                dataToMySQL1[5] = "";
                                                MethodLibrary.ParameterStruct[] parameters1 = new MethodLibrary.ParameterStruct[8];
                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters1[i].ParameterNo = "947";
                                                    parameters1[i].ParameterIndex = i;
                                                    parameters1[i].ParameterDataType = "u32";
                                                    parameters1[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }

                                                MethodLibrary.ReadWriteResult parameterReading1 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters1);
                                                // 创建参数数组报并存在异常
                                                MethodLibrary.ParameterStruct[] parameters2 = new MethodLibrary.ParameterStruct[8];

                                                for (int i = 0; i < 8; i++)
                                                {
                                                    parameters2[i].ParameterNo = "949";
                                                    parameters2[i].ParameterIndex = i;
                                                    parameters2[i].ParameterDataType = "u32";
                                                    parameters2[i].InverterNo = threadParameters1[j].parameters[0].InverterNo;
                                                }
                                                MethodLibrary.ReadWriteResult parameterReading2 = MethodLibrary.ReadInverterParameterwithIndexbyS7(threadParameters1[j].Client, parameters2);


                                                for (int i = 0; i < 8; i++)
                                                {
                                                    if (parameterReading1.Readresult[i] == "0")
                                                    {
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        string faultoperation = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 2);
                                                        string faultoperation1 = parameterReading2.Readresult[i];
                                                        string faultoperation2 = Convert.ToString(long.Parse(parameterReading2.Readresult[i]), 16).ToUpper();
                                                        string value = "F" + parameterReading1.Readresult[i] + "-" + faultoperation + "/" + faultoperation1 + "/" + faultoperation2;

                                                        dataToMySQL1[5] = dataToMySQL1[5] + value + ":";

                                                    }

                                                }
                                                dataToMySQL1[5] = dataToMySQL1[5].ToString().Substring(0, dataToMySQL1[5].ToString().Length - 1);
                                            }
                                            if (ar[6].ToString() != "0")
                                            {
                                                dataToMySQL1[6] = "A" + dataToMySQL1[6];
                                            }
                                            // MyClass_DCM receives ar[4] before the status rewrite
                                            // further down, so its handler sees the value as read.
                                            MyClass_DCM.r2Data.r2status = ar[4].ToString();
                                            MyClass_DCM.r2Data.DataToSQL = dataToMySQL1;
                                            MyClass_DCM.r2Data.VectorType = threadParameters1[j].VectorType;
                                            MyClass_DCM.MyValue = ar[4].ToString();
                                            ThreadParameterStruct[][] threadParameter = new ThreadParameterStruct[1][];
                                            threadParameter[0] = new ThreadParameterStruct[threadParameters1.Count()];
                                            threadParameter[0] = threadParameters1;
                                            faultClass19.r2Data = threadParameter;
                                            faultClass19.MyValue = ar[5].ToString();
                                        }
                                        #endregion
                                        #region 计算电机额定和实际电流比和转子和激励实际电流比

                                        // Vdc is taken from ar[9], which is first-batch result 5
                                        // here.
                                        Vdc = ar[9].ToString();
                                        float value1 = 0;     //转子和激励实际电流比
                                        float value2 = 0;     //电机额定和实际电流比

                                        // The ratios use ar[12], which is first-batch result 8
                                        // here, and a rated value of 0 leaves a ratio at 0.
                                        if (Convert.ToSingle(RotorRatedCurrent) != 0)
                                        {
                                            value1 = (Convert.ToSingle(ar[12]) / Convert.ToSingle(RotorRatedCurrent)) * 100f;
                                        }
                                        if (Convert.ToSingle(MotorRatedCurrent) != 0)
                                        {
                                            value2 = (Convert.ToSingle(ar[12]) / Convert.ToSingle(MotorRatedCurrent)) * 100f;
                                        }
                                        ar.Add(value1.ToString("0.00"));
                                        ar.Add(value2.ToString("0.00"));
                                        // Three fixed "0" entries close the DCM row.
                                        ar.Add("0");
                                        ar.Add("0");
                                        ar.Add("0");
                                        #endregion
                                        // Status values "1" and "2" are published as "0". The
                                        // status event above has already seen the original value.
                                        if (ar[4].ToString() == "1" || ar[4].ToString() == "2")
                                        {
                                            ar[4] = "0";
                                        }
                                        data1.SQLname = Program.SQLname;
                                        data1.SQLTableName = Program.SQLRealDataSheetName + dateString1;

                                        data1.DatatoMySQL = ar;
                                        data1.Update = false;
                                        data1.DeviceName = ar[0].ToString();
                                        data1.InverterName = ar[1].ToString();

                                        if (ar[7].ToString() != "0")
                                        {
                                            EventPublish.DataToProtocols(data1);
                                        }

                                        ar.Clear();

                                    }

                                    #endregion
                                    // Clears the row once more at the end of each entry. Without
                                    // this, an entry whose type matches no section, or a CU entry
                                    // with no CUparameters, would leave its header in ar for the
                                    // next entry.
                                    ar.Clear();
                                }
                                else
                                {
                                    // The reconnect message is logged only while FailT is below
                                    // 100.
                                    FailT = FailT + 1;
                                    if (FailT < 100)
                                    { logger.WriteLog("断线重新连接" + threadParameters1[0].HostIP); }

                                    // Reconnects the first entry's client to its HostIP on each
                                    // failed check. The loop then moves on to the next entry,
                                    // which checks the same client again.
                                    threadParameters1[0].Client.client.ConnectTo(threadParameters1[0].HostIP, 0, 0);

                                }

                            }
                        }
                        catch (Exception e)
                        {
                            // Catches anything that escaped a section and logs it with the table
                            // name and the row built so far. The rest of this pass is abandoned,
                            // and the row is cleared for the next pass.
                            string stackTrace = e.StackTrace;
                            Program.logger.WriteLog(e + "---" + stackTrace + "采集数据出错表格" + data1.SQLTableName + string.Join(",", (string[])ar.ToArray(typeof(string))));
                            ar.Clear();
                        }
                        // A 1 ms pause between passes, after which the loop waits on
                        // Program.envent again.
                        MethodLibrary.Delayms(1);
                    }

                }
            }
        }
    }
}
