/*
 * Serves HTTP GET requests that read capacitor health scores from a MySQL database and return them
 * as text. The two score endpoints first resolve a "device:segment" name through the asset table
 * into a unit number and a slot, and these pick one per-slot score table. readgaugeData returns
 * that table's newest record as JSON, and readCapChart returns a filtered history as
 * semicolon-separated text. readKPIData looks up a suggestion text for each of four indicator
 * results. The connection is opened for each query and closed after the fill, and errors raised
 * inside the try blocks come back as the response text rather than as an HTTP error status.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.Json;

namespace InverterEdgeV4Core.Controllers
{
    /// <summary>
    /// Routes each action as GET CapacitorMonitor/&lt;method name&gt;, with its simple-type
    /// parameters bound from the query string.
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    public class CapacitorMonitorController : Controller
    {

        /// <summary>
        /// Returns JSON with titles (the score column names), xdata (record numbers) and ydata (one
        /// array per score column, values rounded to two decimals). Otherwise it returns the text
        /// "no Data", "no such axis" or an exception message.
        /// </summary>
        [HttpGet]
        public string readgaugeData(string axisName) 
        {
            string tmp_axisName = axisName;

            StringBuilder all_data_sb = new StringBuilder();

            // axisName must have the form device:segment; the part before ':' is the device name
            // and the part after it is the segment name.
            string[] treeadd = tmp_axisName.Split(new char[] { ':' });

            string devicename_axis = treeadd[0];

            string axisname = treeadd[1]; //segment

            string cu_num = "";
            string axis_num = "";

            string sql_connstr = WebConStr.GetConnStr_cap();

            MySqlConnection MSconn = new MySqlConnection(sql_connstr);

            // Parameterized lookup of the device row. Columns 2 to 7 hold the six axis segment
            // names and column 8 the rect segment name, and the slot search below relies on these
            // positions.
            string sqlselect_device = "SELECT number, device_name, axis0_name, axis1_name, axis2_name, axis3_name, axis4_name, axis5_name, rect_name FROM asset WHERE device_name=@device_name";

            try
            {
                MSconn.Open();

                MySqlDataAdapter MySqlDA = new MySqlDataAdapter(sqlselect_device, MSconn);
                MySqlDA.SelectCommand.Parameters.AddWithValue("@device_name", devicename_axis);

                DataSet DsAxis = new DataSet();
                MySqlDA.Fill(DsAxis);

                MSconn.Close();

                int columns = DsAxis.Tables[0].Columns.Count; //all columns
                int rows = DsAxis.Tables[0].Rows.Count; //all rows

                if (rows > 0)
                {
                    //get cu_num 
                    int i;
                    // Searches each returned row's seven name columns for the segment. The break
                    // leaves only the inner loop, so if several rows match, the last one wins.
                    // Example: a match in axis4_name (j = 4, column 6) of a row whose number is 3
                    // gives axis_num "4" and cu_num "2".
                    for (i = 0; i < rows; i++)
                    {
                        int j;
                        for (j = 0; j < 7; j++)//axis0-5 rect 7 = 6+1
                        {
                            //segname
                            if (DsAxis.Tables[0].Rows[i][j + 2].ToString() == axisname)
                            {
                                axis_num = j.ToString();
                                // number is 1-based while the score table names count from 0,
                                // hence the minus one.
                                cu_num = (Convert.ToInt32(DsAxis.Tables[0].Rows[i][0]) - 1).ToString(); //number starts 1

                                break;
                            }
                        }
                    }

                    string sqlselect_axis;

                    // Slot 6 is the rect column and maps to score_info_cuN_rect; slots 0 to 5 map
                    // to score_info_cuN_axisM.
                    if (axis_num == "6")//rect
                    {
                        // Descending order with LIMIT 1 keeps only the newest record, so rows1
                        // below is at most 1.
                        sqlselect_axis = "SELECT record_num, sum_score, rc_score, temp_score, ripple_score FROM score_info_cu" + cu_num + "_rect ORDER BY record_num DESC LIMIT 1";
                    }
                    else
                    {
                        sqlselect_axis = "SELECT record_num, sum_score, rc_score, temp_score, ripple_score FROM score_info_cu" + cu_num + "_axis" + axis_num + " ORDER BY record_num DESC LIMIT 1";
                    }

                    // The same connection object is reopened for the second query after being
                    // closed above.
                    MSconn.Open();
                    MySqlDataAdapter MySqlDA_axis = new MySqlDataAdapter(sqlselect_axis, MSconn);

                    DataSet Ds_axis = new DataSet();
                    MySqlDA_axis.Fill(Ds_axis);

                    MSconn.Close();

                    int columns1 = Ds_axis.Tables[0].Columns.Count; //all columns
                    int rows1 = Ds_axis.Tables[0].Rows.Count; //all rows

                    if (rows1 > 0)
                    {
                        int i1;
                        int j1;

                        // The first column, record_num, becomes the x values and every later
                        // column becomes a titled y series, so these arrays are sized columns1 -
                        // 1.
                        string[] data_title = new string[columns1 - 1];
                        string[] data_x = new string[rows1];
                        string[][] data_y = new string[columns1 - 1][];

                        for (i1 = 0; i1 < columns1 - 1; i1++)
                        {
                            data_title[i1] = Ds_axis.Tables[0].Columns[i1 + 1].ColumnName;
                        }

                        for (j1 = 0; j1 < rows1; j1++)
                        {
                            data_x[j1] = Ds_axis.Tables[0].Rows[j1][0].ToString();
                        }

                        for (i1 = 0; i1 < columns1 - 1; i1++)
                        {
                            data_y[i1] = new string[rows1];

                            for (j1 = 0; j1 < rows1; j1++)
                            {
                                // double.ToString below follows the server's current culture, so
                                // the decimal separator inside the JSON strings depends on it.
                                double temp_data_y = Convert.ToDouble(Ds_axis.Tables[0].Rows[j1][i1 + 1]);
                                temp_data_y = Math.Round(temp_data_y, 2);

                                data_y[i1][j1] = temp_data_y.ToString();

                            }
                        }

                        // Serialized with System.Text.Json defaults, so ydata becomes an array of
                        // string arrays and xdata a plain string array.
                        var data = new Dictionary<string, object>
                        {
                            ["titles"] = data_title,
                            ["xdata"] = data_x,
                            ["ydata"] = data_y,
                        };
                        JsonSerializer.Serialize(data);
                        // The serialized object is the whole success response.
                        all_data_sb.Append(JsonSerializer.Serialize(data));
                    }
                    else
                    {
                        // The device and segment were found, but the score table has no records.
                        all_data_sb.Append("no Data");
                    }
                }
                else
                {
                    // No asset row has that device name.
                    all_data_sb.Append("no such axis");
                }

            }
            catch (Exception ex)
            {
                // Any exception from opening, querying or converting ends up here, and its message
                // becomes the response body instead of an error status.
                MSconn.Close();
                string errordata = ex.Message;
                all_data_sb.Append(errordata);
            }
            finally
            {
                MSconn.Dispose();
            }

            return all_data_sb.ToString();
        }


        /// <summary>
        /// Returns a segment's score history as text: a header line, then one line per record with
        /// the date followed by four scores rounded to two decimals. Records are selected by year,
        /// month or week lists whose entries are joined with '^'.
        /// </summary>
        [HttpGet]
        public string readCapChart(string axisName, string tYear, string tMonth, string tWeek, int sysLan)
        {
            string tmp_axisName = axisName;
            string ttYear = tYear;
            string ttMonth = tMonth;
            string ttWeek = tWeek;

            StringBuilder checkRes_sb = new StringBuilder();

            string sqlselect_axis = "";

            string sql_connstr = WebConStr.GetConnStr_cap();

            MySqlConnection MSconn = new MySqlConnection(sql_connstr);

            string[] treeadd = tmp_axisName.Split(new char[] { ':' });

            string devicename_axis = treeadd[0];

            string axisname = treeadd[1]; //segment

            string file_temp;

            // sysLan 0 selects Chinese column headers and any other value selects the English
            // ones. The header ends with CRLF so the first data row starts on its own line.
            if (sysLan == 0)
                file_temp = "日期;健康度;电容系数;温度系数;纹波系数\r\n";
            else
                file_temp = "Date;Health Level;Capacitor Factor;Temperature Factor;Ripple Factor\r\n";

            string cu_num = "";
            string axis_num = "";

            string sqlselect_device = "SELECT number, device_name, axis0_name, axis1_name, axis2_name, axis3_name, axis4_name, axis5_name, rect_name FROM asset WHERE device_name=@device_name";

            try
            {
                MSconn.Open();

                MySqlDataAdapter MySqlDA = new MySqlDataAdapter(sqlselect_device, MSconn);
                MySqlDA.SelectCommand.Parameters.AddWithValue("@device_name", devicename_axis);

                DataSet DsAxis = new DataSet();
                MySqlDA.Fill(DsAxis);

                MSconn.Close();

                int columns = DsAxis.Tables[0].Columns.Count; //all columns
                int rows = DsAxis.Tables[0].Rows.Count; //all rows

                if (rows > 0)
                {
                    //get cu_num 
                    int i;
                    for (i = 0; i < rows; i++)
                    {
                        int j;
                        for (j = 0; j < 7; j++)//axis0-5 rect 7 = 6+1
                        {
                            //segname
                            if (DsAxis.Tables[0].Rows[i][j + 2].ToString() == axisname)
                            {
                                axis_num = j.ToString();
                                cu_num = (Convert.ToInt32(DsAxis.Tables[0].Rows[i][0]) - 1).ToString(); //number starts 1

                                break;
                            }
                        }
                    }

                    // Same slot-to-table mapping as readgaugeData, but it selects date_info
                    // instead of record_num and leaves the WHERE clause to the filter below. The
                    // trailing space keeps the appended clause separate from the table name.
                    if (axis_num == "6")//rect
                    {
                        sqlselect_axis = "SELECT date_info, sum_score, rc_score, temp_score, ripple_score FROM score_info_cu" + cu_num + "_rect ";
                    }
                    else
                    {
                        sqlselect_axis = "SELECT date_info, sum_score, rc_score, temp_score, ripple_score FROM score_info_cu" + cu_num + "_axis" + axis_num + " ";
                    }

                    //-  0- 0-          : selected year，全部月份，全部 week(按月查询，返回月)
                    //-  -  0-          : selected year, selected month, 全部 week (按月查询，返回月)
                    //-  -  -           : selected year, selected month ,selected week (按周查询，返回周)

                    if (ttYear == "0")
                    {
                        // A year of "0" is rejected, so this endpoint always needs at least one
                        // year.
                        return "Wrong filter";
                    }
                    else
                    {
                        // Year and month values become numbered parameters @p0, @p1 and so on. The
                        // number is the current list size, so each name is unique.
                        List<MySqlParameter> filter_params = new List<MySqlParameter>();

                        if (ttMonth == "0" && ttWeek == "0")
                        {
                            //传入年数组
                            string[] tmpYears = ttYear.Split(new char[] { '^' });

                            // Year filter: each '^'-separated year becomes one parameter compared
                            // with the first four characters of date_info. Example: tYear "A^B"
                            // yields "(@p0,@p1)".
                            int i1;

                            StringBuilder selectYear_sb = new StringBuilder();

                            selectYear_sb.Append("(");

                            for (i1 = 0; i1 < tmpYears.Length; i1++)
                            {
                                string param_name = "@p" + filter_params.Count;
                                selectYear_sb.Append(param_name);
                                filter_params.Add(new MySqlParameter(param_name, tmpYears[i1]));
                                if (i1 != tmpYears.Length - 1)
                                {
                                    selectYear_sb.Append(",");
                                }                                    
                            }

                            selectYear_sb.Append(")");

                            // Rows come back ordered by record_num, not by the date_info text.
                            sqlselect_axis = sqlselect_axis + "WHERE SUBSTR(date_info,1,4) IN " + selectYear_sb.ToString() + " ORDER BY record_num";

                        }
                        else if (ttMonth != "0" && ttWeek == "0")
                        {
                            //传入年月数组
                            string[] tmpYears = ttYear.Split(new char[] { '^' });
                            // Month filter: every year is paired with every month as "year/month"
                            // and matched against the first seven characters of date_info, so the
                            // values must equal that stored text exactly. Two years and three
                            // months give six parameters, @p0 to @p5.
                            string[] tmpMonths = ttMonth.Split(new char[] { '^' });

                            int i1;
                            int j1;

                            StringBuilder selectYear_sb = new StringBuilder();

                            selectYear_sb.Append("(");

                            for (i1 = 0; i1 < tmpYears.Length; i1++)
                            {
                                for (j1 = 0; j1 < tmpMonths.Length; j1++)
                                {
                                    string param_name = "@p" + filter_params.Count;
                                    selectYear_sb.Append(param_name);
                                    filter_params.Add(new MySqlParameter(param_name, tmpYears[i1] + "/" + tmpMonths[j1]));

                                    // A comma follows every pair except the very last one, which
                                    // needs both indexes at their final values.
                                    if (i1 != tmpYears.Length - 1 || j1 != tmpMonths.Length - 1)
                                    {
                                        selectYear_sb.Append(",");
                                    }                                    
                                }
                            }

                            selectYear_sb.Append(")");

                            sqlselect_axis = sqlselect_axis + "WHERE SUBSTR(date_info,1,7) IN " + selectYear_sb.ToString() + " ORDER BY record_num";

                        }
                        else if (ttMonth != "0" && ttWeek != "0")
                        {
                            //传入按周 查周数据  weeks^ weeks..(周一记录)
                            string[] tmpWeeks = ttWeek.Split(new char[] { '^' });

                            int i1;
                            int j1;

                            StringBuilder selectYear_sb = new StringBuilder();

                            selectYear_sb.Append("(");

                            for (i1 = 0; i1 < tmpWeeks.Length; i1++)
                            {
                                // Each week entry is year/month/day text parsed with int.Parse. A
                                // malformed entry or an impossible date throws, and the catch
                                // returns its message.
                                string[] tmpWeek = tmpWeeks[i1].Split(new char[] { '/' });

                                int tmpWeekYear = int.Parse(tmpWeek[0]);
                                int tmpWeekMonth = int.Parse(tmpWeek[1]);
                                int tmpWeekDay = int.Parse(tmpWeek[2]);

                                DateTime tmpStruTime = new DateTime(tmpWeekYear, tmpWeekMonth, tmpWeekDay);

                                // Expands the start day into seven consecutive dates. AddDays
                                // rolls over month and year ends, so one week can span two months.
                                for (j1 = 0; j1 < 7; j1++)
                                {
                                    selectYear_sb.Append("'");
                                    // The separators are quoted in the format, so the text always
                                    // uses '/' whatever the current culture's separator is.
                                    selectYear_sb.Append(tmpStruTime.AddDays(j1).ToString("yyyy'/'MM'/'dd"));
                                    selectYear_sb.Append("'");

                                    // A comma follows every date except the seventh date of the
                                    // last week. In this branch tYear and tMonth only need to be
                                    // non-"0"; their values are not used.
                                    if (j1 != 6 || i1 != tmpWeeks.Length - 1)
                                    {
                                        selectYear_sb.Append(",");
                                    }                                         
                                }
                            }

                            selectYear_sb.Append(")");

                            sqlselect_axis = sqlselect_axis + "WHERE date_info IN " + selectYear_sb.ToString() + " ORDER BY record_num";
                        }
                        else
                        {
                            // Reached when tMonth is "0" but tWeek is not.
                            return "Wrong filter";
                        }

                        MSconn.Open();
                        MySqlDataAdapter MySqlDA_axis = new MySqlDataAdapter(sqlselect_axis, MSconn);
                        // Attaches the parameters collected by the year or month branch; the week
                        // branch adds none.
                        foreach (MySqlParameter filter_param in filter_params)
                        {
                            MySqlDA_axis.SelectCommand.Parameters.Add(filter_param);
                        }

                        DataSet Ds_axis = new DataSet();
                        MySqlDA_axis.Fill(Ds_axis);

                        MSconn.Close();

                        int columns1 = Ds_axis.Tables[0].Columns.Count; //all columns
                        int rows1 = Ds_axis.Tables[0].Rows.Count; //all rows

                        if (rows1 > 0)
                        {
                            // The header is written only when rows exist, so an empty result is
                            // just "no Data".
                            checkRes_sb.Append(file_temp);

                            for (int m_i = 0; m_i < rows1; m_i++)
                            {
                                checkRes_sb.Append(Ds_axis.Tables[0].Rows[m_i][0].ToString()).Append(";");

                                for (int m_j = 1; m_j < columns1; m_j++)
                                {
                                    // Each score is parsed back from its text form with the
                                    // current culture and rounded; the date column is copied as
                                    // stored.
                                    double res = double.Parse(Ds_axis.Tables[0].Rows[m_i][m_j].ToString());
                                    res = Math.Round(res, 2);
                                    checkRes_sb.Append(res.ToString());
                                    if(m_j != columns1 - 1)
                                        checkRes_sb.Append(";");

                                }
                                // CRLF goes only between rows, so the text has no trailing line
                                // break.
                                if(m_i != rows1-1)
                                    checkRes_sb.Append("\r\n");
                            }
                        }
                        else
                        {
                            checkRes_sb.Append("no Data");
                        }
                    }                    
                }
                else
                {
                    checkRes_sb.Append("no such axis");
                }

            }
            catch (Exception ex)
            {
                MSconn.Close();
                string errordata = ex.Message;
                checkRes_sb.Append(errordata);
            }
            finally
            {
                // Runs on every exit, including the early "Wrong filter" returns inside the try.
                MSconn.Dispose();
            }

            return checkRes_sb.ToString();
        }

        /// <summary>
        /// Looks up one suggestion per indicator, K1 to K4, and returns JSON with keys solution0 to
        /// solution3. A key gets "-" when no row matches the given result.
        /// </summary>
        [HttpGet]
        public string readKPIData(string KPI_1, string KPI_2, string KPI_3, string KPI_4, int sysLan)
        {
            string KPI_1_RES = KPI_1;
            string KPI_2_RES = KPI_2;
            string KPI_3_RES = KPI_3;
            string KPI_4_RES = KPI_4;

            string[] KPI_RES = new string[] { KPI_1_RES, KPI_2_RES, KPI_3_RES, KPI_4_RES };

            // sysLan picks the suggestion table by index, 0 for indicator and 1 for indicator_en.
            // The table name is formatted into the SQL text because identifiers cannot be bound as
            // parameters.
            string[] TITLE = new string[] { "indicator", "indicator_en"};

            StringBuilder res_sb = new StringBuilder();

            Dictionary<string, object> solutions = new Dictionary<string, object>();

            for( int i = 0; i <4; i++)
            {
                // indicator_num is built from the loop index, so KPI_1 is matched against K1,
                // KPI_2 against K2, and so on.
                string sqlselect = string.Format("SELECT suggestion FROM {0} WHERE indicator_num='K{1}' AND indicator_result=@indicator_result", TITLE[sysLan], i + 1);

                string sql_connstr = WebConStr.GetConnStr_cap();

                // Each of the four lookups opens its own connection.
                MySqlConnection MSconn = new MySqlConnection(sql_connstr);

                try
                {
                    MSconn.Open();

                    MySqlDataAdapter MySqlDA = new MySqlDataAdapter(sqlselect, MSconn);
                    MySqlDA.SelectCommand.Parameters.AddWithValue("@indicator_result", KPI_RES[i]);

                    DataSet DsAxis = new DataSet();
                    MySqlDA.Fill(DsAxis);

                    MSconn.Close();

                    int rows = DsAxis.Tables[0].Rows.Count; //all rows

                    if (rows == 0)
                    {
                        solutions.Add(string.Format("solution{0}", i), "-");
                    }
                    else
                    {
                        // Only the first matching row's suggestion is used.
                        solutions.Add(string.Format("solution{0}", i), DsAxis.Tables[0].Rows[0][0]);
                    }
                }
                catch (Exception ex)
                {
                    // On failure the message is appended ahead of the JSON and that solutionN key
                    // is left out, so the response can be error text followed by a partial JSON
                    // object.
                    MSconn.Close();
                    string errordata = ex.Message;
                    res_sb.Append(errordata);
                }
            }

            res_sb.Append(JsonSerializer.Serialize(solutions));

            return res_sb.ToString();
        }
    }
}
