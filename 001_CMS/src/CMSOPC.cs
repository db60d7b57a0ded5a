/*
 * Collects machine vibration data from OPC UA modules into monthly MySQL tables and keeps the
 * service running. Main2 waits for rows in the asset table, connects one client per module, blocks
 * until the licence check passes, creates and prunes monthly tables, then starts the worker
 * threads. All workers share one ThreadStructData array, so a client replaced after a reconnect in
 * one thread is seen by the others. RealThread and ProcessThread poll every module about once a
 * second, and RealThread also captures spectra for rows in the trigger table. A 12-hour timer
 * refreshes tables, rechecks the licence and stores all spectra, while AnalyseCMS repeats
 * Class1.DataAnalysis.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Dec;
using System.Text;
using System.Threading;
using Opc.Ua;
using OpcUaHelper;
using InverterEdgeV32netcore;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Timers;
using CMSDataAnalysisCore;

namespace CMS
{

    /// <summary>
    /// Static entry point plus shared settings: the string fields name the databases and table
    /// bases, and Logpath is set by Main2 before any worker starts, so every thread logs to the
    /// same folder.
    /// </summary>
    public class CMSOPC
    {



        /// <summary>
        /// Holds the assets, monthly data tables, triggers and the licence table; every table write
        /// in this class targets this database.
        /// </summary>
        public static string SQLnameCMS = "motoredge_v1";
        /// <summary>
        /// Read only for its licensekey table, and only after CheckLicenceFromCPU has confirmed
        /// that this schema exists.
        /// </summary>
        public static string SQLnameInv = "inverteredge_v4_1_0";
        public static string Logpath = "";
        public static string SQLpassword = "YOUR_SQL_ROOT_PASSWORD";

        /// <summary>
        /// Base names; monthly tables append the year and month as yyyy_MM to realdata, processdata
        /// and message, and the asset table holds one row per module.
        /// </summary>
        public static string SQLAesst = "asset";
        public static string SQLRealdata = "realdata";
        public static string SQLProcess = "processdata";

        /// <summary>
        /// Spectrum table bases; a channel number from 1 to 4 comes before the month suffix, e.g.
        /// velocity_channel3 followed by yyyy_MM.
        /// </summary>
        public static string SQLACCChannel = "acceleration_channel";
        public static string SQLENVChannel = "envelope_channel";
        public static string SQLVELChannel = "velocity_channel";
        public static string SQLMessage = "message";
        /// <summary>
        /// A single shared instance, used by CheckLicenceFromCPU both on the main thread at start
        /// and later on the auxiliary timer's threads.
        /// </summary>
        static Dec.Enc enc = new Enc();
        /// <summary>
        /// Restarts Main2 after any exception that escapes it, pausing five minutes first so that a
        /// missing database or network does not cause a tight restart loop. A normal return ends
        /// the loop, but the threads started by Thread1 are foreground threads, so the process
        /// keeps running after Main returns.
        /// </summary>
        public static void Main(string[] args)
        {

            while (true)
            {
                try
                {
                    Main2(args);
                }
                catch (Exception e)
                {

                    Thread.Sleep(5 * 60 * 1000);
                    MySQL.WriteLogMySQL(Logpath, e + "主程序退出");
                    continue;
                }
                // Reached only when Main2 returns without throwing.
                break;
            }
        }

        /// <summary>
        /// Timer period of the auxiliary thread and the pause between polling passes of the
        /// real-time and process threads, all in milliseconds and set at the start of Main2.
        /// </summary>
        public static int Auxtime;
        public static int RealScantime;
        public static int ProScantime;

        public static void Main2(string[] args)
        {
            // 12 h × 60 min × 60 s × 1000 ms = 43,200,000 ms between auxiliary runs; the real-time
            // and process loops each pause 1000 ms after a full pass over all modules.
            Auxtime = (int)(1000 * 60 * 60 * 12);
            RealScantime = 1000;
            ProScantime = 1000;

            // Only the log folder and the database host differ by platform; everything after this
            // branch is shared.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))//如果是Linux：
            {
                Logpath = "/mnt/CMS/20_log";
                MySQL.SQLhost = "datamysql";
                MySQL.WriteLogMySQL(Logpath, "Linux操作系统:system:Ubuntu");

            }
            else//如果是windows：
            {
                Logpath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"\20_log";
                MySQL.SQLhost = "localhost";


                MySQL.WriteLogMySQL(Logpath, "windows操作系统:system:Windows");
                Console.WriteLine("system:Windows CMS已经启动，请勿关闭此窗口！");
            }
            // MySQL is a static helper, so these settings must be in place before its first read
            // below.
            MySQL.SQLname = SQLnameCMS;//检查mysql数据库的名字
            MySQL.Logpath = Logpath;//本项目的路径
            MySQL.SQLpassword = SQLpassword;
            InverterEdgeV32.Program.logger = new MethodLibrary.Logger(Logpath);//EventPublish（核心）出错时写日志
            InverterEdgeV32.Program.SQLname = SQLnameInv;//EventPublish（核心）读核心库的上传设置
            //检查有无重复kill进程
            Process[] processes = Process.GetProcesses();
            // For each running process, the list of processes whose name contains CMS is read
            // again, so the kills stop as soon as only one such process remains; with a single
            // match nothing is killed. The current process is skipped.
            foreach (Process process in processes)
            {
                //获取当前运行进程中名字包含 "CMS" 的进程列表
                List<Process> processesList = (from p in Process.GetProcesses() where p.ProcessName.Contains("CMS") select p).ToList();
                //判断进程列表的个数是否大于 1
                if (processesList.Count > 1 && process.ProcessName.Contains("CMS") && process.Id != Environment.ProcessId)
                {
                    try
                    {
                        MySQL.WriteLogMySQL(Logpath, process.ProcessName);
                        //杀掉进程
                        process.Kill();
                        process.WaitForExit();
                        MySQL.WriteLogMySQL(Logpath, "旧程序结束正常");
                    }
                    catch (Exception e)
                    {
                        MySQL.WriteLogMySQL(Logpath, e + "杀掉旧程序失败");
                    }
                }
            }

            // databaseok controls whether the outer loop repeats; intiaok decides whether the
            // licence check and the threads start.
            bool databaseok = false;
            bool intiaok = false;
            // Polls the asset table until it has rows and sleeps five minutes after each empty
            // read, so the service idles until modules are configured.
            while (databaseok == false)
            {
                //检查如果没有配置设备数据，延时等待
                DataTable dataTableA = MySQL.ReadDataFromSQL(SQLnameCMS, SQLAesst);
                if (dataTableA.Rows.Count > 0)     //已配置，跳转进程
                {
                    databaseok = true;
                    MySQL.WriteLogMySQL(Logpath, "已配置设备数据");
                }

                if (databaseok == true)//开始初始化
                {
                    MySQL.WriteLogMySQL(Logpath, "初始化");
                    ThreadStructData[] DataToThread = Intialization();

                    // Each module's state overwrites intiaok, so the result follows the last
                    // module. With three modules that are connected, failed and connected, it ends
                    // true and the threads start. Each failed module also costs a five-minute
                    // sleep before the next one is checked.
                    for (int i = 0; i < DataToThread.Length; i++)
                    {
                        if (DataToThread[i].opcUaClient.Connected == true)
                        {
                            intiaok = true;
                            MySQL.WriteLogMySQL(Logpath, "IP为" + DataToThread[i].UAAdress + "的模块初始化成功。");
                        }
                        else
                        {
                            DataToThread[i].Intiaok = false;
                            intiaok = false;
                            MySQL.WriteLogMySQL(Logpath, "IP为" + DataToThread[i].UAAdress + "的模块初始化连接时OPCUA出错，延时等待网络恢复。");
                            DataToThread[i].opcUaClient.Disconnect();

                            Thread.Sleep(5 * 60 * 1000);

                        }
                    }
                    //开始初始化线程
                    if (intiaok == true)
                    {
                        // The licence is checked before any table is created or thread started;
                        // CheckLicenceFromCPU returns only once a licence matches, so a bad
                        // licence halts start-up here.
                        MySQL.WriteLogMySQL(Logpath, "授权验证");
                        bool TFLicenceFromCPU = CheckLicenceFromCPU();
                        MySQL.WriteLogMySQL(Logpath, "授权" + TFLicenceFromCPU);
                        if (TFLicenceFromCPU == true)
                        {
                            // Creates the current and next five monthly tables before the threads
                            // write to them; the auxiliary timer repeats this every 12 hours, so
                            // tables exist when the month turns.
                            CreatNewAllTableOneYear();
                            try
                            {
                                // Thread1 only starts threads and returns, so this catch covers
                                // failures while starting them, not errors inside the threads,
                                // which log their own.
                                Thread1(DataToThread);
                            }
                            catch (Exception e)
                            {
                                DataToThread[0].Intiaok = false;
                                MySQL.WriteLogMySQL(Logpath, "主程序出错：" + e);

                            }
                        }
                    }

                    // The outer loop runs again when no thread was started or the first module's
                    // flag is false; otherwise Main2 ends while the started threads keep the
                    // process alive.
                    databaseok = intiaok && DataToThread[0].Intiaok;
                }
                else//未配置，延时等待配置之后开始扫描
                {
                    MySQL.WriteLogMySQL(Logpath, "未配置设备数据，延时等待设备配置");
                    Thread.Sleep(5 * 60 * 1000);
                }

            }
        }



        /// <summary>
        /// Starts the worker threads. Auxset carries the same array reference as DataToThread, so
        /// the timer handler sees the clients that other threads have replaced.
        /// </summary>
        public static void Thread1(ThreadStructData[] DataToThread)
        {
            ThreadAuxSet Auxset;
            Auxset = new ThreadAuxSet();
            Auxset.DataToAux = DataToThread;
            ThreadStruct ThreadMethod = new ThreadStruct();
            ParameterizedThreadStart[] ThreadM = new ParameterizedThreadStart[4];
            try
            {
                // Each of the four workers is started once; the real-time and process workers
                // poll every module of the array.
                {
                    ThreadM[0] = new ParameterizedThreadStart(ThreadMethod.RealThread);
                    Thread sonRealThread = new Thread(ThreadM[0]);
                    sonRealThread.Start(DataToThread);//线程1启动运行
                    ThreadM[1] = new ParameterizedThreadStart(ThreadMethod.ProcessThread);
                    Thread sonProcessThread = new Thread(ThreadM[1]);
                    sonProcessThread.Start(DataToThread);//线程1启动运行
                    ThreadM[2] = new ParameterizedThreadStart(ThreadMethod.AuxThread);
                    Thread sonAuxThread = new Thread(ThreadM[2]);
                    sonAuxThread.Start(Auxset);//线程1启动运行
                    ThreadM[3] = new ParameterizedThreadStart(ThreadMethod.AnalyseCMS);
                    Thread CalCMS = new Thread(ThreadM[3]);
                    CalCMS.Start();//线程1启动运行
                }

            }
            catch (Exception e)
            {
                DataToThread[0].Intiaok = false;
                MySQL.WriteLogMySQL(Logpath, "线程崩溃" + e);

            }
        }

        //创建所有数据表，并删除超过保存期限的历史表
        public static void CreatNewAllTableOneYear()
        {
            // Message tables are created here but, unlike the data and spectrum families, are not
            // passed to DelHistoryTable.
            CreatNewTableOneYear(SQLRealdata);
            CreatNewTableOneYear(SQLProcess);
            CreatNewTableOneYear(SQLMessage);
            // i runs from 1 to 4, giving one table family per channel and spectrum type, 12 names
            // in all, which matches the four channel slots the reader threads fill.
            for (int i = 1; i < 5; i++)
            {
                CreatNewTableOneYear(SQLACCChannel + i);
                CreatNewTableOneYear(SQLENVChannel + i);
                CreatNewTableOneYear(SQLVELChannel + i);
            }
            // Tables older than six months are dropped; this pairs with CreatNewTableOneYear,
            // which creates tables six months ahead.
            int StayMonthNumber = 6;
            // Name of the realdata table six months back: for a current month of 8 it is month 2
            // of the same year, and for month 3 AddMonths rolls back to month 9 of the previous
            // year.
            string OldestTable = SQLRealdata + DateTime.Now.AddMonths(-StayMonthNumber).ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture).Substring(0, 7).Replace("/", "_");
            // Pruning starts only when that realdata table exists, and this single check gates
            // every family, so the families are pruned together or not at all.
            if (MySQL.GetAllTableName(SQLnameCMS, OldestTable).ContainSheetName)
            {
                DelHistoryTable(SQLRealdata, StayMonthNumber);
                DelHistoryTable(SQLProcess, StayMonthNumber);
                for (int i = 1; i < 5; i++)
                {
                    DelHistoryTable(SQLACCChannel + i, StayMonthNumber);
                    DelHistoryTable(SQLENVChannel + i, StayMonthNumber);
                    DelHistoryTable(SQLVELChannel + i, StayMonthNumber);
                }
            }
        }

        //创建从本月起的月表
        public static void CreatNewTableOneYear(string SheetName)
        {
            // Builds six monthly names starting from the current month, with i = 0 giving this
            // month and i = 5 five months ahead. Names that already exist are skipped, so repeated
            // calls only add what is missing.
            int MonthNumber = 6;
            List<string> TableNames = new List<string>();
            for (int i = 0; i < MonthNumber; i++)
            {
                TableNames.Add(SheetName + DateTime.Now.AddMonths(i).ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture).Substring(0, 7).Replace("/", "_"));
            }
            for (int i = 0; i < MonthNumber; i++)
            {
                if (!MySQL.GetAllTableName(SQLnameCMS, TableNames[i]).ContainSheetName)
                {
                    // All three spectrum families pass acceleration_channel as the third argument
                    // of MySQL.CreatNewTable, while other bases pass themselves, so every spectrum
                    // table gets the same third argument whatever its family.
                    if (SheetName.Contains("envelope_channel") || SheetName.Contains("velocity_channel") || SheetName.Contains("acceleration_channel"))
                    {
                        MySQL.CreatNewTable(SQLnameCMS, TableNames[i], SQLACCChannel);
                    }
                    else
                    {
                        MySQL.CreatNewTable(SQLnameCMS, TableNames[i], SheetName);
                    }
                }
            }
        }

        /// <summary>
        /// Same as CreatNewTableOneYear but covers twelve months ahead and always passes
        /// acceleration_channel as the third argument, whatever SheetName is.
        /// </summary>
        public static void CreatNewTableOneYear2(string SheetName)
        {
            List<string> TableNames = new List<string>();
            for (int i = 0; i < 12; i++)
            {
                TableNames.Add(SheetName + DateTime.Now.AddMonths(i).ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture).Substring(0, 7).Replace("/", "_"));
            }
            for (int i = 0; i < 12; i++)
            {
                if (!MySQL.GetAllTableName(SQLnameCMS, TableNames[i]).ContainSheetName)
                {
                    MySQL.CreatNewTable(SQLnameCMS, TableNames[i], SQLACCChannel);
                }
            }
        }

        //删除保存期限之前的历史表
        public static void DelHistoryTable(string SheetName, int StayMonthNumber)
        {
            // Drops tables of one family that are older than the table StayMonthNumber months
            // back, and does nothing when that boundary table does not exist.
            List<string> HistoryTables = new List<string>();
            // The boundary table is built the same way as in CreatNewAllTableOneYear; it and every
            // later table are kept.
            string StayTable = SheetName + DateTime.Now.AddMonths(-StayMonthNumber).ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture).Substring(0, 7).Replace("/", "_");
            MySQL.GetTableData tableData = MySQL.GetAllTableName(SQLnameCMS, StayTable);
            if (tableData.ContainSheetName)
            {
                for (int i = 0; i < tableData.TableNumber; i++)
                {
                    // Keeps the names that contain the base name followed by the first two
                    // characters of the current date text, e.g. processdata20, so only this
                    // family's monthly tables pass the filter.
                    if (tableData.TableNames[i].Contains(SheetName + DateTime.Now.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture).Substring(0, 2).Replace("/", "_")))
                    {
                        HistoryTables.Add(tableData.TableNames[i]);
                    }
                }
                // Drops tables in the order the list was returned and stops at the boundary table,
                // so only the tables before it go; this relies on MySQL.GetAllTableName returning
                // names in ascending order, with older months first.
                for (int i = 0; i < HistoryTables.Count; i++)
                {
                    if (HistoryTables[i] == StayTable)
                    {
                        break;
                    }
                    MySQL.DropTable(SQLnameCMS, HistoryTables[i]);
                }
            }
        }

        //读取设备配置并连接模块
        public static ThreadStructData[] Intialization()
        {
            // Builds one ThreadStructData per asset row and connects each module's client
            // synchronously; the resulting array is the one every worker thread later shares.
            ThreadStructData[] DataToThread = new ThreadStructData[0];
            try
            {
                DataTable dataTableA = MySQL.ReadDataFromSQL(SQLnameCMS, SQLAesst);
                if (dataTableA.Rows.Count > 0)
                {
                    DataToThread = new ThreadStructData[dataTableA.Rows.Count];
                    for (int i = 0; i < dataTableA.Rows.Count; i++)
                    {
                        DataToThread[i] = new ThreadStructData();
                        // Asset columns are read by position: 1 is the device name, 2 the motor
                        // name and 3 the module IP; column 0 is not read.
                        DataToThread[i].DeviceName = dataTableA.Rows[i][1].ToString();
                        DataToThread[i].MotorName = dataTableA.Rows[i][2].ToString();
                        DataToThread[i].ModuleIP = dataTableA.Rows[i][3].ToString();
                        DataToThread[i].ChannleNumber = new ArrayList();
                        // Channel columns sit at even positions 6, 8, 10 and 12 (2 × j for j =
                        // 3..6) and map to channels 1 to 4. A non-blank cell adds its channel, so
                        // filled columns 6 and 10 give ChannleNumber [1, 3]. The list is always
                        // ascending, which the slot matching in the reader threads relies on.
                        for (int j = 3; j < 7; j++)
                        {
                            string channel = dataTableA.Rows[i][2 * j].ToString();
                            if (channel != null && channel != " " && channel != "")
                            {
                                DataToThread[i].ChannleNumber.Add(j - 2);
                            }
                        }
                        // Each module is reached on port 4840 at its configured IP.
                        DataToThread[i].UAAdress = "opc.tcp://" + DataToThread[i].ModuleIP + ":4840";
                        DataToThread[i].opcUaClient = new OpcUaClient();
                        // Wait blocks until the connection attempt ends; if it throws, the catch
                        // below ends initialisation, and any later elements keep their default
                        // values.
                        DataToThread[i].opcUaClient.ConnectServer(DataToThread[i].UAAdress).Wait();
                    }
                    // Intiaok is set only on the first element, and Main2 reads it there to decide
                    // whether to retry.
                    DataToThread[0].Intiaok = true;
                }
                else
                {
                    DataToThread[0].Intiaok = false;
                    MySQL.WriteLogMySQL(Logpath, "没有配置文件");
                }
            }
            catch (Exception e)
            {
                DataToThread[0].Intiaok = false;
                MySQL.WriteLogMySQL(Logpath, "初始化出错：" + e);
            }
            return DataToThread;
        }

        //通过CPU序列号验证授权
        private static bool CheckLicenceFromCPU()
        {
            // Loops until a licence matches, so callers block here; there is no pause between
            // attempts, and each failed pass starts over at once.
            bool LicenceOK = false;
            List<NodeId> nodeIds = new List<NodeId>();
            OpcUaClient opcUaClient = new OpcUaClient();
            string LicenceTable = "licensekey";
            string LicenceSerialNumber = "";
            string CPUSerialNumber = "";
            while (LicenceOK == false)
            {
                // When the inverter database exists, its licensekey row decides the mode;
                // otherwise the CMS database's own licensekey row is checked directly against the
                // controller serial number.
                if (MySQL.GetAllSchemaName(SQLnameInv).ContainSchemaName)
                {
                    DataTable dataTableInv = MySQL.ReadDataFromSQL(SQLnameInv, LicenceTable);
                    MySQL.WriteLogMySQL(Logpath, dataTableInv.Rows.Count.ToString());
                    if (dataTableInv.Rows.Count > 0)
                    {
                        // Positional columns of the inverter licence row: column 2
                        // (ForeverOrTemporary) chooses the branch, column 3 is the day count
                        // copied across, and column 5 must be "1" in the "1" branch.
                        string ForeverOrTemporary = dataTableInv.Rows[0][2].ToString();
                        string LifeDays = dataTableInv.Rows[0][3].ToString();
                        string ContainCMS = dataTableInv.Rows[0][5].ToString();
                        if (ForeverOrTemporary == "1")
                        {
                            if (ContainCMS == "1")
                            {
                                LicenceOK = true;
                                // Copies the inverter row's day count into the CMS licence table
                                // and sets isvalidate to 1, so both tables agree.
                                MySQL.UpdateLifeDays(SQLnameCMS, LicenceTable, "lifedays", "1", LifeDays);
                                MySQL.UpdateLifeDays(SQLnameCMS, LicenceTable, "isvalidate", "1", "1");
                            }
                            else
                            {
                                // Without the column 5 flag, every process whose name contains CMS
                                // is killed; LicenceOK stays false, so a caller that survives
                                // keeps looping.
                                foreach (Process process in Process.GetProcesses())
                                {
                                    if (process.ProcessName.Contains("CMS"))
                                    {
                                        try
                                        {
                                            MySQL.WriteLogMySQL(Logpath, process.ProcessName);
                                            process.Kill();
                                            process.WaitForExit();
                                            MySQL.WriteLogMySQL(Logpath, "不包含CMS授权，CMS进程退出");
                                        }
                                        catch (Exception e)
                                        {
                                            MySQL.WriteLogMySQL(Logpath, e.Message + "不包含CMS授权,杀掉CMS进程失败");
                                        }
                                    }
                                }
                            }
                        }
                        else if (ForeverOrTemporary == "0")
                        {
                            // Serial-checked mode: the same steps as the branch below for a
                            // missing inverter database, reading the CMS licence table.
                            try
                            {
                                DataTable dataTableCMS = MySQL.ReadDataFromSQL(SQLnameCMS, LicenceTable);
                                MySQL.WriteLogMySQL(Logpath, dataTableCMS.Rows.Count.ToString());
                                if (dataTableCMS.Rows.Count > 0)
                                {
                                    // In the CMS licence row, column 1 holds the key passed to
                                    // enc.DesDecrypt and column 4 the controller address used for
                                    // the serial read.
                                    string CPUAddress = dataTableCMS.Rows[0][4].ToString();
                                    string LicenceKey = dataTableCMS.Rows[0][1].ToString();
                                    string DecryptedLicence = enc.DesDecrypt(LicenceKey);
                                    CPUAddress = "opc.tcp://" + CPUAddress + ":4840";
                                    nodeIds.Add("ns=3;s=SerialNumber");
                                    MySQL.WriteLogMySQL(Logpath, "读取cu");
                                    // A separate client connects to the controller, not to a
                                    // module, only to read its serial number, and disconnects
                                    // straight after.
                                    opcUaClient.ConnectServer(CPUAddress).Wait();
                                    List<DataValue> SerialValue = opcUaClient.ReadNodes(nodeIds.ToArray());
                                    opcUaClient.Disconnect();
                                    // Both sides are trimmed and reduced to letters and digits
                                    // before the comparison, so separators or spaces in either
                                    // value do not matter.
                                    CPUSerialNumber = SerialValue[0].ToString().Trim();
                                    CPUSerialNumber = Regex.Replace(CPUSerialNumber, "[^a-zA-Z0-9]", "");
                                    string LicenceText = Regex.Replace(DecryptedLicence, "[^a-zA-Z0-9]", "");
                                    // After stripping, the characters from index 13 on are the
                                    // serial number and the three at indices 10 to 12 are the day
                                    // count. For example, a 20-character text gives a 7-character
                                    // serial, and the digits 0, 3, 0 give 30. A text shorter than
                                    // 13 characters, or non-digits in that range, throw into the
                                    // catch below.
                                    LicenceSerialNumber = LicenceText.Substring(13).Trim();
                                    int LicenceDays = Convert.ToInt32(LicenceText.Substring(10, 3));
                                    // A match stores the day count and sets isvalidate to 1; a
                                    // mismatch sets it to 0, and the loop tries again.
                                    if (LicenceSerialNumber == CPUSerialNumber)
                                    {
                                        LicenceOK = true;
                                        MySQL.UpdateLifeDays(SQLnameCMS, LicenceTable, "lifedays", "1", LicenceDays.ToString());
                                        MySQL.UpdateLifeDays(SQLnameCMS, LicenceTable, "isvalidate", "1", "1");
                                    }
                                    else
                                    {
                                        MySQL.WriteLogMySQL(Logpath, "license不正确" + CPUSerialNumber);
                                        MySQL.UpdateLifeDays(SQLnameCMS, LicenceTable, "isvalidate", "1", "0");
                                    }
                                }
                                else
                                {
                                    MySQL.WriteLogMySQL(Logpath, "licesens里没有任何数据");
                                }
                            }
                            catch (Exception e)
                            {
                                MySQL.WriteLogMySQL(Logpath, "验证license有误CPU的序列号" + CPUSerialNumber + e.StackTrace + LicenceSerialNumber);
                            }
                        }
                        else
                        {
                            // Any other mode value sets isvalidate to 0, and the loop repeats.
                            MySQL.WriteLogMySQL(Logpath, "license不正确" + ForeverOrTemporary + ContainCMS);
                            MySQL.UpdateLifeDays(SQLnameCMS, LicenceTable, "isvalidate", "1", "0");
                        }
                    }
                }
                else
                {
                    // No inverter database: the CMS licence table alone drives the same serial
                    // comparison as the "0" mode above.
                    try
                    {
                        DataTable dataTableCMS = MySQL.ReadDataFromSQL(SQLnameCMS, LicenceTable);
                        MySQL.WriteLogMySQL(Logpath, dataTableCMS.Rows.Count.ToString());
                        if (dataTableCMS.Rows.Count > 0)
                        {
                            string CPUAddress = dataTableCMS.Rows[0][4].ToString();
                            string LicenceKey = dataTableCMS.Rows[0][1].ToString();
                            string DecryptedLicence = enc.DesDecrypt(LicenceKey);
                            CPUAddress = "opc.tcp://" + CPUAddress + ":4840";
                            nodeIds.Add("ns=3;s=SerialNumber");
                            MySQL.WriteLogMySQL(Logpath, "读取cu");
                            opcUaClient.ConnectServer(CPUAddress).Wait();
                            List<DataValue> SerialValue = opcUaClient.ReadNodes(nodeIds.ToArray());
                            opcUaClient.Disconnect();
                            CPUSerialNumber = SerialValue[0].ToString().Trim();
                            CPUSerialNumber = Regex.Replace(CPUSerialNumber, "[^a-zA-Z0-9]", "");
                            string LicenceText = Regex.Replace(DecryptedLicence, "[^a-zA-Z0-9]", "");
                            LicenceSerialNumber = LicenceText.Substring(13).Trim();
                            int LicenceDays = Convert.ToInt32(LicenceText.Substring(10, 3));
                            if (LicenceSerialNumber == CPUSerialNumber)
                            {
                                LicenceOK = true;
                                MySQL.UpdateLifeDays(SQLnameCMS, LicenceTable, "lifedays", "1", LicenceDays.ToString());
                                MySQL.UpdateLifeDays(SQLnameCMS, LicenceTable, "isvalidate", "1", "1");
                            }
                            else
                            {
                                MySQL.WriteLogMySQL(Logpath, "license不正确" + CPUSerialNumber);
                                MySQL.UpdateLifeDays(SQLnameCMS, LicenceTable, "isvalidate", "1", "0");
                            }
                        }
                        else
                        {
                            MySQL.WriteLogMySQL(Logpath, "licesens里没有任何数据");
                        }
                    }
                    catch (Exception e)
                    {
                        MySQL.WriteLogMySQL(Logpath, "验证license有误CPU的序列号" + CPUSerialNumber + e.StackTrace + LicenceSerialNumber);
                    }
                }
            }
            // Only ever returns true, because the loop exits only when a licence matches.
            return LicenceOK;
        }

        /// <summary>
        /// Joins the entries with "///" between them, so ["a", "b", "c"] gives "a///b///c" and a
        /// single entry is returned on its own.
        /// </summary>
        public static string arrayToString(string[] strArray)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < strArray.Length; i++)
            {
                if (i > 0)
                {
                    builder.Append("///");
                }
                builder.Append(strArray[i]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Logs the working set of the first process named exactly CMS in whole megabytes; 1048576
        /// = 1024 × 1024, so 52,428,800 bytes is logged as 50 MB.
        /// </summary>
        public static void ReadMemory(string funName)
        {
            string processName = "CMS";
            Process[] processes = Process.GetProcessesByName(processName);
            if (processes.Length != 0)
            {
                long memory = processes[0].WorkingSet64;
                MySQL.WriteLogMySQL(Logpath, $"{funName}函数中读取进程 {processName} 的内存占用为: {memory / 1048576L} MB");
            }
            else
            {
                MySQL.WriteLogMySQL(Logpath, "未找到名称为 " + processName + " 的进程");
            }
        }

        //机械类型
        public static string ReadMechnicalType(string deviceName, string motorName, string moduleIP)
        {
            // Returned unchanged when the asset table is empty.
            string MechnicalType = "M";
            // The asset table is read in full on every call, and Paint calls this once per
            // spectrum line.
            DataTable dataTableA = MySQL.ReadDataFromSQL(SQLnameCMS, "asset");
            if (dataTableA.Rows.Count > 0)
            {
                // Takes the 机械类型 column of the first row whose 产线名称, 设备名称 and 模块IP equal
                // deviceName, motorName and moduleIP; if rows exist but none matches, First throws
                // InvalidOperationException to the caller.
                MechnicalType = dataTableA.AsEnumerable()
                    .Where(row => row.Field<string>("产线名称") == deviceName && row.Field<string>("设备名称") == motorName && row.Field<string>("模块IP") == moduleIP)
                    .First()
                    .Field<string>("机械类型");
            }
            return MechnicalType;
        }


        /// <summary>
        /// State handed to the auxiliary timer through MyTimer.Tag; DataToAux is the same array the
        /// other threads use, because copying the struct copies only the array reference.
        /// </summary>
        public struct ThreadAuxSet
        {
            public ThreadStructData[] DataToAux;
            public int hour;
            public int minute;
            public int second;


        }


        /// <summary>
        /// Per-module state. Because it is a struct stored in a shared array, fields are changed
        /// through the array element, as in DataToThread[i].opcUaClient = ...; a local copy, such
        /// as Paint's device parameter, does not see later reconnects.
        /// </summary>
        public struct ThreadStructData
        {
            public string DeviceName;//设备名称
            public string MotorName;//电机名称
            /// <summary>
            /// Holds the full opc.tcp URL built from ModuleIP, while ModuleIP stays the bare
            /// address used for asset lookups.
            /// </summary>
            public string UAAdress;//模块IP
            public string ModuleIP;
            /// <summary>
            /// Read and written on the first element only, as the success flag of initialisation.
            /// </summary>
            public bool Intiaok;
            public OpcUaHelper.OpcUaClient opcUaClient;
            /// <summary>
            /// Boxed ints of the configured channel numbers 1 to 4 in ascending order; the readers
            /// convert each one with Convert.ToInt16.
            /// </summary>
            public ArrayList ChannleNumber;//是1速度型振动模块，应该是1；
        }

        /// <summary>
        /// Worker bodies started by Thread1; each loops forever, logging any error and carrying on.
        /// </summary>
        public class ThreadStruct
        {


            //数据处理线程-过程数据

            public void ProcessThread(object sender)
            {
                // The same array object that Main2 built, shared with the other threads.
                ThreadStructData[] DataToThread = (ThreadStructData[])sender;
                while (true)
                {
                    try
                    {

                        if (DataToThread != null)
                        {
                            // One pass polls every module in turn and then pauses for ProScantime;
                            // any wait inside the pass delays every later module.
                            for (int i = 0; i < DataToThread.Count(); i++)
                            {

                                //模块连接状态良好
                                if (DataToThread[i].opcUaClient.Connected == true)
                                {
                                    List<NodeId> nodeIds = new List<NodeId>();//搜集所有Nodeid
                                    List<NodeId> singalnodeIds = new List<NodeId>();//搜集所有singalnodeids
                                    ArrayList Messages = new ArrayList();//toMySQL信息
                                    EventPublish.DataToProtocolStruct dataToProtocolStruct =
                                        new EventPublish.DataToProtocolStruct();

                                    // Row layout: device, motor, date, time, speed, alarms, 48
                                    // channel status values, 12 spectrum statuses and the
                                    // mechanical type, 67 fields in all.
                                    Messages.Add(DataToThread[i].DeviceName);
                                    Messages.Add(DataToThread[i].MotorName);
                                    //时间
                                    string date = DateTime.Now.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);

                                    // Month suffix for the target table: the first seven
                                    // characters of the date with / replaced by _, giving yyyy_MM.
                                    string DateYYYYMM = date.Substring(0, 7).Replace("/", "_");//2022-11获取“年-月”
                                    // Time text is HH:mm:ss, a space, then the millisecond count
                                    // without padding, so 7 ms ends in "7ms".
                                    DateTime rowTime = DateTime.Now;
                                    string timeYYYYMM = string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond + "ms";


                                    Messages.Add(date);
                                    Messages.Add(timeYYYYMM);
                                    //创建读取node
                                    //转速
                                    nodeIds.Add("ns=2;s=General.CurrentSpeed");//转速
                                    // Speed and alarm text are read together, so nodeValue[0] is
                                    // the speed and nodeValue[1] the alarm array.
                                    nodeIds.Add("ns=2;s=General.Messages");//报警
                                    //读取node

                                    List<DataValue> nodeValue = new List<DataValue>();
                                    try
                                    {
                                        // 连接模块正常
                                        if (DataToThread[i].opcUaClient.Connected == true)
                                        {
                                            nodeValue = DataToThread[i].opcUaClient.ReadNodes(nodeIds.ToArray());
                                        }
                                        else//创建nodeids　会断网
                                        {
                                            MySQL.WriteLogMySQL(Logpath, "连接过程数据nodeIds错误");

                                        }

                                    }
                                    catch (Exception e)
                                    {
                                        MySQL.WriteLogMySQL(Logpath, "读取过程数据nodeIds错误" + e);
                                        // After a read failure the client is dropped, the thread
                                        // sleeps five minutes and then reconnects; nodeValue stays
                                        // empty, so the index below throws and the outer catch
                                        // logs the pass.
                                        try
                                        {
                                            DataToThread[i].opcUaClient.Disconnect();
                                            Thread.Sleep(5 * 60 * 1000);
                                            DataToThread[i].opcUaClient = new OpcUaClient();
                                            DataToThread[i].opcUaClient.ConnectServer(DataToThread[i].UAAdress).Wait();//先掉后连接掉，再连接：连接

                                        }
                                        catch
                                        {
                                            MySQL.WriteLogMySQL(Logpath, "看过程数据nodeIds是否能继续连接" + DataToThread[i].UAAdress + e);

                                        }
                                    }

                                    // Speed is stored as the text of its DataValue, and both speed
                                    // and alarms are added before the per-channel values.
                                    Messages.Add((string)(nodeValue[0].ToString()));//无论有报警还是没有报警，先写进去钱两个数据

                                    // General.Messages is read as a string array; several alarms
                                    // are stored as one field joined by ///, and no alarm is
                                    // stored as "0".
                                    string[] realAlarm = (String[])nodeValue[1].Value;
                                    if (realAlarm.Count() > 0)
                                    {
                                        Messages.Add(arrayToString(realAlarm));
                                    }
                                    else
                                    {
                                        Messages.Add("0");
                                    }


                                    //nodesid单信号
                                    string[] realsignal = new String[] { ".DKW", ".aRMS", ".vRMS" };
                                    // For each configured channel, three signals times four status
                                    // fields give 12 nodes, ordered by signal first and then
                                    // status, e.g. Vibration.Channel2.aRMS.Alarm Level.
                                    string[] signal1 = new String[] { ".Monitoring Status", ".Alarm Level", ".Warning Level", ".Quality" };
                                    for (int j = 0; j < DataToThread[i].ChannleNumber.Count; j++)
                                    {
                                        for (int k = 0; k < realsignal.Length; k++)//
                                        {
                                            for (int m = 0; m < signal1.Length; m++)//
                                            {
                                                singalnodeIds.Add("ns=2;s=Vibration.Channel" + DataToThread[i].ChannleNumber[j] + realsignal[k] + signal1[m]);
                                            }
                                        }

                                    }
                                    //nodesid多列１１信号单位
                                    string[] spercesignal = new String[] { ".Acceleration", ".Envelope", ".Velocity" };
                                    for (int n = 0; n < DataToThread[i].ChannleNumber.Count; n++)
                                    {

                                        for (int m = 0; m < spercesignal.Length; m++)//
                                        {
                                            // One Monitoring Status node per spectrum type and
                                            // channel, appended after all the vibration nodes;
                                            // this order fixes the offsets used below.
                                            singalnodeIds.Add("ns=2;s=Spectra.Channel" + DataToThread[i].ChannleNumber[n] + spercesignal[m] + signal1[0]);
                                        }


                                    }

                                    //读取Singalnode;
                                    List<DataValue> SingalValue = new List<DataValue>();
                                    try
                                    {
                                        // 连接模块正常
                                        if (DataToThread[i].opcUaClient.Connected == true)
                                        {
                                            // Both groups are read in one call, so SingalValue
                                            // holds Count × 12 vibration values followed by Count
                                            // × 3 spectrum statuses.
                                            SingalValue = DataToThread[i].opcUaClient.ReadNodes(singalnodeIds.ToArray());
                                        }
                                        else//创建nodeids　会断网
                                        {
                                            MySQL.WriteLogMySQL(Logpath, "连接过程数据singnalnodeIds错误");
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        MySQL.WriteLogMySQL(Logpath, "读取过程数据singnalnodeIds错误" + e);
                                        try
                                        {
                                            DataToThread[i].opcUaClient.Disconnect();
                                            Thread.Sleep(5 * 60 * 1000);
                                            DataToThread[i].opcUaClient = new OpcUaClient();
                                            try
                                            {
                                                DataToThread[i].opcUaClient.ConnectServer(DataToThread[i].UAAdress).Wait();//先掉后连接掉，再连接：连接
                                            }
                                            catch (Exception e1)
                                            {
                                                MySQL.WriteLogMySQL(Logpath, "重新连接出错" + e1);
                                            }

                                        }
                                        catch
                                        {
                                            MySQL.WriteLogMySQL(Logpath, "看过程数据是否能继续连接" + e);

                                        }
                                        // On failure this module is skipped for the pass, so no
                                        // process row is written for it.
                                        continue;
                                    }
                                    //存单信号


                                    //存报警等级
                                    int CMSCNT = 0;
                                    // Maps the configured channels onto fixed slots 1 to 4 so that
                                    // every row has the same columns. CMSCNT walks ChannleNumber
                                    // in ascending order and is held at its last index once all
                                    // channels are used. With channels [1, 3], slot 1 takes values
                                    // 0–11, slot 2 gets twelve -1, slot 3 takes 12–23 and CMSCNT
                                    // clamps at 1, and slot 4 compares against 3 and gets -1. An
                                    // empty channel list gives -1 in every slot.
                                    for (int q = 1; q < 5; q++)
                                    {
                                        // 比较转换确认模块与现有通道的关系
                                        if (DataToThread[i].ChannleNumber.Count > 0 && Convert.ToInt16(DataToThread[i].ChannleNumber[CMSCNT]) == q)
                                        {
                                            for (int n = CMSCNT * 12; n < CMSCNT * 12 + 12; n++)
                                            {
                                                // Values are parsed from the DataValue text and
                                                // written with up to three decimals, so 1.23456
                                                // becomes 1.235.
                                                Messages.Add((Convert.ToSingle(SingalValue[n].ToString()).ToString("0.###")));
                                            }
                                            CMSCNT++;
                                            if (CMSCNT == DataToThread[i].ChannleNumber.Count)
                                            {
                                                CMSCNT = CMSCNT - 1;
                                            }
                                        }
                                        else
                                        {
                                            for (int n = 0; n < 12; n++)
                                            {
                                                Messages.Add("-1");
                                            }
                                        }

                                    }
                                    // The same slot mapping for spectrum statuses: slot k1 reads
                                    // three values starting at Count × 12 + k1 × 3. With channels
                                    // [1, 3] that is indices 24–26 and 27–29, and slots 2 and 4
                                    // get -1.
                                    int k1 = 0;
                                    for (int q = 1; q < 5; q++)
                                    {
                                        // 比较转换确认模块与现有通道的关系
                                        if (DataToThread[i].ChannleNumber.Count > 0 && Convert.ToInt16(DataToThread[i].ChannleNumber[k1]) == q)
                                        {
                                            for (int n = k1 * 3; n < k1 * 3 + 3; n++)
                                            {
                                                Messages.Add((Convert.ToSingle(SingalValue[n + DataToThread[i].ChannleNumber.Count * 12].ToString()).ToString("0.###")));
                                            }
                                            k1++;
                                            if (k1 == DataToThread[i].ChannleNumber.Count)
                                            {
                                                k1 = k1 - 1;
                                            }
                                        }
                                        else
                                        {
                                            for (int n = 0; n < 3; n++)
                                            {
                                                Messages.Add("-1");
                                            }
                                        }

                                    }
                                    //机械类型
                                    Messages.Add(CMSOPC.ReadMechnicalType(DataToThread[i].DeviceName, DataToThread[i].MotorName, DataToThread[i].ModuleIP));

                                    //通过线程写入数据库
                                    dataToProtocolStruct.SQLname = SQLnameCMS;
                                    // The row goes to EventPublish.DataToProtocols with the
                                    // current month's processdata table name, and the write
                                    // happens there.
                                    dataToProtocolStruct.SQLTableName = SQLProcess + DateYYYYMM;
                                    dataToProtocolStruct.DatatoMySQL = Messages;
                                    EventPublish.DataToProtocols(dataToProtocolStruct);
                                    Messages.Clear();
                                }
                                else  //如果没有连接上，开启连接
                                {
                                    MySQL.WriteLogMySQL(Logpath, "OPCUA连接中断，请检查数据连接");
                                    // A disconnected module causes a five-minute sleep and a new
                                    // connection; no row is written for it in this pass.
                                    DataToThread[i].opcUaClient = new OpcUaClient();
                                    try
                                    {
                                        DataToThread[i].opcUaClient.Disconnect();
                                        Thread.Sleep(5 * 60 * 1000);
                                        DataToThread[i].opcUaClient = new OpcUaClient();
                                        DataToThread[i].opcUaClient.ConnectServer(DataToThread[i].UAAdress).Wait();//先掉后连接掉，再连接：连接
                                    }
                                    catch (Exception e)
                                    {
                                        MySQL.WriteLogMySQL(Logpath, "重新连接出错" + e);
                                    }
                                }
                            }
                            // The pause comes after the whole pass, not after each module.
                            MethodLibrary.Delayms(ProScantime);//延时
                        }
                    }

                    catch (Exception e)
                    {
                        // Logs the error and restarts the while loop at once, without the scan
                        // pause.
                        MySQL.WriteLogMySQL(Logpath, "过程数据有误：" + e);
                    }
                }
            }


            //数据处理线程-实时数据
            public void RealThread(object sender)
            {
                // Polls every module on each pass: stores new alarm messages, writes one realdata
                // row with four values per channel slot, and captures the spectra requested in the
                // spetrigger table.
                ThreadStructData[] DataToThread = (ThreadStructData[])sender;//注意序列化
                DateTime dateTime;
                // ii counts the trigger captures of the current day and is passed to Paint as
                // faulttimes; dateTime is the day ii belongs to, and this fixed start differs from
                // today, so the first trigger pass resets ii to 1.
                dateTime = DateTime.Parse("2022-10-20");
                int ii = 1;
                while (true)
                {

                    try
                    {
                        if (DataToThread != null)
                        {
                            for (int i = 0; i < DataToThread.Count(); i++)
                            {
                                List<NodeId> nodeIds = new List<NodeId>();//搜集所有Nodeid
                                ArrayList Messages = new ArrayList();//toMySQL信息
                                EventPublish.DataToProtocolStruct dataToProtocolStruct =
                                    new EventPublish.DataToProtocolStruct();

                                Messages.Add(DataToThread[i].DeviceName);
                                Messages.Add(DataToThread[i].MotorName);
                                //时间
                                string date = DateTime.Now.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                                string DateYYYYMM = date.Substring(0, 7).Replace("/", "_");//2022-11获取“年-月”
                                DateTime rowTime = DateTime.Now;
                                string timeYYYYMM = string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond + "ms";
                                Messages.Add(date);
                                Messages.Add(timeYYYYMM);

                                for (int j = 0; j < DataToThread[i].ChannleNumber.Count; j++)
                                {
                                    // Four nodes per configured channel in this order, so index k1
                                    // × 4 + 0..3 of nodeValue holds DKW, aRMS, vRMS and aPeak of
                                    // the k1-th configured channel.
                                    nodeIds.Add("ns=2;s=Vibration.Channel" + DataToThread[i].ChannleNumber[j] + ".DKW");//DKW
                                    nodeIds.Add("ns=2;s=Vibration.Channel" + DataToThread[i].ChannleNumber[j] + ".aRMS");//arms
                                    nodeIds.Add("ns=2;s=Vibration.Channel" + DataToThread[i].ChannleNumber[j] + ".vRMS");//vrms
                                    nodeIds.Add("ns=2;s=Vibration.Channel" + DataToThread[i].ChannleNumber[j] + ".aPeak");//apeak
                                }

                                List<DataValue> nodeValue = new List<DataValue>();
                                List<NodeId> nodeIds1 = new List<NodeId>();//搜集所有Nodeid
                                ArrayList Messages2 = new ArrayList();//toMySQL信息

                                nodeIds1.Add("ns=2;s=General.Messages");

                                // 连接模块正常
                                if (DataToThread[i].opcUaClient.Connected == true)
                                {

                                    try
                                    {
                                        nodeValue = DataToThread[i].opcUaClient.ReadNodes(nodeIds.ToArray());
                                        // The alarm list is read in a separate call from the
                                        // measurement nodes, after them.
                                        string[] realAlarm = (String[])DataToThread[i].opcUaClient.ReadNodes(nodeIds1.ToArray())[0].Value;
                                        List<string> sil = new List<string> { };
                                        List<string> TN = new List<string> { };
                                        //比较最后一行
                                        string _sigName = MySQL.GetFieldNameOnly1(SQLnameCMS, SQLMessage + DateYYYYMM, "信息日期");
                                        string _magFormula = MySQL.GetFieldNameOnly1(SQLnameCMS, SQLMessage + DateYYYYMM, "信息时间");
                                        if (realAlarm.Count() > 0)
                                        {
                                            for (int i1 = 0; i1 < realAlarm.Count(); i1++)
                                            { //无论有报警还是没有报警，先写进去钱两个数据
                                                Messages2.Add(DataToThread[i].DeviceName);
                                                Messages2.Add(DataToThread[i].MotorName);
                                                Messages2.Add(date);
                                                Messages2.Add(timeYYYYMM);
                                                if (realAlarm[i1] != null)
                                                {


                                                    // Each alarm entry is tab-separated, and its words
                                                    // follow the four prefix fields, so Messages2[4] and
                                                    // Messages2[5] hold the alarm's first two words.
                                                    string[] words = realAlarm[i1].Split('\t');
                                                    for (int k = 0; k < words.Count(); k++)
                                                    {
                                                        if (k == 0)
                                                        {
                                                            // The first word must be yyyy-MM-dd and is rewritten
                                                            // as yyyy/MM/dd; otherwise ParseExact throws, which
                                                            // skips the remaining alarms but still lets the
                                                            // realdata row below be written.
                                                            DateTime temtime = DateTime.ParseExact(words[0], "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                                            words[0] = temtime.ToString("yyyy'/'MM'/'dd");
                                                        }
                                                        Messages2.Add(words[k]);
                                                    }
                                                    Messages2.Add(CMSOPC.ReadMechnicalType(DataToThread[i].DeviceName, DataToThread[i].MotorName, DataToThread[i].ModuleIP));
                                                    // Fields are joined with commas into one string per
                                                    // message row for MySQL.BatchSQL.
                                                    string value = String.Join(",", (string[])Messages2.ToArray(typeof(string)));

                                                    sil.Add(value);
                                                    //对比: only alarms not yet stored for this module
                                                    if (!(_sigName == Messages2[4].ToString() && _magFormula == Messages2[5].ToString())
                                                        && MySQL.SQLCount(SQLnameCMS, SQLMessage + DateYYYYMM, new[] { "产线名称", "设备名称", "信息日期", "信息时间" }, Messages2[0], Messages2[1], Messages2[4], Messages2[5]) == 0)
                                                    {
                                                        TN.Add(value);
                                                    }
                                                    Messages2.Clear();
                                                }
                                            }
                                            if (TN.Count > 0)
                                            {
                                                MySQL.BatchSQL(SQLnameCMS, SQLMessage + DateYYYYMM, TN);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        MySQL.WriteLogMySQL(Logpath, "读参数异常，看看能不能程序继续" + e.StackTrace);
                                        try
                                        {
                                            MySQL.WriteLogMySQL(Logpath, "ceshi");
                                            // Reconnects only when the client reports it is
                                            // disconnected; a read error on a live connection
                                            // leaves nodeValue as it was.
                                            if (DataToThread[i].opcUaClient.Connected == false)
                                            {

                                                DataToThread[i].opcUaClient.Disconnect();
                                                Thread.Sleep(5 * 60 * 1000);
                                                DataToThread[i].opcUaClient = new OpcUaClient();
                                                DataToThread[i].opcUaClient.ConnectServer(DataToThread[i].UAAdress).Wait();//先掉后连接掉，再连接：连接

                                            }


                                        }
                                        catch
                                        {
                                            MySQL.WriteLogMySQL(Logpath, "看实时程序是否能继续连接" + DataToThread[i].UAAdress + e);

                                        }
                                    }
                                    //存实时数据
                                    int k1 = 0;
                                    //最大创建4个CMS通道
                                    for (int q = 1; q < 5; q++)
                                    {
                                        // 比较转换确认模块与现有通道的关系
                                        if (DataToThread[i].ChannleNumber.Count > 0 && Convert.ToInt16(DataToThread[i].ChannleNumber[k1]) == q)
                                        {
                                            // Realdata row: device, motor, date, time, four values
                                            // for each of slots 1 to 4 (-1.0 for slots with no
                                            // channel) and the mechanical type, 21 fields. The
                                            // slot mapping works as in ProcessThread, so channels
                                            // [2] fill slot 2 from indices 0–3. If the measurement
                                            // read failed, nodeValue is empty and this indexing
                                            // throws into the outer catch.
                                            for (int n = k1 * 4; n < 4 + k1 * 4; n++)
                                            {
                                                Messages.Add((Convert.ToSingle(nodeValue[n].ToString()).ToString("0.###")));
                                            }
                                            k1++;
                                            if (k1 == DataToThread[i].ChannleNumber.Count)
                                            {
                                                k1 = k1 - 1;
                                            }
                                        }
                                        else
                                        {
                                            for (int n = 0; n < 4; n++)
                                            {
                                                Messages.Add("-1.0");
                                            }
                                        }
                                    }
                                    Messages.Add(CMSOPC.ReadMechnicalType(DataToThread[i].DeviceName, DataToThread[i].MotorName, DataToThread[i].ModuleIP));

                                    dataToProtocolStruct.SQLname = SQLnameCMS;
                                    dataToProtocolStruct.SQLTableName = SQLRealdata + DateYYYYMM;
                                    dataToProtocolStruct.DatatoMySQL = Messages;
                                    EventPublish.DataToProtocols(dataToProtocolStruct);
                                    Messages.Clear();
                                    //读取触发表
                                    DataTable dataTableFT = MySQL.ReadDataFromSQL(SQLnameCMS, "spetrigger");
                                    // Trigger rows are checked on every pass, but only for
                                    // connected modules; rows for other device and motor pairs are
                                    // left for their own module.
                                    if (dataTableFT.Rows.Count > 0)     //报警数据
                                    {
                                        // Resets the daily capture counter on the first pass of a
                                        // new day.
                                        if (dateTime.Date != DateTime.Now.Date)
                                        {
                                            ii = 1;
                                            dateTime = DateTime.Now.Date;
                                        }
                                        for (int j = 0; j < dataTableFT.Rows.Count; j++)
                                        {

                                            // Trigger columns by position: 0 is the Id, 1 the
                                            // device name, 2 the motor name, 5 the trigger kind
                                            // and 6 the channel number passed to Paint.
                                            if (dataTableFT.Rows[j][1].ToString() == DataToThread[i].DeviceName && dataTableFT.Rows[j][2].ToString() == DataToThread[i].MotorName)
                                            {
                                                string strAFET = dataTableFT.Rows[j][5].ToString();
                                                string[] DkwAmpTypes = new string[3] { ".Acceleration", ".Envelope", ".Velocity" };
                                                string[] SQLTableNames = new string[3] { "acceleration_channel", "envelope_channel", "velocity_channel" };
                                                int statusPara = Convert.ToInt16(dataTableFT.Rows[j][6]);
                                                bool okis = false;
                                                // Maps the trigger kind to a spectrum: DKW and 包络频谱
                                                // kinds go to Envelope, aRMS and 加速度频谱 to
                                                // Acceleration, vRMS and 速度频谱 to Velocity. Kinds
                                                // ending in 故障 pass 2 as Paint's number and those
                                                // ending in 警告 pass 1, while the timer's routine
                                                // captures use 0.
                                                switch (strAFET)
                                                {
                                                    case "DKW故障":
                                                        Paint(DataToThread[i], DkwAmpTypes[1], SQLTableNames[1], statusPara, 2, ii);
                                                        ii++;
                                                        break;
                                                    case "DKW警告":
                                                        Paint(DataToThread[i], DkwAmpTypes[1], SQLTableNames[1], statusPara, 1, ii);
                                                        ii++;
                                                        break;
                                                    case "aRMS故障":
                                                        Paint(DataToThread[i], DkwAmpTypes[0], SQLTableNames[0], statusPara, 2, ii);
                                                        ii++;
                                                        break;
                                                    case "aRMS警告":
                                                        Paint(DataToThread[i], DkwAmpTypes[0], SQLTableNames[0], statusPara, 1, ii);
                                                        ii++;
                                                        break;
                                                    case "vRMS故障":
                                                        Paint(DataToThread[i], DkwAmpTypes[2], SQLTableNames[2], statusPara, 2, ii);
                                                        ii++;
                                                        break;
                                                    case "vRMS警告":
                                                        Paint(DataToThread[i], DkwAmpTypes[2], SQLTableNames[2], statusPara, 1, ii);
                                                        ii++;
                                                        break;
                                                    case "包络频谱故障":
                                                        Paint(DataToThread[i], DkwAmpTypes[1], SQLTableNames[1], statusPara, 2, ii);
                                                        ii++;
                                                        break;
                                                    case "包络频谱警告":
                                                        Paint(DataToThread[i], DkwAmpTypes[1], SQLTableNames[1], statusPara, 1, ii);
                                                        ii++;
                                                        break;
                                                    case "速度频谱故障":
                                                        Paint(DataToThread[i], DkwAmpTypes[2], SQLTableNames[2], statusPara, 2, ii);
                                                        ii++;
                                                        break;
                                                    case "速度频谱警告":
                                                        Paint(DataToThread[i], DkwAmpTypes[2], SQLTableNames[2], statusPara, 1, ii);
                                                        ii++;
                                                        break;
                                                    case "加速度频谱故障":
                                                        Paint(DataToThread[i], DkwAmpTypes[0], SQLTableNames[0], statusPara, 2, ii);
                                                        ii++;
                                                        break;
                                                    case "加速度频谱警告":
                                                        Paint(DataToThread[i], DkwAmpTypes[0], SQLTableNames[0], statusPara, 1, ii);
                                                        ii++;
                                                        break;
                                                    default:
                                                        MySQL.WriteLogMySQL(Logpath, "无法确认哪种故障" + strAFET);
                                                        // An unknown kind keeps its row, so it is logged
                                                        // again on every pass.
                                                        okis = true;
                                                        break;
                                                }
                                                // A handled row is deleted even when Paint failed,
                                                // because Paint logs and swallows its own errors;
                                                // each trigger row therefore leads to at most one
                                                // capture.
                                                if (okis == false)
                                                {
                                                    MySQL.DelSQLByID(SQLnameCMS, "spetrigger", "Id", Convert.ToInt32(dataTableFT.Rows[j][0]));
                                                }

                                            }

                                        }
                                    }
                                }
                                else  //如果没有连接上，开启连接
                                {
                                    MySQL.WriteLogMySQL(Logpath, "OPCUA连接中断，请检查数据连接");
                                    try
                                    {
                                        DataToThread[i].opcUaClient.Disconnect();
                                        Thread.Sleep(5 * 60 * 1000);
                                        DataToThread[i].opcUaClient = new OpcUaClient();
                                        DataToThread[i].opcUaClient.ConnectServer(DataToThread[i].UAAdress).Wait();//先掉后连接掉，再连接：连接

                                        MySQL.WriteLogMySQL(Logpath, "OPCUA重新连接状态：" + DataToThread[i].opcUaClient.Connected);
                                    }
                                    catch (Exception e)
                                    {
                                        MySQL.WriteLogMySQL(Logpath, "OPCUA连接中断，请检查数据连接,重新连接报错：" + e.Message);
                                    }
                                }
                            }
                            MethodLibrary.Delayms(RealScantime);//延时
                        }
                    }

                    catch (Exception e)
                    {
                        MySQL.WriteLogMySQL(Logpath, "实时数据错误" + e);
                        // Keeps the stack trace from its first "line" onward; -1 covers both a
                        // null trace and a trace without "line", in which case the whole trace is
                        // logged.
                        int lineIndex = e.StackTrace == null ? -1 : e.StackTrace.IndexOf("line");
                        string er = lineIndex >= 0 ? e.StackTrace.Substring(lineIndex, e.StackTrace.Length - lineIndex) : e.StackTrace;
                        MySQL.WriteLogMySQL(Logpath, "行数：||||初始化实时数据有误：" + er);
                    }
                }
            }
            //辅助线程
            public void AuxThread(object sender)
            {
                // Arms the auxiliary timer and returns, ending this thread; the Elapsed handler
                // later runs on a pool thread and takes the array from Tag.
                MyTimer dTimer = new MyTimer(1);
                if (sender != null)
                {
                    dTimer.Tag = sender;

                    ThreadAuxSet timerObj = (ThreadAuxSet)sender;
                }
                dTimer.Enabled = true;
                // Setting Interval replaces the 1 ms from the constructor, so the first run comes
                // 12 hours after start, not at once, and subscribing after Start is still in time.
                dTimer.Interval = Auxtime;
                dTimer.Start();

                dTimer.Elapsed += new ElapsedEventHandler(AuxThread1);
            }

            //参数配置线程1
            public void AuxThread1(object sender, ElapsedEventArgs e)
            {
                // Runs every 12 hours: creates and prunes the monthly tables, rechecks the
                // licence, then stores every spectrum of every configured channel for the
                // connected modules.
                try
                {

                    CreatNewAllTableOneYear();
                    MySQL.WriteLogMySQL(Logpath, "进入辅助线程1");
                    // Blocks this timer thread until a licence matches; its result is not used
                    // here.
                    CheckLicenceFromCPU();
                    //获取时间触发参数
                    MyTimer timer = (MyTimer)sender;
                    ThreadAuxSet timertag = (ThreadAuxSet)timer.Tag;
                    ThreadStructData[] DataToThread = timertag.DataToAux;
                    for (int i = 0; i < DataToThread.Count(); i++)
                    {
                        if (DataToThread[i].opcUaClient.Connected == true)
                        {
                            string[] DkwAmpTypes = new string[3] { ".Acceleration", ".Envelope", ".Velocity" };
                            string[] SQLTableNames = new string[3] { "acceleration_channel", "envelope_channel", "velocity_channel" };
                            for (int j = 0; j < DkwAmpTypes.Length; j++)
                            {
                                for (int k = 0; k < DataToThread[i].ChannleNumber.Count; k++)
                                {
                                    // number 0 and faulttimes 0 mark these routine captures,
                                    // separating them from the 1 or 2 and the daily count used for
                                    // triggers; each module gets 3 × its channel count captures,
                                    // e.g. 6 for two channels.
                                    Paint(DataToThread[i], DkwAmpTypes[j], SQLTableNames[j], Convert.ToInt16(DataToThread[i].ChannleNumber[k]), 0, 0);
                                }
                            }
                        }
                        else  //如果没有连接上，开启连接
                        {
                            MySQL.WriteLogMySQL(Logpath, "OPCUA连接中断，请检查数据连接");
                            try
                            {
                                DataToThread[i].opcUaClient.Disconnect();
                                // This five-minute sleep runs on the timer's thread and delays the
                                // remaining modules.
                                Thread.Sleep(5 * 60 * 1000);
                                DataToThread[i].opcUaClient = new OpcUaClient();
                                DataToThread[i].opcUaClient.ConnectServer(DataToThread[i].UAAdress).Wait();//先掉后连接掉，再连接：连接
                            }
                            catch (Exception e1)
                            {
                                MySQL.WriteLogMySQL(Logpath, "辅助线程重新连接出错" + e1);
                            }
                        }
                    }
                }
                catch (Exception ae)
                {
                    MySQL.WriteLogMySQL(Logpath, "图形化有误：" + ae.Message);
                }
            }

            /// <summary>
            /// Reads one spectrum and its line spacing from the module and stores one row per line
            /// in the channel's monthly table; errors are logged and not rethrown.
            /// </summary>
            public void Paint(ThreadStructData device, string Paintname, string SQLTable, int channel, int number, int faulttimes)
            {
                //时间
                string date = DateTime.Now.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
                string DateYYYYMM = date.Substring(0, 7).Replace("/", "_");//2022-11获取“年-月”
                DateTime rowTime = DateTime.Now;
                string timeYYYYMM = string.Format("{0:HH:mm:ss}", rowTime) + " " + rowTime.Millisecond + "ms";

                //  读取时
                List<NodeId> nodeIds = new List<NodeId>();//搜集所有Nodeid
                // Node ids take the form Spectra.Channel2.Envelope for the amplitudes and
                // Spectra.Channel2.Envelope.Resolution for the spacing.
                nodeIds.Add("ns=2;s=Spectra.Channel" + channel + Paintname);
                nodeIds.Add("ns=2;s=Spectra.Channel" + channel + Paintname + ".Resolution");
                try
                {
                    List<DataValue> nodeValue = device.opcUaClient.ReadNodes(nodeIds.ToArray());
                    // The spectrum value must be a double array; any other type throws
                    // InvalidCastException into the catch below.
                    double[] aa = (double[])nodeValue[0].Value;
                    string frequency = nodeValue[1].ToString();
                    ArrayList ddd = new ArrayList();
                    var ParaValues = new List<string> { };

                    for (int j = 0; j < aa.Count(); j++)
                    {
                        ddd.Add(device.DeviceName);
                        ddd.Add(device.MotorName);
                        ddd.Add(date);
                        ddd.Add(timeYYYYMM);
                        ddd.Add((Convert.ToSingle(frequency) * j).ToString("0.00"));//频率
                        ddd.Add(aa[j].ToString());
                        ddd.Add(number.ToString());
                        ddd.Add(faulttimes.ToString());
                        // Each line reads the asset table again for the mechanical type, so a
                        // 1000-line spectrum reads it 1000 times.
                        ddd.Add(CMSOPC.ReadMechnicalType(device.DeviceName, device.MotorName, device.ModuleIP));
                        string value = String.Join(",", (string[])ddd.ToArray(typeof(string)));
                        ParaValues.Add(value);
                        ddd.Clear();
                    }
                    // The table name is family, then channel, then month suffix, e.g.
                    // envelope_channel2 followed by yyyy_MM; all lines go in one batch.
                    MySQL.BatchSQL(SQLnameCMS, SQLTable + channel.ToString() + DateYYYYMM, ParaValues);
                }
                catch (Exception e)
                {
                    // The log entry names the spectrum, table, channel, number and faulttimes so a
                    // failed capture can be matched to its trigger or timer run.
                    MySQL.WriteLogMySQL(Logpath, "Paint错误：paintname" + Paintname + "sqltable:" + SQLTable + "通道号：" + channel + "功能号：" + number + "故障次数：" + faulttimes + e);

                }
            }
            /// <summary>
            /// Repeats Class1.DataAnalysis every five seconds with a fresh Class1 each time; sender
            /// is not used.
            /// </summary>
            public void AnalyseCMS(object sender)
            {
                MySQL.WriteLogMySQL(Logpath, "Start Calculating");
                while (true)
                {
                    try
                    {
                        int Scantime = 5000;
                        Class1 CST = new Class1();
                        CST.DataAnalysis();
                        Thread.Sleep(Scantime);

                    }
                    catch (Exception e)
                    {
                        // The pause is skipped after an error, so a failing analysis is retried at
                        // once.
                        MySQL.WriteLogMySQL(Logpath, e.ToString());
                    }

                }

            }
        }




        /// <summary>
        /// A System.Timers.Timer with a Tag, so state can reach the Elapsed handler, which receives
        /// the timer as sender.
        /// </summary>
        public class MyTimer : System.Timers.Timer
        {

            public MyTimer(double interval) : base(interval)
            {
            }

            /// <summary>
            /// 附加到该Timer的数据
            /// </summary>
            public object Tag { get; set; }
        }
    }
}
