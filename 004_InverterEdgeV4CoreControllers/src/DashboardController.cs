/*
 * Serves the dashboard, overview, event and system-info pages from MySQL, returning plain strings:
 * semicolon-separated fields with CRLF between records, or a JSON array of string arrays for the
 * two machine-status actions. Per-axis POST actions take their axes from the request form through
 * getAxList or getAxListWithSyslan. Each entry is split as "device^axis^type", and the type picks
 * which realtime table is queried. Month-partitioned tables are named by appending the "yyyy_MM"
 * suffix from currentYearMonth or an inline equivalent, so only the current month's table is read.
 * Each action opens its one connection object just before every Fill and closes it right after. On
 * an exception most actions return the exception message, either replacing or following what was
 * already built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using MySqlConnector;
using System.Data;
using Microsoft.Extensions;
using Newtonsoft.Json;

namespace InverterEdgeV4Core.Controllers
{
    /// <summary>
    /// The route template maps each public action to Dashboard/&lt;methodName&gt;, so renaming any
    /// public method here changes the URL the pages must call.
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    public class DashboardController : Controller
    {

        /// <summary>
        /// 读取故障信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string readAxesFaultInfo()
        {
            string currentMonth = currentYearMonth();
            int i = 0;
            // getAxListWithSyslan skips the first form entry and drops the last two. It runs
            // before the try, so a form too small for it throws out of the action instead of
            // producing a message reply.
            string[] axList = getAxListWithSyslan(HttpContext.Request.Form);      
            StringBuilder sb = new StringBuilder();

            // A single MySqlConnection object is reused for every axis in the loop; it is opened
            // and closed around each query rather than held open for the whole request.
            string connStr = WebConStr.GetConnStr();
            int length = axList.Length;
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {                
                // Produces one output record per requested axis, in the order getAxListWithSyslan
                // returned them, numbered from 1.
                for (i = 0; i < length; i++)
                {
                    //读取故障数据从数据库               
                    string[] axInfo = axList[i].Split('^');
                    // Each entry must split on '^' into at least three parts. Fewer parts throws
                    // IndexOutOfRangeException, which the catch below turns into a reply holding
                    // only the exception message.
                    string deviceName = axInfo[0];
                    string axName = axInfo[1];
                    string type = axInfo[2];                    
                    string realDataTable = "";
                    // The type is matched by substring in a fixed order, so a type containing both
                    // "ALM" and "SLM" goes to the ALM table. For example, "SLM" selects
                    // realdata_slmtemp111, and a type such as "Motor" falls through to
                    // realdatatemp111.
                    if (type.Contains("ALM"))
                    {
                        realDataTable = "realdata_almtemp111";
                    }
                    else if (type.Contains("BLM"))
                    {
                        realDataTable = "realdata_blmtemp111";
                    }
                    else if (type.Contains("SLM"))
                    {
                        realDataTable = "realdata_slmtemp111";
                    }
                    else
                    {
                        realDataTable = "realdatatemp111";
                    }
                    // Only the table name is concatenated, and it always comes from the four
                    // literals above; device and axis names go in as parameters. ORDER BY ID DESC
                    // LIMIT 1 keeps just the newest row for that axis.
                    string sqlCommand = "SELECT 故障代码,报警代码 FROM " + realDataTable + " WHERE 设备名称=@deviceName AND 变频器名称=@axName ORDER BY ID DESC LIMIT 1";
                    // Open must come right before Fill and Close right after, because the next
                    // iteration calls Open again on the same object, and opening a connection that
                    // is already open throws.
                    conn.Open();
                    MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                    dataAdapter.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                    dataAdapter.SelectCommand.Parameters.AddWithValue("@axName", axName);
                    DataSet dataSet = new DataSet();
                    dataAdapter.Fill(dataSet);
                    conn.Close();
                    dataAdapter.Dispose();
                    // Each record has the form "n;axisName;faultCode;alarmCode". For example, the
                    // second axis "A2" with no stored row gives "2;A2;0;0".
                    sb.Append((i + 1).ToString()).Append(";");
                    int rowCnt = dataSet.Tables[0].Rows.Count;
                    //变频器名称
                    sb.Append(axName).Append(";");
                    // When the realtime table has no row for the axis, both codes are reported as
                    // 0, so the client cannot tell this case from an axis whose stored codes are
                    // zero.
                    if (rowCnt <= 0)
                    {
                        sb.Append("0;0");
                    }
                    else
                    {
                        // Column 0 is 故障代码 and column 1 is 报警代码, in the order of the SELECT above.
                        // A DBNull value prints as an empty string.
                        sb.Append(dataSet.Tables[0].Rows[0][0].ToString()).Append(";")
                            .Append(dataSet.Tables[0].Rows[0][1].ToString());
                    }
                    // CRLF goes only between records, so n axes give n lines with no trailing line
                    // break.
                    if (i != length - 1)
                    {
                        sb.Append("\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                // Clear discards the records already built, so on any failure the caller gets only
                // the message and never a partial table.
                string getMessage = ex.Message;
                conn.Close();
                sb.Clear().Append(getMessage);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Mutable holder for one assetrecord row, enriched by readConfiguration with the newest
        /// inverterparameter values and the matched machine names, and then written out field by
        /// field in a fixed order.
        /// </summary>
        public class axisInfo
        {
            /// <summary>
            /// 序列
            /// </summary>
            public string axisNumber;
            /// <summary>
            /// 设备名
            /// </summary>
            public string deviceName;
            /// <summary>
            /// 变频器名称
            /// </summary>
            public string axisName;
            /// <summary>
            /// 电机类型
            /// </summary>
            public string axisType;
            /// <summary>
            /// 固件版本
            /// </summary>
            public string axisVersion;
            /// <summary>
            /// Filled from the 传动对象类型 column, index 5 of the assetrecord query.
            /// </summary>
            public string DOType;
            /// <summary>
            /// 控制单元名称
            /// </summary>
            public string axisCU;
            /// <summary>
            /// 整流单元名称
            /// </summary>
            public string axisRectifier;
            /// <summary>
            /// 装配序列号
            /// </summary>
            public string axisMLFB;
            /// <summary>
            /// 装置序列号
            /// </summary>
            public string axisSeriesNO;
            /// <summary>
            /// 最大电流
            /// </summary>
            public string maxCurrent;
            /// <summary>
            /// 最大转速
            /// </summary>
            public string maxSpeed;
            /// <summary>
            /// 最小转速
            /// </summary>
            public string minSpeed;
            /// <summary>
            /// 电动额定功率
            /// </summary>
            public string motPower;
            /// <summary>
            /// 发电额定功率
            /// </summary>
            public string regenPower;
            /// <summary>
            /// 所属机械
            /// </summary>
            public string configuredMachines;
            /// <summary>
            /// 轴电压
            /// </summary>
            public string excitationCurrent;            
        }

        /// <summary>
        /// 读取基础配置信息
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string readConfiguration(string isDT)
        {
            // Builds one 17-field record per assetrecord row. isDT, taken from the query string,
            // decides whether machine names are looked up in the second database.
            StringBuilder sb = new StringBuilder();
            // CONFIGURATION
            string connStr = WebConStr.GetConnStr();
            // The column order of this SELECT fixes the indexes 0 to 9 read into axisInfo below;
            // reordering the columns breaks the mapping.
            string sqlCommand = "SELECT Id,设备名称,变频器名称,设备类型,firmware版本,传动对象类型,控制单元名称,整流单元名称,装置订货号,装置序列号 FROM assetrecord";
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {
                
                
                // The asset list is read once here. The loop below then issues one more query per
                // asset row, so the number of queries grows with the size of assetrecord.
                conn.Open();                
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                dataAdapter.Dispose();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                // An empty assetrecord yields just "no Data", whatever isDT is, and the second
                // database is not touched.
                if (rowCnt <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    // The array is sized to the row count, so index i always corresponds to
                    // assetrecord row i.
                    axisInfo[] axInfo = new axisInfo[rowCnt];
                    for (int i = 0; i < rowCnt; i++)
                    {
                        axInfo[i] = new axisInfo();
                        axInfo[i].axisNumber = dataSet.Tables[0].Rows[i][0].ToString();
                        axInfo[i].deviceName = dataSet.Tables[0].Rows[i][1].ToString();
                        axInfo[i].axisName = dataSet.Tables[0].Rows[i][2].ToString();
                        axInfo[i].axisType = dataSet.Tables[0].Rows[i][3].ToString();
                        axInfo[i].axisVersion = dataSet.Tables[0].Rows[i][4].ToString();
                        axInfo[i].DOType = dataSet.Tables[0].Rows[i][5].ToString();
                        axInfo[i].axisCU = dataSet.Tables[0].Rows[i][6].ToString();
                        axInfo[i].axisRectifier = dataSet.Tables[0].Rows[i][7].ToString();
                        axInfo[i].axisMLFB = dataSet.Tables[0].Rows[i][8].ToString();
                        axInfo[i].axisSeriesNO = dataSet.Tables[0].Rows[i][9].ToString();
                        // "-" is the marker the isDT matching step below checks: the first match
                        // replaces it, later matches are appended. With isDT other than "1", or
                        // with no match, the field stays "-".
                        axInfo[i].configuredMachines = "-";

                        // INVERTER
                        string sqlCommand1 = "SELECT data10,data13,data14,data15,data16,data1 FROM inverterparameter WHERE 设备名称 = @deviceName AND 变频器名称 = @axisName ORDER BY ID DESC LIMIT 1";

                        // The connection is reopened inside the loop because it was closed after
                        // the assetrecord Fill. Each asset's parameters come from the newest
                        // inverterparameter row for its device and axis.
                        conn.Open();
                        MySqlDataAdapter dataAdapter1 = new MySqlDataAdapter(sqlCommand1, conn);
                        dataAdapter1.SelectCommand.Parameters.AddWithValue("@deviceName", axInfo[i].deviceName);
                        dataAdapter1.SelectCommand.Parameters.AddWithValue("@axisName", axInfo[i].axisName);
                        DataSet dataSet1 = new DataSet();
                        dataAdapter1.Fill(dataSet1);
                        conn.Close();
                        dataAdapter1.Dispose();
                        int colCnt1 = dataSet1.Tables[0].Columns.Count;
                        int rowCnt1 = dataSet1.Tables[0].Rows.Count;
                        // With no parameter row, fixed text placeholders are used: the upper
                        // limits and the motor power get "3000", while the minimum speed and the
                        // regenerative power get "-3000".
                        if (rowCnt1 <= 0)
                        {
                            axInfo[i].maxCurrent = "3000";
                            axInfo[i].maxSpeed = "3000";
                            axInfo[i].minSpeed = "-3000";
                            axInfo[i].motPower = "3000";
                            axInfo[i].regenPower = "-3000";
                            axInfo[i].excitationCurrent = "3000";
                        }
                        else
                        {
                            // Maps the columns in SELECT order: data10 to maxCurrent, data13 to
                            // maxSpeed, data14 to minSpeed, data15 to motPower, data16 to
                            // regenPower and data1 to excitationCurrent.
                            axInfo[i].maxCurrent = dataSet1.Tables[0].Rows[0][0].ToString();
                            axInfo[i].maxSpeed = dataSet1.Tables[0].Rows[0][1].ToString();
                            axInfo[i].minSpeed = dataSet1.Tables[0].Rows[0][2].ToString();
                            axInfo[i].motPower = dataSet1.Tables[0].Rows[0][3].ToString();
                            axInfo[i].regenPower = dataSet1.Tables[0].Rows[0][4].ToString();
                            axInfo[i].excitationCurrent = dataSet1.Tables[0].Rows[0][5].ToString();
                        }

                    }

                    // Only the exact string "1" enables the lookup. A missing query value arrives
                    // as null and skips it.
                    if (isDT == "1")
                    {
                        // DT
                        string connStrDT = WebConStr.GetConnStr_DT();
                        // Uses the second connection string from WebConStr.GetConnStr_DT; this
                        // connection object is separate from conn.
                        MySqlConnection connDT = new MySqlConnection(connStrDT);
                        // Ordering by Id fixes the order in which several machine names for one
                        // asset are joined.
                        string sqlCommandDT = "SELECT 产线名称,设备名称,机械类型 FROM asset ORDER BY Id";
                        connDT.Open();
                        MySqlDataAdapter dataAdapterDT = new MySqlDataAdapter(sqlCommandDT, connDT);
                        DataSet dataSetDT = new DataSet();
                        dataAdapterDT.Fill(dataSetDT);
                        connDT.Close();
                        int colCntDT = dataSetDT.Tables[0].Columns.Count;
                        int rowCntDT = dataSetDT.Tables[0].Rows.Count;
                        if (rowCntDT > 0)
                        {
                            for (int k = 0; k < rowCnt; k++)
                            {
                                for (int j = 0; j < rowCntDT; j++)
                                {
                                    // Compares assetrecord's 设备名称 with asset's 产线名称, and
                                    // assetrecord's 变频器名称 with asset's 设备名称. Both comparisons are
                                    // exact and case-sensitive.
                                    if (axInfo[k].deviceName == dataSetDT.Tables[0].Rows[j][0].ToString() && axInfo[k].axisName == dataSetDT.Tables[0].Rows[j][1].ToString())
                                    {
                                        // Joining example: if two asset rows match with 机械类型
                                        // "Pump" then "Fan", configuredMachines goes from "-" to
                                        // "Pump" and then to "Pump+Fan".
                                        if (axInfo[k].configuredMachines == "-")
                                        {
                                            axInfo[k].configuredMachines = dataSetDT.Tables[0].Rows[j][2].ToString();
                                        }
                                        else
                                        {
                                            axInfo[k].configuredMachines += "+" + dataSetDT.Tables[0].Rows[j][2].ToString();
                                        }

                                    }
                                }

                            }
                        }

                    }                    

                    // Writes the fields in this order, which differs from the field order of
                    // axisInfo: configuredMachines is the 16th field and excitationCurrent the
                    // 17th and last.
                    for (int i = 0; i < rowCnt; i++)
                    {
                        sb.Append(axInfo[i].axisNumber).Append(";");
                        sb.Append(axInfo[i].deviceName).Append(";");
                        sb.Append(axInfo[i].axisName).Append(";");
                        sb.Append(axInfo[i].axisType).Append(";");
                        sb.Append(axInfo[i].axisVersion).Append(";");
                        sb.Append(axInfo[i].DOType).Append(";");
                        sb.Append(axInfo[i].axisCU).Append(";");
                        sb.Append(axInfo[i].axisRectifier).Append(";");
                        sb.Append(axInfo[i].axisMLFB).Append(";");
                        sb.Append(axInfo[i].axisSeriesNO).Append(";");
                        sb.Append(axInfo[i].maxCurrent).Append(";");
                        sb.Append(axInfo[i].maxSpeed).Append(";");
                        sb.Append(axInfo[i].minSpeed).Append(";");
                        sb.Append(axInfo[i].motPower).Append(";");
                        sb.Append(axInfo[i].regenPower).Append(";");
                        sb.Append(axInfo[i].configuredMachines).Append(";");
                        sb.Append(axInfo[i].excitationCurrent);

                        // CRLF goes only between records, so the last record has no trailing line
                        // break.
                        if (i != rowCnt - 1)
                        {
                            sb.Append("\r\n");
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Unlike the axis actions above, the builder is not cleared here, so the message
                // is appended after any text already built.
                conn.Close();
                string getMessage = ex.Message;
                sb.Append(getMessage);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 健康状态
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string readAxesStatus()
        {
            string currentMonth = currentYearMonth();
            int i = 0;
            // getAxList drops only one trailing form entry, where getAxListWithSyslan drops two;
            // the form layout for this action must match that.
            string[] axList = getAxList(HttpContext.Request.Form);
            StringBuilder sb = new StringBuilder();

            string connStr = WebConStr.GetConnStr();
            int length = axList.Length;
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {
                for (i = 0; i < length; i++)
                {
                    //读取故障数据从数据库               
                    string[] axInfo = axList[i].Split('^');
                    string deviceName = axInfo[0];
                    string axName = axInfo[1];
                    string type = axInfo[2];                    
                    string realDataTable = "";
                    // Uses the same substring order as readAxesFaultInfo: ALM, then BLM, then SLM,
                    // with realdatatemp111 as the fallback.
                    if (type.Contains("ALM"))
                    {
                        realDataTable = "realdata_almtemp111";
                    }
                    else if (type.Contains("BLM"))
                    {
                        realDataTable = "realdata_blmtemp111";
                    }
                    else if (type.Contains("SLM"))
                    {
                        realDataTable = "realdata_slmtemp111";
                    }
                    else
                    {
                        realDataTable = "realdatatemp111";
                    }
                    // Bit 0x0010 of the final status is set only for axes that use
                    // realdatatemp111; the ALM, BLM and SLM tables never get it.
                    ushort peakPreAlmStatus = 0;
                    if (realDataTable == "realdatatemp111")
                    {
                        //查询事件记录，峰值超限事件，最近24小时
                        string sqlCommand0 = "SELECT 事件类型,日期,时间 FROM eventrecord" + currentMonth + " WHERE 设备名称=@deviceName AND 变频器名称=@axName ORDER BY ID DESC LIMIT 100";

                        conn.Open();
                        MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand0, conn);
                        dataAdapter.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                        dataAdapter.SelectCommand.Parameters.AddWithValue("@axName", axName);
                        DataSet dataSet = new DataSet();
                        dataAdapter.Fill(dataSet);
                        conn.Close();
                        dataAdapter.Dispose();
                        int rowCnt1 = dataSet.Tables[0].Rows.Count;
                        if (rowCnt1 == 0)
                        {
                            // No recent events means the peak bit stays clear.
                            peakPreAlmStatus = 0;
                        }
                        else
                        {
                            int j;
                            string strLeiXing, strDate, strTime, strDateTime;
                            // The window starts exactly 24 hours before now, taken from the local
                            // clock.
                            DateTime nowTime = DateTime.Now; //现在的时间
                            DateTime dayOfYesterday = nowTime.AddDays(-1);
                            for (j = 0; j < rowCnt1; j++)
                            {
                                strLeiXing = dataSet.Tables[0].Rows[j][0].ToString();
                                strDate = dataSet.Tables[0].Rows[j][1].ToString();
                                strTime = dataSet.Tables[0].Rows[j][2].ToString();
                                // Keeps only the text before the first space of 时间 and replaces
                                // '/' with '-' in the combined string, then parses it with
                                // DateTime.Parse under the current culture. Text it cannot parse
                                // throws and turns the whole reply into the message.
                                strTime = strTime.Split(' ')[0];
                                strDateTime = strDate + " " + strTime;
                                strDateTime = strDateTime.Replace('/', '-');
                                DateTime eventTime = DateTime.Parse(strDateTime);
                                // Rows arrive newest first, so the loop stops at the first
                                // qualifying event: its type must contain "峰值超限" and its time must
                                // fall within the window.
                                if (strLeiXing.Contains("峰值超限") && eventTime >= dayOfYesterday)
                                {
                                    peakPreAlmStatus = 0x0010;
                                    break;
                                }
                            }
                        }
                       
                    }

                    // Reads the newest status word, fault code and alarm code for the axis, in
                    // that column order.
                    string sqlCommand1 = "SELECT 状态字,故障代码,报警代码 FROM " + realDataTable + " WHERE 设备名称=@deviceName AND 变频器名称=@axName ORDER BY ID DESC LIMIT 1";

                    conn.Open();
                    MySqlDataAdapter dataAdapter1 = new MySqlDataAdapter(sqlCommand1, conn);
                    dataAdapter1.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                    dataAdapter1.SelectCommand.Parameters.AddWithValue("@axName", axName);
                    DataSet dataSet1 = new DataSet();
                    dataAdapter1.Fill(dataSet1);
                    conn.Close();
                    dataAdapter1.Dispose();
                    // Each record is "n;statusValue", numbered from 1 in request order.
                    sb.Append((i + 1).ToString()).Append(";");
                    int rowCnt = dataSet1.Tables[0].Rows.Count;
                    //变频器状态
                    if (rowCnt <= 0)
                    {
                        // With no realtime row the value is 0, even when the peak bit was found
                        // above.
                        sb.Append("0");
                    }
                    else
                    {
                        // The stored status word must parse as an integer from 0 to 65535;
                        // anything else throws and replaces the whole reply with the message.
                        ushort status = ushort.Parse(dataSet1.Tables[0].Rows[0][0].ToString());//状态字                        
                        ushort fualt1 = 0;
                        ushort fualt2 = 0;
                        // Any fault code other than the exact text "0" sets bit 0x0008, including
                        // an empty string from a DBNull.
                        if (dataSet1.Tables[0].Rows[0][1].ToString() != "0")//故障代码 异常
                        {
                            fualt1 = 0x0008;
                        }
                        else
                        {
                            fualt1 = 0;
                        }
                        // Any alarm code other than the exact text "0" sets bit 0x0004, including
                        // an empty string.
                        if (dataSet1.Tables[0].Rows[0][2].ToString() != "0")//报警代码 预警
                        {
                            fualt2 = 0x0004;
                        }
                        else
                        {
                            fualt2 = 0;
                        }
                        // Only bits 0 and 1 of the stored status word are kept. When both are set,
                        // bit 0 is cleared and only bit 1 survives.
                        ushort live1 = Convert.ToUInt16(status & 0x0001);//1
                        ushort live2 = Convert.ToUInt16(status & 0x0002);//2
                        if (live1 > 0 && live2 > 0)
                        {
                            live1 = 0;
                        }
                        // Worked example: status word 3, fault "F1", alarm "0", no peak event.
                        // live1=1 and live2=2, so live1 becomes 0, and the result is 2|8 = 10.
                        status = Convert.ToUInt16(live1 | live2 | fualt1 | fualt2 | peakPreAlmStatus);

                        sb.Append(status.ToString());
                    }
                    if (i != length - 1)
                    {
                        sb.Append("\r\n");
                    }
                }
            }
            catch (Exception ex)
            {
                string getMessage = ex.Message;
                conn.Close();
                sb.Clear().Append(getMessage);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 加载故障机器
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string loadFaultyAxes()
        {
            string currentMonth = currentYearMonth();
            // Also reads its axes through getAxList, so the form must carry one leading entry and
            // one trailing entry around the axis entries.
            string[] axList = getAxList(HttpContext.Request.Form);
            StringBuilder sb = new StringBuilder();
            string connStr = WebConStr.GetConnStr();
            int length = axList.Length;            
            MySqlConnection conn = new MySqlConnection(connStr);
            int faultyCnt = 0;
            try
            {

                for (int i = 0; i < length; i++)
                {
                    //读取故障数据从数据库               
                    string machine = axList[i];
                    string[] axInfo = machine.Split('^');
                    string deviceName = axInfo[0];
                    string axName = axInfo[1];
                    string type = axInfo[2];                   
                    string realDataTable = "";
                    if (type.Contains("ALM"))
                    {
                        realDataTable = "realdata_almtemp111";
                    }
                    else if (type.Contains("BLM"))
                    {
                        realDataTable = "realdata_blmtemp111";
                    }
                    else if (type.Contains("SLM"))
                    {
                        realDataTable = "realdata_slmtemp111";
                    }
                    else
                    {
                        realDataTable = "realdatatemp111";
                    }
                    // Only the newest fault code of each axis is read. The table is chosen by the
                    // same substring order as the other axis actions.
                    string sqlCommand = "SELECT 故障代码 FROM " + realDataTable + " WHERE 设备名称=@deviceName AND 变频器名称=@axName ORDER BY Id DESC LIMIT 1";

                    conn.Open();
                    MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                    dataAdapter.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                    dataAdapter.SelectCommand.Parameters.AddWithValue("@axName", axName);
                    DataSet dataSet = new DataSet();
                    dataAdapter.Fill(dataSet);
                    conn.Close();
                    dataAdapter.Dispose();

                    int rowCnt = dataSet.Tables[0].Rows.Count;
                    
                    if (rowCnt > 0)
                    {
                        // An axis is listed only when its newest fault code is neither "0" nor
                        // empty. A DBNull code prints as empty and is therefore skipped too.
                        if (!(dataSet.Tables[0].Rows[0][0].ToString() == "0" || dataSet.Tables[0].Rows[0][0].ToString() == ""))
                        {
                            // The record is "device^axis^faultCode". Each record ends with CRLF
                            // here, and the final one is trimmed after the loop.
                            sb.Append(deviceName).Append('^').Append(axName).Append('^').Append(dataSet.Tables[0].Rows[0][0].ToString()).Append("\r\n");
                            faultyCnt++;
                        }
                        
                    }
                }
                // Removes the two characters of the last "\r\n"; this is only done when at least
                // one record was written.
                if (faultyCnt > 0)
                {
                    sb.Remove(sb.Length - 2, 2);
                }
                else
                {
                    // "0" means no axis is currently faulted.
                    sb.Append("0");
                }

            }
            catch (Exception ex)
            {
                // The message is appended after any records already built, without a separator.
                conn.Close();
                string getMessage = ex.Message;
                sb.Append(getMessage);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取健康机器
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string readAxesKPI()
        {
            int i = 0;
            string[] axList = getAxList(HttpContext.Request.Form);
            StringBuilder sb = new StringBuilder();
            string connStr = WebConStr.GetConnStr();
            int length = axList.Length;            
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {

                for (i = 0; i < length; i++)
                {
                    string machine = axList[i];
                    string[] axInfo = machine.Split('^');
                    string deviceName = axInfo[0];
                    string axName = axInfo[1];
                    string tableType = axInfo[2];
                    bool isActive = false;
                    // Any type containing "LM" (so ALM, BLM and SLM) or "CU" gets "-;-" without a
                    // query; every other type is queried.
                    if (tableType.Contains("LM") || tableType.Contains("CU"))
                    {
                        isActive = false;
                    }
                    else
                    {
                        isActive = true;
                    }
                    if (isActive)
                    {
                        // The two newest data54 values, newest first: row 0 is the current value
                        // and row 1 the previous one.
                        string sqlCommand = "SELECT data54 FROM datarecord WHERE 设备名称=@deviceName AND 变频器名称=@axName ORDER BY ID DESC LIMIT 2";
                        conn.Open();
                        MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                        dataAdapter.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                        dataAdapter.SelectCommand.Parameters.AddWithValue("@axName", axName);
                        DataSet dataSet = new DataSet();
                        dataAdapter.Fill(dataSet);
                        conn.Close();
                        dataAdapter.Dispose();
                        int rowCnt = dataSet.Tables[0].Rows.Count;
                        if (rowCnt <= 0)
                        {
                            // With no rows at all, both fields are "-".
                            sb.Append("-;-");
                        }
                        else if (rowCnt == 1)
                        {
                            // With a single row, only the current value is known; it is rounded to
                            // three decimals and the change field is "-".
                            double data = Convert.ToDouble(dataSet.Tables[0].Rows[0][0]);
                            data = Math.Round(data, 3);
                            sb.Append(data.ToString()).Append(";-");
                        }
                        else
                        {
                            double curAmps = Convert.ToDouble(dataSet.Tables[0].Rows[0][0]);
                            double preAmps = Convert.ToDouble(dataSet.Tables[0].Rows[1][0]);                        
                            // Relative change as a percentage. Worked example: cur 12.3456 and pre
                            // 10 give 0.23456, times 100 is 23.456, rounded to 23, so the output
                            // is "12.346;23". Math.Round by default rounds midpoints to the even
                            // neighbour.
                            double data = (curAmps - preAmps) / preAmps;
                            curAmps = Math.Round(curAmps, 3);
                            data *= 100;
                            data = Math.Round(data, 0);
                            // When preAmps is 0 the division result is not printed; "-" is written
                            // in its place.
                            sb.Append(curAmps.ToString()).Append(";").Append(preAmps == 0 ? "-" : data.ToString());
                                             
                        }
                    }
                    else
                    {
                        sb.Append("-;-");
                    }
                    if (i != length - 1)
                    {
                        sb.Append("\r\n");
                    }
                }

            }
            catch (Exception ex)
            {
                conn.Close();
                string getMessage = ex.Message;
                sb.Append(getMessage);
            }
            return sb.ToString();
        }

        [HttpPost]
        public string readAxesFaultEnergy()
        {
            
            // The axis entries come through getAxList; each one yields six output fields.
            string[] axList = getAxList(HttpContext.Request.Form);
            StringBuilder sb = new StringBuilder();
            string connStr = WebConStr.GetConnStr();
            int length = axList.Length;            
            MySqlConnection conn = new MySqlConnection(connStr);
            int i;
            int j;
            // Holds this month's fault count for the axis being processed; it is overwritten on
            // each iteration.
            int whatMonth = 0;
            DateTime nowTime = DateTime.Now; //现在的时间
            // The quoted '/' in the format string is always a literal slash, whatever the
            // culture's date separator, so the text matches SUBSTR(日期,1,7) of stored dates in
            // "yyyy/MM/..." form.
            string currentYearMonth = nowTime.ToString("yyyy'/'MM");
            // AddMonths(-1) rolls over the year boundary, so a current month of January compares
            // with December of the previous year.
            string preYearMonth = nowTime.AddMonths(-1).ToString("yyyy'/'MM");
            try
            {
                for (i = 0; i < length; i++)
                {
                    //读取故障数据从数据库
                    
                    string[] info = new string[6];
                    string machine = axList[i];
                    string[] axInfo = machine.Split('^');
                    string deviceName = axInfo[0];
                    string axName = axInfo[1];
                    string tableType = axInfo[2];                    
                    // 本月:
                    string sqlCommand11 = "SELECT data7 FROM faultrecord WHERE 设备名称=@deviceName AND 变频器名称=@axName AND SUBSTR(日期,1,7)='" + currentYearMonth + "' ORDER BY ID";
                    // Sums data7 over this month's faultrecord rows for the axis; the row count
                    // becomes the fault count.
                    conn.Open();
                    MySqlDataAdapter dataAdapter11 = new MySqlDataAdapter(sqlCommand11, conn);
                    dataAdapter11.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                    dataAdapter11.SelectCommand.Parameters.AddWithValue("@axName", axName);
                    DataSet dataSet11 = new DataSet();
                    dataAdapter11.Fill(dataSet11);
                    conn.Close();
                    dataAdapter11.Dispose();
                    int rowCnt11 = dataSet11.Tables[0].Rows.Count;
                    whatMonth = rowCnt11;     //记录本月内故障次数
                    double HoursCurMonth = 0;
                    if (rowCnt11 > 0)
                    {
                        for (j = 0; j < rowCnt11; j++)
                        {
                            HoursCurMonth += Convert.ToDouble(dataSet11.Tables[0].Rows[j][0]);
                        }
                    }
                    // 上月:
                    string sqlCommand12 = "SELECT data7 FROM faultrecord WHERE 设备名称=@deviceName AND 变频器名称=@axName AND SUBSTR(日期,1,7)='" + preYearMonth + "' ORDER BY ID";
                    // The same sum over the previous month, used only as the base of the change
                    // percentage.
                    conn.Open();
                    MySqlDataAdapter dataAdapter12 = new MySqlDataAdapter(sqlCommand12, conn);
                    dataAdapter12.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                    dataAdapter12.SelectCommand.Parameters.AddWithValue("@axName", axName);
                    DataSet dataSet12 = new DataSet();
                    dataAdapter12.Fill(dataSet12);
                    conn.Close();
                    dataAdapter12.Dispose();
                    int rowCnt12 = dataSet12.Tables[0].Rows.Count;
                    double HoursPreMonth = 0;
                    if (rowCnt12 > 0)
                    {
                        for (j = 0; j < rowCnt12; j++)
                        {
                            HoursPreMonth += Convert.ToDouble(dataSet12.Tables[0].Rows[j][0]);
                        }
                    }

                    // 同比 (HoursCurMonth-HoursPreMonth)/HoursPreMonth*100
                    double relativeStop;
                    // Worked example: 15 this month against 10 last month gives (15-10)/10*100 =
                    // 50. With no previous-month total the change is reported as 0, not "-".
                    if (HoursPreMonth > 0)
                    {
                        relativeStop = (HoursCurMonth - HoursPreMonth) / HoursPreMonth * 100;
                        relativeStop = Math.Round(relativeStop, 0);                       
                    }
                    else
                    {
                        relativeStop = 0;
                    }
                    
                    // Values below 1 keep two decimals so small totals do not round to 0; for
                    // example, 0.456 becomes 0.46 and 12.6 becomes 13.
                    if (HoursCurMonth < 1)
                    {
                        HoursCurMonth = Math.Round(HoursCurMonth, 2);
                    }
                    else
                    {
                        HoursCurMonth = Math.Round(HoursCurMonth, 0);
                    }
                    info[0] = whatMonth.ToString();
                    info[1] = HoursCurMonth.ToString();
                    info[2] = relativeStop.ToString();
                    // Applies the same rule as readAxesKPI: types containing "LM" or "CU" get "-"
                    // for all three energy fields.
                    bool isActive = false;
                    if (tableType.Contains("LM") || tableType.Contains("CU"))
                    {
                        isActive = false;
                    }
                    else
                    {
                        isActive = true;
                    }
                    if (isActive)
                    {
                        // 能源测量数据  
                        string sqlCommand20 = "SELECT SUM(data75), SUM(data77) FROM datarecord WHERE 设备名称=@deviceName AND 变频器名称=@axName AND SUBSTR(日期,1,7)='" + currentYearMonth + "' ORDER BY ID";
                        // SUM without GROUP BY always returns exactly one row, so Rows[0] exists
                        // below. When no rows match, the sums are NULL, which reaches the code as
                        // DBNull.
                        string sqlCommand22 = "SELECT SUM(data75), SUM(data77) FROM datarecord WHERE 设备名称=@deviceName AND 变频器名称=@axName AND SUBSTR(日期,1,7)='" + preYearMonth + "' ORDER BY ID";


                        // Both aggregate queries run on one Open before the single Close.
                        conn.Open();
                        MySqlDataAdapter dataAdapter20 = new MySqlDataAdapter(sqlCommand20, conn);
                        dataAdapter20.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                        dataAdapter20.SelectCommand.Parameters.AddWithValue("@axName", axName);
                        DataSet dataSet20 = new DataSet();
                        dataAdapter20.Fill(dataSet20);

                        MySqlDataAdapter dataAdapter22 = new MySqlDataAdapter(sqlCommand22, conn);
                        dataAdapter22.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                        dataAdapter22.SelectCommand.Parameters.AddWithValue("@axName", axName);
                        DataSet dataSet22 = new DataSet();
                        dataAdapter22.Fill(dataSet22);
                        conn.Close();
                        dataAdapter20.Dispose();
                        dataAdapter22.Dispose();
                        //本月
                        double curWorkD, curWorkRD;
                        // -1 is the marker for "no data this month". Both the change check and the
                        // output check below rely on it being negative.
                        if (dataSet20.Tables[0].Rows[0][0] == DBNull.Value)
                        {

                            curWorkD = -1;

                        }
                        else
                        {
                            curWorkD = Convert.ToDouble(dataSet20.Tables[0].Rows[0][0]);
                        }
                        if (dataSet20.Tables[0].Rows[0][1] == DBNull.Value)
                        {

                            curWorkRD = -1;
                        }
                        else
                        {
                            curWorkRD = Convert.ToDouble(dataSet20.Tables[0].Rows[0][1]);
                        }
                        //上月
                        double preWorkD;
                        if (dataSet22.Tables[0].Rows[0][0] == DBNull.Value)
                        {

                            preWorkD = -1;

                        }
                        else
                        {
                            preWorkD = Convert.ToDouble(dataSet22.Tables[0].Rows[0][0]);
                        }
                        // Compares only data75 sums. Either month being empty (-1) or zero gives
                        // "-". Example: 120 against 100 gives 20.
                        if (curWorkD <= 0 || preWorkD <= 0)
                        {
                            info[5] = "-";
                        }
                        else
                        {
                            double chqd = (curWorkD - preWorkD) / preWorkD * 100;
                            chqd = Math.Round(chqd, 0);
                            info[5] = chqd.ToString();

                        }
                        // The -1 marker survives this rounding unchanged, because Math.Round(-1,
                        // 2) is -1.
                        if (curWorkD < 1)
                        {
                            curWorkD = Math.Round(curWorkD, 2);
                        }
                        else
                        {
                            curWorkD = Math.Round(curWorkD, 0);
                        }
                        if (curWorkRD < 1)
                        {
                            curWorkRD = Math.Round(curWorkRD, 2);
                        }
                        else
                        {
                            curWorkRD = Math.Round(curWorkRD, 0);
                        }
                        // Negative means the marker, so the field is shown as "-" instead of -1.
                        if(curWorkD < 0)
                        {
                            info[3] = "-";
                        }
                        else
                        {
                            info[3] = curWorkD.ToString();
                        }
                        if(curWorkRD < 0)
                        {
                            info[4] = "-";
                        }
                        else
                        {
                            info[4] = curWorkRD.ToString();
                        }
                        
                    }
                    else
                    {
                        // Types skipped by the isActive rule never query datarecord.
                        info[3] = "-";
                        info[4] = "-";
                        info[5] = "-";                        
                    }                        
                                       
                    // The record holds count;hours;changePercent;sum75;sum77;change75, and every
                    // field is followed by ";", including the last.
                    sb.Append(info[0]).Append(";").Append(info[1]).Append(";").Append(info[2]).Append(";")
                        .Append(info[3]).Append(";").Append(info[4]).Append(";").Append(info[5]).Append(";");
                    if (i != length - 1)
                    {
                        sb.Append("\r\n");
                    }
                }

            }
            catch (Exception ex)
            {
                conn.Close();
                string getMessage = ex.Message;
                sb.Append(getMessage);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 权限
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string readlk()
        {
            string select = "0";
            // Returns "0" when no session store is available for the request.
            if (!HttpContext.Session.IsAvailable)
            {
                select = "0";

            }
            else
            {
                string userName = HttpContext.Session.GetString("username");
                string passWord = HttpContext.Session.GetString("password");
                string userRights = HttpContext.Session.GetString("userrights");
                string realname = HttpContext.Session.GetString("realname");
                string phone = HttpContext.Session.GetString("phone");
                string sc = HttpContext.Session.GetString("sc");
                string lk = HttpContext.Session.GetString("lk");

                // All five of these keys must be present. sc and lk are not checked, and when
                // missing they come out as empty text, so lk2 alone would read "/Entrance_html".
                if (userName != null && passWord != null && userRights != null && realname != null && phone != null)
                {
                    string lk2 = lk + "/Entrance_html";
                    // The reply has the form userName;;userRights;realname;phone;sc;lk2. The
                    // second field is always empty: the password value read above is never written
                    // out.
                    select = userName + ";" + ";" + userRights + ";" + realname + ";" + phone + ";" + sc + ";" + lk2;
                }
                else
                {
                    select = "0";
                }
            }

            return select;
        }        

        /// <summary>
        /// 轴处理
        /// </summary>
        /// <param name="q"></param>
        /// <returns></returns>
        private string[] getAxList(Microsoft.AspNetCore.Http.IFormCollection q)
        {
            // Worked example: a form with 5 entries gives length 3; the first entry is skipped,
            // entries 2 to 4 are copied, and the loop stops before the 5th. The form needs at
            // least two entries more than the number of axes.
            int length = q.Count - 2;

            int j = 0;
            string[] axAddr = new string[length];
            foreach (var item in q)
            {
                // The first form entry is never used as an axis.
                if (j == 0)
                {
                    j++;
                    continue;
                }
                // Index j-1 shifts each copy one place down, so the second form entry lands in
                // slot 0.
                axAddr[j - 1] = item.Value;
                j++;
                // Stopping once length entries are copied leaves the trailing entry unread.
                if (j == length + 1)
                {
                    break;
                }

            }
            return axAddr;

        }

        /// <summary>
        /// 轴处理 带语言标识
        /// </summary>
        /// <param name="q"></param>
        /// <returns></returns>
        private string[] getAxListWithSyslan(Microsoft.AspNetCore.Http.IFormCollection q)
        {
            // Same walk as getAxList, but three entries are held back: the first and the last two.
            // For example, 6 entries give 3 axes, taken from entries 2 to 4.
            int length = q.Count - 3;

            int j = 0;
            string[] axAddr = new string[length];
            foreach (var item in q)
            {
                if (j == 0)
                {
                    j++;
                    continue;
                }
                axAddr[j - 1] = item.Value;
                j++;
                if (j == length + 1)
                {
                    break;
                }

            }
            return axAddr;

        }

        /// <summary>
        /// 获取当前年月
        /// </summary>
        /// <returns></returns>
        private string currentYearMonth()
        {
            // The underscore form produces the suffix of month-partitioned table names such as
            // eventrecord, processdata and realdata, taken from the server's local clock.
            return DateTime.Now.ToString("yyyy_MM");
        }



        #region 概览页    

        /// <summary>
        /// 读取系统语言
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadSystemLanguage()
        {
            StringBuilder sb = new StringBuilder();
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            // Reads the first languageoption row by ID.
            string sqlCommand = "SELECT configvalue FROM systemconfig WHERE configname='languageoption' ORDER BY ID LIMIT 1";
            try
            {                
                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                dataAdapter.Dispose();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    string thisLan = dataSet.Tables[0].Rows[0][0].ToString();
                    string mapValue = "";
                    // "English" maps to "1". "中文" and any other value map to "0", the same 0/1
                    // convention used to index arrEvType further down.
                    switch (thisLan)
                    {
                        case "中文":
                            {
                                mapValue = "0";                                
                                break;
                            }
                        case "English":
                            {
                                mapValue = "1";                                
                                break;
                            }
                        default:
                            {
                                mapValue = "0";                               
                                break;
                            }
                    }
                    sb.Append(mapValue);
                   
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                sb.Append(ex.Message);
            }
            return sb.ToString();
        }

        /// <summary>
        /// DT机器状态 按照设备传过来的顺序返回
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string readMachinesStatus()
        {
            string currentMonth = currentYearMonth();
            // Despite the variable names, each entry here is split as productLine^device^category.
            string[] axList = getAxList(HttpContext.Request.Form);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Machine status comes from the second database, through GetConnStr_DT.
            string connStr = WebConStr.GetConnStr_DT();
            int length = axList.Length;
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {
                System.Collections.ArrayList machines = new System.Collections.ArrayList();
                for (int i = 0; i < length; i++)
                {
                    // The 27 slots match the 27 columns of the SELECT below, in order.
                    string[] machineStatus = new string[27] { "", "", "","","","","","",
                        "","","","","","","",
                        "","","","","","",
                        "","","","","","" };
                    string machine = axList[i];
                    string[] axInfo = machine.Split('^');
                    string productLine = axInfo[0];
                    string device = axInfo[1];
                    string category = axInfo[2];
                    // Reads only the newest row matching all three parameters, from this month's
                    // processdata table.
                    string sqlCommand1 = "SELECT 产线名称,设备名称,机械类型,DKW状态Channel1,aRMS状态Channel1,vRMS状态Channel1,加速度频谱状态Channel1,包络频谱状态Channel1,速度频谱状态Channel1,DKW状态Channel2,aRMS状态Channel2,vRMS状态Channel2,加速度频谱状态Channel2,包络频谱状态Channel2,速度频谱状态Channel2,DKW状态Channel3,aRMS状态Channel3,vRMS状态Channel3,加速度频谱状态Channel3,包络频谱状态Channel3,速度频谱状态Channel3,DKW状态Channel4,aRMS状态Channel4,vRMS状态Channel4,加速度频谱状态Channel4,包络频谱状态Channel4,速度频谱状态Channel4 FROM processdata" + currentMonth + " WHERE 产线名称=@productLine AND 设备名称=@device AND 机械类型=@category ORDER BY Id DESC LIMIT 1";
                    conn.Open();
                    MySqlDataAdapter dataAdapter1 = new MySqlDataAdapter(sqlCommand1, conn);
                    dataAdapter1.SelectCommand.Parameters.AddWithValue("@productLine", productLine);
                    dataAdapter1.SelectCommand.Parameters.AddWithValue("@device", device);
                    dataAdapter1.SelectCommand.Parameters.AddWithValue("@category", category);
                    DataSet dataSet1 = new DataSet();
                    dataAdapter1.Fill(dataSet1);
                    conn.Close();
                    dataAdapter1.Dispose();
                    // Fill creates the column schema even when no row is returned, so colCnt1 is
                    // 27 in both branches.
                    int colCnt1 = dataSet1.Tables[0].Columns.Count;
                    int rowCnt1 = dataSet1.Tables[0].Rows.Count;                
                    if (rowCnt1 <= 0)
                    {
                        // With no row, every slot becomes "0", including the three name slots, so
                        // the output still has one 27-element array per request entry.
                        for (int j = 0; j < colCnt1; j++)
                        {
                            machineStatus[j] = "0";
                        }
                    }
                    else
                    {
                        for (int j = 0; j < colCnt1; j++)
                        {
                            machineStatus[j] = dataSet1.Tables[0].Rows[0][j].ToString();
                        }
                    }
                    machines.Add(machineStatus);
                }
                // Serializes the list of string arrays as a JSON array of arrays, in request
                // order.
                sb.Append(  System.Text.Json.JsonSerializer.Serialize<System.Collections.ArrayList>(machines));
            }
            catch (Exception ex)
            {
                conn.Close();
                string getMessage = ex.Message;
                sb.Append(getMessage);
            }

            return sb.ToString();
        }


        /// <summary>
        /// DT 轴承指标  按照设备传过来的顺序返回
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string readMachinesVibration()
        {
            string currentMonth = currentYearMonth();
            string[] axList = getAxList(HttpContext.Request.Form);
            StringBuilder sb = new StringBuilder();
           
            string connStr = WebConStr.GetConnStr_DT();
            int length = axList.Length;
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {
                System.Collections.ArrayList machines = new System.Collections.ArrayList();
                for (int i = 0; i < length; i++)
                {
                    // The four slots are product line, device, category and the largest bearing
                    // indicator.
                    string[] machineStatus = new string[4] { "","", "", "" };
                    
                    string machine = axList[i];
                    string[] axInfo = machine.Split('^');
                    string productLine = axInfo[0];
                    string device = axInfo[1];
                    string category = axInfo[2];
                    // Reads the newest row of this month's realdata table: four per-channel
                    // bearing indicators.
                    string sqlCommand1 = "SELECT 轴承指标Channel1,轴承指标Channel2,轴承指标Channel3,轴承指标Channel4 FROM realdata" + currentMonth + " WHERE 产线名称=@productLine AND 设备名称=@device AND 机械类型=@category ORDER BY Id DESC LIMIT 1";

                    conn.Open();
                    MySqlDataAdapter dataAdapter1 = new MySqlDataAdapter(sqlCommand1, conn);
                    dataAdapter1.SelectCommand.Parameters.AddWithValue("@productLine", productLine);
                    dataAdapter1.SelectCommand.Parameters.AddWithValue("@device", device);
                    dataAdapter1.SelectCommand.Parameters.AddWithValue("@category", category);
                    DataSet dataSet1 = new DataSet();
                    dataAdapter1.Fill(dataSet1);
                    conn.Close();
                    dataAdapter1.Dispose();
                    int colCnt1 = dataSet1.Tables[0].Columns.Count;
                    int rowCnt1 = dataSet1.Tables[0].Rows.Count;
                    double[] indicators = new double[4];

                    if (rowCnt1 <= 0)
                    {
                        // With no row, the names are echoed back and the indicator is "-".
                        machineStatus[0] = productLine;
                        machineStatus[1] = device;
                        machineStatus[2] = category;
                        machineStatus[3] = "-";
                    }
                    else
                    {
                        machineStatus[0] = productLine;
                        machineStatus[1] = device;
                        machineStatus[2] = category;
                        for (int j = 0; j < colCnt1; j++)
                        {
                            // Any value that does not parse as a double, such as an empty string
                            // from a DBNull, counts as 0.
                            bool res = double.TryParse(dataSet1.Tables[0].Rows[0][j].ToString(), out indicators[j]);
                            if (!res)
                            {
                                indicators[j] = 0;
                            }
                        }
                        // Takes the maximum over the four channels. Example: "1.234", "", "3.456"
                        // and "2" become 1.234, 0, 3.456 and 2, so the output is 3.46.
                        machineStatus[3] = Math.Round(indicators.Max(), 2).ToString();
                    }
                    machines.Add(machineStatus);
                }
                // Serializes as a JSON array of four-element arrays, in request order.
                sb.Append(System.Text.Json.JsonSerializer.Serialize<System.Collections.ArrayList>(machines));
            }
            catch (Exception ex)
            {
                conn.Close();
                string getMessage = ex.Message;
                sb.Append(getMessage);
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// 加载仪表盘Gauge
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string loadDashboardGauge()
        {
            // Only the first axis entry is used, and only its device name goes into the query.
            string[] axList = getAxListWithSyslan(HttpContext.Request.Form);
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            StringBuilder sb = new StringBuilder();
            int colCnt;
            int rowCnt;
            double curQ = 0, qN = 0, qC = 0, qK = 0;
            string yesDate;
            DateTime nowDate = DateTime.Now;
            DateTime yesNowDate = nowDate.AddDays(-1);
            // Yesterday's date in "yyyy/MM/dd" form, with literal slashes, compared for exact
            // equality with 日期.
            yesDate = yesNowDate.ToString("yyyy'/'MM'/'dd");
            
            try
            {
                conn.Open();
                // The split runs inside the try, so an empty axis list or a short entry comes back
                // as the exception message.
                string[] axInfo = axList[0].Split('^');
                string deviceName = axInfo[0];
                string axName = axInfo[1];
                string type = axInfo[2];               
                // Averages are taken over all rows of the device for that date, across all of its
                // axes. Grouping by the single date gives at most one row.
                string sqlCommand = "SELECT avg(data54) as data54,avg(data55) as data55,avg(data56) as data56,avg(data57) as data5 FROM datarecord WHERE 设备名称 = @deviceName AND 日期 = '" + yesDate + "' GROUP BY 日期";
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                dataAdapter.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                colCnt = dataSet.Tables[0].Columns.Count;
                rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt <= 0)
                {
                    curQ = 0;
                    qN = 0;
                    qC = 0;
                    qK = 0;
                }
                else
                {
                    double qqn = Convert.ToDouble(dataSet.Tables[0].Rows[0][0]);
                    double qqc = Convert.ToDouble(dataSet.Tables[0].Rows[0][1]);
                    double qqk = Convert.ToDouble(dataSet.Tables[0].Rows[0][2]);
                    double qds = Convert.ToDouble(dataSet.Tables[0].Rows[0][3]);
                    curQ += qqn;
                    qN += qqc;
                    qC += qqk;
                    qK += qds;
                }
                conn.Close();
                // The four values use the current culture's number format. With no data the reply
                // is "0;0;0;0".
                sb.Append(string.Format("{0};{1};{2};{3}", curQ, qN, qC, qK));
            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 读取健康机器一周数据
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string loadHealthOneWeek()
        {
            DateTime nowTime = DateTime.Now;
            string[] timeArr = new string[7];
            for (int i = 0; i < 7; i++)
            {
                // Covers yesterday back to seven days ago, newest first, so timeArr[0] is
                // yesterday and timeArr[6] is seven days back.
                timeArr[i] = nowTime.AddDays(-1 - i).ToString("yyyy'/'MM'/'dd");
            }
          

            string[] axList = getAxListWithSyslan(HttpContext.Request.Form);
            string connStr = WebConStr.GetConnStr();
            
            MySqlConnection conn = new MySqlConnection(connStr);
            StringBuilder sb = new StringBuilder();            
            try
            {
                conn.Open();
                string[] axInfo = axList[0].Split('^');
                string deviceName = axInfo[0];
                string axName = axInfo[1];
                string type = axInfo[2];
                
                string sqlCommand = "SELECT  日期, avg(data54) as data54 FROM datarecord WHERE 设备名称 = @deviceName " +
                        "AND SUBSTR(日期,1,10) IN ('" + timeArr[0] + "','" + timeArr[1] + "','" + timeArr[2] + "','" + timeArr[3] + "','" + timeArr[4] + "','" + timeArr[5] + "','" + timeArr[6] + "') " +
                        "GROUP BY 日期";

                // Only the device name is bound as a parameter; the date list is built from the
                // local clock.
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                dataAdapter.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                dataAdapter.Dispose();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                // With no rows, the reply still has seven lines, each "date;0".
                if (rowCnt == 0)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        sb.Append(timeArr[i]).Append(";");
                        sb.Append(0);
                        if (i != 6)
                        {
                            sb.Append("\r\n");
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < 7; i++)
                    {
                        // Set to true when a returned row matches the day; in that case the row's
                        // own date and average are written.
                        bool noRecordThisDay = false;
                        for (var j = 0; j < rowCnt; j++)
                        {
                           
                            // Match is by exact text equality between the 日期 value and the
                            // "yyyy/MM/dd" string.
                            if (dataSet.Tables[0].Rows[j][0].ToString() == timeArr[i])
                            {
                                noRecordThisDay = true;
                                sb.Append(dataSet.Tables[0].Rows[j][0].ToString()).Append(";");
                                sb.Append(dataSet.Tables[0].Rows[j][1].ToString());
                            }
                        }
                        // Days without a matching row are written as "date;0", so the reply always
                        // has seven lines, newest first.
                        if (!noRecordThisDay)
                        {
                            sb.Append(timeArr[i]).Append(";");
                            sb.Append(0);
                        }
                        if (i != 6)
                        {
                            sb.Append("\r\n");
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 读取故障信息 只要最近600条
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string loadDashboardTable()
        {
            // sysLan picks a column from arrEvType: 0 gives 事件类型 and 1 gives 事件类型_en. The
            // conversion runs outside the try.
            int sysLan = Convert.ToInt32(HttpContext.Request.Form["sysLan"]);
            string strOvLevel = HttpContext.Request.Form["ovLevel"];
            // ovLevel must be present; a missing value makes Split throw outside the try.
            string[] arrOvLevel = strOvLevel.Split(',');                        
            StringBuilder sWhereIn = new StringBuilder();
            sWhereIn.Append('(');
            // Builds one placeholder per level. For example, "0,1" becomes
            // "(@ovLevel0,@ovLevel1)", and the loop at the query binds each value.
            for (int i = 0; i < arrOvLevel.Length; i++)
            {
                sWhereIn.Append("@ovLevel" + i);
                if (i != arrOvLevel.Length - 1)
                {
                    sWhereIn.Append(',');
                }
            }
            sWhereIn.Append(')');

            StringBuilder sb = new StringBuilder();

            string connStr = WebConStr.GetConnStr();                        
            MySqlConnection conn = new MySqlConnection(connStr);
            // Indexed by sysLan inside the try; a value other than 0 or 1 throws and becomes the
            // message.
            string[] arrEvType = { "事件类型", "事件类型_en" };
            try
            {                
                //EventRecord
                conn.Open();
                DateTime nowTime = DateTime.Now; //现在的时间
                string currentMonth = nowTime.ToString("yyyy_MM");
                // Reads from this month's event table only, filtered by level in SQL, newest 600
                // rows by ID.
                string sqlCommand = string.Format("SELECT 变频器名称,日期,时间,{0},故障代码,报警代码,事件等级 FROM eventrecord{1} WHERE 事件等级 IN {2} ORDER BY ID DESC LIMIT 600",
                    arrEvType[sysLan], currentMonth, sWhereIn);
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                for (int i = 0; i < arrOvLevel.Length; i++)
                {
                    // The i-th placeholder is bound to the i-th split value, so placeholder names
                    // and values stay paired.
                    dataAdapter.SelectCommand.Parameters.AddWithValue("@ovLevel" + i, arrOvLevel[i]);
                }
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                dataAdapter.Dispose();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {

                    for (int i = 0; i < rowCnt; i++)
                    {
                        
                        //变频器名称
                        sb.Append(dataSet.Tables[0].Rows[i][0]).Append(";");
                        //日期
                        sb.Append(dataSet.Tables[0].Rows[i][1]).Append(";");
                        //时间
                        sb.Append(dataSet.Tables[0].Rows[i][2]).Append(";");
                        //事件类型
                        sb.Append(dataSet.Tables[0].Rows[i][3]).Append(";");
                        //故障代码 / 报警代码
                        if (dataSet.Tables[0].Rows[i][4].ToString() != "0")
                        {
                            // A nonzero fault code is reduced to the part before '-' of each
                            // ':'-separated item. For example, "A-1:B-2" becomes "A,B".
                            string[] postStrs = dataSet.Tables[0].Rows[i][4].ToString().Split(":");
                            string newVal = string.Join(",", postStrs.Select(s => s.Split("-")[0]).ToList());
                            sb.Append(newVal).Append(";");
                        }else if(dataSet.Tables[0].Rows[i][5].ToString() != "0")
                        {
                            sb.Append(dataSet.Tables[0].Rows[i][5]).Append(";");
                        }
                        else
                        {
                            sb.Append("0").Append(";");
                        }
                        

                        //事件等级
                        sb.Append(dataSet.Tables[0].Rows[i][6]);
                        // Records are joined with CRLF, with no trailing break.
                        if (i != rowCnt - 1)
                        {
                            sb.Append("\r\n");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 读取故障信息
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string loadDashboardTable0()
        {
            int sysLan = Convert.ToInt32(HttpContext.Request.Form["sysLan"]);
            string strOvLevel = HttpContext.Request.Form["ovLevel"];
            // The level list is split the same way as in loadDashboardTable, but here it is
            // matched in memory, not in SQL.
            string[] arrOvLevel = strOvLevel.Split(',');

            StringBuilder sWhereIn = new StringBuilder();
            sWhereIn.Append('(');
            for (int i = 0; i < arrOvLevel.Length; i++)
            {
                sWhereIn.Append("'" + arrOvLevel[i] + "'");
                if (i != arrOvLevel.Length - 1)
                {
                    sWhereIn.Append(',');
                }
            }
            sWhereIn.Append(')');

            StringBuilder sb = new StringBuilder();

            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            string[] arrEvType = { "事件类型", "事件类型_en" };
            try
            {
                //EventRecord
                conn.Open();
                DateTime nowTime = DateTime.Now; //现在的时间
                string currentMonth = nowTime.ToString("yyyy_MM");
                // Reads the newest 1000 events of this month with no level filter, so fewer than
                // 1000 records may come back once the levels are filtered.
                string sqlCommand = "SELECT 变频器名称,日期,时间," + arrEvType[sysLan] + ",故障代码,报警代码,事件等级 FROM eventrecord" + currentMonth + " ORDER BY ID DESC LIMIT 1000";
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                dataAdapter.Dispose();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {
                    int validIndex = 0;
                    for (int i = 0; i < rowCnt; i++)
                    {
                        
                        // The level must equal one of the split strings exactly. For example, with
                        // "0, 1" the second item is " 1", which does not match "1".
                        if (Array.IndexOf(arrOvLevel, dataSet.Tables[0].Rows[i][6].ToString()) != -1)
                        {
                            validIndex++;
                            // Counting the kept rows places CRLF only between kept records, so
                            // skipped rows leave no blank lines.
                            if (validIndex != 1)
                            {
                                sb.Append("\r\n");
                            }

                            //变频器名称
                            sb.Append(dataSet.Tables[0].Rows[i][0]).Append(";");
                            //日期
                            sb.Append(dataSet.Tables[0].Rows[i][1]).Append(";");
                            //时间
                            sb.Append(dataSet.Tables[0].Rows[i][2]).Append(";");
                            //事件类型
                            sb.Append(dataSet.Tables[0].Rows[i][3]).Append(";");
                            // Uses the same code reduction as loadDashboardTable: the fault code
                            // if it is nonzero, otherwise the alarm code, otherwise "0".
                            if (dataSet.Tables[0].Rows[i][4].ToString() != "0")
                            {
                                string[] postStrs = dataSet.Tables[0].Rows[i][4].ToString().Split(":");
                                string newVal = string.Join(",", postStrs.Select(s => s.Split("-")[0]).ToList());
                                sb.Append(newVal).Append(";");
                            }
                            else if (dataSet.Tables[0].Rows[i][5].ToString() != "0")
                            {
                                sb.Append(dataSet.Tables[0].Rows[i][5]).Append(";");
                            }
                            else
                            {
                                sb.Append("0").Append(";");
                            }
                            //事件等级
                            sb.Append(dataSet.Tables[0].Rows[i][6]);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 相同故障 Top10
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadDashboardCurve01()
        {
            StringBuilder sb = new StringBuilder();
            DateTime nowTime = DateTime.Now; //现在的时间
            string[] timeArr = new string[6];
            for (int i = 0; i < 6; i++)
            {
                // The current month and the five before it, as "yyyy/MM", matched against the
                // first seven characters of 日期.
                timeArr[i] = nowTime.AddMonths(0 - i).ToString("yyyy'/'MM");
            }

            // Takes the newest 1000 fault rows across all devices, so counts and times cover only
            // that window.
            string sqlCommand = "SELECT data1, data7 FROM faultrecord WHERE SUBSTR(日期,1,7) " +
                    "IN ('" + timeArr[0] + "','" + timeArr[1] + "','" + timeArr[2] + "','" + timeArr[3] + "','" + timeArr[4] + "','" + timeArr[5] + "')" +
                    " ORDER BY ID DESC LIMIT 1000";
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);

            try
            {
                
                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt == 0)
                {
                    // Returning from inside the try leaves the connection already closed by the
                    // line above.
                    return "no Data";
                }
                else
                {
                    string[] fualtTypes = new string[rowCnt];
                    int i, j;
                    
                    for (i = 0; i < rowCnt; i++)
                    {
                        fualtTypes[i] = dataSet.Tables[0].Rows[i][0].ToString();
                    }
                    
                    // GroupBy keeps the order in which keys first appear, and OrderByDescending is
                    // stable. Types with equal counts therefore keep the order of their newest
                    // occurrence.
                    string[] distinctFualtTypes = fualtTypes.GroupBy(s => s).OrderByDescending(g => g.Count()).Select(g => g.Key).ToArray();   //去重后的故障类型数组
                    if(distinctFualtTypes.Length > 10)
                    {
                        // Keeps the ten most frequent fault types.
                        distinctFualtTypes = distinctFualtTypes.Take(10).ToArray();
                    }    //只统计前10个故障类型

                    //记录其次数 和 总时长

                    string[,] result = new string[distinctFualtTypes.Length, 3];    //前10个故障，[故障次数，累计时间，故障类型]
                    for (i = 0; i < distinctFualtTypes.Length; i++)
                    {
                        int totalCnt = 0;
                        double totalTime = 0;
                        // Recounts each kept type against every fetched row. Example: data1 values
                        // A, B, A with data7 values 1.5, 2 and 0.25 give "2;1.75;A" and then
                        // "1;2;B".
                        for (j = 0; j < rowCnt; j++)
                        {
                            if (dataSet.Tables[0].Rows[j][0].ToString() == distinctFualtTypes[i])    //记录相同故障的次数和累计维修时间
                            {
                                totalCnt += 1;
                                // data7 must parse as a number; an empty or non-numeric value
                                // throws and the message is appended.
                                double timeCnt = double.Parse(dataSet.Tables[0].Rows[j][1].ToString());
                                totalTime += timeCnt;
                            }

                        }
                        result[i, 0] = totalCnt.ToString();
                        // Times are rounded to two decimals; counts are exact.
                        result[i, 1] = Math.Round(totalTime, 2).ToString();
                        result[i, 2] = distinctFualtTypes[i];
                    }

                    for (i = 0; i < distinctFualtTypes.Length; i++)
                    {
                        for (j = 0; j < 3; j++)
                        {
                            sb.Append(result[i, j]);
                            if (j != 2)//最后一个不加分号
                            {
                                sb.Append(";");
                            }
                            else
                            {
                                sb.Append("\r\n");
                            }
                        }
                    }
                    // Drops the "\r\n" after the last record. There is always at least one record
                    // here, because rowCnt is greater than 0.
                    sb.Remove(sb.Length - 2, 2);
                }


            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 故障停机 7天
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadDashboardCurve02(int sysLan)
        {
            StringBuilder sb = new StringBuilder();
            DateTime nowTime = DateTime.Now; //现在的时间
            string[] timeArr = new string[7];
            for (int i = 0; i < 7; i++)
            {
                // Today and the six days before it, newest first, in "yyyy/MM/dd" form.
                timeArr[i] = nowTime.AddDays(0 - i).ToString("yyyy'/'MM'/'dd");
            }

            // Covers all devices and uses the newest 1000 fault rows within those seven days.
            string sqlCommand = "SELECT 日期, data7, data1 FROM faultrecord WHERE 日期 " +
                    "IN ('" + timeArr[0] + "','" + timeArr[1] + "','" + timeArr[2] + "','" + timeArr[3] + "','" + timeArr[4] + "','" + timeArr[5] + "','" + timeArr[6] + "')" +
                    " ORDER BY ID DESC LIMIT 1000";
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            // The header line is written before the query. A "no Data" return replaces the whole
            // reply, header included.
            if (sysLan == 0)
            {
                sb.Append("日期;故障时间(分);故障次数").Append("\r\n");
            }
            else
            {
                sb.Append("data;Min;Counts").Append("\r\n");
            }

            try
            {

                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt == 0)
                {
                    return "no Data";
                }
                else
                {
                    // 数据处理
                    int i, j;
                    int[] totalCnt = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
                    double[] totalTime = new double[7] { 0, 0, 0, 0, 0, 0, 0 };
                    for (i = 0; i < 7; i++)
                    {
                        totalCnt[i] = 0;
                        totalTime[i] = 0;
                    }
                    for (i = 0; i < rowCnt; i++)
                    {
                        // Rows whose data1 starts with "A" are not counted, by count or by time.
                        if (!dataSet.Tables[0].Rows[i][2].ToString().StartsWith("A"))   //报警不算
                        {
                            for (j = 0; j < 7; j++)
                            {
                                // Each row goes into the bucket of its exact date, and the loop
                                // breaks at the first match.
                                if (dataSet.Tables[0].Rows[i][0].ToString() == timeArr[j])
                                {
                                    totalCnt[j] += 1;
                                    double curFualt = double.Parse(dataSet.Tables[0].Rows[i][1].ToString());
                                    totalTime[j] += curFualt;
                                    break;
                                }
                            }
                        }

                    }

                    // Output runs oldest first, one "date;minutes;count" line per day, with zero
                    // for days without rows.
                    for (i = (7 - 1); i >= 0; i--)
                    {
                        sb.Append(timeArr[i]).Append(';');
                        sb.Append(Math.Round(totalTime[i], 2)).Append(';');
                        sb.Append(totalCnt[i]).Append("\r\n");
                    }
                    // Removes the last "\r\n".
                    sb.Remove(sb.Length - 2, 2);
                   
                }


            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 能源CO2 7天折线图
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadDashboardCurve03(int sysLan)
        {
            StringBuilder sb = new StringBuilder();
            DateTime nowTime = DateTime.Now; //现在的时间
            string[] timeArr = new string[7];
            for (int i = 0; i < 7; i++)
            {
                // Today and the six preceding days, newest first.
                timeArr[i] = nowTime.AddDays(0 - i).ToString("yyyy'/'MM'/'dd");
            }

            // Sums over all devices, limited to the newest 1000 datarecord rows within those
            // dates.
            string sqlCommand = "SELECT 日期, data75, data79 FROM datarecord WHERE 日期 " +
                    "IN ('" + timeArr[0] + "','" + timeArr[1] + "','" + timeArr[2] + "','" + timeArr[3] + "','" + timeArr[4] + "','" + timeArr[5] + "','" + timeArr[6] + "')" +
                    " ORDER BY ID DESC LIMIT 1000";
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            // 0 gives the Chinese header; any other value gives the English one.
            if (sysLan == 0)
            {
                sb.Append("日期;能源消耗(kWh);CO2排放(kg)").Append("\r\n");
            }
            else
            {
                sb.Append("data;Energy(kWh);CO2(kg)").Append("\r\n");
            }

            try
            {

                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt == 0)
                {
                    return "no Data";
                }
                else
                {
                    // 数据处理
                    int i, j;
                    double[] totalEnergy = new double[7] { 0, 0, 0, 0, 0, 0, 0 };
                    double[] totalCO2 = new double[7] { 0, 0, 0, 0, 0, 0, 0 };
                    for (i = 0; i < 7; i++)
                    {
                        totalEnergy[i] = 0;
                        totalCO2[i] = 0;
                    }
                    // Each row adds its data75 value to the energy total and its data79 value to
                    // the CO2 total for its date. A non-numeric value throws, and the message
                    // follows the header.
                    for (i = 0; i < rowCnt; i++)
                    {
                        for (j = 0; j < 7; j++)
                        {
                            if (dataSet.Tables[0].Rows[i][0].ToString() == timeArr[j])
                            {
                                double energy = double.Parse(dataSet.Tables[0].Rows[i][1].ToString());
                                totalEnergy[j] += energy;
                                energy = double.Parse(dataSet.Tables[0].Rows[i][2].ToString());                               
                                totalCO2[j] += energy;
                                break;
                            }
                        }

                    }

                    // Lines run oldest first as "date;energy;co2", each value rounded to two
                    // decimals.
                    for (i = (7 - 1); i >= 0; i--)
                    {
                        sb.Append(timeArr[i]).Append(';');
                        sb.Append(Math.Round(totalEnergy[i], 2)).Append(';');
                        sb.Append(Math.Round(totalCO2[i], 2)).Append("\r\n");
                    }
                    // Removes the last "\r\n".
                    sb.Remove(sb.Length - 2, 2);
                   

                }


            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 中右边 横向折线图 和loadDashboardCurve03一样
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadMiddleRight01(int sysLan)
        {
            StringBuilder sb = new StringBuilder();
            DateTime nowTime = DateTime.Now; //现在的时间
            string[] timeArr = new string[7];
            for (int i = 0; i < 7; i++)
            {
                // Builds the same seven-day window as loadDashboardCurve03.
                timeArr[i] = nowTime.AddDays(0 - i).ToString("yyyy'/'MM'/'dd");
            }

            // Runs the same query as loadDashboardCurve03, so both actions return the same data
            // for the same moment.
            string sqlCommand = "SELECT 日期, data75, data79 FROM datarecord WHERE 日期 " +
                    "IN ('" + timeArr[0] + "','" + timeArr[1] + "','" + timeArr[2] + "','" + timeArr[3] + "','" + timeArr[4] + "','" + timeArr[5] + "','" + timeArr[6] + "')" +
                    " ORDER BY ID DESC LIMIT 1000";
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            // Writes the same header choice as loadDashboardCurve03.
            if (sysLan == 0)
            {
                sb.Append("日期;能源消耗(kWh);CO2排放(kg)").Append("\r\n");
            }
            else
            {
                sb.Append("data;Energy(kWh);CO2(kg)").Append("\r\n");
            }

            try
            {

                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt == 0)
                {
                    return "no Data";
                }
                else
                {
                    // 数据处理
                    int i, j;
                    double[] totalEnergy = new double[7] { 0, 0, 0, 0, 0, 0, 0 };
                    double[] totalCO2 = new double[7] { 0, 0, 0, 0, 0, 0, 0 };
                    for (i = 0; i < 7; i++)
                    {
                        totalEnergy[i] = 0;
                        totalCO2[i] = 0;
                    }
                    // Buckets rows by exact date text, adding data75 and data79 into each day's
                    // totals.
                    for (i = 0; i < rowCnt; i++)
                    {
                        for (j = 0; j < 7; j++)
                        {
                            if (dataSet.Tables[0].Rows[i][0].ToString() == timeArr[j])
                            {
                                double energy = double.Parse(dataSet.Tables[0].Rows[i][1].ToString());
                                totalEnergy[j] += energy;
                                energy = double.Parse(dataSet.Tables[0].Rows[i][2].ToString());
                                totalCO2[j] += energy;
                                break;
                            }
                        }

                    }

                    // Writes one line per day, oldest first, with values rounded to two decimals.
                    for (i = (7 - 1); i >= 0; i--)
                    {
                        sb.Append(timeArr[i]).Append(';');
                        sb.Append(Math.Round(totalEnergy[i], 2)).Append(';');
                        sb.Append(Math.Round(totalCO2[i], 2)).Append("\r\n");
                    }
                    // Removes the last "\r\n".
                    sb.Remove(sb.Length - 2, 2);

                }


            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 读取概览页事件等级
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadOvLevel()
        {
            StringBuilder sb = new StringBuilder();
            string connStr = WebConStr.GetConnStr();                
            MySqlConnection conn = new MySqlConnection(connStr);
            // Takes the newest 概览页事件等级 row by id. Its value is returned unchanged.
            string sqlCommand = "SELECT configvalue FROM systemconfig WHERE configname='概览页事件等级' ORDER BY id DESC LIMIT 1";
            try
            {        
                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt == 0)
                {
                    // The default "0,1" has the same comma-separated form that loadDashboardTable
                    // splits from ovLevel.
                    sb.Append("0,1");
                }
                else
                {
                    sb.Append(dataSet.Tables[0].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                string getMessage = ex.Message;
                sb.Append(getMessage);
            }
            return sb.ToString();
        }

        #endregion

        #region EventQueryPage ======
        [HttpGet]
        public string readEventDataForTable()
        {
            // The axisName query value must have the form "device:drive".
            string axisName = HttpContext.Request.Query["axisName"];//axisName     
            int sysLan = Convert.ToInt32(HttpContext.Request.Query["sysLan"]);
            StringBuilder sb = new StringBuilder();
            string[] arrEvType = { "事件类型", "事件类型_en" };

            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {                
                //EventRecord
                conn.Open();
                DateTime nowTime = DateTime.Now; //现在的时间
                string currentMonth = nowTime.ToString("yyyy_MM");
                // Without a ':' there is no second element, and the index below throws into the
                // catch.
                string[] arrAxName = axisName.Split(new char[] { ':' });
                string deviceName = arrAxName[0];
                string driveName = arrAxName[1];
                // The inner query takes the 10 newest events for the drive; the outer query
                // reorders just those by 事件等级 ascending. The order among equal levels is not set
                // by the SQL.
                string sqlCommand = "SELECT * FROM (SELECT 日期,时间," + arrEvType[sysLan] + ",事件ID,事件描述,事件等级,事件值 FROM eventrecord" + currentMonth + " WHERE 设备名称=@deviceName AND 变频器名称=@driveName ORDER BY ID DESC LIMIT 10) AS temp ORDER BY 事件等级";
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                dataAdapter.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                dataAdapter.SelectCommand.Parameters.AddWithValue("@driveName", driveName);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                dataAdapter.Dispose();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {


                    // 为了实现最大限度</tr><tr>换行 故从0~rowCnt-1 倒序 ，时间也要以前的，在前
                    for (int i = rowCnt - 1; i >= 0; i--)
                    {
                        // The loop runs backwards over the level-ascending rows, so records come
                        // out highest level first. For example, levels 0, 1, 2 are written as 2,
                        // 1, 0.
                        string date = dataSet.Tables[0].Rows[i][0].ToString();
                        string time = dataSet.Tables[0].Rows[i][1].ToString();
                        // Only the text before the first space of 时间 is kept.
                        time = time.Split(' ')[0];
                        string dateTime = date + " " + time;
                        //事件类型
                        string eventCategory = dataSet.Tables[0].Rows[i][2].ToString();
                        //事件名称 事件ID 事件描述 事件等级
                        string eventId = dataSet.Tables[0].Rows[i][3].ToString();
                        //eventDetail
                        string prompt = dataSet.Tables[0].Rows[i][4].ToString();
                        //事件等级
                        string level = dataSet.Tables[0].Rows[i][5].ToString();
                        // 事件值
                        string eventValue = dataSet.Tables[0].Rows[i][6].ToString();
                        // Each record is dateTime;eventId;description;value;level.
                        sb.Append(dateTime).Append(";");
                        sb.Append(eventId).Append(";");
                        sb.Append(prompt).Append(";");
                        sb.Append(eventValue).Append(";");
                        sb.Append(level);
                        // Records are joined with CRLF, with no trailing break.
                        if (i != 0)
                        {
                            sb.Append("\r\n");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                string getMessage = ex.Message;
                sb.Append(getMessage);
            }
            return sb.ToString();
        }

        #endregion



        #region SystemInfoselect ======
        [HttpGet]
        public string readSystemInfo()
        {
            // sysLan picks the description column: 0 gives 信息描述 and 1 gives 信息描述_en.
            int sysLan = Convert.ToInt32(HttpContext.Request.Query["sysLan"]);
            StringBuilder sb = new StringBuilder();
            string[] arrSyTypeV1 = { "信息描述", "信息描述_en"};
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {
                conn.Open();
                DateTime nowTime = DateTime.Now; //现在的时间
                string currentMonth = nowTime.ToString("yyyy_MM");
                // A correlated subquery fetches the description for each 信息ID from sysidinfo,
                // taking the first match. LIMIT 05 keeps the five newest rows of this month's
                // table.
                string sqlCommand = "SELECT 日期,时间,信息ID, (select "+ arrSyTypeV1[sysLan] + " from sysidinfo where sysidinfo.信息ID = sysinforecord" + currentMonth + ".信息ID limit 1) as 信息描述,值 FROM sysinforecord" + currentMonth + " ORDER BY ID DESC LIMIT 05";
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                dataAdapter.Dispose();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt <= 0)
                {
                    sb.Append("no Data");
                }
                else
                {


                    // 为了实现最大限度</tr><tr>换行 故从0~rowCnt-1 倒序 ，时间也要以前的，在前
                    for (int i = rowCnt - 1; i >= 0; i--)
                    {
                        // The rows arrive newest first, so the reversed loop writes them oldest
                        // first.
                        string date = dataSet.Tables[0].Rows[i][0].ToString();
                        string time = dataSet.Tables[0].Rows[i][1].ToString();
                        time = time.Split(' ')[0];
                        string dateTime = date + " " + time;
                        
                        //信息ID
                        string eventId = dataSet.Tables[0].Rows[i][2].ToString();
                        //信息描述
                        string prompt = dataSet.Tables[0].Rows[i][3].ToString();
                        // 值
                        string eventValue = dataSet.Tables[0].Rows[i][4].ToString();
                        // Each record is dateTime;infoId;description;value.
                        sb.Append(dateTime).Append(";");
                        sb.Append(eventId).Append(";");
                        sb.Append(prompt).Append(";");
                        sb.Append(eventValue);
                        if (i != 0)
                        {
                            sb.Append("\r\n");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                conn.Close();
                string getMessage = ex.Message;
                // Any failure is reported only as "no Data".
                sb.Append("no Data");
            }
            return sb.ToString();
        }

        #endregion


        #region 备用 预留
        [HttpGet]
        public string loadFaultCount()
        {
            StringBuilder sb = new StringBuilder();
            DateTime nowTime = DateTime.Now; //现在的时间
            string[] timeArr = new string[6];
            for (int i = 0; i < 6; i++)
            {
                // The current month and the five before it, as "yyyy/MM".
                timeArr[i] = nowTime.AddMonths(0 - i).ToString("yyyy'/'MM");
            }

            // Finds the five most frequent data1 values over those months, across all devices.
            string sqlCommand = "SELECT data1, count(1) as cnt FROM faultrecord WHERE SUBSTR(日期,1,7) " +
                    "IN ('" + timeArr[0] + "','" + timeArr[1] + "','" + timeArr[2] + "','" + timeArr[3] + "','" + timeArr[4] + "','" + timeArr[5] + "')" +
                    " group by data1 order by cnt desc limit 5";
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {
                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt == 0)
                {
                    return "no Data";
                }
                else
                {
                    for (int i = 0; i < rowCnt; i++)
                    {
                        for (int j = 0; j < colCnt; j++)
                        {
                            // Every field is followed by ";", so each record reads "value;count;".
                            sb.Append(dataSet.Tables[0].Rows[i][j].ToString()).Append(";");
                        }
                        if (i != rowCnt - 1)
                        {
                            sb.Append("\r\n");
                        }

                    }
                }


            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                // Any failure is reported only as "no Data".
                sb.Append("no Data");
            }
            return sb.ToString();
        }
        #endregion
        #region

        /// <summary>
        /// 读取故障次数
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public string loadFaultCountOneWeek()
        {
            DateTime nowTime = DateTime.Now;
            string[] timeArr = new string[7];
            for (int i = 0; i < 7; i++)
            {
                // Today and the six days before it, today first.
                timeArr[i] = nowTime.AddDays(0 - i).ToString("yyyy'/'MM'/'dd");
            }


            // getAxListWithSyslan runs outside the try, so a form too small for it throws out of
            // the action.
            string[] axList = getAxListWithSyslan(HttpContext.Request.Form);
            string connStr = WebConStr.GetConnStr();
           
            MySqlConnection conn = new MySqlConnection(connStr);
            StringBuilder sb = new StringBuilder();
            // Uses only the first axis entry, and only its device name reaches the query. This
            // split is also outside the try.
            string[] axInfo = axList[0].Split('^');
            string deviceName = axInfo[0];
            string driveName = axInfo[1];
            string type = axInfo[2];
            // Counts faultrecord rows per 日期 for the device. The SQL ordering does not matter,
            // because the output follows timeArr.
            string sqlCommand = "SELECT 日期, count(1) as cnt FROM faultrecord WHERE 设备名称 = @deviceName AND SUBSTR(日期,1,10) IN " +
                "('" + timeArr[0] + "','" + timeArr[1] + "','" + timeArr[2] + "','" + timeArr[3] + "','" + timeArr[4] + "','" + timeArr[5] + "','" + timeArr[6] + "')" +
                " group by 日期 order by 日期";
            try
            {
                
                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                dataAdapter.SelectCommand.Parameters.AddWithValue("@deviceName", deviceName);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                // With no rows, each of the seven days gets "date;0".
                if (rowCnt == 0)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        sb.Append(timeArr[i]).Append(";");
                        sb.Append(0);
                        if (i != 6)
                        {
                            sb.Append("\r\n");
                        }
                    }
                }
                else
                {
                    // Records follow timeArr order, today first, with 0 for days without a
                    // matching row.
                    for (int i = 0; i < 7; i++)
                    {
                        bool noRecordThisDay = false;
                        for (var j = 0; j < rowCnt; j++)
                        {
                            
                            // Match is by exact text of 日期; the matched row's own date and count
                            // are written.
                            if (dataSet.Tables[0].Rows[j][0].ToString() == timeArr[i])
                            {
                                noRecordThisDay = true;
                                sb.Append(dataSet.Tables[0].Rows[j][0].ToString()).Append(";");
                                sb.Append(dataSet.Tables[0].Rows[j][1].ToString());
                            }
                        }
                        if (!noRecordThisDay)
                        {
                            sb.Append(timeArr[i]).Append(";");
                            sb.Append(0);
                        }
                        if (i != 6)
                        {
                            sb.Append("\r\n");
                        }
                    }
                    
                }


            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }

            return sb.ToString();
        }

        [HttpGet]
        public string loadFaultCountOneWeek1()
        {
            StringBuilder sb = new StringBuilder();
            DateTime nowTime = DateTime.Now; //现在的时间
            string[] timeArr = new string[7];
            for (int i = 0; i < 7; i++)
            {
                // Covers today and the six days before it, today first.
                timeArr[i] = nowTime.AddDays(0 - i).ToString("yyyy'/'MM'/'dd");
            }

            // Runs the same per-day count as loadFaultCountOneWeek, over all devices.
            string sqlCommand = "SELECT 日期, count(1) as cnt FROM faultrecord WHERE SUBSTR(日期,1,10) " +
                    "IN ('" + timeArr[0] + "','" + timeArr[1] + "','" + timeArr[2] + "','" + timeArr[3] + "','" + timeArr[4] + "','" + timeArr[5] + "','" + timeArr[6] + "')" +
                    " group by 日期 order by 日期";
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);
            try
            {
                
                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt == 0)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        sb.Append(timeArr[i]).Append(";");
                        sb.Append(0);
                        if (i != 6)
                        {
                            sb.Append("\r\n");
                        }
                    }
                }
                else
                {
                    // Writes seven records in timeArr order, with 0 for days without a matching
                    // row.
                    for (int i = 0; i < 7; i++)
                    {
                        bool noRecordThisDay = false;
                        for (var j = 0; j < rowCnt; j++)
                        {
                            if (dataSet.Tables[0].Rows[j][0].ToString() == timeArr[i])
                            {
                                noRecordThisDay = true;
                                sb.Append(dataSet.Tables[0].Rows[j][0].ToString()).Append(";");
                                sb.Append(dataSet.Tables[0].Rows[j][1].ToString());
                            }
                        }
                        if (!noRecordThisDay)
                        {
                            sb.Append(timeArr[i]).Append(";");
                            sb.Append(0);
                        }
                        if (i != 6)
                        {
                            sb.Append("\r\n");
                        }
                    }
                    
                }


            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 事件记录
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string loadEventRecord()
        {
            StringBuilder sb = new StringBuilder();
            DateTime nowTime = DateTime.Now; //现在的时间
            string[] timeArr = new string[6];
            for (int i = 0; i < 6; i++)
            {
                timeArr[i] = nowTime.AddMonths(0 - i).ToString("yyyy'/'MM");
            }

            DateTime nowTime1 = DateTime.Now; //现在的时间
            // Takes the suffix of this month's event table from the local clock.
            string currentMonth1 = nowTime1.ToString("yyyy_MM");
            // Counts events per 事件ID in this month's table, excluding the 装置报警 and 装置故障 types, and
            // keeps the three most frequent.
            string sqlCommand = "SELECT 事件ID, count(1) as cnt FROM eventrecord" + currentMonth1 +
                " WHERE 事件类型 NOT IN ('装置报警', '装置故障') group by 事件ID order by cnt desc limit 3";
            string connStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connStr);

            try
            {
               
                conn.Open();
                MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand, conn);
                DataSet dataSet = new DataSet();
                dataAdapter.Fill(dataSet);
                conn.Close();
                int colCnt = dataSet.Tables[0].Columns.Count;
                int rowCnt = dataSet.Tables[0].Rows.Count;
                if (rowCnt == 0)
                {
                    return "no Data";
                }
                else
                {
                    for (int i = 0; i < rowCnt; i++)
                    {
                        for (int j = 0; j < colCnt; j++)
                        {
                            // Every field is followed by ";", so each record reads
                            // "eventId;count;".
                            sb.Append(dataSet.Tables[0].Rows[i][j].ToString()).Append(";");
                        }
                        if (i != rowCnt - 1)
                        {
                            sb.Append("\r\n");
                        }

                    }
                }


            }
            catch (Exception ex)
            {
                conn.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }
        #endregion

    }
}
