/*
 * Serves the inverter detail pages over HTTP GET: gauge ranges and readings, summary labels, event
 * logs, fault solutions, maintenance records, user-defined analog and digital channels, vibration
 * curves and process states. Most actions split axisName on a colon into two names and bind them
 * as query parameters. Each action opens a MySQL connection from WebConStr, fills a DataSet, and
 * closes the connection before it formats the first table. Results go back as plain strings:
 * semicolon-separated fields with CRLF between rows, or JSON. Monthly tables are addressed through
 * the currentYearMonth suffix. A sysLan of 0 or 1 picks the Chinese or English column of the
 * nameArr tables and of the language-specific database columns, and a caught exception's message
 * is appended to whatever output was already built.
 */
using InverterEdgeV4Core.DataSource;
using InverterEdgeV4Core.Modeal;
using InverterEdgeV4Core.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Memory;
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace InverterEdgeV4Core.Controllers
{
    /// <summary>
    /// The [controller] and [action] tokens place each public action at DetailInfor/&lt;method
    /// name&gt;, so renaming a method changes the URL that the pages must call.
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    public class DetailInforController : Controller
    {
        /// <summary>
        /// Fixed two-column lookup tables: column 0 holds the Chinese text and column 1 the English
        /// text. Callers index the second dimension with sysLan, so only 0 and 1 are valid language
        /// values.
        /// </summary>
        static class nameArr
        {
            /// <summary>
            /// readEventData maps each event type to a row here by position, and row 9 is its
            /// fallback for any type it does not recognise. Reordering these rows changes the
            /// titles shown for events.
            /// </summary>
            public static string[,] titles = new string[10,2]
            {
                { "运行","Run"},
                { "故障","Fault"},
                { "报警","Alarm"},
                { "初始化","Initiating"},
                { "等待启动","Stand-by"},
                { "拓扑结构错误","Wrong Topology"},
                { "直流母线电压峰值超限","Vdc Threshold Exceeded"},
                { "电流峰值超限","Current Threshold Exceeded"},
                { "IGBT温度峰值超限","IGBT Temperature Threshold Exceeded"},
                { "停机","Stop"}, 
            };
            /// <summary>
            /// readGaugeData0 uses column 0 of this table as real column names of realdatatemp111.
            /// It picks a row by the gaugeboardconfig id of each active MOMO gauge, so id 3 selects
            /// the fourth row, and ids must stay within the 14 rows.
            /// </summary>
            public static string[,] columnNameMM = new string[14,2]
            {
              { "速度实际值","Actual Speed Value"},
              { "实际电流","Actual Current Value"},
              { "电机负荷率","Motor Load Rate"},
              { "直流母线电压","DC Link Voltage"},
              { "变频器进风口温度","Ambient Temperature" },
              { "电机温度","Motor Temperature" },
              { "变频器温度","Converter Temperature" },
              { "变频器散热器温度","Heat Sink Temperature" },
              { "实际功率","Actual Power" },
              { "转矩实际值","Actual Torque Value" },
              { "实际励磁电流","Actual Excitation Current" },
              { "实际转矩电流","Actual Torque Current" },
              { "电动能量消耗","Electric energy consumption"},
              { "回馈能量消耗","Regenerative energy consumption"},
            };
            /// <summary>
            /// Same role as columnNameMM, for ALM gauges read from realdata_almtemp111; valid ids
            /// are 0 to 5.
            /// </summary>
            public static string[,] columnNameALM = new string[6, 2]
            {
              { "直流母线电压","DC Link Voltage"},
              { "实际电流","Actual Current Value"},
              { "实际功率","Actual Power"},
              { "网侧频率","Line frequency"},
              { "调制深度","Modulation Depth"},
              { "电压给定","DC Link Voltage setpoint"},
            };
            /// <summary>
            /// Column names for SLM gauges read from realdata_slmtemp111; valid ids are 0 to 3.
            /// </summary>
            public static string[,] columnNameSLM = new string[4, 2]
            {
              { "直流母线电压","DC Link Voltage"},
              { "实际电流","Actual Current Value"},
              { "实际功率","Actual Power"},
              { "网侧频率","Line frequency"},
            };
            /// <summary>
            /// A single column for BLM gauges read from realdata_blmtemp111, so only id 0 maps to a
            /// row.
            /// </summary>
            public static string[,] columnNameBLM = new string[1, 2]
            {
              { "直流母线电压","DC link voltage"},

            };
            public static string[,] titlesMM = new string[22, 2]
            {
                   {"速度给定值(rpm)", "Speed Setpoint(rpm)"},
                   {"速度实际值(rpm)", "Actual Speed Value(rpm)"},
                   {"转矩给定值(Nm)", "Torque Setpoint(Nm)"},
                   {"转矩实际值(Nm)", "Actual Torque Value(Nm)"},
                   {"实际电流(A)", "Actual Current Value(A)"},
                   {"实际功率(kW)", "Actual Power(kW)"},
                   {"直流母线电压(V)", "DC Link Voltage(V)"},
                   {"变频器状态", "Converter Status"},
                   {"环境温度(℃)", "Ambient Temperature(℃)"},
                   {"电机温度(℃)", "Motor Temperature(℃)"},
                   {"变频器温度(℃)", "Converter Temperature(℃)"},
                   {"实际励磁电流(A)", "Actual Excitation Current(A)"},
                   {"实际转矩电流(A)", "Actual Torque Current(A)"},
                   {"实际运行时间(H)", "Actual Run Time(H)"},
                   {"变频器散热器温度(℃)", "Temperature of the inverter heat sink(℃)"},
                   {"变频器负荷率(%)", "Inverter Load Rate(%)"},
                   {"电机负荷率(%)", "Motor Load Rate(%)"},
                   {"脉冲频率(kHz)", "Pulse Frequency(kHz)"},
                   {"电动能量消耗(kWh)", "Electric energy consumption(kWh)"},
                   {"回馈能量消耗(kWh)", "Regenerative energy consumption(kWh)"},
                   {"控制字", "Control Word"},
                   {"状态字", "Status Word"},
            };
            public static string[,] titlesALM = new string[11, 2]
            {
                   {"网侧频率(Hz)", "Line frequency(Hz)"},
                   {"实际电流(A)", "Actual Current Value(A)"},
                   {"实际功率(kW)", "Actual Power(kW)"},
                   {"直流母线电压(V)", "DC Link Voltage(V)"},
                   {"整流状态字", "Infeed Status Word"},
                   {"线电压UV(V)", "Line Voltage UW(V)"},
                   {"线电压VW(V)", "Line Voltage VW(V)"},
                   {"调制深度(%)", "Modulation Depth(%)"},
                   {"电压给定(V)", "DC Link Voltage setpoint(V)"},
                   {"控制字", "Control Word"},
                   {"状态字", "Status Word"},
            };
            public static string[,] titlesSLM = new string[9, 2]
            {
                 {"网侧频率(Hz)", "Line frequency(Hz)"},
                 {"实际电流(A)", "Actual Current Value"},
                 {"实际功率(kW)", "Actual Power(kW)"},
                 {"直流母线电压(V)", "DC Link Voltage(V)"},
                 {"整流状态字", "Infeed Status Word"},
                 {"线电压UV(V)", "Line Voltage UW(V)"},
                 {"线电压VW(V)", "Line Voltage VW(V)"},
                 {"控制字", "Control Word"},
                 {"状态字", "Status Word"},
            };
            public static string[,] titlesBLM = new string[3, 2]
            {
                   {"控制字", "Control Word"},
                   {"状态字", "Status Word"},
                   {"直流母线电压(V)", "DC link voltage(V)"},
            };
            public static string[,] titlesHV = new string[22, 2]
            {
                   {"速度给定值(rpm)", "Speed Setpoint(rpm)"},
                   {"速度实际值(rpm)", "Actual Speed Value(rpm)"},
                   {"转矩给定值(Nm)", "Torque Setpoint(Nm)"},
                   {"转矩实际值(Nm)", "Actual Torque Value(Nm)"},
                   {"实际电流(A)", "Actual Current Value(A)"},
                   {"实际功率(kW)", "Actual Power(kW)"},
                   {"脉冲调制宽度(%)", "Pulse Modulation Width(%)"},
                   {"变频器状态", "Converter Status"},
                   {"环境温度(℃)", "Ambient Temperature(℃)"},
                   {"励磁实际值(A)", "Actual Excitation(A)"},
                   {"变频器温度(℃)", "Converter Temperature(℃)"},
                   {"实际励磁电流(A)", "Actual Excitation Current(A)"},
                   {"实际转矩电流(A)", "Actual Torque Current(A)"},
                   {"实际运行时间(M)", "Actual Run Time(M)"},
                   {"变频器散热器温度(℃)", "Temperature of the inverter heat sink(℃)"},
                   {"变频器负荷率(%)", "Inverter Load Rate(%)"},
                   {"电机负荷率(%)", "Motor Load Rate(%)"},
                   {"脉冲频率(Hz)", "Pulse Frequency(Hz)"},
                   {"电动能量消耗(kWh)", "Energy Drawn(kWh)"},
                   {"回馈能量消耗(kWh)", "Energy Fed Back(kWh)"},
                   {"控制字", "Control Word"},
                   {"状态字", "Status Word"},
            };

        }
        /// <summary>
        /// 加载仪表配置主页面
        /// </summary>
        /// <returns></returns>
       
        [HttpGet]
        public string loadGaugeDataSelect()
        {
            string MachineType = currentYearMonth();
            StringBuilder dataStr = new StringBuilder();
            // axisName is expected as two names joined by a colon. It is split outside the try
            // block, so a missing parameter or a value without a colon ends the request with an
            // exception rather than an error string.
            string axisName = HttpContext.Request.Query["axisName"];
            string axisType = HttpContext.Request.Query["axisType"].ToString();
            string connStr = WebConStr.GetConnStr();
            int i;
            string sqlStr = "";
            String[] TempName = axisName.Split(':');
            string commName = TempName[0];
            string slaveName = TempName[1];
            // The query is not filtered by device type, and only the first returned row is used
            // below, whatever axisType says.
            sqlStr = "SELECT id,recordname,variablename,minvalue,`maxvalue`,unit,devicetype FROM gaugeboardconfig WHERE isactive = 1";
            MySqlConnection myConn = new MySqlConnection(connStr);

            try
            {
                // 打开数据源
                myConn.Open();

                // The rows are copied into the DataSet, so the connection can be closed before
                // they are formatted.
                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, myConn);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数             
                int rowLen = ds.Tables[0].Rows.Count;//行数

                // With no active gauge configuration the client gets six dashes, the same
                // six-field placeholder the other gauge and label actions return.
                if (rowLen == 0)
                {
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-");
                }
                else if (axisType.Contains("ALM") || axisType.Contains("SLM"))
                {
                    // For ALM and SLM axes, every column of the first row is copied unchanged,
                    // each followed by a semicolon, and then three zeros are appended. With the
                    // seven selected columns this gives ten fields.
                    for (i = 0; i < columnLen; i++)
                    {
                        dataStr.Append(ds.Tables[0].Rows[0][i]);
                        dataStr.Append(";");
                    }
                    dataStr.Append("0").Append(";");
                    dataStr.Append("0").Append(";");
                    dataStr.Append("0");
                }
                else
                {
                    for (i = 0; i < columnLen; i++)
                    {
                        // Column 2 is variablename. It is parsed as a number, scaled by 100 and
                        // rounded to two places: 0.123456 becomes 12.3456 and then 12.35. A
                        // non-numeric value throws, and the catch appends the parse message.
                        if (i == 2) {
                            double temp = double.Parse(ds.Tables[0].Rows[0][2].ToString());
                            temp = temp *100;
                            string Tile = Math.Round(temp, 2).ToString();
                            dataStr.Append(Tile);
                        }
                        else
                        {
                            dataStr.Append(ds.Tables[0].Rows[0][i]);//ds.Tables[0].Rows[0]表示查询到的行（行数为0，因为此时只查到一行）
                        }
                       
                        // Unlike the ALM/SLM branch, this branch writes no trailing separator and
                        // no zero padding, so seven fields are returned.
                        if (i != columnLen - 1)
                        {
                            dataStr.Append(";");//进行分割
                        }

                    }
                }

            }
            catch (Exception r)
            {
                // The error message is appended after any text already written, so when a query
                // fails midway the caller cannot rely on the field count.
                myConn.Close();
                string str = r.Message;
                dataStr.Append(str);
            }
            return dataStr.ToString();
        }
        /// <summary>
        /// 加载仪表配置页面，选择列表改变后调用，修改apexcharts展示，主要是显示变频器的参数范围
        /// </summary>
        [HttpGet]
        public string initInvGauge()
        {
            // Builds one line per active gauge of the axis's device type: title, minimum, maximum,
            // unit and record column name, separated by semicolons. The limits may be resolved
            // from the latest inverter parameters.
            string axisName = HttpContext.Request.Query["axisName"];
            string axisType = HttpContext.Request.Query["axisType"].ToString();
            // sysLan indexes titleLang and must be 0 or 1.
            int sysLan = Convert.ToInt32(HttpContext.Request.Query["sysLan"]);
            StringBuilder gaugedata = new StringBuilder();
            string connStr = WebConStr.GetConnStr();
            int i;
            string sqlStr = "";
            string sql2 = "";
            String[] TempName = axisName.Split(':');
            string commName = TempName[0];
            string slaveName = TempName[1];
            string chooseStatus;
            string[] titleLang = { "displayname", "displayname_en" };
            // The Contains checks run in this order, and anything matching none of ALM, SLM or BLM
            // is treated as MOMO. An axisType containing both ALM and BLM therefore counts as ALM.
            if (axisType.Contains("ALM"))
            {
                chooseStatus = "ALM";
            }
            else if (axisType.Contains("SLM"))
            {
                chooseStatus = "SLM";
            }
            else if (axisType.Contains("BLM"))
            {
                chooseStatus = "BLM";
            }
            else
            {
                chooseStatus = "MOMO";
            }
            // Reads the newest inverterparameter row for this device and inverter. Config limits
            // that name one of these eight columns take their value from this row.
            sql2 = "SELECT data10,data13,data14,data15,data16,data17,data18,data1 FROM inverterparameter WHERE 设备名称 = @commName AND 变频器名称 = @slaveName ORDER BY ID DESC LIMIT 1";
            // The language column and device type are spliced into the text from fixed values
            // inside this method. The names in sql2 are bound as parameters instead.
            sqlStr = "SELECT id," + titleLang[sysLan] + ",minvalue,`maxvalue`,unit,recordcolumnname FROM gaugeboardconfig WHERE devicetype ='" + chooseStatus + "' AND isactive = 1";

            //构造数据库的连接对象            
            MySqlConnection myConn = new MySqlConnection(connStr);

            try
            {
                // 打开数据源
                myConn.Open();
                MySqlDataAdapter da0 = new MySqlDataAdapter(sql2, myConn);
                da0.SelectCommand.Parameters.AddWithValue("@commName", commName);
                da0.SelectCommand.Parameters.AddWithValue("@slaveName", slaveName);
                DataSet ds0 = new DataSet();
                da0.Fill(ds0); // 显示查询语句（Select语句） 返回的结果集 

                int temp = ds0.Tables[0].Rows.Count;
                // With no parameter row yet, a row of fixed limits is added so the lookups below
                // still resolve. It holds 3000 for data10, data13, data15, data17 and data1, and
                // -3000 for data14, data16 and data18.
                if (temp == 0)
                {
                    DataRow ndr = ds0.Tables[0].NewRow();
                    ndr["data10"] = "3000";
                    ndr["data13"] = "3000";
                    ndr["data14"] = "-3000";
                    ndr["data15"] = "3000";
                    ndr["data16"] = "-3000";
                    ndr["data17"] = "3000";
                    ndr["data18"] = "-3000";
                    ndr["data1"] = "3000";
                    ds0.Tables[0].Rows.Add(ndr);
                }

                // Both queries run on the same open connection, which is closed only after the
                // second fill.
                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, myConn);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数
                // Six dashes are returned when the device type has no active gauges.
                if (rowLen == 0)
                {
                    gaugedata.Append("-").Append(";");
                    gaugedata.Append("-").Append(";");
                    gaugedata.Append("-").Append(";");
                    gaugedata.Append("-").Append(";");
                    gaugedata.Append("-").Append(";");
                    gaugedata.Append("-");
                }
                else
                {
                    // Rows come in database order, since the query has no ORDER BY. CRLF is
                    // written between lines but not after the last one.
                    for (i = 0; i < rowLen; i++)
                    {
                        //标题
                        gaugedata.Append(ds.Tables[0].Rows[i][1]).Append(";");
                        //变频机限值
                        if (ds.Tables[0].Rows[i][2].ToString().Contains("data"))
                        {
                            // A minvalue containing "data" is read as a column name of the
                            // parameter row, so "data14" yields that column's latest value, or
                            // -3000 from the fixed row. A name outside the eight selected columns
                            // makes the DataRow indexer throw, and the catch appends the message
                            // after the lines already written.
                            gaugedata.Append(ds0.Tables[0].Rows[0][ds.Tables[0].Rows[i][2].ToString()]).Append(";");
                        }
                        else
                        {
                            gaugedata.Append(ds.Tables[0].Rows[i][2]).Append(";");
                        }
                        // maxvalue follows the same rule: a config of "data13" shows the stored
                        // parameter value, and a plain number such as 1500 is passed through
                        // unchanged.
                        if (ds.Tables[0].Rows[i][3].ToString().Contains("data"))
                        {
                            gaugedata.Append(ds0.Tables[0].Rows[0][ds.Tables[0].Rows[i][3].ToString()]).Append(";");
                        }
                        else
                        {
                            gaugedata.Append(ds.Tables[0].Rows[i][3]).Append(";");
                        }
                        // Column 4 is the unit and column 5 the recordcolumnname; the latter is
                        // the last field of each line.
                        gaugedata.Append(ds.Tables[0].Rows[i][4]).Append(";");

                        //单位和列名
                        gaugedata.Append(ds.Tables[0].Rows[i][5]);

                        if (i < rowLen - 1)
                        {
                            gaugedata.Append("\r\n");
                        }
                    }


                }

            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                gaugedata.Append(str);
            }
            return gaugedata.ToString();
        }

        /// <summary>
        /// 刷新仪表数据
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string readGaugeData0()
        {
            string MachineType = currentYearMonth();

            // Builds a SELECT list from the ids of the active gauges of the axis's device type,
            // using each id as a row index into the matching nameArr column table. It then returns
            // the newest values of those columns, padded to at least six fields.
            string axisName = HttpContext.Request.Query["axisName"];
            string axisType = HttpContext.Request.Query["axisType"].ToString();
            StringBuilder dataStr = new StringBuilder();
            string connStr = WebConStr.GetConnStr();
            int i;
            string sqlStr = "SELECT ";
            string sql2 = "";
            String[] TempName = axisName.Split(':');
            string commName = TempName[0];
            string slaveName = TempName[1];
            // One id list per device type, in the MOMO, ALM, SLM, BLM order given by gaugeTypes
            // below. All four start empty.
            string[][] gaugeTypeArr = { new string[0], new string[0], new string[0], new string[0] };
            int tempCount = 0;
            sql2 = "SELECT id,devicetype FROM gaugeboardconfig WHERE isactive = 1";
            //构造数据库的连接对象            
            MySqlConnection myConn = new MySqlConnection(connStr);


            try
            {
                // 打开数据源
                myConn.Open();

                MySqlDataAdapter da = new MySqlDataAdapter(sql2, myConn);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数
                string[] gaugeTypes = { "MOMO", "ALM", "SLM", "BLM" };
                for (i = 0; i < 4; i++)
                {
                    // DataTable.Select counts the rows of each device type first, so every array
                    // has its exact size before ids are written into it. Rows with any other
                    // devicetype are counted nowhere and skipped by the loop below.
                    gaugeTypeArr[i] = new string[ds.Tables[0].Select("devicetype = '" + gaugeTypes[i] + "'").Length];
                }

                //构造一个通道对应列名的二维数组mv
                int countMM = 0;
                int countALM = 0;
                int countSLM = 0;
                int countBLM = 0;
                // Separate counters fill each array in row order. With rows (0, ALM), (2, ALM) and
                // (1, MOMO), the ALM array becomes ["0", "2"] and the MOMO array ["1"].
                for (i = 0; i < rowLen; i++)
                {
                    if (ds.Tables[0].Rows[i][1].ToString() == "MOMO")
                    {
                        gaugeTypeArr[0][countMM] = ds.Tables[0].Rows[i][0].ToString();
                        countMM++;
                    }
                    else if (ds.Tables[0].Rows[i][1].ToString() == "ALM")
                    {
                        gaugeTypeArr[1][countALM] = ds.Tables[0].Rows[i][0].ToString();
                        countALM++;
                    }
                    else if (ds.Tables[0].Rows[i][1].ToString() == "SLM")
                    {
                        gaugeTypeArr[2][countSLM] = ds.Tables[0].Rows[i][0].ToString();
                        countSLM++;
                    }
                    else if (ds.Tables[0].Rows[i][1].ToString() == "BLM")
                    {
                        gaugeTypeArr[3][countBLM] = ds.Tables[0].Rows[i][0].ToString();
                        countBLM++;
                    }

                }

            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                dataStr.Append(str);
            }

            // The same ALM, SLM, BLM, MOMO precedence as initInvGauge picks the id list, the
            // column table and the realtime table. Ids must be integers within the chosen table's
            // rows, because this column list is built outside any try block.
            if (axisType.Contains("ALM"))
            {
                int ile1 = gaugeTypeArr[1].Length;
                for (i = 0; i < ile1; i++)
                {
                    // The id is a row index into the column table, so ALM ids 0 and 3 produce a
                    // select list of 直流母线电压 followed by 网侧频率.
                    tempCount = Convert.ToInt32(gaugeTypeArr[1][i]);
                    sqlStr = sqlStr + nameArr.columnNameALM[tempCount, 0];
                    if (i < ile1 - 1)
                    {
                        sqlStr = sqlStr + ",";
                    }
                }
                // Only the newest row for the device and inverter is read.
                sqlStr = sqlStr + " FROM realdata_almtemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
            }
            else if (axisType.Contains("SLM"))
            {
                int ile1 = gaugeTypeArr[2].Length;
                for (i = 0; i < ile1; i++)
                {
                    tempCount = Convert.ToInt32(gaugeTypeArr[2][i]);
                    sqlStr = sqlStr + nameArr.columnNameSLM[tempCount, 0];
                    if (i < ile1 - 1)
                    {
                        sqlStr = sqlStr + ",";
                    }
                }
                sqlStr = sqlStr + " FROM realdata_slmtemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
            }
            else if (axisType.Contains("BLM"))
            {
                int ile1 = gaugeTypeArr[3].Length;
                for (i = 0; i < ile1; i++)
                {
                    tempCount = Convert.ToInt32(gaugeTypeArr[3][i]);
                    sqlStr = sqlStr + nameArr.columnNameBLM[tempCount, 0];
                    if (i < ile1 - 1)
                    {
                        sqlStr = sqlStr + ",";
                    }
                }
                sqlStr = sqlStr + " FROM realdata_blmtemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
            }
            else
            {
                int ile1 = gaugeTypeArr[0].Length;
                for (i = 0; i < ile1; i++)
                {
                    tempCount = Convert.ToInt32(gaugeTypeArr[0][i]);
                    sqlStr = sqlStr + nameArr.columnNameMM[tempCount, 0];
                    if (i < ile1 - 1)
                    {
                        sqlStr = sqlStr + ",";
                    }
                }
                sqlStr = sqlStr + " FROM realdatatemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
            }

            // The same connection object is opened a second time; it was closed after the
            // configuration query.
            try
            {
                // 打开数据源
                myConn.Open();

                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, myConn);
                da.SelectCommand.Parameters.AddWithValue("@commName", commName);
                da.SelectCommand.Parameters.AddWithValue("@slaveName", slaveName);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数
                if (rowLen == 0)
                {
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-");
                }
                else
                {
                    // Values of the first row are joined with semicolons, without a trailing
                    // separator.
                    for (i = 0; i < columnLen; i++)
                    {
                        dataStr.Append(ds.Tables[0].Rows[0][i]);//ds.Tables[0].Rows[0]表示查询到的行（行数为0，因为此时只查到一行）
                        if (i != columnLen - 1)
                        {
                            dataStr.Append(";");//进行分割
                        }
                    }
                    // Results with fewer than six columns are padded with zeros up to six fields.
                    // With four columns the loop runs for i = 6 and i = 5: i = 6 writes "0;", and
                    // i = 5, equal to columnLen + 1, writes the final "0", giving a;b;c;d;0;0.
                    if (columnLen < 6)
                    {
                        dataStr.Append(";");
                        for (i = 6; i > columnLen; i--)
                        {
                            if (i == columnLen + 1)
                            {
                                dataStr.Append("0");
                            }
                            else
                            {
                                dataStr.Append("0").Append(";");
                            }
                        }
                    }
                }

            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                dataStr.Append(str);
            }
            return dataStr.ToString();
        }
        [HttpGet]
        public string readGaugeData()
        {
            string MachineType = currentYearMonth();

            string axisName = HttpContext.Request.Query["axisName"];
            string axisType = HttpContext.Request.Query["axisType"].ToString();
            // gauDataColNames is a comma-separated list of column names that becomes the SELECT
            // list as written.
            string gauDataColNames = HttpContext.Request.Query["gauDataColNames"].ToString();
            StringBuilder dataStr = new StringBuilder();
            string connStr = WebConStr.GetConnStr();
            int i;
            string sqlStr = "";
            String[] TempName = axisName.Split(':');
            string commName = TempName[0];
            string slaveName = TempName[1];
            // An empty list returns "No Data" before any database work.
            if (gauDataColNames == "")
            {
                return "No Data";
            }
            // Every trimmed name must consist only of word characters. In .NET, \w matches Unicode
            // letters and digits, so Chinese column names pass, while spaces inside a name,
            // quotes, dots or operators return "No Data".
            if (!gauDataColNames.Split(',').All(col => Regex.IsMatch(col.Trim(), @"^\w+$")))
            {
                return "No Data";
            }

            // Device type selects the realtime table, with the same ALM, SLM, BLM, MOMO precedence
            // used elsewhere in this controller.
            if (axisType.Contains("ALM"))
            {
                sqlStr = "SELECT " + gauDataColNames + " FROM realdata_almtemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
            }
            else if (axisType.Contains("SLM"))
            {
                sqlStr = "SELECT " + gauDataColNames + " FROM realdata_slmtemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
            }
            else if (axisType.Contains("BLM"))
            {
                sqlStr = "SELECT " + gauDataColNames + " FROM realdata_blmtemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
            }
            else
            {
                sqlStr = "SELECT " + gauDataColNames + " FROM realdatatemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
            }

            //构造数据库的连接对象            
            MySqlConnection myConn = new MySqlConnection(connStr);

            try
            {
                // 打开数据源
                myConn.Open();

                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, myConn);
                da.SelectCommand.Parameters.AddWithValue("@commName", commName);
                da.SelectCommand.Parameters.AddWithValue("@slaveName", slaveName);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数
                if (rowLen == 0)
                {
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-").Append(";");
                    dataStr.Append("-");
                }
                else if (columnLen < 6)
                {
                    // With fewer than six columns, each value is followed by a semicolon and the
                    // gap is filled with dashes, so three columns give a;b;c;-;-;-. readGaugeData0
                    // pads with zeros instead.
                    for (i = 0; i < columnLen; i++)
                    {
                        dataStr.Append(ds.Tables[0].Rows[0][i]);
                        dataStr.Append(";");
                    }
                    int temp = 6 - columnLen;
                    for (i = 0; i < temp; i++)
                    {
                        dataStr.Append("-");
                        if (i != temp - 1)
                        {
                            dataStr.Append(";");
                        }
                    }
                }
                else
                {
                    // Results with six or more columns are returned as they are, joined by
                    // semicolons.
                    for (i = 0; i < columnLen; i++)
                    {
                        dataStr.Append(ds.Tables[0].Rows[0][i]);//ds.Tables[0].Rows[0]表示查询到的行（行数为0，因为此时只查到一行）

                        if (i != columnLen - 1)
                        {
                            dataStr.Append(";");//进行分割
                        }

                    }
                }

            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                dataStr.Append(str);
            }
            return dataStr.ToString();
        }

        /// <summary>
        /// 事件记录
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public string readEventData()
        {
            // Returns up to the 100 newest events of this month's event table for the axis, oldest
            // first. Each event is one line: date and time;title;value;level.
            string axisName = HttpContext.Request.Query["axisName"];
            int sysLan = Convert.ToInt32(HttpContext.Request.Query["sysLan"]);
            StringBuilder eventData = new StringBuilder();

            String connStr = WebConStr.GetConnStr();
            MySqlConnection myConn = new MySqlConnection(connStr);
            try
            {
                // 打开数据源
                myConn.Open();


                // The table name comes from the current clock, so only the current month's events
                // are read, and a new month switches to a new table.
                DateTime dt1 = DateTime.Now;
                string eventrecord = dt1.ToString("yyyy_MM");//事件记录表
                String[] TempName = axisName.Split(':');
                string commName = TempName[0];
                string slaveName = TempName[1];
                string SqlQuery = "SELECT 日期,时间,事件类型,事件ID,事件值,事件等级 FROM eventrecord" + eventrecord + " WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 100";
                MySqlDataAdapter da = new MySqlDataAdapter(SqlQuery, myConn);
                da.SelectCommand.Parameters.AddWithValue("@commName", commName);
                da.SelectCommand.Parameters.AddWithValue("@slaveName", slaveName);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数
                // An empty result returns the literal "no Data" rather than dashes.
                if (rowLen <= 0)
                {
                    eventData.Append("no Data");
                    return eventData.ToString();
                }
                else
                {
                    // The query returns newest first, so iterating from the last row back to row 0
                    // writes the events oldest first. CRLF is skipped after row 0, the newest
                    // event.
                    for (int j = rowLen - 1; j >= 0; j--)
                    {
                        string date = ds.Tables[0].Rows[j][0].ToString();
                        string time = ds.Tables[0].Rows[j][1].ToString();
                        // Only the part of the time text before the first space is kept, so any
                        // suffix after a space is dropped before the time is joined to the date.
                        time = time.Split(' ')[0];
                        string datetime = date + ' ' + time;
                        string type = ds.Tables[0].Rows[j][2].ToString();
                        string eventid = ds.Tables[0].Rows[j][3].ToString();
                        string value = ds.Tables[0].Rows[j][4].ToString();
                        string titleTemp;
                        string valueTemp;
                        string temp = ds.Tables[0].Rows[j][5].ToString();
                        // 事件等级 overrides the stored type: level "2" is shown as an alarm and level
                        // "0" as a fault, whatever the type column says. Other levels keep the
                        // stored type.
                        if (temp == "2")
                        {
                            type = "报警";
                        }
                        else if (temp == "0")
                        {
                            type = "故障";
                        }
                        // Types are matched on the Chinese text in column 0 of nameArr.titles and
                        // translated with sysLan. Fault, alarm and the three threshold events
                        // carry the event ID as their value; the others carry an empty value.
                        switch (type)
                        {
                            case "运行":
                                titleTemp = nameArr.titles[0, sysLan];
                                valueTemp = "";
                                break;
                            case "故障":
                                titleTemp = nameArr.titles[1, sysLan];
                                valueTemp = eventid;
                                break;
                            case "报警":
                                titleTemp = nameArr.titles[2, sysLan];
                                valueTemp = eventid;
                                break;
                            case "初始化":
                                titleTemp = nameArr.titles[3, sysLan];
                                valueTemp = "";
                                break;
                            case "等待启动":
                                titleTemp = nameArr.titles[4, sysLan];
                                valueTemp = "";
                                break;
                            case "拓扑结构错误":
                                titleTemp = nameArr.titles[5, sysLan];
                                valueTemp = "";
                                break;
                            case "直流母线电压峰值超限":
                                titleTemp = nameArr.titles[6, sysLan];
                                valueTemp = eventid;
                                break;
                            case "电流峰值超限":
                                titleTemp = nameArr.titles[7, sysLan];
                                valueTemp = eventid;
                                break;
                            case "IGBT温度峰值超限":
                                titleTemp = nameArr.titles[8, sysLan];
                                valueTemp = eventid;
                                break;
                            // Any unrecognised type, including 停机 itself, falls through to row 9,
                            // so an unknown type is displayed as Stop.
                            default:
                                titleTemp = nameArr.titles[9, sysLan];
                                valueTemp = "";
                                break;
                        }
                        // The raw level is written as the fourth field, so the client still
                        // receives it after the override above.
                        eventData.Append(datetime).Append(";");
                        eventData.Append(titleTemp).Append(";");
                        eventData.Append(valueTemp).Append(";");
                        eventData.Append(temp);
                        if (j != 0)
                        {
                            eventData.Append("\r\n");
                        }
                    }
                }

            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                eventData.Append(str);
            }
            return eventData.ToString();

        }

        [HttpGet]
        public string readEventDataForTable()
        {
            // Returns the same line format as readEventData, but takes the event type text
            // straight from the database column for the chosen language instead of mapping it
            // through nameArr.titles.
            string axisName = HttpContext.Request.Query["axisName"];
            int sysLan = Convert.ToInt32(HttpContext.Request.Query["sysLan"]);
            // A sysLan of 0 reads 事件类型 and 1 reads 事件类型_en; no other value is within this array.
            string[] titleLang = { "事件类型", "事件类型_en" };
            StringBuilder eventData = new StringBuilder();

            String connStr = WebConStr.GetConnStr();
            MySqlConnection myConn = new MySqlConnection(connStr);
            try
            {
                // 打开数据源
                myConn.Open();


                DateTime dt1 = DateTime.Now;
                string eventrecord = dt1.ToString("yyyy_MM");//事件记录表
                String[] TempName = axisName.Split(':');
                string commName = TempName[0];
                string slaveName = TempName[1];
                string SqlQuery = "SELECT 日期,时间," + titleLang[sysLan] + ",事件ID,事件值,事件等级 FROM eventrecord" + eventrecord + " WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 100";
                MySqlDataAdapter da = new MySqlDataAdapter(SqlQuery, myConn);
                da.SelectCommand.Parameters.AddWithValue("@commName", commName);
                da.SelectCommand.Parameters.AddWithValue("@slaveName", slaveName);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数
                if (rowLen <= 0)
                {
                    eventData.Append("no Data");
                    return eventData.ToString();
                }
                else
                {
                    for (int j = rowLen - 1; j >= 0; j--)
                    {
                        string date = ds.Tables[0].Rows[j][0].ToString();
                        string time = ds.Tables[0].Rows[j][1].ToString();
                        time = time.Split(' ')[0];
                        string datetime = date + ' ' + time;
                        string type = ds.Tables[0].Rows[j][2].ToString();
                        string eventid = ds.Tables[0].Rows[j][3].ToString();
                        string value = ds.Tables[0].Rows[j][4].ToString();
                        string titleTemp;
                        string valueTemp;
                        string temp = ds.Tables[0].Rows[j][5].ToString();
                        // Every case, including default, sets the title to the stored type and the
                        // value to the event ID. The level therefore does not change the output,
                        // though it is still written as the last field.
                        switch (temp)
                        {
                            case "2":
                                titleTemp = type;
                                valueTemp = eventid;
                                break;
                            case "1":
                                titleTemp = type;
                                valueTemp = eventid;
                                break;
                            case "0":
                                titleTemp = type;
                                valueTemp = eventid;
                                break;
                            default:
                                titleTemp = type;
                                valueTemp = eventid;
                                break;
                        }
                        eventData.Append(datetime).Append(";");
                        eventData.Append(titleTemp).Append(";");
                        eventData.Append(valueTemp).Append(";");
                        eventData.Append(temp);
                        if (j != 0)
                        {
                            eventData.Append("\r\n");
                        }
                    }
                }

            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                eventData.Append(str);
            }
            return eventData.ToString();

        }
        /// <summary>
        /// 详细信息中的数据更新
        /// </summary>
        /// <returns></returns>

        [HttpGet]
        public string readLabelData()
        {
            string MachineType = currentYearMonth();
            string axisName = HttpContext.Request.Query["axisName"];
            string axisType = HttpContext.Request.Query["axisType"].ToString();
            string[] TempName = axisName.Split(':');
            string commName = TempName[0];
            string slaveName = TempName[1];
            string sqlStr;
            // nameUnitArr holds a unit suffix for each of the six selected columns, appended to
            // the matching value below, so its order must match the SELECT list.
            string[] nameUnitArr = new string[6];
            if (axisType.Contains("ALM"))
            {
                sqlStr = "SELECT 直流母线电压, 实际电流, 实际功率, 网侧频率, 故障代码, 报警代码 FROM realdata_almtemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
                nameUnitArr[0] = "V";
                nameUnitArr[1] = "A";
                nameUnitArr[2] = "kW";
                nameUnitArr[3] = "Hz";
                nameUnitArr[4] = "";
                nameUnitArr[5] = "";

            }
            else if (axisType.Contains("SLM"))
            {
                // SLM reads the same six columns as ALM, from its own table, with identical units.
                sqlStr = "SELECT 直流母线电压, 实际电流, 实际功率, 网侧频率, 故障代码, 报警代码 FROM realdata_slmtemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
                nameUnitArr[0] = "V";
                nameUnitArr[1] = "A";
                nameUnitArr[2] = "kW";
                nameUnitArr[3] = "Hz";
                nameUnitArr[4] = "";
                nameUnitArr[5] = "";
            }
            else if (axisType.Contains("BLM"))
            {
                // BLM reports control word, status word and status in positions 1 to 3, which
                // carry no unit.
                sqlStr = "SELECT 直流母线电压, 控制字, 状态字, 状态, 故障代码, 报警代码 FROM realdata_blmtemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
                nameUnitArr[0] = "V";
                nameUnitArr[1] = "";
                nameUnitArr[2] = "";
                nameUnitArr[3] = "";
                nameUnitArr[4] = "";
                nameUnitArr[5] = "";
            }
            else
            {
                // Any other axis type reads the motor module table. Its first two values are load
                // rates, shown in percent and rounded below.
                sqlStr = "SELECT 变频器负荷率, 电机负荷率, 实际运行时间, 变频器进风口温度, 故障代码, 报警代码 FROM realdatatemp111 WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1";
                nameUnitArr[0] = "%";
                nameUnitArr[1] = "%";
                nameUnitArr[2] = "h";
                nameUnitArr[3] = "℃";
                nameUnitArr[4] = "";
                nameUnitArr[5] = "";
            }


            StringBuilder labelData = new StringBuilder();
            string connStr = WebConStr.GetConnStr();//数据库连接字段串
                                                    //构造数据库的连接对象            
            MySqlConnection myConn = new MySqlConnection(connStr);


            try
            {
                // 打开数据源
                myConn.Open();

                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, myConn);
                da.SelectCommand.Parameters.AddWithValue("@commName", commName);
                da.SelectCommand.Parameters.AddWithValue("@slaveName", slaveName);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数
                // Six dashes are returned when no realtime row exists for the axis.
                if (rowLen == 0)
                {
                    labelData.Append("-").Append(";");
                    labelData.Append("-").Append(";");
                    labelData.Append("-").Append(";");
                    labelData.Append("-").Append(";");
                    labelData.Append("-").Append(";");
                    labelData.Append("-");
                }
                else
                {
                    // Contains("LM") is true for ALM, SLM and BLM, whose first two values are
                    // written as text. Only the remaining type parses and rounds them.
                    if (axisType.Contains("LM"))
                    {
                        labelData.Append(ds.Tables[0].Rows[0][0]?.ToString() + nameUnitArr[0]).Append(";");
                        labelData.Append(ds.Tables[0].Rows[0][1]?.ToString() + nameUnitArr[1]).Append(";");
                    }
                    else
                    {
                        // Load rates are parsed and rounded to two places, so 87.456 becomes
                        // "87.46%". An empty or non-numeric value throws, and the catch appends
                        // its message after the text already built.
                        double temp = double.Parse(ds.Tables[0].Rows[0][0].ToString());
                        string Tile = Math.Round(temp, 2).ToString();
                        labelData.Append(Tile + nameUnitArr[0]).Append(";");

                        temp = double.Parse(ds.Tables[0].Rows[0][1].ToString());
                        Tile = Math.Round(temp, 2).ToString();
                        labelData.Append(Tile + nameUnitArr[1]).Append(";");
                    }
                    // Positions 2 and 3 get their units directly. A database NULL is DBNull, not
                    // null, so it becomes an empty string followed by the unit.
                    labelData.Append(ds.Tables[0].Rows[0][2]?.ToString() + nameUnitArr[2]).Append(";");
                    labelData.Append(ds.Tables[0].Rows[0][3]?.ToString() + nameUnitArr[3]).Append(";");
                    // A code of "0" is shown as 无; any other code, including an empty one, is
                    // written as stored. The last field has no trailing separator.
                    if (ds.Tables[0].Rows[0][4].ToString() == "0")
                    {
                        labelData.Append('无').Append(';');
                    }
                    else
                    {
                        labelData.Append(ds.Tables[0].Rows[0][4]);
                        labelData.Append(';');
                    }
                    if (ds.Tables[0].Rows[0][5].ToString() == "0")
                    {
                        labelData.Append("无");
                    }
                    else
                    {
                        labelData.Append(ds.Tables[0].Rows[0][5]);
                    }
                }

            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                labelData.Append(str);
            }
            return labelData.ToString();
        }


        [HttpGet]
        public string readFaultSolution()
        {
            // faultCode is a comma-separated list of codes. faultValue, when present, is a
            // parallel comma-separated list in which each entry holds three slash-separated forms
            // of the fault value.
            string faultIds = HttpContext.Request.Query["faultCode"];
            string faultVals = HttpContext.Request.Query["faultValue"];
            String[] fcodes = faultIds.Split(',');
            StringBuilder temp = new StringBuilder();
            for (int i = 0; i < fcodes.Length; i++)
            {
                // The first character of each code is dropped, so "F1234" is matched as "1234".
                // The SQL compares against substr(code, 2), which drops the first stored character
                // in the same way, so the leading letters of requested and stored codes are
                // ignored.
                fcodes[i] = fcodes[i].Substring(1);
                // One placeholder per code, @code0, @code1 and so on, is written into the IN list.
                // The values are bound in the same order below.
                temp.Append("@code" + i);
                if (i != fcodes.Length - 1)
                {
                    temp.Append(',');
                }
            }
            int lang = Convert.ToInt32(HttpContext.Request.Query["sysLan"]);
            string deviceType = HttpContext.Request.Query["axisType"].ToString();
            // sysLan selects the Chinese faultsolution table or the English faultsolution_en
            // table.
            string[] tlang = { "faultsolution", "faultsolution_en" };
            StringBuilder faultsolution = new StringBuilder();
            string connStr = WebConStr.GetConnStr();//数据库连接字段串
                                                    //构造数据库的连接对象            
            MySqlConnection myConn = new MySqlConnection(connStr);

            // Rows are also filtered by the device type from axisType, so a code known only for
            // another device type returns no row.
            string sqlStr = "SELECT 故障报警代码,故障报警描述,故障报警原因,故障报警解决措施,找答案链接,备件建议 FROM " + tlang[lang] + " WHERE substr(故障报警代码,2) IN (" + temp.ToString() + ") AND 设备类型=@deviceType";
            try
            {
                // 打开数据源
                myConn.Open();

                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, myConn);
                for (int i = 0; i < fcodes.Length; i++)
                {
                    da.SelectCommand.Parameters.AddWithValue("@code" + i, fcodes[i]);
                }
                da.SelectCommand.Parameters.AddWithValue("@deviceType", deviceType);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数
                // When no solution matches, the literal "no Data" is returned.
                if (rowLen <= 0)
                {
                    faultsolution.Append("no Data");
                    return faultsolution.ToString();
                }
                // Fault values are added only when the faultValue parameter is present.
                if (faultVals != null)
                {
                    String[] faultValNum = faultVals.Split(',');
                    for (int i = 0; i < rowLen; i++)
                    {
                        // The row's code, minus its first character, is looked up in fcodes, and
                        // the value entry at the same position is split on "/", so "101/5/5" gives
                        // binary 101, decimal 5 and hex 5. An entry with fewer than three parts
                        // throws, and the catch appends its message.
                        String[] temp2 = faultValNum[Array.IndexOf(fcodes, ds.Tables[0].Rows[i][0].ToString().Substring(1))].Split("/");
                        for (int k = 0; k < temp2.Length; k++)
                        {
                            // Each part is HTML-encoded before being concatenated into the HTML
                            // fragment built below.
                            temp2[k] = System.Net.WebUtility.HtmlEncode(temp2[k]);
                        }
                        // The value block is appended to column 0, the fault code, with <br> line
                        // breaks and labels in the chosen language.
                        if (lang == 0)
                        {
                            ds.Tables[0].Rows[i][0] = ds.Tables[0].Rows[i][0]?.ToString() + "<br><br>故障值<br>二进制：" + temp2[0] + "<br>十进制：" + temp2[1] + "<br>十六进制：" + temp2[2];
                        }
                        else
                        {
                            ds.Tables[0].Rows[i][0] = ds.Tables[0].Rows[i][0]?.ToString() + "<br><br>Fault value<br>BIN: " + temp2[0] + "<br>DEC: " + temp2[1] + "<br>HEX: " + temp2[2];
                        }
                    }
                }
                // Spare-part suggestions from column 5 are appended to column 0 for every row,
                // after the fault value block when one was added. Column 5 also stays in the
                // output as its own field.
                for (int i = 0; i < rowLen; i++)
                {
                    if (lang == 0)
                    {
                        ds.Tables[0].Rows[i][0] = ds.Tables[0].Rows[i][0]?.ToString() + "<br><br>备件建议：<br>" + ds.Tables[0].Rows[i][5]?.ToString();
                    }
                    else
                    {
                        ds.Tables[0].Rows[i][0] = ds.Tables[0].Rows[i][0]?.ToString() + "<br><br>Spare Part Suggestions：<br>" + ds.Tables[0].Rows[i][5]?.ToString();
                    }
                }
                // ToJson turns each row into an object keyed by the selected column names.
                faultsolution.Append(ToJson(ds.Tables[0]));


            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                faultsolution.Append(str);
            }
            return faultsolution.ToString();
        }


        [HttpGet]
        public string readUserRecords()
        {
            // Returns up to 100 newest maintenance records whose code, ignoring its first
            // character, matches any requested code. The result is JSON, or "no Data" when nothing
            // matches.
            string faultcodes = HttpContext.Request.Query["faultCode"];
            StringBuilder dataStr = new StringBuilder();
            String[] fcodes = faultcodes.Split(',');
            StringBuilder temp = new StringBuilder();
            int i;
            for (i = 0; i < fcodes.Length; i++)
            {
                // Codes are prepared as in readFaultSolution: the leading character is dropped and
                // one numbered placeholder is written per code.
                fcodes[i] = fcodes[i].Substring(1);
                temp.Append("@code" + i);
                if (i != fcodes.Length - 1)
                {
                    temp.Append(',');
                }
            }
            // SELECT * passes every column of maintenancerecord through ToJson, so a schema change
            // alters the JSON keys the client receives.
            string sqlStr = "SELECT * FROM maintenancerecord WHERE substr(故障报警代码,2) IN (" + temp.ToString() + ") ORDER BY Id DESC LIMIT 100";
            //构造数据库的连接对象  
            String connStr = WebConStr.GetConnStr();//数据库连接字段串
                                                    //构造数据库的连接对象            
            MySqlConnection myConn = new MySqlConnection(connStr);


            try
            {
                // 打开数据源
                myConn.Open();

                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, myConn);
                for (i = 0; i < fcodes.Length; i++)
                {
                    da.SelectCommand.Parameters.AddWithValue("@code" + i, fcodes[i]);
                }
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int rowLen = ds.Tables[0].Rows.Count;//行数
                int columnLen = ds.Tables[0].Columns.Count;//列数

                if (rowLen > 0)
                {
                    dataStr.Append(ToJson(ds.Tables[0]));
                }
                else
                {
                    dataStr.Append("no Data");
                }


            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                dataStr.Append(str);
            }
            return dataStr.ToString();
        }

        [HttpGet]
        public string userdataAI()
        {
            string MachineType = currentYearMonth();
            string axisName = HttpContext.Request.Query["axisName"];
            // AICount sets how many analog columns are read, data1 to dataN. int.Parse throws on a
            // missing or non-numeric value before the try block is reached.
            int AICount = int.Parse(HttpContext.Request.Query["AICount"]);
            StringBuilder dataColNames = new StringBuilder();
            int i;
            String[] AIPara = new string[AICount];
            // For an AICount of 3, the loop builds "data1,data2,data3" and collects header labels
            // from the query parameters AIPara1 to AIPara3.
            for (i = 0; i < AICount; i++)
            {
                dataColNames.Append("data").Append((i + 1).ToString());
                if (i != AICount - 1)
                {
                    dataColNames.Append(",");
                }
                var AI = "AIPara" + (i + 1).ToString();
                AIPara[i] = HttpContext.Request.Query[AI];

            }

            StringBuilder dataStr = new StringBuilder();
            String[] TempName = axisName.Split(':');
            string commName = TempName[0];
            string slaveName = TempName[1];
            string connStr = WebConStr.GetConnStr();
            MySqlConnection myConn = new MySqlConnection(connStr);
            // Reads up to 1000 newest rows from this month's userdefined table. The Id, date and
            // time columns come before the data columns.
            string sqlStr = string.Format("SELECT Id,日期,时间,{0} FROM userdefined{1} WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1000", dataColNames, MachineType);


            try
            {
                // 打开数据源
                myConn.Open();

                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, myConn);
                da.SelectCommand.Parameters.AddWithValue("@commName", commName);
                da.SelectCommand.Parameters.AddWithValue("@slaveName", slaveName);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数

                //判断是否查询到数据
                if (rowLen <= 0)
                {
                    dataStr.Append("no Data");
                    return dataStr.ToString();
                }

                // The first output line is a header whose labels after ID, date and time come from
                // the AIPara parameters, so data column i lines up with label i.
                dataStr.Append("ID;日期;时间;");
                for (i = 0; i < AICount; i++)
                {
                    dataStr.Append(AIPara[i]);
                    if (i != AICount - 1)
                    {
                        dataStr.Append(";");
                    }

                }
                dataStr.Append("\r\n");

                // Rows are written oldest first, all columns joined by semicolons, with CRLF
                // between lines but not after the last.
                for (int j = rowLen - 1; j >= 0; j--)
                {
                    for (i = 0; i < columnLen; i++)
                    {
                        dataStr.Append(ds.Tables[0].Rows[j][i].ToString()); //遍历数据集
                        if (i != columnLen - 1)
                        {
                            dataStr.Append(";");
                        }
                    }
                    if (j != 0)
                    {
                        dataStr.Append("\r\n");
                    }
                }

            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                dataStr.Append(str);
            }
            return dataStr.ToString();
        }

        [HttpGet]
        public string getUserDI()
        {
            string MachineType = currentYearMonth();
            string axisName = HttpContext.Request.Query["axisName"];
            // Digital inputs start at data9, so a DICount of 2 reads data9 and data10. Only the
            // newest row is returned.
            int DICount = int.Parse(HttpContext.Request.Query["DICount"]);
            String[] TempName = axisName.Split(':');
            string commName = TempName[0];
            string slaveName = TempName[1];
            StringBuilder dataColNames = new StringBuilder();
            for (int i = 0; i < DICount; i++)
            {
                dataColNames.Append("data").Append((i + 9).ToString());
                if (i != DICount - 1)
                {
                    dataColNames.Append(",");
                }
            }
            string sqlStr = string.Format("SELECT {0} FROM userdefined{1} WHERE 设备名称=@commName AND 变频器名称=@slaveName ORDER BY ID DESC LIMIT 1", dataColNames, MachineType);

            StringBuilder dataStr = new StringBuilder();
            string connStr = WebConStr.GetConnStr();//数据库连接字段串
                                                    //构造数据库的连接对象            
            MySqlConnection myConn = new MySqlConnection(connStr);

            try
            {
                // 打开数据源
                myConn.Open();

                MySqlDataAdapter da = new MySqlDataAdapter(sqlStr, myConn);
                da.SelectCommand.Parameters.AddWithValue("@commName", commName);
                da.SelectCommand.Parameters.AddWithValue("@slaveName", slaveName);
                DataSet ds = new DataSet();
                da.Fill(ds); // 显示查询语句（Select语句） 返回的结果集 

                //步骤4 关闭数据源
                myConn.Close();
                da.Dispose();

                // 获取列的数目、 行的数目 ,从0开始
                int columnLen = ds.Tables[0].Columns.Count;//列数
                int rowLen = ds.Tables[0].Rows.Count;//行数
                // With no row, one dash per requested input is returned, so the field count still
                // equals DICount.
                if (rowLen == 0)
                {
                    for (int k = 0; k < DICount; k++)
                    {
                        dataStr.Append("-");
                        if (k != DICount - 1)
                        {
                            dataStr.Append(";");
                        }
                    }
                }
                else
                {
                    // Values of the newest row are joined with semicolons, one field per requested
                    // input.
                    for (int k = 0; k < columnLen; k++)
                    {
                        dataStr.Append(ds.Tables[0].Rows[0][k]);
                        if (k != columnLen - 1)
                        {
                            dataStr.Append(";");
                        }
                    }
                }

            }
            catch (Exception r)
            {
                myConn.Close();
                string str = r.Message;
                dataStr.Append(str);
            }
            return dataStr.ToString();
        }

        /// <summary>
        /// 绘制实时曲线 Velocity
        /// </summary>
        /// <returns></returns>
        [HttpGet]

        public string readTimeCurve1(string axisName, string MachineType)
        {

            // Returns the last 1000 vibration-velocity samples of the axis as JSON with titles,
            // xdata and ydata. Here the first part of axisName is the production line and the
            // second the device, and MachineType narrows both the asset and the data rows.
            StringBuilder jsonStr = new StringBuilder();
            string currentYear_Month = currentYearMonth();
            string TableName;
            string commName;
            String[] TempName = axisName.Split(':');
            TableName = TempName[0];
            commName = TempName[1];
            // Channel names come from the asset table, read before the try block. Only channels
            // with a non-blank name get a column, aliased as <channel name>_vRMS, which becomes
            // that series' title.
            var strColumns = checkChannelName(axisName, MachineType);
            string tableColumns = "";
            string temp0 = "SELECT 日期,时间 ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel1"]))
                temp0 = $"{temp0}, 振动速度Channel1 as {strColumns["channel1"]}_vRMS ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel2"]))
                temp0 = $"{temp0}, 振动速度Channel2 as {strColumns["channel2"]}_vRMS ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel3"]))
                temp0 = $"{temp0}, 振动速度Channel3 as {strColumns["channel3"]}_vRMS ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel4"]))
                temp0 = $"{temp0}, 振动速度Channel4 as {strColumns["channel4"]}_vRMS ";

            // Data comes from this month's realdata table on the GetConnStr_DT connection, not the
            // connection used by the inverter actions.
            temp0 = $"{temp0} FROM realdata{currentYear_Month}";

            // Rows stay newest first; unlike the event and user-data actions, the series are not
            // reversed.
            tableColumns = $"{temp0} WHERE 产线名称=@tableName AND 设备名称=@commName AND 机械类型=@machineType ORDER BY Id DESC LIMIT 1000";
            string connStr = WebConStr.GetConnStr_DT();
            MySqlConnection myConn = new MySqlConnection(connStr);
            try
            {
                myConn.Open();
                MySqlDataAdapter myda = new MySqlDataAdapter(tableColumns, myConn);
                myda.SelectCommand.Parameters.AddWithValue("@tableName", TableName);
                myda.SelectCommand.Parameters.AddWithValue("@commName", commName);
                myda.SelectCommand.Parameters.AddWithValue("@machineType", MachineType);
                DataSet myds = new DataSet();
                myda.Fill(myds);
                myConn.Close();
                myda.Dispose();

                int columnLen = myds.Tables[0].Columns.Count;
                int rowLen = myds.Tables[0].Rows.Count;
                if (rowLen <= 0)
                {
                    jsonStr.Append("no Data");
                    return jsonStr.ToString();
                }
                int chNum, i, j;
                // The first two columns are date and time, so every later column is one series.
                // With two named channels columnLen is 4, and two titles and two y arrays are
                // built.
                string[] titles = new string[columnLen - 2];
                string[] xdata = new string[rowLen];
                string[][] ydata = new string[columnLen - 2][];
                for (chNum = 0; chNum < columnLen - 2; chNum++)
                {
                    titles[chNum] = myds.Tables[0].Columns[chNum + 2].ColumnName;
                }

                for (j = 0; j < rowLen; j++)
                {
                    string fDate, fTime, datetimestr;
                    fDate = myds.Tables[0].Rows[j][0].ToString();//日期
                    fTime = myds.Tables[0].Rows[j][1].ToString();//时间
                    // The time text is expected as a clock time, a space, and a millisecond count
                    // ending in "ms". "12:30:05 250ms" gives the clock part "12:30:05" here and
                    // the count 250 below.
                    datetimestr = fTime.Split(' ')[0];
                    datetimestr = fDate + ',' + datetimestr;

                    string sMillisecond;
                    string sNum;
                    int miliNum;
                    sMillisecond = fTime.Split(' ')[1];
                    sNum = sMillisecond.Split('m')[0];
                    miliNum = int.Parse(sNum);
                    DateTime dt = Convert.ToDateTime(datetimestr);
                    // The date and clock time become milliseconds since the Unix epoch, and the
                    // millisecond count is added, giving a numeric x value per sample.
                    long currentTimestamp = DateTimeToTimestamp(dt);
                    long time01 = currentTimestamp + miliNum;
                    xdata[j] = time01.ToString();


                }
                for (i = 0; i < columnLen - 2; i++)
                {
                    ydata[i] = new string[rowLen];

                    for (j = 0; j < rowLen; j++)
                    {
                        double dataTemp = Convert.ToDouble(myds.Tables[0].Rows[j][i + 2]);
                        dataTemp = Math.Round(dataTemp, 2);
                        ydata[i][j] = dataTemp.ToString();
                    }
                }
                // ydata[i][j] is the value of series i at xdata[j], so both arrays share the row
                // order.
                Dictionary<string, object> obj = new Dictionary<string, object>();
                obj.Add("titles", titles);
                obj.Add("xdata", xdata);
                obj.Add("ydata", ydata);
                jsonStr.Append(JsonSerializer.Serialize(obj));
                return jsonStr.ToString();

            }
            catch (Exception ex)
            {
                myConn.Close();
                string str = ex.Message;
                jsonStr.Append(str);
            }
            return jsonStr.ToString();

        }

        /// <summary>
        /// Same as readTimeCurve1, but reads the vibration acceleration columns, aliased as
        /// &lt;channel name&gt;_aRMS.
        /// </summary>
        [HttpGet]

        public string readTimeCurve2(string axisName, string MachineType)
        {

            StringBuilder jsonStr = new StringBuilder();
            string currentYear_Month = currentYearMonth();
            string TableName;
            string commName;
            String[] TempName = axisName.Split(':');
            TableName = TempName[0];
            commName = TempName[1];
            var strColumns = checkChannelName(axisName, MachineType);
            string tableColumns = "";
            string temp0 = "SELECT 日期,时间 ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel1"]))
                temp0 = $"{temp0}, 振动加速度Channel1 as {strColumns["channel1"]}_aRMS ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel2"]))
                temp0 = $"{temp0}, 振动加速度Channel2 as {strColumns["channel2"]}_aRMS ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel3"]))
                temp0 = $"{temp0}, 振动加速度Channel3 as {strColumns["channel3"]}_aRMS ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel4"]))
                temp0 = $"{temp0}, 振动加速度Channel4 as {strColumns["channel4"]}_aRMS ";
            temp0 = $"{temp0} FROM realdata{currentYear_Month}";

            tableColumns = $"{temp0} WHERE 产线名称=@tableName AND 设备名称=@commName AND 机械类型=@machineType ORDER BY Id DESC LIMIT 1000";
            string connStr = WebConStr.GetConnStr_DT();
            MySqlConnection myConn = new MySqlConnection(connStr);
            try
            {
                myConn.Open();
                MySqlDataAdapter myda = new MySqlDataAdapter(tableColumns, myConn);
                myda.SelectCommand.Parameters.AddWithValue("@tableName", TableName);
                myda.SelectCommand.Parameters.AddWithValue("@commName", commName);
                myda.SelectCommand.Parameters.AddWithValue("@machineType", MachineType);
                DataSet myds = new DataSet();
                myda.Fill(myds);
                myConn.Close();
                myda.Dispose();

                int columnLen = myds.Tables[0].Columns.Count;
                int rowLen = myds.Tables[0].Rows.Count;
                if (rowLen <= 0)
                {
                    jsonStr.Append("no Data");
                    return jsonStr.ToString();
                }
                int chNum, i, j;
                string[] titles = new string[columnLen - 2];
                string[] xdata = new string[rowLen];
                string[][] ydata = new string[columnLen - 2][];
                for (chNum = 0; chNum < columnLen - 2; chNum++)
                {
                    titles[chNum] = myds.Tables[0].Columns[chNum + 2].ColumnName;
                }

                for (j = 0; j < rowLen; j++)
                {
                    string fDate, fTime, datetimestr;
                    fDate = myds.Tables[0].Rows[j][0].ToString();//日期
                    fTime = myds.Tables[0].Rows[j][1].ToString();//时间
                    datetimestr = fTime.Split(' ')[0];
                    datetimestr = fDate + ',' + datetimestr;

                    string sMillisecond;
                    string sNum;
                    int miliNum;
                    sMillisecond = fTime.Split(' ')[1];
                    sNum = sMillisecond.Split('m')[0];
                    miliNum = int.Parse(sNum);
                    DateTime dt = Convert.ToDateTime(datetimestr);
                    long currentTimestamp = DateTimeToTimestamp(dt);
                    long time01 = currentTimestamp + miliNum;
                    xdata[j] = time01.ToString();


                }
                for (i = 0; i < columnLen - 2; i++)
                {
                    ydata[i] = new string[rowLen];

                    for (j = 0; j < rowLen; j++)
                    {
                        double dataTemp = Convert.ToDouble(myds.Tables[0].Rows[j][i + 2]);
                        dataTemp = Math.Round(dataTemp, 2);
                        ydata[i][j] = dataTemp.ToString();
                    }
                }
                Dictionary<string, object> obj = new Dictionary<string, object>();
                obj.Add("titles", titles);
                obj.Add("xdata", xdata);
                obj.Add("ydata", ydata);
                jsonStr.Append(JsonSerializer.Serialize(obj));
                return jsonStr.ToString();

            }
            catch (Exception ex)
            {
                myConn.Close();
                string str = ex.Message;
                jsonStr.Append(str);
            }
            return jsonStr.ToString();

        }

        /// <summary>
        /// Same as readTimeCurve1, but reads the 轴承指标 columns, aliased as &lt;channel name&gt;_DKW.
        /// </summary>
        [HttpGet]

        public string readTimeCurve3(string axisName, string MachineType)
        {

            StringBuilder jsonStr = new StringBuilder();
            string currentYear_Month = currentYearMonth();
            string TableName;
            string commName;
            String[] TempName = axisName.Split(':');
            TableName = TempName[0];
            commName = TempName[1];
            var strColumns = checkChannelName(axisName, MachineType);
            string tableColumns = "";
            string temp0 = "SELECT 日期,时间 ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel1"]))
                temp0 = $"{temp0}, 轴承指标Channel1 as {strColumns["channel1"]}_DKW ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel2"]))
                temp0 = $"{temp0}, 轴承指标Channel2 as {strColumns["channel2"]}_DKW ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel3"]))
                temp0 = $"{temp0}, 轴承指标Channel3 as {strColumns["channel3"]}_DKW ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel4"]))
                temp0 = $"{temp0}, 轴承指标Channel4 as {strColumns["channel4"]}_DKW ";
            temp0 = $"{temp0} FROM realdata{currentYear_Month}";

            tableColumns = $"{temp0} WHERE 产线名称=@tableName AND 设备名称=@commName AND 机械类型=@machineType ORDER BY Id DESC LIMIT 1000";
            string connStr = WebConStr.GetConnStr_DT();
            MySqlConnection myConn = new MySqlConnection(connStr);
            try
            {
                myConn.Open();
                MySqlDataAdapter myda = new MySqlDataAdapter(tableColumns, myConn);
                myda.SelectCommand.Parameters.AddWithValue("@tableName", TableName);
                myda.SelectCommand.Parameters.AddWithValue("@commName", commName);
                myda.SelectCommand.Parameters.AddWithValue("@machineType", MachineType);
                DataSet myds = new DataSet();
                myda.Fill(myds);
                myConn.Close();
                myda.Dispose();

                int columnLen = myds.Tables[0].Columns.Count;
                int rowLen = myds.Tables[0].Rows.Count;
                if (rowLen <= 0)
                {
                    jsonStr.Append("no Data");
                    return jsonStr.ToString();
                }
                int chNum, i, j;
                string[] titles = new string[columnLen - 2];
                string[] xdata = new string[rowLen];
                string[][] ydata = new string[columnLen - 2][];
                for (chNum = 0; chNum < columnLen - 2; chNum++)
                {
                    titles[chNum] = myds.Tables[0].Columns[chNum + 2].ColumnName;
                }

                for (j = 0; j < rowLen; j++)
                {
                    string fDate, fTime, datetimestr;
                    fDate = myds.Tables[0].Rows[j][0].ToString();//日期
                    fTime = myds.Tables[0].Rows[j][1].ToString();//时间
                    datetimestr = fTime.Split(' ')[0];
                    datetimestr = fDate + ',' + datetimestr;

                    string sMillisecond;
                    string sNum;
                    int miliNum;
                    sMillisecond = fTime.Split(' ')[1];
                    sNum = sMillisecond.Split('m')[0];
                    miliNum = int.Parse(sNum);
                    DateTime dt = Convert.ToDateTime(datetimestr);
                    long currentTimestamp = DateTimeToTimestamp(dt);
                    long time01 = currentTimestamp + miliNum;
                    xdata[j] = time01.ToString();


                }
                for (i = 0; i < columnLen - 2; i++)
                {
                    ydata[i] = new string[rowLen];

                    for (j = 0; j < rowLen; j++)
                    {
                        double dataTemp = Convert.ToDouble(myds.Tables[0].Rows[j][i + 2]);
                        dataTemp = Math.Round(dataTemp, 2);
                        ydata[i][j] = dataTemp.ToString();
                    }
                }
                Dictionary<string, object> obj = new Dictionary<string, object>();
                obj.Add("titles", titles);
                obj.Add("xdata", xdata);
                obj.Add("ydata", ydata);
                jsonStr.Append(JsonSerializer.Serialize(obj));
                return jsonStr.ToString();

            }
            catch (Exception ex)
            {
                myConn.Close();
                string str = ex.Message;
                jsonStr.Append(str);
            }
            return jsonStr.ToString();

        }

        /// <summary>
        /// Returns the newest process-state row of the axis as JSON with titles and rows. The row
        /// holds Id plus six status columns per named channel.
        /// </summary>
        [HttpGet]
        public string LoadProcessState(string axisName, string MachineType)
        {
            string currentYear_Month = currentYearMonth();

            StringBuilder stringBuilder = new StringBuilder();
            String[] TempName = axisName.Split(':');
            string TableName = TempName[0];
            string commName = TempName[1];
            var strColumns = checkChannelName(axisName, MachineType);
            string tableColumns = "";
            string temp0 = $"SELECT Id ";
            // Each named channel adds six status columns aliased with its channel name, so with
            // channels 1 and 3 named the row has 13 columns: Id plus 12 states.
            if (!string.IsNullOrWhiteSpace(strColumns["channel1"]))
                temp0 = $"{temp0}, DKW状态Channel1 as {strColumns["channel1"]}_DKW状态,aRMS状态Channel1 as {strColumns["channel1"]}_aRMS状态,vRMS状态Channel1 as {strColumns["channel1"]}_vRMS状态,加速度频谱状态Channel1 as {strColumns["channel1"]}_加速度频谱状态,包络频谱状态Channel1 as {strColumns["channel1"]}_包络频谱状态,速度频谱状态Channel1 as {strColumns["channel1"]}_速度频谱状态 ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel2"]))
                temp0 = $"{temp0}, DKW状态Channel2 as {strColumns["channel2"]}_DKW状态,aRMS状态Channel2 as {strColumns["channel2"]}_aRMS状态,vRMS状态Channel2 as {strColumns["channel2"]}_vRMS状态,加速度频谱状态Channel2 as {strColumns["channel2"]}_加速度频谱状态,包络频谱状态Channel2 as {strColumns["channel2"]}_包络频谱状态,速度频谱状态Channel2 as {strColumns["channel2"]}_速度频谱状态 ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel3"]))
                temp0 = $"{temp0}, DKW状态Channel3 as {strColumns["channel3"]}_DKW状态,aRMS状态Channel3 as {strColumns["channel3"]}_aRMS状态,vRMS状态Channel3 as {strColumns["channel3"]}_vRMS状态,加速度频谱状态Channel3 as {strColumns["channel3"]}_加速度频谱状态,包络频谱状态Channel3 as {strColumns["channel3"]}_包络频谱状态,速度频谱状态Channel3 as {strColumns["channel3"]}_速度频谱状态 ";
            if (!string.IsNullOrWhiteSpace(strColumns["channel4"]))
                temp0 = $"{temp0}, DKW状态Channel4 as {strColumns["channel4"]}_DKW状态,aRMS状态Channel4 as {strColumns["channel4"]}_aRMS状态,vRMS状态Channel4 as {strColumns["channel4"]}_vRMS状态,加速度频谱状态Channel4 as {strColumns["channel4"]}_加速度频谱状态,包络频谱状态Channel4 as {strColumns["channel4"]}_包络频谱状态,速度频谱状态Channel4 as {strColumns["channel4"]}_速度频谱状态 ";

            // Reads this month's processdata table on the GetConnStr_DT connection.
            temp0 = $"{temp0} FROM processdata{currentYear_Month} ";

            tableColumns = $"{temp0} WHERE 产线名称=@tableName AND 设备名称=@commName AND 机械类型=@machineType ORDER BY Id DESC LIMIT 1";
            string connStr = WebConStr.GetConnStr_DT();
            MySqlConnection myConn = new MySqlConnection(connStr);
            try
            {
                myConn.Open();
                MySqlDataAdapter myda = new MySqlDataAdapter(tableColumns, myConn);
                myda.SelectCommand.Parameters.AddWithValue("@tableName", TableName);
                myda.SelectCommand.Parameters.AddWithValue("@commName", commName);
                myda.SelectCommand.Parameters.AddWithValue("@machineType", MachineType);
                DataSet myds = new DataSet();
                myda.Fill(myds);
                myConn.Close();
                myda.Dispose();

                int columnLen = myds.Tables[0].Columns.Count;
                int rowLen = myds.Tables[0].Rows.Count;
                if (rowLen <= 0)
                {
                    stringBuilder.Append("no Data");
                    return stringBuilder.ToString();
                }
                int chNum, i, j;
                // Unlike the curve actions, titles cover every column including Id. Each value is
                // sent as text, with a database NULL becoming an empty string.
                string[] titles = new string[columnLen];
                string[][] rows = new string[rowLen][];
                for (chNum = 0; chNum < columnLen; chNum++)
                {
                    titles[chNum] = myds.Tables[0].Columns[chNum].ColumnName;
                }
                for (j = 0; j < rowLen; j++)
                {
                    rows[j] = new string[columnLen];
                    for (i = 0; i < columnLen; i++)
                    {
                        rows[j][i] = myds.Tables[0].Rows[j][i].ToString();

                    }
                }
                Dictionary<string, object> obj = new Dictionary<string, object>();
                obj.Add("titles", titles);
                obj.Add("rows", rows);

                JsonSerializer.Serialize(obj);
                stringBuilder.Append(JsonSerializer.Serialize(obj));
                return stringBuilder.ToString();


            }
            catch (Exception ex)
            {
                myConn.Close();
                string str = ex.Message;
                stringBuilder.Append(str);
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Looks up the asset row for the production line, device and machine type and returns its
        /// four channel names, keyed channel1 to channel4. It has no try block and reads row 0
        /// directly, so a missing asset row or a failed connection raises an exception in the
        /// calling action before that action's own try.
        /// </summary>
        public Dictionary<string, string> checkChannelName(string axisName, string machineType)
        {
            String[] TempName = axisName.Split(':');
            string TableName = TempName[0];
            string commName = TempName[1];
            string connStr = WebConStr.GetConnStr_DT();
            MySqlConnection myConn = new MySqlConnection(connStr);
            myConn.Open();
            var sqlStr = "select * from asset where 产线名称=@tableName and 设备名称=@commName and 机械类型=@machineType";
            MySqlDataAdapter myda = new MySqlDataAdapter(sqlStr, myConn);
            myda.SelectCommand.Parameters.AddWithValue("@tableName", TableName);
            myda.SelectCommand.Parameters.AddWithValue("@commName", commName);
            myda.SelectCommand.Parameters.AddWithValue("@machineType", machineType);
            DataSet myds = new DataSet();
            myda.Fill(myds);
            myConn.Close();
            myda.Dispose();

            //转换item对应的key为channelName
            var row = myds.Tables[0].Rows[0];//后台返回的结果集的第一行
            // Field<string> returns null for a database NULL, which the callers'
            // IsNullOrWhiteSpace checks treat like a blank name.
            var channel1 = row.Field<string>("通道1名称");
            var channel2 = row.Field<string>("通道2名称");
            var channel3 = row.Field<string>("通道3名称");
            var channel4 = row.Field<string>("通道4名称");
            return new Dictionary<string, string>
            {
                { "channel1",channel1 },
                { "channel2",channel2 },
                { "channel3",channel3 },
                { "channel4",channel4 },
            };
        }




        /// <summary>
        /// Converts a local wall-clock time to milliseconds since the Unix epoch by subtracting the
        /// epoch expressed in local time. The cast truncates any fractional millisecond.
        /// </summary>
        private long DateTimeToTimestamp(DateTime dateTime)
        {
            DateTime localDateTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            TimeSpan toNow = dateTime.Subtract(localDateTime);
            return (long)toNow.TotalMilliseconds;
        }
        /// <summary>
        /// Suffix for the monthly tables: four-digit year, underscore, two-digit month, taken from
        /// the local clock.
        /// </summary>
        private string currentYearMonth()
        {
            DateTime now = DateTime.Now;
            string result = now.ToString("yyyy_MM");
            return result;
        }

        /// <summary>
        /// Serialises a table as a JSON array with one object per row, keyed by column name in
        /// column order. Every value is converted to its string form, so numbers arrive as strings
        /// and a database NULL as an empty string.
        /// </summary>
        private string ToJson(System.Data.DataTable dt)
        {
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            foreach (DataRow dataRow in dt.Rows)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>(); //实例化一个参数集合
                foreach (DataColumn dataColumn in dt.Columns)
                {
                    dictionary.Add(dataColumn.ColumnName, dataRow[dataColumn.ColumnName].ToString());
                }
                arrayList.Add(dictionary); //ArrayList集合中添加key/value
            }
            return JsonSerializer.Serialize(arrayList); //返回一个json字符串
        }
    }
}
