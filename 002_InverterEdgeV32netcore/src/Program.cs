/*
 * Starts the service in a fixed order: it picks the database schema, sets log paths and the
 * database host for Linux or Windows, and ends any other running process whose name contains
 * InverterEdge. It then loops until a configuration is accepted, checking the licence each time
 * and reading the device table. Each device row is routed to Simotion OPC UA, USS or S7 handling.
 * For S7 devices, the collected array goes through asset, fixed-parameter and fault recording
 * before the main collection thread starts. The static fields are shared state that other parts of
 * the Program class read after this method has set them.
 */
using System.Diagnostics;
using MySql.Data.MySqlClient;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using NPOI.SS.Formula.Functions;
using NPOI.Util;
using System;
using System.Data;
using System.Linq;
using OpcUaHelper;
using System.Runtime.InteropServices;
using Newtonsoft.Json;


namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            /// <summary>
            /// Zero until set elsewhere, since this method never assigns it.
            /// </summary>
            public static int CUnumber = 0;
            /// <summary>
            /// hourstart and minitestart, not ThreadMain's hour and minite parameters, are what
            /// gets passed to Program.Thread at the end of startup.
            /// </summary>
            public static int hourstart;
            public static int minitestart;
            public static string Currentpath;
            public static string LogPath;
            public static string ConfigPath;
            public static string KeyPath;
            public static int[] TraceNumber;
            public static int[] Auxnumber;
            public static int[] Trace2Number;
            public static int[] Auxnumber2;
            public static string Currentday;
            public static DateTime RealdateBackupDay;
            public static bool IsBackup = false;
            public static bool dataon = true;
            public static bool windowsSystem;
            public static bool Havesimotion = true;
            public static bool trylicense = false;
            public static int tryinterval = 300000;
            /// <summary>
            /// Set by each licence check in the startup loop and passed on to the Simotion OPC UA
            /// start-up, so it holds the result of the latest check.
            /// </summary>
            public static CheckLisence.Licesences LicenseStatus;
            /// <summary>
            /// Null until ThreadMain builds it in the OS branch, so nothing may log before that
            /// point.
            /// </summary>
            public static MethodLibrary.Logger logger;

            /// <summary>
            /// Blocks until the configuration loop ends, and ends up inside Program.Thread when
            /// startup gets that far; any exception inside the loop is logged and the loop repeats.
            /// </summary>
            public static void ThreadMain(int hour, int minite)
            {
                bool UPS1 = false;
                Havesimotion = true;
                // The schema name chosen here is used by every later MySQL call in this method.
                if (!V41)
                {
                    SQLname = "inverteredge_v4_0_2";
                }
                else
                {
                    SQLname = "inverteredge_v4_1_0";
                }
                // 检查操作系统类型
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    // On Linux the log folder is a fixed absolute path and the database is reached
                    // by the host name datamysql.
                    LogPath = "/mnt/InverterEdge/20_log";
                    MethodLibrary.MethodLibLogpath = "/mnt/InverterEdge/20_log";
                    logger = new MethodLibrary.Logger(LogPath);
                    MySQL.user = "root";
                    MySQL.SQLhost = "datamysql";
                    logger.WriteLog("操作系统:system:Ubuntu" + SQLname);
                }
                else
                {
                    trylicense = false;
                    tryinterval = 300000;
                    // On Windows the log folder sits under the application base directory and the
                    // database is local.
                    LogPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\20_log";
                    MethodLibrary.MethodLibLogpath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\20_log";
                    logger = new MethodLibrary.Logger(LogPath);
                    MySQL.SQLhost = "localhost";
                    logger.WriteLog("windows操作系统:system:Windows" + SQLname);
                    Console.WriteLine("system:Windows InverterEdge已经启动，请勿关闭此窗口！");
                }

                // 启动时杀死旧进程
                logger.WriteLog("version:4.0.2.1"+ Environment.OSVersion?.ToString());
                // For each process, the count of InverterEdge-named processes is taken again, so
                // killing stops once this process is the only match left. The current process is
                // skipped by comparing Id with Environment.ProcessId.
                foreach (Process process in Process.GetProcesses())
                {
                    if (
                        Process.GetProcesses().Where(p => p.ProcessName.Contains("InverterEdge")).Count() >
                        1 &&
                        process.ProcessName.Contains("InverterEdge") &&
                        process.Id != Environment.ProcessId)
                    {
                        // 杀死旧进程
                        try
                        {
                            process.Kill();
                            // Waits so the old instance has fully exited before this one goes on.
                            process.WaitForExit(); // 等待旧进程完全退出
                            logger.WriteLog("旧程序结束正常");
                        }
                        catch (Exception e)
                        {
                            // A failed kill is only logged, and the scan moves on to the next
                            // process.
                            logger.WriteLog(e?.ToString() + "杀掉旧程序失败");
                        }
                    }
                }

                MySQL.Logpath = LogPath;
                MySQL.SQLname = SQLname;
          
                 MySQL.SQLpassword = "YOUR_SQL_PASSWORD";
                 MySQL.SQLrootPassword = "YOUR_SQL_ROOT_PASSWORD";
                 MySQL.user = "root";
                // Matches the password to the account name set on the line above.
                if (MySQL.user== "root")
                {
                    MySQL.SQLpassword = "YOUR_SQL_ROOT_PASSWORD";
                }
                else
                {
                    MySQL.SQLpassword = "YOUR_SQL_PASSWORD";
                }
             
                // Keeps retrying while configok is false. This method adds no delay between
                // attempts, so a failed licence check or an empty config table means the next pass
                // starts at once.
                while (!configok)
                {
                    try
                    {
                        LicenseStatus = CheckLisence.CheckLicenseOK(LogPath);
                        if (((LicenseStatus.LicesenceOK)))
                        {
                            DataTable SQLInverterConfigDatatable = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfigKey);
                            if (SQLInverterConfigDatatable.Rows.Count == 0)
                            {

                                // No configuration rows yet, so configok stays false and the loop
                                // tries again.
                                configok = false;
                                logger.WriteLog("无配置文件");
                            }
                            else
                            {
                               
                                CreatNewAllTableOneYear();
                                MySQL.UpdateLifeDays(SQLname, SQLInverterConfig, "UpdateFlag", "id", "0");
                                // configok is set before the rest of startup, so having no S7
                                // device ends the loop, while a later exception or a lost
                                // database sets it back to false and the loop retries.
                                configok = true;
                                // Clone copies only the columns, so both tables start empty with
                                // the config table's schema and are filled row by row below.
                                DataTable UssdataHandle = SQLInverterConfigDatatable.Clone();
                                DataTable S7datatable = SQLInverterConfigDatatable.Clone();
                                bool HaveS7 = false;
                                for (int i = 0; i < SQLInverterConfigDatatable.Rows.Count; i++)
                                {

                                    // Column 1 holds the device type. Each row overwrites
                                    // Havesimotion, so after the loop it reflects only the last
                                    // row.
                                    if (SQLInverterConfigDatatable.Rows[i][1].ToString() == "Simotion")
                                    {
                                        Havesimotion = SimotionOPCUA.Prgram.OPCUAThreadMain(LicenseStatus);
                                    }
                                    else
                                    {
                                        Havesimotion = false;
                                    }

                                    // Column 2 is the address. A non-Simotion row with "A:1" goes
                                    // to USS, while any row whose address has no colon, such as
                                    // "A", goes to S7. A Simotion row without a colon therefore
                                    // lands in the S7 table too.
                                    if (SQLInverterConfigDatatable.Rows[i][1].ToString() != "Simotion" && SQLInverterConfigDatatable.Rows[i][2].ToString().Contains(":"))
                                    {
                                        UssdataHandle.Rows.Add(SQLInverterConfigDatatable.Rows[i].ItemArray);
                                    }

                                    if (!SQLInverterConfigDatatable.Rows[i][2].ToString().Contains(":"))
                                    {
                                        S7datatable.Rows.Add(SQLInverterConfigDatatable.Rows[i].ItemArray);
                                    }
                                }

                                if (UssdataHandle.Rows.Count != 0)
                                {
                                    logger.WriteLog("有uss设备进入uss线程");
                                    // USS devices are handed off before S7 setup starts.
                                    USS.USSMain(UssdataHandle);
                                }

                                if (S7datatable.Rows.Count != 0)
                                {
                                    HaveS7 = true;
                                }

                                if (HaveS7)
                                {
                                    logger.WriteLog("初始化" + DateTime.Now.ToString());
                                    DataToThread = Intialization();
                                    // Both collection being switched on and a non-empty first
                                    // entry are needed. Otherwise configok goes back to false and
                                    // the whole startup repeats.
                                    if (dataon && DataToThread[0] != null)
                                    {

                                        logger.WriteLog("初始化完成" + Havesimotion.ToString() + DateTime.Now.ToString());
                                        bool conneted = MySQL.MySQLStatus(SQLname);
                                        if (conneted)
                                        {
                                            logger.WriteLog("配置资产信息" + DateTime.Now.ToString());
                                            // Assets, fixed parameters and fault records are
                                            // written from the array as Intialization returned it.
                                            // Only after that is it rebuilt by ReorganizeArray for
                                            // the main thread.
                                            AessettoMySQL(DataToThread);
                                            logger.WriteLog("自定义参数" + DateTime.Now.ToString());

                                            logger.WriteLog("写入固定参数" + DateTime.Now.ToString());
                                            FixParameters(DataToThread);
                                            logger.WriteLog("故障报警处理" + DateTime.Now.ToString());
                                            FaultAlarmRecord(DataToThread);
                                            if (UPS1)
                                            {
                                                IXVIVAN.DataCollect.Datacollect();
                                            }

                                            logger.WriteLog("开始主线程" + DateTime.Now.ToString());
                                            DataToThread = ReorganizeArray(DataToThread);
                                            Program.Thread(Program.hourstart, Program.minitestart, 0);
                                        }
                                        else
                                        {
                                            // Reads DataToThread[0][0], so this log line depends
                                            // on the first entry having at least one element.
                                            configok = false;
                                            logger.WriteLog("数据库状态：" + conneted.ToString() + "simotion状态：" + Havesimotion.ToString() + "没有可以连接的CU：" + DataToThread[0][0].NoAxis.ToString() + DateTime.Now.ToString());
                                        }

                                    }
                                    else
                                    {
                                        // Resetting configok here makes the loop retry.
                                        configok = false;
                                        logger.WriteLog("配置页面中，系统状态设置中未激活数据采集" + DateTime.Now.ToString());
                                    }
                                }
                                else
                                {
                                    logger.WriteLog("没有S7设备" + DateTime.Now.ToString());
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Every failure inside a pass lands here with its stack trace, and the
                        // loop repeats.
                        logger.WriteLog($"主程序报错：{e.StackTrace + e.Message + DateTime.Now}");
                        configok = false;
                    }
                }
            }
        }
    }
}
