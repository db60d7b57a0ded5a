/*
 * Provides maintenance and licensing routines for the Program class. It reconciles the asset table
 * against the inverter configuration and drops old monthly data tables while free disk space is
 * low. It measures free space through DriveInfo on Windows and through df run by bash elsewhere,
 * and dumps the database with mysqldump. It validates a licence read either from an encrypted key
 * file or from a database table, prunes status rows in the current month's tables, and pushes
 * recorded rows over HTTP. Nearly all work goes through the MySQL helper against the shared
 * SQLname database and the shared table-name fields, and results are reported through logger
 * rather than thrown.
 */
using Dec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Opc.Ua;
using Opc.Ua.Client;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.Encoders;
using MySqlX.XDevAPI.Relational;
using System.Data;
using Opc.Ua.Configuration;
using System.Reflection.Metadata;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Diagnostics;
using MySql.Data.MySqlClient;
using System.Net.NetworkInformation;
using NPOI.HSSF.Record.Chart;
using static System.Collections.Specialized.BitVector32;
using NPOI.Util;
using System.Collections;

using System.Collections.Specialized;
using System.Security.Cryptography;
using System.IO.Ports;
using Newtonsoft.Json.Linq;
using InverterEdgeV32netcore;
using static InverterEdgeV32netcore.InverterEdgeV32;
using System.IO;
using System.Net.WebSockets;
using Microsoft.Win32;
namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {


        public partial class Program
        {
            /// <summary>
            /// Builds a dash-joined description from a four-character flag string, one term per
            /// position in a fixed order. Each position is compared only against the character '1',
            /// so '0', a letter or any other character selects the alternative text. For example,
            /// "1010" takes the '1' text for the first and third terms and the alternative text for
            /// the second and fourth. Input of any other length returns an empty string.
            /// </summary>
            static string AnalyzeInput(string input)
            {
                string InformationText = "";
                string term1 = "";
                string term2 = "";
                string term3 = "";
                string term4 = "";
                // All four terms are filled only inside this branch, so a string of length 3 or 5
                // yields "" rather than a partial description.
                if (input.Length == 4)
                {
                    if (input[0] == '1')
                    {
                        term1 = "频率计数器方式(频率计值)";
                    }
                    else
                    {
                        term1 = "其他频率计数器方式";
                    }
                    if (input[1] == '1')
                    {
                        term2 = "编码器用15V电源";
                    }
                    else
                    {
                        term2 = "编码器使用其他电源";
                    }
                    if (input[2] == '1')
                    {
                        term3 = "通道2 TTL单极";
                    }
                    else
                    {
                        term3 = "通道2其他类型";
                    }
                    if (input[3] == '1')
                    {
                        term4 = "通道1/编码器输入HTL单极";
                    }
                    else
                    {
                        term4 = "通道1/编码器输入其他类型";
                    }
                    // The order of the terms follows the character positions, 0 to 3, with no
                    // trailing dash.
                    InformationText = term1 + "-" + term2 + "-" + term3 + "-" + term4;
                }
                return InformationText;
            }
            /// <summary>
            /// Deletes entries from the asset table for each name that Assetisrepeat returns when
            /// the configured names are paired with the existing asset names. Configuration rows
            /// are split into two groups by the marker string in column 1, and asset rows are split
            /// the same way by column 12. Deletions for the first group pass an empty string as the
            /// last argument of DelSQLFiledvalue, and deletions for the second group pass the
            /// marker.
            /// </summary>
            public static void CleanAesset()
            {
                DataTable dt = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfigKey);
                List<String> connectionServerNames = new List<String>();
                List<String> connectionInverterNames = new List<string>();
                List<String> connectionSimoNames = new List<String>();
                List<String> connectionSimoInverterNames = new List<string>();
                // For each configuration row, column 0 is the server name and columns 3 to 10 hold
                // up to eight inverter names.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i][1].ToString() != "Simotion")
                    {
                        connectionServerNames.Add(dt.Rows[i][0].ToString());
                        // Exactly eight slots are read from every row, whether filled or blank.
                        // Blank slots are pruned by the loop that follows.
                        for (int j = 0; j < 8; j++)
                        {
                            connectionInverterNames.Add(dt.Rows[i][3 + j].ToString());
                        }
                        // The offset o counts the removals made so far, so j - o stays on the next
                        // unchecked element while the bound Count + o stays at the list's original
                        // length. For example, with the list [A, "", B]: j=0 keeps A; j=1 removes
                        // "" and sets o=1; j=2 checks index 1, which is B; the loop ends at j=3.
                        // The pass runs over the whole accumulated list each time, including names
                        // kept from earlier rows.
                        int o = 0;
                        for (int j = 0; j < connectionInverterNames.Count + o; j++)
                        {
                            if (connectionInverterNames[j - o] == "" || connectionInverterNames[j - o] == null)
                            {
                                connectionInverterNames.RemoveAt(j - o);
                                o++;
                            }
                        }
                    }
                    else
                    {
                        connectionSimoNames.Add(dt.Rows[i][0].ToString());
                        for (int j = 0; j < 8; j++)
                        {
                            connectionSimoInverterNames.Add(dt.Rows[i][3 + j].ToString());
                        }
                        // Uses the same offset-based removal as the first group, applied to the
                        // accumulated inverter names of the second group.
                        int o = 0;
                        for (int j = 0; j < connectionSimoInverterNames.Count + o; j++)
                        {
                            if (connectionSimoInverterNames[j - o] == "" || connectionSimoInverterNames[j - o] == null)
                            {
                                connectionSimoInverterNames.RemoveAt(j - o);
                                o++;
                            }
                        }
                    }

                }
                //用于存储设备明细表中对应设备信息
                DataTable AssetList = MySQL.ReadDataFromSQL(SQLname, SQLAsset);
                List<String> exitsServerNames = new List<String>();
                List<String> exitsInvertNames = new List<string>();
                List<String> exitsSiList = new List<string>();
                List<String> exitsSiInvertList = new List<string>();
                // An empty asset table leaves all four "existing" lists empty, and they are still
                // handed to Assetisrepeat below.
                if (AssetList.Rows.Count > 0)
                {
                    for (int i = 0; i < AssetList.Rows.Count; i++)
                    {
                        // In asset rows, column 12 is the group marker, column 1 the server name
                        // and column 2 the inverter name.
                        if (AssetList.Rows[i][12].ToString() != "Simotion")
                        {
                            exitsServerNames.Add(AssetList.Rows[i][1].ToString());
                            exitsInvertNames.Add(AssetList.Rows[i][2].ToString());
                        }
                        else
                        {
                            exitsSiList.Add(AssetList.Rows[i][1].ToString());
                            exitsSiInvertList.Add(AssetList.Rows[i][2].ToString());
                        }
                    }
                    // Server names are de-duplicated because several asset rows can share one
                    // server. The inverter name lists keep any duplicates.
                    exitsServerNames = exitsServerNames.Distinct().ToList();
                    exitsSiList = exitsSiList.Distinct().ToList();
                }
                // Each call receives the configured list first and the existing list second. Every
                // name in each returned list is then deleted, one DelSQLFiledvalue call per name.
                List<String> deleteServerNames = Assetisrepeat(connectionServerNames, exitsServerNames);
                List<string> deleteInvertNames = Assetisrepeat(connectionInverterNames, exitsInvertNames);
                List<string> deleteSimoNames = Assetisrepeat(connectionSimoNames, exitsSiList);
                List<string> deleteSimoInvertNames = Assetisrepeat(connectionSimoInverterNames, exitsSiInvertList);
                if (deleteServerNames.Count > 0)
                {
                    for (int i = 0; i < deleteServerNames.Count; i++)
                    {
                        // Deletes by the device-name column for first-group servers, passing an
                        // empty string as the group argument.
                        MySQL.DelSQLFiledvalue(SQLname, SQLAsset, "设备名称", deleteServerNames[i], "");
                    }
                }
                if (deleteInvertNames.Count > 0)
                {
                    for (int i = 0; i < deleteInvertNames.Count; i++)
                    {
                        // Deletes by the inverter-name column for first-group inverters.
                        MySQL.DelSQLFiledvalue(SQLname, SQLAsset, "变频器名称", deleteInvertNames[i], "");
                    }
                }
                if (deleteSimoNames.Count > 0)
                {
                    for (int i = 0; i < deleteSimoNames.Count; i++)
                    {
                        // Uses the same device-name column as the first group but passes the
                        // marker string as the group argument.
                        MySQL.DelSQLFiledvalue(SQLname, SQLAsset, "设备名称", deleteSimoNames[i], "Simotion");
                    }
                }
                if (deleteSimoInvertNames.Count > 0)
                {
                    for (int i = 0; i < deleteSimoInvertNames.Count; i++)
                    {
                        // Deletes by the inverter-name column for second-group inverters, passing
                        // the marker string.
                        MySQL.DelSQLFiledvalue(SQLname, SQLAsset, "变频器名称", deleteSimoInvertNames[i], "Simotion");
                    }
                }
            }

            /// <summary>
            /// 关闭所有模块的线程
            /// </summary>
            public static void CloseAllThread()
            {
                // Ends the whole process with exit code 0, which also ends every thread in it. No
                // code after this call runs.
                Environment.Exit(0);
            }






            /// <summary>
            /// 执行备份操作
            /// </summary>

            public static void Backup()
            {
                // Drops old monthly data tables, one at a time, while free space on the drive
                // holding LogPath is below 50. The threshold is compared with GetHardDiskSpace,
                // which returns whole gigabytes rounded down.
                int threshold = 50;
                var backupPath = LogPath;
                try
                {
                    // The first character of LogPath is taken as the drive letter on Windows. On
                    // other platforms GetHardDiskSpace ignores this argument.
                    long freespace = GetHardDiskSpace(backupPath.Substring(0, 1));
                    logger.WriteLog("剩余磁盘空间" + freespace.ToString() + "G,磁盘阈值" + threshold.ToString());
                    var deleteFileByNumberOfMonths = 6;
                    var deleteFileList = new List<string>();
                    string sqlRealDataName = SQLRealDataSheetName;

                    // Builds a table-name prefix from the realdata sheet name plus the yyyy_MM of
                    // the month six months back: the first seven characters of yyyy_MM_dd are
                    // yyyy_MM.
                    string sqlRealDataSheetName = sqlRealDataName + DateTime.Now.ToLocalTime().AddMonths(-deleteFileByNumberOfMonths).ToString($@"yyyy_MM_dd").Substring(0, 7);
                    // The candidate list keeps only names that FilterTables dates before the
                    // current month and that end in four digits, an underscore and two digits. It
                    // is sorted oldest first by that suffix, so drops always start with the oldest
                    // month.
                    deleteFileList = FilterTables(MySQL.GetAllTableName(SQLname, sqlRealDataSheetName).TableNames).Where(s => System.Text.RegularExpressions.Regex.IsMatch(s, @"\d{4}_\d{2}$")).OrderBy(s => GetDateTimeFromSuffix(s)).ToList();
                    // The list is built even when space is sufficient. It is consumed only inside
                    // this branch.
                    if (freespace < threshold)
                    {
                        logger.WriteLog("数据库所在盘空间不足" + threshold.ToString() + "G");
                        int i = 0;
                        // Each pass drops one table and re-measures. The loop stops when space
                        // reaches the threshold, when every candidate has been dropped (i reaches
                        // Count), or at once if there were no candidates.
                        while (freespace < threshold)
                        {
                            if (deleteFileList.Count > 0)
                            {
                                if (i < deleteFileList.Count)
                                {
                                    MySQL.DropTable(SQLname, deleteFileList[i]);

                                }
                                else
                                {
                                    logger.WriteLog("实在没有可以删除的数据了，请联系管理员");
                                    break;
                                }
                                // Free space is re-read after each drop, so the loop removes only
                                // as many tables as it needs to cross the threshold.
                                freespace = GetHardDiskSpace(backupPath.Substring(0, 1));
                                i++;
                            }
                            else
                            {
                                logger.WriteLog("实在没有可以删除的数据了，请联系管理员");
                                break;
                            }
                        }

                    }



                }
                catch (Exception ex)
                {
                    // Any exception ends the pass. Tables already dropped stay dropped.
                    logger.WriteLog("删除数据错误" + ex + "_________" + ex.StackTrace);
                }


            }

            /// <summary>
            /// 过滤旧数据
            /// </summary>
            /// <param name="allTables"></param>
            /// <returns></returns>
            public static List<string> FilterTables(List<string> allTables)
            {
                // Keeps names containing "realdata" or "userdefined" whose last seven characters
                // read as yyyy_MM and fall in an earlier year, or in the current year with a month
                // strictly before the current month. The current month's table is therefore never
                // returned.
                List<string> filteredTables = new List<string>();
                int currentYear = DateTime.Now.Year;
                int currentMonth = DateTime.Now.Month;

                foreach (var table in allTables)
                {
                    if (table.Contains("realdata") || table.Contains("userdefined"))
                    {

                        // Either required substring is at least eight characters long, so these
                        // Substring calls cannot go out of range. A non-numeric two-character tail
                        // skips the table.
                        string tableSuffix = table.Substring(table.Length - 2);
                        if (int.TryParse(tableSuffix, out int month))
                        {
                            // A yyyy_MM tail splits into exactly two parts. A tail with another
                            // underscore in those seven characters gives three parts and fails the
                            // length test.
                            string[] yearParts = table.Substring(table.Length - 7).Split('_');
                            // For example, in the current year a table with the current month
                            // number fails month < currentMonth, while the previous month passes.
                            // Any table from an earlier year passes whatever its month.
                            if (yearParts.Length == 2 && int.TryParse(yearParts[0], out int tableYear) && (tableYear < currentYear || (tableYear == currentYear && month < currentMonth)))
                            {
                                filteredTables.Add(table);
                            }
                        }
                       
                    }
                }

                return filteredTables;
            }

            /// <summary>
            /// Parses the trailing yyyy_MM of a name into the first day of that month, using the
            /// current culture because the provider is null. The pattern is anchored at the end
            /// with $. A name without such a tail throws ArgumentException. Backup only passes
            /// names that already matched the same pattern.
            /// </summary>
            private static DateTime GetDateTimeFromSuffix(string str)
            {
                string pattern = @"\d{4}_\d{2}$"; // 字符串的最后七个字符为 yyyy_MM 格式
                Match match = Regex.Match(str, pattern);
                if (!match.Success)
                {
                    throw new ArgumentException("Invalid string format");
                }
                return DateTime.ParseExact(match.Value, "yyyy_MM", null);
            }
            /// <summary>
            /// 获取硬盘剩余空间
            /// </summary>
            /// <param name="str_HardDiskName">硬盘盘符</param>
            /// <returns>剩余磁盘容量</returns>
            public static long GetHardDiskSpace(string str_HardDiskName)
            {
                // On Windows, appends ":\" to the letter and matches it against DriveInfo.Name;
                // for example, "D" becomes "D:\". Free bytes are divided by 1024³ with integer
                // division, so 1.9 GB gives 1. If no drive matches, the result stays 0.
                long totalSize = new long();
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    str_HardDiskName = str_HardDiskName + ":\\";
                    System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();

                    foreach (System.IO.DriveInfo drive in drives)
                    {
                        if (drive.Name == str_HardDiskName)
                        {
                            // TotalFreeSpace counts all free space on the volume, including space
                            // outside the current user's quota.
                            totalSize = (drive.TotalFreeSpace / (1024 * 1024 * 1024));
                        }
                    }
                    return totalSize;
                }
                else
                {
                    // Non-Windows platforms ignore the drive letter and measure the mount that
                    // holds the fixed log directory.
                    totalSize = GetDiskFreeSpaceForLogDirectory();
                    return totalSize;
                }
                
            }


            public static long GetDiskFreeSpaceForLogDirectory()
            {
                // 定义日志目录的路径
                long totalSize = 0;
                // Resolves the mount point first, then runs df on that mount. An empty mount point
                // skips the command, and the method returns 0.
                string logDirectoryPath = GetMountPoint("/mnt/InverterEdge/20_log");

                if (!string.IsNullOrEmpty(logDirectoryPath))
                {
                    // 使用 df 命令获取日志目录所在挂载点的剩余空间
                    string command = $"df -P {QuoteForShell(logDirectoryPath)} | tail -n 1";
                    
                    try
                    {
                        // df -P prints one line per file system, and tail keeps the last one. An
                        // empty output from a failed command leaves the regex unmatched and the
                        // result at 0.
                        string output = ExecuteCommandInContainer(command);
                        // 使用正则表达式提取盘剩余空间
                        Match match = Regex.Match(output, @"\s+\d+\s+\d+\s+(\d+)\s+\d+\%\s+");
                        // In df -P output, the fields after the file system name are total, used
                        // and available 1024-byte blocks, then the capacity percentage. The
                        // capture group takes the available count.
                        if (match.Success)
                        {

                            // 将字符串值转换为数值类型
                            totalSize = (long.Parse(match.Groups[1].Value) * 1024);
                            // The block count was multiplied by 1024 to get bytes. Integer
                            // division then gives whole gigabytes; for example, 52428800 blocks ×
                            // 1024 = 53687091200 bytes, and dividing by 1073741824 gives 50.
                            totalSize = totalSize / (1024 * 1024 * 1024);

                        }



                    }
                    catch (Exception ex)
                    {
                        // On error the method returns 0. Backup compares that value with its
                        // threshold and then starts dropping tables.
                        Console.WriteLine("获取磁盘剩余空间时出现错误: " + ex.Message);
                    }
                }
                return totalSize;
            }

            /// <summary>
            /// Runs df -P on the path and prints the sixth field of the second line. The first line
            /// is df's header, and the sixth field is the mount point. The doubled braces are
            /// escapes in the interpolated string and reach awk as single braces.
            /// </summary>
            static string GetMountPoint(string path)
            {
                string command = $"df -P {QuoteForShell(path)} | awk 'NR==2{{print $6}}'";

                try
                {
                    // Trim removes the trailing newline from awk's output so the path can be
                    // quoted cleanly into the next command.
                    return ExecuteCommandInContainer(command).Trim();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("获取挂载点时出现错误: " + ex.Message);
                    return "";
                }
            }

            /// <summary>
            /// 将路径作为单个参数安全地嵌入shell命令
            /// </summary>
            private static string QuoteForShell(string value)
            {
                // Wraps the value in single quotes and replaces each embedded quote with '\'',
                // which closes the quoted run, adds an escaped quote and reopens it. For example,
                // a'b becomes 'a'\''b'.
                return "'" + value.Replace("'", "'\\''") + "'";
            }

            /// <summary>
            /// Runs a command line through /bin/bash -c and returns everything it wrote to standard
            /// output. Standard error is not redirected. Any failure to start prints a message and
            /// returns an empty string, which callers treat as "no match".
            /// </summary>
            private static string ExecuteCommandInContainer(string command)
            {
                try
                {
                    using (System.Diagnostics.Process process = new System.Diagnostics.Process())
                    {
                        process.StartInfo.FileName = "/bin/bash";
                        // Adding entries to ArgumentList hands the whole command text to bash as a
                        // single argument, without re-splitting it on spaces.
                        process.StartInfo.ArgumentList.Add("-c");
                        process.StartInfo.ArgumentList.Add(command);

                        process.StartInfo.UseShellExecute = false;
                        process.StartInfo.RedirectStandardOutput = true;
                        process.Start();
                        Console.WriteLine($"Command '{command}' started with process ID: {process.Id}");
                        // Standard output is read to the end before WaitForExit. Waiting first
                        // could block both processes if the child fills the pipe buffer.
                        string output = process.StandardOutput.ReadToEnd();
                        process.WaitForExit();

                        return output;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"执行命令 {command} 时出错: {ex.Message}");
                    return "";
                }

            }

            /// <summary>
            /// 获取备份文件的最小天数
            /// </summary>
            /// <param name="path"></param>
            /// <param name="LastSQLDate"></param>
            /// <returns></returns>
            public static int GetBackupFileTime(System.Collections.ArrayList path, string LastSQLDate)
            {
                // Returns the smallest whole-day distance between each file's creation time and
                // LastSQLDate, which is parsed by Convert.ToDateTime. An empty list makes Min
                // throw InvalidOperationException, and an unparsable date throws FormatException.
                List<int> fileExistDays = new List<int>();
                TimeSpan[] interval = new TimeSpan[path.Count];
                DateTime startCurTime;
                DateTime endTime;
                for (int i = 0; i < path.Count; i++)
                {

                    FileInfo fileInfo = new FileInfo(path[i].ToString());
                    startCurTime = Convert.ToDateTime(fileInfo.CreationTime);
                    endTime = Convert.ToDateTime(LastSQLDate);
                    // Duration makes the span positive whichever time is later. Days truncates;
                    // for example, 2 days 23 hours counts as 2.
                    interval[i] = endTime.Subtract(startCurTime).Duration();
                    fileExistDays.Add(interval[i].Days);

                }
                return fileExistDays.Min();
            }

            /// <summary>
            /// 获取数据库文件大小
            /// </summary>
            /// <param name="dirPath"></param>
            /// <returns></returns>
            public static long GetDirectoryLength(string dirPath)
            {
                // Sums the byte lengths of all files under a directory, recursing into every
                // subdirectory. A path that is not a directory is measured as a single file with
                // FileSize. If the path is neither a directory nor a file, FileInfo.Length throws
                // FileNotFoundException to the caller.
                long len = 0;
                //判断该路径是否存在（是否为文件夹）
                if (!Directory.Exists(dirPath))
                {
                    len = FileSize(dirPath);
                    logger.WriteLog("找不到数据库文件" + dirPath);
                }
                else
                {
                    //定义一个DirectoryInfo对象
                    DirectoryInfo di = new DirectoryInfo(dirPath);
                    //通过GetFiles方法，获取di目录中的所有文件的大小
                    foreach (FileInfo fi in di.GetFiles())
                    {
                        len += fi.Length;
                    }

                    //获取di中所有的文件夹，并存到一个新的对象数组中，以进行递归
                    DirectoryInfo[] dis = di.GetDirectories();
                    if (dis.Length > 0)
                    {
                        for (int i = 0; i < dis.Length; i++)
                        {
                            // Each subdirectory's total comes from a recursive call, so nesting
                            // depth is limited only by the stack.
                            len += GetDirectoryLength(dis[i].FullName);
                        }
                    }
                }

                return len;
            }






            /// <summary>
            /// 获取文件大小
            /// </summary>
            /// <param name="filePath"></param>
            /// <returns></returns>
            public static long FileSize(string filePath)
            {
                //定义一个FileInfo对象，是指与filePath所指向的文件相关联，以获取其大小

                FileInfo fileInfo = new FileInfo(filePath);

                // Length throws FileNotFoundException if the file does not exist, and this method
                // does not catch it.
                return fileInfo.Length;

            }

            /// <summary>
            /// Dumps the SQLname database to a .sql file named from the current time. The target
            /// directory is built with backslash separators and created first if it is missing.
            /// mysqldump runs from the bin folder of the MySQL install path.
            /// </summary>
            public static void BackUpSQL()
            {
                StringBuilder stringBuilder = new StringBuilder();
                // The "G" format follows the current culture. Removing '-', ':', ' ' and '/'
                // leaves mostly digits, but any other culture-specific characters, such as an
                // AM/PM designator, stay in the name.
                var filename = $@"{DateTime.Now.ToLocalTime().ToString("G")}".Replace("-", "").Replace(":", "").Replace(" ", "").Replace("/", "");

                if (!Directory.Exists(MySQL.GetMySqlInstallPath(SQLname) + SQLDataPath + @"\" + SQLBackupPath + @"\"))
                {
                    Directory.CreateDirectory(MySQL.GetMySqlInstallPath(SQLname) + SQLDataPath + @"\" + SQLBackupPath + @"\");
                }
                string Backuppath = MySQL.GetMySqlInstallPath(SQLname) + SQLDataPath + @"\" + SQLBackupPath + @"\" + filename + ".sql";
                // mysqldump reads the password from the MYSQL_PWD environment variable, so it does
                // not appear in the command text. The variable is set in this process just before
                // Cmd.StartCmd and cleared once that call returns.
                Environment.SetEnvironmentVariable("MYSQL_PWD", MySQL.SQLpassword);
                // --quick streams rows instead of buffering whole tables, --lock-tables locks each
                // database while it is dumped, --force keeps going after errors, and -r writes
                // output to the quoted file path.
                stringBuilder.AppendFormat("mysqldump --quick --host=localhost --default-character-set=gbk --lock-tables --verbose  --force --port=3306 --user=root " + SQLname + " -r \"{0}\"", Backuppath);
                var cmd1 = stringBuilder.ToString();
                Cmd.StartCmd(MySQL.GetMySqlInstallPath(SQLname) + @"bin", cmd1);
                Environment.SetEnvironmentVariable("MYSQL_PWD", null);

            }



            /// <summary>

            /// 安装版授权使用文本文件保存授权，检查授权时读取并解密文本授权内容。

            /// </summary>

            /// <param name="KeyInfo"></param>

            private static void CheckLicenceFromKey(InverterEdgeV32.ThreadParameterStruct[][] KeyInfo)//[CU数量][模板数量]
            {
                // Checks the key file until a licence matches, or gives up after 51 failed passes.
                // Passes run back to back with no delay. The decrypted first line is the serial
                // number followed by eight more characters. The decrypted second line holds a
                // ten-character expiry date at positions 8 to 17 and a lifetime count from
                // position 18 on. An optional third line stores the encrypted starting
                // operate-time value.
                bool Qulified = false;
                int shownumber = 0;
                while (!Qulified)
                {

                    //更新授权文件，授权文件已经包含线程启动时间，ini中包含配置时间保证每个线程在启动之后依然可以跟新授权
                    //不同客户调用授权方式不同，因为进入版本是发工地用的，现场无法联网。授权方式为内存加密狗或者文件版加密狗(使用文件进行授权) 

                    FileStream fs = new FileStream(KeyPath, FileMode.Open);
                    // The reader and writer share one FileStream. Once the reader has consumed the
                    // file, whatever the writer writes lands at the end, which appends a third
                    // line.
                    StreamReader sr = new StreamReader(fs);
                    StreamWriter sw = new StreamWriter(fs);
                    string SNnumber;
                    int lifeDay;
                    int CUTime;
                    try
                    {
                        if (File.Exists(KeyPath))
                        {
                            string text = null;
                            string value = null;
                            //读取授权文件并解密
                            enc.DesEncrypt(value);

                            List<string> licence_data = new List<string>();
                            string line;
                            while ((line = sr.ReadLine()) != null)
                            {
                                licence_data.Add(line);
                            }
                            string text1 = licence_data[0].ToString();
                            string text2 = licence_data[1].ToString();
                            enc.DesDecrypt(text1).Substring(enc.DesDecrypt(text1).Length - 8);
                            // The serial number is the decrypted first line minus its last eight
                            // characters; for example, a 20-character decrypted text yields a
                            // 12-character serial number.
                            SNnumber = enc.DesDecrypt(text1).Substring(0, enc.DesDecrypt(text1).Length - 8);
                            enc.DesDecrypt(text2).Substring(0, 8);
                            string date = enc.DesDecrypt(text2).Substring(8, 10);
                            // The lifetime count is everything from position 18 to the end, parsed
                            // as an int. A non-numeric tail throws and is handled by the catch
                            // below.
                            lifeDay = Convert.ToInt32(enc.DesDecrypt(text2).Substring(18));
                            //判断日期格式
                            DateTime d;
                            DateTime day = DateTime.Now;
                            day = day.ToLocalTime();
                            // Both dates are at midnight, so TotalDays is a whole number.
                            // remainDays is the expiry date minus today; for example, an expiry 30
                            // days away gives 30 and triggers the warning below.
                            d = Convert.ToDateTime(day.ToString("yyyy-MM-dd"));
                            day = Convert.ToDateTime(date);
                            TimeSpan d3 = day.Subtract(d);
                            int remainDays = Convert.ToInt32(d3.TotalDays);
                            // Warns only in the last 30 days before expiry. A value of 0 or less
                            // is handled as expired further down.
                            if (remainDays <= 30 && remainDays > 0)
                            {
                                logger.WriteLog("授权还有" + remainDays.ToString() + "天即将到期，请重新购买授权");
                            }
                            if (remainDays > 0)
                            {
                                // Only the first template of each CU is compared. The first CU
                                // whose serial number equals the licence serial number decides the
                                // result.
                                for (int j = 0; j < KeyInfo.Count(); j++)
                                {
                                    string serialnumber = KeyInfo[j][0].SNnumber;
                                    // 当前日期
                                    string today = KeyInfo[j][0].CUOperateTime;
                                    if (serialnumber == SNnumber)
                                    {
                                        // The stored start value is reused when a third line
                                        // exists. Otherwise today's CUOperateTime becomes the
                                        // start value and is appended, encrypted and preceded by a
                                        // newline.
                                        if (licence_data.Count > 2)
                                        {
                                            text = licence_data[2];
                                            CUTime = Convert.ToInt32(enc.DesDecrypt(text));
                                        }
                                        else
                                        {
                                            licence_data.Add(enc.DesEncrypt(today));
                                            text = licence_data[2];
                                            sw.Write(Environment.NewLine);
                                            sw.Write(licence_data[2]);
                                            CUTime = Convert.ToInt32(today);
                                        }

                                        // Passes while the operate-time difference is below the
                                        // lifetime. For example, with start 100 and today 130, a
                                        // lifetime of 31 passes but 30 does not, since 30 < 30 is
                                        // false.
                                        if ((Convert.ToInt32(today) - CUTime) < lifeDay)
                                        {
                                            Qulified = true;
                                            logger.WriteLog("授权正确");
                                            break;
                                        }

                                    }
                                }


                            }

                            // An expired licence leaves Qulified false, so the while loop reads
                            // the file again on the next pass.
                            if (remainDays <= 0)
                            {


                                logger.WriteLog("授权到期，请重新购买授权");
                                Qulified = false;
                            }
                            // Closing the writer flushes any appended third line to the file
                            // before the stream is closed.
                            sw.Close();
                            sr.Close();
                            fs.Close();
                        }
                        else
                        {
                            logger.WriteLog("没有key文件，请检查配置目录下key文件");
                            throw new ArgumentNullException();
                        }


                    }

                    catch (Exception ex)
                    {
                        // Any read, decrypt, index or parse error is logged. The streams are then
                        // closed, and the loop retries until the pass limit below.
                        logger.WriteLog(ex + "key文件不正确，请检查key文件，程序已退出");

                        sw.Close();
                        sr.Close();
                        fs.Close();
                    }
                    shownumber++;
                    // shownumber grows by one every pass, successful or not. Returning at 51 also
                    // ends the method without a qualified licence.
                    if (shownumber > 50)
                    {
                        logger.WriteLog("无法通过key验证，程序已退出");
                        return;
                    }

                }
            }
            /// <summary>
            /// 代理版授权
            /// </summary>
            /// <param name="KeyInfo"></param>
            private static bool CheckLicenceFromMySQL(InverterEdgeV32.ThreadParameterStruct[][] KeyInfo)//[CU数量][模板数量]
            {
                // Polls the licence tables until a serial number matches under the rules below.
                // The loop has no retry limit and no delay, and it exits only after Qulified is
                // set, so the method always returns true. Each pass writes the CU count, the
                // remaining days and an isvalidate flag of 1 or 0 to row "1" of the licence table.
                bool Qulified = false;
                int shownumber = 0;

                string SNnumber;
                int lifeDay;
                string sqllicencename = "licensekey";
                string sqllifedaycurrent = "licensekeyculifeday";
                System.Collections.ArrayList cuProductionInfor = new System.Collections.ArrayList();
                string textCurrent = "";
                string textPast = "";
                int number = 0;
                while (!Qulified)
                {
                    try
                    {
                        // number counts passes, so the progress messages guarded by number < 2 are
                        // logged only on the first pass.
                        number++;
                        if (number < 2)
                        {
                            logger.WriteLog("开始读取授权");
                        }
                        DataTable tableLicence = MySQL.ReadDataFromSQL(SQLname, sqllicencename);

                        //再表格中读取授权信息
                        DataTable tableLifeday = MySQL.ReadDataFromSQL(SQLname, sqllifedaycurrent);
                        if (tableLicence.Rows.Count != 0)
                        {

                            //从数据库licencekey表，licencekey列中解密并读取授权文件
                            string text1 = tableLicence.Rows[0][1].ToString();
                            string text2 = enc.DesDecrypt(text1);
                            // Layout of the decrypted text: characters 0 to 3 end with the CU
                            // count digit, characters 4 to 9 are an expiry in yyMMdd form,
                            // characters 10 to 12 are a three-digit lifetime, and the serial
                            // number starts at character 13.
                            SNnumber = text2.Substring(13);
                            lifeDay = Convert.ToInt32(text2.Substring(10, 3));
                            // The yyMMdd digits become "20yy-MM-dd", which Convert.ToDateTime
                            // parses further down. A shorter text makes Substring throw, which the
                            // catch handles.
                            string term = "20" + text2.Substring(4, 2) + "-" + text2.Substring(6, 2) + "-" + text2.Substring(8, 2);
                            string term2 = text2.Substring(0, 4);
                            string CUNmuber = term2.Substring(term2.Length - 1, 1);
                            // Only the last character of the first four is stored as the CU count.
                            MySQL.UpdateLifeDays(SQLname, sqllicencename, "CUnumber", "1", CUNmuber);

                            DateTime day = DateTime.Now;
                            day = day.ToLocalTime();
                            DateTime d = Convert.ToDateTime(day.ToString("yyyy-MM-dd"));
                            day = Convert.ToDateTime(term);
                            TimeSpan d3 = day.Subtract(d);
                            int remainDays = Convert.ToInt32(d3.TotalDays);
                            day = DateTime.Now;
                            day = day.ToLocalTime();
                            textCurrent = day.ToString("yyyy-MM-dd");
                            // The remaining-day count is written on every pass, including passes
                            // that later mark the licence as not valid.
                            MySQL.UpdateLifeDays(SQLname, sqllicencename, "lifedays", "1", remainDays.ToString());
                            if (number < 2)
                            {
                                logger.WriteLog("更新授权天数");
                            }

                            //读取授权信息并判断是否过期

                            if (remainDays > 0)
                            {
                                //判断SN是否一致
                                for (int j = 0; j < KeyInfo.Count(); j++)
                                {
                                    if (number < 2)
                                    {
                                        logger.WriteLog("查看SN," + j.ToString());
                                    }

                                    string serialnumber = "";
                                    // An empty SNnumber falls back to the trailing characters of
                                    // r7843SNnumber, taken at the licence serial number's length.
                                    // For example, a 20-character value checked against an
                                    // 8-character serial number keeps its last 8 characters. A
                                    // shorter value throws and is handled by the catch.
                                    if (KeyInfo[j][0].SNnumber != "")
                                    {
                                        serialnumber = KeyInfo[j][0].SNnumber;
                                    }
                                    else
                                    {
                                        serialnumber = KeyInfo[j][0].r7843SNnumber;
                                        serialnumber = serialnumber.Substring(serialnumber.Length - SNnumber.Length);
                                    }
                                    if (number < 2)
                                    {
                                        logger.WriteLog("SN:" + serialnumber + "," + j.ToString() + "," + SNnumber);
                                    }
                                    // 当前日期
                                    string today = KeyInfo[j][0].CUOperateTime;
                                    if (serialnumber == SNnumber)
                                    {
                                        int currentday;
                                        logger.WriteLog("SN正常");
                                        // More than 360 remaining days qualifies at once, stores
                                        // 999 as lifedays and sets isvalidate to 1. No break
                                        // follows, so the remaining CUs are still checked before
                                        // the while loop ends.
                                        if (remainDays > 360)
                                        {
                                            Qulified = true;
                                            MySQL.UpdateLifeDays(SQLname, sqllicencename, "lifedays", "1", "999");
                                            MySQL.UpdateLifeDays(SQLname, sqllicencename, "isvalidate", "1", "1");
                                        }
                                        else
                                        {
                                            // Row 0 of the lifeday table stores the start
                                            // operate-time in column 2 and the last accepted day
                                            // as text in column 3.
                                            if (tableLifeday.Rows.Count > 0)
                                            {

                                                currentday = Convert.ToInt32(tableLifeday.Rows[0][2]);
                                                textPast = tableLifeday.Rows[0][3].ToString();


                                                if (DateTime.TryParse(textPast, out DateTime parseDt))
                                                {
                                                    // d4 is today minus the last accepted day. A
                                                    // negative value means the system date is earlier
                                                    // than a day already recorded.
                                                    TimeSpan d4 = d.Subtract(Convert.ToDateTime(textPast));
                                                    if (Convert.ToInt32(d4.TotalDays) >= 0)
                                                    {
                                                        // For example, a stored start of 100, a today value
                                                        // of 150 and a lifetime of 60 give 50 < 60, which
                                                        // passes and records today as the last accepted day.
                                                        if ((Convert.ToInt32(today) - currentday) < lifeDay)
                                                        {
                                                            Qulified = true;
                                                            logger.WriteLog("授权正确");
                                                            shownumber = 0;

                                                            MySQL.UpdateLifeDays(SQLname, sqllifedaycurrent, "day", "1", textCurrent);
                                                            MySQL.UpdateLifeDays(SQLname, sqllicencename, "isvalidate", "1", "1");
                                                            break;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        // A system date earlier than the stored day marks
                                                        // the licence as not valid and breaks out of the CU
                                                        // loop, so the next pass starts over.
                                                        Qulified = false;
                                                        logger.WriteLog("系统时间不正确");
                                                        MySQL.UpdateLifeDays(SQLname, sqllicencename, "isvalidate", "1", "0");
                                                        shownumber = 0;
                                                        break;
                                                    }

                                                }
                                                //如果添加授权的时候，添加方式为‘’，sql对应的列为‘0000-00-00’，当作初始情况。
                                                logger.WriteLog("时间格式错误，" + currentday.ToString() + "," + textPast);
                                                // Reached when the stored day does not parse, and
                                                // also when it parses but the lifetime test fails.
                                                // In both cases the stored day is reset to today and
                                                // isvalidate is set to 1, but Qulified stays false,
                                                // so the loop runs again.
                                                day = DateTime.Now;
                                                day = day.ToLocalTime();
                                                string time = day.ToString("yyyy-MM-dd");
                                                MySQL.UpdateLifeDays(SQLname, sqllifedaycurrent, "day", "1", time);
                                                MySQL.UpdateLifeDays(SQLname, sqllicencename, "isvalidate", "1", "1");

                                            }
                                            else
                                            {
                                                //插入数据
                                                cuProductionInfor.Add("CUlifedays");
                                                // With no lifeday row, one row is written with the
                                                // tag, today's operate time and today's date, and
                                                // the licence qualifies. textCurrent is always
                                                // yyyy-MM-dd here, so the TryParse check passes.
                                                cuProductionInfor.Add(today);
                                                cuProductionInfor.Add(textCurrent);
                                                if (DateTime.TryParse(textCurrent, out DateTime dt2))
                                                {
                                                    MySQL.WriteInverterDataToMysql(SQLname, sqllifedaycurrent, cuProductionInfor);
                                                    Qulified = true;
                                                    logger.WriteLog("授权正确");
                                                    MySQL.UpdateLifeDays(SQLname, sqllicencename, "isvalidate", "1", "1");
                                                    shownumber = 0;
                                                    break;
                                                }
                                                // Leaves the CU loop even if the TryParse check
                                                // fails, so the while loop repeats.
                                                break;
                                            }





                                        }


                                    }
                                    else
                                    {
                                        if (number < 2)
                                        {
                                            logger.WriteLog("SN不正常，" + serialnumber + "," + j.ToString() + "," + SNnumber);
                                        }

                                    }
                                }
                            }

                            // An expired licence sets isvalidate to 0 and keeps polling. The loop
                            // never ends until a later pass finds a valid licence.
                            if (remainDays <= 0)
                            {
                                if (shownumber > 5)
                                {
                                    logger.WriteLog("授权到期，请重新购买授权");
                                }

                                MySQL.UpdateLifeDays(SQLname, sqllicencename, "isvalidate", "1", "0");
                                Qulified = false;
                            }
                        }
                        else
                        {
                            // An empty licence table also sets isvalidate to 0, and the loop keeps
                            // polling.
                            if (shownumber > 5)
                            {
                                logger.WriteLog("没有license，请检查数据库");
                            }

                            MySQL.UpdateLifeDays(SQLname, sqllicencename, "isvalidate", "1", "0");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any decrypt, parse or Substring error marks the licence as not valid,
                        // and the loop retries on the next pass.
                        logger.WriteLog(ex + "无法通过key验证，程序无法执行,获取key程序报错" + textCurrent);
                        MySQL.UpdateLifeDays(SQLname, sqllicencename, "isvalidate", "1", "0");
                    }
                }
                number = 0;
                return Qulified;
            }

            /// <summary>
            /// Repeats until the licence table has at least one row, with no delay between reads.
            /// It then decrypts the first row with the same layout as CheckLicenceFromMySQL and
            /// stores the CU count digit. Exceptions from decryption, Substring or parsing are not
            /// caught here.
            /// </summary>
            private static void CUnumbers()
            {
                string sqllicencename = "licensekey";
                bool Qulified = false;

                while (!Qulified)
                {
                    //从数据库读取授权信息
                    
                    DataTable tableLicence = MySQL.ReadDataFromSQL(SQLname, sqllicencename);
                    if (tableLicence.Rows.Count != 0)
                    {
                        string text1 = tableLicence.Rows[0][1].ToString();
                        string text2 = enc.DesDecrypt(text1);
                        string SNnumber = text2.Substring(13);
                        int lifeDay = Convert.ToInt32(text2.Substring(10, 3));
                        string term = "20" + text2.Substring(4, 2) + "-" + text2.Substring(6, 2) + "-" + text2.Substring(8, 2);
                        string term2 = text2.Substring(0, 4);
                        string CUNmuber = term2.Substring(term2.Length - 1, 1);
                        MySQL.UpdateLifeDays(SQLname, sqllicencename, "CUnumber", "1", CUNmuber);


                        Qulified = true;

                    }
                }
            }
            /// <summary>
            /// 去除不存在的归档日期
            /// </summary>
            public static void DelValidData()
            {
                // Takes the current month as yyyy_MM and reads LastDay from this month's realdata
                // table. That value is then passed to DelWrongStatus for this month's realdata
                // table and its three companion tables.
                string lastDay = "";
                DateTime day = DateTime.Now;
                day = day.ToLocalTime();
                // The first seven characters of yyyy_MM_dd give the yyyy_MM suffix used in the
                // monthly table names.
                string term = day.ToString("yyyy_MM_dd").Substring(0, 7);
                lastDay = MySQL.SQLDataExistDay(SQLname, SQLRealDataSheetName + term).LastDay;

                MySQL.DelWrongStatus(SQLname, SQLRealDataSheetName + term, lastDay);
                MySQL.DelWrongStatus(SQLname, SQLRealData_ALMSheetName + term, lastDay);
                MySQL.DelWrongStatus(SQLname, SQLRealData_BLMSheetName + term, lastDay);
                MySQL.DelWrongStatus(SQLname, SQLRealData_SLMSheetName + term, lastDay);

            }


      

            /// <summary>
            /// 推送历史数据记录
            /// </summary>
            public static void WriteDatarecodToProtocolTorvovex()
            {

                // Posts recorded rows from the datarecord table for the date that
                // GetDateForSendDatarecord returns, and only runs once the local hour is above 3.
                // For each row it sets a region code from inverterparameter, collects the values
                // from column 3 on, removes the KPI positions that are not flagged, pairs each
                // remaining value with a key, and then posts them through EventPublish.
                System.Collections.ArrayList strings = new System.Collections.ArrayList();
                System.Collections.ArrayList stringsAlarm = new System.Collections.ArrayList();
                System.Collections.ArrayList stringsKeyArray = new System.Collections.ArrayList();
                System.Collections.ArrayList stringsKeyIndex = new System.Collections.ArrayList();
                int ItemCount = 0;//数据项统计
                int ItemCount1 = 0;//数据项统计
                string URL = "";
                string day;
                // Characters 8 and 9 of yyyy/MM/dd are the day of the month.
                day = DateTime.Now.ToLocalTime().ToString("yyyy'/'MM'/'dd").Substring(8, 2);
                // Only the first two characters, the hour, are parsed, so this runs from hour 4
                // onward.
                if (Convert.ToInt32(DateTime.Now.ToLocalTime().ToString("HH:ss:G").Substring(0, 2)) > 3)
                {

                    string a = MySQL.GetDateForSendDatarecord(SQLname, "datarecord");
                    if (a.Length >= 9)
                    {
                        // Currentday is a shared static field. It briefly holds the day part of
                        // the record date and is set to today's day after the push.
                        Currentday = a.Substring(8, 2);
                        Console.WriteLine(day + "," + Currentday);
                        try
                        {
                            // In protocolpost, column 4 marks KPI rows, column 5 is the flag, and
                            // column 3 holds the key suffix.
                            DataTable Protocolpush = MySQL.ReadDataFromSQL(SQLname, "protocolpost");

                            ItemCount1 = Protocolpush.Rows.Count;



                            string datanretable = "datarecord";
                            DataTable Tablevalues = MySQL.GetDatarecord(SQLname, datanretable, a);
                            DataTable inverterInfo = MySQL.ReadDataFromSQL(SQLname, "protocoloptions");
                            DataTable inverter = MySQL.ReadDataFromSQL(SQLname, "inverterparameter");
                            // Row 0 of protocoloptions supplies the post URL in column 4 and the
                            // protocol post name in column 5.
                            URL = inverterInfo.Rows[0][4].ToString();
                            string ProtocolPostName = inverterInfo.Rows[0][5].ToString();
                            for (int j = 0; j < ItemCount1; j++)
                            {
                                if ((Protocolpush.Rows[j][4].ToString() != null) && (Protocolpush.Rows[j][4].ToString() == "KPI"))
                                {

                                    ItemCount++;
                                }

                            }


                            for (int j = 0; j < Protocolpush.Rows.Count; j++)
                            {

                                if (Protocolpush.Rows[j][4].ToString() == "KPI")
                                {

                                    if (Protocolpush.Rows[j][5].ToString() == "1")
                                    {
                                        stringsAlarm.Add(Protocolpush.Rows[j][3].ToString());
                                    }
                                    else
                                    {
                                        // An unflagged KPI row's index j is kept as a position in
                                        // the value list. The list starts at datarecord column 3,
                                        // so index j stands for column j + 3.
                                        stringsKeyIndex.Add(j);
                                    }
                                }
                            }

                            if (Tablevalues.Rows.Count > 0)
                            {
                                for (int i = 0; i < Tablevalues.Rows.Count; i++)
                                {
                                    //更改区域码
                                    for (int j = 0; j < inverter.Rows.Count; j++)
                                    {

                                        // When both column 2 and column 1 of the record match an
                                        // inverter row, column 61 takes that inverter's column 7
                                        // value. A later match overwrites an earlier one.
                                        if (Tablevalues.Rows[i][2].ToString() == inverter.Rows[j][2].ToString() && Tablevalues.Rows[i][1].ToString() == inverter.Rows[j][1].ToString())
                                        {
                                            {
                                                Tablevalues.Rows[i][61] = inverter.Rows[j][7].ToString();
                                            }
                                        }
                                    }

                                    for (int j = 3; j < Tablevalues.Columns.Count; j++)
                                    {
                                        strings.Add(Tablevalues.Rows[i][j].ToString());
                                    }
                                    int q = 0;
                                    //请重点关注基准值的来源
                                    for (int j = 0; j < stringsKeyIndex.Count; j++)
                                    {
                                        // Indexes were added in ascending order, so subtracting q
                                        // accounts for earlier removals. For example, the indexes
                                        // [2, 5] remove position 2 and then position 4, which held
                                        // the original position 5.
                                        strings.RemoveAt(Convert.ToInt16(stringsKeyIndex[j]) - q);
                                        q++;

                                    }



                                    //重新生成与数据对应的键
                                    for (int j = 0; j < strings.Count; j++)
                                    {

                                        // The keys pair with the remaining values by position: the
                                        // record's column 1, an underscore, column 3, then the
                                        // flagged suffix at the same index.
                                        stringsKeyArray.Add(Tablevalues.Rows[i][1].ToString() + "_" + Tablevalues.Rows[i][3].ToString() + stringsAlarm[j]);
                                    }


                                    // The result of RealDataPost becomes the "plc" field. Together
                                    // with the row timestamp, it is posted to the configured URL.
                                    string postresult = EventPublish.RealDataPost(ProtocolPostName, stringsKeyArray, strings, Tablevalues.Rows[i][1].ToString(), Tablevalues.Rows[i][2].ToString());
                                    Dictionary<string, string> keyValuePairs = new Dictionary<string, string>
                                    {
                                        { "timestamp", Convert.ToDateTime(Tablevalues.Rows[i][3]).ToString("yyyy-MM-dd HH:mm:ss") },
                                        { "plc", postresult }
                                    };
                                    logger.WriteLog(Convert.ToDateTime(Tablevalues.Rows[i][3]).ToString("yyyy-MM-dd HH:mm:ss") + postresult);
                                    var jsonString = EventPublish.Post(URL, keyValuePairs);
                                    logger.WriteLog("写入datarecord," + ProtocolPostName + "," + URL + "," + Tablevalues.Rows[i][2].ToString() + "," + jsonString + "," + Convert.ToDateTime(Tablevalues.Rows[i][3]).ToString("yyyy-MM-dd HH:mm:ss"));
                                    // Both lists are cleared per row, so each post carries only
                                    // that row's values and keys.
                                    strings.Clear();
                                    stringsKeyArray.Clear();

                                }
                            }





                        }
                        catch (Exception ex)
                        {
                            logger.WriteLog("写入post-datarecord错误，" + ex.ToString());

                        }
                        // Runs whether or not the push succeeded, so Currentday always ends at
                        // today's day.
                        Currentday = day;
                        Console.WriteLine(day + "," + Currentday);
                    }

                }
            }
            /// <summary>
            /// 监控数据写入
            /// </summary>
            public static void WriteDatatoProtocolCaldaRio()
            {
                // Serializes one fixed monitor object to JSON and sends it to a fixed endpoint
                // through DataInterface.SendRequest. Any exception is logged and not rethrown.
                try
                {
                    // 构造要发送的JSON数据
                    var JsonBody = new DataInterface.Monitor
                    {
                        deviceCode = "SFAE001",
                        deviceName = "Test001",
                        health = 99,
                        useRate = 89,
                        quality = 98,
                        performance = 87
                    };
                    string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(JsonBody);
                    DataInterface.SendRequest("http://monitor.example:55/ver1/public/monitor", jsonString);

                }
                catch (Exception ex)
                {
                    logger.WriteLog("推送监控数据错误，" + ex.ToString());
                }
            }
        }
    }
}
