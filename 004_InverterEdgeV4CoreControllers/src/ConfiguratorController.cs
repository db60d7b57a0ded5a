/*
 * Serves the web configuration pages of an edge device through HTTP actions that read and write
 * MySQL tables reached through three connection strings from WebConStr: GetConnStr, GetConnStr_cap
 * and GetConnStr_DT. Each action reads its input from the posted form or the query string, opens
 * its own connection, runs one or more commands, closes the connection and returns a plain string.
 * That string is a localized message taken from nameArr.titles at the posted sysLan column, a JSON
 * text built with Newtonsoft.Json, or an exception message. Posted values are bound as parameters
 * through the addValue and addParameters pair, which must be fed the same list. Identifiers placed
 * inside backquotes pass through escapeName. Besides the device, trace, protocol, threshold and
 * setting screens, a set of actions lets the page list, create, alter and drop tables and rows in
 * any database the connection can reach.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Data;
using MySqlConnector;
using Newtonsoft.Json;


namespace InverterEdgeV4Core.Controllers
{
    /// <summary>
    /// 配置
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    public class ConfiguratorController : Controller
    {
        /// <summary>
        /// 更新授权密码
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateLicense() {
            // Replaces the stored license key with the posted one. A missing form field gives an
            // empty string here, because StringValues.ToString returns string.Empty when there are
            // no values.
            string licenseKey = this.HttpContext.Request.Form["licenseKey"].ToString();
            // sysLan is the column index into nameArr.titles, where column 0 holds the Chinese
            // text and column 1 the English text. int.Parse runs before the try block, so a
            // missing or non-numeric value fails the request with no message.
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            StringBuilder sb = new StringBuilder();

            // The table is first emptied and then a single row is inserted, so licensekey holds at
            // most one key after a successful call. loadSystemStatus relies on that when it reads
            // the table with LIMIT 1.
            string conStr = WebConStr.GetConnStr();
            string query = "TRUNCATE TABLE licensekey";
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();

                // The code treats 0 from the TRUNCATE as success. Any other count skips the
                // INSERT, and because nothing is appended the action returns an empty string.
                if (returnValue == 0)
                {
                    // The new key is stored with isvalidate set to '0'. The key text itself is
                    // bound as a parameter rather than placed in the SQL text.
                    query = "INSERT INTO licensekey (keystring, isvalidate) VALUES (@keystring,'0')";
                    conn.Open();
                    MySqlCommand myCommand1 = new MySqlCommand(query, conn);
                    myCommand1.Parameters.AddWithValue("@keystring", licenseKey);
                    returnValue = myCommand1.ExecuteNonQuery();
                    conn.Close();
                    myCommand1.Dispose();

                    // A positive insert count selects titles row 0, "license code has been
                    // entered". Otherwise row 1 is used. An out-of-range sysLan throws here,
                    // inside the try, so the exception message becomes the response.
                    if (returnValue > 0)
                    {
                        sb.Append(nameArr.titles[0, sysLan]);
                    }
                    else 
                    {
                        sb.Append(nameArr.titles[1, sysLan]);
                    }
                }
            }
            catch(Exception e) 
            {
                // Closing here and disposing in finally means the connection is released on both
                // paths, even though the try body already closed it on success.
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            finally
            {
                conn.Dispose();
            }
            return sb.ToString();
        }

        /// <summary>
        /// 生成设备配置文件
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateConfig()
        {
            // errorNo counts failed steps across both phases. The final success text, titles row
            // 6, is appended only when it is still zero, so any failure leaves only the collected
            // error texts in the reply.
            int errorNo = 0;
            int i;
            // sysLan is parsed before any try block, so a bad value aborts the whole request
            // before the database is touched.
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            // The second phase, which rewrites the asset table on the GetConnStr_DT connection,
            // runs only when this field is exactly "1".
            string isDT = this.HttpContext.Request.Form["isDT"].ToString();
            // These 18 field names give the column order of the positional INSERT into
            // inverterconfig. Each form field is the name followed by the 1-based unit number, for
            // example "deviceName1" or "inverter3Name2". Index 17, "dataon", is the column that
            // loadDataonStatus later reads by position.
            string[] paraIndex1 = new string[] { 
                "deviceName","deviceType", "deviceIP", "cuName", "rectifierName", "inverter1Name", "inverter2Name", "inverter3Name", "inverter4Name", "inverter5Name", "inverter6Name",
                "isRegenerating", "trace1AxisName", "trace2AxisName", "trace2Speed", "updateFlag", "traceon", "dataon"  
            };
            // These 12 names feed the CASE arms of the asset UPDATE below, in order: index 0
            // deviceIP, 1 busNumber, 2 deviceName, 3 cuName, 4 rectifierName, 5 is12Pulses, and 6
            // to 11 inverter1Name to inverter6Name.
            string[] paraIndex2 = new string[] { 
                "deviceIP","busNumber", "deviceName", "cuName", "rectifierName", "is12Pulses",
                 "inverter1Name", "inverter2Name", "inverter3Name", "inverter4Name", "inverter5Name", "inverter6Name"
            };
            // cuCount sets the first dimension of every array here. A negative value makes the
            // array allocation throw outside any try. With zero, the later SQL texts have no rows
            // or CASE arms and the database rejects them.
            int cuCount = int.Parse(this.HttpContext.Request.Form["cuCount"].ToString());
            // The widths 18 and 12 must match paraIndex1.Length and paraIndex2.Length, because the
            // fill loops index the arrays with those lengths.
            string[,] allInfo1 = new string[cuCount, 18];
            string[,] allInfo2 = new string[cuCount, 12];
            string[] allIpInfo = new string[cuCount];
            for (i = 0; i < cuCount; i++)
            {
                string k = (i + 1).ToString();
                for (int j = 0; j < paraIndex1.Length; j++) 
                {
                    string name = paraIndex1[j] + k;
                    // The explicit StringValues-to-string cast yields null for a field that is
                    // absent. addValue later turns such nulls into empty strings, but the Contains
                    // calls further down do not accept them.
                    allInfo1[i, j] = (string)this.HttpContext.Request.Form[name];
                }
                for (int j = 0; j < paraIndex2.Length; j++)
                {
                    string name = paraIndex2[j] + k;
                    allInfo2[i, j] = (string)this.HttpContext.Request.Form[name];               
                }
                {
                    string name = "deviceIP" + k;
                    allIpInfo[i] = (string)this.HttpContext.Request.Form[name];                      
                }
            }

            StringBuilder result = new StringBuilder();

            string conStr = WebConStr.GetConnStr();
            string conStr_cap = WebConStr.GetConnStr_cap();
            // The table is emptied before the new rows are written. If the INSERT then fails,
            // inverterconfig stays empty until the next successful post, and loadConfig reports
            // "no Data".
            string query = "TRUNCATE TABLE inverterconfig";
            MySqlConnection conn = new MySqlConnection(conStr);
            MySqlConnection conn_cap = new MySqlConnection(conStr_cap);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                // The code takes 0 from TRUNCATE as success. Any other count skips the INSERT and
                // records titles row 3.
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0)
                {
                    StringBuilder myStr = new StringBuilder();
                    List<object> insertValues = new List<object>();
                    // The INSERT has no column list, so every row must supply exactly the table's
                    // columns in table order: the 18 posted values followed by a literal null for
                    // the last column. For example, cuCount 2 gives "(@p0,...,@p17,null),
                    // (@p18,...,@p35,null)".
                    myStr.Append("INSERT INTO inverterconfig VALUES ");
                    for (i = 0; i < cuCount; i++)
                    {
                        myStr.Append('(');
                        for (int j = 0; j < paraIndex1.Length; j++)
                        {
                            // addValue appends the value to insertValues and returns its
                            // placeholder name, so the placeholders count upward across all rows
                            // in the order the text is built.
                            myStr.Append(addValue(insertValues, allInfo1[i, j]) + ",");
                        }
                        myStr.Append("null)");
                        // The row separator is written only between rows, so the statement does
                        // not end with a stray comma.
                        if (i != cuCount - 1)
                        {
                            myStr.Append(", ");
                        }
                    }
                    query = myStr.ToString();
                    conn.Open();
                    MySqlCommand myCommand1 = new MySqlCommand(query, conn);
                    // addParameters binds @p0 to @pN-1 from the same list that produced the text.
                    // Building the text from one list and binding from another would misalign
                    // every value.
                    addParameters(myCommand1, insertValues);
                    returnValue = myCommand1.ExecuteNonQuery();
                    conn.Close();
                    myCommand1.Dispose();
                    // A count of zero or below from the multi-row INSERT is reported as titles row
                    // 2, "Failed to update device configuration table".
                    if (returnValue <= 0)
                    {
                        errorNo++;
                        result.Append(nameArr.titles[2, sysLan]);
                    }
                }
                else
                {
                    // When the TRUNCATE does not report 0, the INSERT is skipped but the asset and
                    // ip_address updates below still run.
                    errorNo++;
                    result.Append(nameArr.titles[3, sysLan]);
                }

                StringBuilder ipStr = new StringBuilder();
                List<object> ipValues = new List<object>();
                // This is one UPDATE on the GetConnStr_cap connection that sets twelve asset
                // columns, each through a CASE on number with arms WHEN 1 to WHEN cuCount. There
                // is no WHERE clause, so every asset row is evaluated, and a row whose number has
                // no arm gets NULL, because the CASE has no ELSE.
                ipStr.Append("UPDATE asset SET ip_address=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    var ip = allInfo2[i, 0].Contains(":") ? allInfo2[i, 0].Split(":")[0] : allInfo2[i, 0];
                    // Placeholders are numbered across all twelve CASE blocks. With cuCount 2, the
                    // ip_address arms use @p0 and @p1, the bus_number arms @p2 and @p3, and so on
                    // up to @p23.
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, ip)));
                }
                ipStr.Append("END, bus_number=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 1])));
                }
                ipStr.Append("END, device_name=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i+1, addValue(ipValues, allInfo2[i, 2])));
                }
                ipStr.Append("END, cu_name=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 3])));
                }
                ipStr.Append("END, rect_name=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 4])));
                }
                // device_12 is filled from the posted is12Pulses value, which is paraIndex2 index
                // 5.
                ipStr.Append("END, device_12=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 5])));
                }
                // The six axis columns take inverter1Name to inverter6Name, so axis0_name receives
                // paraIndex2 index 6 and axis5_name receives index 11.
                ipStr.Append("END, axis0_name=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 6])));
                }
                ipStr.Append("END, axis1_name=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 7])));
                }
                ipStr.Append("END, axis2_name=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 8])));
                }
                ipStr.Append("END, axis3_name=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 9])));
                }
                ipStr.Append("END, axis4_name=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 10])));
                }
                ipStr.Append("END, axis5_name=CASE number ");
                for (i = 0; i < cuCount; i++)
                {
                    ipStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(ipValues, allInfo2[i, 11])));
                }
                ipStr.Append("END");
                query = ipStr.ToString();
                // The same connection object is reused for the next UPDATE after Close, which
                // MySqlConnection allows.
                conn_cap.Open();
                MySqlCommand myCommand2 = new MySqlCommand(query, conn_cap);
                addParameters(myCommand2, ipValues);
                var returnValue_1 = myCommand2.ExecuteNonQuery();
                conn_cap.Close();
                myCommand2.Dispose();
                // A count of zero or below is reported as titles row 4. The code treats that count
                // as a failure without looking at the reason.
                if (returnValue_1 <= 0)
                {
                    errorNo++;
                    result.Append(nameArr.titles[4, sysLan]);
                }

                StringBuilder allIp = new StringBuilder();
                List<object> allIpValues = new List<object>();
                // The constants 1, cuCount and 0 are formatted straight into quotes. cuCount is an
                // int, so only digits reach the SQL text there. Only the row whose ip_addresscol
                // is '1' is targeted.
                allIp.Append(string.Format("UPDATE ip_address SET ip_control='{0}',cu_number='{1}',isvalid= '{2}'", 1, cuCount, 0));
                for (i = 0; i < cuCount; i++)
                {
                    var ip = allIpInfo[i].Contains(":") ? allIpInfo[i].Split(":")[0] : allIpInfo[i];
                    // These columns use the 0-based index. Three units give ip_cu0, ip_cu1 and
                    // ip_cu2, while the asset CASE arms above are numbered from 1.
                    allIp.Append(string.Format(", ip_cu{0}={1}", i, addValue(allIpValues, ip)));
                }
                allIp.Append(" WHERE ip_addresscol='1'");
                query = allIp.ToString();
                conn_cap.Open();
                MySqlCommand myCommand3 = new MySqlCommand(query, conn_cap);
                addParameters(myCommand3, allIpValues);
                returnValue_1 = myCommand3.ExecuteNonQuery();
                conn_cap.Close();
                myCommand3.Dispose();
                if (returnValue_1 <= 0)
                {
                    errorNo++;
                    result.Append(nameArr.titles[5, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                conn_cap.Close();
                errorNo++;
                string myError = e.Message;
                result.Append(myError);
            }
            finally
            {
                conn.Dispose();
                conn_cap.Dispose();
            }

            // The second phase runs whether or not the first phase succeeded. Its errors are added
            // to the same errorNo and result.
            if (isDT == "1")
            {
                // Each unit contributes 6 inverters × 4 mechanical parts = 24 rows. Row index =
                // i*24 + j*4 + part, where part 0 is motor, 1 coupling, 2 gear and 3 load. For
                // example, unit 2 (i=1), inverter 3 (j=2), gear gives 24 + 8 + 2 = 34.
                string[,] allInfo3 = new string[cuCount * 4 * 6, 10];
                for (i = 0; i < cuCount; i++)
                {
                    for (int j = 0; j < 6; j++)
                    {
                        // The form field names follow the pattern "device{unit}motor{inverter}"
                        // plus a suffix, for example "device1motor2IP" or "device1motor2channel3".
                        // Both numbers are 1-based.
                        string k = "device" + (i + 1).ToString() + "motor" + (j + 1).ToString();
                        string m = k + "IP";
                        string c1 = k + "channel1";
                        string c2 = k + "channel2";
                        string c3 = k + "channel3";
                        string c4 = k + "channel4";
                        string tp = k + "type";
                        string ser = k + "serial";

                        string n = "device" + (i + 1).ToString() + "coupling" + (j + 1).ToString();
                        string mc = n + "IP";
                        string c1c = n + "channel1";
                        string c2c = n + "channel2";
                        string c3c = n + "channel3";
                        string c4c = n + "channel4";

                        string l = "device" + (i + 1).ToString() + "gear" + (j + 1).ToString();
                        string mg = l + "IP";
                        string c1g = l + "channel1";
                        string c2g = l + "channel2";
                        string c3g = l + "channel3";
                        string c4g = l + "channel4";

                        string o = "device" + (i + 1).ToString() + "load" + (j + 1).ToString();
                        string ml = o + "IP";
                        string c1l = o + "channel1";
                        string c2l = o + "channel2";
                        string c3l = o + "channel3";
                        string c4l = o + "channel4";

                        // Column 0 takes the unit's deviceName (paraIndex1 index 0). Column 1
                        // takes allInfo1[i, j+5], which is inverter(j+1)Name, because paraIndex1
                        // index 5 is inverter1Name.
                        allInfo3[i * 4 * 6 + j * 4, 0] = allInfo1[i, 0];
                        allInfo3[i * 4 * 6 + j * 4, 1] = allInfo1[i, j + 5];
                        allInfo3[i * 4 * 6 + j * 4, 2] = (string)this.HttpContext.Request.Form[m];
                        allInfo3[i * 4 * 6 + j * 4, 3] = (string)this.HttpContext.Request.Form[c1];
                        allInfo3[i * 4 * 6 + j * 4, 4] = (string)this.HttpContext.Request.Form[c2];
                        allInfo3[i * 4 * 6 + j * 4, 5] = (string)this.HttpContext.Request.Form[c3];
                        allInfo3[i * 4 * 6 + j * 4, 6] = (string)this.HttpContext.Request.Form[c4];
                        // Only the motor row carries a type and a serial from the form. The
                        // coupling, gear and load rows store empty strings in those two columns.
                        allInfo3[i * 4 * 6 + j * 4, 7] = (string)this.HttpContext.Request.Form[tp];
                        allInfo3[i * 4 * 6 + j * 4, 8] = (string)this.HttpContext.Request.Form[ser];
                        // Column 9 tags the row kind with one letter: M for the motor row, C
                        // coupling, G gear, L load.
                        allInfo3[i * 4 * 6 + j * 4, 9] = "M";

                        allInfo3[i * 4 * 6 + j * 4 + 1, 0] = allInfo1[i, 0];
                        allInfo3[i * 4 * 6 + j * 4 + 1, 1] = allInfo1[i, j + 5];
                        allInfo3[i * 4 * 6 + j * 4 + 1, 2] = (string)this.HttpContext.Request.Form[mc];
                        allInfo3[i * 4 * 6 + j * 4 + 1, 3] = (string)this.HttpContext.Request.Form[c1c];
                        allInfo3[i * 4 * 6 + j * 4 + 1, 4] = (string)this.HttpContext.Request.Form[c2c];
                        allInfo3[i * 4 * 6 + j * 4 + 1, 5] = (string)this.HttpContext.Request.Form[c3c];
                        allInfo3[i * 4 * 6 + j * 4 + 1, 6] = (string)this.HttpContext.Request.Form[c4c];
                        allInfo3[i * 4 * 6 + j * 4 + 1, 7] = "";
                        allInfo3[i * 4 * 6 + j * 4 + 1, 8] = "";
                        allInfo3[i * 4 * 6 + j * 4 + 1, 9] = "C";

                        allInfo3[i * 4 * 6 + j * 4 + 2, 0] = allInfo1[i, 0];
                        allInfo3[i * 4 * 6 + j * 4 + 2, 1] = allInfo1[i, j + 5];
                        allInfo3[i * 4 * 6 + j * 4 + 2, 2] = (string)this.HttpContext.Request.Form[mg];
                        allInfo3[i * 4 * 6 + j * 4 + 2, 3] = (string)this.HttpContext.Request.Form[c1g];
                        allInfo3[i * 4 * 6 + j * 4 + 2, 4] = (string)this.HttpContext.Request.Form[c2g];
                        allInfo3[i * 4 * 6 + j * 4 + 2, 5] = (string)this.HttpContext.Request.Form[c3g];
                        allInfo3[i * 4 * 6 + j * 4 + 2, 6] = (string)this.HttpContext.Request.Form[c4g];
                        allInfo3[i * 4 * 6 + j * 4 + 2, 7] = "";
                        allInfo3[i * 4 * 6 + j * 4 + 2, 8] = "";
                        allInfo3[i * 4 * 6 + j * 4 + 2, 9] = "G";

                        allInfo3[i * 4 * 6 + j * 4 + 3, 0] = allInfo1[i, 0];
                        allInfo3[i * 4 * 6 + j * 4 + 3, 1] = allInfo1[i, j + 5];
                        allInfo3[i * 4 * 6 + j * 4 + 3, 2] = (string)this.HttpContext.Request.Form[ml];
                        allInfo3[i * 4 * 6 + j * 4 + 3, 3] = (string)this.HttpContext.Request.Form[c1l];
                        allInfo3[i * 4 * 6 + j * 4 + 3, 4] = (string)this.HttpContext.Request.Form[c2l];
                        allInfo3[i * 4 * 6 + j * 4 + 3, 5] = (string)this.HttpContext.Request.Form[c3l];
                        allInfo3[i * 4 * 6 + j * 4 + 3, 6] = (string)this.HttpContext.Request.Form[c4l];
                        allInfo3[i * 4 * 6 + j * 4 + 3, 7] = "";
                        allInfo3[i * 4 * 6 + j * 4 + 3, 8] = "";
                        allInfo3[i * 4 * 6 + j * 4 + 3, 9] = "L";
                    }
                }

                // validNumber counts the rows whose IP (column 2) is not blank after trimming.
                // Only those rows are inserted. This loop is outside any try, so an IP field
                // absent from the form leaves null, Trim throws, and the request fails without a
                // message.
                int validNumber = 0;
                for (i = 0; i < cuCount * 24; i++)
                {
                    if(allInfo3[i, 2].Trim() != "")
                        validNumber++;
                }

                // The table named asset is reached here through the GetConnStr_DT connection
                // string. It is emptied first and refilled only with rows that have an IP.
                string conStr_DT = WebConStr.GetConnStr_DT();
                string query_DT = "TRUNCATE TABLE asset";
                MySqlConnection conn_DT = new MySqlConnection(conStr_DT);
                try
                {
                    conn_DT.Open();
                    MySqlCommand myCommand = new MySqlCommand(query_DT, conn_DT);
                    int returnValue = myCommand.ExecuteNonQuery();
                    conn_DT.Close();
                    myCommand.Dispose();
                    if (returnValue == 0)
                    {
                        // When no row has an IP, the table is left empty and no error is counted,
                        // so the overall reply can still be the success text.
                        if (validNumber > 0)
                        {
                            StringBuilder myStr = new StringBuilder();
                            List<object> assetValues = new List<object>();
                            // The explicit column list has ten columns, matching allInfo3's ten
                            // columns in the same order.
                            myStr.Append("INSERT INTO asset (产线名称, 设备名称, 模块IP, 通道1名称, 通道2名称, 通道3名称, 通道4名称, 电机型号, 电机序列号, 机械类型) VALUES ");
                            // kk counts the rows written so far, so ", " is placed only between
                            // rows. For example, with validNumber 3 separators follow the first
                            // and second rows only.
                            int kk = 1;
                            for (i = 0; i < cuCount * 24; i++)
                            {
                                if (allInfo3[i, 2].Trim() != "")
                                {
                                    myStr.Append('(');
                                    for (int j = 0; j < 10; j++)
                                    {
                                        // The fields of each row are joined by commas, with none
                                        // after the tenth, through the j != 9 check below.
                                        myStr.Append(addValue(assetValues, allInfo3[i, j]));
                                        if (j != 9)
                                        {
                                            myStr.Append(',');
                                        }
                                    }
                                    myStr.Append(")");
                                    if (kk < validNumber)
                                    {
                                        myStr.Append(", ");
                                        kk++;
                                    }
                                }
                            }
                            query_DT = myStr.ToString();
                            conn_DT.Open();
                            MySqlCommand myCommand1 = new MySqlCommand(query_DT, conn_DT);
                            addParameters(myCommand1, assetValues);
                            returnValue = myCommand1.ExecuteNonQuery();
                            conn_DT.Close();
                            myCommand1.Dispose();
                            // A count of zero or below maps to titles row 26. A TRUNCATE that does
                            // not report 0 maps to titles row 27.
                            if (returnValue <= 0)
                            {
                                errorNo++;
                                result.Append(nameArr.titles[26, sysLan]);
                            }
                        }
                    }
                    else
                    {
                        errorNo++;
                        result.Append(nameArr.titles[27, sysLan]);
                    }
                }
                catch (Exception e_DT)
                {
                    conn_DT.Close();
                    errorNo++;
                    string myError = e_DT.Message;
                    result.Append(myError);
                }
            }

            // The success text is appended only when no step failed, so a clean run answers with
            // titles row 6 alone.
            if (errorNo == 0)
            {
                result.Append(nameArr.titles[6, sysLan]);
            }

            return result.ToString();
        }


        /// <summary>
        /// 启动采集
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateTraceConfig()
        {
            // Writes the five trace settings for each unit into inverterconfig. Field names are
            // the setting name plus the 1-based unit number, for example "trace2Speed3".
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            // The five names map in order to the SET columns traceon, Trace1AxisName,
            // Trace2AxisName, Trace2Speed and UpdateFlag below, and allInfo's width of 5 must
            // match.
            string[] paraIndex = new string[] { 
                "traceon","trace1AxisOptions", "trace2AxisOptions", "trace2Speed", "updateFlag"
            };
            StringBuilder sb = new StringBuilder();
            // cuCount is parsed outside the try, so a bad value fails the request. Zero produces
            // an UPDATE with empty CASE blocks, which the database rejects; the catch turns that
            // into the message.
            int cuCount = int.Parse(this.HttpContext.Request.Form["cuCount"].ToString());
            string[,] allInfo = new string[cuCount, 5];
            for (int i=0; i<cuCount; i++)
            {
                for (int j = 0; j < paraIndex.Length; j++)
                {
                    string name = paraIndex[j] + (i + 1).ToString();
                    allInfo[i, j] = (string)this.HttpContext.Request.Form[name];
                }
            }
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                StringBuilder updateValuesStr = new StringBuilder();
                List<object> traceValues = new List<object>();
                // Each column is set through a CASE on ID with arms WHEN 1 to WHEN cuCount. There
                // is no WHERE and no ELSE, so rows with an ID above cuCount get NULL in these five
                // columns.
                updateValuesStr.Append("UPDATE inverterconfig SET traceon=CASE ID ");
                for (int i = 0; i < cuCount; i++)
                {
                    // Placeholders run through all five blocks in order. With cuCount 2, traceon
                    // uses @p0 and @p1, Trace1AxisName uses @p2 and @p3, and UpdateFlag ends at
                    // @p9.
                    updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i+1, addValue(traceValues, allInfo[i,0])));
                }
                updateValuesStr.Append("END, Trace1AxisName=CASE ID ");
                for (int i = 0; i < cuCount; i++)
                {
                    updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(traceValues, allInfo[i, 1])));
                }
                updateValuesStr.Append("END, Trace2AxisName=CASE ID ");
                for (int i = 0; i < cuCount; i++)
                {
                    updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(traceValues, allInfo[i, 2])));
                }
                updateValuesStr.Append("END, Trace2Speed=CASE ID ");
                for (int i = 0; i < cuCount; i++)
                {
                    updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(traceValues, allInfo[i, 3])));
                }
                updateValuesStr.Append("END, UpdateFlag=CASE ID ");
                for (int i = 0; i < cuCount; i++)
                {
                    updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(traceValues, allInfo[i, 4])));
                }
                updateValuesStr.Append("END");
                string query = updateValuesStr.ToString();
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                addParameters(myCommand, traceValues);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // A positive count selects titles row 7, Trace configuration successful. Zero
                // selects row 8.
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[7,sysLan]);
                }
                else{
                    sb.Append(nameArr.titles[8, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加载配置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadConfig()
        {
            // Returns inverterconfig joined row by row with bus_number and device_12 from asset,
            // as a JSON array of objects. A literal "no Data" or "no Data_cap" marks an empty
            // table, and the client must test for these strings before parsing.
            StringBuilder sb = new StringBuilder();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            // Ordering by ID is what lines each unit's row up with the asset rows, which are
            // ordered by number.
            string query0 = "SELECT * FROM inverterconfig ORDER BY ID";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue0 = new MySqlDataAdapter(query0, conn);
                DataSet returnResult0 = new DataSet();
                returnValue0.Fill(returnResult0);
                conn.Close();

                int columnNumber = returnResult0.Tables[0].Columns.Count;
                int rowNumber = returnResult0.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    string conStr_cap = WebConStr.GetConnStr_cap();
                    MySqlConnection conn_cap = new MySqlConnection(conStr_cap);
                    // The second query uses the GetConnStr_cap connection and takes only the two
                    // columns that inverterconfig itself does not carry.
                    string query1 = "SELECT bus_number, device_12 FROM asset ORDER BY number";
                    conn_cap.Open();
                    MySqlDataAdapter returnValue1 = new MySqlDataAdapter(query1, conn_cap);
                    DataSet returnResult1 = new DataSet();
                    returnValue1.Fill(returnResult1);
                    conn_cap.Close();

                    int columnNumber_cap = returnResult1.Tables[0].Columns.Count;
                    int rowNumber_cap = returnResult1.Tables[0].Rows.Count;
                    if (rowNumber_cap <= 0)
                    {
                        sb.Append("no Data_cap");
                    }
                    else
                    {
                        // Rows are paired by position: inverterconfig row i is merged with asset
                        // row i. If asset has fewer rows, or shares a column name with
                        // inverterconfig, Join2TableToJson throws and the message is returned
                        // instead.
                        sb.Append(Join2TableToJson(returnResult0.Tables[0], returnResult1.Tables[0]));
                    }
                }
            }
            catch(Exception e) {
                conn.Close();
                sb.Append(e.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加载系统状态
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadSystemStatus()
        {
            // Builds a JSON object with four string fields. Each one holds a status code or, if
            // its query failed, the exception message.
            string licenseStatus;
            string licenseDays;
            string configStatus;
            string dataStatus;
            string jsonString;

            //get license status
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            // LIMIT 1 without ORDER BY returns an unspecified row. updateLicense leaves at most
            // one row in this table.
            string query = "SELECT * FROM licensekey LIMIT 1";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    licenseStatus = "0";
                    licenseDays = "0";
                }
                else
                {
                    // Columns are read by position: index 2 equal to "1" marks the license as
                    // active, and index 3 then supplies the day count. Reordering the table's
                    // columns changes what these read.
                    if (returnResult.Tables[0].Rows[0][2].ToString() == "1")
                    {
                        licenseStatus = "1";
                        licenseDays = returnResult.Tables[0].Rows[0][3].ToString();
                    }
                    else
                    {
                        licenseStatus = "0";
                        licenseDays = "0";
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                // On failure, licenseStatus carries the exception text instead of "0" or "1", and
                // the client receives it in the same field.
                licenseStatus = e.Message;
                licenseDays = "0";
            }

            //get config status
            query = "SELECT * FROM inverterconfig";
            try
            {
                // The connection closed above is reopened for the second query. Any row at all in
                // inverterconfig yields configStatus "1".
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    configStatus = "0";
                }
                else
                {
                    configStatus = "1";
                }
            }
            catch (Exception e)
            {
                conn.Close();
                configStatus = e.Message;
            }

            //get data status
            dataStatus = CheckAppRunning();

            //generate json
            SortedDictionary<string, string> dictionary = new SortedDictionary<string, string>();
            // SortedDictionary serializes its keys alphabetically: configStatus, dataStatus,
            // licenseDays, licenseStatus.
            dictionary.Add("licenseStatus", licenseStatus);
            dictionary.Add("licenseDays", licenseDays);
            dictionary.Add("configStatus", configStatus);
            dictionary.Add("dataStatus", dataStatus);
            jsonString = JsonConvert.SerializeObject(dictionary);
            return jsonString;
        }


        /// <summary>
        /// 网页加载系统状态(lite)
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadSystemStatus1()
        {
            // Extends the status object with license mode and type, version fields, and the
            // analysis and CMS liveness checks. It takes at least ten seconds when the CMS query
            // succeeds, because of CheckCMSRunning's waits.
            string licenseStatus;
            string licenseMode;
            string licenseType;
            string licenseDays;
            string configStatus;
            string dataStatus;
            string analyzStatus;
            string cmsdataStatus;
            string versionNo;
            string versionType;
            string jsonString;

            //get license status
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            // systemstate is read by column position. Index 1 equal to "1" marks the license as
            // active, and indexes 2, 3, 5, 11 and 12 then give the mode, type, days, version
            // number and version type.
            string query = "SELECT * FROM systemstate LIMIT 1";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    licenseStatus = "0";
                    // The same default set (status "0", mode "无", empty strings, days "0") is used
                    // for an empty table, an inactive license and a failed query. The cases differ
                    // only in licenseStatus carrying the exception text on failure.
                    licenseMode = "无";
                    licenseType = "";
                    licenseDays = "0";
                    versionNo = "";
                    versionType = "";
                }
                else
                {
                    if (returnResult.Tables[0].Rows[0][1].ToString() == "1")
                    {
                        licenseStatus = "1";
                        licenseMode = returnResult.Tables[0].Rows[0][2].ToString();
                        licenseType = returnResult.Tables[0].Rows[0][3].ToString();
                        licenseDays = returnResult.Tables[0].Rows[0][5].ToString();
                        versionNo = returnResult.Tables[0].Rows[0][11].ToString();
                        versionType = returnResult.Tables[0].Rows[0][12].ToString();
                    }
                    else
                    {
                        licenseStatus = "0";
                        licenseMode = "无";
                        licenseType = "";
                        licenseDays = "0";
                        versionNo = "";
                        versionType = "";
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                licenseStatus = e.Message;
                licenseMode = "无";
                licenseType = "";
                licenseDays = "0";
                versionNo = "";
                versionType = "";
            }

            //get config status
            query = "SELECT * FROM inverterconfig";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    configStatus = "0";
                }
                else
                {
                    configStatus = "1";
                }
            }
            catch (Exception e)
            {
                conn.Close();
                configStatus = e.Message;
            }

            //get data status
            dataStatus = CheckAppRunning();

            //get analyz status
            analyzStatus = CheckAnalyzRunning();
            //get cmsdata status
            cmsdataStatus = CheckCMSRunning();

            //generate json
            SortedDictionary<string, string> dictionary = new SortedDictionary<string, string>();
            // With SortedDictionary the ten keys come out in alphabetical order in the JSON, not
            // in the order they are added.
            dictionary.Add("licenseStatus", licenseStatus);
            dictionary.Add("licenseMode", licenseMode);
            dictionary.Add("licenseType", licenseType);
            dictionary.Add("licenseDays", licenseDays);
            dictionary.Add("configStatus", configStatus);
            dictionary.Add("dataStatus", dataStatus);
            dictionary.Add("analyzStatus", analyzStatus);
            dictionary.Add("cmsdataStatus", cmsdataStatus);
            dictionary.Add("versionNo", versionNo);
            dictionary.Add("versionType", versionType);
            jsonString = JsonConvert.SerializeObject(dictionary);
            return jsonString;
        }


        /// <summary>
        /// 网页数据采集和回放状态
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadDataonStatus()
        {
            // Returns the dataon value of the first inverterconfig row, "false" when the table is
            // empty, or the exception text.
            string dataonStatus = "false";
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "SELECT * FROM inverterconfig";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    dataonStatus = "false";
                }
                else
                {
                    // Column index 17 is the 18th value written by updateConfig, the posted
                    // "dataon" field. Whatever string was stored is returned as-is.
                    dataonStatus = returnResult.Tables[0].Rows[0][17].ToString();
                }
            }
            catch (Exception e)
            {
                conn.Close();
                dataonStatus = e.Message;
            }
            return dataonStatus;
        }

        /// <summary>
        /// 启动数据采集和回放
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateDataon()
        {
            StringBuilder sb = new StringBuilder();
            int returnValue;
            // sysLan and the title lookup both run outside the try, so a bad language index fails
            // the request before the update.
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());

            string dataon = this.HttpContext.Request.Form["dataon"].ToString();
            // Any value other than exactly "true" selects the stop wording. Combined below,
            // English gives for example "Start data collection : command sent successfully!".
            string title1 = dataon == "true" ? nameArr.titles[9, sysLan] : nameArr.titles[10, sysLan];

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            // Only the row with ID 1 carries the dataon switch. The value is stored as the posted
            // string, for example "true".
            string query = "UPDATE inverterconfig SET dataon=@dataon WHERE ID=1";
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@dataon", dataon);
                returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue <= 0)
                {
                    sb.Append(title1 + nameArr.titles[11, sysLan]);
                }
                else
                {
                    sb.Append(title1 + nameArr.titles[12, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加Protocol选项
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadProtocolData()
        {
            // Returns every protocolpost row as a JSON array of string-valued objects via ToJson,
            // or "no Data" when the table is empty. The query is fixed and does not depend on any
            // request value.
            string protocolName = this.HttpContext.Request.Query["protocolName"].ToString();
            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string tableName = "protocolpost";
            string query = "SELECT * FROM " + tableName + " ORDER BY ID";
                try
                {
                    conn.Open();
                    MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                    DataSet returnResult = new DataSet();
                    returnValue.Fill(returnResult);
                    conn.Close();

                    int columnNumber = returnResult.Tables[0].Columns.Count;
                    int rowNumber = returnResult.Tables[0].Rows.Count;
                    if (rowNumber <= 0)
                    {
                        sb.Append("no Data");
                    }
                    else
                    {
                        sb.Append(ToJson(returnResult.Tables[0]));
                    }
                }
                catch (Exception e)
                {
                    conn.Close();
                    sb.Append(e.Message);
                }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加载Protocol配置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadProtocolOptions()
        {
            // Returns every protocoloptions row as JSON in ID order, or "no Data" when empty. As
            // in loadProtocolData, the query text is fixed.
            string protocolName = this.HttpContext.Request.Query["protocolName"].ToString();
            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string tableName = "protocoloptions";
            string query = "SELECT * FROM " + tableName + " ORDER BY ID";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    sb.Append(ToJson(returnResult.Tables[0]));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 网页更改Protocol设置
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateProtocolData()
        {
            // isOK stays true only if every step below succeeds. UpdateFlag is set on
            // inverterconfig only in that case.
            bool isOK = true;
            StringBuilder sb = new StringBuilder();
            int i,j,recordTotal, returnValue;
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            // paraTotal gives how many "input-paraN" fields (1-based) are read. Values above 10
            // overflow paraArr outside any try; zero or below reads none and leaves all ten slots
            // empty.
            int paraTotal = int.Parse(this.HttpContext.Request.Form["paraTotal"].ToString());
            string protocol = this.HttpContext.Request.Form["select-protocol"].ToString();
            string isActiveProtocol = this.HttpContext.Request.Form["isActiveProtocol0"].ToString();
            string cycle1 = this.HttpContext.Request.Form["input-cycle"].ToString();
            string cycle2 = this.HttpContext.Request.Form["select-cycleUnit"].ToString();
            string[] paraArr = new string[10];
            // The cycle is the number and the unit joined with no separator, so "10" and "ms"
            // become "10ms".
            string cycle = cycle1 + cycle2;
            for (j =0; j< paraTotal; j++)
            {
                string id = "input-para" + (j + 1).ToString();
                paraArr[j] = this.HttpContext.Request.Form[id].ToString();
            }
            // Unfilled slots are set to empty strings so that all ten @parameterN placeholders are
            // always bound.
            for (j=paraTotal; j<10; j++)
            {
                paraArr[j] = "";
            }

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query;

            // Activating a protocol first clears isactive on every row, so after the update below
            // only the posted protocol is marked active. A count of zero, for example on an empty
            // table, is recorded as titles row 13.
            if (isActiveProtocol == "1") 
            {
                query = "UPDATE protocoloptions SET isactive='0'";
                try{
                    conn.Open();
                    MySqlCommand myCommand = new MySqlCommand(query, conn);
                    returnValue = myCommand.ExecuteNonQuery();
                    conn.Close();
                    myCommand.Dispose();
                    if (returnValue <= 0){
                        sb.Append(nameArr.titles[13, sysLan]);
                        isOK = false;
                    }
                }
                catch (Exception e){
                    conn.Close();
                    string result = e.Message;
                    sb.Append(result);
                    isOK = false;
                }
            }
            // Only the row or rows whose protocol equals the posted select-protocol value are
            // changed. All ten parameter columns are overwritten, including those past paraTotal.
            query = "UPDATE protocoloptions SET isactive= @isactive, cycle=@cycle, parameter1= @parameter1"
                + ", parameter2= @parameter2, parameter3= @parameter3, parameter4= @parameter4, parameter5= @parameter5"
                + ", parameter6= @parameter6, parameter7= @parameter7, parameter8= @parameter8, parameter9= @parameter9"
                + ", parameter10= @parameter10 WHERE protocol = @protocol";
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@isactive", isActiveProtocol);
                myCommand.Parameters.AddWithValue("@cycle", cycle);
                for (j = 0; j < 10; j++)
                {
                    myCommand.Parameters.AddWithValue("@parameter" + (j + 1).ToString(), paraArr[j]);
                }
                myCommand.Parameters.AddWithValue("@protocol", protocol);
                returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // Titles row 14 ends with "<br>" in its English text, so the next message shows on
                // a new line when the reply is put into HTML.
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[14, sysLan]);
                }
                else
                {
                    sb.Append(nameArr.titles[13, sysLan]);
                    isOK = false;
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
                isOK = false;
            }

            //update post

            string[] colArr = new string[2] {"variableName", "variableCheck"};
            // The post fields use 0-based suffixes ("variableName0", "variableCheck0"), while the
            // CASE arms below use ID i+1, so field suffix 0 updates ID 1.
            recordTotal = int.Parse(this.HttpContext.Request.Form["recordTotal"].ToString());
            string[,] allInfo = new string[recordTotal, 2];
            for (i= 0; i < recordTotal; i++)
            {
                for (j = 0; j < 2; j++)
                {
                    string name = colArr[j] + i.ToString();
                    allInfo[i, j] = (string)this.HttpContext.Request.Form[name];
                }
            }

            try
            {
                StringBuilder updateValuesStr = new StringBuilder();
                List<object> postValues = new List<object>();
                // The UPDATE has no WHERE and no ELSE, so protocolpost rows with an ID above
                // recordTotal get NULL in variablename and isactive.
                updateValuesStr.Append("UPDATE protocolpost SET variablename=CASE ID ");
                for (i = 0; i < recordTotal; i++)
                {
                    updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i+1, addValue(postValues, allInfo[i, 0])));
                }
                updateValuesStr.Append("END, isactive=CASE ID ");
                for (i = 0; i < recordTotal; i++)
                {
                    updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(postValues, allInfo[i, 1])));
                }
                updateValuesStr.Append("END");
                string query1 = updateValuesStr.ToString();
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query1, conn);
                addParameters(myCommand, postValues);
                returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[15, sysLan]);
                }
                else
                {
                    sb.Append(nameArr.titles[16, sysLan]);
                    isOK = false;
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result1 = e.Message;
                sb.Append(result1);
                isOK = false;
            }

            if (isOK)
            {
                // UpdateFlag is set to '1' on row ID 1, the same flag updateUserDefinedConfig
                // sets. A failure here appends titles row 13 after any earlier success texts.
                query = "UPDATE inverterconfig SET UpdateFlag='1' WHERE ID='1'";
                try
                {
                    conn.Open();
                    MySqlCommand myCommand = new MySqlCommand(query, conn);
                    returnValue = myCommand.ExecuteNonQuery();
                    conn.Close();
                    myCommand.Dispose();
                    if (returnValue <= 0)
                    {
                        sb.Append(nameArr.titles[13, sysLan]);
                    }
                }
                catch (Exception e)
                {
                    conn.Close();
                    string result = e.Message;
                    sb.Append(result);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 检查app是否运行
        /// </summary>
        /// <returns></returns>
        private string CheckAppRunning()
        {
            // Reports "1" when the newest Id in the current month's realdata table changes during
            // about one second, and "0" when it stays the same. It returns the exception text if a
            // query fails, for example when that month's table does not exist.
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "";
            string yearMonth = currentYearMonth();
            // The table name is "realdata" followed by the year and zero-padded month from
            // currentYearMonth, separated by an underscore.
            query = "SELECT Id FROM realdata" + yearMonth + " ORDER BY Id DESC LIMIT 1";
            string value1 = "";
            string value2 = "";
            string value3 = "";
            string result;
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    // An empty table stores the marker "no Data", so three empty reads compare
                    // equal and give "0".
                    value1 = "no Data";
                }
                else
                {
                    value1 = returnResult.Tables[0].Rows[0][0].ToString();
                }

                // The three reads are 500 ms apart. For example, the values 100, 100 and 103 give
                // "1", while 100, 100 and 100 give "0".
                delay_ms(500);

                conn.Open();
                MySqlDataAdapter returnValue1 = new MySqlDataAdapter(query, conn);
                DataSet returnResult1 = new DataSet();
                returnValue1.Fill(returnResult1);
                conn.Close();

                int rowNumber1 = returnResult1.Tables[0].Rows.Count;
                if (rowNumber1 <= 0)
                {
                    value2 = "no Data";
                }
                else
                {
                    value2 = returnResult1.Tables[0].Rows[0][0].ToString();
                }

                delay_ms(500);

                conn.Open();
                MySqlDataAdapter returnValue2 = new MySqlDataAdapter(query, conn);
                DataSet returnResult2 = new DataSet();
                returnValue2.Fill(returnResult2);
                conn.Close();

                int rowNumber2 = returnResult2.Tables[0].Rows.Count;
                if (rowNumber2 <= 0)
                {
                    value3 = "no Data";
                }
                else
                {
                    value3 = returnResult2.Tables[0].Rows[0][0].ToString();
                }

                // All three samples must match for "0". A single change among them reports "1".
                if (value1 == value2 && value2 == value3)
                {
                    result = "0";
                }
                else
                {
                    result = "1";
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string str = e.Message;
                result = str;
            }
            return result;
        }

        /// <summary>
        /// 检查app是否运行
        /// </summary>
        /// <returns></returns>
        private string CheckAnalyzRunning()
        {
            // Reports whether the analysis output is current, first by the date of the newest
            // datelist row and then, if that is stale, by whether datelist's newest Id changes
            // over about ten seconds.
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "";
            string yearMonth = currentYearMonth();
            // Only the date column of the highest-Id row is read. Its text is parsed as a date
            // below.
            query = "SELECT 日期 FROM datelist ORDER BY Id DESC LIMIT 1";
            string result;
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    result = "0";
                }
                else
                {
                    string strDate = returnResult.Tables[0].Rows[0][0].ToString();
                    // Slashes become dashes before DateTime.Parse, so a stored "2-digit/2-digit"
                    // style date is parsed in dash form. A text that still fails to parse throws,
                    // and the catch returns the message.
                    string formatedDate = strDate.Replace('/', '-');
                    DateTime usefulDateTime = DateTime.Parse(formatedDate);
                    DateTime currentDateTime = DateTime.Now.Date;
                    // Dates strictly before yesterday give "0". A date of yesterday or later gives
                    // "1". For example, today minus two days is stale, while today minus one day
                    // is not.
                    if (currentDateTime.AddDays(-1) > usefulDateTime) {
                        result = "0";
                    }
                    else {
                        result = "1";
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string str = e.Message;
                result = str;
            }

            // The fallback runs only when the result is exactly "0". An exception message from the
            // first query skips it and is returned as-is.
            if (result == "0") {
                //上一条datelist未更新成功，检查更新后的状态
                query = "SELECT Id FROM datelist ORDER BY Id DESC LIMIT 1";
                string value1 = "";
                string value2 = "";
                string value3 = "";
                try
                {
                    conn.Open();
                    MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                    DataSet returnResult = new DataSet();
                    returnValue.Fill(returnResult);
                    conn.Close();

                    int rowNumber = returnResult.Tables[0].Rows.Count;
                    if (rowNumber <= 0)
                    {
                        value1 = "no Data";
                    }
                    else
                    {
                        value1 = returnResult.Tables[0].Rows[0][0].ToString();
                    }

                    // The samples are 5000 ms apart, so this branch blocks for at least ten
                    // seconds. Any change of the newest Id among the three reads turns the result
                    // to "1".
                    delay_ms(5000);

                    conn.Open();
                    MySqlDataAdapter returnValue1 = new MySqlDataAdapter(query, conn);
                    DataSet returnResult1 = new DataSet();
                    returnValue1.Fill(returnResult1);
                    conn.Close();

                    int rowNumber1 = returnResult1.Tables[0].Rows.Count;
                    if (rowNumber1 <= 0)
                    {
                        value2 = "no Data";
                    }
                    else
                    {
                        value2 = returnResult1.Tables[0].Rows[0][0].ToString();
                    }

                    delay_ms(5000);

                    conn.Open();
                    MySqlDataAdapter returnValue2 = new MySqlDataAdapter(query, conn);
                    DataSet returnResult2 = new DataSet();
                    returnValue2.Fill(returnResult2);
                    conn.Close();

                    int rowNumber2 = returnResult2.Tables[0].Rows.Count;
                    if (rowNumber2 <= 0)
                    {
                        value3 = "no Data";
                    }
                    else
                    {
                        value3 = returnResult2.Tables[0].Rows[0][0].ToString();
                    }

                    if (value1 == value2 && value2 == value3)
                    {
                        result = "0";
                    }
                    else
                    {
                        result = "1";
                    }
                }
                catch (Exception e)
                {
                    conn.Close();
                    string str = e.Message;
                    result = str;
                }
            }
            return result;
        }

        /// <summary>
        /// 检查app是否运行
        /// </summary>
        /// <returns></returns>
        private string CheckCMSRunning()
        {
            // This check matches CheckAppRunning but reads the realdata table of the current month
            // through the GetConnStr_DT connection, with 5000 ms between samples. It blocks for at
            // least ten seconds whenever the first query succeeds.
            string conStr = WebConStr.GetConnStr_DT();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "";
            string yearMonth = currentYearMonth();
            query = "SELECT Id FROM realdata" + yearMonth + " ORDER BY Id DESC LIMIT 1";
            string value1 = "";
            string value2 = "";
            string value3 = "";
            string result;
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    value1 = "no Data";
                }
                else
                {
                    value1 = returnResult.Tables[0].Rows[0][0].ToString();
                }

                delay_ms(5000);

                conn.Open();
                MySqlDataAdapter returnValue1 = new MySqlDataAdapter(query, conn);
                DataSet returnResult1 = new DataSet();
                returnValue1.Fill(returnResult1);
                conn.Close();

                int rowNumber1 = returnResult1.Tables[0].Rows.Count;
                if (rowNumber1 <= 0)
                {
                    value2 = "no Data";
                }
                else
                {
                    value2 = returnResult1.Tables[0].Rows[0][0].ToString();
                }

                delay_ms(5000);

                conn.Open();
                MySqlDataAdapter returnValue2 = new MySqlDataAdapter(query, conn);
                DataSet returnResult2 = new DataSet();
                returnValue2.Fill(returnResult2);
                conn.Close();

                int rowNumber2 = returnResult2.Tables[0].Rows.Count;
                if (rowNumber2 <= 0)
                {
                    value3 = "no Data";
                }
                else
                {
                    value3 = returnResult2.Tables[0].Rows[0][0].ToString();
                }

                // Three equal samples, including three "no Data" markers, report "0". Any
                // difference reports "1".
                if (value1 == value2 && value2 == value3)
                {
                    result = "0";
                }
                else
                {
                    result = "1";
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string str = e.Message;
                result = str;
            }
            return result;
        }

        /// <summary>
        /// 数据中台加载配置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadDTconfig()
        {
            // Returns the asset rows of the GetConnStr_DT database as JSON, with their first two
            // columns replaced by the numbers of the matching inverterconfig unit and inverter
            // slot.
            StringBuilder sb = new StringBuilder();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            // Column 0 is the device name, and columns 1 to 6 are the six inverter names of that
            // unit. The loop below depends on this exact order.
            string query = "SELECT 设备名称,逆变器1名称,逆变器2名称,逆变器3名称,逆变器4名称,逆变器5名称,逆变器6名称 FROM inverterconfig ORDER BY ID";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue0 = new MySqlDataAdapter(query, conn);
                DataSet returnResult0 = new DataSet();
                returnValue0.Fill(returnResult0);
                conn.Close();

                int columnNumber = returnResult0.Tables[0].Columns.Count;
                int rowNumber = returnResult0.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    string conStr_DT = WebConStr.GetConnStr_DT();
                    MySqlConnection conn_DT = new MySqlConnection(conStr_DT);
                    // These ten columns are the ones updateConfig's second phase writes. Column 0
                    // holds the device name and column 1 the inverter name.
                    string query1 = "SELECT 产线名称,设备名称,模块IP,通道1名称,通道2名称,通道3名称,通道4名称,电机型号,电机序列号,机械类型 FROM asset ORDER BY Id";
                    conn_DT.Open();
                    MySqlDataAdapter returnValue1 = new MySqlDataAdapter(query1, conn_DT);
                    DataSet returnResult1 = new DataSet();
                    returnValue1.Fill(returnResult1);
                    conn_DT.Close();

                    int columnNumber_DT = returnResult1.Tables[0].Columns.Count;
                    int rowNumber_DT = returnResult1.Tables[0].Rows.Count;
                    if (rowNumber_DT <= 0)
                    {
                        sb.Append("no Data");
                    }
                    else
                    {
                        for (int i = 0; i < rowNumber_DT; i++)
                        {
                            int colToPut = 0;
                            int isOK = 0;
                            int rowNo, colNo;
                            for (rowNo = 0; rowNo < rowNumber; rowNo++)
                            {
                                // colToPut becomes the 1-based inverterconfig row of the last
                                // device-name match examined. isOK becomes the 1-based inverter
                                // column (1 to 6) whose name equals the asset row's column 1.
                                if (returnResult1.Tables[0].Rows[i][0].ToString() == returnResult0.Tables[0].Rows[rowNo][0].ToString())
                                {
                                    colToPut = rowNo + 1;
                                    for (colNo = 1; colNo <= 6; colNo++)
                                    {
                                        if (returnResult1.Tables[0].Rows[i][1].ToString() == returnResult0.Tables[0].Rows[rowNo][colNo].ToString())
                                        {
                                            isOK = colNo;
                                            break;
                                        }
                                    }
                                    // The search stops at the first row where both the device and
                                    // the inverter match. Otherwise it continues, so colToPut can
                                    // hold a device match with isOK still 0.
                                    if (isOK != 0)
                                    {
                                        break;
                                    }
                                }
                            }
                            // The names are overwritten in place with numbers. For example, a
                            // match at inverterconfig row index 1, column 3 stores "2" and "3",
                            // and no match at all stores "0" and "0".
                            returnResult1.Tables[0].Rows[i][0] = colToPut.ToString();
                            returnResult1.Tables[0].Rows[i][1] = isOK.ToString();
                        }
                        sb.Append(ToJson(returnResult1.Tables[0]));
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// delay
        /// </summary>
        /// <param name="ms"></param>
        private void delay_ms(int ms)
        {
            // Waits by spinning on DateTime.Now until more than ms milliseconds have passed. The
            // calling request thread stays busy for the whole wait and does not sleep.
            System.DateTime current = System.DateTime.Now;
            while (true)
            {
                TimeSpan span = System.DateTime.Now - current;
                if (span.TotalMilliseconds > ms)
                    break;
            }

        }

        /// <summary>
        /// datatable转json格式的字符串
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string ToJson(DataTable dt)
        {
            // Each row becomes a dictionary from column name to the value's ToString(). Every JSON
            // value is therefore a string, and DBNull becomes "".
            ArrayList arrayList = new ArrayList();
            foreach (DataRow dataRow in dt.Rows)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();  //实例化一个参数集合
                foreach (DataColumn dataColumn in dt.Columns)
                {
                    dictionary.Add(dataColumn.ColumnName, dataRow[dataColumn.ColumnName].ToString());
                }
                arrayList.Add(dictionary); //ArrayList集合中添加键值对
            }
            // The result is a JSON array with one object per row, in the table's row order.
            return JsonConvert.SerializeObject(arrayList);  //返回一个json字符串 
        }

        /// <summary>
        /// Merges row i of dt1 with row i of dt2 into one object, with dt1's columns first. dt2
        /// needs at least as many rows as dt1 and no column name shared with dt1, or the indexer or
        /// Dictionary.Add throws.
        /// </summary>
        private string Join2TableToJson(DataTable dt1, DataTable dt2)
        {
            ArrayList arrayList = new ArrayList();
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();  //实例化一个参数集合
                int j;
                for (j = 0; j < dt1.Columns.Count; j++)
                {
                    dictionary.Add(dt1.Columns[j].ColumnName, dt1.Rows[i][j].ToString());
                }
                for (j = 0; j < dt2.Columns.Count; j++)
                {
                    dictionary.Add(dt2.Columns[j].ColumnName, dt2.Rows[i][j].ToString());
                }
                arrayList.Add(dictionary); //ArrayList集合中添加键值对
            }
            return JsonConvert.SerializeObject(arrayList);
        }

        /// <summary>
        /// add a value for sql input, returns its parameter name
        /// </summary>
        /// <param name="values"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private string addValue(List<object> values, object value)
        {
            // A null becomes "" so that the parameter is never bound to null. The returned name is
            // the value's position in the list, so adding "a" then "b" to an empty list returns
            // "@p0" and then "@p1".
            values.Add(value ?? "");
            return "@p" + (values.Count - 1).ToString();
        }

        /// <summary>
        /// add the collected values to the command as parameters
        /// </summary>
        /// <param name="command"></param>
        /// <param name="values"></param>
        private void addParameters(MySqlCommand command, List<object> values)
        {
            // Binds every collected value under "@p" plus its list index. This matches the names
            // addValue returned, as long as the same list built the SQL text and nothing else was
            // added in between.
            for (int n = 0; n < values.Count; n++)
            {
                command.Parameters.AddWithValue("@p" + n.ToString(), values[n]);
            }
        }

        /// <summary>
        /// handle name for sql input inside backquotes
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string escapeName(string name)
        {
            // Doubling each backquote keeps the name inside a backquoted identifier, so "a`b"
            // becomes "a``b". A null name gives an empty identifier.
            return name == null ? "" : name.Replace("`", "``");
        }

        /// <summary>
        /// 网页加载用户数据配置表的search options设置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadUserDataOnload()
        {
            // Builds the search options for the user data page: one object per named inverter or
            // rectifier slot, followed by a final object mapping "CU1", "CU2" and so on to each
            // row's last column.
            StringBuilder sb = new StringBuilder();

            //get device info
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            // The query's column order matters. Column 0 is the device, columns 1 to 7 are the
            // named slots scanned below, and the last column supplies the CU entry.
            string query = "SELECT 设备名称,逆变器1名称,逆变器2名称,逆变器3名称,逆变器4名称,逆变器5名称,逆变器6名称,整流单元名称,控制单元名称 FROM inverterconfig ORDER BY ID";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                string[] cuNames = new string[rowNumber];
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    int i, j;
                    ArrayList arrayList = new ArrayList();
                    Dictionary<string, object> dictionary1 = new Dictionary<string, object>();  //实例化一个参数集合
                    for (i = 0; i < rowNumber; i++) 
                    {
                        // j runs from 1 to columnNumber-2, so with nine columns it covers indexes
                        // 1 to 7 and leaves the last column for the CU map.
                        for (j=1; j<columnNumber-1; j++)
                        {
                            string deviceName = returnResult.Tables[0].Rows[i][j].ToString();
                            // Empty values, including DBNull, which prints as "", and the literal
                            // text "null" are skipped, so unnamed slots produce no option.
                            if (deviceName != "" && deviceName != "null")
                            {
                                Dictionary<string, object> arrayElement = new Dictionary<string, object>();
                                arrayElement.Add("设备名称", returnResult.Tables[0].Rows[i][0].ToString());
                                arrayElement.Add("变频器名称", deviceName);
                                arrayList.Add(arrayElement);
                            }
                        }
                        string cuName = returnResult.Tables[0].Rows[i][columnNumber - 1].ToString();
                        // CU keys follow the row order of the ID-sorted result: the first row
                        // gives "CU1" whatever its actual ID.
                        dictionary1.Add("CU" + (i+1).ToString(), cuName);
                    }
                    // The CU map is appended last, so the client finds it as the final element of
                    // the JSON array.
                    arrayList.Add(dictionary1);
                    sb.Append(JsonConvert.SerializeObject(arrayList));                 
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 网页加载用户数据配置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadUserDataConfig()
        {
            // Returns all userdataconfig rows as JSON in ID order, or "no Data" when the table is
            // empty.
            StringBuilder sb = new StringBuilder();
            //get device info
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "SELECT * FROM userdataconfig ORDER BY ID";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    sb.Append(ToJson(returnResult.Tables[0]));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 修改用户数据配置
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateUserDefinedConfig()
        {
            // paraTotal is the number of 11-value rows posted. Zero only empties the table and
            // returns titles row 17 when the TRUNCATE reports 0, or row 18 otherwise.
            int paraTotal = int.Parse(this.HttpContext.Request.Form["paraTotal"].ToString());
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            if (paraTotal == 0){
                string conStr1 = WebConStr.GetConnStr();
                string query1 = "TRUNCATE TABLE userdataconfig";
                MySqlConnection conn1 = new MySqlConnection(conStr1);
                try
                {
                    conn1.Open();
                    MySqlCommand myCommand = new MySqlCommand(query1, conn1);
                    int returnValue = myCommand.ExecuteNonQuery();
                    conn1.Close();
                    myCommand.Dispose();
                    if (returnValue == 0)
                    {
                        return nameArr.titles[17, sysLan];
                    }
                    else
                    {
                        return nameArr.titles[18, sysLan];
                    }
                }
                catch (Exception e)
                {
                    conn1.Close();
                    string result = e.Message;
                    return result;
                }
            }

            // Every row carries eleven values. Together with the leading null written below, the
            // table must have twelve columns in this order.
            int colNumber = 11;
            int i;
            int j;
            string[,] allInfo = new string[paraTotal, colNumber];
            // Values are taken by position from the whole form through getParaList. Row i, column
            // j is flat index i*11 + j, so row 1 starts at index 11. If fewer than paraTotal*11
            // values arrive, the indexing throws outside any try.
            string[] allPara = getParaList(this.HttpContext.Request.Form);
            for (i=0; i<paraTotal; i++)
            {
                for (j=0; j<colNumber; j++)
                {
                    int index = i * colNumber + j;
                    allInfo[i, j] = allPara[index];
                }               
            }

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            // The table is emptied before the insert, so a failed insert leaves it empty.
            string query = "TRUNCATE TABLE userdataconfig";
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {              
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0)
                {
                    StringBuilder myStr = new StringBuilder();
                    List<object> userValues = new List<object>();
                    myStr.Append("INSERT INTO userdataconfig VALUES ");
                    for (i=0; i< paraTotal; i++)
                    {
                        // Each row starts with a literal null for the first column, followed by
                        // the eleven parameters.
                        myStr.Append("(null,");
                        for (j = 0; j < colNumber; j++)
                        {
                            myStr.Append(addValue(userValues, allInfo[i, j]));
                            if (j!= colNumber-1)
                            {
                                myStr.Append(',');
                            }
                        }
                        myStr.Append(")");
                        if (i != paraTotal-1)
                        {
                            myStr.Append(", ");
                        }
                    }
                    query = myStr.ToString();
                    conn.Open();
                    MySqlCommand myCommand1 = new MySqlCommand(query, conn);
                    addParameters(myCommand1, userValues);
                    returnValue = myCommand1.ExecuteNonQuery();
                    conn.Close();
                    myCommand1.Dispose();
                    // Only after a positive insert count is UpdateFlag set on inverterconfig row
                    // ID 1. Failing there gives titles row 19, a failed insert row 20, and a
                    // TRUNCATE not reporting 0 row 21.
                    if (returnValue > 0)
                    {
                        string query1 = "UPDATE inverterconfig SET UpdateFlag='1' WHERE ID=1";
                        conn.Open();
                        MySqlCommand myCommand2 = new MySqlCommand(query1, conn);
                        int returnValue1 = myCommand2.ExecuteNonQuery();
                        conn.Close();
                        myCommand2.Dispose();
                        if (returnValue1 > 0)
                        {
                            sb.Append(nameArr.titles[17, sysLan]);
                        }
                        else 
                        {
                            sb.Append(nameArr.titles[19, sysLan]);
                        }
                    }
                    else
                    {
                        sb.Append(nameArr.titles[20, sysLan]);
                    }
                }
                else
                {
                    sb.Append(nameArr.titles[21, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }

            return sb.ToString();
        }

        /// <summary>
        /// get para list
        /// </summary>
        /// <param name="q"></param>
        /// <returns></returns>
        private string[] getParaList(IFormCollection q)
        {
            // Returns the form's values by position in the collection's enumeration order: it
            // skips the first field and takes the next Count-3 values. The caller's fields must
            // therefore sit between one leading field and two trailing ones.
            int num = q.Count - 3;
            int i = 0;
            // A form with fewer than three fields gives a negative size and throws. With exactly
            // three, the second field is written into a zero-length array and throws.
            string[] paraArr = new string[num];
            foreach (var r in q)
            {
                if (i == 0)
                {
                    i = 1;
                    continue;
                }
                // A field with several values converts to a single comma-joined string.
                paraArr[i-1] = r.Value;
                i++;
                // Stops after num values. For example, with 25 fields, num is 22, and fields 2 to
                // 23 fill indexes 0 to 21.
                if (i == num + 1)
                {
                    break;
                }
            }
            return paraArr;
        }

        /// <summary>
        /// 网页加载用户超限阈值配置表的设置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadThresholdOnload()
        {
            // Returns one text line per non-CU assetrecord row in the form
            // "Id;device;inverter;type;" followed by up to eight user-defined parameter names,
            // each ending in ";". Lines are joined by CRLF, with no newline after the last.
            StringBuilder sb = new StringBuilder();

            // 从资产配置表获取设备信息
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            // The four columns are read by position below: 0 Id, 1 device name, 2 inverter name, 3
            // drive object type.
            string query = "SELECT Id, 设备名称, 变频器名称, 传动对象类型 FROM assetrecord";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();
                returnValue.Dispose();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    // 创建列表来保存结果
                    List<thresholdAxisInfo> thresholdAxisInfoList = new List<thresholdAxisInfo>();
                    int index = 0;
                    for (int i = 0; i < rowNumber; i++)
                    {
                        // 过滤掉CU的影响
                        if (!returnResult.Tables[0].Rows[i][3].ToString().Contains("CU"))
                        {
                            thresholdAxisInfoList.Add(new thresholdAxisInfo());

                            thresholdAxisInfoList[index].axisNumber = returnResult.Tables[0].Rows[i][0].ToString();
                            thresholdAxisInfoList[index].deviceName = returnResult.Tables[0].Rows[i][1].ToString();
                            thresholdAxisInfoList[index].axisName = returnResult.Tables[0].Rows[i][2].ToString();
                            thresholdAxisInfoList[index].DOType = returnResult.Tables[0].Rows[i][3].ToString();

                            // 查询自定义配置的相关参数
                            string query1 = "SELECT 参数名称,cu名称 FROM userdataconfig WHERE 设备名称 = @deviceName AND 变频器名称 = @axisName AND aidi = 'a'";
                            conn.Open();
                            MySqlCommand myCommand1 = new MySqlCommand(query1, conn);
                            myCommand1.Parameters.AddWithValue("@deviceName", thresholdAxisInfoList[index].deviceName);
                            myCommand1.Parameters.AddWithValue("@axisName", thresholdAxisInfoList[index].axisName);
                            MySqlDataAdapter returnValue1 = new MySqlDataAdapter(myCommand1);
                            DataSet returnResult1 = new DataSet();
                            returnValue1.Fill(returnResult1);
                            conn.Close();
                            returnValue1.Dispose();
                            myCommand1.Dispose();

                            int columnNumber1 = returnResult1.Tables[0].Columns.Count;
                            int rowNumber1 = returnResult1.Tables[0].Rows.Count;
                            if (rowNumber1 <= 0)
                            {
                                thresholdAxisInfoList[index].useDefined1 = "";
                                thresholdAxisInfoList[index].useDefined2 = "";
                                thresholdAxisInfoList[index].useDefined3 = "";
                                thresholdAxisInfoList[index].useDefined4 = "";
                                thresholdAxisInfoList[index].useDefined5 = "";
                                thresholdAxisInfoList[index].useDefined6 = "";
                                thresholdAxisInfoList[index].useDefined7 = "";
                                thresholdAxisInfoList[index].useDefined8 = "";
                            }
                            else
                            {
                                // At most eight names are used, copied into useDefined1 to
                                // useDefined8 by looking up the public field by name. Renaming
                                // those fields makes GetField return null, and the value is then
                                // silently dropped.
                                for (int j = 0; j < rowNumber1 && j < 8; j++)
                                {
                                    System.Reflection.FieldInfo info = typeof(thresholdAxisInfo).GetField("useDefined" + (j + 1).ToString());  //用说明的方式取到对象的属性
                                    if (info != null)
                                    {
                                        info.SetValue(thresholdAxisInfoList[index], returnResult1.Tables[0].Rows[j][0].ToString());   //设置info这个属性在obj这个对象中的值
                                    }
                                }

                                // Slots past the number of names found are reset to empty strings.
                                // With three names, useDefined4 to useDefined8 are cleared.
                                for (int j = rowNumber1; j < 8; j++) 
                                {
                                    System.Reflection.FieldInfo info = typeof(thresholdAxisInfo).GetField("useDefined" + (j + 1).ToString());  //用说明的方式取到对象的属性
                                    if (info != null)
                                    {
                                        info.SetValue(thresholdAxisInfoList[index], string.Empty);   //设置info这个属性在obj这个对象中的值
                                    }
                                }
                            }

                            index++;
                        }                        
                    }
                    for (int i = 0; i < thresholdAxisInfoList.Count; i++)
                    {
                        sb.Append(thresholdAxisInfoList[i].axisNumber).Append(";");
                        sb.Append(thresholdAxisInfoList[i].deviceName).Append(";");
                        sb.Append(thresholdAxisInfoList[i].axisName).Append(";");
                        sb.Append(thresholdAxisInfoList[i].DOType).Append(";");
                        // Empty slots are left out entirely rather than written as ";;", so a name
                        // that is empty in the table shifts the later names left in the line.
                        sb.Append(!string.IsNullOrEmpty(thresholdAxisInfoList[i].useDefined1) ? thresholdAxisInfoList[i].useDefined1 + ";" : "");
                        sb.Append(!string.IsNullOrEmpty(thresholdAxisInfoList[i].useDefined2) ? thresholdAxisInfoList[i].useDefined2 + ";" : "");
                        sb.Append(!string.IsNullOrEmpty(thresholdAxisInfoList[i].useDefined3) ? thresholdAxisInfoList[i].useDefined3 + ";" : "");
                        sb.Append(!string.IsNullOrEmpty(thresholdAxisInfoList[i].useDefined4) ? thresholdAxisInfoList[i].useDefined4 + ";" : "");
                        sb.Append(!string.IsNullOrEmpty(thresholdAxisInfoList[i].useDefined5) ? thresholdAxisInfoList[i].useDefined5 + ";" : "");
                        sb.Append(!string.IsNullOrEmpty(thresholdAxisInfoList[i].useDefined6) ? thresholdAxisInfoList[i].useDefined6 + ";" : "");
                        sb.Append(!string.IsNullOrEmpty(thresholdAxisInfoList[i].useDefined7) ? thresholdAxisInfoList[i].useDefined7 + ";" : "");
                        sb.Append(!string.IsNullOrEmpty(thresholdAxisInfoList[i].useDefined8) ? thresholdAxisInfoList[i].useDefined8 + ";" : "");
                        if (i != thresholdAxisInfoList.Count - 1)
                        {
                            sb.Append("\r\n");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加载用户超限阈值配置表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadThresholdConfig()
        {
            // Returns featurelfconfig as a JSON array of ThresholdConfig objects, each with the
            // device, axis and date and up to eight threshold points.
            StringBuilder sb = new StringBuilder();

            // 从数据库获取设备配置信息
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);

            // 限幅阈值表格
            string query = "SELECT * FROM featurelfconfig ORDER BY ID";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                List<ThresholdConfig> threshold = new List<ThresholdConfig>();
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    for (int i = 0; i < rowNumber; i++)
                    {
                        DataRow row = returnResult.Tables[0].Rows[i];
                        ThresholdConfig config = new ThresholdConfig();
                        // Columns 1 to 3 hold the device, axis and date. Points start at column 4
                        // in groups of four (table, index, data, function), so point j occupies
                        // columns 4+4j to 7+4j; for j = 2, that is columns 12 to 15.
                        config.deviceName = row[1].ToString();
                        config.axisName = row[2].ToString();
                        config.date = row[3].ToString();
                        for (int j = 0; j < 8; j++)
                        {
                            // The first point whose table column is DBNull ends the row's list, so
                            // later groups are ignored even if filled.
                            if (row[4 + j * 4] is System.DBNull) break;
                            // The stored index is shifted down by 4 for table "UD" and by 9 for
                            // any other table, which reverses the shift updateThresholdConfig
                            // adds. A stored 13 becomes 9 for "UD" and 4 otherwise.
                            int offset = row[4 + j * 4].ToString() == "UD" ? 4 : 9;
                            config.data.Add(new ThresholdConfig.Data() {
                                table = row[4 + j * 4].ToString(), 
                                index = (int) row[5 + j * 4] - offset, 
                                data = (float) row[6 + j * 4],
                                function = (int)row[7 + j * 4]
                            });
                        }
                        threshold.Add(config);
                    }

                    // 将完整的数据列表转换为一个JSON格式的字符串
                    sb.Append(JsonConvert.SerializeObject(threshold));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 修改用户超限阈值配置
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateThreshold()
        {
            int i, j, k;
            // Rewrites monitoringthreshold from trCount posted rows of four values each, taken by
            // position from the form through getParaList.
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());

            // 确定监控阈值配置表格中的行数，及为该表格赋值
            int trCount = int.Parse(this.HttpContext.Request.Form["trCount"].ToString());
            string[,] allInfo = new string[trCount, 4];
            string [] allPara = getParaList(this.HttpContext.Request.Form);
            for (j = 0; j < trCount; j++)
            {
                for (k = 0; k < 4; k++)
                {
                    int index = j * 4 + k;
                    // Row j, value k is flat index j*4 + k. trCount 2 reads indexes 0 to 7, and
                    // fewer posted values throw outside any try.
                    allInfo[j, k] = allPara[index];
                }
            }

            // 将监控阈值配置信息写入数据库
            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            // The table is emptied before the insert. A failure after this point leaves it empty.
            string query = "TRUNCATE TABLE monitoringthreshold";
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0)
                {
                    StringBuilder myStr = new StringBuilder();
                    List<object> thresholdValues = new List<object>();
                    myStr.Append("INSERT INTO monitoringthreshold VALUES ");
                    for (j = 0; j < trCount; j++)
                    {   
                        // The first value must have the form "device:axis". A value with no colon
                        // makes the [1] lookup throw inside the try, and by then the table has
                        // already been emptied.
                        string deviceName = allInfo[j, 0].Split(':')[0];
                        string axisName = allInfo[j, 0].Split(':')[1];
                        // The quoted slashes are literal, so the date always uses '/' whatever the
                        // current culture's separator is.
                        string dateStr = DateTime.Now.ToString("yyyy'/'MM'/'dd");
                        // Each row is null, device, axis and date, followed by the three remaining
                        // posted values, seven columns in all.
                        myStr.Append("(null," + addValue(thresholdValues, deviceName) + "," + addValue(thresholdValues, axisName) + "," + addValue(thresholdValues, dateStr) + ",");
                        for (k = 1; k < 4; k++)
                        {
                            myStr.Append(addValue(thresholdValues, allInfo[j, k]));
                            if (k != 3)
                            {
                                myStr.Append(',');
                            }
                        }
                        myStr.Append(")");
                        if (j != trCount - 1)
                        {
                            myStr.Append(", ");
                        }
                    }

                    query = myStr.ToString();
                    conn.Open();
                    MySqlCommand myCommand1 = new MySqlCommand(query, conn);
                    addParameters(myCommand1, thresholdValues);
                    returnValue = myCommand1.ExecuteNonQuery();
                    conn.Close();
                    myCommand1.Dispose();
                    // Titles row 22 reports success and row 23 a zero insert count. A TRUNCATE
                    // that does not report 0 reuses row 21, "Error clearing configuration data".
                    if (returnValue > 0)
                    {
                        sb.Append(nameArr.titles[22, sysLan]);
                    }
                    else
                    {
                        sb.Append(nameArr.titles[23, sysLan]);
                    }
                }
                else
                {
                    sb.Append(nameArr.titles[21, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 修改用户超限阈值配置
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateThresholdConfig() {
            // paraTotal 0 only empties featurelfconfig and returns titles row 22 or 23. Any other
            // value rebuilds the table from the "DO…" form fields.
            int paraTotal = int.Parse(this.HttpContext.Request.Form["paraTotal"].ToString());
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            if (paraTotal == 0)
            {
                string conStr1 = WebConStr.GetConnStr();
                string query1 = "TRUNCATE TABLE featurelfconfig";
                MySqlConnection conn1 = new MySqlConnection(conStr1);
                try
                {
                    conn1.Open();
                    MySqlCommand myCommand = new MySqlCommand(query1, conn1);
                    int returnValue = myCommand.ExecuteNonQuery();
                    conn1.Close();
                    myCommand.Dispose();
                    if (returnValue == 0)
                    {
                        return nameArr.titles[22, sysLan];
                    }
                    else
                    {
                        return nameArr.titles[23, sysLan];
                    }
                }
                catch (Exception e)
                {
                    conn1.Close();
                    string result = e.Message;
                    return result;
                }
            }
            DateTime now = DateTime.Now;
            string date = now.ToString("yyyy'/'MM'/'dd");
            string time = now.ToString("HH:mm:ss fff 'ms'");

            // Device ids are the single character after "DO", so the key "DO1P2Table" gives device
            // 1. Only ids 0 to 9 are possible, and a non-digit there throws outside any try.
            List<int> deviceIds = this.HttpContext.Request.Form.Keys
                .Where(k => k.StartsWith("DO"))
                .Select(k => int.Parse(k.Substring(2, 1)))
                .Distinct()
                .ToList();

            var config = new List<ThresholdConfig>();
            foreach (var deviceId in deviceIds)
            {
                // 确定该设备的关键点数
                List<int> axisIds = this.HttpContext.Request.Form.Keys
                .Where(k => k.StartsWith("DO" + deviceId.ToString()))
                .Select(k => int.Parse(k.Substring(4, 1)))
                .Distinct()
                .ToList();

                ThresholdConfig threshold = new ThresholdConfig();
                // The device and axis names come from the first point's fields only. Each point of
                // the device is expected to carry the same names.
                threshold.deviceName = this.HttpContext.Request.Form[$"DO{deviceId}P{axisIds[0]}DeviceName"];
                threshold.axisName = this.HttpContext.Request.Form[$"DO{deviceId}P{axisIds[0]}AxisName"];
                threshold.date = date;
                foreach (var axisId in axisIds)
                {
                    // The offset is added to the posted index, 4 for table "UD" and 9 otherwise,
                    // so a posted 9 with "UD" is stored as 13. loadThresholdConfig subtracts the
                    // same amount.
                    int offset = this.HttpContext.Request.Form[$"DO{deviceId}P{axisId}Table"] == "UD" ? 4 : 9;
                    threshold.data.Add(new ThresholdConfig.Data() {
                        table = this.HttpContext.Request.Form[$"DO{deviceId}P{axisId}Table"],
                        index = int.Parse(this.HttpContext.Request.Form[$"DO{deviceId}P{axisId}Index"]) + offset,
                        data = float.Parse(this.HttpContext.Request.Form[$"DO{deviceId}P{axisId}No"]),
                        function = 0
                    });
                }
                config.Add(threshold);
            }

            // 将监控阈值配置信息写入数据库

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = "TRUNCATE TABLE featurelfconfig";
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0)
                {
                    StringBuilder myStr = new StringBuilder();
                    List<object> configValues = new List<object>();
                    myStr.Append("INSERT INTO featurelfconfig VALUES ");
                    for (int i = 0; i < config.Count; i++)
                    {
                        ThresholdConfig t = config[i];
                        // A row is null, device, axis and date, followed by four values per point.
                        // The padding below brings every row to 8 points, 36 columns in all.
                        myStr.Append("(null," + addValue(configValues, t.deviceName) + ", " + addValue(configValues, t.axisName) + ", " + addValue(configValues, t.date));
                        for (int j = 0; j < t.data.Count; j++)
                        {
                            myStr.Append("," + addValue(configValues, t.data[j].table) + "," + addValue(configValues, t.data[j].index) + "," + addValue(configValues, t.data[j].data) + "," + addValue(configValues, t.data[j].function));
                        }
                        // Missing points are filled with four nulls each. More than eight points
                        // makes the loop count negative, so no padding is added and the row has
                        // too many values for the insert.
                        for (int j = 0; j < 8 - t.data.Count; j++)
                        {
                            myStr.Append($",null, null, null, null");
                        }
                        myStr.Append(")");
                        if (i != config.Count - 1)
                        {
                            myStr.Append(", ");
                        }
                    }

                    query = myStr.ToString();
                    conn.Open();
                    MySqlCommand myCommand1 = new MySqlCommand(query, conn);
                    addParameters(myCommand1, configValues);
                    returnValue = myCommand1.ExecuteNonQuery();
                    conn.Close();
                    myCommand1.Dispose();

                    // Titles row 22 reports success and row 23 covers both a zero insert count and
                    // a TRUNCATE that does not report 0.
                    if (returnValue > 0)
                    {
                        sb.Append(nameArr.titles[22, sysLan]);
                    }
                    else
                    {
                        sb.Append(nameArr.titles[23, sysLan]);
                    }
                }
                else
                {
                    sb.Append(nameArr.titles[23, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加载amdfunctionLite配置表的设置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadAmdfunctionOnload()
        {
            // Returns the eight enable flags of the newest amdfunctionconfig row, one per line
            // separated by CRLF, with no newline after the last, or "no Data" when the table is
            // empty.
            StringBuilder sb = new StringBuilder();

            //get device info
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            // ORDER BY ID DESC LIMIT 1 takes the row with the highest ID. updateAmdfunction
            // inserts a new row on each save, so this is the latest save.
            string query = "SELECT mya使能,lftt使能,lff_peak使能,ht使能,cmr使能,lftf使能,drf_limit使能,lff_limit使能 FROM amdfunctionconfig ORDER BY ID DESC LIMIT 1";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                string[] cuNames = new string[rowNumber];
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    int i;
                    ArrayList arrayList = new ArrayList();
                    // The values come out in the SELECT's column order, mya first and lff_limit
                    // last, so the client reads them by line position.
                    for (i = 0; i < columnNumber; i++)
                    {
                        sb.Append(returnResult.Tables[0].Rows[0][i].ToString());
                        if (i < columnNumber - 1) {
                            sb.Append("\r\n");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 网页加载monitoring threshold table
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadAmdfunctionValue()
        {
            // Returns monitoringthreshold, the table updateThreshold writes, as JSON in ID order,
            // or "no Data" when it is empty.
            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "SELECT * FROM monitoringthreshold ORDER BY ID";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    sb.Append(ToJson(returnResult.Tables[0]));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 更改配置
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateAmdfunction() 
        {
            StringBuilder sb = new StringBuilder();
            int i, returnValue;
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            string[] colArr = new string[2] { "amdfunctionName", "amdfunctionCheck" };
            // Twelve values map in order to the twelve listed columns: date, time, four fixed "1"
            // values (run mode, run performance, mya, lftt), then six flags.
            string[] allInfo = new string[12];
            DateTime now = DateTime.Now;
            string date = now.ToString("yyyy'/'MM'/'dd");
            // The time text is hours:minutes:seconds, a space, the milliseconds, and the literal
            // "ms".
            string time = now.ToString("HH:mm:ss fff 'ms'");
            allInfo[0] = date;
            allInfo[1] = time;
            allInfo[2] = "1";
            allInfo[3] = "1";
            allInfo[4] = "1";
            allInfo[5] = "1";
            for (i = 0; i < 6; i++)
            {
                // Form fields amdfunctionCheck2 to amdfunctionCheck7 fill the lff_peak to
                // lff_limit flags. A missing field becomes an empty string.
                allInfo[i + 6] = this.HttpContext.Request.Form["amdfunctionCheck" + (i+2).ToString()].ToString();
            }
            StringBuilder totalStr = new StringBuilder();
            List<object> amdValues = new List<object>();
            // Each save adds a new row rather than changing one, so the history accumulates and
            // readers take the highest ID.
            totalStr.Append("INSERT INTO amdfunctionconfig (日期, 时间, 运行模式, 运行性能, mya使能, lftt使能, lff_peak使能, ht使能, cmr使能, lftf使能, drf_limit使能, lff_limit使能) ");
            totalStr.Append("VALUES ");
            totalStr.Append("(" + addValue(amdValues, allInfo[0]) + ", " + addValue(amdValues, allInfo[1]) + ", " + addValue(amdValues, allInfo[2]) + ", " + addValue(amdValues, allInfo[3]) + ", " + addValue(amdValues, allInfo[4]) + ", " + addValue(amdValues, allInfo[5]) + ", " + addValue(amdValues, allInfo[6]) + ", " + addValue(amdValues, allInfo[7]) + ", " + addValue(amdValues, allInfo[8]) + ", " + addValue(amdValues, allInfo[9]) + ", " + addValue(amdValues, allInfo[10]) + ", " + addValue(amdValues, allInfo[11]) + ")");
            string query = totalStr.ToString();
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                addParameters(myCommand, amdValues);
                returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[36, sysLan]);
                }
                else
                {
                    sb.Append(nameArr.titles[37, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 更改配置
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateAmdfunctionLite()
        {
            StringBuilder sb = new StringBuilder();
            int i, returnValue;
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            // Sets the six flags lff_peak to lff_limit to '0' on the newest row and refreshes its
            // date and time. The mya and lftt flags are left as they are.
            string[] allInfo = new string[11];
            DateTime now = DateTime.Now;
            string date = now.ToString("yyyy'/'MM'/'dd");
            string time = now.ToString("HH:mm:ss fff 'ms'");
            allInfo[0] = date;
            allInfo[1] = time;
            StringBuilder totalStr = new StringBuilder();
            // The derived table picks the highest Id, and the join limits the update to that
            // single row. The date and time come from DateTime formatting, so only digits,
            // separators and the literal "ms" are placed in the text. On an empty table no row
            // matches, which gives titles row 37.
            string query = "UPDATE amdfunctionconfig AS t1 JOIN(SELECT Id FROM amdfunctionconfig ORDER BY Id DESC LIMIT 1) AS t2 SET t1.日期 = '" + date + "', t1.时间 = '" + time + "', t1.lff_peak使能 = '0', t1.ht使能 = '0', t1.cmr使能 = '0', t1.lftf使能 = '0', t1.drf_limit使能 = '0', t1.lff_limit使能 = '0' WHERE t1.Id = t2.Id";
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[36, sysLan]);
                }
                else
                {
                    sb.Append(nameArr.titles[37, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }

            return sb.ToString();
        }

        /// <summary>
        /// get current year month
        /// </summary>
        /// <returns></returns>
        private string currentYearMonth() {
            // Returns the year and zero-padded month joined by an underscore, which
            // CheckAppRunning and CheckCMSRunning append to "realdata".
            return DateTime.Now.ToString("yyyy_MM");
        }

        /// <summary>
        /// 网页加载语言
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadLanguageOnload()
        {
            // Returns the stored languageoption value from the lowest-ID matching systemconfig
            // row, or "no Data" when there is none.
            StringBuilder sb = new StringBuilder();
            //get device info
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "SELECT configvalue FROM systemconfig WHERE configname='languageoption' ORDER BY ID LIMIT 1";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    sb.Append(returnResult.Tables[0].Rows[0][0].ToString());
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Stores the posted language in every systemconfig row named languageoption. This action
        /// reads the message column from the "sysLanInt" field, not from "sysLan".
        /// </summary>
        [HttpPost]
        public string updateLanguage()
        {
            string systemLanguage = this.HttpContext.Request.Form["systemLanguage"].ToString();
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLanInt"].ToString());
            StringBuilder sb = new StringBuilder();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "UPDATE systemconfig SET configvalue=@configvalue WHERE configname='languageoption'"; 
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@configvalue", systemLanguage);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // A positive count gives titles row 24 and zero gives row 25.
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[24, sysLan]);
                }
                else
                {
                    sb.Append(nameArr.titles[25, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 网页读取License分配台数
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string readLicenseNumber()
        {
            // Replies "units;keytype;licensetype" from licensekey row id 1, or "0;0" when that row
            // is absent.
            StringBuilder sb = new StringBuilder();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "SELECT CUnumber,keytype,licensetype FROM licensekey WHERE id='1'";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("0;0");
                }
                else
                {
                    int cuNumber;
                    string cuNumberStr = returnResult.Tables[0].Rows[0][0].ToString();
                    // A numeric CUnumber is written as-is. The letter "A" is reported as 10 and
                    // any other non-numeric text as 0, so "A" gives "10;" followed by the two
                    // other columns.
                    bool result = int.TryParse(cuNumberStr, out cuNumber);
                    if(result == false)
                    {
                        if (cuNumberStr == "A") {
                            sb.Append("10;");
                        }
                        else {
                            sb.Append("0;");
                        }
                    }
                    else
                    {
                        sb.Append(cuNumber.ToString()).Append(";");
                    }

                    sb.Append(returnResult.Tables[0].Rows[0][1].ToString()).Append(";");
                    sb.Append(returnResult.Tables[0].Rows[0][2].ToString());
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// save setting
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string saveSetting()
        {
            // Adds one systemconfig row from the three posted texts. Nothing here prevents two
            // rows with the same name.
            string settingName = this.HttpContext.Request.Form["settingName"].ToString();
            string settingValue = this.HttpContext.Request.Form["settingValue"].ToString();
            string settingText = this.HttpContext.Request.Form["settingText"].ToString();
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            StringBuilder sb = new StringBuilder();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                string query = "INSERT INTO systemconfig (configname, configvalue, configtext) VALUES (@configname,@configvalue,@configtext)";
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@configname", settingName);
                myCommand.Parameters.AddWithValue("@configvalue", settingValue);
                myCommand.Parameters.AddWithValue("@configtext", settingText);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // A positive count gives titles row 28 and zero gives row 29.
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[28, sysLan]);
                }
                else
                {
                    sb.Append(nameArr.titles[29, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// MVC binds sysLan from the request, and it must be 0 or 1 to index settingTitle. Rows
        /// with id 1 or lower are left out of the listing.
        /// </summary>
        [HttpGet]
        public string loadSettingTable(int sysLan)
        {
            // The four rows give headers for the four selected columns, and the second index picks
            // Chinese (0) or English (1).
            string[,] settingTitle = {
            { "ID" , "ID" },
            { "名称" , "Setting Name"},
            { "值" , "Setting Value"},
            { "描述" , "Setting Text"}
            };

            StringBuilder sb = new StringBuilder();

            string query = "SELECT id,configname,configvalue,configtext FROM systemconfig WHERE id>1 ORDER BY id";
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    int i, j;
                    string[] titles = new string[columnNumber];
                    string[][] rows = new string[rowNumber][];
                    // columnNumber = 4
                    for (i = 0; i < columnNumber; i++)
                    {
                        titles[i] = settingTitle[i, sysLan];
                    }
                    // rowNumber = total Number
                    for (j = 0; j < rowNumber; j++)
                    {
                        rows[j] = new string[columnNumber];
                        // A row whose description column equals "password" has its value replaced
                        // by "***" before copying, so the stored value never reaches the reply.
                        if (returnResult.Tables[0].Rows[j][3].ToString() == "password")
                        {
                            returnResult.Tables[0].Rows[j][2] = "***"; //represent password
                        }
                        for (i = 0; i < columnNumber; i++)
                        {
                            rows[j][i] = returnResult.Tables[0].Rows[j][i].ToString();
                        }
                    }

                    // The reply is {"titles":[...],"rows":[[...],...]}, with every cell as a
                    // string in the column order id, name, value, text.
                    var realData = new Dictionary<string, object>();
                    realData.Add("titles", titles);
                    realData.Add("rows", rows);

                    sb.Append(JsonConvert.SerializeObject(realData));

                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        
        [HttpPost]
        public string deleteSetting() 
        {
            // This action's messages live in a local two-column table, with Chinese in column 0
            // and English in column 1, instead of nameArr.titles.
            string[,] stringArr = {
                { "删除设置项成功！" , "The setting is deleted successfully!"},
                { "删除设置项失败！", "Failed to delete the setting!"}
            };
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            string itemID = this.HttpContext.Request.Form["itemID"].ToString();
            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            // The id is bound as the posted string, and MySQL compares it with the numeric id.
            string query = "DELETE FROM systemconfig WHERE id=@id";
            MySqlConnection conn = new MySqlConnection(conStr);
            try{
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@id", itemID);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // The method returns from inside the try, so sb is used only on the exception
                // path.
                if (returnValue > 0){
                    return stringArr[0, sysLan];
                }
                else{
                    return stringArr[1, sysLan];
                }
            }
            catch (Exception e){
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        [HttpPost]
        public string updateSetting()
        {
            // Overwrites name, value and text of the systemconfig row whose id equals the posted
            // cid.
            string settingName = this.HttpContext.Request.Form["settingName"].ToString();
            string settingValue = this.HttpContext.Request.Form["settingValue"].ToString();
            string settingText = this.HttpContext.Request.Form["settingText"].ToString();
            string cid = this.HttpContext.Request.Form["cid"].ToString();
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            StringBuilder sb = new StringBuilder();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                string query = "UPDATE systemconfig SET configname=@configname, configvalue=@configvalue, configtext=@configtext WHERE id=@id";
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@configname", settingName);
                myCommand.Parameters.AddWithValue("@configvalue", settingValue);
                myCommand.Parameters.AddWithValue("@configtext", settingText);
                myCommand.Parameters.AddWithValue("@id", cid);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // A positive count gives titles row 30 and zero gives row 31.
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[30, sysLan]);
                }
                else
                {
                    sb.Append(nameArr.titles[31, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加载点检配置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadInspectionToSelect()
        {
            // Returns all inspectionconfig rows as JSON in id order, or "no Data" when the table
            // is empty.
            StringBuilder sb = new StringBuilder();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "SELECT * FROM inspectionconfig ORDER BY id";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    sb.Append(ToJson(returnResult.Tables[0]));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 设置点检选择
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateInspectionData()
        {
            StringBuilder sb = new StringBuilder();
            int i, j, recordTotal, returnValue;
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            // Fields are "inspectionName0", "inspectionCheck0" and so on, with 0-based suffixes,
            // while the CASE arms use ID i+1.
            string[] colArr = new string[2] { "inspectionName", "inspectionCheck" };
            recordTotal = int.Parse(this.HttpContext.Request.Form["recordTotal"].ToString());
            string[,] allInfo = new string[recordTotal, 2];
            for (i = 0; i < recordTotal; i++)
            {
                for (j = 0; j < 2; j++)
                {
                    string name = colArr[j] + i.ToString();
                    allInfo[i, j] = (string)this.HttpContext.Request.Form[name];
                }
            }

            StringBuilder updateValuesStr = new StringBuilder();
            List<object> inspectionValues = new List<object>();
            // There is no WHERE and no ELSE, so inspectionconfig rows with an ID above recordTotal
            // get NULL in both columns.
            updateValuesStr.Append("UPDATE inspectionconfig SET variablename=CASE ID ");
            for (i = 0; i < recordTotal; i++)
            {
                updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(inspectionValues, allInfo[i, 0])));
            }
            updateValuesStr.Append("END, isactive=CASE ID ");
            for (i = 0; i < recordTotal; i++)
            {
                updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(inspectionValues, allInfo[i, 1])));
            }
            updateValuesStr.Append("END");
            string query = updateValuesStr.ToString();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                addParameters(myCommand, inspectionValues);
                returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // A positive count gives titles row 32 and zero gives row 33.
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[32, sysLan]);
                }
                else
                {
                    sb.Append(nameArr.titles[33, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result1 = e.Message;
                sb.Append(result1);
            }
            return sb.ToString();
        }


        /// <summary>
        /// 网页加载表盘配置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadGaugeboardToSelect()
        {
            // Returns all gaugeboardconfig rows as JSON in id order, or "no Data" when the table
            // is empty.
            StringBuilder sb = new StringBuilder();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            string query = "SELECT * FROM gaugeboardconfig ORDER BY id";
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    sb.Append(ToJson(returnResult.Tables[0]));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                sb.Append(e.Message);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 设置表盘选择
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string updateGaugeboardData()
        {
            StringBuilder sb = new StringBuilder();
            int i, j, recordTotal, returnValue;
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            // The pattern matches updateInspectionData: 0-based "gaugeboardName"/"gaugeboardCheck"
            // suffixes map to ID i+1.
            string[] colArr = new string[2] { "gaugeboardName", "gaugeboardCheck" };
            recordTotal = int.Parse(this.HttpContext.Request.Form["recordTotal"].ToString());
            string[,] allInfo = new string[recordTotal, 2];
            for (i = 0; i < recordTotal; i++)
            {
                for (j = 0; j < 2; j++)
                {
                    string name = colArr[j] + i.ToString();
                    allInfo[i, j] = (string)this.HttpContext.Request.Form[name];
                }
            }

            StringBuilder updateValuesStr = new StringBuilder();
            List<object> gaugeboardValues = new List<object>();
            // There is no WHERE and no ELSE, so gaugeboardconfig rows beyond recordTotal get NULL
            // in both columns.
            updateValuesStr.Append("UPDATE gaugeboardconfig SET variablename=CASE ID ");
            for (i = 0; i < recordTotal; i++)
            {
                updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(gaugeboardValues, allInfo[i, 0])));
            }
            updateValuesStr.Append("END, isactive=CASE ID ");
            for (i = 0; i < recordTotal; i++)
            {
                updateValuesStr.Append(string.Format("WHEN {0} THEN {1} ", i + 1, addValue(gaugeboardValues, allInfo[i, 1])));
            }
            updateValuesStr.Append("END");
            string query = updateValuesStr.ToString();

            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                addParameters(myCommand, gaugeboardValues);
                returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // A positive count gives titles row 34 and zero gives row 35.
                if (returnValue > 0)
                {
                    sb.Append(nameArr.titles[34, sysLan]);
                }
                else
                {
                    sb.Append(nameArr.titles[35, sysLan]);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result1 = e.Message;
                sb.Append(result1);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加载database基本信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string loadDatabaseTable()
        {
            // Lists every schema except MySQL's four system schemas, as {"titles":[No., Database
            // Name],"rows":[["1","name"],...]} in the chosen language.
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            string[,] columnNames = { { "序号", "No." }, { "数据库名称", "Database Name" } };

            StringBuilder sb = new StringBuilder();

            string query = "SELECT schema_name FROM information_schema.schemata WHERE SCHEMA_NAME NOT IN ('information_schema', 'mysql', 'performance_schema', 'sys')";
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    int i, j;
                    string[] titles = new string[2];
                    string[][] rows = new string[rowNumber][];
                    titles[0] = columnNames[0, sysLan];
                    titles[1] = columnNames[1, sysLan];
                    for (j = 0; j < rowNumber; j++)
                    {
                        rows[j] = new string[columnNumber+1];
                        // Each row gets a 1-based running number in front of the query's columns,
                        // so rows have columnNumber + 1 cells.
                        rows[j][0] = (j+1).ToString();
                        for (i = 0; i < columnNumber; i++)
                        {
                           rows[j][i+1] = returnResult.Tables[0].Rows[j][i].ToString();
                        }
                    }

                    var realData = new Dictionary<string, object>();
                    realData.Add("titles", titles);
                    realData.Add("rows", rows);

                    sb.Append(JsonConvert.SerializeObject(realData));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加载tables基本信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string loadTableNames()
        {
            // Lists the table names of the posted schema in the same titles/rows shape. The schema
            // name is bound as a parameter.
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string[,] columnNames = { { "序号", "No." }, { "表名称", "Table Name" } };

            StringBuilder sb = new StringBuilder();

            string query = "SELECT table_name FROM information_schema.tables WHERE table_schema = @databaseName";
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@databaseName", databaseName);
                MySqlDataAdapter returnValue = new MySqlDataAdapter(myCommand);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();
                myCommand.Dispose();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    int i, j;
                    string[] titles = new string[2];
                    string[][] rows = new string[rowNumber][];
                    titles[0] = columnNames[0, sysLan];
                    titles[1] = columnNames[1, sysLan];
                    for (j = 0; j < rowNumber; j++)
                    {
                        rows[j] = new string[columnNumber + 1];
                        rows[j][0] = (j + 1).ToString();
                        for (i = 0; i < columnNumber; i++)
                        {
                            rows[j][i + 1] = returnResult.Tables[0].Rows[j][i].ToString();
                        }
                    }

                    var realData = new Dictionary<string, object>();
                    realData.Add("titles", titles);
                    realData.Add("rows", rows);

                    sb.Append(JsonConvert.SerializeObject(realData));  
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 网页加载records
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string loadRecords()
        {
            // Returns up to the 100 rows with the highest id from the posted table. The table must
            // have a column named id, or the query fails and its message is returned.
            int sysLan = int.Parse(this.HttpContext.Request.Form["sysLan"].ToString());
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string tableName = this.HttpContext.Request.Form["tableName"].ToString();

            StringBuilder sb = new StringBuilder();

            // Both names go through escapeName and sit inside backquotes, because identifiers
            // cannot be bound as parameters.
            string query = "SELECT * FROM `" + escapeName(databaseName) + "`.`" + escapeName(tableName) + "` ORDER BY id DESC LIMIT 100";
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlDataAdapter returnValue = new MySqlDataAdapter(query, conn);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                // An empty table still returns its column names as titles, with "rows" set to the
                // string "no data" instead of an array. The client has to tell the two shapes
                // apart.
                if (rowNumber <= 0)
                {
                    string[] titles = new string[columnNumber];
                    for (int i = 0; i < columnNumber; i++)
                    {
                        titles[i] = returnResult.Tables[0].Columns[i].ColumnName;
                    }
                    var realData = new Dictionary<string, object>();
                    realData.Add("titles", titles);
                    realData.Add("rows", "no data");
                    sb.Append(JsonConvert.SerializeObject(realData));
                }
                else
                {
                    int i, j, k;
                    string[] titles = new string[columnNumber];
                    string[][] rows = new string[rowNumber][];
                    for (i = 0; i < columnNumber; i++)
                    {
                        titles[i] = returnResult.Tables[0].Columns[i].ColumnName;
                    }
                    for (k = 0; k < rowNumber; k++)
                    {
                        rows[k] = new string[columnNumber];
                        for (j = 0; j < columnNumber; j++)
                        {
                            rows[k][j] = returnResult.Tables[0].Rows[k][j].ToString();
                        }
                    }

                    var realData = new Dictionary<string, object>();
                    realData.Add("titles", titles);
                    realData.Add("rows", rows);

                    sb.Append(JsonConvert.SerializeObject(realData));    
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 复制表格
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string copyTableApp()
        {
            // Creates newTableName with the same structure as originalTableName through CREATE
            // TABLE … LIKE. The rows are not copied.
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string originalTableName = this.HttpContext.Request.Form["originalTableName"].ToString();
            string newTableName = this.HttpContext.Request.Form["newTableName"].ToString();

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = "CREATE TABLE `" + escapeName(databaseName) + "`.`" + escapeName(newTableName) + "` LIKE `" + escapeName(databaseName) + "`.`" + escapeName(originalTableName) + "`";
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // DDL statements report 0 affected rows, so the code takes 0 as success and shows
                // any other count after the failure text.
                if (returnValue == 0)
                {
                    sb.Append("复制成功！");
                }
                else
                {
                    sb.Append(string.Format("复制失败：{0}", returnValue));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 更改表格名称
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string modifyTableNameApp()
        {
            // Renames a table within the same schema. The 0-count success rule is the same as for
            // copyTableApp.
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string originalTableName = this.HttpContext.Request.Form["originalTableName"].ToString();
            string newTableName = this.HttpContext.Request.Form["newTableName"].ToString();

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = "ALTER TABLE `" + escapeName(databaseName) + "`.`" + escapeName(originalTableName) + "` RENAME TO `" + escapeName(databaseName) + "`.`" + escapeName(newTableName) + "`";
            MySqlConnection conn = new MySqlConnection(conStr);
            try{
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0){
                    sb.Append("修改成功！");
                }
                else{
                    sb.Append(string.Format("修改失败：{0}", returnValue));
                }
            }
            catch (Exception e){
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 删除表格
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string deleteTableApp()
        {
            // Drops the posted table. As with the other DDL actions, a count of 0 is reported as
            // success.
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string originalTableName = this.HttpContext.Request.Form["originalTableName"].ToString();

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = "DROP TABLE `" + escapeName(databaseName) + "`.`" + escapeName(originalTableName) + "`";
            MySqlConnection conn = new MySqlConnection(conStr);
            try{
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0)
                {
                    sb.Append("删除成功！");
                }
                else
                {
                    sb.Append(string.Format("删除失败：{0}", returnValue));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 新建表格
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string insertTableApp()
        {
            // dataFields is a JSON array of objects with fieldName, dataType, PK and NN. Fields
            // are marked primary key or not null only when PK or NN is exactly the string "true".
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string newTableName = this.HttpContext.Request.Form["newTableName"].ToString();
            string fieldInputs = this.HttpContext.Request.Form["dataFields"].ToString();
            newTablePara[] allInfo = JsonConvert.DeserializeObject<newTablePara[]>(fieldInputs);

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            StringBuilder allField1 = new StringBuilder();
            StringBuilder allField = new StringBuilder();
            int i = 0;
            for (i = 0; i<allInfo.Length; i++)
            {
                string notNull = allInfo[i].NN == "true" ? "NOT NULL" : "NULL";
                // Every column definition gets a trailing comma. For example, id INT with PK and
                // NN, plus name VARCHAR(20), gives "`id` INT NOT NULL,`name` VARCHAR(20) NULL,".
                allField1.Append("`" + escapeName(allInfo[i].fieldName) + "` " + allInfo[i].dataType + " " + notNull + ",");
                if (allInfo[i].PK == "true")
                {
                    allField.Append("`" + escapeName(allInfo[i].fieldName) + "`,");
                }
            }
            string query;
            // Without a primary key, the last comma is cut from the column list. At least one
            // field is needed, because an empty list makes that cut throw outside any try.
            if (allField.ToString() == "")
            {
                allField1.Remove(allField1.Length - 1, 1);
                query = string.Format("CREATE TABLE `{0}`.`{1}`({2})", escapeName(databaseName), escapeName(newTableName), allField1);
            }
            else 
            {
                // With a primary key, the column list keeps its trailing comma so that it can be
                // followed by the key clause, giving "(… NULL, PRIMARY KEY (`id`))".
                allField.Remove(allField.Length - 1, 1);
                query = string.Format("CREATE TABLE `{0}`.`{1}`({2} PRIMARY KEY ({3}))", escapeName(databaseName), escapeName(newTableName), allField1, allField);
            }

            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0)
                {
                    sb.Append("修改成功！");
                }
                else
                {
                    sb.Append(string.Format("修改失败：{0}", returnValue));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 删除字段
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string deleteFieldApp()
        {
            // Drops one column from the posted table. A count of 0 is reported as success.
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string tableName = this.HttpContext.Request.Form["tableName"].ToString();
            string originalFieldName = this.HttpContext.Request.Form["originalFieldName"].ToString();

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = "ALTER TABLE `" + escapeName(databaseName) + "`.`" + escapeName(tableName) + "` DROP COLUMN `" + escapeName(originalFieldName) + "`";
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0)
                {
                    sb.Append("删除字段成功！");
                }
                else
                {
                    sb.Append(string.Format("删除字段失败：{0}", returnValue));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 新建字段
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string insertFieldApp()
        {
            // Adds a column of the posted type directly after the column named in fieldPosition.
            // fieldNN exactly "true" makes it NOT NULL.
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string tableName = this.HttpContext.Request.Form["tableName"].ToString();
            string newFieldName = this.HttpContext.Request.Form["newFieldName"].ToString();
            string fieldPosition = this.HttpContext.Request.Form["fieldPosition"].ToString();
            string fieldDatatype = this.HttpContext.Request.Form["fieldDatatype"].ToString();
            string fieldNN = this.HttpContext.Request.Form["fieldNN"].ToString();
            string notNull = fieldNN == "true"? "NOT NULL" : "NULL";

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = "ALTER TABLE `" + escapeName(databaseName) + "`.`" + escapeName(tableName) + "` ADD COLUMN `" + escapeName(newFieldName) + "` " + fieldDatatype + " " + notNull + " AFTER `" + escapeName(fieldPosition) + "`";
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0)
                {
                    sb.Append("添加字段成功！");
                }
                else
                {
                    sb.Append(string.Format("添加字段失败：{0}", returnValue));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 修改字段
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string modifyFieldApp()
        {
            // CHANGE COLUMN renames the original column to newFieldName and sets its type and
            // nullability in one step. Passing the same name for both only redefines the column.
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string tableName = this.HttpContext.Request.Form["tableName"].ToString();
            string newFieldName = this.HttpContext.Request.Form["newFieldName"].ToString();
            string originalFieldName = this.HttpContext.Request.Form["originalFieldName"].ToString();
            string fieldDatatype = this.HttpContext.Request.Form["fieldDatatype"].ToString();
            string fieldNN = this.HttpContext.Request.Form["fieldNN"].ToString();
            string notNull = fieldNN == "true" ? "NOT NULL" : "NULL";

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = "ALTER TABLE `" + escapeName(databaseName) + "`.`" + escapeName(tableName) + "` CHANGE COLUMN `" + escapeName(originalFieldName) + "` `" + escapeName(newFieldName) + "` " + fieldDatatype + " " + notNull;
            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 0)
                {
                    sb.Append("修改字段成功！");
                }
                else
                {
                    sb.Append(string.Format("修改字段失败：{0}", returnValue));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 记录查询
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string queryRecordsApp()
        {
            // Returns the rows whose id equals the posted recordID, in the same titles/rows shape
            // as loadRecords, including the "no data" form when nothing matches.
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string tableName = this.HttpContext.Request.Form["tableName"].ToString();
            string recordID = this.HttpContext.Request.Form["recordID"].ToString();
            StringBuilder sb = new StringBuilder();

            string query = "SELECT * FROM `" + escapeName(databaseName) + "`.`" + escapeName(tableName) + "` WHERE id=@id";
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try{
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@id", recordID);
                MySqlDataAdapter returnValue = new MySqlDataAdapter(myCommand);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();
                myCommand.Dispose();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    string[] titles = new string[columnNumber];
                    for (int i = 0; i < columnNumber; i++)
                    {
                        titles[i] = returnResult.Tables[0].Columns[i].ColumnName;
                    }
                    var realData = new Dictionary<string, object>();
                    realData.Add("titles", titles);
                    realData.Add("rows", "no data");
                    sb.Append(JsonConvert.SerializeObject(realData));
                }
                else
                {
                    int i, j, k;
                    string[] titles = new string[columnNumber];
                    string[][] rows = new string[rowNumber][];
                    for (i = 0; i < columnNumber; i++)
                    {
                        titles[i] = returnResult.Tables[0].Columns[i].ColumnName;
                    }
                    for (k = 0; k < rowNumber; k++)
                    {
                        rows[k] = new string[columnNumber];
                        for (j = 0; j < columnNumber; j++)
                        {
                            rows[k][j] = returnResult.Tables[0].Rows[k][j].ToString();
                        }
                    }

                    var realData = new Dictionary<string, object>();
                    realData.Add("titles", titles);
                    realData.Add("rows", rows);

                    sb.Append(JsonConvert.SerializeObject(realData));
                }
            }
            catch (Exception e){
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();

        }

        /// <summary>
        /// 删除行
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string deleteRecordApp()
        {
            // Deletes the row with the posted id. Success is reported only when exactly one row
            // was removed.
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string tableName = this.HttpContext.Request.Form["tableName"].ToString();
            string recordID = this.HttpContext.Request.Form["recordID"].ToString();
            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = "DELETE FROM `" + escapeName(databaseName) + "`.`" + escapeName(tableName) + "` WHERE id=@id";
            MySqlConnection conn = new MySqlConnection(conStr);
            try{
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@id", recordID);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 1)
                {
                    sb.Append("删除记录成功！");
                }
                else
                {
                    sb.Append(string.Format("删除记录失败：{0}", returnValue));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 插入行
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string insertRecordApp()
        {
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string tableName = this.HttpContext.Request.Form["tableName"].ToString();
            // recordInputs is a JSON array of strings, one per table column in table order,
            // because the INSERT has no column list. An empty array makes the comma cut below
            // throw outside any try.
            string recordInputs = this.HttpContext.Request.Form["recordInputs"].ToString();
            string[] allInfo = JsonConvert.DeserializeObject<string[]>(recordInputs);
            int i;
            StringBuilder allField = new StringBuilder();
            List<object> recordValues = new List<object>();
            // Each value becomes a parameter, so ["1","a"] produces "VALUES(@p0,@p1)". MySQL
            // converts the strings to the column types.
            for (i = 0; i < allInfo.Length; i++)
            {
                allField.Append(addValue(recordValues, allInfo[i]) + ",");
            }
            allField.Remove(allField.Length - 1, 1);

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = string.Format("INSERT INTO `{0}`.`{1}` VALUES({2})", escapeName(databaseName), escapeName(tableName), allField);

            MySqlConnection conn = new MySqlConnection(conStr);
            try
            {
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                addParameters(myCommand, recordValues);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                // Success is reported only when exactly one row was added.
                if (returnValue == 1)
                {
                    sb.Append("添加记录成功！");
                }
                else
                {
                    sb.Append(string.Format("添加记录失败：{0}", returnValue));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 修改行
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string modifyRecordApp()
        {
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string tableName = this.HttpContext.Request.Form["tableName"].ToString();
            // recordInputs and fieldInputs are parallel JSON string arrays: value i is assigned to
            // column fieldInfo[i]. fieldInfo must have at least as many entries as allInfo.
            string recordInputs = this.HttpContext.Request.Form["recordInputs"].ToString();//用 string 对象接收数据
            string recordID = this.HttpContext.Request.Form["recordID"].ToString();
            string[] allInfo = JsonConvert.DeserializeObject<string[]>(recordInputs);   //反序列化
            string fieldInputs = this.HttpContext.Request.Form["fieldInputs"].ToString();
            string[] fieldInfo = JsonConvert.DeserializeObject<string[]>(fieldInputs);   //反序列化
            int i;
            StringBuilder allValue = new StringBuilder();
            List<object> recordValues = new List<object>();
            for (i = 0; i < allInfo.Length; i++)
            {
                // Column names are escaped and backquoted while values are parameters, so two
                // fields give "`a`=@p0,`b`=@p1".
                allValue.Append("`" + escapeName(fieldInfo[i]) + "`=" + addValue(recordValues, allInfo[i]) + ",");
            }
            allValue.Remove(allValue.Length - 1, 1);

            StringBuilder sb = new StringBuilder();
            string conStr = WebConStr.GetConnStr();
            string query = string.Format("UPDATE `{0}`.`{1}` SET {2} WHERE id=@id", escapeName(databaseName), escapeName(tableName), allValue);
            MySqlConnection conn = new MySqlConnection(conStr);
            try{
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                addParameters(myCommand, recordValues);
                // @id is added after the @p values and does not collide with them, since
                // addParameters uses only the @p prefix.
                myCommand.Parameters.AddWithValue("@id", recordID);
                int returnValue = myCommand.ExecuteNonQuery();
                conn.Close();
                myCommand.Dispose();
                if (returnValue == 1)
                {
                    sb.Append("修改记录成功！");
                }
                else
                {
                    sb.Append(string.Format("修改记录失败：{0}", returnValue));
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 记录查询범위
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string queryRecordsInRange()
        {
            // Returns the rows whose id lies between idOP and idED, both ends included, in the
            // titles/rows shape with the "no data" form for an empty result.
            string databaseName = this.HttpContext.Request.Form["databaseName"].ToString();
            string tableName = this.HttpContext.Request.Form["tableName"].ToString();
            string idOP = this.HttpContext.Request.Form["idOP"].ToString();
            string idED = this.HttpContext.Request.Form["idED"].ToString();
            StringBuilder sb = new StringBuilder();

            string query = "SELECT * FROM `" + escapeName(databaseName) + "`.`" + escapeName(tableName) + "` WHERE id BETWEEN @idOP AND @idED";
            string conStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(conStr);
            try{
                conn.Open();
                MySqlCommand myCommand = new MySqlCommand(query, conn);
                myCommand.Parameters.AddWithValue("@idOP", idOP);
                myCommand.Parameters.AddWithValue("@idED", idED);
                MySqlDataAdapter returnValue = new MySqlDataAdapter(myCommand);
                DataSet returnResult = new DataSet();
                returnValue.Fill(returnResult);
                conn.Close();
                myCommand.Dispose();

                int columnNumber = returnResult.Tables[0].Columns.Count;
                int rowNumber = returnResult.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    string[] titles = new string[columnNumber];
                    for (int i = 0; i < columnNumber; i++)
                    {
                        titles[i] = returnResult.Tables[0].Columns[i].ColumnName;
                    }
                    var realData = new Dictionary<string, object>();
                    realData.Add("titles", titles);
                    realData.Add("rows", "no data");
                    sb.Append(JsonConvert.SerializeObject(realData));
                }
                else
                {
                    int i, j, k;
                    string[] titles = new string[columnNumber];
                    string[][] rows = new string[rowNumber][];
                    for (i = 0; i < columnNumber; i++)
                    {
                        titles[i] = returnResult.Tables[0].Columns[i].ColumnName;
                    }
                    for (k = 0; k < rowNumber; k++)
                    {
                        rows[k] = new string[columnNumber];
                        for (j = 0; j < columnNumber; j++)
                        {
                            rows[k][j] = returnResult.Tables[0].Rows[k][j].ToString();
                        }
                    }

                    var realData = new Dictionary<string, object>();
                    realData.Add("titles", titles);
                    realData.Add("rows", rows);

                    sb.Append(JsonConvert.SerializeObject(realData));
                }
            }
            catch (Exception e){
                conn.Close();
                string result = e.Message;
                sb.Append(result);
            }
            return sb.ToString();

        }

        /// <summary>
        /// Shape of one entry of insertTableApp's dataFields JSON. PK and NN are strings compared
        /// against "true".
        /// </summary>
        private class newTablePara {
            public string fieldName { get; set; }
            public string dataType { get; set; }
            public string PK { get; set; }
            public string NN { get; set; }
        }

        /// <summary>
        /// One line of loadThresholdOnload's reply. useDefined1 to useDefined8 are found by name
        /// through reflection, so they must stay public fields with exactly these names.
        /// </summary>
        public class thresholdAxisInfo
        {
            public string axisNumber;
            public string deviceName;
            public string axisName;
            public string DOType;
            public string useDefined1;
            public string useDefined2;
            public string useDefined3;
            public string useDefined4;
            public string useDefined5;
            public string useDefined6;
            public string useDefined7;
            public string useDefined8;
        }

        /// <summary>
        /// One featurelfconfig row. It is built from the database by loadThresholdConfig and from
        /// the form by updateThresholdConfig, and its public fields are serialized as-is.
        /// </summary>
        public class ThresholdConfig
        {
            public string deviceName;
            public string axisName;
            public string date;
            /// <summary>
            /// The list holds at most eight entries when written, matching the eight column groups
            /// of the table.
            /// </summary>
            public List<Data> data = new List<Data>();
            /// <summary>
            /// One threshold point. table "UD" or anything else decides whether 4 or 9 is added to
            /// index when storing and subtracted when reading.
            /// </summary>
            public class Data
            {
                public string table;
                public int index;
                public float data;
                public int function;
            }
        }

        /// <summary>
        /// Holds the localized reply texts used across the controller. Callers pick a row by fixed
        /// index and a column by sysLan.
        /// </summary>
        private class nameArr
        {
            /// <summary>
            /// Column 0 is Chinese and column 1 English, so sysLan must be 0 or 1. The row numbers
            /// used by the actions refer to positions in this list, so inserting a row shifts every
            /// later message.
            /// </summary>
            public static string[,] titles =
            {
                {"授权码已经录入！" , "The license code has been entered!"},
                {"授权码录入错误！", "License code input error!"},
                {"更新设备配置表失败！", "Failed to update device configuration table!"},
                {"清空设备配置表失败！", "Failed to clear device configuration table!"},
                {"更新asset配置表失败！", "Failed to update the asset configuration table!" },
                {"更新ip_address配置表失败！", "Update iP_ address configuration table failed!" },
                {"设备配置成功！", "Device configuration successful!"},
                {"Trace配置成功！", "Trace configuration successful!" },
                {"Trace配置错误！","Trace configuration error!" },
                {"启动数据采集" , "Start data collection "},
                {"停止数据采集","Stop data collection " },
                {"命令发送失败！",": command sending failed!"},
                {"命令发送成功！", ": command sent successfully!" },
                {"通信协议配置错误！", "Communication protocol configuration error!" },
                {"通信协议配置成功！", "Communication protocol configuration successful!<br>" },
                {"通信参数配置成功！", "Successfully configured communication parameters!" },
                {"通信参数配置错误！", "Communication parameter configuration error!" },
                {"自定义参数配置成功！", "Successfully configured user-defined parameters!" },
                {"自定义参数配置失败！", "User-defined parameter configuration failed!" },
                {"自定义参数配置错误！无法更新UpdateFlag." , "User-defined parameter configuration error! Unable to update UpdateFlag" },
                {"自定义参数配置错误！", "User-defined parameter configuration error!" },
                {"清空配置数据错误！", "Error clearing configuration data!" },
                {"超限阈值配置成功！", "Successfully configured limit threshold!" },
                {"超限阈值配置错误！", "Configuration error in limit threshold!" },
                {"系统语言设置成功！" ,"Successfully set the system language!"},
                {"系统语言设置错误！", "System language setting error!" },
                {"更新motor.asset配置表失败！", "Failed to update the motor.asset configuration table!" },
                {"清空motor.asset配置表失败！", "Failed to clear motor.asset configuration table!" },
                {"保存设置项成功！" ,"Successfully save the settings!"},
                {"保存设置项错误！", "Can not save the settings!" },
                {"更新设置项成功！" ,"Successfully update the settings!"},
                {"更新设置项错误！", "Can not update the settings!" },
                {"点检参数配置成功！", "Successfully configured inspection parameters!" },
                {"点检参数配置错误！", "Inspection parameter configuration error!" },
                {"表盘参数配置成功！", "Successfully configured gauge board parameters!" },
                {"表盘参数配置错误！", "Gauge board parameter configuration error!" },
                {"分析功能配置成功！", "Successfully configured Analysis function!" },
                {"分析功能配置错误！", "Analysis function configuration error!" }
            };
        }
    }
}
