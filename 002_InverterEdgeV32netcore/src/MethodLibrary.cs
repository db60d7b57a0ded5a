/*
 * Holds the shared helpers of an edge service that talks to a device over S7 through Sharp7.
 * Parameters are addressed as a data block numbered by ParameterNo at byte offset
 * InverterNo*1024+ParameterIndex, four bytes each. The read helpers turn those big-endian bytes
 * into strings by data type, and the write helper builds the same layout. The time sync, licence
 * check and trace setup methods fill ParameterStruct arrays and pass them through those helpers in
 * fixed sequences. Beside these sit a deduplicating daily file logger, a drift-correcting time
 * converter that persists JSON, an NPOI sheet reader, a cmd.exe runner for MySQL service restarts
 * and a DataTable filter. Most failures are written to InverterEdgeV32.Program.logger instead of
 * being thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Dec;
using Sharp7;

namespace InverterEdgeV32netcore
{
    /// <summary>
    /// Every member here is static except RemoveArray. The nested Logger and TimeConverter types
    /// keep per-instance state, and the shared enc field is the only static state the shown methods
    /// read.
    /// </summary>
    public class MethodLibrary
    {

        public static string loginfo = "";
        public static string MethodLibLogpath;
        public static string MethodLibLoginfo;
        /// <summary>
        /// Shared by every call and used only by CheckLicence, to decrypt the key file's three
        /// lines.
        /// </summary>
        private static Enc enc = new Dec.Enc();
        /// <summary>
        /// Appends timestamped lines to a file named Data_ plus the local yyyyMMdd date inside the
        /// folder given to the constructor, so a new file starts each local day. A message text is
        /// written at most once per Logger instance, even on later days, because every written text
        /// stays in loggedMessages.
        /// </summary>
        public class Logger
        {
            private string path;
            /// <summary>
            /// Grows by one entry for each distinct message written and is never cleared, so
            /// repeated texts are suppressed for the life of the instance.
            /// </summary>
            private HashSet<string> loggedMessages = new HashSet<string>();
            /// <summary>
            /// The last message written. It is compared first, as a quick check before the set
            /// lookup.
            /// </summary>
            private string loginfo = "";

            public Logger(string path)
            {
                this.path = path;

            }

            /// <summary>
            /// Does nothing when info equals the previous message or any earlier one. Otherwise it
            /// creates the folder if needed, opens or creates the daily file, writes one line and
            /// only then records the text as logged.
            /// </summary>
            public void WriteLog(string info)
            {
                if (loginfo != info && !loggedMessages.Contains(info))
                {
                    // 创建文件流并打开文件(文件不存在则创建)  
                    string logfilepath = $"Data_{DateTime.Now.ToLocalTime():yyyyMMdd}.txt";
                    // The folder and file name are joined with a literal "//" instead of
                    // Path.Combine, so the result depends on how the OS treats a doubled
                    // separator.
                    logfilepath = path + "//" + logfilepath;
                    if (!Directory.Exists(path))  // 如果文件夹不存在
                    {
                        Directory.CreateDirectory(path); //创建新文件夹
                    }
                    FileStream fs;
                    // An existing file is opened for append with FileShare.ReadWrite, so other
                    // handles may read or write it meanwhile. A new file is created with the
                    // default sharing.
                    if (System.IO.File.Exists(logfilepath))
                    {
                        fs = new FileStream(logfilepath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    }
                    else
                    {
                        fs = new FileStream(logfilepath, FileMode.Create, FileAccess.Write);
                    }
                    // 创建StreamWriter并将字符串写入文件流 
                    var sw = new StreamWriter(fs, Encoding.UTF8);
                    // The time part uses hyphens (HH-mm-ss), and the milliseconds follow unpadded,
                    // so 5 ms prints as "5", not "005". Both values come from separate
                    // DateTime.Now reads.
                    sw.WriteLine(DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH-mm-ss") + " " + DateTime.Now.ToLocalTime().Millisecond.ToString() + "   ---   " + info);

                    // 关闭StreamWriter和文件流  
                    sw.Close();
                    fs.Close();
                    // Reached only after the write and close succeed. If opening or writing
                    // throws, the exception goes to the caller and the text is not marked as
                    // logged, so the next identical call tries again.
                    loginfo = info;
                    loggedMessages.Add(info);
                }
            }


        }

        /// <summary>
        /// Maps a device's relative time, given as a day count plus a seconds count, to UTC+8
        /// wall-clock time. It uses a base pair (wall time and device time taken together) plus the
        /// drift rate of the latest calibration. The constructor loads time_config.json.
        /// CalibrateTime creates or updates the base and saves it. ConvertToBeijingTime throws
        /// until a config exists, either loaded from the file or created by a first CalibrateTime
        /// call.
        /// </summary>
        public class TimeConverter
        {
            /// <summary>
            /// Both file names are relative, so they resolve against the process's current working
            /// directory, not the executable's folder.
            /// </summary>
            private const string ConfigPath = "time_config.json";  // 配置文件路径
            private const string CalibrationLogPath = "calibration_log.json";  // 校准日志路径

            // 配置文件结构
            public class TimeConfig
            {
                /// <summary>
                /// BaseBeijingTime and the two BaseRelative values form one base point. They are
                /// always replaced together, by the first calibration or by AdjustBaseTime.
                /// </summary>
                public DateTime BaseBeijingTime { get; set; }
                public int BaseRelativeDays { get; set; }
                public int BaseRelativeSeconds { get; set; }
                /// <summary>
                /// Serialized inside time_config.json, so every calibration ever made is rewritten
                /// with each save. ConvertToBeijingTime reads only the last entry.
                /// </summary>
                public List<CalibrationRecord> CalibrationRecords { get; set; } = new List<CalibrationRecord>();
            }

            // 校准记录结构
            public class CalibrationRecord
            {
                public DateTime CalibrationTime { get; set; }
                public int DeviceRelativeDays { get; set; }
                public int DeviceRelativeSeconds { get; set; }
                public double CalculatedRelativeDays { get; set; }
                public double CalculatedRelativeSeconds { get; set; }
                /// <summary>
                /// The fractional deviation of the device clock from wall time over the interval
                /// since the base point. For example, 0.001 means one extra device second per
                /// thousand wall seconds.
                /// </summary>
                public double DriftRate { get; set; }
            }

            /// <summary>
            /// Stays null until LoadConfig finds and parses the file or the first CalibrateTime
            /// call creates it. A null value is what makes CalibrateTime take the first-use branch.
            /// </summary>
            private TimeConfig config;
            public TimeConverter()
            {
                LoadConfig();
            }

            /// <summary>
            /// Call this with the device's current relative time. The first call only records a
            /// base point. Later calls compute and store a drift record, move the base if the drift
            /// is over 0.0001, log the result and append the record to the calibration log. Every
            /// call ends by saving the config.
            /// </summary>
            public void CalibrateTime(int currentRelativeDays, int currentRelativeSeconds)
            {
                // UTC plus eight hours, computed the same way everywhere in this class, so the
                // result does not depend on the machine's local time zone setting.
                DateTime currentBeijingTime = DateTime.UtcNow.AddHours(8);


                if (config == null)
                {
                    // 首次使用，建立基准
                    config = new TimeConfig
                    {
                        BaseBeijingTime = currentBeijingTime,
                        BaseRelativeDays = currentRelativeDays,
                        BaseRelativeSeconds = currentRelativeSeconds
                    };
                    // The first-use branch creates no CalibrationRecord, so ConvertToBeijingTime
                    // uses plain elapsed seconds until a second calibration happens.
                    InverterEdgeV32.Program.logger.WriteLog($"首次初始化: 基准时间 {currentBeijingTime:yyyy-MM-dd HH:mm:ss}, " +
                                    $"相对时间 {currentRelativeDays}天{currentRelativeSeconds}秒");
                }
                else
                {
                    // 计算预期的相对时间
                    double elapsedSeconds = (currentBeijingTime - config.BaseBeijingTime).TotalSeconds;
                    double expectedRelativeDays = config.BaseRelativeDays + (elapsedSeconds / 86400);
                    // Worked example: base days 10, base seconds 100, 1000 wall seconds elapsed,
                    // device reports 10 days 1101 seconds. expectedRelativeSeconds is 1100, so the
                    // drift is (0*86400 + 1101 - 1100) / 1000 = 0.001. That is above the 0.0001
                    // limit, so the base is moved.
                    double expectedRelativeSeconds = config.BaseRelativeSeconds + elapsedSeconds;

                    // 计算漂移率
                    double driftRate = ((currentRelativeDays - config.BaseRelativeDays) * 86400 + currentRelativeSeconds - expectedRelativeSeconds) / elapsedSeconds;

                    // 记录校准
                    var record = new CalibrationRecord
                    {
                        CalibrationTime = currentBeijingTime,
                        DeviceRelativeDays = currentRelativeDays,
                        DeviceRelativeSeconds = currentRelativeSeconds,
                        CalculatedRelativeDays = expectedRelativeDays,
                        CalculatedRelativeSeconds = expectedRelativeSeconds,
                        DriftRate = driftRate
                    };
                    // The record is added before any base adjustment. So the drift that
                    // ConvertToBeijingTime applies after a move is the one measured against the
                    // old base.
                    config.CalibrationRecords.Add(record);

                    // 如果漂移率超过阈值，调整基准
                    if (Math.Abs(driftRate) > 0.0001) // 0.01%
                    {
                        // AdjustBaseTime reads the clock again, so the new base time can be a
                        // little later than the CalibrationTime stored in the record.
                        AdjustBaseTime(currentRelativeDays, currentRelativeSeconds);
                    }

                    // The P6 format prints the drift as a percentage with six decimals, so 0.001
                    // appears as 0.100000 percent.
                    InverterEdgeV32.Program.logger.WriteLog($"校准完成: 北京时间 {currentBeijingTime:yyyy-MM-dd HH:mm:ss}, " +
                                     $"设备相对时间 {currentRelativeDays}天{currentRelativeSeconds}秒, " +
                                     $"漂移率 {driftRate:P6}");

                    // Goes to calibration_log.json, separate from the config file. The first-use
                    // branch writes nothing there.
                    LogCalibration(record);
                }

                // Runs after both branches and rewrites the whole config file. A failed save is
                // only logged, and the in-memory config keeps the new state.
                SaveConfig();
            }

            /// <summary>
            /// Moves the base point to the current wall time and the device time just reported.
            /// Later conversions then measure elapsed device time from here. The calibration
            /// history stays as it is.
            /// </summary>
            private void AdjustBaseTime(int currentRelativeDays, int currentRelativeSeconds)
            {
                DateTime currentBeijingTime = DateTime.UtcNow.AddHours(8);
                DateTime oldBase = config.BaseBeijingTime;
                int oldRelativeDays = config.BaseRelativeDays;
                int oldRelativeSeconds = config.BaseRelativeSeconds;

                // 建立新的基准
                config.BaseBeijingTime = currentBeijingTime;
                config.BaseRelativeDays = currentRelativeDays;
                config.BaseRelativeSeconds = currentRelativeSeconds;

                InverterEdgeV32.Program.logger.WriteLog($"基准时间已调整: {oldBase:yyyy-MM-dd HH:mm:ss} ({oldRelativeDays}天{oldRelativeSeconds}秒) -> " +
                                $"{currentBeijingTime:yyyy-MM-dd HH:mm:ss} ({currentRelativeDays}天{currentRelativeSeconds}秒)");
            }

            /// <summary>
            /// Returns BaseBeijingTime plus the device seconds elapsed since the base, scaled by (1
            /// - drift) of the newest record. Example: base 10 days 100 seconds, drift 0.001, input
            /// 10 days 1100 seconds. The raw 1000 seconds become 999 seconds added to the base
            /// time. With no records, the full 1000 seconds are added.
            /// </summary>
            public DateTime ConvertToBeijingTime(int relativeDays, int relativeSeconds)
            {
                if (config == null)
                    throw new InvalidOperationException("请先初始化时间校准");

                // 1. 检查是否有校准记录
                if (config.CalibrationRecords.Count > 0)
                {
                    // 使用最新的校准数据来调整
                    var latestCalibration = config.CalibrationRecords[config.CalibrationRecords.Count - 1];
                    // 根据漂移率调整时间
                    double adjustedSeconds = ((relativeDays - config.BaseRelativeDays) * 86400 +
                                          (relativeSeconds - config.BaseRelativeSeconds)) *
                                          (1 - latestCalibration.DriftRate);

                    // The elapsed value may be negative when the input is earlier than the base,
                    // which gives a time before BaseBeijingTime.
                    return config.BaseBeijingTime.AddSeconds(adjustedSeconds);
                }
                else
                {
                    // 如果没有校准记录，使用原始计算
                    int elapsedSeconds = (relativeDays - config.BaseRelativeDays) * 86400 +
                                        (relativeSeconds - config.BaseRelativeSeconds);
                    return config.BaseBeijingTime.AddSeconds(elapsedSeconds);
                }
            }

            // 获取校准历史记录
            public List<CalibrationRecord> GetCalibrationRecords()
            {
                // Returns the live list held by config, so changes by a caller change what is
                // saved next. A fresh empty list is returned only when no config exists.
                return config?.CalibrationRecords ?? new List<CalibrationRecord>();
            }

            // 保存配置到文件
            private void SaveConfig()
            {
                // Serializes the whole TimeConfig, including all calibration records, and
                // overwrites the file.
                try
                {
                    // 使用System.Text.Json进行序列化
                    string jsonConfig = System.Text.Json.JsonSerializer.Serialize(config);
                    File.WriteAllText(ConfigPath, jsonConfig);
                }
                catch (Exception ex)
                {
                    InverterEdgeV32.Program.logger.WriteLog("保存配置失败: " + ex.Message);
                }
            }

            // 从文件加载配置
            private void LoadConfig()
            {
                try
                {
                    // A missing file leaves config null. A file that fails to read or parse is
                    // only logged and also leaves config null, so the next CalibrateTime starts a
                    // new base.
                    if (File.Exists(ConfigPath))
                    {
                        string jsonConfig = File.ReadAllText(ConfigPath);
                        // 使用System.Text.Json进行反序列化
                        config = System.Text.Json.JsonSerializer.Deserialize<TimeConfig>(jsonConfig);
                    }
                }
                catch (Exception ex)
                {
                    InverterEdgeV32.Program.logger.WriteLog("加载配置失败: " + ex.Message);
                }
            }

            // 记录校准日志
            private void LogCalibration(CalibrationRecord record)
            {
                try
                {
                    // 如果日志文件存在，读取现有记录
                    List<CalibrationRecord> existingRecords = new List<CalibrationRecord>();
                    // Reads the whole existing array, appends one record and rewrites the file, so
                    // each call costs time in proportion to the log size. A file holding JSON null
                    // is treated as an empty list.
                    if (File.Exists(CalibrationLogPath))
                    {
                        string existingJson = File.ReadAllText(CalibrationLogPath);
                        existingRecords = System.Text.Json.JsonSerializer.Deserialize<List<CalibrationRecord>>(existingJson) ?? new List<CalibrationRecord>();
                    }

                    // 添加新记录
                    existingRecords.Add(record);

                    // 写回文件
                    string json = System.Text.Json.JsonSerializer.Serialize(existingRecords);
                    File.WriteAllText(CalibrationLogPath, json);
                }
                catch (Exception ex)
                {
                    InverterEdgeV32.Program.logger.WriteLog("记录校准日志失败: " + ex.Message);
                }
            }




        }

        public struct DataToEvent
        {
            public ArrayList DataToSQL;
            public string VectorType;
            public string r2status;
        }

        /// <summary>
        /// Describes one device value for the read and write helpers. ParameterNo is parsed as an
        /// integer and used as the data block number. InverterNo*1024+ParameterIndex gives the byte
        /// offset. ParameterDataType selects the conversion, and the shown code handles "i16",
        /// "u16", "i32", "u32" and "float". ParameterValue is the text that writes convert.
        /// </summary>
        public struct ParameterStruct
        {
            public int InverterNo;
            public string ParameterNo;
            public string ParameterDataType;
            public int ParameterIndex;
            public string ParameterValue;
            public bool IsBool;
            public int BitBool;
        }

        /// <summary>
        /// The helpers set result to 0 on success and 1 on a failed transfer. The indexed read also
        /// uses 2 when the transfer succeeded but a value stayed unconverted. Readresult holds one
        /// string per parameter or per element read, and log carries the last status text.
        /// </summary>
        public struct ReadWriteResult
        {
            public string log;
            public int result;
            public string[] Readresult;
            public bool success;
        }

        /// <summary>
        /// Holds the client and a multi-variable request object bound to it. Copying the struct
        /// copies both references, so every copy drives the same connection and the same queued
        /// request.
        /// </summary>
        public struct S7Struct
        {
            public S7Client client;
            public S7MultiVar s7multivar;
        }

        public struct SQLData
        {
            public string SQLPath;
            public string SheetName;
            public ArrayList Data;
        }

        public struct ThreadParameterStruct
        {
            public S7Struct Client;
            public ParameterStruct[] lowparameters;
            public ParameterStruct[] higparameters;
            public SQLData insertdata;
            public string DeviceName;
            public string VectorName;
            public string VectorType;
            public int vectornumber;
            public string HostIP;
        }

        public struct Trace
        {
            /// <summary>
            /// Trace1Function and Trace2Function pack each signal into one number: the signal
            /// number's bits, followed by the inverter number in 6 bits and the index in 10 bits.
            /// </summary>
            public string[] TraceSignal;
            public string[] TraceSignalType;
            public int[] TraceSignalIndex; //后10位
            public int[] TraceSignalInverterNO;//前六位
            public string RecordTime;
            public int TraceType;
            public string TriggerVariable;
            public string Pretrigger;
            public int BitMask;
            public int BitPattern;
            public int TriggerInverterNO;
            public string TriggerThread;
            public string MaxTriggerThread;
            public string MinTriggerThread;
        }

        public struct TraceStruct
        {
            public string DeviceName;
            public ArrayList VectorName;
            public ArrayList VectorType;
            public ArrayList TraceInverterNo;
            public int TraceByCustomer;
            public S7Struct TraceS7Client;
            public string speed;
        }

        /// <summary>
        /// Parallel lists: entry i of each list describes the same user parameter, so all six lists
        /// must be kept the same length.
        /// </summary>
        public struct UserDefindParameters
        {

            public List<string> parameterNo;

            public List<int> parameterIndex;

            public List<int> InverterNO;

            public List<string> parameterDataType;

            public List<bool> IsBool;

            public List<int> BoolBit;

        }

        public struct UserDefinedStruct
        {
            public string DeviceName;//名称
            public string VectorName; //变流器名字
            public UserParameters[] UserCU;//CU


        }



        public struct UserParameters
        {

            public string CUName;
            public string CUIP;
            public List<int> VectorNumbers;
            public S7Struct UserS7Client;
            public ParameterStruct[] parameters;

        }





        /// <summary>
        /// Keeps only the LogValidity newest daily log files in path. Characters 5 to 12 of each
        /// file name are taken as the key, which for Data_yyyyMMdd.txt is the date. Every file in
        /// the folder must have a name of at least 13 characters, or Substring throws.
        /// </summary>
        private static void DelLog(string path, int LogValidity)
        {
            //文件的目录信息
            DirectoryInfo dir = new DirectoryInfo(path);

            ArrayList arraylistnumber = new ArrayList();

            foreach (FileInfo fileinfo in dir.GetFiles())
            {
                //获取文件名和扩展名
                string fname = fileinfo.Name;
                //获取文件名完整路径 
                string fpath = fileinfo.FullName;
                arraylistnumber.Add(fname);
            }
            // Nothing is deleted when the file count is at or below LogValidity.
            if (arraylistnumber.Count > LogValidity)
            {
                string[] sort = new string[arraylistnumber.Count];
                for (int i = 0; i < arraylistnumber.Count; i++)
                {
                    sort[i] = arraylistnumber[i].ToString().Substring(5, 8);
                }


                // Descending string order matches date order here because yyyyMMdd keys have a
                // fixed width, so the newest keys come first.
                string[] mysortnum = sort.OrderByDescending(x => x).ToArray();
                // Example: five files and LogValidity 3 give room for 2 names. The loop below
                // copies keys 4 and 5, the two oldest, into this array.
                string[] deletesortnum = new string[mysortnum.Count() - LogValidity];
                if (mysortnum.Count() >= LogValidity)
                {
                    for (int i = LogValidity; i <= mysortnum.Count(); i++)
                    {
                        for (int j = 0; j < deletesortnum.Count(); j++)
                        {
                            deletesortnum[j] = mysortnum[i]; i++;
                        }
                    }
                }

                for (int i = 0; i < deletesortnum.Count(); i++)
                {
                    // The file name is rebuilt from the key, so only files named Data_<key>.txt
                    // are deleted.
                    System.IO.File.Delete(path + "//Data_" + deletesortnum[i] + ".txt");
                }
            }


        }


        /// <summary>
        /// Loads one worksheet into a DataTable. Row 0 gives the column names, and each following
        /// row becomes a DataRow of strings. It returns null when the file is missing or its
        /// extension is not exactly ".xls" or ".xlsx". Any exception is logged, and whatever table
        /// was built so far is returned.
        /// </summary>
        public static DataTable ReadAnySheetofExcelFile(string filePath, int sheetIndex)
        {
            IWorkbook workbook = null;

            ISheet sheet;
            
            DataTable table = null;

            try
            {
                FileInfo fileInfo = new FileInfo(filePath);
                // The stream is closed right after the workbook is built, because the workbook has
                // read the whole file by then.
                if (fileInfo.Exists)
                {  
                    FileStream fileStream = fileInfo.OpenRead();

                    // The comparison is case-sensitive, so a name ending ".XLSX" leaves workbook
                    // null and the method returns null.
                    if (fileInfo.Extension == ".xls")
                    {

                        //把xls文件读入workbook变量里，之后就可以关闭了
                        workbook = new HSSFWorkbook(fileStream);
                    }
                    else if (fileInfo.Extension == ".xlsx")
                    {
                        //把xlsx文件读入workbook变量里，之后就可以关闭了
                        workbook = new XSSFWorkbook(fileStream, false);
                    }
                    fileStream.Close();
                }


                //获取Excel指定的sheet
                if (workbook != null)
                {
                    sheet = workbook.GetSheetAt(sheetIndex);
                    table = new DataTable();
                    // The header cells are read through StringCellValue, so the first row must
                    // hold text cells in every column up to the last.
                    IRow headerRow = sheet.GetRow(0);
                    // NPOI's LastCellNum is one past the last cell index, which is why the loops
                    // use j < cellCount.
                    int cellCount = headerRow.LastCellNum;
                    for (int j = headerRow.FirstCellNum; j < cellCount; j++)
                    {
                        DataColumn column = new DataColumn(headerRow.GetCell(j).StringCellValue);
                        table.Columns.Add(column);
                    }

                    // LastRowNum is the zero-based index of the last row, so this loop includes
                    // it. It starts one row after the first so the header is skipped.
                    for (int i = (sheet.FirstRowNum) + 1; i <= sheet.LastRowNum; i++)
                    {
                        IRow row = sheet.GetRow(i);
                        DataRow dataRow = table.NewRow();

                        // Data cells beyond the header's width are ignored, because every row
                        // stops at the header's cellCount.
                        for (int j = row.FirstCellNum; j < cellCount; j++)
                        {
                            // A missing cell becomes an empty string, not DBNull. Other cells hold
                            // NPOI's text form of the cell.
                            if (row.GetCell(j) == null)
                                dataRow[j] = "";
                            else
                                dataRow[j] = row.GetCell(j).ToString();
                        }

                        table.Rows.Add(dataRow);
                    }

                }

                return table;
            }
            catch (Exception ex)
            {
                // The method name is appended so the log shows where the failure came from. The
                // partly filled table (or null) goes back to the caller.
                InverterEdgeV32.Program.logger.WriteLog(ex.Message + "ReadAnySheetofExcelFile");
                return table;
            }
            finally
            {
                if (table != null)
                {
                    table.Dispose();
                }
                workbook = null;
                sheet = null;
            }


        }

        /// <summary>
        /// Queues one 4-byte read per parameter on the shared multi-variable request, sending each
        /// batch of 20 as it fills and the rest at the end. When every batch reports success, each
        /// buffer is converted by data type into Readresult. Other code calls this as its general
        /// reader: time sync, licence check and both trace setups.
        /// </summary>
        public static ReadWriteResult ReadInverterParameterwithIndexbyS7(S7Struct ClientName, ParameterStruct[] Paramters)
        {
            
            ReadWriteResult Results = new ReadWriteResult();
            string log = "读参数" + ClientName.ToString();
            Results.log = log;

            int result, S7Result, batchErr = 0;
            bool sendresult;
            string[] Response = new string[Paramters.Count()];
            byte[][] Buffer = new byte[Paramters.Count()][];   //定义与寄存器数目相等的缓冲区
            byte[] readvalue = new byte[4];
            Int32 ParameterNumber = 0;
            
            try
            {
                // Clears any items left from an earlier call on the same S7Struct before new ones
                // are queued.
                ClientName.s7multivar.Clear();
                for (int j = 0; j < Buffer.Count(); j++)
                {
                    // Sends the queue each time 20 items have been added, then starts a new batch.
                    // For example, 45 parameters are sent as 20, 20 and 5.
                    if (j > 0 && j % 20 == 0)
                    {
                        // Read() returns the overall code of the request, and Results[0] holds the
                        // first item's code. Both are OR-ed into batchErr, so a failure in any
                        // earlier batch makes the final check fail.
                        batchErr |= ClientName.s7multivar.Read() | ClientName.s7multivar.Results[0];
                        ClientName.s7multivar.Clear();
                    }
                    Buffer[j] = new byte[4];
                   
                    // Throws FormatException for a non-numeric ParameterNo. The catch then returns
                    // result 1 with Readresult entries still null.
                    ParameterNumber = Convert.ToInt32(Paramters[j].ParameterNo);
                    int WordSize = 4;
                    int DBnumber = (132);
                    // Byte offset of the value. For example, InverterNo 2 and ParameterIndex 3
                    // give 2*1024+3 = 2051, and 4 bytes from there are read.
                    int StartByteAdr = (Int32)Paramters[j].InverterNo * 1024 + Paramters[j].ParameterIndex;
                    // The parameter number goes in the data block number position. The buffer is
                    // filled in place when the batch is read.
                    ClientName.s7multivar.Add<byte>(DBnumber, 2, ParameterNumber, StartByteAdr, WordSize, ref Buffer[j]);

                }
                // Sends the last batch, which is between 1 and 20 items long.
                S7Result = ClientName.s7multivar.Read();
                string errstringvector1 = ClientName.client.ErrorText(ClientName.s7multivar.Results[0]);
                int ss = ClientName.s7multivar.Results[0] | batchErr;

                // Success needs the final batch's first item to report "OK" and a zero code, and
                // needs batchErr to be zero as well.
                if (errstringvector1 == "OK" && ss == 0)
                {



                    result = 0;//command正常返回0
                    sendresult = true;
                    log = "读取参数成功";
                    Results.log = log;
                    for (int createlists = 0; createlists < Paramters.Count(); createlists++)
                    {
                        // This is the same array as Buffer[createlists], so the reversal below
                        // changes the buffer itself.
                        readvalue = Buffer[createlists];
                        Array.Reverse(readvalue);
                        // The device sends bytes high first. After reversal the 16-bit readers
                        // take the two bytes that came last, which are the low word. Example: 00
                        // 00 01 2C reverses to 2C 01 00 00 and reads as 300.
                        if (Paramters[createlists].ParameterDataType == "i16")
                        {
                            Int16 readindex;
                            readindex = BitConverter.ToInt16(readvalue, 0);
                            Response[createlists] = readindex.ToString();
                        }

                        if (Paramters[createlists].ParameterDataType == "u16")
                        {
                            UInt16 readindex;
                            readindex = BitConverter.ToUInt16(readvalue, 0);
                            Response[createlists] = readindex.ToString();
                        }


                        if (Paramters[createlists].ParameterDataType == "i32")
                        {
                            Int32 readindex;
                            readindex = BitConverter.ToInt32(readvalue, 0);
                            Response[createlists] = readindex.ToString();
                        }

                        if (Paramters[createlists].ParameterDataType == "u32")
                        {
                            UInt32 readindex;
                            readindex = BitConverter.ToUInt32(readvalue, 0);
                            Response[createlists] = readindex.ToString();
                        }

                        // Single-precision values are widened to double only so they can be
                        // formatted. An unrecognised data type leaves the entry null, and the loop
                        // at the end turns that into result 2.
                        if (Paramters[createlists].ParameterDataType == "float")
                        {
                            double readindex;
                            readindex = BitConverter.ToSingle(readvalue, 0);
                            // These two parameter numbers keep the full default formatting instead
                            // of two decimals, so the trace setup can parse them back.
                            if (Paramters[createlists].ParameterNo == "4720" || Paramters[createlists].ParameterNo == "4723")
                            {
                                Response[createlists] = readindex.ToString();
                            }
                            else if (Paramters[createlists].ParameterNo == "29018")
                            {
                                // Rebuilds the four original wire bytes as one big-endian unsigned
                                // integer, because readvalue[3] is the first byte received. For
                                // example, 00 00 01 2C gives 300.
                                Response[createlists] = (((uint)readvalue[3] << 24) + ((uint)readvalue[2] << 16) + ((uint)readvalue[1] << 8) + (uint)readvalue[0]).ToString();
                            }
                            else
                            {
                                // Every other float is rounded to two decimals in the current
                                // culture's format.
                                Response[createlists] = readindex.ToString("0.00");
                            }
                        }




                    }

                    // Only a request whose first parameter is 4705 and whose value reads "0" adds
                    // a log line with the connection state.
                    if (Paramters[0].ParameterNo == "4705")
                    {
                        if (Response[0] == "0")
                        { InverterEdgeV32.Program.logger.WriteLog("连接状态,"+ ClientName.client.Connected.ToString()+ "，读写状态" + errstringvector1); }
                    }

                }
                else
                {
                    sendresult = false;
                    ArrayList Paralist = new ArrayList();
                    for (int createlists = 0; createlists < Paramters.Count(); createlists++)
                    {
                        Paralist.Add(Paramters[createlists].ParameterNo);
                    }
                    log = ClientName.client.Connected.ToString()+","+ errstringvector1 + ","+"参数号：" + string.Join("---", (string[])Paralist.ToArray(typeof(string))) + ",最后一个参数InverterNO:"+ Paramters[Paramters.Count()-1].InverterNo.ToString();

                    result = 1;//
                    Results.log = log;
                    InverterEdgeV32.Program.logger.WriteLog(Results.log + "S7client连接状态=" + ClientName.client.Connected.ToString() + ",S7result=" + S7Result.ToString());

                }

                // Runs after both branches, so any null entry sets result 2 and success false,
                // including the nulls left by a failed transfer.
                for (int j = 0; j < Paramters.Count(); j++)
                {
                    if (Response[j] == null)
                    {
                        result = 2;
                        log = Paramters + ParameterNumber.ToString() + "读取数据成功，但没有数值，检查数据类型的设置,S7client连接状态=" + ClientName.client.Connected.ToString() + ",S7result=" + S7Result.ToString();
                        Results.log = log;
                        sendresult = false;
                    }

                }

                Results.result = result;
                Results.Readresult = Response;
                Results.success = sendresult;


            }
            catch (Exception e)
            {
                InverterEdgeV32.Program.logger.WriteLog("读参数错误" + e.ToString() + "," + ClientName.client?.ToString());
                Results.Readresult = Response;
                Results.result = 1;
            }


            return Results;
        }

        /// <summary>
        /// Reads indexnumber consecutive 4-byte elements, starting at element 0, for each
        /// parameter, one driver-area request per parameter. Each element is converted like the
        /// indexed read, with floats rounded to two decimals. A failed request sets only the log of
        /// that entry, so its Readresult stays null.
        /// </summary>
        public static ReadWriteResult[] ReadInverterParameterMaxbyS7(S7Struct ClientName, ParameterStruct[] Paramters, int indexnumber)
        {
            ReadWriteResult[] Results = new ReadWriteResult[Paramters.Count()];
            string log = "读参数" + ClientName.ToString();
            int result;
            string[] Response = new string[indexnumber];
            bool sendresult;
            byte[] readvalues = new byte[indexnumber * 4];    //定义与寄存器数目相等的缓冲区
            string[][] responses = new string[Paramters.Count()][];

            try
            {
                for (int j = 0; j < Paramters.Count(); j++)
                {
                    responses[j] = new string[indexnumber];
                    Response = new string[indexnumber];
                    // The first argument is fixed at 1 here, while the single-parameter variant
                    // passes InverterNo in that position. A return code of 0 is treated as
                    // success.
                    int datas = ClientName.client.ReadDrvArea(1, Convert.ToInt32(Paramters[j].ParameterNo), 0, indexnumber, S7Consts.S7WLReal, readvalues);
                    if (datas == 0)
                    {
                        result = 0;//command正常返回0
                        sendresult = true;


                        // Element n uses bytes 4n to 4n+3 of the shared buffer. For example,
                        // element 2 uses bytes 8 to 11.
                        for (int create = 0; create < indexnumber; create++)
                        {
                            byte[] readvalue = new byte[4];
                            for (int arraycreate = 0; arraycreate < 4; arraycreate++)
                            {
                                readvalue[arraycreate] = readvalues[arraycreate + 4 * create];
                            }
                            Array.Reverse(readvalue);
                            if (Paramters[j].ParameterDataType == "i16")
                            {
                                Int16 readindex;
                                readindex = BitConverter.ToInt16(readvalue, 0);
                                Response[create] = readindex.ToString();
                            }

                            if (Paramters[j].ParameterDataType == "u16")
                            {
                                UInt16 readindex;
                                readindex = BitConverter.ToUInt16(readvalue, 0);
                                Response[create] = readindex.ToString();
                            }


                            if (Paramters[j].ParameterDataType == "i32")
                            {
                                Int32 readindex;
                                readindex = BitConverter.ToInt32(readvalue, 0);
                                Response[create] = readindex.ToString();
                            }

                            if (Paramters[j].ParameterDataType == "u32")
                            {
                                UInt32 readindex;
                                readindex = BitConverter.ToUInt32(readvalue, 0);
                                Response[create] = readindex.ToString();
                            }

                            if (Paramters[j].ParameterDataType == "float")
                            {
                                double readindex;
                                readindex = BitConverter.ToSingle(readvalue, 0);
                                Response[create] = readindex.ToString("0.00");
                            }
                        }

                        responses[j] = Response;
                        Results[j].Readresult = Response;
                        Results[j].success = sendresult;
                        Results[j].result = result;

                    }
                    else
                    {

                        // The log text names the first parameter, not the one that failed.
                        sendresult = false;
                        log = ClientName.client?.ToString() + "," + Paramters[0].ParameterNo + "," + Paramters[0].InverterNo.ToString() + "参数读写错误,函数ReadInverterParameterwithIndexbyS7";

                        result = 1;//
                        Results[j].log = log;
                        InverterEdgeV32.Program.logger.WriteLog(Results[j].log + "S7client连接状态=" + ClientName.client.Connected.ToString() + ",S7result=" + datas.ToString());
                    }

                }

            }
            catch (Exception e)
            {
                InverterEdgeV32.Program.logger.WriteLog("批量读参数错误" + e.ToString() + "," + ClientName.client?.ToString());
            }


            return Results;
        }



        /// <summary>
        /// Reads indexnumber consecutive 4-byte elements of one parameter, starting at StartIndex,
        /// and passes InverterNo as the first driver-area argument. It converts each element like
        /// the other readers but rounds floats to four decimals. On failure, Readresult stays null
        /// and the driver's error text is logged.
        /// </summary>
        public static ReadWriteResult ReadInverterParameterMaxbyS7Single(S7Struct ClientName, ParameterStruct Paramters,int StartIndex, int indexnumber)
        {
            ArrayList Paralist = new ArrayList();

            ReadWriteResult Results = new ReadWriteResult();
            string log = "读参数" + ClientName.ToString();
            int result;
            
            bool sendresult;
            byte[] readvalues = new byte[indexnumber * 4];    //定义与寄存器数目相等的缓冲区

            try
            {

                // The buffer was sized as indexnumber*4 bytes, one 4-byte slot per element
                // requested.
                int datas = ClientName.client.ReadDrvArea((int)Paramters.InverterNo, Convert.ToInt32(Paramters.ParameterNo), StartIndex, indexnumber, S7Consts.S7WLReal, readvalues);
                if (datas == 0)
                {
                    string[] Response = new string[indexnumber];
                    result = 0;//command正常返回0
                    sendresult = true;


                    for (int create = 0; create < indexnumber; create++)
                    {
                        byte[] readvalue = new byte[4];
                        for (int arraycreate = 0; arraycreate < 4; arraycreate++)
                        {
                            readvalue[arraycreate] = readvalues[arraycreate + 4 * create];
                        }
                        Array.Reverse(readvalue);
                        if (Paramters.ParameterDataType == "i16")
                        {
                            Int16 readindex;
                            readindex = BitConverter.ToInt16(readvalue, 0);
                            Response[create] = readindex.ToString();
                        }

                        if (Paramters.ParameterDataType == "u16")
                        {
                            UInt16 readindex;
                            readindex = BitConverter.ToUInt16(readvalue, 0);
                            Response[create] = readindex.ToString();
                        }


                        if (Paramters.ParameterDataType == "i32")
                        {
                            Int32 readindex;
                            readindex = BitConverter.ToInt32(readvalue, 0);
                            Response[create] = readindex.ToString();
                        }

                        if (Paramters.ParameterDataType == "u32")
                        {
                            UInt32 readindex;
                            readindex = BitConverter.ToUInt32(readvalue, 0);
                            Response[create] = readindex.ToString();
                        }

                        if (Paramters.ParameterDataType == "float")
                        {
                            double readindex;
                            readindex = BitConverter.ToSingle(readvalue, 0);
                            Response[create] = readindex.ToString("0.0000");
                        }
                    }

                    Results.Readresult = Response;

                }
                else
                {

                    // An exception raised before this point leaves the defaults: success false and
                    // result 0.
                    sendresult = false;
                    log = ClientName.client?.ToString() + "," + Paramters.ParameterNo + "," + Paramters.InverterNo.ToString() + "参数读写错误,函数ReadInverterParameterwithIndexbyS7";

                    result = 1;//
                    InverterEdgeV32.Program.logger.WriteLog("批量读取参数失败，result值是：" + datas.ToString() + ClientName.client.ErrorText(datas) + "对象号：" + Paramters.InverterNo.ToString() + "参数号：" + Convert.ToInt32(Paramters.ParameterNo).ToString() + "数量，" + indexnumber.ToString());
                }
                Results.success = sendresult;
                Results.result = result;


            }
            catch (Exception e)
            {
                InverterEdgeV32.Program.logger.WriteLog("批量读参数错误" + e.ToString() + "," + ClientName.client?.ToString());
            }


            return Results;
        }

        /// <summary>
        /// Queues one 4-byte write per parameter on the multi-variable request, using the same
        /// block and offset rules as the indexed read, then sends them all in one Write. Each value
        /// is encoded high byte first. Parse errors are caught and logged, which leaves success
        /// false and result 0.
        /// </summary>
        public static ReadWriteResult WriteInverterParameterwithIndexbyS7(S7Struct ClientName, ParameterStruct[] Paramters)
        {
            ReadWriteResult Results = new ReadWriteResult();
            byte[] writeresult = new byte[2];
            byte[][] writevalue = new byte[Paramters.Count()][];
            int result;
            string log = "WriteInverterParameterwithIndexbyS7" + ClientName.client?.ToString();
            Results.log = log;

            try
            {
                // Clears items left from an earlier read or write on the same request object.
                ClientName.s7multivar.Clear();
                for (int create = 0; create < Paramters.Count(); create++)
                {
                    writevalue[create] = new byte[4];
                }
                for (int createlist = 0; createlist < Paramters.Count(); createlist++)
                {


                    // 16-bit values fill the last two bytes and leave the first two zero, so 300
                    // becomes 00 00 01 2C. The u16 branch gets that layout by reversing the
                    // little-endian pair, and the i16 branch places the bytes directly. Either way
                    // -1 becomes 00 00 FF FF, without sign extension.
                    if (Paramters[createlist].ParameterDataType == "u16")
                    {
                        writeresult = BitConverter.GetBytes(Convert.ToUInt16(Paramters[createlist].ParameterValue));
                        writevalue[createlist][0] = writeresult[0];
                        writevalue[createlist][1] = writeresult[1];
                        writevalue[createlist][2] = 0;
                        writevalue[createlist][3] = 0;
                        Array.Reverse(writevalue[createlist]);

                    }
                    if (Paramters[createlist].ParameterDataType == "i16")
                    {
                        writeresult = BitConverter.GetBytes(Convert.ToInt16(Paramters[createlist].ParameterValue));
                        writevalue[createlist][0] = 0;
                        writevalue[createlist][1] = 0;
                        writevalue[createlist][2] = writeresult[1];
                        writevalue[createlist][3] = writeresult[0];
                    }

                    // Float, i32 and u32 values are written as the four little-endian bytes in
                    // reverse, which is big-endian order. An unrecognised type leaves four zero
                    // bytes, and they are still written.
                    if (Paramters[createlist].ParameterDataType == "float")
                    {
                        writeresult = BitConverter.GetBytes(Convert.ToSingle(Paramters[createlist].ParameterValue));
                        writevalue[createlist][0] = writeresult[3];
                        writevalue[createlist][1] = writeresult[2];
                        writevalue[createlist][2] = writeresult[1];
                        writevalue[createlist][3] = writeresult[0];
                    }

                    if (Paramters[createlist].ParameterDataType == "i32")
                    {
                        writeresult = BitConverter.GetBytes(Convert.ToInt32(Paramters[createlist].ParameterValue));
                        writevalue[createlist][0] = writeresult[3];
                        writevalue[createlist][1] = writeresult[2];
                        writevalue[createlist][2] = writeresult[1];
                        writevalue[createlist][3] = writeresult[0];
                    }

                    if (Paramters[createlist].ParameterDataType == "u32")
                    {
                        writeresult = BitConverter.GetBytes(Convert.ToUInt32(Paramters[createlist].ParameterValue));
                        writevalue[createlist][0] = writeresult[3];
                        writevalue[createlist][1] = writeresult[2];
                        writevalue[createlist][2] = writeresult[1];
                        writevalue[createlist][3] = writeresult[0];
                    }


                    Int32 ParameterNumber = 0;
                    ParameterNumber = Convert.ToInt32(Paramters[createlist].ParameterNo);
                    int WordSize = 4;
                    int DBnumber = (132);
                    int StartByteAdr = (Int32)Paramters[createlist].InverterNo * 1024 + Paramters[createlist].ParameterIndex;
                    ClientName.s7multivar.Add<byte>(DBnumber, 2, ParameterNumber, StartByteAdr, WordSize, ref writevalue[createlist]);


                }
                // The return value of Write is not used; success is judged from the first item's
                // result below.
                ClientName.s7multivar.Write();
                string errstringwrite = ClientName.client.ErrorText(ClientName.s7multivar.Results[0]);

                // Only the first queued item's result is checked.
                if (errstringwrite == "OK" && ClientName.s7multivar.Results[0] == 0)
                {
                    result = 0;//command正常返回0
                    Results.success = true;

                    log = Paramters + "写入参数成功";
                    Results.log = log;
                }
                else
                {
                    log = "写入参数错误，status=" + errstringwrite + ",错误代码，" + ClientName.s7multivar.Results[0].ToString()+ "，参数号第一个"+ Paramters[0].ParameterNo;
                    result = 1;//
                    Results.success = false;
                    Results.log = log;
                    InverterEdgeV32.Program.logger.WriteLog(Results.log);
                }
                Results.result = result;

            }
            catch (Exception e)
            {
                // Writes that throw are only logged here, so callers see the default result of the
                // struct.
                InverterEdgeV32.Program.logger.WriteLog("写参数错误" + e.ToString() + ClientName.client?.ToString());
            }



            return Results;

        }


        /// <summary>
        /// Writes one parameter with a single DBWrite, using ParameterNo as the data block number
        /// and InverterNo*1024+ParameterIndex as the offset. It writes 2 bytes for 16-bit types and
        /// 4 for i32, u32 and float. Only success is set; result and log stay at their defaults.
        /// Conversion errors are not caught.
        /// </summary>
        public static ReadWriteResult WriteParamterbyS7(S7Struct ClientName, ParameterStruct Paramter)
        {
            ReadWriteResult Results = new ReadWriteResult();
            byte[] writevalue = new byte[4];
            switch (Paramter.ParameterDataType)
            {
                // The value is cut to 16 bits, so u16 values up to 65535 keep their bit pattern.
                // For example, 65535 becomes -1 with bytes FF FF.
                case "i16":
                case "u16":
                    writevalue = new byte[4];
                    S7.SetIntAt(writevalue, 0, (short)Convert.ToInt32(Paramter.ParameterValue));
                    break;
                // Parsing through Int64 with an unchecked cast keeps the bit pattern of u32 values
                // above int.MaxValue. For example, 4294967295 becomes -1, bytes FF FF FF FF.
                case "i32":
                case "u32":
                    writevalue = new byte[8];
                    S7.SetDIntAt(writevalue, 0, unchecked((int)Convert.ToInt64(Paramter.ParameterValue)));
                    break;
                case "float":
                    writevalue = new byte[16];
                    S7.SetRealAt(writevalue, 0, Convert.ToSingle(Paramter.ParameterValue));
                    break;
                default: break;
            }

            // The buffer can be longer than the length passed, and only its first 2 or 4 bytes are
            // sent. An unknown type writes two zero bytes.
            if (ClientName.client.DBWrite(Convert.ToInt16(Paramter.ParameterNo), (int)Paramter.InverterNo * 1024 + Paramter.ParameterIndex, (Paramter.ParameterDataType == "i32" || Paramter.ParameterDataType == "u32" || Paramter.ParameterDataType == "float") ? 4 : 2, writevalue) == 0)
            {
                Results.success = true;
            }


            return Results;
        }

        /// <summary>
        /// Reads parameter 3100 (u16, inverter 1, index 0). Only when it reads "1" does it write
        /// two u32 values to parameter 3101 in one request: index 1 gets the whole days since the
        /// Unix epoch, and index 0 gets the milliseconds since local midnight. A failed read or
        /// write is logged as a sync failure.
        /// </summary>
        public static void SynchronizationInverterSystemTime(S7Struct ClientName)
        {
            string log = "同步时间";
            // The epoch value has an unspecified kind, so it is converted as if it were local time
            // into the zone with the ID "China Standard Time". nowDays is counted from the result.
            DateTime startTime = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1), TimeZoneInfo.FindSystemTimeZoneById("China Standard Time"));
            DateTime date = DateTime.Now.ToLocalTime();
            // Floor of the fractional day count, so the value rises by one only at the day
            // boundary of startTime.
            UInt32 nowDays = Convert.ToUInt32(Math.Floor((date - startTime).TotalDays));
            // Milliseconds, not seconds. For example, 01:02:03.004 gives 3600000 + 120000 + 3000 +
            // 4 = 3723004.
            UInt32 nowSeconds = Convert.ToUInt32(date.Hour * 3600000 + date.Minute * 60000 + date.Second * 1000 + date.Millisecond);
            ReadWriteResult readreresutl = new ReadWriteResult();
            ReadWriteResult results = new ReadWriteResult();
            ParameterStruct[] readValue = new ParameterStruct[1];
            // The write array puts index 1 (days) in slot 0 and index 0 (milliseconds) in slot 1.
            // Both go out in the same multi-variable write.
            ParameterStruct[] WriteValue = new ParameterStruct[2];
            readValue[0].ParameterNo = "3100";
            readValue[0].ParameterIndex = 0;
            readValue[0].ParameterDataType = "u16";
            readValue[0].InverterNo = 1;
            readValue[0].ParameterValue = "1";
            WriteValue[1].ParameterNo = "3101";
            WriteValue[1].ParameterIndex = 0;
            WriteValue[1].ParameterDataType = "u32";
            WriteValue[1].InverterNo = 1;
            WriteValue[1].ParameterValue = nowSeconds.ToString();
            WriteValue[0].ParameterNo = "3101";
            WriteValue[0].ParameterIndex = 1;
            WriteValue[0].ParameterDataType = "u32";
            WriteValue[0].InverterNo = 1;
            WriteValue[0].ParameterValue = nowDays.ToString();
            // If the read fails, its entries are null, so the comparison below is false and
            // nothing is written.
            readreresutl = ReadInverterParameterwithIndexbyS7(ClientName, readValue);

            if (readreresutl.Readresult[0] == "1")
            {
                results = WriteInverterParameterwithIndexbyS7(ClientName, WriteValue);
                log = results.log + "同步时间";
                InverterEdgeV32.Program.logger.WriteLog(log);
            }

            // results keeps its default result of 0 when no write was attempted, so a skipped
            // write alone does not count as a failure.
            if (readreresutl.result != 0 || results.result != 0)
            { readreresutl.log = "时间同步失败"; log = readreresutl.log; InverterEdgeV32.Program.logger.WriteLog(log); }

        }


        /// <summary>
        /// Compares the key file against the device. It reads a u32 counter (2114, index 1) and a
        /// 20-character hardware serial (7758, indexes 0 to 19), then reads the key file's lines.
        /// The decrypted lines must match each other and the serial. It then checks an expiry date
        /// and a counter limit taken from the decrypted second line. result.success is true only
        /// when both limits still hold, and log or Readresult[0] carry the last message.
        /// </summary>
        public static ReadWriteResult CheckLicence(string KeyPath, S7Struct ClientName)
        {
            ReadWriteResult result = new ReadWriteResult();
            bool Results;
            string start;
            string end;
            string hardwaresn = null;
            string retype;

            string deserial;
            string encdate;
            string encvectornumber;

            string deselects;

            string serial;
            string wholedate;
            string selectcount;


            // Slot 0 holds the counter, and slots 1 to 20 hold one u16 character code each. All 21
            // go in one batched read.
            ParameterStruct[] readvalue = new ParameterStruct[21];

            readvalue[0].ParameterNo = "2114";
            readvalue[0].ParameterDataType = "u32";
            readvalue[0].InverterNo = 1;
            readvalue[0].ParameterIndex = 1;
            for (int i = 1; i <= 20; i++)
            {
                readvalue[i].ParameterNo = "7758";
                readvalue[i].ParameterDataType = "u16";
                readvalue[i].InverterNo = 1;
                readvalue[i].ParameterIndex = i - 1;
            }

            ReadWriteResult readresult = ReadInverterParameterwithIndexbyS7(ClientName, readvalue);

            retype = readresult.Readresult[0];
            for (int i = 1; i < readresult.Readresult.Count(); i++)
            {
                // Each u16 value becomes one char, built by appending strings.
                hardwaresn = hardwaresn + (Char)Convert.ToInt16(readresult.Readresult[i]);
            }
            // Removes NUL characters, so a serial shorter than 20 characters still compares equal.
            hardwaresn = hardwaresn.Replace("\0", "");


            // The file is opened without a sharing mode, so it must not be held open elsewhere.
            // The reader and writer share one stream, so text written goes after what was read.
            FileStream fs = new FileStream(KeyPath, FileMode.Open);
            StreamReader r = new StreamReader(fs);
            StreamWriter w = new StreamWriter(fs);
            List<string> txtlist = new List<string>();

            string str;
            while ((str = r.ReadLine()) != null)
            {
                txtlist.Add(str);
            }
            // The first line holds the encrypted serial and the second holds the encrypted date
            // and limit data. At least two lines are required, or the indexing throws.
            serial = txtlist[0].ToString();
            wholedate = txtlist[1].ToString();
            // When the file has only two lines, the counter just read is appended as the third
            // line and used as selectcount, so the baseline is fixed on the first run.
            if (txtlist.Count <= 2)
            {
                txtlist.Add(retype);
                selectcount = txtlist[2];
                w.Write(Environment.NewLine);
                w.Write(txtlist[2]);
            }
            else
            {
                selectcount = txtlist[2];
            }

            w.Close();
            r.Close();
            fs.Close();


            // Decryption of the first line: its last 8 characters are compared with the first 8
            // characters of the decrypted second line, and the rest with the hardware serial.
            deserial = enc.DesDecrypt(serial);
            encdate = deserial.Substring(deserial.Length - 8);
            end = deserial.Substring(0, deserial.Length - 8);
            start = (enc.DesDecrypt(wholedate)).Substring(0, 8);



            if (encdate == start && end == hardwaresn)
            {
                result.Readresult = new string[1];
                // Characters 8 to 17 of the decrypted second line are parsed as the expiry date,
                // and everything from character 18 on as the allowed count, called duration.
                encvectornumber = enc.DesDecrypt(wholedate).Substring(8, 10);
                int duration = Convert.ToInt32(enc.DesDecrypt(wholedate).Substring(18));
                deselects = enc.DesDecrypt(selectcount);
                // How far the device counter has moved past the baseline stored in the third line.
                int overcount = Convert.ToInt32(retype) - Convert.ToInt32(deselects);
                DateTime xr = System.DateTime.Now;
                xr = xr.ToLocalTime();

                DateTime dateTime1 = Convert.ToDateTime(xr.ToString("yyyy-MM-dd"));
                DateTime dateTime2 = Convert.ToDateTime(encvectornumber);
                TimeSpan ts = dateTime2.Subtract(dateTime1);
                // Whole days from today's local date to the expiry date. A negative value means
                // the date has passed.
                int day = Convert.ToInt32(ts.TotalDays.ToString());
                string message = "";
                // Each check below overwrites message, so later checks win. Example: expiry 10
                // days ahead, duration 365, overcount 340. The first check warns with 10. The
                // second (340 >= 335) warns with 25. The final branch then sets success true with
                // that last warning as log.
                if (day <= 30 && day > 0)
                {
                    message = "授权还有" + day.ToString() + "天即将到期，请重新购买授权";
                    result.Readresult[0] = message;
                    result.log = message;
                    InverterEdgeV32.Program.logger.WriteLog(result.log);
                }
                // Warns once the count is within 30 of duration, independent of the date check.
                if (overcount >= duration - 30)
                {
                    message = "授权还有" + (duration - overcount).ToString() + "天即将到期，请重新购买授权";
                    result.Readresult[0] = message;
                    result.log = message;
                    InverterEdgeV32.Program.logger.WriteLog(result.log);
                }
                // The two expiry checks only set messages and flags. The final branch decides the
                // returned outcome.
                if (day <= 0)
                {
                    message = "授权到期，请重新购买授权";
                    result.Readresult[0] = message;
                    Results = false;
                    result.success = Results;
                    result.log = message;
                    InverterEdgeV32.Program.logger.WriteLog(result.log);
                }
                if (overcount >= duration)
                {
                    message = "授权到期，请重新购买授权";
                    result.Readresult[0] = message;
                    Results = false;
                    result.success = Results;
                    result.log = message;
                }
                // Success requires both a future expiry date and a count below duration. Any other
                // case fails, with a message made of day and overcount joined together.
                if (day > 0 && overcount < duration)
                {
                    Results = true;
                    result.success = Results;
                    result.log = message;
                    InverterEdgeV32.Program.logger.WriteLog(result.log);
                }
                else
                {
                    Results = false;
                    message = "有效期" + day.ToString() + overcount.ToString();
                    result.Readresult[0] = message;
                    result.success = Results;
                    result.log = message;
                    InverterEdgeV32.Program.logger.WriteLog(result.log);
                }

            }
            else
            {
                // On a mismatch, Readresult stays null, so callers must check success before
                // reading it.
                Results = false;
                result.success = Results;
                result.log = "装置ID" + encdate + "装置ID" + start + "KEYSN" + end + "硬件SN" + hardwaresn;
                InverterEdgeV32.Program.logger.WriteLog(result.log);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Builds a ParameterStruct with address and type only. ParameterValue stays null, which
        /// suits reads.
        /// </summary>
        public static ParameterStruct WriteParametersStruct(int VectorNo, string ParameterNo, string DataType, int index)
        {
            ParameterStruct s = new ParameterStruct();   //构造用户自定义参数
            s.InverterNo = VectorNo;
            s.ParameterNo = ParameterNo;
            s.ParameterDataType = DataType;

            s.ParameterIndex = index;
            return s;
        }

        /// <summary>
        /// Copies the array to a list and removes only the first element equal to stringindex. For
        /// example, ["a","b","a"] without "a" gives ["b","a"]. A null element makes ToString throw.
        /// </summary>
        public string[] RemoveArray(string[] array, string stringindex)
        {
            List<string> myList = new List<string>();
            for (int i = 0; i < array.Length; i++)
            {
                myList.Add(array[i].ToString());
            }

            myList.Remove(stringindex);
            return myList.ToArray();

        }

        /// <summary>
        /// Returns bit index of a as 0 or 1. For example, a = 10 (binary 1010) and index 1 shift to
        /// 101, whose last digit is 1. C# uses only the low 5 bits of a shift count, so index 33
        /// acts as 1.
        /// </summary>
        public static int GetbitValue(int a, int index)
        {
            // Negative numbers print as 32-bit two's complement and the shift is arithmetic, so
            // the last digit is still the requested bit.
            string two = Convert.ToString(a >> index,2);

            return Convert.ToInt16(two.Substring(two.Length - 1, 1));
            
        }


        /// <summary>
        /// Maps x linearly from the range Min to Max onto 1 down to 0. Example: Min 0, Max 100, x
        /// 25 gives 0.75. x exactly at Max gives 0, while anything above Max gives 0.01 and
        /// anything below Min gives 1.
        /// </summary>
        public static float GetPercent(float x, float Max, float Min)//x:当前功率;Max：补偿支路最大功率值;Min：补偿支路最小功率值
        {
            if (x > Max)
            {
                return  (float)0.01;
            }
            else if (x < Min)
            {
                return 1;
            }
            else
            {
                // When Max equals Min and x equals both, the float division is 0/0 and gives NaN.
                return (float)(1 - (x - Min) / (Max - Min));
            }
        }


        /// <summary>
        /// Blocks the calling thread for the given number of milliseconds.
        /// </summary>
        public static void Delayms(int ms)//ms
        {
            Thread.Sleep(ms);
        }

        /// <summary>
        /// Builds month keys for the current month and the next eleven. The list is local and the
        /// method returns nothing.
        /// </summary>
        public static void RealdataTime()
        {
            List<string> deletetable = new List<string>();

            for (int year = 0; year < 12; year++)
            {
                // The first seven characters of yyyy_MM_dd, so each key has the form yyyy_MM.
                deletetable.Add((DateTime.Now.ToLocalTime().AddMonths(year)).ToString("yyyy_MM_dd").Substring(0, 7));

            }
        }


        /// <summary>
        /// Makes sure rtPath holds fileName by copying it from tpDir, creating rtPath first when it
        /// is missing. A file already in place is left alone. A missing source file makes File.Copy
        /// throw to the caller.
        /// </summary>
        private static void CheckforFile(string rtPath, string tpDir, string fileName)
        {

            if (!Directory.Exists(rtPath))  // 如果文件夹不存在
            {
                Directory.CreateDirectory(rtPath); //创建新文件夹
                string path1 = tpDir;
                string path2 = rtPath;
                string file = Path.Combine(path1, fileName);
                string file1 = Path.Combine(path2, fileName);
                File.Copy(file, file1, false);

            }
            else
            {
                // The existence check joins with "//" while the copy uses Path.Combine. Both name
                // the same file on systems that accept a doubled separator.
                if (!File.Exists(rtPath + "//" + fileName))
                {
                    string path1 = tpDir;
                    string path2 = rtPath;
                    string file = Path.Combine(path1, fileName);
                    string file1 = Path.Combine(path2, fileName);
                    File.Copy(file, file1, false);
                }
            }

        }


        /// <summary>
        /// Opens its own connection and overwrites most trace settings with fixed values: five
        /// signals, record time 500, trigger type 8. Then it runs the setup in order: read status,
        /// stop the trace, write 8 signal slots, set sample values, write the record time, check it
        /// against the computed maximum, set the trigger, set the pretrigger, start, and after one
        /// second read the status back. Pretrigger and the threshold fields still come from the
        /// caller.
        /// </summary>
        public static void Trace1Function(S7Struct TraceS7client, Trace Traceparamters)
        {

            // The struct arrives by value, so the new client and request replace only this local
            // copy. The caller's S7Struct is unchanged.
            TraceS7client.client = new S7Client();
            TraceS7client.s7multivar = new S7MultiVar(TraceS7client.client);
            // Rack 0 and slot 0. The connect result is not checked, so a failed connect shows up
            // later as failed reads and writes.
            TraceS7client.client.ConnectTo("192.168.169.26", 0, 0);
            // The signal count also divides the buffer length in the maximum record time below,
            // and at more than 4 it triggers the extra sample-value write.
            int numbers = 5;
            Traceparamters.TraceSignal = new string[numbers];
            Traceparamters.TraceSignalType = new string[numbers];
            Traceparamters.TraceSignalInverterNO = new int[numbers];
            Traceparamters.TraceSignalIndex = new int[numbers];
            Traceparamters.RecordTime = "500";
            Traceparamters.TraceType = 8;
            Traceparamters.BitMask = 8;
            Traceparamters.BitPattern = 8;
            Traceparamters.TriggerInverterNO = 1;
            Traceparamters.TriggerVariable = "2139";

            // Signals 70 to 74 on inverter 2 at index 0.
            for (int i = 0; i < numbers; i++)
            {
                Traceparamters.TraceSignal[i] = (70 + i).ToString();
                Traceparamters.TraceSignalInverterNO[i] = 2;
                Traceparamters.TraceSignalIndex[i] = 0;

            }
            ParameterStruct[] paramters;

            paramters = new ParameterStruct[1];
            paramters[0].InverterNo = 1;
            paramters[0].ParameterNo = "4705";
            paramters[0].ParameterDataType = "i16";
            paramters[0].ParameterIndex = 0;
            // Parameter 4705 at index 0 is read again at the end. A value of "2" there is taken as
            // the trace being set up and waiting for its trigger.
            ReadWriteResult readNumber = ReadInverterParameterwithIndexbyS7(TraceS7client, paramters);
            //第一步：检查trace是否处于空闲 = 0

            //第二步：读取记录时间
            ParameterStruct[] paramters2;
            paramters2 = new ParameterStruct[1];
            paramters2[0].InverterNo = 1;
            paramters2[0].ParameterNo = "4721";
            paramters2[0].ParameterDataType = "float";
            paramters2[0].ParameterIndex = 0;
            ReadInverterParameterwithIndexbyS7(TraceS7client, paramters2);

            try
            {
                //第三步：开启trace

                ParameterStruct[] paramters4;
                paramters4 = new ParameterStruct[1];
                paramters4[0].InverterNo = 1;
                paramters4[0].ParameterNo = "4700";
                paramters4[0].ParameterDataType = "i16";
                paramters4[0].ParameterIndex = 0;
                paramters4[0].ParameterValue = "0";
                // Writes 0 to 4700 before reconfiguring. The same struct is later reused with
                // value 1 to start the trace.
                WriteInverterParameterwithIndexbyS7(TraceS7client, paramters4);


                //第四步：写入各个trace信号

                ParameterStruct[] writeTracesignal;
                // Always eight slots (4730 to 4737). Slots past the configured signals are written
                // as 0, so earlier signals are cleared.
                writeTracesignal = new ParameterStruct[8];
                for (int create = 0; create < numbers; create++)
                {
                    writeTracesignal[create].InverterNo = 1;
                    writeTracesignal[create].ParameterNo = (4730 + (int)create).ToString();
                    writeTracesignal[create].ParameterDataType = "u32";
                    writeTracesignal[create].ParameterIndex = 0;
                    string TraceSignalBin = Convert.ToString(Convert.ToInt32(Traceparamters.TraceSignal[create]), 2);
                    string TraceSignalInverterBin = Convert.ToString(Traceparamters.TraceSignalInverterNO[create], 2).PadLeft(6, '0');
                    string TraceSignalIndexBin = Convert.ToString(Traceparamters.TraceSignalIndex[create], 2).PadLeft(10, '0');
                    // Concatenates the binary digits, which equals signal<<16 | inverter<<10 |
                    // index. Signal 70 on inverter 2, index 0 gives 70*65536 + 2*1024 = 4589568.
                    writeTracesignal[create].ParameterValue = Convert.ToInt32(TraceSignalBin + TraceSignalInverterBin + TraceSignalIndexBin, 2).ToString();

                }
                for (int create = numbers; create < 8; create++)
                {
                    writeTracesignal[create].InverterNo = 1;
                    writeTracesignal[create].ParameterNo = (4730 + (int)create).ToString();
                    writeTracesignal[create].ParameterDataType = "u32";
                    writeTracesignal[create].ParameterIndex = 0;
                    string TraceSignalBin = Convert.ToString(0, 2);
                    string TraceSignalInverterBin = Convert.ToString(0, 2).PadLeft(6, '0');
                    string TraceSignalIndexBin = Convert.ToString(0, 2).PadLeft(10, '0');
                    writeTracesignal[create].ParameterValue = Convert.ToInt32(TraceSignalBin + TraceSignalInverterBin + TraceSignalIndexBin, 2).ToString();

                }
                WriteInverterParameterwithIndexbyS7(TraceS7client, writeTracesignal);
                ReadInverterParameterwithIndexbyS7(TraceS7client, writeTracesignal);

                // With five signals, 4723 and 4720 are both set to 4 before the maximum record
                // time is computed. The loop body sets both parameter numbers on every pass.
                if (Traceparamters.TraceSignal.Count() > 4)
                {
                    ParameterStruct[] paramtersadc;
                    paramtersadc = new ParameterStruct[2];
                    for (int i = 0; i < 2; i++)
                    {
                        paramtersadc[i].InverterNo = 1;
                        paramtersadc[0].ParameterNo = "4723";
                        paramtersadc[1].ParameterNo = "4720";
                        paramtersadc[i].ParameterDataType = "float";
                        paramtersadc[i].ParameterIndex = 0;
                        paramtersadc[i].ParameterValue = "4";
                    }
                    WriteInverterParameterwithIndexbyS7(TraceS7client, paramtersadc);
                }





                //第六步：开始采样，采样时间，需要结合ADC，最大采样时间不超过16384*ADC ；
                ParameterStruct[] paramters5;
                paramters5 = new ParameterStruct[2];
                paramters5[0].ParameterNo = "4720";
                paramters5[0].ParameterIndex = 0;
                paramters5[0].ParameterDataType = "float";
                paramters5[0].InverterNo = 1;
                paramters5[1].ParameterNo = "4723";
                paramters5[1].ParameterIndex = 0;
                paramters5[1].ParameterDataType = "float";
                paramters5[1].InverterNo = 1;
                // Only the first value read (4720) enters the limit below. It is returned
                // unrounded thanks to the special case in the indexed reader.
                ReadWriteResult maxDMA = ReadInverterParameterwithIndexbyS7(TraceS7client, paramters5);

                ParameterStruct[] paramters8;
                paramters8 = new ParameterStruct[1];
                paramters8[0].InverterNo = 1;
                paramters8[0].ParameterNo = "4721";
                paramters8[0].ParameterDataType = "float";
                paramters8[0].ParameterIndex = 0;
                paramters8[0].ParameterValue = Traceparamters.RecordTime.ToString();
                // The record time is written before it is checked against the limit, so it reaches
                // the device even when the check below fails.
                WriteInverterParameterwithIndexbyS7(TraceS7client, paramters8);


                // Limit = v*16384/n - v, with v the value read from 4720 and n the signal count.
                // Example: v 4 and n 5 give 13107.2 - 4 = 13103.2, so 500 passes. A failed read
                // leaves null, Convert.ToSingle gives 0, and the check fails.
                float maxdatas = Convert.ToSingle(maxDMA.Readresult[0]) * 16384 / Traceparamters.TraceSignal.Count() - Convert.ToSingle(maxDMA.Readresult[0]);

                if (Convert.ToSingle(Traceparamters.RecordTime) < maxdatas)
                {

                    ParameterStruct[] paramters3;
                    paramters3 = new ParameterStruct[1];
                    paramters3[0].InverterNo = 1;
                    paramters3[0].ParameterNo = "4710";
                    paramters3[0].ParameterDataType = "i16";
                    paramters3[0].ParameterIndex = 0;
                    // The trace type is written to 4710, and each type then writes its own trigger
                    // parameters. A type not listed writes nothing here, and setup still goes on
                    // to the pretrigger step.
                    switch (Traceparamters.TraceType)
                    {
                        //第五步：设定trace 类型
                        case 1:
                            paramters3[0].ParameterValue = "1";
                            WriteInverterParameterwithIndexbyS7(TraceS7client, paramters3);
                            break;
                        case 2:
                        case 3:
                            //设定监控无比，不单独需要设定
                            if (Traceparamters.TraceType == 2)
                            { paramters3[0].ParameterValue = "2"; }
                            else
                            { paramters3[0].ParameterValue = "3"; }
                            WriteInverterParameterwithIndexbyS7(TraceS7client, paramters3);

                            ParameterStruct[] paramters7;
                            paramters7 = new ParameterStruct[2];
                            paramters7[0].InverterNo = 1;
                            paramters7[0].InverterNo = 1;
                            paramters7[0].ParameterNo = "4711";
                            paramters7[0].ParameterDataType = "u32";
                            paramters7[0].ParameterIndex = 0;
                            string TriggerTracesignalno = Convert.ToString(Convert.ToInt32(Traceparamters.TriggerVariable), 2);
                            string TriggerInverter = Convert.ToString(Traceparamters.TriggerInverterNO, 2).PadLeft(6, '0');
                            string TriggerIndex = Convert.ToString(0, 2).PadLeft(10, '0');
                            // Trigger packing uses the same layout as the signals. Variable 2139
                            // on inverter 1 gives 2139*65536 + 1024 = 140182528.
                            paramters7[0].ParameterValue = Convert.ToInt32(TriggerTracesignalno + TriggerInverter + TriggerIndex, 2).ToString();
                            paramters7[1].InverterNo = 1;
                            paramters7[1].ParameterNo = "4712";
                            paramters7[1].ParameterDataType = "float";
                            paramters7[1].ParameterIndex = 0;
                            paramters7[1].ParameterValue = Traceparamters.TriggerThread;
                            WriteInverterParameterwithIndexbyS7(TraceS7client, paramters7);
                            break;
                        case 4:
                        case 5:
                            //设定监控无比，不单独需要设定
                            if (Traceparamters.TraceType == 4)
                            { paramters3[0].ParameterValue = "4"; }
                            else
                            { paramters3[0].ParameterValue = "5"; }
                            WriteInverterParameterwithIndexbyS7(TraceS7client, paramters3);
                            ParameterStruct[] paramters10;
                            paramters10 = new ParameterStruct[3];
                            paramters10[0].InverterNo = 1;
                            paramters10[0].InverterNo = 1;
                            paramters10[0].ParameterNo = "4711";
                            paramters10[0].ParameterDataType = "u32";
                            paramters10[0].ParameterIndex = 0;
                            string TriggerTracesignalno10 = Convert.ToString(Convert.ToInt32(Traceparamters.TriggerVariable), 2);
                            string TriggerInverter10 = Convert.ToString(Traceparamters.TriggerInverterNO, 2).PadLeft(6, '0');
                            string TriggerIndex10 = Convert.ToString(0, 2).PadLeft(10, '0');
                            paramters10[0].ParameterValue = Convert.ToInt32(TriggerTracesignalno10 + TriggerInverter10 + TriggerIndex10, 2).ToString();
                            // Types 4 and 5 write two float bounds, 4713 from MaxTriggerThread and
                            // 4714 from MinTriggerThread.
                            for (int create = 1; create < 3; create++)
                            {
                                paramters10[create].InverterNo = 1;
                                paramters10[create].ParameterDataType = "float";
                                paramters10[create].ParameterIndex = 0;


                            }
                            paramters10[1].ParameterNo = "4713";
                            paramters10[2].ParameterNo = "4714";
                            paramters10[1].ParameterValue = Traceparamters.MaxTriggerThread;
                            paramters10[2].ParameterValue = Traceparamters.MinTriggerThread;
                            WriteInverterParameterwithIndexbyS7(TraceS7client, paramters10);
                            break;
                        case 8:
                            //设定监控无比，不单独需要设定
                            paramters3[0].ParameterValue = "8";
                            WriteInverterParameterwithIndexbyS7(TraceS7client, paramters3);
                            ParameterStruct[] paramters6;
                            paramters6 = new ParameterStruct[3];
                            paramters6[0].InverterNo = 1;
                            paramters6[0].ParameterNo = "4711";
                            paramters6[0].ParameterDataType = "u32";
                            paramters6[0].ParameterIndex = 0;
                            string TriggerTracesignalno6 = Convert.ToString(Convert.ToInt32(Traceparamters.TriggerVariable), 2);
                            string TriggerInverter6 = Convert.ToString(Traceparamters.TriggerInverterNO, 2).PadLeft(6, '0');
                            string TriggerIndex6 = Convert.ToString(0, 2).PadLeft(10, '0');
                            paramters6[0].ParameterValue = Convert.ToInt32(TriggerTracesignalno6 + TriggerInverter6 + TriggerIndex6, 2).ToString();
                            for (int create = 1; create < 3; create++)
                            {
                                paramters6[create].InverterNo = 1;
                                // Gives 4715 for the mask and 4716 for the pattern.
                                paramters6[create].ParameterNo = (4714 + create).ToString();

                                paramters6[create].ParameterDataType = "u32";
                                paramters6[create].ParameterIndex = 0;
                            }
                            paramters6[1].ParameterValue = Traceparamters.BitMask.ToString();
                            paramters6[2].ParameterValue = Traceparamters.BitPattern.ToString();
                            WriteInverterParameterwithIndexbyS7(TraceS7client, paramters6);
                            break;
                        default:
                            break;
                    }
                    // The pretrigger must also be below the computed limit. When it is not, the
                    // trace is never started and only the error is logged.
                    ParameterStruct[] paramters9;
                    paramters9 = new ParameterStruct[1];
                    paramters9[0].InverterNo = 1;
                    paramters9[0].ParameterNo = "4722";
                    paramters9[0].ParameterDataType = "float";
                    paramters9[0].ParameterIndex = 0;
                    // A null Pretrigger converts to 0, so it passes this check.
                    if (Convert.ToSingle(Traceparamters.Pretrigger) < maxdatas)
                    {


                        paramters9[0].ParameterValue = Traceparamters.Pretrigger;
                        WriteInverterParameterwithIndexbyS7(TraceS7client, paramters9);
                        //开始监控
                        paramters4[0].ParameterValue = "1";
                        // Start command: the stop struct is reused with value 1. The one-second
                        // wait gives the device time to change state before the status is read
                        // again.
                        WriteInverterParameterwithIndexbyS7(TraceS7client, paramters4);
                        Delayms(1000);
                        ReadWriteResult readStatus = ReadInverterParameterwithIndexbyS7(TraceS7client, paramters);
                        // Any value other than "2", including null after a failed read, is logged
                        // as an unsuccessful setup.
                        if (readStatus.Readresult[0] == "2")
                        { InverterEdgeV32.Program.logger.WriteLog("trace设置成功，等待触发"); }
                        else
                        {
                            InverterEdgeV32.Program.logger.WriteLog("trace设置不成功，" + readStatus.Readresult[0]);
                        }

                    }
                    else
                    {
                        InverterEdgeV32.Program.logger.WriteLog("预触发设置时间错误" + Traceparamters.Pretrigger + "最大时间" + maxdatas.ToString());
                    }



                }
                else
                {
                    InverterEdgeV32.Program.logger.WriteLog("采样时间设置错误，最大采样时间=" + (maxdatas).ToString() + "设置的时间是：" + Traceparamters.RecordTime);
                }
            }
            catch (Exception ex)
            {
                InverterEdgeV32.Program.logger.WriteLog("trace设置错误：" + ex.ToString());
            }
            // Runs after the try block, so the connection is closed even when a setup step throws.
            TraceS7client.client.Disconnect();



        }




        /// <summary>
        /// Follows the same sequence as Trace1Function, but with index 1 on every parameter, one
        /// signal, record time 1000, mask and pattern 10, and trigger variable 2129 on inverter 2.
        /// It also reads 4711, 4715 and 4716 first and skips the sample-value write. There is no
        /// try block, so an exception leaves the method before Disconnect.
        /// </summary>
        public static void Trace2Function(S7Struct TraceS7client, Trace Traceparamters)
        {

            TraceS7client.client = new S7Client();
            TraceS7client.s7multivar = new S7MultiVar(TraceS7client.client);
            // Connects to a fixed address of its own, with rack 0 and slot 0. The result is not
            // checked.
            TraceS7client.client.ConnectTo("192.168.169.29", 0, 0);
            int numbers = 1;
            Traceparamters.TraceSignal = new string[numbers];
            Traceparamters.TraceSignalType = new string[numbers];
            Traceparamters.TraceSignalInverterNO = new int[numbers];
            Traceparamters.TraceSignalIndex = new int[numbers];
            Traceparamters.RecordTime = "1000";
            Traceparamters.TraceType = 8;
            Traceparamters.BitMask = 10;
            Traceparamters.BitPattern = 10;
            Traceparamters.TriggerInverterNO = 2;
            Traceparamters.TriggerVariable = "2129";

            for (int i = 0; i < numbers; i++)
            {
                Traceparamters.TraceSignal[i] = (70 + i).ToString();
                Traceparamters.TraceSignalInverterNO[i] = 2;
                Traceparamters.TraceSignalIndex[i] = 0;

            }
            ParameterStruct[] paramters;

            paramters = new ParameterStruct[1];
            paramters[0].InverterNo = 1;
            paramters[0].ParameterNo = "4705";
            paramters[0].ParameterDataType = "i16";
            // Index 1 puts every access of this method at offset 1*1024+1 = 1025 within each
            // parameter's block.
            paramters[0].ParameterIndex = 1;
            ReadWriteResult readNumber = ReadInverterParameterwithIndexbyS7(TraceS7client, paramters);
            //第一步：检查trace是否处于空闲 = 0

            //第二步：检查信号是否可用
            ParameterStruct[] paramters2;
            paramters2 = new ParameterStruct[3];
            paramters2[0].InverterNo = 1;
            paramters2[0].ParameterNo = "4711";
            paramters2[0].ParameterDataType = "u32";
            paramters2[0].ParameterIndex = 1;
            for (int i = 0; i < 3; i++)
            {
                paramters2[i].InverterNo = 1;
                paramters2[i].ParameterDataType = "u32";
                paramters2[i].ParameterIndex = 1;

            }
            paramters2[1].ParameterNo = "4715";
            paramters2[2].ParameterNo = "4716";
            // The values read here are not used later in this method.
            ReadWriteResult readSignalnumber = ReadInverterParameterwithIndexbyS7(TraceS7client, paramters2);

            //第三步：开启trace

            ParameterStruct[] paramters4;
            paramters4 = new ParameterStruct[1];
            paramters4[0].InverterNo = 1;
            paramters4[0].ParameterNo = "4700";
            paramters4[0].ParameterDataType = "i16";
            paramters4[0].ParameterIndex = 1;
            paramters4[0].ParameterValue = "0";
            WriteInverterParameterwithIndexbyS7(TraceS7client, paramters4);


            //第四步：写入各个trace信号

            ParameterStruct[] writeTracesignal;
            writeTracesignal = new ParameterStruct[8];
            for (int create = 0; create < numbers; create++)
            {
                writeTracesignal[create].InverterNo = 1;
                writeTracesignal[create].ParameterNo = (4730 + (int)create).ToString();
                writeTracesignal[create].ParameterDataType = "u32";
                writeTracesignal[create].ParameterIndex = 1;
                string TraceSignalBin = Convert.ToString(Convert.ToInt32(Traceparamters.TraceSignal[create]), 2);
                string TraceSignalInverterBin = Convert.ToString(Traceparamters.TraceSignalInverterNO[create], 2).PadLeft(6, '0');
                string TraceSignalIndexBin = Convert.ToString(Traceparamters.TraceSignalIndex[create], 2).PadLeft(10, '0');
                writeTracesignal[create].ParameterValue = Convert.ToInt32(TraceSignalBin + TraceSignalInverterBin + TraceSignalIndexBin, 2).ToString();

            }
            for (int create = numbers; create < 8; create++)
            {
                writeTracesignal[create].InverterNo = 1;
                writeTracesignal[create].ParameterNo = (4730 + (int)create).ToString();
                writeTracesignal[create].ParameterDataType = "u32";
                writeTracesignal[create].ParameterIndex = 1;
                string TraceSignalBin = Convert.ToString(0, 2);
                string TraceSignalInverterBin = Convert.ToString(0, 2).PadLeft(6, '0');
                string TraceSignalIndexBin = Convert.ToString(0, 2).PadLeft(10, '0');
                writeTracesignal[create].ParameterValue = Convert.ToInt32(TraceSignalBin + TraceSignalInverterBin + TraceSignalIndexBin, 2).ToString();

            }
            WriteInverterParameterwithIndexbyS7(TraceS7client, writeTracesignal);
            ReadInverterParameterwithIndexbyS7(TraceS7client, writeTracesignal);




            //第六步：开始采样，采样时间，需要结合ADC，最大采样时间不超过16384*ADC ；
            ParameterStruct[] paramters5;
            paramters5 = new ParameterStruct[2];
            paramters5[0].ParameterNo = "4720";
            paramters5[0].ParameterIndex = 1;
            paramters5[0].ParameterDataType = "float";
            paramters5[0].InverterNo = 1;
            paramters5[1].ParameterNo = "4723";
            paramters5[1].ParameterIndex = 1;
            paramters5[1].ParameterDataType = "float";
            paramters5[1].InverterNo = 1;
            ReadWriteResult maxDMA = ReadInverterParameterwithIndexbyS7(TraceS7client, paramters5);

            ParameterStruct[] paramters8;
            paramters8 = new ParameterStruct[1];
            paramters8[0].InverterNo = 1;
            paramters8[0].ParameterNo = "4721";
            paramters8[0].ParameterDataType = "float";
            paramters8[0].ParameterIndex = 1;
            paramters8[0].ParameterValue = Traceparamters.RecordTime.ToString();
            WriteInverterParameterwithIndexbyS7(TraceS7client, paramters8);


            // With a single signal the limit is v*16384 - v = 16383*v. For example, v 4 gives
            // 65532.
            float maxdatas = Convert.ToSingle(maxDMA.Readresult[0]) * 16384 / Traceparamters.TraceSignal.Count() - Convert.ToSingle(maxDMA.Readresult[0]);

            if (Convert.ToSingle(Traceparamters.RecordTime) < maxdatas)
            {

                ParameterStruct[] paramters3;
                paramters3 = new ParameterStruct[1];
                paramters3[0].InverterNo = 1;
                paramters3[0].ParameterNo = "4710";
                paramters3[0].ParameterDataType = "i16";
                paramters3[0].ParameterIndex = 1;
                // The trigger values are packed the same way as in Trace1Function. Variable 2129
                // on inverter 2 gives 2129*65536 + 2*1024 = 139528192.
                switch (Traceparamters.TraceType)
                {
                    //第五步：设定trace 类型
                    case 1:
                        paramters3[0].ParameterValue = "1";
                        WriteInverterParameterwithIndexbyS7(TraceS7client, paramters3);
                        break;
                    case 2:
                    case 3:
                        //设定监控无比，不单独需要设定
                        if (Traceparamters.TraceType == 2)
                        { paramters3[0].ParameterValue = "2"; }
                        else
                        { paramters3[0].ParameterValue = "3"; }
                        WriteInverterParameterwithIndexbyS7(TraceS7client, paramters3);

                        ParameterStruct[] paramters7;
                        paramters7 = new ParameterStruct[2];
                        paramters7[0].InverterNo = 1;
                        paramters7[0].InverterNo = 1;
                        paramters7[0].ParameterNo = "4711";
                        paramters7[0].ParameterDataType = "u32";
                        paramters7[0].ParameterIndex = 1;
                        string TriggerTracesignalno = Convert.ToString(Convert.ToInt32(Traceparamters.TriggerVariable), 2);
                        string TriggerInverter = Convert.ToString(Traceparamters.TriggerInverterNO, 2).PadLeft(6, '0');
                        string TriggerIndex = Convert.ToString(0, 2).PadLeft(10, '0');
                        paramters7[0].ParameterValue = Convert.ToInt32(TriggerTracesignalno + TriggerInverter + TriggerIndex, 2).ToString();
                        paramters7[1].InverterNo = 1;
                        paramters7[1].ParameterNo = "4712";
                        paramters7[1].ParameterDataType = "float";
                        paramters7[1].ParameterIndex = 1;
                        paramters7[1].ParameterValue = Traceparamters.TriggerThread;
                        WriteInverterParameterwithIndexbyS7(TraceS7client, paramters7);
                        break;
                    case 4:
                    case 5:
                        //设定监控无比，不单独需要设定
                        if (Traceparamters.TraceType == 4)
                        { paramters3[0].ParameterValue = "4"; }
                        else
                        { paramters3[0].ParameterValue = "5"; }
                        WriteInverterParameterwithIndexbyS7(TraceS7client, paramters3);
                        ParameterStruct[] paramters10;
                        paramters10 = new ParameterStruct[3];
                        paramters10[0].InverterNo = 1;
                        paramters10[0].InverterNo = 1;
                        paramters10[0].ParameterNo = "4711";
                        paramters10[0].ParameterDataType = "u32";
                        paramters10[0].ParameterIndex = 1;
                        string TriggerTracesignalno10 = Convert.ToString(Convert.ToInt32(Traceparamters.TriggerVariable), 2);
                        string TriggerInverter10 = Convert.ToString(Traceparamters.TriggerInverterNO, 2).PadLeft(6, '0');
                        string TriggerIndex10 = Convert.ToString(0, 2).PadLeft(10, '0');
                        paramters10[0].ParameterValue = Convert.ToInt32(TriggerTracesignalno10 + TriggerInverter10 + TriggerIndex10, 2).ToString();
                        for (int create = 1; create < 3; create++)
                        {
                            paramters10[create].InverterNo = 1;
                            paramters10[create].ParameterDataType = "float";
                            paramters10[create].ParameterIndex = 1;


                        }
                        paramters10[1].ParameterNo = "4713";
                        paramters10[2].ParameterNo = "4714";
                        paramters10[1].ParameterValue = Traceparamters.MaxTriggerThread;
                        paramters10[2].ParameterValue = Traceparamters.MinTriggerThread;
                        WriteInverterParameterwithIndexbyS7(TraceS7client, paramters10);
                        break;
                    case 8:
                        //设定监控无比，不单独需要设定
                        paramters3[0].ParameterValue = "8";
                        WriteInverterParameterwithIndexbyS7(TraceS7client, paramters3);
                        ParameterStruct[] paramters6;
                        paramters6 = new ParameterStruct[3];
                        paramters6[0].InverterNo = 1;
                        paramters6[0].ParameterNo = "4711";
                        paramters6[0].ParameterDataType = "u32";
                        paramters6[0].ParameterIndex = 1;
                        string TriggerTracesignalno6 = Convert.ToString(Convert.ToInt32(Traceparamters.TriggerVariable), 2);
                        string TriggerInverter6 = Convert.ToString(Traceparamters.TriggerInverterNO, 2).PadLeft(6, '0');
                        string TriggerIndex6 = Convert.ToString(0, 2).PadLeft(10, '0');
                        paramters6[0].ParameterValue = Convert.ToInt32(TriggerTracesignalno6 + TriggerInverter6 + TriggerIndex6, 2).ToString();
                        for (int create = 1; create < 3; create++)
                        {
                            paramters6[create].InverterNo = 1;
                            paramters6[create].ParameterNo = (4714 + create).ToString();

                            paramters6[create].ParameterDataType = "u32";
                            paramters6[create].ParameterIndex = 1;
                        }
                        paramters6[1].ParameterValue = Traceparamters.BitMask.ToString();
                        paramters6[2].ParameterValue = Traceparamters.BitPattern.ToString();
                        WriteInverterParameterwithIndexbyS7(TraceS7client, paramters6);
                        break;
                    default:
                        break;
                }
                ParameterStruct[] paramters9;
                paramters9 = new ParameterStruct[1];
                paramters9[0].InverterNo = 1;
                paramters9[0].ParameterNo = "4722";
                paramters9[0].ParameterDataType = "float";
                paramters9[0].ParameterIndex = 1;
                // A null Pretrigger converts to 0 and passes this check.
                if (Convert.ToSingle(Traceparamters.Pretrigger) < maxdatas)
                {


                    paramters9[0].ParameterValue = Traceparamters.Pretrigger;
                    WriteInverterParameterwithIndexbyS7(TraceS7client, paramters9);
                    //开始监控
                    paramters4[0].ParameterValue = "1";
                    WriteInverterParameterwithIndexbyS7(TraceS7client, paramters4);
                    Delayms(1000);
                    ReadWriteResult readStatus = ReadInverterParameterwithIndexbyS7(TraceS7client, paramters);
                    if (readStatus.Readresult[0] == "2")
                    { InverterEdgeV32.Program.logger.WriteLog("trace设置成功，等待触发"); }
                    else
                    {
                        InverterEdgeV32.Program.logger.WriteLog("trace设置不成功，" + readStatus.Readresult[0]);
                    }

                }
                else
                {
                    InverterEdgeV32.Program.logger.WriteLog("预触发设置时间错误" + Traceparamters.Pretrigger + "最大时间" + maxdatas.ToString());
                }



            }
            else
            {
                InverterEdgeV32.Program.logger.WriteLog("采样时间设置错误，最大采样时间=" + (maxdatas).ToString() + "设置的时间是：" + Traceparamters.RecordTime);
            }
            // Reached only when no step above threw.
            TraceS7client.client.Disconnect();



        }



        /// <summary>
        /// Logs the private memory of the first process named mysqld, stops the mysql service, then
        /// starts it. A failed start is tried up to three more times, and the memory is logged
        /// again after a success.
        /// </summary>
        public static void restartmysql()
        {

            Process[] processes = Process.GetProcessesByName("mysqld");
            if (processes.Length > 0)
            {
                long memorySize = processes[0].PrivateMemorySize64;
                InverterEdgeV32.Program.logger.WriteLog($"MySQL进程重启前的内存使用大小：{memorySize / 1024} KB");
            }
            else
            {
                InverterEdgeV32.Program.logger.WriteLog("未找到MySQL进程");
            }
            // The stop result is ignored. Only the start result decides the retries.
            CMD("net stop mysql");
            string command = "net start mysql";
            bool success = CMD(command);
            // Each pass retries only while the start has failed. Example: first attempt fails,
            // second succeeds, and the remaining passes do nothing.
            for (int i = 0; i < 3; i++)  // 尝试重启服务，最多重试3次
            {
                if (!success)
                {
                    success = CMD(command);
                }
            }
            // Uses the processes array captured before the stop, so nothing is logged when no
            // mysqld process was found at first.
            if (success && processes.Length > 0) // 服务已经成功重启
            {
                long memorySize = processes[0].PrivateMemorySize64;
                InverterEdgeV32.Program.logger.WriteLog($"MySQL进程的重启后内存使用大小：{memorySize / 1024} KB");
            }
        }



        /// <summary>
        /// Runs one command line in a hidden cmd.exe with redirected streams and logs its error
        /// output. It returns true only when the cmd process exits with code 0, and false on a
        /// nonzero code or any exception. Output is logged only for the exact command "ipconfig".
        /// </summary>
        public static bool CMD(string command)
        {

            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // The appended &exit makes the shell quit after the command, so WaitForExit below
                // can return.
                p.StandardInput.WriteLine(command + "&exit");   // 命令中加入了 &exit，这样可以不用调用 p.StandardInput.WriteLine("exit");
               
                p.StandardInput.AutoFlush = true;

                // Error output is read asynchronously while standard output is read to the end on
                // this thread, so neither pipe can fill up and stall the child process.
                var errorsTask = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                string errors = errorsTask.Result;
                InverterEdgeV32.Program.logger.WriteLog(errors);

  
                p.WaitForExit();
                int exitCode = p.ExitCode;
                p.Close();

                // Only this exact command has its standard output logged.
                if (command == "ipconfig")
                {InverterEdgeV32.Program.logger.WriteLog(output);}

                // The messages name the database in every case, whatever the command was.
                if (exitCode == 0)
                {
                    InverterEdgeV32.Program.logger.WriteLog("执行数据库成功！" + command);
                    return true;
                }
                else
                {
                    InverterEdgeV32.Program.logger.WriteLog("执行数据库失败！" + command);
                    return false;
                }



            }
            catch (Exception ex)
            {
                InverterEdgeV32.Program.logger.WriteLog(ex.ToString());
                return false;
            }
        }




        /// <summary>
        /// Copies the schema, then keeps only rows where at least one of columns 4 to 9
        /// (zero-based) is not DBNull, so the table needs at least ten columns. When x is between 1
        /// and the column count, rows are sorted ascending by every column in order and only the
        /// first x columns are returned. Any other x returns all columns unsorted.
        /// </summary>
        public static DataTable FilterAndSortDataTable(DataTable dataTable, int x)
        {
            DataTable filteredSortedTable = new DataTable();

            // Copy columns from the original dataTable to the new table
            foreach (DataColumn column in dataTable.Columns)
            {
                filteredSortedTable.Columns.Add(column.ColumnName, column.DataType);
            }

            // Filter rows where columns 5 to 10 are not all null
            foreach (DataRow row in dataTable.Rows)
            {
                bool hasData = false;
                // Empty strings are not DBNull, so a row holding only empty strings in these
                // columns is kept.
                for (int i = 4; i < 10; i++) // Columns are zero-based, so 4 to 9 corresponds to 5th to 10th columns
                {
                    if (row[i] != DBNull.Value)
                    {
                        hasData = true;
                        break;
                    }
                }

                if (hasData)
                {
                    // Adds a copy of the values, so the new table does not share rows with the
                    // source.
                    filteredSortedTable.Rows.Add(row.ItemArray);
                }
            }

            // Sort the filtered data by the first x columns
            if (x > 0 && x <= filteredSortedTable.Columns.Count)
            {
                // Create a DataView for sorting
                filteredSortedTable.DefaultView.Sort = string.Join(",", filteredSortedTable.Columns.Cast<DataColumn>()
                                        .Select(c => c.ColumnName));

                // Create a new DataTable from the DataView
                filteredSortedTable = filteredSortedTable.DefaultView.ToTable(false, filteredSortedTable.Columns.Cast<DataColumn>()
                                                        .Take(x)
                                                        .Select(c => c.ColumnName)
                                                        .ToArray());
            }

            // Example: x = 2 on a twelve-column table gives two columns, with rows ordered by
            // column 1, then column 2, and so on through column 12. ToTable with false keeps
            // duplicate rows.
            return filteredSortedTable;
        }
    }

}
