/*
 * Fetches a device's system-info CGI page over HTTP and scrapes its JavaScript string variables by
 * regex to return the serial number and the number of running days. Any failure yields null rather
 * than an exception.
 */
using Newtonsoft.Json.Linq;
using OpcUaHelper;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace InverterEdgeV32netcore
{
    /// <summary>
    /// 获取高级信息
    /// </summary>
    public class ComHigherInfo
    {
        /// <summary>
        /// 获取运行天数和设备ID
        /// </summary>
        public static string[] GetInfoByHtmlAgility(string ipaddress)
        {
            string[] info = new string[2];

            // 设置需要访问的URL  
            string url = "http://" + ipaddress + "/Chinese/cgi-bin/Sysinfo_CH.cgi?";

            try
            {
                // 使用.NET Core中的HttpClient来发送GET请求  
                using (var client = new System.Net.Http.HttpClient())
                {
                    // Blocks synchronously on the request. A non-success status still has its body
                    // read, and network errors are caught below.
                    var html = client.GetAsync(url).Result.Content.ReadAsStringAsync().Result;


                    // 解析变量的正则表达式  
                    Dictionary<string, string> variables = new Dictionary<string, string>();
                    string pattern = @"var (\w+) = ""([^""]*)"";";

                    foreach (Match match in Regex.Matches(html, pattern))
                    {
                        string variableName = match.Groups[1].Value;
                        string variableValue = match.Groups[2].Value;
                        // A name that repeats keeps its last value.
                        variables[variableName] = variableValue;
                    }
                    // A missing key throws KeyNotFoundException, which the catch turns into null.
                    // info[1] can still be null when the duration lacks the day character.
                    info[0] = variables["SerialNo"];
                    info[1] = ExtractDays(variables["SystemRunningDuration"]);
                    return info;
                }
            }
            catch
            {
                return null;
            }
        }

        static string ExtractDays(string input)
        {
            int dayIndex = input.IndexOf("天");
            if (dayIndex != -1)
            {
                // For example, "12天3小时" gives "12".
                return input.Substring(0, dayIndex); // 提取"天"之前的数字部分
            }
            return null; // 如果没有找到"天"字，返回null
        }
    }
}
