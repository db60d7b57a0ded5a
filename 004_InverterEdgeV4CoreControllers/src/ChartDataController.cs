/*
 * Serves HTTP GET actions that read inverter and infeed measurements, trace captures, fault
 * records and daily trend figures from a MySQL database and return them as text. Most results are
 * semicolon-separated rows joined by CRLF, with a header line first; the fault table and fault
 * search actions return JSON instead. Each action splits axisName at ':' into a device name and an
 * inverter name, bound as @axis1 and @axis2, opens its own connection from WebConStr.GetConnStr,
 * fills a DataSet and formats its first table. The chosen-column readers look up SQL column names
 * and labels in nameArr by row indexes passed as query values, and caller-supplied YearMonth
 * suffixes go through isSafeTableSuffix before a query runs. The fault and trend actions share one
 * year, month and week filter scheme, and most failures come back as plain strings such as "no
 * Data", "Wrong filter" or an exception message, not as HTTP errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using MySqlConnector;
using System.Data;

namespace InverterEdgeV4Core.Controllers
{
    /// <summary>
    /// Each public action is reached at ChartData/&lt;action name&gt;, with its simple parameters
    /// bound from the query string; some actions also read extra query values such as Realdata1..N
    /// or para1..16 directly from the request.
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    public class ChartDataController : Controller
    {
        /// <summary>
        /// Returns up to the newest 1000 rows of the current month's real-data table for one axis,
        /// with columns chosen by the caller. realDataNum says how many query values
        /// Realdata1..RealdataN to read; each is a row index into the nameArr arrays of the family
        /// picked by axisType (ALM, SLM, BLM, otherwise MM). The same index selects both the SQL
        /// column and its header label, so Realdata1=2 on an ALM axis reads 实际功率 and labels it with
        /// titlesALM[2, sysLan]. taskId plays no part in the result.
        /// </summary>
        [HttpGet]
        public string readRealData1(int taskId, string axisName, string axisType, int sysLan,int realDataNum)
        {
            // The suffix comes from the server's local clock as yyyy_MM, so only the current
            // month's table is read; after the month changes, rows stored in the previous month's
            // table are no longer returned by this action.
            string tDay = currentYearMonth();
            StringBuilder sbReadReal = new StringBuilder();
            string axisName1 = "", axisName2 = "";
            string axisName0 = axisName;
            int realNum = realDataNum;
            // axisName must contain ':'; without it axisNames[1] throws here, before the try
            // block, so the exception leaves the action instead of becoming a response string.
            // Text after a second ':' is ignored.
            string[] axisNames = axisName0.Split(':');
            axisName1 = axisNames[0];
            axisName2 = axisNames[1];
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            string queryStr = "";
            string queryAll = "";
            int dataindex = 0;
            // Id, date and time always lead the column list, so result columns 0 to 2 line up with
            // the fixed "ID;日期;时间;" or "ID;Date;Time;" header prefix added later.
            queryAll = "SELECT Id,日期,时间,";
            // axisType is matched by substring in the order ALM, SLM, BLM, so a value containing
            // more than one of these goes to the first match, and anything else reads the MM
            // family from the realdata table. The title loops below repeat the same order, so
            // columns and labels always come from the same family.
            if (axisType.Contains("ALM"))
            {
                for (int i = 0; i < realNum; i++)
                {
                    // Each index must lie inside the chosen array: MM 0–21, ALM 0–10, SLM 0–8, BLM
                    // 0–2. An index out of range throws here, outside the try block. Only column 0
                    // of the array, the database column name, goes into the SQL text.
                    dataindex = Convert.ToInt32(Request.Query["Realdata" + (i + 1).ToString()]);
                    queryAll += nameArr.columnNameALM[dataindex, 0];
                    if (i < realNum - 1)
                    {
                        queryAll = queryAll + ",";
                    }
                }
                // Rows are taken newest first with a cap of 1000, and the output loop reverses
                // them. Device and inverter names are bound as parameters, while the table suffix
                // and the column names are written into the SQL text.
                queryStr = queryAll + " FROM realdata_alm" + tDay + " WHERE 设备名称=@axis1 AND 变频器名称=@axis2"
                    + " ORDER BY ID DESC LIMIT 1000";
            }
            else if (axisType.Contains("SLM"))
            {
                for (int i = 0; i < realNum; i++)
                {
                    dataindex = Convert.ToInt32(Request.Query["Realdata" + (i + 1).ToString()]);
                    queryAll += nameArr.columnNameSLM[dataindex, 0];
                    if (i < realNum - 1)
                    {
                        queryAll = queryAll + ",";
                    }
                }
                queryStr = queryAll + " FROM realdata_slm" + tDay + " WHERE 设备名称=@axis1 AND 变频器名称=@axis2"
                    + " ORDER BY ID DESC LIMIT 1000";
            }
            else if (axisType.Contains("BLM"))
            {
                for (int i = 0; i < realNum; i++)
                {
                    dataindex = Convert.ToInt32(Request.Query["Realdata" + (i + 1).ToString()]);
                    queryAll += nameArr.columnNameBLM[dataindex, 0];
                    if (i < realNum - 1)
                    {
                        queryAll = queryAll + ",";
                    }
                }
                queryStr = queryAll + " FROM realdata_blm" + tDay + " WHERE 设备名称=@axis1 AND 变频器名称=@axis2"
                    + " ORDER BY ID DESC LIMIT 1000";
            }
            else
            {
                for (int i = 0; i < realNum; i++)
                {
                    dataindex = Convert.ToInt32(Request.Query["Realdata" + (i + 1).ToString()]);
                    queryAll += nameArr.columnNameMM[dataindex, 0];
                    if (i < realNum - 1)
                    {
                        queryAll = queryAll + ",";
                    }
                }
                queryStr = queryAll + " FROM realdata" + tDay + " WHERE 设备名称=@axis1 AND 变频器名称=@axis2"
                    + " ORDER BY ID DESC LIMIT 1000";
            }
            try
            {
                conn.Open();
                // The adapter runs the SELECT on the opened connection; Fill puts the result into
                // msds.Tables[0], the only table read afterwards.
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                msda.SelectCommand.Parameters.AddWithValue("@axis1", axisName1);
                msda.SelectCommand.Parameters.AddWithValue("@axis2", axisName2);
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                // colNumber is 3 plus realDataNum, the fixed Id, date and time columns followed by
                // the chosen ones, so each data line has as many fields as the header.
                int colNumber = msds.Tables[0].Columns.Count;
                int rowNumber = msds.Tables[0].Rows.Count;
                // An empty result returns only "no Data", with no header line.
                if (rowNumber <= 0)
                {
                    sbReadReal.Append("no Data");
                }
                else
                {
                    string titles = "";
                    // sysLan 0 gives the Chinese prefix and any other value the English one, but
                    // the per-column lookup below uses sysLan directly as the second array index,
                    // so only 0 and 1 avoid an IndexOutOfRangeException, which the catch turns
                    // into the response text.
                    if (sysLan == 0)
                    {
                        titles = "ID;日期;时间;";
                    }
                    else
                    {
                        titles = "ID;Date;Time;";
                    }
                    if (axisType.Contains("ALM"))
                    {
                        for (int i = 0; i < realNum; i++)
                        {
                            // The Realdata values are read again from the query string for the
                            // labels; they are the same values as in the column loop, so label i
                            // describes result column i+3.
                            dataindex = Convert.ToInt32(Request.Query["Realdata" + (i + 1).ToString()]);
                            titles = titles + nameArr.titlesALM[dataindex, sysLan];
                            if (i < realNum - 1)
                            {
                                titles = titles + ";";
                            }
                        }
                    }
                    else if (axisType.Contains("SLM"))
                    {
                        for (int i = 0; i < realNum; i++)
                        {
                            dataindex = Convert.ToInt32(Request.Query["Realdata" + (i + 1).ToString()]);
                            titles = titles + nameArr.titlesSLM[dataindex, sysLan];
                            if (i < realNum - 1)
                            {
                                titles = titles + ";";
                            }
                        }
                    }
                    else if (axisType.Contains("BLM"))
                    {
                        for (int i = 0; i < realNum; i++)
                        {
                            dataindex = Convert.ToInt32(Request.Query["Realdata" + (i + 1).ToString()]);
                            titles = titles + nameArr.titlesBLM[dataindex, sysLan];
                            if (i < realNum - 1)
                            {
                                titles = titles + ";";
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < realNum; i++)
                        {
                            dataindex = Convert.ToInt32(Request.Query["Realdata" + (i + 1).ToString()]);
                            titles = titles + nameArr.titlesMM[dataindex, sysLan];
                            if (i < realNum - 1)
                            {
                                titles = titles + ";";
                            }
                        }
                    }
                    sbReadReal.Append(titles);
                    // The header line ends with CRLF; the data lines that follow are separated by
                    // CRLF with none after the last one.
                    sbReadReal.Append("\r\n");
                    // Walking from the last row to the first turns the newest-first query result
                    // into oldest-first output. Example: Ids come back as 105, 104, 103 and are
                    // written as 103, 104, 105.
                    for (int i = rowNumber - 1; i >= 0; i--)
                    {
                        for (int j = 0; j < colNumber; j++)
                        {
                            // Cells are written with ToString, so DBNull becomes an empty field
                            // and dates and numbers use the server's current culture.
                            sbReadReal.Append(msds.Tables[0].Rows[i][j].ToString());
                            if (j != colNumber - 1)
                            {
                                sbReadReal.Append(";");
                            }
                        }
                        if (i != 0)
                        {
                            sbReadReal.Append("\r\n");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Query and formatting errors are returned as the exception message, appended
                // after whatever text was already built, so the caller receives a normal string
                // response in both cases.
                string errMsg = e.Message;
                sbReadReal.Append(errMsg);
            }
            finally
            {
                // Close also runs after a successful read, where the connection was already closed
                // after Fill; calling Close on a closed ADO.NET connection is allowed.
                conn.Close();
            }
            return sbReadReal.ToString();
        }
        /// <summary>
        /// Reads one hourly slice of a monthly table named by YearMonth. The caller gives the Id
        /// range openId..endId covering hours openHour..endHour; the range is split evenly per hour
        /// and the slice for tHour is read. taskId picks the source: 10 BLM, 11 MM, 12 ALM and 13
        /// SLM with columns chosen by Realdata indexes, or 21 the userdefined table with columns
        /// chosen by the AIDI bit mask. tDay plays no part in the result.
        /// </summary>
        [HttpGet]
        public string readRealBigData1(int taskId, string axisName, string YearMonth, string tDay, int openId, int endId
            , int tHour, int openHour, int endHour, int sysLan, UInt16 AIDI, int realDataNum)
        {
            // hours counts both end hours, so openHour 8 and endHour 11 give 4; an endHour before
            // openHour returns "Wrong Hour" before any other work.
            int hours = endHour - openHour + 1;
            if (hours <= 0)
            {
                return "Wrong Hour";
            }
            // An endId below openId returns "Wrong Ids"; equal Ids give a span of zero and a slice
            // of zero width.
            int lines = endId - openId;
            if (lines < 0)
            {
                return "Wrong Ids";
            }
            double xx = Convert.ToDouble(lines) / Convert.ToDouble(hours);
            int yy = Convert.ToInt32(Math.Ceiling(xx));
            int tstart = openId + yy * (tHour - openHour);
            int tend = tstart + yy;
            string header = "";
            string tableName;
            int realNum = realDataNum;
            int dataKind = 0;
            ArrayList selData = new ArrayList();
            StringBuilder psql = new StringBuilder();
            StringBuilder sData = new StringBuilder();
            int rowNumber, colNumber;
            string[] axisNames;
            string axis1, axis2;
            string readStr;

            // AIDI is a 16-bit mask over the userdefined columns, where bit k selects column
            // data(k+1) and its label from the query value para(k+1). Example: AIDI 5, bits 0 and
            // 2, gives sData "data1,data3" and psql "<para1>;<para3>". Labels are added in bit
            // order, the same order as the columns.
            if (AIDI > 0)
            {
                for (int k = 0; k < 16; k++)
                {
                    if ((AIDI & (1 << k)) > 0)
                    {
                        selData.Add(k + 1);
                    }
                }
                for (int k = 0; k < selData.Count; k++)
                {
                    sData.Append("data" + selData[k].ToString());
                    // Label text is copied from the query string without change and becomes part
                    // of the header line.
                    psql.Append(HttpContext.Request.Query["para" + selData[k].ToString()]);
                    if (k != selData.Count - 1)
                    {
                        sData.Append(',');
                        psql.Append(';');
                    }
                }
            }
            else
            {
                // With no bits set, task 21 has no columns to read, so it returns "no Data" at
                // once; tasks 10 to 13 do not use AIDI.
                if (taskId == 21)
                {
                    return "no Data";
                }
            }
            // For tasks 10 to 13 the header prefix here is always the Chinese "Id;日期;时间;", while
            // the per-column labels follow sysLan.
            readStr = "SELECT Id,日期,时间,";
            header = "Id;日期;时间;";
            switch (taskId)
            {
                case 10:
                    // The column list and header are built together from the same Realdata index,
                    // so each header field lines up with its column; the header gets its CRLF
                    // after the last label.
                    for (int k = 0; k < realNum; k++)
                    {
                        dataKind = Convert.ToInt32(Request.Query["Realdata" + (k + 1).ToString()]);
                        readStr += nameArr.columnNameBLM[dataKind, 0];
                        header += nameArr.titlesBLM[dataKind, sysLan];
                        if (k < realNum - 1)
                        {
                            readStr += ",";
                            header += ";";
                        }
                        else
                        {
                            header += "\r\n";
                        }
                    }
                    // tableName holds the whole SELECT ending in the suffixed table name; the
                    // WHERE clause with the Id slice is appended later.
                    tableName = readStr + " FROM realdata_blm" + YearMonth;
                    break;
                case 11:
                    for (int k = 0; k < realNum; k++)
                    {
                        dataKind = Convert.ToInt32(Request.Query["Realdata" + (k + 1).ToString()]);
                        readStr += nameArr.columnNameMM[dataKind, 0];
                        header += nameArr.titlesMM[dataKind, sysLan];
                        if (k < realNum - 1)
                        {
                            readStr += ",";
                            header += ";";
                        }
                        else
                        {
                            header += "\r\n";
                        }
                    }
                    tableName = readStr + " FROM realdata" + YearMonth;
                    break;
                case 12:
                    for (int k = 0; k < realNum; k++)
                    {
                        dataKind = Convert.ToInt32(Request.Query["Realdata" + (k + 1).ToString()]);
                        readStr += nameArr.columnNameALM[dataKind, 0];
                        header += nameArr.titlesALM[dataKind, sysLan];
                        if (k < realNum - 1)
                        {
                            readStr += ",";
                            header += ";";
                        }
                        else
                        {
                            header += "\r\n";
                        }
                    }
                    tableName = readStr + " FROM realdata_alm" + YearMonth;
                    break;
                case 13:
                    for (int k = 0; k < realNum; k++)
                    {
                        dataKind = Convert.ToInt32(Request.Query["Realdata" + (k + 1).ToString()]);
                        readStr += nameArr.columnNameSLM[dataKind, 0];
                        header += nameArr.titlesSLM[dataKind, sysLan];
                        if (k < realNum - 1)
                        {
                            readStr += ",";
                            header += ";";
                        }
                        else
                        {
                            header += "\r\n";
                        }
                    }
                    tableName = readStr + " FROM realdata_slm" + YearMonth;
                    break;
                case 21:
                    // The suffix is appended after "userdefined", so YearMonth names the table;
                    // the label line starts with the prefix chosen by sysLan.
                    tableName = String.Format("SELECT Id,日期,时间,{0} FROM userdefined", sData) + YearMonth;
                    if (sysLan == 0)
                    {
                        header = String.Format("Id;日期;时间;{0}\r\n", psql);
                    }
                    else
                    {
                        header = String.Format("Id;Date;Time;{0}\r\n", psql);
                    }
                    break;
                // Any other taskId returns "no Data" without touching the database.
                default:
                    return "no Data";
            }
            // YearMonth becomes part of the table name as text, so it is accepted only when every
            // character is an ASCII letter, digit or underscore. An empty suffix passes and
            // selects the table with no suffix.
            if (!isSafeTableSuffix(YearMonth))
            {
                return "no Data";
            }
            StringBuilder stString = new StringBuilder();
            // The same ':' split as in the other actions; a missing ':' throws here, outside the
            // try block.
            axisNames = axisName.Split(':');
            axis1 = axisNames[0];
            axis2 = axisNames[1];
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            // tstart and tend are integers formatted into the SQL text, while the device and
            // inverter names stay parameters. Rows come back in ascending Id order and are written
            // in that order.
            string queryStr = String.Format("{0} WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND Id BETWEEN {1} AND {2} ORDER BY ID",
                    tableName, tstart, tend);
            try
            {
                conn.Open();
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                // The command timeout is raised to 600 seconds for these range reads over monthly
                // tables.
                msda.SelectCommand.CommandTimeout = 600;
                msda.SelectCommand.Parameters.AddWithValue("@axis1", axis1);
                msda.SelectCommand.Parameters.AddWithValue("@axis2", axis2);
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                colNumber = msds.Tables[0].Columns.Count;
                rowNumber = msds.Tables[0].Rows.Count;
                // An empty slice returns "no Data" without the header.
                if (rowNumber == 0)
                {
                    stString.Append("no Data");
                }
                else
                {
                    // The header already ends with CRLF, so the first data row follows on its own
                    // line.
                    stString.Append(header);
                    for (int i = 0; i < rowNumber; i++)
                    {
                        for (int j = 0; j < colNumber; j++)
                        {
                            stString.Append(msds.Tables[0].Rows[i][j].ToString());
                            if (j != colNumber - 1)
                            {
                                stString.Append(";");
                            }
                        }
                        if (i != rowNumber - 1)
                        {
                            stString.Append("\r\n");
                        }                      
                    }
                }
                
            }
            catch (Exception e)
            {
                // Without a finally block, the connection is closed here on failure and right
                // after Fill on success.
                conn.Close();
                string errMsg = e.Message;
                stString.Append(errMsg);
            }
            return stString.ToString();
        }
        /// <summary>
        /// Returns the newest 1000 rows for one axis from fixed columns of the temp111 tables, with
        /// a header chosen by axisType and sysLan. No date suffix is involved, so the same tables
        /// are read whatever the current month.
        /// </summary>
        [HttpGet]
        public string readRealData0(string axisName,string axisType,int sysLan)
        {
            string tDay = currentYearMonth();
            StringBuilder sbReadReal = new StringBuilder();
            string axisName1 = "", axisName2 = "";
            string axisName0 = axisName;
            string[] axisNames = axisName0.Split(':');
            axisName1 = axisNames[0];
            axisName2 = axisNames[1];
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            string queryStr = "";
            // Query branches test ALM, SLM and BLM in that order, and the header branches below
            // use the same order; each header lists the same columns, in the same order, as its
            // query.
            if (axisType.Contains("ALM"))
            {
                queryStr = "SELECT Id,日期,时间,网侧频率,实际电流,实际功率,直流母线电压 FROM realdata_almtemp111 WHERE 设备名称=@axis1 AND 变频器名称=@axis2"
                    + " ORDER BY ID DESC LIMIT 1000";
            }
            else if (axisType.Contains("SLM"))
            {
                queryStr = "SELECT Id,日期,时间,网侧频率,实际电流,实际功率,直流母线电压 FROM realdata_slmtemp111 WHERE 设备名称=@axis1 AND 变频器名称=@axis2"
                    + " ORDER BY ID DESC LIMIT 1000";
            }
            else if (axisType.Contains("BLM"))
            {
                queryStr = "SELECT Id,日期,时间,控制字,状态字,直流母线电压 FROM realdata_blmtemp111 WHERE 设备名称=@axis1 AND 变频器名称=@axis2"
                    + " ORDER BY ID DESC LIMIT 1000";
            }
            else
            {
                // The default query reads eleven columns: Id, date, time, speed and torque
                // setpoints and actual values, current, power, DC link voltage and status.
                queryStr = "SELECT Id,日期,时间,速度给定值,速度实际值,转矩给定,转矩实际值,实际电流,实际功率,直流母线电压,状态 FROM realdatatemp111 WHERE 设备名称=@axis1 AND 变频器名称=@axis2"
                    + " ORDER BY ID DESC LIMIT 1000";
            }
            try
            {
                conn.Open();
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                msda.SelectCommand.Parameters.AddWithValue("@axis1", axisName1);
                msda.SelectCommand.Parameters.AddWithValue("@axis2", axisName2);
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                int colNumber = msds.Tables[0].Columns.Count;
                int rowNumber = msds.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sbReadReal.Append("no Data");
                }
                else 
                {
                    if (axisType.Contains("ALM"))
                    {
                        if (sysLan == 0)
                        {
                            sbReadReal.Append("ID;日期;时间;网侧频率(Hz);实际电流(A);实际功率(kW);直流母线电压(V)");
                        }
                        else
                        {
                            sbReadReal.Append("ID;Date;Time;Input Frequency(Hz);Motor Current(A);Active Power(kW);DC Link Voltage(V)");
                        }
                    }
                    else if (axisType.Contains("SLM"))
                    {
                        if (sysLan == 0)
                        {
                            sbReadReal.Append("ID;日期;时间;网侧频率(Hz);实际电流(A);实际功率(kW);直流母线电压(V)");
                        }
                        else
                        {
                            sbReadReal.Append("ID;Date;Time;Input Frequency(Hz);Motor Current(A);Active Power(kW);DC Link Voltage(V)");
                        }
                    }
                    else if (axisType.Contains("BLM"))
                    {
                        if (sysLan == 0)
                        {
                            sbReadReal.Append("ID;日期;时间;控制字;状态字;直流母线电压(V)");
                        }
                        else
                        {
                            sbReadReal.Append("ID;Date;Time;Control Word;Status Word;DC Link Voltage(V)");
                        }
                    }
                    else if (axisType.Contains("DCM"))
                    {
                        if (sysLan == 0)
                        {
                            sbReadReal.Append("ID;日期;时间;速度给定值(rpm);速度实际值(rpm);转矩给定值(Nm);转矩实际值(Nm);实际电流(A);实际功率(kW);进线电压(V);变频器状态");
                        }
                        else
                        {
                            sbReadReal.Append("ID;Date;Time;Speed Setpoint(rpm);Actual Speed(rpm);Torque Setpoint(Nm);Acutal Torque(Nm);Motor Current(A);Active Power(kW);Line Voltage(V);Inverter Status");
                        }                       
                    }
                    else
                    {
                        if (sysLan == 0)
                        {
                            sbReadReal.Append("ID;日期;时间;速度给定值(rpm);速度实际值(rpm);转矩给定值(Nm);转矩实际值(Nm);实际电流(A);实际功率(kW);直流母线电压(V);变频器状态");
                        }
                        else
                        {
                            sbReadReal.Append("ID;Date;Time;Speed Setpoint(rpm);Actual Speed(rpm);Torque Setpoint(Nm);Acutal Torque(Nm);Motor Current(A);Active Power(kW);DC Link Voltage(V);Inverter Status");
                        } 
                    }
                    sbReadReal.Append("\r\n");
                    // The same reversal as in readRealData1: newest-first rows are written oldest
                    // first, with no CRLF after the last line.
                    for (int i = rowNumber - 1; i >= 0; i--)
                    {
                        for (int j = 0; j < colNumber; j++)
                        {
                            sbReadReal.Append(msds.Tables[0].Rows[i][j].ToString());
                            if (j != colNumber - 1)
                            {
                                sbReadReal.Append(";");
                            }
                        }
                        if (i != 0)
                        {
                            sbReadReal.Append("\r\n");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string errMsg = e.Message;
                sbReadReal.Append(errMsg);
            }
            return sbReadReal.ToString();
        }
        /// <summary>
        /// Reads every row for one axis on the day tDay from a table without a month suffix, chosen
        /// by taskId: 10 BLM, 11 MM, 12 ALM, 13 SLM. It runs three queries on one connection,
        /// opened and closed around each: the smallest Id dated tDay, the largest Id dated tDay,
        /// then the axis rows whose Id lies in that range. The header is always Chinese.
        /// </summary>
        [HttpGet]
        public string readRealData(int taskId, string axisName, string tDay)
        {
            string readStr,recHeader1,tableName;
            switch (taskId)
            {
                case 10://BLM
                    readStr = "SELECT Id,日期,时间,控制字,状态字,直流母线电压 FROM realdata_blm";
                    recHeader1 = "ID;日期;时间;控制字;状态字;直流母线电压\r\n";
                    tableName = "realdata_blm";
                    break;
                case 11://MM
                    readStr = "SELECT Id,日期,时间,速度给定值,速度实际值,转矩给定,转矩实际值,实际电流,实际功率,直流母线电压,状态 FROM realdata";
                    recHeader1 = "ID;日期;时间;速度给定值(rpm);速度实际值(rpm);转矩给定值(Nm);转矩实际值(Nm);电流实际值（A);实际功率(kW);直流母线电压(V);变频器状态\r\n";
                    tableName = "realdata";
                    break;
                case 12://ALM
                    readStr = "SELECT Id,日期,时间,实际功率,实际电流,网侧频率,直流母线电压 FROM realdata_alm";
                    recHeader1 = "Id;日期;时间;有功功率实际值;输入电流实际值;网侧频率;直流母线电压\r\n";
                    tableName = "realdata_alm";
                    break;
                case 13://SLM
                    readStr = "SELECT Id,日期,时间,实际功率,实际电流,网侧频率,直流母线电压 FROM realdata_slm";
                    recHeader1 = "Id;日期;时间;有功功率实际值;输入电流实际值;进线电压瞬时值;直流母线电压\r\n";
                    tableName = "realdata_slm";
                    break;
                default:
                    return "no Data";
            }
            int rowNumber, colNumber;
            StringBuilder stString = new StringBuilder();
            string axis1, axis2;
            string[] axisNames;
            axisNames = axisName.Split(':');
            axis1 = axisNames[0];
            axis2 = axisNames[1];
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            // The Id bounds are taken across all devices for that date; the axis filter is applied
            // only in the third query. tDay must equal the stored 日期 text exactly to match.
            string stId = "SELECT Id FROM " + tableName + " WHERE 日期=@tDay ORDER BY Id LIMIT 1";
            try
            {
                conn.Open();
                MySqlDataAdapter fda1 = new MySqlDataAdapter(stId, conn);
                fda1.SelectCommand.Parameters.AddWithValue("@tDay", tDay);
                DataSet tds1 = new DataSet();
                fda1.Fill(tds1);
                conn.Close();
                int rowNo = tds1.Tables[0].Rows.Count;
                // No row for that date gives "no Data" and skips the other two queries.
                if (rowNo <= 0)
                {
                    stString.Append("no Data");
                }
                else
                {
                    // The first row of the ascending query holds the smallest Id for the date; the
                    // next query reads the largest with DESC.
                    int startId = Convert.ToInt32(tds1.Tables[0].Rows[0][0]);
                    string stId1 = "SELECT Id FROM " + tableName + " WHERE 日期=@tDay ORDER BY Id DESC LIMIT 1";
                    conn.Open();
                    MySqlDataAdapter fda2 = new MySqlDataAdapter(stId1, conn);
                    fda2.SelectCommand.Parameters.AddWithValue("@tDay", tDay);
                    DataSet tds2 = new DataSet();
                    fda2.Fill(tds2);
                    conn.Close();
                    int rowNo2 = tds2.Tables[0].Rows.Count;
                    int endId = Convert.ToInt32(tds2.Tables[0].Rows[0][0]);
                    // The range ends are integers read from the database and formatted into the
                    // SQL text; rows stay in ascending Id order.
                    string queryStr = String.Format("{0} WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND Id BETWEEN {1} AND {2} ORDER BY ID"
                        , readStr, startId, endId);
                    conn.Open();
                    MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                    msda.SelectCommand.CommandTimeout = 600;
                    msda.SelectCommand.Parameters.AddWithValue("@axis1", axis1);
                    msda.SelectCommand.Parameters.AddWithValue("@axis2", axis2);
                    DataSet msds = new DataSet();
                    msda.Fill(msds);
                    conn.Close();
                    // The header is written even when the axis has no rows in the range, so the
                    // response can be a header line alone.
                    stString.Append(recHeader1);
                    colNumber = msds.Tables[0].Columns.Count;
                    rowNumber = msds.Tables[0].Rows.Count;
                    for (int i = 0; i < rowNumber; i++)
                    {
                        for (int j = 0; j < colNumber; j++)
                        {
                            stString.Append(msds.Tables[0].Rows[i][j].ToString());
                            if (j != colNumber - 1)
                            {
                                stString.Append(";");
                            }
                        }
                        if (i != rowNumber - 1)
                        {
                            stString.Append("\r\n");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string errMsg = e.Message;
                // Any failure yields "noNewData!" rather than the exception text.
                stString.Append("noNewData!");
            }
            finally
            {
                conn.Close();
            }
            return stString.ToString();
        }

        /// <summary>
        /// Uses the same hourly slicing, AIDI mask and YearMonth check as readRealBigData1, but
        /// tasks 10 to 13 read fixed columns, and each header is entirely in the chosen language:
        /// Chinese for sysLan 0 and short English labels for any other value. tDay plays no part in
        /// the result.
        /// </summary>
        [HttpGet]
        public string readRealBigData(int taskId, string axisName, string YearMonth, string tDay, int openId, int endId
            , int tHour, int openHour, int endHour, int sysLan, UInt16 AIDI)
        {
            int hours = endHour - openHour + 1;
            if (hours <= 0)
            {
                return "Wrong Hour";
            }
            int lines = endId - openId;
            if (lines < 0)
            {
                return "Wrong Ids";
            }
            // Example of the rounding: an Id span of 10 over 3 hours gives 3.33, so yy becomes 4,
            // and tHour equal to openHour reads openId to openId+4.
            double xx = Convert.ToDouble(lines) / Convert.ToDouble(hours);
            int yy = Convert.ToInt32(Math.Ceiling(xx));
            int tstart = openId + yy * (tHour - openHour);
            int tend = tstart + yy;
            string tableName = "";
            string header = "";
            ArrayList selData = new ArrayList();
            StringBuilder psql = new StringBuilder();
            StringBuilder sData = new StringBuilder();
            int rowNumber, colNumber;
            string[] axisNames;
            string axis1, axis2;
            if (AIDI > 0)
            {
                // Each set bit k of AIDI adds column data(k+1) and the label from query value
                // para(k+1), in bit order; AIDI 3 gives "data1,data2".
                for(int k = 0; k < 16; k++)
                {
                    if ((AIDI & (1 << k)) > 0)
                    {
                        selData.Add(k + 1);
                    }
                }
                for (int k = 0; k < selData.Count; k++)
                {
                    sData.Append("data" + selData[k].ToString());
                    psql.Append(HttpContext.Request.Query["para" + selData[k].ToString()]);
                    if (k != selData.Count - 1)
                    {
                        sData.Append(',');
                        psql.Append(';');
                    }
                }
            }
            else
            {
                // Task 21 needs at least one selected column, so an empty mask returns "no Data"
                // at once.
                if (taskId == 21)
                {
                    return "no Data";
                }
            }
            switch (taskId)
            {
                case 10:
                    // tableName holds the whole SELECT for the suffixed table; the WHERE clause
                    // with the Id slice is appended after the suffix check.
                    tableName = "SELECT Id,日期,时间,控制字,状态字,直流母线电压 FROM realdata_blm" + YearMonth;
                     if (sysLan == 0)
                    {
                        header = "ID;日期;时间;控制字;状态字;直流母线电压(V)\r\n";
                    }
                    else
                    {
                        header = "ID;Date;Time;STW;ZSW;Vdc(V)\r\n";
                    }
                    break;
                case 11:
                    tableName = "SELECT Id,日期,时间,速度给定值,速度实际值,转矩给定,转矩实际值,实际电流,实际功率,直流母线电压,状态 FROM realdata" + YearMonth;
                    if (sysLan == 0)
                    {
                        header = "ID;日期;时间;速度给定值(rpm);速度实际值(rpm);转矩给定值(Nm);转矩实际值(Nm);电流实际值(A);实际功率(kW);直流母线电压(V);变频器状态\r\n";
                    }
                    else
                    {
                        header = "ID;Date;Time;Setpoint(rpm);Speed(rpm);Torque*(Nm);Torque(Nm);I(A);P(kW);Vdc(V);Status\r\n";
                    }
                    break;
                case 12:
                    tableName = "SELECT Id,日期,时间,实际功率,实际电流,网侧频率,直流母线电压 FROM realdata_alm" + YearMonth;
                    if (sysLan == 0)
                    {
                        header = "Id;日期;时间;有功功率实际值(kW);输入电流实际值(A);网侧频率(Hz);直流母线电压(V)\r\n";
                    }
                    else
                    {
                        header = "Id;Date;Time;P(kW);I_grid(A);f_grid(Hz);Vdc(V)\r\n";
                    }
                    break;
                case 13:
                    tableName = "SELECT Id,日期,时间,实际功率,实际电流,网侧频率,直流母线电压 FROM realdata_slm" + YearMonth;
                    if (sysLan == 0)
                    {
                        header = "Id;日期;时间;有功功率实际值(kW);输入电流实际值(A);网侧频率(Hz);直流母线电压(V)\r\n";
                    }
                    else
                    {
                        header = "Id;Date;Time;P(kW);I_grid(A);f_grid(Hz);Vdc(V)\r\n";
                    }
                    break;
                case 21:
                    // The userdefined header uses the para labels gathered from the mask, in the
                    // same order as the data columns in sData.
                    tableName = String.Format("SELECT Id,日期,时间,{0} FROM userdefined", sData) + YearMonth;
                    if (sysLan == 0)
                    {
                        header = String.Format("Id;日期;时间;{0}\r\n",psql);
                    }
                    else
                    {
                        header = String.Format("Id;Date;Time;{0}\r\n", psql);
                    }
                    break;
                default:
                    return "no Data";
            }
            // The suffix check runs after the switch, so an unknown taskId returns "no Data"
            // before YearMonth is looked at.
            if (!isSafeTableSuffix(YearMonth))
            {
                return "no Data";
            }
            StringBuilder stString = new StringBuilder();
            axisNames = axisName.Split(':');
            axis1 = axisNames[0];
            axis2 = axisNames[1];
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            string queryStr = String.Format("{0} WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND Id BETWEEN {1} AND {2} ORDER BY ID"
                , tableName, tstart, tend);
            try
            {
                conn.Open();
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                msda.SelectCommand.CommandTimeout = 600;
                msda.SelectCommand.Parameters.AddWithValue("@axis1", axis1);
                msda.SelectCommand.Parameters.AddWithValue("@axis2", axis2);
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                colNumber = msds.Tables[0].Columns.Count;
                rowNumber = msds.Tables[0].Rows.Count;
                // An empty slice returns "no Data" without the header; otherwise the header
                // precedes the rows.
                if (rowNumber == 0)
                {
                    stString.Append("no Data");
                }
                else
                {
                    stString.Append(header);
                    for (int i = 0; i < rowNumber; i++)
                    {
                        for (int j = 0; j < colNumber; j++)
                        {
                            stString.Append(msds.Tables[0].Rows[i][j].ToString());
                            if (j != colNumber - 1)
                            {
                                stString.Append(";");
                            }
                        }
                        if (i != rowNumber - 1)
                        {
                            stString.Append("\r\n");
                        }
                    }
                }

            }
            catch (Exception e)
            {
                string errMsg = e.Message;
                stString.Append(errMsg);
            }
            finally
            {
                conn.Close();
            }
            return stString.ToString();
        }

        /// <summary>
        /// Returns trace rows for one axis between openId and endId inclusive, at most 100000 of
        /// them, from the monthly infeed fault table (taskId 14) or inverter fault table (15).
        /// Columns come from SELECT *, so the fixed header fields must follow the table's column
        /// order: Id, device, inverter, date, time and eight signals. tDay plays no part in the
        /// result.
        /// </summary>
        [HttpGet]
        public string readTraceData(int taskId,string axisName,string YearMonth,string tDay,int openId,int endId,int sysLan)
        {
            string tableName,header;
            switch (taskId)
            {
                case 14:
                    tableName = "SELECT * FROM infeedfaultrecord" + YearMonth;
                    if (sysLan == 0)
                    {
                        header = "Id;设备名称;变频器名称;日期;时间;进线频率r66;实际功率r82;实际无功电流r76;直流母线电压r70;实际电流r68;输入电压r72;U1_U2电压r3661;U2_U3电压r3662\r\n";
                    }
                    else
                    {
                        header = "Id;Device Name;Inverter Name;Date;Time;fgrid_r66;P_r82;Ireact_r76;Vdc_r70;I_r68;Ugrid_r72;Uuv_r3661;Uvw_r3662\r\n";
                    }
                    break;
                case 15:
                    tableName = "SELECT * FROM inverterfaultrecord" + YearMonth;
                    if (sysLan == 0)
                    {
                        header = "Id;设备名称;变频器名称;日期;时间;速度给定r62;速度实际值r63;直流母线电压r70;转矩给定r79;实际电流r68;当前故障r2131;励磁电流给定r75;转矩电流给定r77\r\n";
                    }
                    else
                    {
                        header = "Id;Device Name;Inverter Name;Date;Time;Setpoing_r62;Speed_r63;Vdc_r70;Torque*_r79;I_r68;Fault_r2131;Id_r75;Iq_r77\r\n";
                    }
                    break;
                default:
                    return "no Data";
            }
            if (!isSafeTableSuffix(YearMonth))
            {
                return "no Data";
            }
            StringBuilder stString = new StringBuilder();
            string axis1, axis2;
            string[] axisNames;
            axisNames = axisName.Split(':');
            axis1 = axisNames[0];
            axis2 = axisNames[1];
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            // openId and endId are used as given, with no ordering check; when endId is below
            // openId, BETWEEN matches nothing and "no Data" comes back.
            string queryStr = String.Format("{0} WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND Id BETWEEN {1} AND {2} ORDER BY ID LIMIT 100000"
                , tableName, openId, endId);
            try
            {
                conn.Open();
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                msda.SelectCommand.Parameters.AddWithValue("@axis1", axis1);
                msda.SelectCommand.Parameters.AddWithValue("@axis2", axis2);
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                int colNumber = msds.Tables[0].Columns.Count;
                int rowNumber = msds.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    stString.Append("no Data");
                }
                else
                {
                    // The header ends with CRLF; data lines follow in ascending Id order.
                    stString.Append(header);
                    for (int i = 0; i < rowNumber; i++)
                    {
                        for (int j = 0; j < colNumber; j++)
                        {
                            stString.Append(msds.Tables[0].Rows[i][j].ToString());
                            if (j != colNumber - 1)
                            {
                                stString.Append(";");
                            }
                        }
                        if (i != rowNumber - 1)
                        {
                            stString.Append("\r\n");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string errMsg = e.Message;
                stString.Append(errMsg);
            }
            return stString.ToString();
        }

        /// <summary>
        /// Summarises faults for one axis over a period. From the newest 1000 matching faultrecord
        /// rows it counts each fault code in data1, sums its data7 values, and returns up to ten
        /// lines "count;sum;code", most frequent first. The period comes from tYear, tMonth and
        /// tWeek, as the filter branches below describe.
        /// </summary>
        [HttpGet]
        public string readFaultAllData(string axisName,string tYear,string tMonth,string tWeek)
        {
            string ax0 = axisName;
            string yr = tYear;
            string mt = tMonth;
            string wk = tWeek;
            StringBuilder sbrsread = new StringBuilder();//用于读出数据的字符串
            string queryStr = "";
            string readStr = "SELECT data1, data7 FROM faultrecord ";
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            List<MySqlParameter> sqlParams = new List<MySqlParameter>();
            string[] axisName0 = ax0.Split(':');
            string axisName1 = axisName0[0];
            string axisName2 = axisName0[1];
            sqlParams.Add(new MySqlParameter("@axis1", axisName1));
            sqlParams.Add(new MySqlParameter("@axis2", axisName2));
            // Filter choice: tYear "0" is rejected; tMonth and tWeek both "0" filter by year; a
            // month with tWeek "0" filters by year and month; month and week both set filter by
            // week days; a week without a month falls through to the final "Wrong filter".
            if (yr == "0")
            {//不选年月周
                return "Wrong filter";
            }
            else if (mt == "0" && wk == "0")
            {//年筛选
                // tYear holds one or more years joined by '^', each bound as @yr0, @yr1 and so on,
                // and compared with the first four characters of 日期. Example: "Y1^Y2" gives IN
                // (@yr0,@yr1).
                string[] yrs = yr.Split('^');
                StringBuilder yrstr = new StringBuilder();
                yrstr.Append("(");
                for(int i = 0; i < yrs.Length; i++)
                {
                    yrstr.Append("@yr" + i);
                    sqlParams.Add(new MySqlParameter("@yr" + i, yrs[i]));
                    if (i != yrs.Length - 1)
                    {
                        yrstr.Append(",");
                    }
                }
                yrstr.Append(")");
                queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,4) IN " + yrstr.ToString() + " ORDER BY ID DESC LIMIT 1000";
            }
            else if (mt != "0" && wk == "0")//年月筛选
            {
                string[] yrs = yr.Split('^');
                string[] mns = mt.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                // Every year is paired with every month, so tYear "Y1^Y2" and tMonth "M1^M2" give
                // four parameters, @ym0_0 to @ym1_1, holding "Y1/M1" and so on. Each is compared
                // with the first seven characters of 日期, which a four-digit year, slash and
                // two-digit month fill exactly.
                for(int i = 0; i < yrs.Length; i++)
                {
                    for(int j = 0; j < mns.Length; j++)
                    {
                        ymsstr.Append("@ym" + i + "_" + j);
                        sqlParams.Add(new MySqlParameter("@ym" + i + "_" + j, yrs[i] + "/" + mns[j]));
                        // A comma follows every pair except the last one, the pair of last year
                        // and last month.
                        if(i != yrs.Length - 1 || j != mns.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,7) IN " + ymsstr.ToString() + " ORDER BY ID DESC LIMIT 1000";
            }
            else if(mt != "0" && wk != "0")//年月周筛选
            {
                // tWeek lists week start dates as year/month/day joined by '^', and each expands
                // to seven consecutive days. The days use literal '/' separators, so the text does
                // not depend on the culture's date separator, and they are quoted into the IN list
                // because they are built from parsed integers. Parsing runs before the try block,
                // so a malformed or impossible date throws out of the action. tMonth only has to
                // differ from "0" here; its value is not read.
                string[] wks = wk.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                for (int i = 0; i < wks.Length; i++)
                {
                    string[] wksps = wks[i].Split('/');
                    int year = int.Parse(wksps[0]);
                    int month = int.Parse(wksps[1]);
                    int day = int.Parse(wksps[2]);
                    DateTime dt = new DateTime(year, month, day);
                    for (int j = 0; j < 7; j++)
                    {
                        ymsstr.Append("'");
                        ymsstr.Append(dt.AddDays(j).ToString("yyyy'/'MM'/'dd"));
                        ymsstr.Append("'");
                        // The comma is left out only after the seventh day of the last week.
                        if(j != 6 || i != wks.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND 日期 IN " + ymsstr.ToString() + " ORDER BY ID DESC LIMIT 1000";
            }
            else
            {
                return "Wrong filter";
            }
            try
            {
                conn.Open();
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                msda.SelectCommand.Parameters.AddRange(sqlParams.ToArray());
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                int colNumber = msds.Tables[0].Columns.Count;
                int rowNumber = msds.Tables[0].Rows.Count;
                // An empty result returns "no Data" directly; the connection was already closed
                // after Fill.
                if (rowNumber == 0)
                {
                    return "no Data";
                }
                else
                {
                    // Column 0 is data1, the fault code, taken as text.
                    string[] ids = new string[rowNumber];
                    for(int i = 0; i < rowNumber; i++)
                    {
                        ids[i] = msds.Tables[0].Rows[i][0].ToString();
                    }
                    // The codes are ordered by how often they occur, ties newest first, so the ten
                    // codes kept are the ten most frequent among the last 1000 fault rows.
                    string[] ids2 = ids.GroupBy(s => s).OrderByDescending(g => g.Count()).Select(g => g.Key).ToArray();
                    // At most ten codes are reported, and there is at least one because rowNumber
                    // is positive.
                    int length = ids2.Length > 10 ? 10 : ids2.Length;
                    string[,] sts = new string[length,3];
                    for(int i = 0; i < length; i++)
                    {
                        int times = 0;
                        double timeSum = 0;
                        // Each kept code rescans all rows to count its occurrences and add up
                        // their data7 values. Example: code F seen three times with data7 1.25, 2
                        // and 0.5 gives the line "3;3.75;F".
                        for(int j = 0; j < rowNumber; j++)
                        {
                            if (msds.Tables[0].Rows[j][0].ToString() == ids2[i])
                            {
                                times++;
                                // data7 is parsed with the current culture; an empty or
                                // non-numeric value throws into the catch, which returns the
                                // message.
                                double tt = double.Parse(msds.Tables[0].Rows[j][1].ToString());
                                timeSum += tt;
                            }
                        }
                        sts[i, 0] = times.ToString();
                        sts[i, 1] = Math.Round(timeSum, 2).ToString();
                        sts[i, 2] = ids2[i];
                    }
                    for (int i = 0; i < length; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            sbrsread.Append(sts[i, j]);
                            if (j != 2)
                            {
                                sbrsread.Append(";");
                            }
                            else
                            {
                                sbrsread.Append("\r\n");
                            }
                        }
                    }
                    // Removes the CRLF after the last line; at least one line was written, so the
                    // two trailing characters are always present.
                    sbrsread.Remove(sbrsread.Length - 2, 2);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string errMsg = e.Message;
                sbrsread.Append(errMsg);
            }
            return sbrsread.ToString();
        }
        /// <summary>
        /// Builds a date-by-fault-code table of summed data7 values for one axis over the same
        /// filters as readFaultAllData, without the 1000-row cap and in ascending Id order. The
        /// output is a header "timeStmp;" followed by each distinct code, then one line per
        /// distinct date with a value for each code, 0 where the code did not occur that day.
        /// </summary>
        [HttpGet]
        public string readFaultByDay(string axisName,string tYear, string tMonth, string tWeek)
        {
            string ax0 = axisName;
            string yr = tYear;
            string mt = tMonth;
            string wk = tWeek;
            StringBuilder sbrsread = new StringBuilder();//用于读出数据的字符串
            string queryStr = "";
            string readStr = "SELECT 日期, data1, data7 FROM faultrecord ";
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            List<MySqlParameter> sqlParams = new List<MySqlParameter>();
            string[] axisName0 = ax0.Split(':');
            string axisName1 = axisName0[0];
            string axisName2 = axisName0[1];
            sqlParams.Add(new MySqlParameter("@axis1", axisName1));
            sqlParams.Add(new MySqlParameter("@axis2", axisName2));
            if (yr == "0")
            {//不选年月周
                return "Wrong filter";
            }
            else if (mt == "0" && wk == "0")
            {//年筛选
                string[] yrs = yr.Split('^');
                StringBuilder yrstr = new StringBuilder();
                yrstr.Append("(");
                for (int i = 0; i < yrs.Length; i++)
                {
                    yrstr.Append("@yr" + i);
                    sqlParams.Add(new MySqlParameter("@yr" + i, yrs[i]));
                    if (i != yrs.Length - 1)
                    {
                        yrstr.Append(",");
                    }
                }
                yrstr.Append(")");
                // Ascending Id order here decides the order in which dates and codes first appear,
                // and so the row and column order of the output.
                queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,4) IN " + yrstr.ToString() + " ORDER BY ID";
            }
            else if (mt != "0" && wk == "0")//年月筛选
            {
                string[] yrs = yr.Split('^');
                string[] mns = mt.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                for (int i = 0; i < yrs.Length; i++)
                {
                    for (int j = 0; j < mns.Length; j++)
                    {
                        ymsstr.Append("@ym" + i + "_" + j);
                        sqlParams.Add(new MySqlParameter("@ym" + i + "_" + j, yrs[i] + "/" + mns[j]));
                        if (i != yrs.Length - 1 || j != mns.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,7) IN " + ymsstr.ToString() + " ORDER BY ID";
            }
            else if (mt != "0" && wk != "0")//年月周筛选
            {
                string[] wks = wk.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                for (int i = 0; i < wks.Length; i++)
                {
                    string[] wksps = wks[i].Split('/');
                    int year = int.Parse(wksps[0]);
                    int month = int.Parse(wksps[1]);
                    int day = int.Parse(wksps[2]);
                    DateTime dt = new DateTime(year, month, day);
                    for (int j = 0; j < 7; j++)
                    {
                        ymsstr.Append("'");
                        ymsstr.Append(dt.AddDays(j).ToString("yyyy'/'MM'/'dd"));
                        ymsstr.Append("'");
                        if (j != 6 || i != wks.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND 日期 IN " + ymsstr.ToString() + " ORDER BY ID";
            }
            else
            {
                return "Wrong filter";
            }
            try
            {
                conn.Open();
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                msda.SelectCommand.Parameters.AddRange(sqlParams.ToArray());
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                int colNumber = msds.Tables[0].Columns.Count;
                int rowNumber = msds.Tables[0].Rows.Count;
                if (rowNumber == 0)
                {
                    return "no Data";
                }
                else
                {
                    string[] faultCodes = new string[rowNumber];
                    string[] dates = new string[rowNumber];
                    for (int i = 0; i < rowNumber; i++)
                    {
                        string aa = msds.Tables[0].Rows[i][0].ToString();
                        dates[i] = aa;
                        faultCodes[i] = msds.Tables[0].Rows[i][1].ToString();
                    }
                    // Distinct keeps first-appearance order, so codes and dates are listed in the
                    // order they first occur by ascending Id.
                    string[] faultCodes2 = faultCodes.Distinct().ToArray();
                    string[] dates2 = dates.Distinct().ToArray();
                    int xLength = faultCodes2.Length;
                    int yLength = dates2.Length;
                    // The matrix has one row per distinct date and one column per distinct code.
                    double[,] sts = new double[yLength, xLength];
                    for(int i = 0; i < yLength; i++)
                    {
                        for (int j = 0; j < xLength; j++)
                        {
                            sts[i, j] = 0.0;
                        }
                    }
                    // Each date rescans all rows, finds the code's column with Array.IndexOf and
                    // adds data7 to that cell; the code is always found because faultCodes2 was
                    // built from the same rows. Example: rows (d1,F1,1.5), (d1,F2,2) and
                    // (d2,F1,0.5) give the lines "d1;1.5;2" and "d2;0.5;0".
                    for(int i = 0; i < yLength; i++)
                    {
                        string fvv = "";
                        double tt;
                        int index;
                        for(int j = 0; j < rowNumber; j++)
                        {
                            string bb = msds.Tables[0].Rows[j][0].ToString();
                            if (bb == dates2[i])
                            {
                                fvv = msds.Tables[0].Rows[j][1].ToString();
                                index = Array.IndexOf(faultCodes2, fvv);
                                tt = double.Parse(msds.Tables[0].Rows[j][2].ToString());
                                sts[i, index] += tt;
                            }
                        }
                    }
                    sbrsread.Append("timeStmp;");
                    for(int i = 0; i < xLength; i++)
                    {
                        sbrsread.Append(faultCodes2[i]);
                        if (i < xLength - 1)
                        {
                            sbrsread.Append(";");
                        }
                        else
                        {
                            sbrsread.Append("\r\n");
                        }
                    }
                    for (int i = 0; i < yLength; i++)
                    {
                        sbrsread.Append(dates2[i]).Append(";");
                        for (int j = 0; j < xLength; j++)
                        {
                            // Sums are rounded to two decimals and written with the current
                            // culture's number format.
                            sbrsread.Append(Math.Round(sts[i, j], 2).ToString());
                            if (j < xLength - 1)
                            {
                                sbrsread.Append(";");
                            }
                            else
                            {
                                sbrsread.Append("\r\n");
                            }
                        }
                    }
                    // Drops the final CRLF; at least one date line was written, so it is present.
                    sbrsread.Remove(sbrsread.Length - 2, 2);
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string errMsg = e.Message;
                // Any failure here returns "no Data", and the exception text is discarded.
                sbrsread.Append("no Data");
            }
            return sbrsread.ToString();
        }

        /// <summary>
        /// Returns every faultrecord row for one axis in the filtered period, newest first, as a
        /// JSON array of objects. The eleven selected columns are renamed by position to the
        /// English keys in colNames, and every value is sent as a string.
        /// </summary>
        [HttpGet]
        public string readFaultTable(string axisName, string tYear, string tMonth, string tWeek)
        {
            string ax0 = axisName;
            string yr = tYear;
            string mt = tMonth;
            string wk = tWeek;
            StringBuilder sbrsread = new StringBuilder();//用于读出数据的字符串
            string queryStr = "";
            string readStr = "SELECT Id,设备名称,变频器名称,机械类型,日期,时间,data1,data2,data3,data4,data7 FROM faultrecord ";
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            List<MySqlParameter> sqlParams = new List<MySqlParameter>();
            string[] axisName0 = ax0.Split(':');
            string axisName1 = axisName0[0];
            string axisName2 = axisName0[1];
            sqlParams.Add(new MySqlParameter("@axis1", axisName1));
            sqlParams.Add(new MySqlParameter("@axis2", axisName2));
            if (yr == "0")
            {//不选年月周
                return "Wrong filter";
            }
            else if (mt == "0" && wk == "0")
            {//年筛选
                string[] yrs = yr.Split('^');
                StringBuilder yrstr = new StringBuilder();
                yrstr.Append("(");
                for (int i = 0; i < yrs.Length; i++)
                {
                    yrstr.Append("@yr" + i);
                    sqlParams.Add(new MySqlParameter("@yr" + i, yrs[i]));
                    if (i != yrs.Length - 1)
                    {
                        yrstr.Append(",");
                    }
                }
                yrstr.Append(")");
                queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,4) IN " + yrstr.ToString() + " ORDER BY ID DESC";
            }
            else if (mt != "0" && wk == "0")//年月筛选
            {
                string[] yrs = yr.Split('^');
                string[] mns = mt.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                for (int i = 0; i < yrs.Length; i++)
                {
                    for (int j = 0; j < mns.Length; j++)
                    {
                        ymsstr.Append("@ym" + i + "_" + j);
                        sqlParams.Add(new MySqlParameter("@ym" + i + "_" + j, yrs[i] + "/" + mns[j]));
                        if (i != yrs.Length - 1 || j != mns.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,7) IN " + ymsstr.ToString() + " ORDER BY ID DESC";
            }
            else if (mt != "0" && wk != "0")//年月周筛选
            {
                string[] wks = wk.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                for (int i = 0; i < wks.Length; i++)
                {
                    string[] wksps = wks[i].Split('/');
                    int year = int.Parse(wksps[0]);
                    int month = int.Parse(wksps[1]);
                    int day = int.Parse(wksps[2]);
                    DateTime dt = new DateTime(year, month, day);
                    for (int j = 0; j < 7; j++)
                    {
                        ymsstr.Append("'");
                        ymsstr.Append(dt.AddDays(j).ToString("yyyy'/'MM'/'dd"));
                        ymsstr.Append("'");
                        if (j != 6 || i != wks.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND 日期 IN " + ymsstr.ToString() + " ORDER BY ID DESC";
            }
            else
            {
                return "Wrong filter";
            }
            try
            {
                conn.Open();
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                msda.SelectCommand.Parameters.AddRange(sqlParams.ToArray());
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                // colNames must list as many names as the SELECT in readStr, in the same order; a
                // longer column list would index past its end, and a different order would put
                // values under the wrong keys.
                string[] colNames = new string[] {
                    "Id","DeviceName","AxisName","MachineType","FaultDate","FaultTime","FaultCode","FaultValue",
                "FaultUpTime","FaultDownTime","FaultDuration"};
                ArrayList mylist = new ArrayList();
                int colNumber = msds.Tables[0].Columns.Count;
                int rowNumber = msds.Tables[0].Rows.Count;
                // An empty result returns the text "no Data" rather than an empty JSON array, so
                // callers must check for it before parsing.
                if (rowNumber <= 0)
                {
                    sbrsread.Append("no Data");
                }
                else
                {
                    for (int i = 0; i < rowNumber; i++)
                    {
                        Dictionary<string, object> obj = new Dictionary<string, object>();//创建字典对象
                        for (int j = 0; j < colNumber; j++)
                        {
                            // Values are stored as strings, so numbers and dates reach the client
                            // as text in the server's culture format.
                            obj.Add(colNames[j], msds.Tables[0].Rows[i][j].ToString());
                        }
                        mylist.Add(obj);
                    }
                    sbrsread.Append(Newtonsoft.Json.JsonConvert.SerializeObject(mylist));//返回数据
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string errMsg = e.Message;
                sbrsread.Append(errMsg);
            }
            return sbrsread.ToString();
        }

        [HttpGet]
        public string searchFaultRecords(string axisName, string tYear, string tMonth, string tWeek, string fCode)
        {
            string ax0 = axisName;
            string yr = tYear;
            string mt = tMonth;
            string wk = tWeek;
            string fc = fCode;
            StringBuilder sbrsread = new StringBuilder();//用于读出数据的字符串
            string queryStr = "";
            string readStr = "SELECT Id,设备名称,变频器名称,机械类型,日期,时间,data1,data2,data3,data4,data7 FROM faultrecord ";
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            List<MySqlParameter> sqlParams = new List<MySqlParameter>();
            string[] axisName0 = ax0.Split(':');
            string axisName1 = axisName0[0];
            string axisName2 = axisName0[1];
            sqlParams.Add(new MySqlParameter("@axis1", axisName1));
            sqlParams.Add(new MySqlParameter("@axis2", axisName2));
            String addWhere = null;
            StringBuilder faultCondition = new StringBuilder();
            string[] fcodes;
            // Split on a string without ':' already returns that string alone, so both branches
            // give the same array for a single code; an empty fCode becomes one empty-string
            // parameter.
            if (fc.Contains(":"))
            {
                fcodes = fc.Split(':');
            }
            else
            {
                fcodes = new string[] { fc };
            }
            // Only the first entry is tested, so "All:X" also turns the code filter off.
            if (fcodes.Length == 0 || fcodes[0] == "All")
            {
                addWhere = "All";
            }
            if (addWhere != "All")
            {
                // The @fc parameters are added only when the filter is on, matching the query
                // forms that contain the data1 IN list.
                faultCondition.Append("(");
                for (int i = 0; i < fcodes.Length; i++)
                {
                    faultCondition.Append("@fc" + i);
                    sqlParams.Add(new MySqlParameter("@fc" + i, fcodes[i]));
                    if (i != fcodes.Length - 1)
                    {
                        faultCondition.Append(",");
                    }
                }
                faultCondition.Append(")");
            }
            if (yr == "0")
            {//不选年月周
                return "Wrong filter";
            }
            else if (mt == "0" && wk == "0")
            {//年筛选
                string[] yrs = yr.Split('^');
                StringBuilder yrstr = new StringBuilder();
                yrstr.Append("(");
                for (int i = 0; i < yrs.Length; i++)
                {
                    yrstr.Append("@yr" + i);
                    sqlParams.Add(new MySqlParameter("@yr" + i, yrs[i]));
                    if (i != yrs.Length - 1)
                    {
                        yrstr.Append(",");
                    }
                }
                yrstr.Append(")");
                // Each period branch has two query forms, with or without the data1 IN list,
                // chosen by addWhere.
                if (addWhere == "All")
                {
                    queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,4) IN " + yrstr.ToString() + " ORDER BY ID DESC";
                }
                else
                {
                    queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND data1 IN " + faultCondition.ToString() + " AND SUBSTR(日期,1,4) IN " + yrstr.ToString() + " ORDER BY ID DESC";
                }
            }
            else if (mt != "0" && wk == "0")//年月筛选
            {
                string[] yrs = yr.Split('^');
                string[] mns = mt.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                for (int i = 0; i < yrs.Length; i++)
                {
                    for (int j = 0; j < mns.Length; j++)
                    {
                        ymsstr.Append("@ym" + i + "_" + j);
                        sqlParams.Add(new MySqlParameter("@ym" + i + "_" + j, yrs[i] + "/" + mns[j]));
                        if (i != yrs.Length - 1 || j != mns.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                if (addWhere == "All")
                {
                    queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,7) IN " + ymsstr.ToString() + " ORDER BY ID DESC";
                }
                else
                {
                    queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND data1 IN " + faultCondition.ToString() + " AND SUBSTR(日期,1,7) IN " + ymsstr.ToString() + " ORDER BY ID DESC";
                }
            }
            else if (mt != "0" && wk != "0")//年月周筛选
            {
                string[] wks = wk.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                for (int i = 0; i < wks.Length; i++)
                {
                    string[] wksps = wks[i].Split('/');
                    int year = int.Parse(wksps[0]);
                    int month = int.Parse(wksps[1]);
                    int day = int.Parse(wksps[2]);
                    DateTime dt = new DateTime(year, month, day);
                    for (int j = 0; j < 7; j++)
                    {
                        ymsstr.Append("'");
                        ymsstr.Append(dt.AddDays(j).ToString("yyyy'/'MM'/'dd"));
                        ymsstr.Append("'");
                        if (j != 6 || i != wks.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                if (addWhere == "All")
                {
                    queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND 日期 IN " + ymsstr.ToString() + " ORDER BY ID DESC";
                }
                else
                {
                    queryStr = readStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND data1 IN " + faultCondition.ToString() + " AND 日期 IN " + ymsstr.ToString() + " ORDER BY ID DESC";
                }
            }
            else
            {
                return "Wrong filter";
            }
            try
            {
                conn.Open();
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                msda.SelectCommand.Parameters.AddRange(sqlParams.ToArray());
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                string[] colNames = new string[] {
                    "Id","DeviceName","AxisName","MachineType","FaultDate","FaultTime","FaultCode","FaultValue",
                "FaultUpTime","FaultDownTime","FaultDuration"};
                ArrayList mylist = new ArrayList();
                int colNumber = msds.Tables[0].Columns.Count;
                int rowNumber = msds.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sbrsread.Append("no Data");
                }
                else
                {
                    for (int i = 0; i < rowNumber; i++)
                    {
                        Dictionary<string, object> obj = new Dictionary<string, object>();//创建字典对象
                        for (int j = 0; j < colNumber; j++)
                        {
                            obj.Add(colNames[j], msds.Tables[0].Rows[i][j].ToString());
                        }
                        mylist.Add(obj);
                    }
                    // The list of dictionaries is serialised by Newtonsoft.Json as an array of
                    // objects keyed by colNames.
                    sbrsread.Append(Newtonsoft.Json.JsonConvert.SerializeObject(mylist));//返回数据
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string errMsg = e.Message;
                sbrsread.Append(errMsg);
            }
            return sbrsread.ToString();
        }

        /// <summary>
        /// Returns daily figures for one axis from datarecord over the filtered period, in
        /// ascending Id order. taskId picks a column group and its header: 21 health, utilisation,
        /// quality and performance scores; 22 DC link voltage; 23 inverter temperature; 24 motor
        /// temperature; 25 inverter load; 26 motor load. hasDouble marks the groups whose values
        /// are rounded to two decimals.
        /// </summary>
        [HttpGet]
        public string readTrend(int taskId, string axisName, string tYear, string tMonth, string tWeek, int sysLan)
        {
            string ax0 = axisName;
            string yr = tYear;
            string mt = tMonth;
            string wk = tWeek;
            string titles = "";
            bool hasDouble = false;
            string queryStr = "";
            switch (taskId)
            {
                case 21:
                    queryStr = "SELECT 日期,data54,data55,data56,data57 FROM datarecord ";
                    if (sysLan == 0)
                    {
                        titles = "日期;综合健康度;利用率;运行质量;运行性能\r\n";
                    }
                    else
                    {
                        titles = "Date;Health Level;Utilization;Operation Quality;Operation Performance\r\n";
                    }
                    // Groups 21, 25 and 26 are rounded on output; 22, 23 and 24 are written as
                    // stored.
                    hasDouble = true;
                    break;
                case 22:
                    queryStr = "SELECT 日期,data29,data30,data31,data33,data32 FROM datarecord ";
                    if (sysLan == 0)
                    {
                        titles = "日期;直流母线电压最大值;最小值;平均值;上限;下限\r\n";
                    }
                    else
                    {
                        titles = "Date;Vdc Max;Vdc Min;Vdc Average;Upper Limit;Lower Limit\r\n";
                    }
                    hasDouble = false;
                    break;
                case 23:
                    queryStr = "SELECT 日期,data39,data40,data41,data42,data43 FROM datarecord ";
                    if (sysLan == 0)
                    {
                        titles = "日期;变频器温度最大值;最小值;平均值;报警值;故障值\r\n";
                    }
                    else
                    {
                        titles = "Date;Inverter Temperature Max;Min;Average;Alarm Value;Fault Value\r\n";
                    }
                    hasDouble = false;
                    break;
                case 24:
                    queryStr = "SELECT 日期,data34,data35,data36,data37,data38 FROM datarecord ";
                    if (sysLan == 0)
                    {
                        titles = "日期;电机温度最大值;最小值;平均值;报警值;故障值\r\n";
                    }
                    else
                    {
                        titles = "Date;Motor Temperature Max;Min;Average;Alarm Value;Fault Value\r\n";
                    }
                    hasDouble = false;
                    break;
                case 25:
                    queryStr = "SELECT 日期,data44,data45,data46,data47,data48 FROM datarecord ";
                    if (sysLan == 0)
                    {
                        titles = "日期;变频器负荷率最大值;最小值;平均值;上限;下限\r\n";
                    }
                    else
                    {
                        titles = "Date;Inverter Load Rate Max;Min;Average;Upper Limit;Lower Limit\r\n";
                    }
                    hasDouble = true;
                    break;
                case 26:
                    queryStr = "SELECT 日期,data49,data50,data51,data52,data53 FROM datarecord ";
                    if (sysLan == 0)
                    {
                        titles = "日期;电机负荷率最大值;最小值;平均值;上限;下限\r\n";
                    }
                    else
                    {
                        titles = "Date;Motor Load Rate Max;Min;Average;Upper Limit;Lower Limit\r\n";
                    }
                    hasDouble = true;
                    break;
                default:
                    return "no Data";
            }
            // The SELECT chosen by taskId is extended below with the WHERE clause for the period,
            // using the same year, month and week rules as the fault actions.
            StringBuilder sbrsread = new StringBuilder();//用于读出数据的字符串
            string connectStr = WebConStr.GetConnStr();
            MySqlConnection conn = new MySqlConnection(connectStr);
            List<MySqlParameter> sqlParams = new List<MySqlParameter>();
            string[] axisName0 = ax0.Split(':');
            string axisName1 = axisName0[0];
            string axisName2 = axisName0[1];
            sqlParams.Add(new MySqlParameter("@axis1", axisName1));
            sqlParams.Add(new MySqlParameter("@axis2", axisName2));
            if (yr == "0")
            {//不选年月周
                return "Wrong filter";
            }
            else if (mt == "0" && wk == "0")
            {//年筛选
                string[] yrs = yr.Split('^');
                StringBuilder yrstr = new StringBuilder();
                yrstr.Append("(");
                for(int i = 0; i < yrs.Length; i++)
                {
                    yrstr.Append("@yr" + i);
                    sqlParams.Add(new MySqlParameter("@yr" + i, yrs[i]));
                    if (i != yrs.Length - 1)
                    {
                        yrstr.Append(",");
                    }
                }
                yrstr.Append(")");
                // queryStr already holds the SELECT chosen by taskId, so the WHERE clause is
                // appended to it.
                queryStr = queryStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,4) IN " + yrstr.ToString() + " ORDER BY ID";
            }
            else if (mt != "0" && wk == "0")//年月筛选
            {
                string[] yrs = yr.Split('^');
                string[] mns = mt.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                for(int i = 0; i < yrs.Length; i++)
                {
                    for (int j = 0; j < mns.Length; j++)
                    {
                        ymsstr.Append("@ym" + i + "_" + j);
                        sqlParams.Add(new MySqlParameter("@ym" + i + "_" + j, yrs[i] + "/" + mns[j]));
                        if (i != yrs.Length - 1 || j != mns.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                queryStr = queryStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND SUBSTR(日期,1,7) IN " + ymsstr.ToString() + " ORDER BY ID";
            }
            else if (mt != "0" && wk != "0")//年月周筛选
            {
                string[] wks = wk.Split('^');
                StringBuilder ymsstr = new StringBuilder();
                ymsstr.Append("(");
                for (int i = 0; i < wks.Length; i++)
                {
                    string[] wksps = wks[i].Split('/');
                    int year = int.Parse(wksps[0]);
                    int month = int.Parse(wksps[1]);
                    int day = int.Parse(wksps[2]);
                    DateTime dt = new DateTime(year, month, day);
                    for (int j = 0; j < 7; j++)
                    {
                        ymsstr.Append("'");
                        ymsstr.Append(dt.AddDays(j).ToString("yyyy'/'MM'/'dd"));
                        ymsstr.Append("'");
                        if (j != 6 || i != wks.Length - 1)
                        {
                            ymsstr.Append(",");
                        }
                    }
                }
                ymsstr.Append(")");
                queryStr = queryStr + "WHERE 设备名称=@axis1 AND 变频器名称=@axis2 AND 日期 IN " + ymsstr.ToString() + " ORDER BY ID";
            }
            else
            {
                return "Wrong filter";
            }
            try
            {
                conn.Open();
                MySqlDataAdapter msda = new MySqlDataAdapter(queryStr, conn);
                msda.SelectCommand.Parameters.AddRange(sqlParams.ToArray());
                DataSet msds = new DataSet();
                msda.Fill(msds);
                conn.Close();
                int colNumber = msds.Tables[0].Columns.Count;
                int rowNumber = msds.Tables[0].Rows.Count;
                if (rowNumber <= 0)
                {
                    sbrsread.Append("no Data");
                }
                else
                {
                    sbrsread.Append(titles);
                    // Rounded groups parse every value after the date with the current culture, so
                    // a NULL or non-numeric cell throws into the catch, whose message is appended
                    // after the rows already written. Example: 87.456 is written as 87.46.
                    if (hasDouble)
                    {
                        for (int i = 0; i < rowNumber; i++)
                        {
                            // The date in column 0 is written as text, so only columns 1 onward
                            // are parsed.
                            sbrsread.Append(msds.Tables[0].Rows[i][0].ToString()).Append(";");
                            for (int j = 1; j < colNumber; j++)
                            {
                                double aa = double.Parse(msds.Tables[0].Rows[i][j].ToString());
                                aa = Math.Round(aa, 2);
                                sbrsread.Append(aa.ToString());
                                if (j != colNumber - 1)
                                {
                                    sbrsread.Append(";");
                                }
                            }
                            if (i != rowNumber - 1)
                            {
                                sbrsread.Append("\r\n");
                            }
                        }
                    }
                    else
                    {
                        // Groups without rounding write every column, date included, exactly as
                        // ToString gives it.
                        for (int i = 0; i < rowNumber; i++)
                        {
                            for (int j = 0; j < colNumber; j++)
                            {
                                sbrsread.Append(msds.Tables[0].Rows[i][j].ToString());
                                if (j != colNumber - 1)
                                {
                                    sbrsread.Append(";");
                                }
                            }
                            if (i != rowNumber - 1)
                            {
                                sbrsread.Append("\r\n");
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                conn.Close();
                string errMsg = e.Message;
                sbrsread.Append(errMsg);
            }

            return sbrsread.ToString();
        }

        /// <summary>
        /// Lookup tables for the chosen-column readers, one set per family: MM, ALM, SLM, BLM. In
        /// the columnName arrays, column 0 is the database column used in SQL; the titles arrays
        /// hold the Chinese label at index 0 and the English one at 1, read with sysLan as the
        /// index. Row k of a columnName array and row k of the matching titles array describe the
        /// same signal and are selected by the same Realdata number, so rows must be added or
        /// reordered in both arrays together.
        /// </summary>
        private class nameArr
        {
            /// <summary>
            /// 22 rows, indexes 0–21, aligned row for row with titlesMM.
            /// </summary>
            public static string[,] columnNameMM = { { "速度给定值", "Speed Setpoint" }, { "速度实际值", "Actual Speed Value" }, { "转矩给定", "Torque Setpoint" }, { "转矩实际值", "Actual Torque Value" },
                { "实际电流", "Actual Current Value" },{ "实际功率", "Actual Power" },{ "直流母线电压", "DC Link Voltage" },{ "状态", "Converter Status" },
                { "变频器进风口温度", "Ambient Temperature" },{ "电机温度", "Motor Temperature" },{ "变频器温度", "Converter Temperature" },{ "实际励磁电流", "Actual Excitation Current" },
                { "实际转矩电流", "Actual Torque Current" },{ "实际运行时间", "Actual Run Time" },{ "变频器散热器温度", "Temperature of the inverter heat sink" },
                { "变频器负荷率", "Inverter Load Rate" },{ "电机负荷率", "Motor Load Rate" },{ "脉冲频率", "Pulse Frequency" },{ "电动能量消耗", "Energy Drawn" },{ "回馈能量消耗", "Energy Fed Back" },
                { "控制字", "Control Word" },{ "状态字", "Status Word" }
            };
            /// <summary>
            /// 11 rows, indexes 0–10, aligned row for row with titlesALM.
            /// </summary>
            public static string[,] columnNameALM = { { "网侧频率", "Line frequency" }, { "实际电流", "Actual Current Value" }, { "实际功率", "Actual Power" }, { "直流母线电压", "DC Link Voltage" }
                , { "整流状态字", "Infeed Status Word" }
                , { "线电压UV", "Line Voltage UW" }, { "线电压VW", "Line Voltage VW" }, { "调制深度", "Modulation Depth" }, { "电压给定", "DC Link Voltage setpoint" }
                , { "控制字", "Control Word" }, { "状态字", "Status Word" }
            };
            /// <summary>
            /// 9 rows, indexes 0–8, aligned row for row with titlesSLM.
            /// </summary>
            public static string[,] columnNameSLM = { { "网侧频率", "Line frequency" }, { "实际电流", "Actual Current Value" }, { "实际功率", "Actual Power" }, { "直流母线电压", "DC Link Voltage" }
                , { "整流状态字", "Infeed Status Word" }
                , { "线电压UV", "Line Voltage UW" }, { "线电压VW", "Line Voltage VW" }, { "控制字", "Control Word" }, { "状态字", "Status Word" }
            };
            /// <summary>
            /// 3 rows, indexes 0–2, aligned row for row with titlesBLM.
            /// </summary>
            public static string[,] columnNameBLM = { { "控制字", "Control Word" }, { "状态字", "Status Word" }, { "直流母线电压", "DC link voltage" } };
            public static string[,] titlesMM = {
                { "速度给定值(rpm)", "Speed Setpoint(rpm)" }, { "速度实际值(rpm)", "Actual Speed Value(rpm)" },
                { "转矩给定值(Nm)", "Torque Setpoint(Nm)" }, { "转矩实际值(Nm)", "Actual Torque Value(Nm)" },
                { "实际电流(A)", "Actual Current Value(A)" }, { "实际功率(kW)", "Actual Power(kW)" },
                { "直流母线电压(V)", "DC Link Voltage(V)" }, { "变频器状态", "Converter Status" },
                { "环境温度(℃)", "Ambient Temperature(℃)" }, { "电机温度(℃)", "Motor Temperature(℃)" },
                { "变频器温度(℃)", "Converter Temperature(℃)" }, { "实际励磁电流(A)", "Actual Excitation Current(A)" },
                { "实际转矩电流(A)", "Actual Torque Current(A)" }, { "实际运行时间(H)", "Actual Run Time(H)" },
                { "变频器散热器温度(℃)", "Temperature of the inverter heat sink(℃)" },
                { "变频器负荷率(%)", "Inverter Load Rate(%)" }, { "电机负荷率(%)", "Motor Load Rate(%)" },
                { "脉冲频率(kHz)", "Pulse Frequency(kHz)" }, { "电动能量消耗(kWh)", "Electric energy consumption(kWh)" },
                { "回馈能量消耗(kWh)", "Regenerative energy consumption(kWh)" }, { "控制字", "Control Word" },
                { "状态字", "Status Word" }
            };
            public static string[,] titlesALM = { { "网侧频率(Hz)", "Line frequency(Hz)" }, { "实际电流(A)", "Actual Current Value(A)" }, { "实际功率(kW)", "Actual Power(kW)" }
                , { "直流母线电压(V)", "DC Link Voltage(V)" }, { "整流状态字", "Infeed Status Word" }
                , { "线电压UV(V)", "Line Voltage UW(V)" }, { "线电压VW(V)", "Line Voltage VW(V)" }, { "调制深度(%)", "Modulation Depth(%)" }
                , { "电压给定(V)", "DC Link Voltage setpoint(V)" }, { "控制字", "Control Word" }
                , { "状态字", "Status Word" }
            };
            public static string[,] titlesSLM = { { "网侧频率(Hz)", "Line frequency(Hz)" }, { "实际电流(A)", "Actual Current Value" }, { "实际功率(kW)", "Actual Power(kW)" }
                , { "直流母线电压(V)", "DC Link Voltage(V)" }, { "整流状态字", "Infeed Status Word" }
                , { "线电压UV(V)", "Line Voltage UW(V)" }, { "线电压VW(V)", "Line Voltage VW(V)" }, { "控制字", "Control Word" }
                , { "状态字", "Status Word" }
            };
            public static string[,] titlesBLM = { { "控制字", "Control Word" }, { "状态字", "Status Word" }, { "直流母线电压(V)", "DC link voltage(V)" } };
            /// <summary>
            /// 22 rows in the same layout as titlesMM, with different labels at some rows: row 6 is
            /// a pulse modulation width, row 9 an excitation value, and row 17 is given in Hz.
            /// </summary>
            public static string[,] titlesHV = {
                { "速度给定值(rpm)", "Speed Setpoint(rpm)" }, { "速度实际值(rpm)", "Actual Speed Value(rpm)" },
                { "转矩给定值(Nm)", "Torque Setpoint(Nm)" }, { "转矩实际值(Nm)", "Actual Torque Value(Nm)" },
                { "实际电流(A)", "Actual Current Value(A)" }, { "实际功率(kW)", "Actual Power(kW)" },
                { "脉冲调制宽度(%)", "Pulse Modulation Width(%)" }, { "变频器状态", "Converter Status" },
                { "环境温度(℃)", "Ambient Temperature(℃)" }, { "励磁实际值(A)", "Actual Excitation(A)" },
                { "变频器温度(℃)", "Converter Temperature(℃)" },{ "实际励磁电流(A)", "Actual Excitation Current(A)" },
                { "实际转矩电流(A)", "Actual Torque Current(A)" }, { "实际运行时间(H)", "Actual Run Time(H)" },
                { "变频器散热器温度(℃)", "Temperature of the inverter heat sink(℃)" },
                { "变频器负荷率(%)", "Inverter Load Rate(%)" }, { "电机负荷率(%)", "Motor Load Rate(%)" },
                { "脉冲频率(Hz)", "Pulse Frequency(Hz)" }, { "电动能量消耗(kWh)", "Energy Drawn(kWh)" },
                { "回馈能量消耗(kWh)", "Energy Fed Back(kWh)" }, { "控制字", "Control Word" },
                { "状态字", "Status Word" }
            };
        };

        /// <summary>
        /// Local server time formatted with a literal underscore, giving the yyyy_MM suffix of the
        /// monthly real-data tables read by readRealData1.
        /// </summary>
        private string currentYearMonth()
        {
            return DateTime.Now.ToString("yyyy_MM");
        }

        /// <summary>
        /// Exchanges the values of two string variables through ref parameters.
        /// </summary>
        private void swapVar(ref string x1,ref string x2)
        {
            string temp = x1;
            x1 = x2;
            x2 = temp;
        }

        /// <summary>
        /// Accepts a table-name suffix only when each character is an ASCII letter, digit or
        /// underscore; the ch &gt;= 128 test rejects non-ASCII letters and digits that
        /// char.IsLetterOrDigit would accept. Null or empty returns true, which leaves the base
        /// table name unchanged.
        /// </summary>
        private static bool isSafeTableSuffix(string suffix)
        {
            if (string.IsNullOrEmpty(suffix))
            {
                return true;
            }
            foreach (char ch in suffix)
            {
                if (ch >= 128 || (!char.IsLetterOrDigit(ch) && ch != '_'))
                {
                    return false;
                }
            }
            return true;
        }

    }
}
