/*
 * Serves the report page: each POST action reads a language flag, a year, a month and a device
 * list from the form, queries MySQL once or more per device, and returns a JSON object with a
 * "titles" array and a "rows" array of string arrays. The plain actions read precomputed figures
 * from healthreport, while the variants ending in 0 derive the same columns from datarecord and
 * faultrecord by matching the date text against the period. Each action creates one connection and
 * opens and closes it around every Fill, binding device and period values through addQueryParams.
 * Error messages or "no Data" are appended ahead of the JSON in the same response string.
 * loadSuggestions reuses loadStatusOverviewInt and strips that prefix before parsing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MySqlConnector;

namespace InverterEdgeV4Core.Controllers
{
    /// <summary>
    /// The route template makes each public method reachable as Report/&lt;methodName&gt;, for
    /// example POST Report/loadKPIInfo. Because the actions return String rather than a result
    /// object, the JSON goes out as plain text and the client has to parse it itself.
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    public class ReportController : Controller
    {
        /// <summary>
        /// Builds the asset table for the selected inverters: number, inverter, device type,
        /// firmware version, order number, serial number and a production date derived from the
        /// serial number. The rows follow the database ID order, not the order of the request.
        /// </summary>
        [HttpPost]
        public String loadBasicInfo()
        {
            // A value of 0 selects the Chinese titles and any other number selects English. A
            // missing field casts to a null string, which Convert.ToInt32 turns into 0.
            // Non-numeric text throws before the try below, so the whole request fails.
            int sysLan = Convert.ToInt32((String)HttpContext.Request.Form["sysLan"]);     //语言
            String allDevice = (String)HttpContext.Request.Form["allDevice"].ToString(); //传过来拼完的字符串 allDevice = peiqi1:ZCB1_1^peiqi1:ZCB1_2^peiqi1:ZCB2_1 
            // Each entry is a "device:inverter" pair that is compared with the first two columns
            // of the query result.
            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息
            StringBuilder strBuilder = new StringBuilder("");
            String[] titles;
            if (sysLan == 0)
            {
                titles = new String[] { "序号", "变频器", "设备类型", "版本", "订货号", "序列号","出厂时间" };
            }
            else {
                titles = new String[] { "NO.", "Inverter", "Device Type", "Version", "Order Number", "Serial Number" ,"Manufacturing Date"};
            }

            // The query returns every asset row whose 传动对象类型 is not one of the listed types; the
            // filtering to the selected devices happens in C# below. That is why the output order
            // follows ID rather than the order of allDevice.
            String sqlStr = "SELECT 设备名称,变频器名称,设备类型,firmware版本,装置订货号,装置序列号 FROM assetrecord WHERE 传动对象类型 NOT IN ('S120CU', 'ALM', 'BLM', 'SLM', 'G150CU') ORDER BY ID";
            String cnString = WebConStr.GetConnStr();
            // One connection serves the whole request. Open on an already open connection throws,
            // so every Open in this class is paired with a Close before the next query.
            MySqlConnection mycn = new MySqlConnection(cnString);
            try
            {
                mycn.Open();
                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, mycn);
                DataSet ds = new DataSet();
                da.Fill(ds);
                // The data is fully copied into ds by Fill, so the connection can be released
                // before the rows are processed.
                mycn.Close();
                int colCount = ds.Tables[0].Columns.Count;
                int rowCount = ds.Tables[0].Rows.Count;
                // When the asset table has no rows at all, the response is only the text "no Data"
                // with no JSON, and the client must cope with that shape.
                if (rowCount <= 0)
                {
                    strBuilder.Append("no Data");
                }
                else
                {
                    int i, j, k, l;
                    int rowNum = 0;

                    // firstLine holds the same strings as titles; it is what gets serialized under
                    // "titles".
                    String[] firstLine = new String[titles.Length];
                    // There is one slot for each selected device. Slots that no asset row fills
                    // stay null and serialize as JSON null. Because rowNum fills from index 0
                    // upward, those null slots sit at the end of the array.
                    String[][] contents = new string[devicesSelected.Length][];

                    for (i = 0; i < titles.Length; i++)
                    {
                        firstLine[i] = titles[i];
                    }
                    // The outer loop walks the database rows and the inner loop walks the
                    // selection. The break after a match means each asset row produces at most one
                    // output row, even if the same pair appears twice in allDevice.
                    for (k = 0; k < rowCount; k++)
                    {
                        for (l = 0; l < devicesSelected.Length; l++)
                        {
                            // An entry without ':' makes device[1] throw here. This is inside the
                            // try, so the caught message becomes the whole response.
                            String[] device = devicesSelected[l].Split(':');//可能需要拼接字符
                            if (device[0] == ds.Tables[0].Rows[k][0].ToString() && device[1] == ds.Tables[0].Rows[k][1].ToString())
                            {

                                contents[rowNum] = new string[titles.Length];
                                // The number shown is the 1-based position among the matched rows,
                                // not the entry's index in allDevice.
                                contents[rowNum][0] = (rowNum + 1).ToString();
                                // With six selected columns colCount is 6, so j runs from 0 to 4
                                // and copies database columns 1 to 5 (inverter name through serial
                                // number) into cells 1 to 5. Database column 0 (the device name)
                                // is not copied, because cell 0 holds the row number.
                                for (j = 0; j < colCount - 1; j++)
                                {
                                    contents[rowNum][j + 1] = ds.Tables[0].Rows[k][j + 1].ToString();  //先把有相应变频器名的设备信息写好
                                }
                                // Column 5 is 装置序列号. The date derived from it goes into cell
                                // colCount, which is index 6, matching the seventh title.
                                String productionDate = calcProductionDate(ds.Tables[0].Rows[k][5].ToString());
                                contents[rowNum][colCount] = productionDate;
                                rowNum++;
                                break;
                            }
                        }
                    }

                    // Every action in this class serializes this same shape:
                    // {"titles":[...],"rows":[[...],...]}.
                    var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", firstLine },
                            {"rows", contents }
                        };

                    strBuilder.Append(JsonSerializer.Serialize(jsonResult));


                }
            }
            catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }




            // The result is one of three things: the JSON, the text "no Data", or an exception
            // message alone. The JSON is only appended when the try body completes.
            return strBuilder.ToString();
        }
        /// <summary>
        /// A typed view of the JSON produced by loadStatusOverviewInt, used by loadSuggestions to
        /// read back the rows. Default System.Text.Json deserialization is case-sensitive, so the
        /// property names must stay exactly "titles" and "rows" to match the serialized dictionary
        /// keys.
        /// </summary>
        private class kpiStatus
        {
            public string[] titles { get; set; }
            public string[][] rows { get; set; }

        }
        /// <summary>
        /// For each selected device, this reads the four current-period scores and their stored
        /// change values from healthreport. Each score becomes a cell of the form
        /// "&lt;trend&gt;^&lt;percent&gt;%", where the trend letter comes only from the sign of the
        /// stored change.
        /// </summary>
        [HttpPost]
        public String loadStatusOverview()
        {

            int sysLan = Convert.ToInt32((String)HttpContext.Request.Form["sysLan"]);     //语言
            // Year and month stay strings and are bound as query parameters. A month of "0"
            // selects the yearly report.
            String tYear = (String)HttpContext.Request.Form["tYear"].ToString(); //年
            String tMonth = (String)HttpContext.Request.Form["tMonth"].ToString(); //月
            String allDevice = (String)HttpContext.Request.Form["allDevice"].ToString(); //传过来拼完的字符串 allDevice = peiqi1:ZCB1_1^peiqi1:ZCB1_2^peiqi1:ZCB2_1 
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);
            String[] titles;
            if (sysLan == 0)
            {
                titles = new String[] { "序号", "变频器", "综合健康度指标", "利用率指标", "运行质量", "运行性能" };
            }
            else {
                titles = new String[] { "NO.", "Inverter", "Comprehensive Health Indicators", "Utilization", "Operation Quality", "Operational Performance" };
            }


            //从表格取 需要判断是月/年报 
            String sqlStr = "SELECT 综合健康度指标, 可用率, 运行质量, 运行性能, 综合健康度指标环比, 可用率环比, 运行质量环比, 运行性能环比 FROM healthreport";

            String queryStat1 = "";  //拼字符串
            String queryStat2 = "";    //拼上月
            String sqlSt = "";
            String sqlSt1 = "";

            // Yearly rows are picked by year plus 报告类型 = '1'. Monthly rows are picked by year plus
            // 日期_m.
            if (tMonth == "0")  //年报表
            {
                queryStat1 = "AND 日期_y =@tYear AND 报告类型 = '1'";
            }
            else //月报表
            {
                queryStat1 = "AND 日期_y =@tYear AND 日期_m = @tMonth";
            }

            // The same "device:inverter" list as in loadBasicInfo. Each entry is rendered as one
            // row, in request order.
            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int deviceNum = devicesSelected.Length;

            String[] firstLine = new String[titles.Length];
            // One slot per device in request order. A device with no matching healthreport row
            // keeps a null slot.
            String[][] contents = new string[deviceNum][];
            int i, j;

            for (i = 0; i < titles.Length; i++)
            {
                firstLine[i] = titles[i];
            }

            for (i = 0; i < deviceNum; i++)  //遍历每个变频组合
            {
                // This split runs outside the try, so an entry without ':' throws at [1] and fails
                // the whole request rather than a single row.
                String[] deviceNumber = devicesSelected[i].Split(':');
                String devNo = deviceNumber[0];
                String changNo = deviceNumber[1];
                // The device and inverter names are never inserted into the text. They reach the
                // query as @devNo and @changNo, which addQueryParams binds.
                String cutQuery = " WHERE 设备名称=@devNo AND 变频器名称=@changNo ";
                // The leading and trailing spaces of cutQuery and the leading AND of queryStat1
                // join into one WHERE clause, for example "... FROM healthreport WHERE 设备名称=@devNo
                // AND 变频器名称=@changNo AND 日期_y =@tYear AND 日期_m = @tMonth".
                sqlSt = sqlStr + cutQuery + queryStat1;
                sqlSt1 = sqlStr + cutQuery + queryStat2;




                String[] KPIstat = new String[] { "0", "0", "0", "0" };
                try
                {
                    // The connection is reopened for each device. The finally block below closes
                    // it even when Fill throws, so the next iteration's Open does not fail.
                    mycn.Open();
                    MySqlDataAdapter da0 = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da0, devNo, changNo, tYear, tMonth);
                    DataSet ds0 = new DataSet();
                    da0.Fill(ds0);
                    mycn.Close();
                    int colCount = ds0.Tables[0].Columns.Count;
                    int rowCount = ds0.Tables[0].Rows.Count;
                    // When no row matches, "no Data" is appended ahead of the JSON, contents[i]
                    // stays null, and the loop moves on to the next device.
                    if (rowCount <= 0)
                    {
                        strBuilder.Append("no Data");
                    }
                    else
                    {

                        contents[i] = new string[titles.Length];
                        contents[i][0] = (i + 1).ToString();
                        contents[i][1] = devicesSelected[i];
                        // Only the first returned row is used if several rows match the period.
                        for (j = 0; j < 4; j++)
                        {
                            // A NULL score reads as an empty string through DBNull.ToString. It is
                            // shown as "-" with no trend prefix, so such a cell contains no '^'.
                            if (ds0.Tables[0].Rows[0][j].ToString() == "")
                            {
                                contents[i][j + 2] = "-";
                            }
                            else
                            {
                                // Scores are stored as fractions and are shown as whole
                                // percentages. For example, 0.874 becomes 87.4 and then 87.
                                // Math.Round rounds halves to even by default, so 0.125 becomes
                                // 12.5 and then 12.
                                double tmpNum = Convert.ToDouble(ds0.Tables[0].Rows[0][j].ToString());
                                tmpNum = tmpNum * 100;
                                tmpNum=Math.Round(tmpNum, 0); //四舍五入 保留整数

                                double tmpNumChain;
                                // A missing change value, or one stored as "-", counts as 0 and
                                // produces the neutral "n" trend.
                                if (ds0.Tables[0].Rows[0][j + 4].ToString() == "" || ds0.Tables[0].Rows[0][j + 4].ToString() == "-")
                                {
                                    tmpNumChain = 0;
                                }
                                else {
                                    tmpNumChain = Convert.ToDouble(ds0.Tables[0].Rows[0][j + 4].ToString());
                                }


                                //up：环比上升  
                                if (tmpNumChain > 0)
                                {

                                    // Only the sign of the stored change decides the letter. A
                                    // change of 0.05 gives "u^87%", -0.02 gives "d^87%", and 0
                                    // gives "n^87%". The size of the change is not shown.
                                    contents[i][j + 2] = "u^" + tmpNum.ToString()+"%";
                                }
                                //down：环比下降
                                else if (tmpNumChain < 0)
                                {
                                    contents[i][j + 2] = "d^" + tmpNum.ToString() + "%";
                                }
                                else {    //normal：环比0，没数据，处理为本期数
                                   
                                    contents[i][j + 2] = "n^" + tmpNum.ToString() + "%";
                                }
                            }
                        }
                    }

                }
                catch (Exception e) { string a = e.Message; strBuilder.Append(a); }
                finally { mycn.Close(); }
            }
            // The JSON is appended after any "no Data" or error text collected in the loop, so the
            // response body can begin with non-JSON text.
            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", firstLine },
                            {"rows", contents }
                        };


            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }

        /// <summary>
        /// Same table as loadStatusOverview, but the trend is computed rather than stored. It
        /// fetches the previous period's four scores and compares each current score with them.
        /// </summary>
        [HttpPost]
        public String loadStatusOverview1()
        {

            int sysLan = Convert.ToInt32((String)HttpContext.Request.Form["sysLan"]);     //语言
            String tYear = (String)HttpContext.Request.Form["tYear"].ToString(); //年
            String tMonth = (String)HttpContext.Request.Form["tMonth"].ToString(); //月
            String allDevice = (String)HttpContext.Request.Form["allDevice"].ToString(); //传过来拼完的字符串 allDevice = peiqi1:ZCB1_1^peiqi1:ZCB1_2^peiqi1:ZCB2_1 
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);
            String[] titles;
            if (sysLan == 0)
            {
                titles = new String[] { "序号", "变频器", "综合健康度指标", "利用率指标", "运行质量", "运行性能" };
            }
            else
            {
                titles = new String[] { "NO.", "Inverter", "Comprehensive Health Indicators", "Utilization", "Operation Quality", "Operational Performance" };
            }


            //从表格取 需要判断是月/年报 
            String sqlStr = "SELECT 综合健康度指标, 可用率, 运行质量, 运行性能 FROM healthreport";

            String queryStat1 = "";  //拼字符串
            String queryStat2 = "";    //拼上月
            String sqlSt = "";
            String sqlSt1 = "";

            if (tMonth == "0")  //年报表
            {
                queryStat1 = "AND 日期_y =@tYear AND 报告类型 = '1'";
                // The previous year is written into the clause as a quoted literal, for example
                // 2024 gives '2023'. Convert.ToInt32 here runs before any try, so a non-numeric
                // year fails the request.
                int tYear0 = Convert.ToInt32(tYear);
                --tYear0;
                queryStat2 = String.Format("AND 日期_y ='{0}' AND 报告类型 = '1'", tYear0);
            }
            else //月报表
            {
                queryStat1 = "AND 日期_y =@tYear AND 日期_m = @tMonth";
                int tYear0 = Convert.ToInt32(tYear);
                int tMonth0 = Convert.ToInt32(tMonth);
                // The month steps back by one and wraps across the year. Month "1" becomes 0,
                // which turns into year-1 and month 12. Month "3" becomes 2.
                --tMonth0;
                if (tMonth0 == 0)
                {
                    --tYear0;
                    tMonth0 = 12;
                }
                // Zero padding gives two digits, so month 2 is written as '02' and month 11 as
                // '11'.
                String tmpMonth0 = tMonth0 > 9 ? tMonth0.ToString() : "0" + tMonth0.ToString(); //上月的月份
                queryStat2 = String.Format("AND 日期_y ='{0}' AND 日期_m = '{1}'", tYear0, tmpMonth0);  //上月数据
            }

            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int deviceNum = devicesSelected.Length;

            String[] firstLine = new String[titles.Length];
            String[][] contents = new string[deviceNum][];
            int i, j;

            for (i = 0; i < titles.Length; i++)
            {
                firstLine[i] = titles[i];
            }

            for (i = 0; i < deviceNum; i++)  //遍历每个变频组合
            {
                String[] deviceNumber = devicesSelected[i].Split(':');
                String devNo = deviceNumber[0];
                String changNo = deviceNumber[1];
                String cutQuery = " WHERE 设备名称=@devNo AND 变频器名称=@changNo ";
                sqlSt = sqlStr + cutQuery + queryStat1;
                sqlSt1 = sqlStr + cutQuery + queryStat2;




                // KPIstat holds the previous period's scores as text. It starts at "0" for each
                // score and keeps those values when the previous-period query returns no row, so
                // the comparisons then run against 0.
                String[] KPIstat = new String[] { "0", "0", "0", "0" };
                try
                {
                    mycn.Open();
                    // The previous-period query (sqlSt1) runs first, so that KPIstat is filled
                    // before the current values are rendered.
                    MySqlDataAdapter da0 = new MySqlDataAdapter(sqlSt1, mycn);
                    addQueryParams(da0, devNo, changNo, tYear, tMonth);
                    DataSet ds0 = new DataSet();
                    da0.Fill(ds0);
                    mycn.Close();
                    int colCount = ds0.Tables[0].Columns.Count;
                    int rowCount = ds0.Tables[0].Rows.Count;
                    if (rowCount <= 0)
                    {
                        // A missing previous period adds "no Data" to the prefix but does not stop
                        // processing. The current period is still queried.
                        strBuilder.Append("no Data");
                    }
                    else
                    {
                        for (j = 0; j < 4; j++)
                        {
                            if (ds0.Tables[0].Rows[0][j].ToString() == "")
                            {
                                // A NULL previous score is marked "-", which later gives the
                                // current cell a "-" prefix instead of a trend letter.
                                KPIstat[j] = "-";
                            }
                            else {
                                KPIstat[j] = ds0.Tables[0].Rows[0][j].ToString();
                            }
                        }
                    }


                    // The second Open succeeds because the connection was closed right after the
                    // first Fill.
                    mycn.Open();
                    MySqlDataAdapter da = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da, devNo, changNo, tYear, tMonth);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    mycn.Close();
                    colCount = ds.Tables[0].Columns.Count;
                    rowCount = ds.Tables[0].Rows.Count;
                    if (rowCount <= 0)
                    {
                        strBuilder.Append("no Data");
                    }
                    else
                    {

                        contents[i] = new string[titles.Length];
                        contents[i][0] = (i + 1).ToString();
                        contents[i][1] = devicesSelected[i];
                        // The "-^-" and "<letter>^N%" forms both keep a '^', so every filled cell
                        // from this method splits into trend and value.
                        for (j = 0; j < colCount; j++)
                        {
                            if (ds.Tables[0].Rows[0][j].ToString() == "")
                            {
                                contents[i][j + 2] = "-^-";
                            }
                            else
                            {
                                double tmpNum0 = Convert.ToDouble(ds.Tables[0].Rows[0][j].ToString());
                                double tmpNum = tmpNum0 * 100;
                                tmpNum = Math.Round(tmpNum, 0); //四舍五入 保留整数

                                if (KPIstat[j] == "-")
                                {
                                    contents[i][j + 2] = "-^" + tmpNum.ToString()+"%";
                                }
                                else
                                {
                                    // The comparison uses the unrounded fractions. A current score
                                    // of 0.87 against a previous 0.87 counts as up, and 0.86
                                    // against 0.87 counts as down. Unlike loadStatusOverview,
                                    // there is no neutral "n" state here.
                                    double tmpNumChain = Convert.ToDouble(KPIstat[j]);


                                    //up：环比上升  
                                    if (tmpNum0 >= tmpNumChain)
                                    {

                                        contents[i][j + 2] = "u^" + tmpNum.ToString() + "%";
                                    }

                                    //down：环比下降
                                    else
                                    {
                                        contents[i][j + 2] = "d^" + tmpNum.ToString() + "%";
                                    }
                                }
                            }


                        }
                    }

                }
                catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }
            }
            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", firstLine },
                            {"rows", contents }
                        };


            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }

        /// <summary>
        /// Produces the same table as loadStatusOverview1, but each score is the average over the
        /// datarecord rows whose date text starts with the chosen period, compared against the
        /// average for the previous period.
        /// </summary>
        [HttpPost]
        public String loadStatusOverview0()
        {

            int sysLan = Convert.ToInt32((String)HttpContext.Request.Form["sysLan"]);     //语言
            String tYear = (String)HttpContext.Request.Form["tYear"].ToString(); //年
            String tMonth = (String)HttpContext.Request.Form["tMonth"].ToString(); //月
            String allDevice = (String)HttpContext.Request.Form["allDevice"].ToString(); //传过来拼完的字符串 allDevice = peiqi1:ZCB1_1^peiqi1:ZCB1_2^peiqi1:ZCB2_1 
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);
            String[] titles;
            if (sysLan == 0)
            {
                titles = new String[] { "序号", "变频器", "综合健康度指标", "利用率指标", "运行质量", "运行性能" };
            }
            else
            {
                titles = new String[] { "NO.", "Inverter", "Comprehensive Health Indicators", "Utilization", "Operation Quality", "Operational Performance" };
            }


            //从表格取 需要判断是月/年报 
            String sqlStr = "SELECT AVG(data54), AVG(data55), AVG(data56), AVG(data57) FROM datarecord";

            String queryStat1 = "";  //拼字符串
            String queryStat2 = "";    //拼上月
            String sqlSt = "";
            String sqlSt1 = "";

            if (tMonth == "0")  //年报表
            {
                // The yearly filter compares the first 4 characters of 日期 with the year. The
                // monthly filter compares the first 7 characters with @tPeriod, which is tYear +
                // "/" + tMonth. A month sent as "03" gives "2024/03", while "3" gives "2024/3",
                // which matches no 7-character prefix.
                queryStat1 = "AND SUBSTR(日期,1,4)=@tYear";
                int tYear0 = Convert.ToInt32(tYear);
                --tYear0;
                queryStat2 = "AND SUBSTR(日期,1,4)='" + tYear0.ToString() + "'";
            }
            else //月报表
            {
                queryStat1 = "AND SUBSTR(日期,1,7)=@tPeriod";
                int tYear0 = Convert.ToInt32(tYear);
                int tMonth0 = Convert.ToInt32(tMonth);
                --tMonth0;
                if (tMonth0 == 0)
                {
                    --tYear0;
                    tMonth0 = 12;
                }
                String tmpMonth0 = tMonth0 > 9 ? tMonth0.ToString() : "0" + tMonth0.ToString(); //上月的月份
                // The previous month is written as a literal such as '2023/12' for a January
                // request. Padding keeps it at 7 characters to line up with SUBSTR(日期,1,7).
                queryStat2 = "AND SUBSTR(日期,1,7)='" + tYear0.ToString() + "/" + tmpMonth0 + "'";
            }

            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int deviceNum = devicesSelected.Length;

            String[] firstLine = new String[titles.Length];
            String[][] contents = new string[deviceNum][];
            int i, j;

            for (i = 0; i < titles.Length; i++)
            {
                firstLine[i] = titles[i];
            }

            for (i = 0; i < deviceNum; i++)  //遍历每个变频组合
            {
                String[] deviceNumber = devicesSelected[i].Split(':');
                String devNo = deviceNumber[0];
                String changNo = deviceNumber[1];
                String cutQuery = " WHERE 设备名称=@devNo AND 变频器名称=@changNo ";
                sqlSt = sqlStr + cutQuery + queryStat1;
                sqlSt1 = sqlStr + cutQuery + queryStat2;




                String[] KPIstat = new String[] { "0", "0", "0", "0" };
                try
                {
                    mycn.Open();
                    MySqlDataAdapter da0 = new MySqlDataAdapter(sqlSt1, mycn);
                    addQueryParams(da0, devNo, changNo, tYear, tMonth);
                    DataSet ds0 = new DataSet();
                    da0.Fill(ds0);
                    mycn.Close();
                    int colCount = ds0.Tables[0].Columns.Count;
                    int rowCount = ds0.Tables[0].Rows.Count;
                    if (rowCount <= 0)
                    {
                        strBuilder.Append("no Data");
                    }
                    else
                    {
                        for (j = 0; j < 4; j++)
                        {
                            // A NULL average means the previous period had no matching rows. It
                            // becomes "-", and the current cell is then shown without a trend
                            // letter.
                            if (ds0.Tables[0].Rows[0][j].ToString() == "")
                            {
                                KPIstat[j] = "-";
                            }
                            else {
                                KPIstat[j] = ds0.Tables[0].Rows[0][j].ToString();
                            }
                        }
                    }


                    mycn.Open();
                    MySqlDataAdapter da = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da, devNo, changNo, tYear, tMonth);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    mycn.Close();
                    colCount = ds.Tables[0].Columns.Count;
                    rowCount = ds.Tables[0].Rows.Count;
                    if (rowCount <= 0)
                    {
                        strBuilder.Append("no Data");
                    }
                    else
                    {

                        contents[i] = new string[titles.Length];
                        contents[i][0] = (i + 1).ToString();
                        contents[i][1] = devicesSelected[i];
                        for (j = 0; j < colCount; j++)
                        {
                            if (ds.Tables[0].Rows[0][j].ToString() == "")
                            {
                                contents[i][j + 2] = "-^-";
                            }
                            else
                            {
                                // The averages are treated like the healthreport fractions: they
                                // are multiplied by 100 and rounded to a whole percentage for
                                // display. The unrounded value tmpNum0 is kept for the comparison.
                                double tmpNum0 = Convert.ToDouble(ds.Tables[0].Rows[0][j].ToString());
                                double tmpNum = tmpNum0 * 100;
                                tmpNum = Math.Round(tmpNum, 0); //四舍五入 保留整数

                                if (KPIstat[j] == "-")
                                {
                                    contents[i][j + 2] = "-^"+tmpNum.ToString()+"%";
                                }
                                else
                                {
                                    double tmpNumChain = Convert.ToDouble(KPIstat[j]);


                                    //up：环比上升  
                                    if (tmpNum0 >= tmpNumChain)
                                    {

                                        contents[i][j + 2] = "u^" + tmpNum.ToString() + "%";
                                    }

                                    //down：环比下降
                                    else
                                    {
                                        contents[i][j + 2] = "d^" + tmpNum.ToString() + "%";
                                    }
                                }
                            }


                        }
                    }

                }
                catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }
            }
            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", firstLine },
                            {"rows", contents }
                        };


            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }

        //无前半个月的状态综述表格 -- 返回字符串
        private String loadStatusOverviewInt(string tYear, string tMonth, string allDevice, int sysLan)
        {

            // Same query and cell format as loadStatusOverview, but the inputs come in as
            // arguments and the string is returned to loadSuggestions. The null rows and the "-"
            // or "x^N%" cells it produces are exactly what loadSuggestions parses.
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);
            String[] titles;
            if (sysLan == 0)
            {
                titles = new String[] { "序号", "变频器", "综合健康度指标", "利用率指标", "运行质量", "运行性能" };
            }
            else
            {
                titles = new String[] { "NO.", "Inverter", "Comprehensive Health Indicators", "Utilization", "Operation Quality", "Operational Performance" };
            }


            //从表格取 需要判断是月/年报 
            String sqlStr = "SELECT 综合健康度指标, 可用率, 运行质量, 运行性能, 综合健康度指标环比, 可用率环比, 运行质量环比, 运行性能环比 FROM healthreport";

            String queryStat1 = "";  //拼字符串
            String queryStat2 = "";    //拼上月
            String sqlSt = "";
            String sqlSt1 = "";

            // queryStat2 stays empty in this method; only the current-period clause is used.
            if (tMonth == "0")  //年报表
            {
                queryStat1 = "AND 日期_y =@tYear AND 报告类型 = '1'";
            }
            else //月报表
            {
                queryStat1 = "AND 日期_y =@tYear AND 日期_m = @tMonth";
            }

            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int deviceNum = devicesSelected.Length;

            String[] firstLine = new String[titles.Length];
            String[][] contents = new string[deviceNum][];
            int i, j;

            for (i = 0; i < titles.Length; i++)
            {
                firstLine[i] = titles[i];
            }

            for (i = 0; i < deviceNum; i++)  //遍历每个变频组合
            {
                String[] deviceNumber = devicesSelected[i].Split(':');
                String devNo = deviceNumber[0];
                String changNo = deviceNumber[1];
                String cutQuery = " WHERE 设备名称=@devNo AND 变频器名称=@changNo ";
                sqlSt = sqlStr + cutQuery + queryStat1;
                sqlSt1 = sqlStr + cutQuery + queryStat2;




                String[] KPIstat = new String[] { "0", "0", "0", "0" };
                try
                {
                    mycn.Open();
                    MySqlDataAdapter da = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da, devNo, changNo, tYear, tMonth);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    mycn.Close();
                    int colCount = ds.Tables[0].Columns.Count;
                    int rowCount = ds.Tables[0].Rows.Count;
                    // A device with no healthreport row keeps a null slot. loadSuggestions checks
                    // for that null and writes "-" for the device.
                    if (rowCount <= 0)
                    {
                        strBuilder.Append("no Data");
                    }
                    else
                    {

                        contents[i] = new string[titles.Length];
                        contents[i][0] = (i + 1).ToString();
                        contents[i][1] = devicesSelected[i];
                        for (j = 0; j < 4; j++)
                        {
                            if (ds.Tables[0].Rows[0][j].ToString() == "")
                            {
                                // This bare "-" has no '^'. loadSuggestions turns it into "-%",
                                // then "-", which fails its integer parse.
                                contents[i][j + 2] = "-";
                            }
                            else
                            {
                                double tmpNum = Convert.ToDouble(ds.Tables[0].Rows[0][j].ToString());
                                tmpNum = tmpNum * 100;
                                tmpNum = Math.Round(tmpNum, 0);

                                double tmpNumChain;
                                // An empty or "-" change value is treated as 0, so the cell gets
                                // the neutral "n" prefix but still carries a valid percentage.
                                if (ds.Tables[0].Rows[0][j + 4].ToString() == "" || ds.Tables[0].Rows[0][j + 4].ToString() == "-")
                                {
                                    tmpNumChain = 0;
                                }
                                else {
                                    tmpNumChain = Convert.ToDouble(ds.Tables[0].Rows[0][j + 4].ToString());
                                }


                                //up：环比上升  
                                if (tmpNumChain > 0)
                                {

                                    contents[i][j + 2] = "u^" + tmpNum.ToString()+"%";
                                }

                                //down：环比下降
                                else if (tmpNumChain < 0)
                                {
                                    contents[i][j + 2] = "d^" + tmpNum.ToString() + "%";
                                }
                                else {    //normal：环比0，没数据，处理为本期数
                                    contents[i][j + 2] = "n^" + tmpNum.ToString() + "%";
                                }
                            }
                        }
                    }

                }
                catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }
            }
            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", firstLine },
                            {"rows", contents }
                        };


            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }

        //无前半个月的状态综述表格 -- 返回字符串
        private String loadStatusOverviewInt0(string tYear, string tMonth, string allDevice, int sysLan)
        {
            // A helper form of loadStatusOverview0 that takes the period and device list as
            // arguments and returns the JSON string, with the same date-prefix averaging and
            // previous-period comparison.
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);
            String[] titles;
            if (sysLan == 0)
            {
                titles = new String[] { "序号", "变频器", "综合健康度指标", "利用率指标", "运行质量", "运行性能" };
            }
            else
            {
                titles = new String[] { "NO.", "Inverter", "Comprehensive Health Indicators", "Utilization", "Operation Quality", "Operational Performance" };
            }


            //从表格取 需要判断是月/年报 
            String sqlStr = "SELECT AVG(data54), AVG(data55), AVG(data56), AVG(data57) FROM datarecord";

            String queryStat1 = "";  //拼字符串
            String queryStat2 = "";    //拼上月
            String sqlSt = "";
            String sqlSt1 = "";

            if (tMonth == "0")  //年报表
            {
                queryStat1 = "AND SUBSTR(日期,1,4)=@tYear";
                int tYear0 = Convert.ToInt32(tYear);
                --tYear0;
                queryStat2 = "AND SUBSTR(日期,1,4)='" + tYear0.ToString() + "'";
            }
            else //月报表
            {
                queryStat1 = "AND SUBSTR(日期,1,7)=@tPeriod";
                int tYear0 = Convert.ToInt32(tYear);
                int tMonth0 = Convert.ToInt32(tMonth);
                --tMonth0;
                if (tMonth0 == 0)
                {
                    --tYear0;
                    tMonth0 = 12;
                }
                String tmpMonth0 = tMonth0 > 9 ? tMonth0.ToString() : "0" + tMonth0.ToString(); //上月的月份
                // Builds the previous-month literal, for example '2024/02' for a March request, to
                // match the 7-character date prefix.
                queryStat2 = "AND SUBSTR(日期,1,7)='" + tYear0.ToString() + "/" + tmpMonth0 + "'";
            }

            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int deviceNum = devicesSelected.Length;

            String[] firstLine = new String[titles.Length];
            String[][] contents = new string[deviceNum][];
            int i, j;

            for (i = 0; i < titles.Length; i++)
            {
                firstLine[i] = titles[i];
            }

            for (i = 0; i < deviceNum; i++)  //遍历每个变频组合
            {
                String[] deviceNumber = devicesSelected[i].Split(':');
                String devNo = deviceNumber[0];
                String changNo = deviceNumber[1];
                String cutQuery = " WHERE 设备名称=@devNo AND 变频器名称=@changNo ";
                sqlSt = sqlStr + cutQuery + queryStat1;
                sqlSt1 = sqlStr + cutQuery + queryStat2;




                String[] KPIstat = new String[] { "0", "0", "0", "0" };
                try
                {
                    mycn.Open();
                    MySqlDataAdapter da0 = new MySqlDataAdapter(sqlSt1, mycn);
                    addQueryParams(da0, devNo, changNo, tYear, tMonth);
                    DataSet ds0 = new DataSet();
                    da0.Fill(ds0);
                    mycn.Close();
                    int colCount = ds0.Tables[0].Columns.Count;
                    int rowCount = ds0.Tables[0].Rows.Count;
                    if (rowCount <= 0)
                    {
                        strBuilder.Append("no Data");
                    }
                    else
                    {
                        for (j = 0; j < 4; j++)
                        {
                            if (ds0.Tables[0].Rows[0][j].ToString() == "")
                            {
                                KPIstat[j] = "-";
                            }
                            else {
                                KPIstat[j] = ds0.Tables[0].Rows[0][j].ToString();
                            }
                        }
                    }


                    mycn.Open();
                    MySqlDataAdapter da = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da, devNo, changNo, tYear, tMonth);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    mycn.Close();
                    colCount = ds.Tables[0].Columns.Count;
                    rowCount = ds.Tables[0].Rows.Count;
                    if (rowCount <= 0)
                    {
                        strBuilder.Append("no Data");
                    }
                    else
                    {

                        contents[i] = new string[titles.Length];
                        contents[i][0] = (i + 1).ToString();
                        contents[i][1] = devicesSelected[i];
                        for (j = 0; j < colCount; j++)
                        {
                            if (ds.Tables[0].Rows[0][j].ToString() == "")
                            {
                                contents[i][j + 2] = "-^-";
                            }
                            else
                            {
                                double tmpNum0 = Convert.ToDouble(ds.Tables[0].Rows[0][j].ToString());
                                double tmpNum = tmpNum0 * 100;
                                tmpNum = Math.Round(tmpNum, 0);

                                if (KPIstat[j] == "-")
                                {
                                    contents[i][j + 2] = "-^" + tmpNum.ToString()+"%";
                                }
                                else
                                {
                                    double tmpNumChain = Convert.ToDouble(KPIstat[j]);


                                    //up：环比上升  
                                    if (tmpNum0 >= tmpNumChain)
                                    {

                                        contents[i][j + 2] = "u^" + tmpNum.ToString() + "%";
                                    }

                                    //down：环比下降
                                    else
                                    {
                                        contents[i][j + 2] = "d^" + tmpNum.ToString() + "%";
                                    }
                                }
                            }


                        }
                    }

                }
                catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }
            }
            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", firstLine },
                            {"rows", contents }
                        };


            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }

        /// <summary>
        /// Builds one maintenance-advice cell per device. Each of the four scores from the status
        /// overview is graded, and the matching advice text is fetched from the suggestion table
        /// for that score and grade.
        /// </summary>
        [HttpPost]
        public String loadSuggestions()
        {
            int sysLan = Convert.ToInt32((String)HttpContext.Request.Form["sysLan"]);     //语言
            String tYear = (String)HttpContext.Request.Form["tYear"].ToString(); //年
            String tMonth = (String)HttpContext.Request.Form["tMonth"].ToString(); //月
            String allDevice = (String)HttpContext.Request.Form["allDevice"].ToString(); //传过来拼完的字符串 allDevice = peiqi1:ZCB1_1^peiqi1:ZCB1_2^peiqi1:ZCB2_1 
            //对每个变频器编写相应的状态综述字符串，可以把无相关数字的也写成nodata
            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int rowNum = devicesSelected.Length;
            String[][] contents = new string[rowNum][];
            String[] titles;
            String[] targetText;
            String sugName;
            // The table name and the grade words from getTextIndex both follow sysLan, so a
            // Chinese request looks up Chinese grade keys in the Chinese table.
            if (sysLan == 0)
            {
                sugName = "ohisolution";
                titles = new String[] { "序号", "变频器", "维护建议" };
                targetText = new String[] {
                    "总的建议：", "利用率建议：", "运行质量建议：", "运行性能建议："
                };
            }
            else
            {
                sugName = "ohisolution_en";
                titles = new String[] { "NO.", "Inverter", "Maintenance Recommendations" };
                targetText = new String[] {
                    "Overall Suggestiones:", "Suggestions on Utilization:", "Suggestions on Quality:", "Suggestions on Performance:"
                };
            }
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);
            //状态综述及解读表格
            String overviews = loadStatusOverviewInt(tYear, tMonth, allDevice, sysLan);
            // The overview JSON is read back through kpiStatus. Any text appended before the JSON
            // (an error message or "no Data") is skipped so that only the JSON is parsed.
            overviews = overviews.Substring(overviews.LastIndexOf("{\"titles\""));
            kpiStatus kpis = JsonSerializer.Deserialize<kpiStatus>(overviews);
            // rows has one entry per allDevice entry, in the same order, so status[i] corresponds
            // to devicesSelected[i].
            String[][] status = kpis.rows;

            for (int i = 0; i < rowNum; i++)  //遍历每个变频组合
            {
                contents[i] = new string[3];

                contents[i][0] = (i + 1).ToString();
                // A null row means the overview found no data for that device. The cell is filled
                // with "-" and the device name is taken from the request instead.
                if (status[i] == null)
                {
                    contents[i][1] = devicesSelected[i];
                    contents[i][2] = "-";
                    continue;
                }
                // Cell 1 of the overview row holds the same "device:inverter" string as the
                // request entry.
                contents[i][1] = status[i][1];
                StringBuilder inParaText = new StringBuilder("");
                // Indices 0 to 3 are overall health, utilization, quality and performance. They
                // appear in the same order in targetText and in the table keys KPI_1 to KPI_4.
                for (int j = 0; j < 4; j++)
                {
                    inParaText.Append(targetText[j]);//总的建议：添加进字符串
                    String tmpPara = status[i][j + 2];
                    // Cells from loadStatusOverviewInt have the form "<trend>^<percent>%". For
                    // example "u^88%" gives "88%" after the split and "88" after the last
                    // character is removed. A cell with no '^' is read as "-".
                    String text = tmpPara.Contains('^') ? tmpPara.Split('^')[1] : "-%";
                    text = text.Substring(0,text.Length-1);
                   // For "n^87%" the text is "87", which parses. A "-" cell fails the parse and
                   // contributes "-<br>" without any database lookup.
                   bool jude = int.TryParse(text, out int para);
                    if (!jude)
                    {
                        inParaText.Append("-<br>");
                    }

                    else
                    {
                        // Turns the percentage into a grade word. For example, 72 becomes "良" or
                        // "Good", and a negative value becomes "-".
                        String tmpInd = getTextIndex(para, sysLan);
                        // For j = 1 and grade "良" this reads "SELECT 解决措施 FROM ohisolution WHERE
                        // 指标序号='KPI_2' AND 指标结果='良'". Every inserted piece is the fixed table
                        // name, a number or a grade word computed here.
                        String sqlStr = String.Format("SELECT 解决措施 FROM {0} WHERE 指标序号='KPI_{1}' AND 指标结果='{2}'", sugName, j + 1, tmpInd);
                        try
                        {
                            mycn.Open();
                            MySqlDataAdapter da0 = new MySqlDataAdapter(sqlStr, mycn);
                            DataSet ds0 = new DataSet();
                            da0.Fill(ds0);
                            mycn.Close();
                            int colCount = ds0.Tables[0].Columns.Count;
                            int rowCount = ds0.Tables[0].Rows.Count;
                            if (rowCount <= 0)
                            {
                                // When no advice row exists, only "-" is appended with no <br>, so
                                // the next heading continues on the same line.
                                inParaText.Append("-");
                            }
                            else
                            {
                                inParaText.Append(ds0.Tables[0].Rows[0][0].ToString());
                                // Sections are separated by <br>, and none is added after the
                                // fourth, so the cell contains HTML line breaks between headings.
                                if (j != 3)  //最后一项加完后面无需补回车
                                {
                                    inParaText.Append("<br>");
                                }
                            }

                        }
                        catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }
                        //总建议-取综合健康度
                    }
                }
                // An exception in a lookup only adds its message to the response prefix; the
                // heading already written for that score stays in the cell without advice text.
                contents[i][2] = inParaText.ToString();
            }

            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", titles },
                            {"rows", contents }
                        };
            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }

        /// <summary>
        /// Fills seven figures per device from the healthreport row of the chosen period: fault
        /// count, downtime, energy, CO2, saving potential, and the remaining motor and fan
        /// maintenance times.
        /// </summary>
        [HttpPost]
        public String loadKPIInfo()
        {

            int sysLan = Convert.ToInt32((String)HttpContext.Request.Form["sysLan"]);     //语言
            String tYear = (String)HttpContext.Request.Form["tYear"].ToString(); //年
            String tMonth = (String)HttpContext.Request.Form["tMonth"].ToString(); //月
            String allDevice = (String)HttpContext.Request.Form["allDevice"].ToString(); //传过来拼完的字符串 allDevice = peiqi1:ZCB1_1^peiqi1:ZCB1_2^peiqi1:ZCB2_1 
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);
            String[] titles;
            if (sysLan == 0)
            {
                titles = new String[] { "序号", "变频器", "故障总数", "故障停机时间(min)", "能源消耗(kWh)", "CO2排放(t)", "节能潜力(t)", "电机剩余维护时间(h)", "风机剩余维护时间(h)" };
            }
            else {
                titles = new String[] { "NO.", "Inverter", "Fault Counts", "Down Time(min)", "Power Consumption (kWh)", "CO2 Emission (kg)", "Saving Potential (kg)", "Remaining Maintenance Time: Motor (h)", "Remaining Maintenance Time: Fan (h)" };
            }

            //从表格取 需要判断是月/年报 
            String strQ = "SELECT 故障总数, 故障停机时间, 能源消耗, CO2排放, 节能潜力, 电机剩余维护时间, 风机剩余维护时间 FROM healthreport";

            String queryStat = "";  //拼字符串
            String queryStat1 = "";
            String sqlSt = "";

            if (tMonth == "0")  //年报表
            {
                queryStat = "AND 日期_y =@tYear AND 报告类型 = '1'";
            }
            else //月报表
            {
                queryStat = "AND 日期_y =@tYear AND 日期_m = @tMonth";
            }

            queryStat1 = queryStat + " ORDER BY Id DESC LIMIT 1";


            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int deviceNum = devicesSelected.Length;

            String[][] contents = new string[deviceNum][];
            for (int i = 0; i < deviceNum; i++)  //遍历每个变频组合
            {
                String[] tmpSplit = devicesSelected[i].Split(':');
                String devNo = tmpSplit[0];
                String changNo = tmpSplit[1];
                String cutQuery = " WHERE 设备名称=@devNo AND 变频器名称=@changNo ";
                // Cells 0 and 1 are set before the try, so even if a query throws, the row still
                // shows its number and device while the other cells stay null.
                contents[i] = new string[9];
                contents[i][0] = (i + 1).ToString();
                contents[i][1] = devicesSelected[i];
                sqlSt = strQ + cutQuery + queryStat;
                try
                {
                    mycn.Open();
                    MySqlDataAdapter da = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da, devNo, changNo, tYear, tMonth);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    mycn.Close();
                    int colCount = ds.Tables[0].Columns.Count;
                    int rowCount = ds.Tables[0].Rows.Count;
                    // With no row for the period, all seven figures show "-".
                    if (rowCount == 0)
                    {
                        contents[i][2] = "-";
                        contents[i][3] = "-";
                        contents[i][4] = "-";
                        contents[i][5] = "-";
                        contents[i][6] = "-";
                        contents[i][7] = "-";
                        contents[i][8] = "-";
                    }
                    else
                    {
                        // The fault count is copied as text without setRound or setNull, so a NULL
                        // count shows as an empty string rather than "-".
                        contents[i][2] = ds.Tables[0].Rows[0][0].ToString();
                        // setRound turns numeric text into at most two decimals, for example
                        // "3.14159" gives "3.14". Empty or non-numeric text gives "-".
                        contents[i][3] = setRound(ds.Tables[0].Rows[0][1].ToString());
                        contents[i][4] = setRound(ds.Tables[0].Rows[0][2].ToString());
                        contents[i][5] = setRound(ds.Tables[0].Rows[0][3].ToString());
                        contents[i][6] = setRound(ds.Tables[0].Rows[0][4].ToString());
                        // The maintenance times are passed through unrounded; only an empty value
                        // is replaced by "-".
                        contents[i][7] = setNull(ds.Tables[0].Rows[0][5].ToString());
                        contents[i][8] = setNull(ds.Tables[0].Rows[0][6].ToString());
                    }
                   
                }
                catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }
            }

            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", titles },
                            {"rows", contents }
                        };


            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }

        /// <summary>
        /// Computes the same nine-column KPI table as loadKPIInfo from raw records using three
        /// queries per device. The first totals fault entries and their downtime from faultrecord,
        /// the second sums three datarecord columns over the period, and the third reads two values
        /// from the latest datarecord row.
        /// </summary>
        [HttpPost]
        public String loadKPIInfo0()
        {

            int sysLan = Convert.ToInt32((String)HttpContext.Request.Form["sysLan"]);     //语言
            String tYear = (String)HttpContext.Request.Form["tYear"].ToString(); //年
            String tMonth = (String)HttpContext.Request.Form["tMonth"].ToString(); //月
            String allDevice = (String)HttpContext.Request.Form["allDevice"].ToString(); //传过来拼完的字符串 allDevice = peiqi1:ZCB1_1^peiqi1:ZCB1_2^peiqi1:ZCB2_1 
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);
            String[] titles;
            if (sysLan == 0)
            {
                titles = new String[] { "序号", "变频器", "故障总数", "故障停机时间(min)", "能源消耗(kWh)", "CO2排放(t)", "节能潜力(t)", "电机剩余维护时间(h)", "风机剩余维护时间(h)" };
            }
            else {
                titles = new String[] { "NO.", "Inverter", "Fault Counts", "Down Time(min)", "Power Consumption (kWh)", "CO2 Emission (kg)", "Saving Potential (kg)", "Remaining Maintenance Time: Motor (h)", "Remaining Maintenance Time: Fan (h)" };
            }


            //从表格取 需要判断是月/年报 
            String strP = "SELECT data1, data7 FROM faultrecord";
            String strQ = "SELECT SUM(data75), SUM(data79), SUM(data81) FROM datarecord";
            String strT = "SELECT data60, data59 FROM datarecord";

            String queryStat = "";  //拼字符串
            String queryStat1 = "";
            String sqlSt = "";

            if (tMonth == "0")  //年报表
            {
                queryStat = "AND SUBSTR(日期,1,4)=@tYear";
            }
            else //月报表
            {
                queryStat = "AND SUBSTR(日期,1,7)=@tPeriod";
            }

            queryStat1 = queryStat + " ORDER BY Id DESC LIMIT 1";


            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int deviceNum = devicesSelected.Length;

            String[][] contents = new string[deviceNum][];
            for (int i = 0; i < deviceNum; i++)  //遍历每个变频组合
            {
                String[] tmpSplit = devicesSelected[i].Split(':');
                String devNo = tmpSplit[0];
                String changNo = tmpSplit[1];
                String cutQuery = " WHERE 设备名称=@devNo AND 变频器名称=@changNo ";
                contents[i] = new string[9];
                contents[i][0] = (i + 1).ToString();
                contents[i][1] = devicesSelected[i];
                sqlSt = strP + cutQuery + queryStat;
                try
                {
                    mycn.Open();
                    MySqlDataAdapter da = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da, devNo, changNo, tYear, tMonth);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    mycn.Close();
                    int colCount = ds.Tables[0].Columns.Count;
                    int rowCount = ds.Tables[0].Rows.Count;
                    if (rowCount == 0)
                    {
                        contents[i][2] = "-";
                        contents[i][3] = "-";
                    }
                    else
                    {
                        // The tally groups the rows by data1. For rows A 1.234, A 2.0 and B 0.5,
                        // middleSts gets A: count 2, downtime 3.23, and B: count 1, downtime 0.5.
                        String[] tmpSts = new String[rowCount];
                        for (int k = 0; k < rowCount; k++)
                        {
                            tmpSts[k] = ds.Tables[0].Rows[k][0].ToString();
                        }
                        // Distinct keeps the order in which each key first appears, so middleSts
                        // lists codes in record order.
                        String[] differSorts = tmpSts.Distinct().ToArray();
                        int differNum = differSorts.Length;
                        String[,] middleSts = new string[differNum, 3];
                        for (int j = 0; j < differNum; j++) //故障个数，故障时间，故障代码
                        {
                            int cunter = 0;
                            double totalDown = 0;
                            for (int k = 0; k < rowCount; k++)
                            {
                                if (ds.Tables[0].Rows[k][0].ToString() == differSorts[j])
                                {
                                    cunter++;
                                    // double.Parse throws on empty or non-numeric text. The catch
                                    // then takes over and leaves cells 2 to 8 of this row null.
                                    Double tmpDown = double.Parse(ds.Tables[0].Rows[k][1].ToString());
                                    totalDown = totalDown + tmpDown;
                                }
                            }
                            middleSts[j, 0] = cunter.ToString();
                            // Each per-code downtime is rounded to two decimals before it is
                            // stored as text.
                            middleSts[j, 1] = Math.Round(totalDown, 2).ToString();
                            middleSts[j, 2] = differSorts[j];
                        }

                        // The totals sum the per-code values. In the example above, the count is 3
                        // and the downtime is 3.23 + 0.5 = 3.73, rounded again to two decimals.
                        // Because the rounded per-code sums are added, the total can differ
                        // slightly from rounding the raw sum.
                        int totalCounter = 0;
                        double totalDownTime = 0;
                        //求和
                        for (int j = 0; j < differNum; j++)
                        {
                            totalCounter += Convert.ToInt32(middleSts[j, 0]);
                            totalDownTime += Convert.ToDouble(middleSts[j, 1]);
                        }
                        contents[i][2] = totalCounter.ToString();
                        contents[i][3] = Math.Round(totalDownTime, 2).ToString();
                    }

                    // SUM without GROUP BY returns one row even for an empty period, with NULLs
                    // that setRound shows as "-". So the rowCount == 0 branch below is not reached
                    // for this query.
                    sqlSt = strQ + cutQuery + queryStat;
                    mycn.Open();
                    MySqlDataAdapter da1 = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da1, devNo, changNo, tYear, tMonth);
                    DataSet ds1 = new DataSet();
                    da1.Fill(ds1);
                    mycn.Close();
                    colCount = ds1.Tables[0].Columns.Count;
                    rowCount = ds1.Tables[0].Rows.Count;
                    if (rowCount == 0)
                    {
                        contents[i][4] = "-";
                        contents[i][5] = "-";
                        contents[i][6] = "-";
                    }
                    else
                    {
                        contents[i][4] = setRound(ds1.Tables[0].Rows[0][0].ToString());
                        contents[i][5] = setRound(ds1.Tables[0].Rows[0][1].ToString());
                        contents[i][6] = setRound(ds1.Tables[0].Rows[0][2].ToString());
                    }

                    //查询最新数据
                    sqlSt = strT + cutQuery + queryStat1;
                    // queryStat1 adds ORDER BY Id DESC LIMIT 1, so cells 7 and 8 come from the
                    // highest-Id datarecord row in the period rather than from an aggregate.
                    mycn.Open();
                    MySqlDataAdapter da2 = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da2, devNo, changNo, tYear, tMonth);
                    DataSet ds2 = new DataSet();
                    da2.Fill(ds2);
                    mycn.Close();
                    colCount = ds2.Tables[0].Columns.Count;
                    rowCount = ds2.Tables[0].Rows.Count;
                    if (rowCount == 0)
                    {
                        contents[i][7] = "-";
                        contents[i][8] = "-";
                    }
                    else
                    {
                        contents[i][7] = setNull(ds2.Tables[0].Rows[0][0].ToString());
                        contents[i][8] = setNull(ds2.Tables[0].Rows[0][1].ToString());
                    }

                }
                catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }
            }

            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", titles },
                            {"rows", contents }
                        };


            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }

        /// <summary>
        /// Lists the two recorded top fault codes per device, with their downtime, cause, solution
        /// and spare-part advice. Each device occupies two output rows.
        /// </summary>
        [HttpPost]
        public String loadTop2Faults()

        {
            int sysLan = Convert.ToInt32((String)HttpContext.Request.Form["sysLan"]);     //语言

            String tYear = (String)HttpContext.Request.Form["tYear"].ToString(); //年
            String tMonth = (String)HttpContext.Request.Form["tMonth"].ToString(); //月
            String allDevice = (String)HttpContext.Request.Form["allDevice"].ToString(); //传过来拼完的字符串 allDevice = peiqi1:ZCB1_1^peiqi1:ZCB1_2^peiqi1:ZCB2_1 
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);


            String[] titles;
            string sugName;
            if (sysLan == 0)
            {
                sugName = "faultsolution";
                titles = new String[] { "序号", "变频器", "故障代码", "停机时间(min)", "故障原因", "处理措施及建议", "备件" };
            }
            else
            {
                sugName = "faultsolution_en";
                titles = new String[] { "NO.", "Inverter", "Fault Code", "Down Time (min)", "Fault Cause", "Solutions and Suggestions", "Spare Parts" };
            }


            //从表格取 需要判断是月/年报 
            String strP = "SELECT 故障代码1, 故障代码1停机时间, 故障代码2, 故障代码2停机时间 FROM healthreport";
            String strQ = "SELECT 故障报警原因, 故障报警解决措施, 备件建议 FROM " + sugName;

            String queryStat = "";  //拼字符串
            String queryStat1 = "";
            String sqlSt = "";

            if (tMonth == "0")  //年报表
            {

                queryStat = "AND 日期_y =@tYear AND 报告类型 = '1'";
            }
            else //月报表
            {
                queryStat = "AND 日期_y =@tYear AND 日期_m = @tMonth";
            }

            // A code with several solution rows uses the one with the lowest Id.
            queryStat1 = "ORDER BY Id LIMIT 1";

            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int deviceNum = devicesSelected.Length;

            // Device i fills rows 2i and 2i+1; for example, three devices give six rows, and the
            // second device uses rows 2 and 3. The second row gets empty number and device cells,
            // so each device is named once in the table.
            String[][] contents = new string[deviceNum * 2][];
            for (int i = 0; i < deviceNum; i++)  //遍历每个变频组合
            {
                String[] tmpSplit = devicesSelected[i].Split(':');
                String devNo = tmpSplit[0];
                String changNo = tmpSplit[1];
                String cutQuery = " WHERE 设备名称=@devNo AND 变频器名称=@changNo ";
                contents[i * 2] = new string[7];
                contents[i * 2 + 1] = new string[7];
                contents[i * 2][0] = (i + 1).ToString();
                contents[i * 2][1] = devicesSelected[i];
                contents[i * 2 + 1][0] = "";
                contents[i * 2 + 1][1] = "";
                sqlSt = strP + cutQuery + queryStat;
                try
                {
                    mycn.Open();
                    MySqlDataAdapter da = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da, devNo, changNo, tYear, tMonth);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    mycn.Close();
                    int colCount = ds.Tables[0].Columns.Count;
                    int rowCount = ds.Tables[0].Rows.Count;
                    if (rowCount == 0)
                    {
                        contents[i * 2][2] = "-";
                        contents[i * 2][3] = "-";
                        contents[i * 2 + 1][2] = "-";
                        contents[i * 2 + 1][3] = "-";
                    }
                    else
                    {
                        // Codes and downtimes are copied as raw text, so NULL values appear as
                        // empty strings here.
                        contents[i * 2][2] = ds.Tables[0].Rows[0][0].ToString();
                        contents[i * 2][3] = ds.Tables[0].Rows[0][1].ToString();
                        contents[i * 2 + 1][2] = ds.Tables[0].Rows[0][2].ToString();
                        contents[i * 2 + 1][3] = ds.Tables[0].Rows[0][3].ToString();
                    }

                    //查询错误维护建议1
                    //备件建议也有空的情况
                    String condError = " WHERE 故障报警代码=@faultCode ";
                    // The result reads "SELECT 故障报警原因, 故障报警解决措施, 备件建议 FROM faultsolution WHERE
                    // 故障报警代码=@faultCode ORDER BY Id LIMIT 1". The trailing space of condError
                    // separates the WHERE clause from ORDER BY.
                    sqlSt = strQ + condError + queryStat1;
                    mycn.Open();
                    MySqlDataAdapter da1 = new MySqlDataAdapter(sqlSt, mycn);
                    // The parameter takes the code found above. When that code is "-" or empty it
                    // is still looked up, and a lookup with no match gives "-" in all three cells.
                    da1.SelectCommand.Parameters.AddWithValue("@faultCode", contents[i * 2][2]);
                    DataSet ds1 = new DataSet();
                    da1.Fill(ds1);
                    mycn.Close();
                    colCount = ds1.Tables[0].Columns.Count;
                    rowCount = ds1.Tables[0].Rows.Count;
                    if (rowCount == 0)
                    {
                        contents[i * 2][4] = "-";
                        contents[i * 2][5] = "-";
                        contents[i * 2][6] = "-";
                    }
                    else
                    {
                        //备件建议也有空的情况
                        contents[i * 2][4] = setNull(ds1.Tables[0].Rows[0][0].ToString());
                        // setNull replaces empty values with "-", which covers rows that have no
                        // spare-part advice.
                        contents[i * 2][5] = setNull(ds1.Tables[0].Rows[0][1].ToString());
                        contents[i * 2][6] = setNull(ds1.Tables[0].Rows[0][2].ToString());
                    }

                    // Same lookup for the second code, written into the odd row.
                    condError = " WHERE 故障报警代码=@faultCode ";
                    sqlSt = strQ + condError + queryStat1;
                    mycn.Open();
                    MySqlDataAdapter da2 = new MySqlDataAdapter(sqlSt, mycn);
                    da2.SelectCommand.Parameters.AddWithValue("@faultCode", contents[i * 2 + 1][2]);
                    DataSet ds2 = new DataSet();
                    da2.Fill(ds2);
                    mycn.Close();
                    colCount = ds2.Tables[0].Columns.Count;
                    rowCount = ds2.Tables[0].Rows.Count;
                    if (rowCount == 0)
                    {
                        contents[i * 2 + 1][4] = "-";
                        contents[i * 2 + 1][5] = "-";
                        contents[i * 2 + 1][6] = "-";
                    }
                    else
                    {
                        //备件建议也有空的情况
                        contents[i * 2 + 1][4] = setNull(ds2.Tables[0].Rows[0][0].ToString());
                        contents[i * 2 + 1][5] = setNull(ds2.Tables[0].Rows[0][1].ToString());
                        contents[i * 2 + 1][6] = setNull(ds2.Tables[0].Rows[0][2].ToString());
                    }
                }
                catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }
            }

            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", titles },
                            {"rows", contents }
                        };


            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }


        /// <summary>
        /// Same two-row layout as loadTop2Faults, but the two codes are chosen here. Records in the
        /// period are totalled per code, and the codes with the largest and second-largest downtime
        /// are picked.
        /// </summary>
        [HttpPost]
        public String loadTop2Faults0()

        {
            int sysLan = Convert.ToInt32((String)HttpContext.Request.Form["sysLan"]);     //语言

            String tYear = (String)HttpContext.Request.Form["tYear"].ToString(); //年
            String tMonth = (String)HttpContext.Request.Form["tMonth"].ToString(); //月
            String allDevice = (String)HttpContext.Request.Form["allDevice"].ToString(); //传过来拼完的字符串 allDevice = peiqi1:ZCB1_1^peiqi1:ZCB1_2^peiqi1:ZCB2_1 
            StringBuilder strBuilder = new StringBuilder("");
            String cnString = WebConStr.GetConnStr();
            MySqlConnection mycn = new MySqlConnection(cnString);


            String[] titles;
            string sugName;
            if (sysLan == 0)
            {
                sugName = "faultsolution";
                 titles = new String[] { "序号", "变频器", "故障代码", "停机时间(min)", "故障原因", "处理措施及建议", "备件" };
            }
            else
            {
                sugName = "faultsolution_en";
                titles = new String[] { "NO.", "Inverter", "Fault Code", "Down Time (min)", "Fault Cause", "Solutions and Suggestions", "Spare Parts" };
            }


            //从表格取 需要判断是月/年报 
            String strP = "SELECT data1, data7 FROM faultrecord";
            String strQ = "SELECT 故障报警原因, 故障报警解决措施, 备件建议 FROM "+sugName;

            String queryStat = "";  //拼字符串
            String queryStat1 = "";
            String sqlSt = "";

            if (tMonth == "0")  //年报表
            {
                queryStat = "AND SUBSTR(日期,1,4)=@tYear";
            }
            else //月报表
            {
                queryStat = "AND SUBSTR(日期,1,7)=@tPeriod";
            }

            queryStat1 = "ORDER BY Id LIMIT 1";

            String[] devicesSelected = allDevice.Split('^');       //变频器：可能需要拆开找相应信息 
            int deviceNum = devicesSelected.Length;

            String[][] contents = new string[deviceNum * 2][];
            for (int i = 0; i < deviceNum; i++)  //遍历每个变频组合
            {
                String[] tmpSplit = devicesSelected[i].Split(':');
                String devNo = tmpSplit[0];
                String changNo = tmpSplit[1];
                String cutQuery = " WHERE 设备名称=@devNo AND 变频器名称=@changNo ";
                contents[i * 2] = new string[7];
                contents[i * 2 + 1] = new string[7];
                contents[i * 2][0] = (i + 1).ToString();
                contents[i * 2][1] = devicesSelected[i];
                contents[i * 2 + 1][0] = "";
                contents[i * 2 + 1][1] = "";
                sqlSt = strP + cutQuery + queryStat;
                try
                {
                    mycn.Open();
                    MySqlDataAdapter da = new MySqlDataAdapter(sqlSt, mycn);
                    addQueryParams(da, devNo, changNo, tYear, tMonth);
                    DataSet ds = new DataSet();
                    da.Fill(ds);
                    mycn.Close();
                    int colCount = ds.Tables[0].Columns.Count;
                    int rowCount = ds.Tables[0].Rows.Count;
                    if (rowCount == 0)
                    {
                        contents[i * 2][2] = "-";
                        contents[i * 2][3] = "-";
                        contents[i * 2 + 1][2] = "-";
                        contents[i * 2 + 1][3] = "-";
                    }
                    else
                    {

                        // This grouping follows loadKPIInfo0: for each distinct code, count the
                        // records and sum their downtime rounded to two decimals.
                        String[] tmpSts = new String[rowCount];
                        for (int k = 0; k < rowCount; k++)
                        {
                            tmpSts[k] = ds.Tables[0].Rows[k][0].ToString();
                        }
                        String[] differSorts = tmpSts.Distinct().ToArray();
                        int differNum = differSorts.Length;
                        String[,] middleSts = new string[differNum, 3];
                        for (int j = 0; j < differNum; j++) //故障个数，故障时间，故障代码
                        {
                            int cunter = 0;
                            double totalDown = 0;
                            for (int k = 0; k < rowCount; k++)
                            {
                                if (ds.Tables[0].Rows[k][0].ToString() == differSorts[j])
                                {
                                    cunter++;
                                    Double tmpDown = double.Parse(ds.Tables[0].Rows[k][1].ToString());
                                    totalDown = totalDown + tmpDown;
                                }
                            }
                            middleSts[j, 0] = cunter.ToString();
                            middleSts[j, 1] = Math.Round(totalDown, 2).ToString();
                            middleSts[j, 2] = differSorts[j];
                        }
                        // The two codes start empty and their downtimes start at 0. If nothing
                        // qualifies below, the rows show an empty code and "0".
                        String animeCode = "";
                        String secondCode = "";
                        double animeDown = 0;
                        double secondDown = 0;
                        //找最多的两组 停机时间最长的两个代码
                        for (int j = 0; j < differNum; j++)
                        {
                            // The comparison is strict and starts at 0. So a code with zero total
                            // downtime is never chosen, and among equal totals the earliest code
                            // wins.
                            if (Convert.ToDouble(middleSts[j, 1]) > animeDown)
                            {
                                animeCode = middleSts[j, 2];
                                animeDown = Convert.ToDouble(middleSts[j, 1]);
                            }
                        }
                        for (int j = 0; j < differNum; j++)
                        {
                            double tmpD = Convert.ToDouble(middleSts[j, 1]);
                            // The second code is the largest total strictly below the top one. For
                            // totals A 10, B 10 and C 4, the first loop keeps A, this loop skips B
                            // because it equals the top, and C with 4 becomes second. If every
                            // total equals the top, the second code stays empty.
                            if (tmpD > secondDown && tmpD < animeDown)
                            {
                                secondCode = middleSts[j, 2];
                                secondDown = tmpD;
                            }
                        }
                        contents[i * 2][2] = animeCode;
                        // double.ToString gives "10" for 10 and "3.73" for 3.73, with no fixed
                        // number of decimals.
                        contents[i * 2][3] = animeDown.ToString();
                        contents[i * 2 + 1][2] = secondCode;
                        contents[i * 2 + 1][3] = secondDown.ToString();
                    }

                    //查询错误维护建议1
                    //备件建议也有空的情况
                    String condError = " WHERE 故障报警代码=@faultCode ";
                    sqlSt = strQ + condError + queryStat1;
                    mycn.Open();
                    MySqlDataAdapter da1 = new MySqlDataAdapter(sqlSt, mycn);
                    // The chosen code, possibly empty, is bound as @faultCode for the solution
                    // lookup, and the result follows the same "-" rules as in loadTop2Faults.
                    da1.SelectCommand.Parameters.AddWithValue("@faultCode", contents[i * 2][2]);
                    DataSet ds1 = new DataSet();
                    da1.Fill(ds1);
                    mycn.Close();
                    colCount = ds1.Tables[0].Columns.Count;
                    rowCount = ds1.Tables[0].Rows.Count;
                    if (rowCount == 0)
                    {
                        contents[i * 2][4] = "-";
                        contents[i * 2][5] = "-";
                        contents[i * 2][6] = "-";
                    }
                    else
                    {
                        //备件建议也有空的情况
                        contents[i * 2][4] = setNull(ds1.Tables[0].Rows[0][0].ToString());
                        contents[i * 2][5] = setNull(ds1.Tables[0].Rows[0][1].ToString());
                        contents[i * 2][6] = setNull(ds1.Tables[0].Rows[0][2].ToString());
                    }

                    condError = " WHERE 故障报警代码=@faultCode ";
                    sqlSt = strQ + condError + queryStat1;
                    mycn.Open();
                    MySqlDataAdapter da2 = new MySqlDataAdapter(sqlSt, mycn);
                    da2.SelectCommand.Parameters.AddWithValue("@faultCode", contents[i * 2 + 1][2]);
                    DataSet ds2 = new DataSet();
                    da2.Fill(ds2);
                    mycn.Close();
                    colCount = ds2.Tables[0].Columns.Count;
                    rowCount = ds2.Tables[0].Rows.Count;
                    if (rowCount == 0)
                    {
                        contents[i * 2 + 1][4] = "-";
                        contents[i * 2 + 1][5] = "-";
                        contents[i * 2 + 1][6] = "-";
                    }
                    else
                    {
                        //备件建议也有空的情况
                        contents[i * 2 + 1][4] = setNull(ds2.Tables[0].Rows[0][0].ToString());
                        contents[i * 2 + 1][5] = setNull(ds2.Tables[0].Rows[0][1].ToString());
                        contents[i * 2 + 1][6] = setNull(ds2.Tables[0].Rows[0][2].ToString());
                    }
                }
                catch (Exception e) { mycn.Close(); string a = e.Message; strBuilder.Append(a); }
            }

            var jsonResult = new Dictionary<String, Object>
                        {
                            {"titles", titles },
                            {"rows", contents }
                        };


            strBuilder.Append(JsonSerializer.Serialize(jsonResult));
            return strBuilder.ToString();
        }

        //绑定查询参数
        private static void addQueryParams(MySqlDataAdapter da, String devNo, String changNo, String tYear, String tMonth)
        {
            // All five names are bound on every adapter, whether or not the SQL text references
            // them. @tPeriod joins year and month with '/', for example "2024" and "03" give
            // "2024/03". In the yearly case it becomes "2024/0", but the yearly queries use @tYear
            // instead.
            da.SelectCommand.Parameters.AddWithValue("@devNo", devNo);
            da.SelectCommand.Parameters.AddWithValue("@changNo", changNo);
            da.SelectCommand.Parameters.AddWithValue("@tYear", tYear);
            da.SelectCommand.Parameters.AddWithValue("@tMonth", tMonth);
            da.SelectCommand.Parameters.AddWithValue("@tPeriod", tYear + "/" + tMonth);
        }

        /// <summary>
        /// Returns the number rounded to two decimals as text, or "-" when the input is empty or
        /// does not parse as a double. This keeps numeric cells either a number or "-".
        /// </summary>
        private String setRound(string inp)
        {
            if (inp == "")
            {
                return "-";
            }
            bool jude = double.TryParse(inp, out double num);
            if (!jude)
            {
                return "-";
            }
            num = Math.Round(num, 2);
            return num.ToString();
        }
        /// <summary>
        /// Replaces an empty string, which is what a NULL column gives through ToString, with "-".
        /// Any other text is returned unchanged.
        /// </summary>
        private String setNull(string inp)
        {
            if (inp == "")
            {
                return "-";
            }
            return inp;
        }
        //计算生成日期
        private String calcProductionDate(string orderNO)
        {
                
            // Input without '-' cannot be decoded, so the date is "-".
            if(!orderNO.Contains('-'))
            {
                return "-";
            }

            // The text after the first '-' is used, for example "AB-S3K-9" gives "S3K". Its first
            // character is read as the year code and its second as the month code. A segment
            // shorter than two characters makes Substring throw, and loadBasicInfo's catch turns
            // that into the response text.
            String orderSelected = orderNO.Split('-')[1];

            String lastYear = orderSelected.Substring(0,1);
            String lastMonth = orderSelected.Substring(1, 1);

            String lastYear1 = "-";

            // The letters run from A = 2010 to X = 2029 in order, skipping G, I, O and Q. Any
            // other character, including those four, gives "-".
            switch (lastYear)
            {
                case "R":
                    lastYear1 = "2023";
                    break;
                case "S":
                    lastYear1 = "2024";
                    break;
                case "T":
                    lastYear1 = "2025";
                    break;
                case "U":
                    lastYear1 = "2026";
                    break;
                case "V":
                    lastYear1 = "2027";
                    break;
                case "W":
                    lastYear1 = "2028";
                    break;
                case "X":
                    lastYear1 = "2029";
                    break;
                case "A":
                    lastYear1 = "2010";
                    break;
                case "B":
                    lastYear1 = "2011";
                    break;
                case "C":
                    lastYear1 = "2012";
                    break;
                case "D":
                    lastYear1 = "2013";
                    break;
                case "E":
                    lastYear1 = "2014";
                    break;
                case "F":
                    lastYear1 = "2015";
                    break;
                case "H":
                    lastYear1 = "2016";
                    break;
                case "J":
                    lastYear1 = "2017";
                    break;
                case "K":
                    lastYear1 = "2018";
                    break;
                case "L":
                    lastYear1 = "2019";
                    break;
                case "M":
                    lastYear1 = "2020";
                    break;
                case "N":
                    lastYear1 = "2021";
                    break;
                case "P":
                    lastYear1 = "2022";
                    break;
                default:
                    lastYear1 = "-";
                    break;
            }
            String lastMonth1 = "-";
            // Digits 1 to 9 give "01" to "09". Both "0" and "O" give "10", "N" gives "11" and "D"
            // gives "12". Any other character gives "-".
            switch (lastMonth)
            {
                case "1":
                    lastMonth1 = "01";
                    break;

                case "2":
                    lastMonth1 = "02";
                    break;
                case "3":
                    lastMonth1 = "03";
                    break;
                case "4":
                    lastMonth1 = "04";
                    break;
                case "5":
                    lastMonth1 = "05";
                    break;
                case "6":
                    lastMonth1 = "06";
                    break;
                case "7":
                    lastMonth1 = "07";
                    break;
                case "8":
                    lastMonth1 = "08";
                    break;
                case "9":
                    lastMonth1 = "09";
                    break;
                case "0":
                case "O":
                    lastMonth1 = "10";
                    break;
                case "N":
                    lastMonth1 = "11";
                    break;
                case "D":
                    lastMonth1 = "12";
                    break;

                default:
                    lastMonth1 = "-";
                    break;
            }
            // The two parts are decoded independently, so the result can be partly unknown, for
            // example "2024/-". "S3K" gives "2024/03".
            return lastYear1 + "/"  +lastMonth1;    
           
            

            
        }
        /// <summary>
        /// Maps a whole percentage to a grade word in the request language. These words are used as
        /// the 指标结果 key in loadSuggestions' lookup, so they must match the values stored in the
        /// suggestion tables.
        /// </summary>
        private String getTextIndex(int gDN,int sysLan)
        {
            String result;
            if( sysLan == 0)
            {

             // The bands are checked from the top: 85 and above, 70 to 84, 50 to 69, and 0 to 49.
             // For example, 88 gives the top grade, 70 the second and 49 the lowest, while any
             // negative value gives "-".
             result = gDN >= 85 ? "优" : (gDN >= 70 ? "良" : (gDN >= 50 ? "中" : (gDN >= 0 ? "差" : "-")));
            }
            else
            {
                result = gDN >= 85 ? "Excellent" : (gDN >= 70 ? "Good" : (gDN >= 50 ? "Medium" : (gDN >= 0 ? "Poor" : "-")));
            }
            return result;
        }
    }


}
