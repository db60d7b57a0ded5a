using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MySql.Data.MySqlClient;
using System.Text.RegularExpressions;
using System.Reflection;

namespace InverterEdgeV32netcore
{
    public partial class checkconstantmysql
    {
        public static class JsonImporter
        {
            public static void ImportFromJson(string tableName, string json, string[] filedname, string type)
            {
                var deserializedData = new List<dynamic>();
                string newjson = Regex.Unescape(json);
                // This array is replaced by the GetProperties result when type matches a case; for
                // any other type it stays all null and the property lookup below throws once a
                // record exists.
                PropertyInfo[] properties = new PropertyInfo[filedname.Count()];
                // An unmatched type leaves deserializedData empty, so no rows are inserted, though
                // the database connection is still opened.
                switch (type)
                {
                    case "Ohisulotion":
                        deserializedData = JsonConvert.DeserializeObject<List<Ohisulotion>>(newjson).Cast<dynamic>().ToList();
                        properties = typeof(Ohisulotion).GetProperties();
                        break;
                    case "faultsolution":
                        deserializedData = JsonConvert.DeserializeObject<List<faultsolution>>(newjson).Cast<dynamic>().ToList();
                        properties = typeof(faultsolution).GetProperties();
                        break;
                    case "usermanagement":
                        deserializedData = JsonConvert.DeserializeObject<List<usermanagement>>(newjson).Cast<dynamic>().ToList();
                        properties = typeof(usermanagement).GetProperties();
                        break;
                    case "constant":
                        deserializedData = JsonConvert.DeserializeObject<List<constant>>(newjson).Cast<dynamic>().ToList();
                        properties = typeof(constant).GetProperties();
                        break;
                    case "protocoloptions":
                        deserializedData = JsonConvert.DeserializeObject<List<protocoloptions>>(newjson).Cast<dynamic>().ToList();
                        properties = typeof(protocoloptions).GetProperties();
                        break;
                    case "protocolpost":
                        deserializedData = JsonConvert.DeserializeObject<List<protocolpost>>(newjson).Cast<dynamic>().ToList();
                        properties = typeof(protocolpost).GetProperties();
                        break;
                }
                var server = "localhost";
                var pwd = "<db-password>";
                var dtb = "inverteredge";
                var connectionStr = $"server={server};port=3306;user=root;password='{pwd}'; database='{dtb}';";
                using (var conn = new MySqlConnection(connectionStr))
                {
                    conn.Open();
                    foreach (var record in deserializedData)
                    {
                        // Table and column names cannot be bound as parameters, so they are quoted
                        // with backticks and any embedded backtick is doubled; only the values go
                        // through parameters.
                        var cmd = new MySqlCommand($"INSERT INTO `{tableName?.Replace("`", "``")}` ({string.Join(",", filedname.Select(f => "`" + f.Replace("`", "``") + "`"))}) VALUES ({string.Join(",", filedname.Select(f => "@" + f))})", conn);
                        // Column i takes the value of the i-th property from GetProperties, so
                        // filedname must list columns in the same order as the properties are
                        // declared in the record class, and must not be longer than that list.
                        for (int i = 0; i < filedname.Length; i++)
                        {
                            // GetProperties does not guarantee declaration order, so a mismatch
                            // here silently writes values into the wrong columns rather than
                            // failing.
                            var prop = properties[i];
                            var paramName = "@" + filedname[i];
                            var paramValue = prop.GetValue(record);
                            cmd.Parameters.AddWithValue(paramName, paramValue);
                        }
                        // Each record is inserted by its own command with no transaction, so a
                        // failure partway leaves the earlier rows in the table.
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Record shapes for JsonImporter; JsonProperty maps the Chinese keys in the source JSON
        /// onto these English property names.
        /// </summary>
        public class Ohisulotion
        {
            /// <summary>
            /// Id is the first declared property, so it lines up with the first name in filedname.
            /// </summary>
            public int Id { get; set; }
            [JsonProperty("指标名称")]
            public string IndicatorName { get; set; }
            [JsonProperty("指标序号")]
            public string IndicatorNumber { get; set; }
            [JsonProperty("指标结果")]
            public string IndicatorResult { get; set; }
            [JsonProperty("解决措施")]
            public string Solution { get; set; }
        }

        public class faultsolution
        {
            public string Id { get; set; }
            [JsonProperty("故障报警代码")]
            public string FaultCode { get; set; }
            [JsonProperty("故障报警描述")]
            public string FaultDescription { get; set; }
            [JsonProperty("故障报警原因")]
            public string FaultReason { get; set; }
            [JsonProperty("故障报警解决措施")]
            public string FaultSolution { get; set; }
            [JsonProperty("找答案链接")]
            public string AnswerLink { get; set; }
            [JsonProperty("备件建议")]
            public string SparePartAdvice { get; set; }
        }
        public class usermanagement
        {
            public string Id { get; set; }
            public string username { get; set; }
            public string password { get; set; }
            public string userrights { get; set; }
            public string realname { get; set; }
            public string phone { get; set; }

        }
        public class constant
        {
            public string Id { get; set; }
            [JsonProperty("常量名称")]
            public string constanname { get; set; }
            [JsonProperty("值")]
            public string value { get; set; }
        }

        public class protocoloptions
        {
            public string Id { get; set; }
            public string protocol { get; set; }
            public string isactive { get; set; }
            public string cycle { get; set; }
            public string parameter1 { get; set; }
            public string parameter2 { get; set; }
            public string parameter3 { get; set; }
            public string parameter4 { get; set; }
            public string parameter5 { get; set; }
            public string parameter6 { get; set; }
            public string parameter7 { get; set; }
            public string parameter8 { get; set; }
            public string parameter9 { get; set; }
            public string parameter10 { get; set; }

        }

        public class protocolpost
        {
            public string Id { get; set; }
            public string recordname { get; set; }
            public string recordname_en { get; set; }
            public string variablename { get; set; }
            public string devicetype { get; set; }
            public string isactive { get; set; }
        }


    }


}
