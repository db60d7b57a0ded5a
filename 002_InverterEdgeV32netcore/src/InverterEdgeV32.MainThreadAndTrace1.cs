/*
 * Starts and supervises the device reading threads and the auxiliary worker threads, and sets up,
 * checks and records drive traces over S7 connections. Thread trims unconfigured entries, starts
 * one reading thread per non-empty group plus the auxiliary workers, then polls a configuration
 * flag and restarts the process when it reads "1". Trace1Active writes trace settings chosen by
 * inverter type, switches the trace on through parameter 4700, and succeeds when status parameter
 * 4705 reads 1 or 2. The recording methods turn 1024 samples of eight parameters into rows; the
 * batch variant reads each parameter as one block through ReadInverterParameterMaxbyS7Single and
 * inserts all rows in one call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            /// <summary>
            /// Does not return in normal running: after starting the threads it stays in a 5-second
            /// polling loop until a configuration change restarts the process or an exception ends
            /// the method. The hour, minute and second values are used here only to fill the
            /// auxiliary thread argument.
            /// </summary>
            public static void Thread(int hour, int minute, int second)
            {
                //去掉未配置的设备
                for (int i = 0; i < DataToThread.Length; i++)
                {
                    // Entries whose VectorName equals "" are dropped, but a null VectorName is not
                    // equal to "" and stays. Each group array is replaced by a new, possibly
                    // shorter array, so a group can end up empty and is then skipped when threads
                    // are started.
                    List<ThreadParameterStruct> validList = new List<ThreadParameterStruct>();
                    for (int j = 0; j < DataToThread[i].Length; j++)
                    {
                        if (DataToThread[i][j].VectorName != "")
                        {
                            validList.Add(DataToThread[i][j]);
                        }
                    }
                    DataToThread[i] = validList.ToArray();
                }

                // One auxSet value is built here and passed to the auxiliary thread starts below.
                // Its DataToAux field is filled only when at least one group is non-empty.
                ThreadAuxSet auxSet = default(ThreadAuxSet);
                auxSet.hour = hour;
                auxSet.minute = minute;
                auxSet.second = second;
                // There is one slot per group. Slots for empty groups stay null because no thread
                // is created for them.
                System.Threading.Thread[] readThreads = new System.Threading.Thread[DataToThread.Count()];
                // All reading and auxiliary threads run methods of this one ThreadStruct instance,
                // so any instance state it holds is shared among them.
                ThreadStruct threadStruct = new ThreadStruct();
                ParameterizedThreadStart[] auxStarts = new ParameterizedThreadStart[6];
                System.Threading.Thread[] auxThreads = new System.Threading.Thread[6];
                try
                {
                    for (int i = 0; i < DataToThread.Count(); i++)
                    {
                        if (DataToThread[i].Count() != 0)
                        {
                            ThreadParameterStruct[] threadParameters = new ThreadParameterStruct[DataToThread[i].Count()];
                            for (int j = 0; j < DataToThread[i].Count(); j++)
                            {
                                // Each entry is stamped with its group index before it is copied
                                // into the per-thread array, so the reading thread's parameters
                                // carry the number of the group they came from.
                                DataToThread[i][j].ThreadNumber = i;
                                threadParameters[j] = DataToThread[i][j];
                            }
                            auxSet.DataToAux = DataToThread;
                            // Each non-empty group gets its own thread running ThreadReadRealData,
                            // with that group's array as its argument. BelowNormal lowers these
                            // reading threads below the default priority used by the auxiliary
                            // threads.
                            readThreads[i] = new System.Threading.Thread(new ParameterizedThreadStart(threadStruct.ThreadReadRealData));
                            readThreads[i].Priority = ThreadPriority.BelowNormal;
                            readThreads[i].Start(threadParameters);
                            logger.WriteLog("线程" + i.ToString());
                        }
                    }

                    // The auxiliary workers are started only after all reading threads exist, and
                    // they receive the same auxSet argument.
                    auxStarts[0] = new ParameterizedThreadStart(threadStruct.AuxThread);
                    auxThreads[0] = new System.Threading.Thread(auxStarts[0]);
                    auxThreads[0].Start(auxSet);
                    auxStarts[1] = new ParameterizedThreadStart(threadStruct.AuxThread2);
                    auxThreads[1] = new System.Threading.Thread(auxStarts[1]);
                    auxThreads[1].Start(auxSet);
                    auxStarts[2] = new ParameterizedThreadStart(threadStruct.AuxThread3);
                    auxThreads[2] = new System.Threading.Thread(auxStarts[2]);
                    auxThreads[2].Start(auxSet);
                    auxStarts[3] = new ParameterizedThreadStart(threadStruct.ThreadCustomerDefined);
                    auxThreads[3] = new System.Threading.Thread(auxStarts[3]);
                    auxThreads[3].Start(auxSet);
                    auxStarts[4] = new ParameterizedThreadStart(threadStruct.AuxThreadCapacitor);
                    auxThreads[4] = new System.Threading.Thread(auxStarts[4]);
                    auxThreads[4].Start(auxSet);
                    auxStarts[5] = new ParameterizedThreadStart(threadStruct.AuxThread4);
                    auxThreads[5] = new System.Threading.Thread(auxStarts[5]);

                    if (trylicense)
                    {
                        logger.WriteLog("试用版本开始运行");
                    }

                    // loopCount is checked after each 5000 ms delay, and only a value above 100
                    // triggers the check. The first check therefore comes after 102 delays (about
                    // 510 s). Because the counter is then reset to 0 and incremented to 1, later
                    // checks come every 101 delays (about 505 s).
                    int loopCount = 0;
                    while (true)
                    {
                        MethodLibrary.Delayms(5000);
                        if (loopCount > 100)
                        {
                            loopCount = 0;
                            //检查配置是否变化
                            string updateFlag = "";
                            try
                            {
                                // Reads column 15 of the first row of the configuration table. If
                                // the query throws or returns no rows, the error is logged,
                                // updateFlag stays empty and no restart happens in this round.
                                updateFlag = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfig).Rows[0][15].ToString();
                            }
                            catch (Exception ex)
                            {
                                logger.WriteLog(ex.ToString() + "检查配置");
                            }
                            if (updateFlag == "1")
                            {
                                // The flag is written back to 0 before the restart, so the new
                                // process does not find "1" again and restart in a loop. The asset
                                // table is emptied at the same time.
                                MySQL.UpdateLifeDays(SQLname, SQLInverterConfig, "UpdateFlag", "id", "0");
                                MySQL.TruncateTable(SQLname, SQLAsset);
                                boolValue = true;
                                logger.WriteLog("配置发生变化");
                                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                                {
                                    // On Linux a second copy is started by dotnet from this program's
                                    // folder and this process kills itself.
                                    Process.Start("dotnet", Path.Combine(AppContext.BaseDirectory, "InverterEdgeNetCore.dll"));
                                    // Kill ends this process right after the new copy is launched,
                                    // so nothing after this point runs on Linux.
                                    Process.GetCurrentProcess().Kill();
                                }
                                else
                                {
                                    logger.WriteLog("配置发生变化，程序退出");
                                    // On other platforms every running process is examined. The
                                    // first one whose name contains "InverterEdge" triggers the
                                    // restart, and because that path ends in Environment.Exit,
                                    // later processes in the list are never reached.
                                    foreach (Process process in Process.GetProcesses())
                                    {
                                        try
                                        {
                                            if (process.ProcessName.Contains("InverterEdge"))
                                            {
                                                envent.Reset();
                                                for (int i = 0; i < DataToThread.Count(); i++)
                                                {
                                                    for (int j = 0; j < DataToThread[i].Count(); j++)
                                                    {
                                                        // Every device connection in DataToThread is
                                                        // disconnected before the new copy starts. The
                                                        // connection state of each is then logged so the
                                                        // disconnect can be checked.
                                                        DataToThread[i][j].Client.client.Disconnect();
                                                    }
                                                }
                                                for (int i = 0; i < DataToThread.Count(); i++)
                                                {
                                                    for (int j = 0; j < DataToThread[i].Count(); j++)
                                                    {
                                                        logger.WriteLog(i.ToString() + "连接情况" + DataToThread[i][j].Client.client.Connected.ToString());
                                                    }
                                                }
                                                //重新启动程序
                                                string fileName = Process.GetCurrentProcess().MainModule.FileName;
                                                string arguments = "";
                                                // The new copy is started from this process's own
                                                // executable file with no arguments, launched
                                                // through the shell. Environment.Exit then ends this
                                                // process with code 0.
                                                Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = true });
                                                Environment.Exit(0);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // An error for a single process, such as reading the
                                            // name of one that has already exited, is logged, and
                                            // the loop moves on to the next process.
                                            logger.WriteLog("发生异常：" + ex.Message);
                                        }
                                    }
                                }
                            }
                        }
                        loopCount++;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while creating threads or inside the polling loop lands here
                    // and ends the method. Configuration polling then stops, while threads already
                    // started keep running because they are foreground threads.
                    logger.WriteLog(ex.ToString() + "创建线程");
                }
            }

            /// <summary>
            /// Runs the trace setup for one drive. It returns true only when status parameter 4705
            /// reads back as "1" or "2" after the trace is switched on. Fixed delays make it block:
            /// the MM branch waits 5 + 1 + 7 + 1 + 1 + 5 = 20 seconds, and the ALM and SLM branches
            /// wait 8 seconds each, all before any S7 round-trip time.
            /// </summary>
            public static bool Trace1Active(MethodLibrary.S7Struct TraceS7client, int inverterNO, string inverterType, string devicename, string ip)
            {
                logger.WriteLog("trace中" + inverterType + devicename + ip);
                bool result = false;
                bool success1 = false;
                bool success2 = false;
                // S120MM, G150MM and G130MM must match exactly, while any type containing "G120"
                // also takes this branch. ALM and SLM have their own branches; any other type
                // writes nothing and returns false.
                if (inverterType == "S120MM" || 
                    inverterType == "G150MM" || 
                    inverterType == "G130MM" ||
                     inverterType.Contains("G120"))
                {
                    //设set点

                    MethodLibrary.ParameterStruct[] inverterParameters = new MethodLibrary.ParameterStruct[1];
                    // Parameter 4700 is written as 0 before any trace setting is changed. The same
                    // array entry is written again with "1" once all settings are in place.
                    inverterParameters[0].InverterNo = 1;
                    inverterParameters[0].ParameterNo = "4700";
                    inverterParameters[0].ParameterDataType = "i16";
                    inverterParameters[0].ParameterIndex = 0;
                    inverterParameters[0].ParameterValue = "0";
                    MethodLibrary.ReadWriteResult readresult2 = MethodLibrary.WriteParamterbyS7(TraceS7client, inverterParameters[0]);
                    logger.WriteLog("MMP00," + readresult2.success.ToString());
                    MethodLibrary.Delayms(5000);
                    //设set触发
                    MethodLibrary.ParameterStruct[] inverterParametersNew = new MethodLibrary.ParameterStruct[inverterTrace1FaultTriggerMMParameterNo.Count()];
                    for (int i = 0; i < inverterTrace1FaultTriggerMMParameterNo.Count(); i++)
                    {
                        inverterParametersNew[i].InverterNo = 1;
                        inverterParametersNew[i].ParameterNo = inverterTrace1SettingSignalParameterNo[i, 0];
                        inverterParametersNew[i].ParameterDataType = inverterTrace1SettingSignalParameterNo[i, 1];
                        inverterParametersNew[i].ParameterIndex = Convert.ToInt32(inverterTrace1SettingSignalParameterNo[i, 2]);
                        // Each trigger value packs three fields into one integer by joining binary
                        // strings: the source parameter number, then the object number in 6 bits,
                        // then the index in 10 bits. For example, source 2139 with object 2 and
                        // index 0 gives 2139 × 65536 + 2 × 1024 + 0 = 140,183,552.
                        string parameterNo = Convert.ToString(Convert.ToInt32(inverterTrace1FaultTriggerMMParameterNo[i]), 2);
                        // PadLeft only widens the string. An inverterNO above 63 has more than 6
                        // binary digits, so it pushes the parameter number further left instead of
                        // being cut.
                        string objectNo = Convert.ToString(inverterNO, 2).PadLeft(6, '0');
                        string parameterIndex = Convert.ToString(0, 2).PadLeft(10, '0');
                        // Convert.ToInt32 in base 2 accepts at most 32 digits. Source numbers from
                        // 32768 to 65535 give exactly 32 digits and a negative value, and larger
                        // numbers throw OverflowException. This method has no catch, so that
                        // exception reaches the caller.
                        inverterParametersNew[i].ParameterValue = Convert.ToInt32(parameterNo + objectNo + parameterIndex, 2).ToString();
                    }
                    MethodLibrary.Delayms(1000);
                    MethodLibrary.ReadWriteResult readresult3 = (MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParametersNew));
                    logger.WriteLog("MMP30," + readresult3.success.ToString());

                    MethodLibrary.ParameterStruct[] inverterParameters6 = new MethodLibrary.ParameterStruct[1];
                    inverterParameters6[0] = new MethodLibrary.ParameterStruct();
                    inverterParameters6[0].InverterNo = 1;
                    inverterParameters6[0].ParameterDataType = "float";
                    inverterParameters6[0].ParameterNo = "4720";
                    inverterParameters6[0].ParameterIndex = 0;
                    // Reads parameter 4720 as a float at index 0 before the trace settings are
                    // written.
                    MethodLibrary.ReadWriteResult readX = MethodLibrary.ReadInverterParameterwithIndexbyS7(TraceS7client, inverterParameters6);
                   
//开始设参数
                    for (int i = 0; i < 7; i++)
                    {

                        // Rows 0 to 6 of the settings table are written one at a time, each after
                        // a 1-second pause and each logged with its parameter number. Their
                        // results do not count toward success1.
                        MethodLibrary.ParameterStruct[] inverterParameters2 = new MethodLibrary.ParameterStruct[1];
                        inverterParameters2[0] = new MethodLibrary.ParameterStruct();
                        inverterParameters2[0].InverterNo = 1;
                        inverterParameters2[0].ParameterNo = inverterTrace1SettingParameterNo[i, 0];
                        inverterParameters2[0].ParameterDataType = inverterTrace1SettingParameterNo[i, 1];
                        inverterParameters2[0].ParameterIndex = 0;
                        inverterParameters2[0].ParameterValue = inverterTrace1SettingParameterValue[i];
                        MethodLibrary.Delayms(1000);	

                        MethodLibrary.ReadWriteResult readresult2A = MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters2);
                        logger.WriteLog("MMp10,"+ inverterParameters2[0].ParameterNo + readresult2A.success.ToString());
                    }


                    //开始设参数
                    MethodLibrary.ParameterStruct[] inverterParameters4 = new MethodLibrary.ParameterStruct[1];
                    inverterParameters4[0] = new MethodLibrary.ParameterStruct();
                    inverterParameters4[0].InverterNo = 1;
                    inverterParameters4[0].ParameterNo = "4711";
                    inverterParameters4[0].ParameterIndex = 0;
                    inverterParameters4[0].ParameterDataType = "u32";

                    // Parameter 4711 gets a packed u32 value from source 2139, object inverterNO
                    // and index 3. For inverterNO 2 that is 2139 × 65536 + 2 × 1024 + 3 =
                    // 140,183,555.
                    string parameterNo2 = Convert.ToString(Convert.ToInt32("2139"), 2);
                    string objectNo2 = Convert.ToString(inverterNO, 2).PadLeft(6, '0');
                    string parameterIndex2 = Convert.ToString(3, 2).PadLeft(10, '0');

                    inverterParameters4[0].ParameterValue = Convert.ToInt32(parameterNo2 + objectNo2 + parameterIndex2, 2).ToString();
                    MethodLibrary.Delayms(1000);
                    MethodLibrary.ReadWriteResult readresult4A = (MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters4));
                    logger.WriteLog("MMtrace,11" + readresult4A.success.ToString());

                    // Reuses the 4700 entry from the start with its value changed to "1". The
                    // result of this write is not checked.
                    inverterParameters[0].ParameterValue = "1";
                    MethodLibrary.Delayms(1000);
                    MethodLibrary.WriteParamterbyS7(TraceS7client, inverterParameters[0]);

                    //判断trace启停

                    MethodLibrary.Delayms(5000);
                    //读写参数
                    MethodLibrary.ParameterStruct[] inverterParameters3 = new MethodLibrary.ParameterStruct[1];
                    inverterParameters3[0].InverterNo = 1;
                    inverterParameters3[0].ParameterNo = "4705";
                    inverterParameters3[0].ParameterDataType = "i16";

                    inverterParameters3[0].ParameterIndex = 0;

                    // After a 5-second wait, status parameter 4705 is read. Only the strings "1"
                    // or "2" at index 0 set result to true; any other reading leaves it false.
                    MethodLibrary.ReadWriteResult readresult3A = (MethodLibrary.ReadInverterParameterwithIndexbyS7(TraceS7client, inverterParameters3));
                    logger.WriteLog(DateTime.Now.ToString()+"MMr4705ok," + readresult3A.success.ToString() + "," + readresult3A.Readresult[0]);
                    if (readresult3A.Readresult[0] == "2" || readresult3A.Readresult[0] == "1")
                    {
                        result = true;
                    }

                    // success1 reflects only the 4700=0 write, the trigger write and the 4711
                    // write. It is logged but does not change the return value.
                    if (readresult2.success && readresult4A.success && readresult3.success)
                    {
                        success1 = true;
                    }


                }




                // Follows the same order as the MM branch: 4700 to 0, trigger signals, settings,
                // 4700 to 1, then the status check. Here 4700 goes through the batch write call,
                // and all settings are sent in one request.
                if (inverterType == "ALM")
                {
                    MethodLibrary.ParameterStruct[] inverterParameters = new MethodLibrary.ParameterStruct[1];
                    inverterParameters[0].InverterNo = 1;
                    inverterParameters[0].ParameterNo = "4700";
                    inverterParameters[0].ParameterDataType = "i16";
                    inverterParameters[0].ParameterIndex = 0;
                    inverterParameters[0].ParameterValue = "0";
                    MethodLibrary.Delayms(1000);
                    MethodLibrary.ReadWriteResult readresult3 = MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters);
                    logger.WriteLog("LMP4700," + readresult3.success.ToString());
                    //设set触发
                    MethodLibrary.ParameterStruct[] inverterParameters4 = new MethodLibrary.ParameterStruct[inverterTrace1FaultTriggerLMParameterNo.Count()];
                    for (int i = 0; i < inverterTrace1FaultTriggerLMParameterNo.Count(); i++)
                    {
                        inverterParameters4[i].InverterNo = 1;
                        inverterParameters4[i].ParameterNo = inverterTrace1SettingSignalParameterNo[i, 0];
                        inverterParameters4[i].ParameterDataType = inverterTrace1SettingSignalParameterNo[i, 1];
                        inverterParameters4[i].ParameterIndex = Convert.ToInt32(inverterTrace1SettingSignalParameterNo[i, 2]);
                        string parameterNo = Convert.ToString(Convert.ToInt32(inverterTrace1FaultTriggerLMParameterNo[i]), 2);
                        string objectNo = Convert.ToString(inverterNO, 2).PadLeft(6, '0');
                        string parameterIndex = Convert.ToString(0, 2).PadLeft(10, '0');
                        inverterParameters4[i].ParameterValue = Convert.ToInt32(parameterNo + objectNo + parameterIndex, 2).ToString();
                    }
                    MethodLibrary.Delayms(1000);
                    MethodLibrary.ReadWriteResult readresult4 = MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters4);
                    logger.WriteLog("LMP4730," + readresult4.success.ToString());

                    //开始设参数
                    MethodLibrary.ParameterStruct[] inverterParameters2 = new MethodLibrary.ParameterStruct[inverterTrace1FaultTriggerLMParameterNo.Count()];
                    // The settings table is treated as three columns per row, so Length / 3 is the
                    // row count; for example, a 24-element table gives 8 rows.
                    for (int i = 0; i < inverterTrace1SettingParameterNo.Length / 3; i++)
                    {
                        inverterParameters2[i].InverterNo = 1;
                        inverterParameters2[i].ParameterNo = inverterTrace1SettingParameterNo[i, 0];
                        inverterParameters2[i].ParameterDataType = inverterTrace1SettingParameterNo[i, 1];
                        inverterParameters2[i].ParameterIndex = Convert.ToInt32(inverterTrace1SettingParameterNo[i, 2]);
                        inverterParameters2[i].ParameterValue = inverterTrace1SettingParameterValue[i];
                    }
                    string parameterNo2 = Convert.ToString(Convert.ToInt32("2139"), 2);
                    string objectNo2 = Convert.ToString(inverterNO, 2).PadLeft(6, '0');
                    string parameterIndex2 = Convert.ToString(3, 2).PadLeft(10, '0');
                    // The last settings row is overwritten with the packed value for source 2139,
                    // object inverterNO and index 3. This is the same value the MM branch writes
                    // to 4711.
                    inverterParameters2[inverterTrace1SettingParameterNo.Length / 3 - 1].ParameterValue = Convert.ToInt32(parameterNo2 + objectNo2 + parameterIndex2, 2).ToString();
                    // Unlike the MM branch, all settings rows go in a single batch write with no
                    // pauses between them.
                    MethodLibrary.ReadWriteResult readresult2 = MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters2);
                    logger.WriteLog("LMp4710," + readresult2.success.ToString());

                    inverterParameters[0].ParameterValue = "1";
                    MethodLibrary.Delayms(1000);
                    MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters);

                    //判断trace启停

                    MethodLibrary.Delayms(5000);
                    //读写参数
                    MethodLibrary.ParameterStruct[] inverterParameters3 = new MethodLibrary.ParameterStruct[1];
                    inverterParameters3[0].InverterNo = 1;
                    inverterParameters3[0].ParameterNo = "4705";
                    inverterParameters3[0].ParameterDataType = "i16";
                    inverterParameters3[0].ParameterIndex = 0;

                    MethodLibrary.ReadWriteResult readresult3A = (MethodLibrary.ReadInverterParameterwithIndexbyS7(TraceS7client, inverterParameters3));
                    logger.WriteLog("ALMr4705ok," + readresult3A.success.ToString() + readresult3A.Readresult[0]);
                    if (readresult3A.Readresult[0] == "2" || readresult3A.Readresult[0] == "1")
                    {
                        result = true;
                    }
                    // success2 is set from the three checked writes; the final 4700 write is not
                    // part of it.
                    if (readresult3.success && readresult2.success && readresult4.success)
                    {
                        success2 = true;
                    }
                }
                // Uses its own fixed trigger sources and setting values instead of the shared
                // trigger list and value table.
                if (inverterType == "SLM")
                {
                    MethodLibrary.ParameterStruct[] inverterParameters = new MethodLibrary.ParameterStruct[1];
                    inverterParameters[0].InverterNo = 1;
                    inverterParameters[0].ParameterNo = "4700";
                    inverterParameters[0].ParameterDataType = "i16";
                    inverterParameters[0].ParameterIndex = 0;
                    inverterParameters[0].ParameterValue = "0";
                    MethodLibrary.Delayms(1000);
                    MethodLibrary.ReadWriteResult readresult3 = MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters);
                    logger.WriteLog("LMP4700," + readresult3.success.ToString());
                    //设set触发
                    string[] aux = { "3661", "3662", "68", "3405" };
                    // Eight trigger slots are written: the first four carry the packed values of
                    // the aux sources, and the remaining four are set to 0.
                    MethodLibrary.ParameterStruct[] inverterParameters4 = new MethodLibrary.ParameterStruct[8];
                    for (int i = 0; i < aux.Count(); i++)
                    {
                        inverterParameters4[i].InverterNo = 1;
                        inverterParameters4[i].ParameterNo = inverterTrace1SettingSignalParameterNo[i, 0];
                        inverterParameters4[i].ParameterDataType = inverterTrace1SettingSignalParameterNo[i, 1];
                        inverterParameters4[i].ParameterIndex = Convert.ToInt32(inverterTrace1SettingSignalParameterNo[i, 2]);
                        string parameterNo = Convert.ToString(Convert.ToInt32(aux[i]), 2);
                        string objectNo = Convert.ToString(inverterNO, 2).PadLeft(6, '0');
                        string parameterIndex = Convert.ToString(0, 2).PadLeft(10, '0');
                        inverterParameters4[i].ParameterValue = Convert.ToInt32(parameterNo + objectNo + parameterIndex, 2).ToString();

                    }
                    // Slots from aux.Count() up to 7 get parameter number 4730 + i, so slot 4 is
                    // 4734 and slot 7 is 4737, each written as u32 0.
                    for (int i = aux.Count(); i < 8; i++)
                    {
                        inverterParameters4[i].InverterNo = 1;
                        inverterParameters4[i].ParameterNo = (4730 + i).ToString();
                        inverterParameters4[i].ParameterDataType = "u32";
                        inverterParameters4[i].ParameterIndex = 0;
                        inverterParameters4[i].ParameterValue = "0";
                    }
                    MethodLibrary.Delayms(1000);
                    MethodLibrary.ReadWriteResult readresult4 = MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters4);
                    logger.WriteLog("LMP4730," + readresult4.success.ToString());

                    //开始设参数
                    MethodLibrary.ParameterStruct[] inverterParameters2 = new MethodLibrary.ParameterStruct[inverterTrace1SettingParameterNo.Length / 3];


                    // Values for the settings rows are taken in order from this list; only the
                    // first Length / 3 entries are used.
                    string[] auxs = { "6", "8", "8", "4", "2000", "-1000", "4", "0" };

                    for (int i = 0; i < inverterTrace1SettingParameterNo.Length / 3; i++)
                    {
                        inverterParameters2[i].InverterNo = 1;
                        inverterParameters2[i].ParameterNo = inverterTrace1SettingParameterNo[i, 0];
                        inverterParameters2[i].ParameterDataType = inverterTrace1SettingParameterNo[i, 1];
                        inverterParameters2[i].ParameterIndex = Convert.ToInt32(inverterTrace1SettingParameterNo[i, 2]);
                        inverterParameters2[i].ParameterValue = auxs[i];
                    }

                    string parameterNo2 = Convert.ToString(Convert.ToInt32("2139"), 2);
                    string objectNo2 = Convert.ToString(inverterNO, 2).PadLeft(6, '0');
                    string parameterIndex2 = Convert.ToString(0, 2).PadLeft(10, '0');
                    // Here the last settings row is packed with index 0, where the MM and ALM
                    // branches use index 3. For inverterNO 2 this gives 2139 × 65536 + 2 × 1024 =
                    // 140,183,552.
                    inverterParameters2[inverterTrace1SettingParameterNo.Length / 3 - 1].ParameterValue = Convert.ToInt32(parameterNo2 + objectNo2 + parameterIndex2, 2).ToString();
                    MethodLibrary.ReadWriteResult readresult2 = MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters2);
                    logger.WriteLog("LMp4710," + readresult2.success.ToString());

                    inverterParameters[0].ParameterValue = "1";
                    MethodLibrary.Delayms(1000);
                    MethodLibrary.WriteInverterParameterwithIndexbyS7(TraceS7client, inverterParameters);

                    //判断trace启停

                    MethodLibrary.Delayms(5000);
                    //读写参数
                    MethodLibrary.ParameterStruct[] inverterParameters3 = new MethodLibrary.ParameterStruct[1];
                    inverterParameters3[0].InverterNo = 1;
                    inverterParameters3[0].ParameterNo = "4705";
                    inverterParameters3[0].ParameterDataType = "i16";

                    inverterParameters3[0].ParameterIndex = 0;

                    MethodLibrary.ReadWriteResult readresult3A = (MethodLibrary.ReadInverterParameterwithIndexbyS7(TraceS7client, inverterParameters3));
                    logger.WriteLog("SLMr4705ok," + readresult3A.success.ToString() + readresult3A.Readresult[0]);
                    if (readresult3A.Readresult[0] == "2" || readresult3A.Readresult[0] == "1")
                    {
                        result = true;
                    }

                    if (readresult3.success && readresult2.success && readresult4.success)
                    {
                        success2 = true;
                    }

                }
                // success2 is shared by the ALM and SLM branches and is logged under the label LM.
                // The message is written only when all checked writes of at least one branch
                // succeeded.
                if (success1 || success2)
                {

                    logger.WriteLog("Trace参数写入成功 S120MM" + success1.ToString() + " LM" + success2.ToString()
                    );
                }


                // The return value depends only on the 4705 status read, not on whether the writes
                // succeeded.
                if (result)
                {
                    logger.WriteLog("Trace1设置成功" + inverterType + " inverterNO=" + inverterNO.ToString() + " " + devicename);
                }
                else
                {
                    logger.WriteLog("Trace1设置失败" + inverterType + " inverterNO=" + inverterNO.ToString() + " " + devicename);
                }
                return result;
            }
            //定义触发记录，并将记录写入数据库
           
            /// <summary>
            /// 记录trace数据
            /// </summary>
            /// <param name="InverterS7client"></param>
            public static void RecordInverterFaultTriggerTraceData(MethodLibrary.S7Struct InverterS7client, string DeviceName,
                 string InverterName, string InverterType)
            {
                //记录trace数据
                Stopwatch sw = new Stopwatch();
                //开始计时 
                sw.Start();
                // One row list is reused for all 1024 samples: it is filled, passed to
                // DataToProtocols, then cleared before the next sample. Anything that keeps the
                // reference after that call will see the list change.
                ArrayList alist = new ArrayList();
                EventPublish.DataToProtocolStruct trace1StrucData = new EventPublish.DataToProtocolStruct();
                try
                {
                    // Each pass reads sample i of every record parameter, so the 1024 passes make
                    // 1024 separate S7 read requests.
                    for (int i = 0; i < 1024; i++)
                    {

                        alist.Add(DeviceName);
                        alist.Add(InverterName);

                        alist.Add(DateTime.Now.ToLocalTime().ToString("yyyy'/'MM'/'dd"));
                        DateTime rowTime = DateTime.Now.ToLocalTime();
                        // The time is written as HH:mm:ss, a space, the millisecond count and
                        // "ms". For example, 14:03:07 with 45 ms gives "14:03:07 45ms"; the
                        // milliseconds are not zero-padded.
                        alist.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");
                        // The request array has eight slots. The loop fills one slot per entry of
                        // inverterTrace1RecordParameterNo, each read as a float at index i.
                        MethodLibrary.ParameterStruct[] tempwrite = new MethodLibrary.ParameterStruct[8];

                        MethodLibrary.ReadWriteResult tempResult1 = new MethodLibrary.ReadWriteResult();
                        for (int j = 0; j < inverterTrace1RecordParameterNo.Length; j++)
                        {
                            tempwrite[j].InverterNo = 1;
                            tempwrite[j].ParameterNo = inverterTrace1RecordParameterNo[j];
                            tempwrite[j].ParameterDataType = "float";
                            tempwrite[j].ParameterIndex = i;
                        }
                        tempResult1 = (MethodLibrary.ReadInverterParameterwithIndexbyS7(InverterS7client, tempwrite));


                        // Eight values are appended after the four text columns, giving twelve
                        // columns per row.
                        for (int j = 0; j < 8; j++)
                        {
                            alist.Add(tempResult1.Readresult[j]);
                        }

                        // Only the three exact MM type names go to the inverter fault table. Every
                        // other type, including G120 types, goes to the infeed fault table, unlike
                        // the batch method below.
                        if (InverterType == "S120MM" || InverterType == "G150MM" || InverterType == "G130MM")
                        {
                            trace1StrucData.SQLname = SQLname;
                            trace1StrucData.SQLTableName = SQLinverterFaultSheetName;
                            trace1StrucData.DatatoMySQL = alist;
                            trace1StrucData.Update = false;

                            EventPublish.DataToProtocols(trace1StrucData);
                        }
                        else
                        {
                            trace1StrucData.SQLname = SQLname;
                            trace1StrucData.SQLTableName = SQLInfeedFaultSheetName;
                            trace1StrucData.DatatoMySQL = alist;
                            trace1StrucData.Update = false;
                            EventPublish.DataToProtocols(trace1StrucData);
                        }



                        alist.Clear();
                    }
                }
                catch (Exception e)
                {
                    // An exception stops the remaining samples. Rows already passed to
                    // DataToProtocols stay sent, and the completion message below is still logged.
                    logger.WriteLog(e.ToString() + "Trace数据记录有误");
                }
                logger.WriteLog("写入trace数据" + DeviceName + " " + InverterName + " " + InverterType);

                sw.Stop();

                string elapsedMilliseconds = sw.ElapsedMilliseconds.ToString();
            }



            /// <summary>
            /// Records the same kind of trace as the method above, but reads each of the parameters
            /// 4740 to 4747 as one block of 1024 values and then writes all rows with a single
            /// batch insert.
            /// </summary>
            public static void RecordInverterFaultTriggerTraceDataByAll(MethodLibrary.S7Struct InverterS7client, string DeviceName,
                 string InverterName, string InverterType)
            {
                ArrayList alist = new ArrayList();
                EventPublish.DataToProtocolStruct trace1StrucData =
                new EventPublish.DataToProtocolStruct();
                int totalNumber = 1024;
                MethodLibrary.ReadWriteResult[] readresult = new MethodLibrary.ReadWriteResult[8];
                MethodLibrary.ParameterStruct[] paramterS7 = new MethodLibrary.ParameterStruct[8];
                List<string> aaa = new List<string>();
                try
                {
                    // The request for parameter 4740 + i covers indices 0 to 1023 of that
                    // parameter, so eight requests take the place of the 1024 requests made by the
                    // per-sample method.
                    for(int i=0;i<8;i++)
                    {
                        readresult[i] = new MethodLibrary.ReadWriteResult();
                        paramterS7[i] = new MethodLibrary.ParameterStruct();
                        paramterS7[i].InverterNo = 1;
                        paramterS7[i].ParameterDataType = "float";
                        paramterS7[i].ParameterNo = (4740 + i).ToString();
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        readresult[i] = ReadInverterParameterMaxbyS7Single(InverterS7client, paramterS7[i], 0, totalNumber);
                    }



                    // Rows are built only after all reads have finished. The date and time columns
                    // therefore mark when each row was built, not when the sample was taken, and
                    // they all fall close together.
                    for (int i = 0; i < totalNumber; i++)
                    {

                        alist.Add(DeviceName);
                        alist.Add(InverterName);

                        alist.Add(DateTime.Now.ToLocalTime().ToString("yyyy'/'MM'/'dd"));
                        DateTime rowTime = DateTime.Now.ToLocalTime();
                        alist.Add(string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond.ToString() + "ms");

                        for (int j = 0; j < 8; j++)
                        {
                            // A missing value is logged with its sample index and left out, so
                            // that row has fewer than eight value columns.
                            if (readresult[j].Readresult[i] != null)
                            {
                                alist.Add(readresult[j].Readresult[i]);
                            }
                            else
                            {
                                logger.WriteLog("读取trace错误，" + i.ToString());
                            }

                        }
                        // Each row becomes one comma-joined string. ToArray(typeof(string)) needs
                        // every element to be a string, which holds because only names, formatted
                        // times and read strings are added.
                        aaa.Add(String.Join(",", (string[])alist.ToArray(typeof(string))));

                        alist.Clear();
                    }
                    // "yyyy_MM_dd" cut to its first 7 characters leaves the four-digit year, an
                    // underscore and the two-digit month, which is appended to the table name.
                    string yearmonth =
                    DateTime.Now.ToLocalTime().ToString("yyyy_MM_dd").Substring(0, 7);
                    // Here types containing G120 go to the inverter fault table along with the
                    // three MM names; all other types go to the infeed fault table.
                    if (InverterType == "S120MM" || 
                        InverterType == "G150MM" || 
                        InverterType == "G130MM" ||
                        InverterType.Contains("G120"))
                    {

                        MySQL.BatchSQL(SQLname, SQLinverterFaultSheetName + yearmonth, aaa);
                    }
                    else
                    {

                        MySQL.BatchSQL(SQLname, SQLInfeedFaultSheetName + yearmonth, aaa);
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including an exception from the batch insert, is logged and the
                    // rows are not retried.
                    logger.WriteLog("读取故障trace数据错误：" + e);
                }
            }

            /// <summary>
            /// Reads indexnumber consecutive 4-byte entries of one parameter, starting at
            /// StartIndex, in a single ReadDrvArea call, and returns them as strings formatted by
            /// ParameterDataType. On success, Readresult holds one string per index; on a non-zero
            /// return code, Readresult is not set and success is false.
            /// </summary>
            public static MethodLibrary.ReadWriteResult ReadInverterParameterMaxbyS7Single(MethodLibrary.S7Struct ClientName, MethodLibrary.ParameterStruct Paramters, int StartIndex, int indexnumber)
            {
                ArrayList aList = new ArrayList();
                MethodLibrary.ReadWriteResult result = new MethodLibrary.ReadWriteResult();
                result = new MethodLibrary.ReadWriteResult();
                string debugString = "读参数" + ClientName.ToString();
                int res;
                bool success_log;
                // Four bytes are reserved per index regardless of data type; for example, 1024
                // indices need 4096 bytes.
                byte[] bytesValue = new byte[indexnumber * 4];

                try
                {
                    //参数名，西门子对应db块号 ，参数序号index索引号，Data数据 大数据块
                    int resultA = ClientName.client.ReadDrvArea(Paramters.InverterNo,
                       Convert.ToInt32(Paramters.ParameterNo),
                        StartIndex,
                        indexnumber,
                       8, bytesValue);
                    // A return code of 0 means the read succeeded. Any other code is logged
                    // together with the client's error text for that code.
                    if (resultA == 0)
                    {
                        string[] strresult = new string[indexnumber];
                        res = 0;
                        success_log = true;
                        for (int i = 0; i < indexnumber; i++)
                        {
                            byte[] data = new byte[4];
                            for (int datanumber = 0; datanumber < 4; datanumber++)
                            {
                                data[datanumber] = bytesValue[datanumber + 4 * i];
                            }
                            // The four bytes arrive most significant first, and reversing them
                            // lets BitConverter read them on a little-endian machine. For 16-bit
                            // types the value comes from the low half: bytes 00 00 01 2C become 2C
                            // 01 00 00 and read as 300.
                            Array.Reverse(data);

                            // A data type string that matches none of these checks leaves that
                            // index null, which the batch method then logs as a read error.
                            if (Paramters.ParameterDataType == "i16")
                            {
                                Int16 value = BitConverter.ToInt16(data, 0);
                                strresult[i] = (value.ToString());
                            }
                            if (Paramters.ParameterDataType == "u16")
                            {
                                UInt16 value = BitConverter.ToUInt16(data, 0);
                                strresult[i] = (value.ToString());
                            }
                            if (Paramters.ParameterDataType == "i32")
                            {

                                Int32 value = BitConverter.ToInt32(data, 0);
                                strresult[i] = (value.ToString());
                            }
                            if (Paramters.ParameterDataType == "u32")
                            {
                                UInt32 value = BitConverter.ToUInt32(data, 0);
                                strresult[i] = (value.ToString());
                            }
                            // Floats are widened to double only so they can be formatted with four
                            // decimals; for example, bytes 3F 80 00 00 give "1.0000". The
                            // formatting uses the current culture, so the decimal separator
                            // follows the machine's settings.
                            if (Paramters.ParameterDataType == "float")
                            {
                                Double value = BitConverter.ToSingle(data, 0);
                                strresult[i] = (value.ToString("0.0000"));
                            }
                        }
                        result.Readresult = strresult;
                    }
                    else
                    {
                        success_log = false;
                        debugString = ClientName.client?.ToString() + "," + Paramters.ParameterNo + "," + Paramters.InverterNo.ToString() + "参数读写错误,函数" + "ReadInverterParameterwithIndexbyS7";
                        res = 1;
                        logger.WriteLog("批量读取参数失败，result值是：" + resultA.ToString()
                            + ClientName.client.ErrorText(resultA) + "对象号："
                        + Paramters.InverterNo.ToString() + "参数号：" + Convert.ToInt32(Paramters.ParameterNo).ToString()
                        + "数量，" + indexnumber.ToString()); ;
                    }
                    // success and result are set only when ReadDrvArea returns without throwing.
                    // After an exception, the returned object keeps its freshly constructed
                    // values.
                    result.success = success_log;
                    result.result = res;
                }
                catch (Exception e)
                {
                    logger.WriteLog("批量读参数错误" + e.ToString() + "," + ClientName.client?.ToString());
                }

                return result;

            }

        }
    }
}
