/*
 * MySQL: the static data access that the core (InverterEdgeV32netcore) and CMS share, on MySql.Data
 * against the MySQL/MariaDB server at SQLhost:3306 (user/SQLpassword). Each call opens its own pooled
 * connection to the database it names; values go in as parameters, database/table/column names are
 * quoted with backticks. A table's "data columns" are its columns in order without the AUTO_INCREMENT
 * id: the lists the callers write start at the device name and fill them from the first on. Monthly
 * tables are named <base><yyyy_MM> and made like their base table. Errors are logged under Logpath and
 * thrown on to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MySql.Data.MySqlClient;

namespace InverterEdgeV32netcore
{
    public static class MySQL
    {
        #region 设置
        public static string user = "root";
        public static string SQLhost = "localhost";
        /// <summary>数据库名：CreatNewTableOneYear / DelHistoryTable 用</summary>
        public static string SQLname = "";
        public static string SQLpassword = "";
        public static string SQLrootPassword = "";
        /// <summary>本类出错时写日志的文件夹</summary>
        public static string Logpath = "";
        private static readonly object logLock = new object();
        #endregion

        #region 返回类型
        public struct GetTableData
        {
            public List<string> TableNames;//库中全部表名，升序
            public int TableNumber;
            public bool ContainSheetName;//所查的表是否存在
        }
        public struct GetSchemaData
        {
            public List<string> SchemaNames;
            public bool ContainSchemaName;
        }
        public struct MySQLReturnDate
        {
            public string FirstDay;//表中最早的日期
            public string LastDay;//表中不晚于今天的最后日期
        }
        #endregion

        #region 连接与执行
        private static string ConnStr(string db)
        {
            return new MySqlConnectionStringBuilder
            {
                Server = SQLhost, Port = 3306, UserID = user, Password = SQLpassword, Database = db,
                SslMode = MySqlSslMode.Disabled, AllowPublicKeyRetrieval = true, CharacterSet = "utf8mb4", AllowZeroDateTime = true
            }.ConnectionString;
        }

        /// <summary>
        /// 打开到db的连接执行sql（@p0、@p1… 依次取values），由run取结果；出错写日志后抛出
        /// </summary>
        private static T Run<T>(string db, string sql, Func<MySqlCommand, T> run, params object[] values)
        {
            try
            {
                using (MySqlConnection conn = new MySqlConnection(ConnStr(db)))
                using (MySqlCommand cmd = new MySqlCommand(sql, conn))
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    conn.Open();
                    return run(cmd);
                }
            }
            catch (Exception e)
            {
                if (!string.IsNullOrEmpty(Logpath))
                {
                    WriteLogMySQL(Logpath, "MySQL出错：" + (sql.Length > 300 ? sql.Substring(0, 300) : sql) + " " + e.Message);
                }
                throw;
            }
        }

        private static int Exec(string db, string sql, params object[] values)
        {
            return Run(db, sql, c => c.ExecuteNonQuery(), values);
        }

        private static DataTable Query(string db, string sql, params object[] values)
        {
            return Run(db, sql, c => { DataTable dt = new DataTable(); new MySqlDataAdapter(c).Fill(dt); return dt; }, values);
        }

        private static string Scalar(string db, string sql, params object[] values)
        {
            return Convert.ToString(Run(db, sql, c => c.ExecuteScalar(), values));//NULL -> ""
        }

        private static List<string> Column0(DataTable dt)
        {
            return dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToList();
        }

        /// <summary>反引号括起的名字</summary>
        private static string Q(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }

        /// <summary>SET `c0`=@p0, `c1`=@p1 …，取前count列</summary>
        private static string SetList(List<string> columns, int count)
        {
            return string.Join(",", columns.Take(count).Select((c, i) => Q(c) + "=@p" + i));
        }

        /// <summary>逐行插入columns的前若干列（每行值的个数），一个事务一次提交</summary>
        private static int InsertRows(string db, string table, List<string> columns, IEnumerable<object[]> rows)
        {
            StringBuilder sql = new StringBuilder();
            List<object> values = new List<object>();
            foreach (object[] row in rows)
            {
                sql.Append("INSERT INTO " + Q(table) + " (" + string.Join(",", columns.Take(row.Length).Select(Q)) + ") VALUES ("
                    + string.Join(",", row.Select((v, i) => "@p" + (values.Count + i))) + ");");
                values.AddRange(row);
            }
            if (sql.Length == 0)
            {
                return 0;
            }
            return Run(db, sql.ToString(), c =>
            {
                c.Transaction = c.Connection.BeginTransaction();
                int n = c.ExecuteNonQuery();
                c.Transaction.Commit();
                return n;
            }, values.ToArray());
        }
        #endregion

        #region 日志
        /// <summary>
        /// 写一行日志到 path 下的 Data_yyyyMMdd.txt（格式同 MethodLibrary.Logger）
        /// </summary>
        public static void WriteLogMySQL(string path, string info)
        {
            lock (logLock)
            {
                Directory.CreateDirectory(path);
                string logfilepath = Path.Combine(path, $"Data_{DateTime.Now.ToLocalTime():yyyyMMdd}.txt");
                using (FileStream fs = new FileStream(logfilepath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
                {
                    sw.WriteLine(DateTime.Now.ToLocalTime().ToString("yyyy-MM-dd HH-mm-ss") + " " + DateTime.Now.ToLocalTime().Millisecond.ToString() + "   ---   " + info);
                }
            }
        }
        #endregion

        #region 库、表、列
        /// <summary>数据库能否连上</summary>
        public static bool MySQLStatus(string db)
        {
            try
            {
                return Scalar(db, "SELECT 1") == "1";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>MySQL服务器的安装目录（@@basedir，以分隔符结尾；其下有 bin）</summary>
        public static string GetMySqlInstallPath(string db)
        {
            string dir = Scalar(db, "SELECT @@basedir");
            return dir.EndsWith("/") || dir.EndsWith("\\") ? dir : dir + Path.DirectorySeparatorChar;
        }

        public static GetSchemaData GetAllSchemaName(string schema)
        {
            List<string> names = Column0(Query("", "SELECT SCHEMA_NAME FROM information_schema.SCHEMATA ORDER BY SCHEMA_NAME"));
            return new GetSchemaData { SchemaNames = names, ContainSchemaName = names.Contains(schema) };
        }

        /// <summary>db中全部表名（升序），以及表table是否存在</summary>
        public static GetTableData GetAllTableName(string db, string table)
        {
            List<string> names = Column0(Query(db, "SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = @p0", db)).OrderBy(s => s, StringComparer.Ordinal).ToList();
            return new GetTableData { TableNames = names, TableNumber = names.Count, ContainSheetName = names.Contains(table) };
        }

        /// <summary>表的数据列名（按顺序，不含自增id）</summary>
        public static List<string> GetTableFieldNameListFromMysql(string db, string table)
        {
            return Column0(Query(db, "SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = @p0 AND TABLE_NAME = @p1 AND EXTRA NOT LIKE '%auto_increment%' ORDER BY ORDINAL_POSITION", db, table));
        }

        /// <summary>按模板表建新表（已存在则不动）</summary>
        public static void CreatNewTable(string db, string newTable, string templateTable)
        {
            Exec(db, "CREATE TABLE IF NOT EXISTS " + Q(newTable) + " LIKE " + Q(templateTable));
        }

        /// <summary>在SQLname库中按表name建从本月起12个月的月表 name+yyyy_MM</summary>
        public static void CreatNewTableOneYear(string name)
        {
            Exec(SQLname, string.Concat(Enumerable.Range(0, 12).Select(i =>
                "CREATE TABLE IF NOT EXISTS " + Q(name + DateTime.Now.ToLocalTime().AddMonths(i).ToString("yyyy_MM")) + " LIKE " + Q(name) + ";")));
        }

        /// <summary>删除SQLname库中name系列早于months个月前那个月的月表</summary>
        public static void DelHistoryTable(string name, int months)
        {
            string stayTable = name + DateTime.Now.ToLocalTime().AddMonths(-months).ToString("yyyy_MM");
            foreach (string table in GetAllTableName(SQLname, stayTable).TableNames)
            {
                if (Regex.IsMatch(table, "^" + Regex.Escape(name) + @"\d{4}_\d{2}$") && string.CompareOrdinal(table, stayTable) < 0)
                {
                    DropTable(SQLname, table);
                }
            }
        }

        public static void DropTable(string db, string table)
        {
            Exec(db, "DROP TABLE IF EXISTS " + Q(table));
        }

        public static void TruncateTable(string db, string table)
        {
            Exec(db, "TRUNCATE TABLE " + Q(table));
        }
        #endregion

        #region 读
        /// <summary>读整张表</summary>
        public static DataTable ReadDataFromSQL(string db, string table)
        {
            return Query(db, "SELECT * FROM " + Q(table));
        }

        public static int SQLCount(string db, string table)
        {
            return Convert.ToInt32(Scalar(db, "SELECT COUNT(*) FROM " + Q(table)));
        }

        /// <summary>columns依次等于values的行数</summary>
        public static int SQLCount(string db, string table, string[] columns, params object[] values)
        {
            return Convert.ToInt32(Scalar(db, "SELECT COUNT(*) FROM " + Q(table) + " WHERE " + string.Join(" AND ", columns.Select((c, i) => Q(c) + "=@p" + i)), values));
        }

        /// <summary>最后一行的field值，无行时为""</summary>
        public static string GetFieldNameOnly1(string db, string table, string field)
        {
            return Scalar(db, "SELECT " + Q(field) + " FROM " + Q(table) + " ORDER BY id DESC LIMIT 1");
        }

        /// <summary>
        /// 本月事件表中该设备/变频器这个报警（事件ID = "A"+报警号数字，同 EventAlarm）已记录的次数，没有时为-1
        /// </summary>
        public static int GetAlarmFromEventRecord(string db, string table, string alarmcode, string device, string inverter)
        {
            int count = Convert.ToInt32(Scalar(db, "SELECT COUNT(*) FROM " + Q(table) + " WHERE 设备名称 = @p0 AND 变频器名称 = @p1 AND 事件ID = @p2",
                device, inverter, "A" + Regex.Replace(alarmcode, @"\D", "")));
            return count == 0 ? -1 : count;
        }

        /// <summary>表中有数据的日期：最早的和不晚于今天的最后一天（日期列为 yyyy/MM/dd）</summary>
        public static MySQLReturnDate SQLDataExistDay(string db, string table)
        {
            DataTable dt = Query(db, "SELECT MIN(日期), MAX(日期) FROM " + Q(table) + " WHERE 日期 <= @p0", DateTime.Now.ToLocalTime().ToString("yyyy'/'MM'/'dd"));
            return new MySQLReturnDate { FirstDay = dt.Rows[0][0].ToString(), LastDay = dt.Rows[0][1].ToString() };
        }

        /// <summary>datarecord中最新的日期，无数据时为""</summary>
        public static string GetDateForSendDatarecord(string db, string table)
        {
            return Scalar(db, "SELECT MAX(日期) FROM " + Q(table));
        }

        /// <summary>表中最新数据的月份 yyyy/MM，无数据时为""</summary>
        public static string GetDateForSendRealdatarecord(string db, string table)
        {
            string day = GetDateForSendDatarecord(db, table);
            return day.Length > 7 ? day.Substring(0, 7) : day;
        }

        /// <summary>该日期的全部记录</summary>
        public static DataTable GetDatarecord(string db, string table, string day)
        {
            return Query(db, "SELECT * FROM " + Q(table) + " WHERE 日期 = @p0", day);
        }
        #endregion

        #region 写
        /// <summary>一行写入数据列（列表从设备名称起）</summary>
        public static void WriteInverterDataToMysql(string db, string table, ArrayList data)
        {
            InsertRows(db, table, GetTableFieldNameListFromMysql(db, table), new[] { data.ToArray() });
        }

        /// <summary>批量写入：每项为逗号分隔的一行数据列</summary>
        public static void BatchSQL(string db, string table, List<string> rows)
        {
            InsertRows(db, table, GetTableFieldNameListFromMysql(db, table), rows.Select(r => (object[])r.Split(',')));
        }

        /// <summary>把DataTable的各行按其列名写入表</summary>
        public static void WriteTableToSQL(string db, string table, DataTable dt)
        {
            InsertRows(db, table, dt.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList(), dt.Rows.Cast<DataRow>().Select(r => r.ItemArray));
        }

        /// <summary>更新该设备/变频器的行（前两个数据列）的数据列</summary>
        public static void UpdateInverterDataToMysql(string db, string table, ArrayList data, string device, string inverter)
        {
            List<string> columns = GetTableFieldNameListFromMysql(db, table);
            Exec(db, "UPDATE " + Q(table) + " SET " + SetList(columns, data.Count) + " WHERE " + Q(columns[0]) + " = @p" + data.Count + " AND " + Q(columns[1]) + " = @p" + (data.Count + 1),
                data.Cast<object>().Concat(new object[] { device, inverter }).ToArray());
        }

        /// <summary>试用表（单行）的数据列改为data</summary>
        public static void UpdateTryDataToMysql(string db, string table, ArrayList data)
        {
            Exec(db, "UPDATE " + Q(table) + " SET " + SetList(GetTableFieldNameListFromMysql(db, table), data.Count), data.ToArray());
        }

        /// <summary>
        /// 把 id = key 的行的column列改为value；key 为 "id" 时比较 id = id，即全部行
        /// </summary>
        public static void UpdateLifeDays(string db, string table, string column, string key, string value)
        {
            Exec(db, "UPDATE " + Q(table) + " SET " + Q(column) + " = @p0 WHERE id = " + (key == "id" ? "id" : "@p1"), value, key);
        }
        #endregion

        #region 删
        /// <summary>删除field列等于value的行（type为调用处的记录类别，不参与条件）</summary>
        public static void DelSQLFiledvalue(string db, string table, string field, string value, string type)
        {
            Exec(db, "DELETE FROM " + Q(table) + " WHERE " + Q(field) + " = @p0", value);
        }

        public static void DelSQLByID(string db, string table, string idField, int id)
        {
            Exec(db, "DELETE FROM " + Q(table) + " WHERE " + Q(idField) + " = @p0", id);
        }

        /// <summary>删除最早的count行</summary>
        public static void SQLdell(string db, string table, int count)
        {
            Exec(db, "DELETE FROM " + Q(table) + " ORDER BY id LIMIT @p0", count);
        }

        /// <summary>删除日期晚于lastDay（不存在的归档日期）的行；lastDay为空时不删</summary>
        public static void DelWrongStatus(string db, string table, string lastDay)
        {
            if (lastDay != "")
            {
                Exec(db, "DELETE FROM " + Q(table) + " WHERE 日期 > @p0", lastDay);
            }
        }
        #endregion
    }
}
