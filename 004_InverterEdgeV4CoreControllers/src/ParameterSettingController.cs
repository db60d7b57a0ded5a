/*
 * Exposes HTTP GET actions that list, add, edit and delete rows of the MySQL parametersetting
 * table for one device and inverter pair, and that raise the table's read and write flags. Each
 * action splits its axisName argument at ':' into a device name and an inverter name, opens a
 * connection from WebConStr, runs parameterized statements and closes the connection between them.
 * Every action answers with plain text rather than a status code: a message from nameArr chosen by
 * outcome and by sysLan for the language, or the message of any caught exception. readParameter
 * and updateParameter set a flag, spin in delay_ms for five seconds, then query the table again to
 * report what changed during that wait.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Http;
using MySqlConnector;
using System.Data;
using System.Text;

namespace InverterEdgeV4Core.Controllers
{
    /// <summary>
    /// Each action is reached at ParameterSetting/ followed by its method name, with its simple
    /// arguments bound from the query string.
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    public class ParameterSettingController : Controller
    {
        /// <summary>
        /// Lists every row of one device and inverter pair in Id order, one text line per row, or a
        /// row of placeholders when the pair has none.
        /// </summary>
        [HttpGet]
        public string readParameterInfoData()
        {
            // Count of '-' placeholders sent for an empty pair, giving "-;-;-;-;-;-".
            int defTotalPM = 6;
            // A missing key gives null, so Split throws, and a value without ':' makes vs[1]
            // throw; both happen before the try, so the caller gets an exception instead of a text
            // message.
            string axisName = HttpContext.Request.Query["axisName"];
            string[] vs = axisName.Split(':');
            string devName = vs[0];
            string axName = vs[1];
            StringBuilder sb = new StringBuilder();
            // The selected column order sets the field order of each output line after the leading
            // row number.
            string sql = "SELECT Id,参数号,下标,参数值 FROM parametersetting WHERE 设备名称=@devName AND 变频器名称=@axName ORDER BY Id";

            string conStr = WebConStr.GetConnStr();
            using MySqlConnection myConnection = new MySqlConnection(conStr);
            try
            {
                myConnection.Open();
                MySqlDataAdapter mda = new MySqlDataAdapter(sql, myConnection);
                mda.SelectCommand.Parameters.AddWithValue("@devName", devName);
                mda.SelectCommand.Parameters.AddWithValue("@axName", axName);
                DataSet ds = new DataSet();
                mda.Fill(ds);
                myConnection.Close();

                int nCol = ds.Tables[0].Columns.Count;
                int nRow = ds.Tables[0].Rows.Count;

                if (nRow == 0)
                {
                    for (int i = 0; i < defTotalPM; i++)
                    {
                        sb.Append("-");
                        if (i != defTotalPM - 1)
                        {
                            sb.Append(";");
                        }
                    }
                }
                else
                {
                    // A top row with Id 7, parameter P100, index 0 and value 50 is written as
                    // "1;7;P100;0;50".
                    for (int i = 0; i < nRow; i++)
                    {
                        // The 1-based position in the result comes first and is separate from the
                        // stored Id.
                        sb.Append((i + 1).ToString()).Append(";");
                        for (int k = 0; k < nCol; k++)
                        {
                            sb.Append(ds.Tables[0].Rows[i][k].ToString());
                            if (k != nCol - 1)
                            {
                                sb.Append(";");
                            }
                        }
                        // Lines are joined with CRLF and the last line has no trailing break.
                        if (i != nRow - 1)
                        {
                            sb.Append("\r\n");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                myConnection.Close();
                string msg = ex.Message;
                // The error text becomes the whole response, so a caller can tell it from data
                // only by its content.
                sb.Append(msg);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Inserts a row only when no row already has this device, inverter and parameter number;
        /// the index is not part of that check, so the same parameter number with another index is
        /// reported as existing.
        /// </summary>
        [HttpGet]
        public string createParameter(string axisName, string parameter, string index, string parValue, int sysLan)
        {
            string[] vs = axisName.Split(':');
            string devName = vs[0];
            string axName = vs[1];

            DateTime dt1 = DateTime.Now;
            // The slashes are quoted so they stay literal instead of becoming the current
            // culture's date separator.
            string date1 = dt1.ToString("yyyy'/'MM'/'dd");
            string time1 = dt1.ToString("HH:mm:ss.fff");

            StringBuilder sb = new StringBuilder();
            string sql = "SELECT * FROM parametersetting WHERE 设备名称=@devName AND 变频器名称=@axName AND 参数号=@parameter";
            string conStr = WebConStr.GetConnStr();
            using MySqlConnection myConnection = new MySqlConnection(conStr);
            try
            {
                myConnection.Open();
                MySqlDataAdapter mda = new MySqlDataAdapter(sql, myConnection);
                mda.SelectCommand.Parameters.AddWithValue("@devName", devName);
                mda.SelectCommand.Parameters.AddWithValue("@axName", axName);
                // A null parameter is bound as an empty string, so the check and the insert both
                // use ''.
                mda.SelectCommand.Parameters.AddWithValue("@parameter", parameter ?? "");
                DataSet ds = new DataSet();
                mda.Fill(ds);
                myConnection.Close();

                int nRow = ds.Tables[0].Rows.Count;

                if (nRow == 0)
                {
                    // The read, write, write-success and operator columns start out as empty
                    // strings, not '0'.
                    string sql2 = "INSERT INTO parametersetting (日期,时间,设备名称,变频器名称,参数号,下标,参数值,读取,写入,写入成功,操作人) VALUES(@date1,@time1,@devName,@axName,@parameter,@index,@parValue,'','','','')";

                    myConnection.Open();
                    MySqlCommand Comm = new MySqlCommand(sql2, myConnection);
                    Comm.Parameters.AddWithValue("@date1", date1);
                    Comm.Parameters.AddWithValue("@time1", time1);
                    Comm.Parameters.AddWithValue("@devName", devName);
                    Comm.Parameters.AddWithValue("@axName", axName);
                    Comm.Parameters.AddWithValue("@parameter", parameter ?? "");
                    Comm.Parameters.AddWithValue("@index", index ?? "");
                    Comm.Parameters.AddWithValue("@parValue", parValue ?? "");
                    System.Int32 count = Comm.ExecuteNonQuery();
                    myConnection.Close();
                    Comm.Dispose();

                    // If the insert reports no affected rows, nothing is appended and the response
                    // is empty.
                    if (count > 0)
                    {
                        // sysLan picks column 0 or 1 of nameArr; any other value throws inside the
                        // try and the exception message is returned instead.
                        sb.Append(nameArr.titles[0, sysLan]);
                    }
                }
                else
                {
                    sb.Append(nameArr.titles[1, sysLan]);
                }

            }
            catch (Exception ex)
            {
                myConnection.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Sets 读取 to '1' on every row of the pair and reports success at once, without waiting for
        /// or checking any result.
        /// </summary>
        [HttpGet]
        public string readParameter1(string axisName, int sysLan)
        {
            string[] vs = axisName.Split(':');
            string devName = vs[0];
            string axName = vs[1];

            StringBuilder sb = new StringBuilder();

            string sql1 = "SELECT * FROM parametersetting WHERE 设备名称=@devName AND 变频器名称=@axName";
            string conStr = WebConStr.GetConnStr();
            using MySqlConnection myConnection = new MySqlConnection(conStr);
            try
            {
                myConnection.Open();
                MySqlDataAdapter mda = new MySqlDataAdapter(sql1, myConnection);
                mda.SelectCommand.Parameters.AddWithValue("@devName", devName);
                mda.SelectCommand.Parameters.AddWithValue("@axName", axName);
                DataSet ds = new DataSet();
                mda.Fill(ds);
                myConnection.Close();

                int nRow = ds.Tables[0].Rows.Count;

                if (nRow > 0)
                {
                    // No parameter-number filter, so every row of the pair is flagged together.
                    string sql2 = "UPDATE parametersetting SET 读取='1' WHERE 设备名称=@devName AND 变频器名称=@axName";

                    myConnection.Open();
                    MySqlCommand Comm = new MySqlCommand(sql2, myConnection);
                    Comm.Parameters.AddWithValue("@devName", devName);
                    Comm.Parameters.AddWithValue("@axName", axName);
                    System.Int32 count = Comm.ExecuteNonQuery();
                    myConnection.Close();
                    Comm.Dispose();

                    // Rows existed but none were updated gives an empty response.
                    if (count > 0)
                    {
                        sb.Append(nameArr.titles[7, sysLan]);
                    }
                }
                else
                {
                    // A pair with no rows gets the "no parameter" message, not a failed-read
                    // message.
                    sb.Append(nameArr.titles[6, sysLan]);
                }

            }
            catch (Exception ex)
            {
                myConnection.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Like readParameter1 but with no existence check; after flagging, it waits and then
        /// reports which parameter numbers have 读取 equal to '0'.
        /// </summary>
        [HttpGet]
        public string readParameter(string axisName, int sysLan)
        {
            string[] vs = axisName.Split(':');
            string devName = vs[0];
            string axName = vs[1];

            StringBuilder sb = new StringBuilder();

            string sql2 = "UPDATE parametersetting SET 读取='1' WHERE 设备名称=@devName AND 变频器名称=@axName";
            string conStr = WebConStr.GetConnStr();
            using MySqlConnection myConnection = new MySqlConnection(conStr);
            try
            {
                myConnection.Open();
                MySqlCommand Comm = new MySqlCommand(sql2, myConnection);
                Comm.Parameters.AddWithValue("@devName", devName);
                Comm.Parameters.AddWithValue("@axName", axName);
                System.Int32 count = Comm.ExecuteNonQuery();
                myConnection.Close();
                Comm.Dispose();

                // Zero affected rows means the pair has no rows, reported as a failed read.
                if (count > 0)
                {
                    // Holds this request for five seconds before looking at the flags again.
                    delay_ms(5000);//5 sec
                    // Nothing in this file ever writes '0' to 读取, so a row is listed only if its
                    // flag was changed by something else during the wait.
                    string sql3 = "SELECT 参数号 FROM parametersetting WHERE 设备名称=@devName AND 变频器名称=@axName AND 读取='0'";
                    myConnection.Open();
                    MySqlDataAdapter mda = new MySqlDataAdapter(sql3, myConnection);
                    mda.SelectCommand.Parameters.AddWithValue("@devName", devName);
                    mda.SelectCommand.Parameters.AddWithValue("@axName", axName);
                    DataSet ds = new DataSet();
                    mda.Fill(ds);
                    myConnection.Close();
                    int nRow = ds.Tables[0].Rows.Count;

                    if (nRow > 0)
                    {
                        for (int i = 0; i < nRow; i++)
                        {
                            // Only the parameter number column is selected, so index 0 is that
                            // value.
                            sb.Append(ds.Tables[0].Rows[i][0]);
                            if (i < nRow - 1)
                            {
                                sb.Append(";");
                            }
                        }
                        // The success text follows the last number with no separator, e.g. rows P1
                        // and P2 with sysLan 1 give "P1;P2Successfully read!".
                        sb.Append(nameArr.titles[7, sysLan]);
                    }
                    else
                    {
                        // No row with the flag at '0' after the wait is reported as a failed read.
                        sb.Append(nameArr.titles[8, sysLan]);
                    }


                }
                else
                {
                    sb.Append(nameArr.titles[8, sysLan]);
                }
            }
            catch (Exception ex)
            {
                myConnection.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Changes a row's parameter number, index and value by Id, flags it for writing, waits,
        /// and reports success only if its write-success column reads '1' by then.
        /// </summary>
        [HttpGet]
        public string updateParameter(string Id, string axisName, string parameter, string index, string parValue, int sysLan)
        {
            string[] vs = axisName.Split(':');
            string devName = vs[0];
            string axName = vs[1];
            StringBuilder sb = new StringBuilder();
            // Other rows of the pair are checked but the edited row is excluded, so keeping its
            // own parameter number passes; if Id 8 already holds P100, changing Id 5 to P100 gives
            // the conflict message.
            string sql = "SELECT * FROM parametersetting WHERE 设备名称=@devName AND 变频器名称=@axName AND 参数号=@parameter AND Id<>@Id";
            string conStr = WebConStr.GetConnStr();
            using MySqlConnection myConnection = new MySqlConnection(conStr);
            try
            {
                myConnection.Open();
                MySqlDataAdapter mda = new MySqlDataAdapter(sql, myConnection);
                mda.SelectCommand.Parameters.AddWithValue("@devName", devName);
                mda.SelectCommand.Parameters.AddWithValue("@axName", axName);
                mda.SelectCommand.Parameters.AddWithValue("@parameter", parameter ?? "");
                mda.SelectCommand.Parameters.AddWithValue("@Id", Id ?? "");
                DataSet ds = new DataSet();
                mda.Fill(ds);
                myConnection.Close();

                int nRow = ds.Tables[0].Rows.Count;

                if (nRow == 0)
                {
                    // Keyed by Id alone, so the device and inverter of the row are neither checked
                    // nor changed here; 写入 is set to '1' and 写入成功 reset to '0' before the wait.
                    string sql2 = "UPDATE parametersetting SET 参数号 = @parameter, 下标 = @index, 参数值=@parValue, 写入='1', 写入成功='0' WHERE Id = @Id";
                    myConnection.Open();
                    MySqlCommand Comm = new MySqlCommand(sql2, myConnection);
                    Comm.Parameters.AddWithValue("@parameter", parameter ?? "");
                    Comm.Parameters.AddWithValue("@index", index ?? "");
                    Comm.Parameters.AddWithValue("@parValue", parValue ?? "");
                    Comm.Parameters.AddWithValue("@Id", Id ?? "");
                    System.Int32 count = Comm.ExecuteNonQuery();
                    myConnection.Close();
                    Comm.Dispose();

                    // No row with this Id means zero affected rows and an empty response.
                    if (count > 0)
                    {
                        delay_ms(5000);//5 sec
                        // The re-read finds the row by pair and parameter number rather than by
                        // Id.
                        string sql3 = "SELECT 参数号,写入成功 FROM parametersetting WHERE 设备名称=@devName AND 变频器名称=@axName AND 参数号=@parameter";
                        myConnection.Open();
                        MySqlDataAdapter mda2 = new MySqlDataAdapter(sql3, myConnection);
                        mda2.SelectCommand.Parameters.AddWithValue("@devName", devName);
                        mda2.SelectCommand.Parameters.AddWithValue("@axName", axName);
                        mda2.SelectCommand.Parameters.AddWithValue("@parameter", parameter ?? "");
                        DataSet ds2 = new DataSet();
                        mda2.Fill(ds2);
                        myConnection.Close();
                        int nRow2 = ds2.Tables[0].Rows.Count;
                        if (nRow2 <= 0)
                        {
                            // The row no longer matches after the wait, so the "no parameter"
                            // message is returned.
                            sb.Append(nameArr.titles[6, sysLan]);
                        }
                        else
                        {
                            // Only the first matching row is checked; '1' means updated, and any
                            // other value, including the '0' set above, means the update failed.
                            if (ds2.Tables[0].Rows[0][1].ToString() == "1")
                            {
                                sb.Append(nameArr.titles[2, sysLan]);
                            }
                            else
                            {
                                sb.Append(nameArr.titles[9, sysLan]);
                            }
                        }
                    }


                }
                else
                {
                    // Another row of the pair already uses this parameter number.
                    sb.Append(nameArr.titles[3, sysLan]);
                }

            }
            catch (Exception ex)
            {
                myConnection.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Deletes one row by Id, except the row with Id 1, which is refused.
        /// </summary>
        [HttpGet]
        public string deleteParameter(string Id, int sysLan)
        {
            // This exact-text check runs before the try, so an invalid sysLan throws here instead
            // of being returned as text.
            if (Id == "1")
            {
                return nameArr.titles[4, sysLan];
            }

            StringBuilder sb = new StringBuilder();
            string sql = "SELECT * FROM parametersetting WHERE Id=@Id";
            string conStr = WebConStr.GetConnStr();
            using MySqlConnection myConnection = new MySqlConnection(conStr);
            try
            {
                myConnection.Open();
                MySqlDataAdapter mda = new MySqlDataAdapter(sql, myConnection);
                mda.SelectCommand.Parameters.AddWithValue("@Id", Id ?? "");
                DataSet ds = new DataSet();
                mda.Fill(ds);
                myConnection.Close();

                int nRow = ds.Tables[0].Rows.Count;

                // A second guard uses the stored Id, so an argument that the query matches to row
                // 1 without being exactly "1" is refused as well.
                if (nRow == 1 && ds.Tables[0].Rows[0]["Id"].ToString() == "1")
                {
                    sb.Append(nameArr.titles[4, sysLan]);
                }
                else if (nRow == 1)
                {
                    string sql2 = "DELETE FROM parametersetting WHERE Id = @Id";
                    myConnection.Open();
                    MySqlCommand Comm = new MySqlCommand(sql2, myConnection);
                    Comm.Parameters.AddWithValue("@Id", Id ?? "");
                    System.Int32 count = Comm.ExecuteNonQuery();
                    myConnection.Close();
                    Comm.Dispose();

                    // Zero affected rows, e.g. the row was removed after the select, leaves the
                    // response empty.
                    if (count > 0)
                    {
                        sb.Append(nameArr.titles[5, sysLan]);
                    }
                }
                else
                {
                    // No matching row gives the "no parameter" message.
                    sb.Append(nameArr.titles[6, sysLan]);
                }

            }
            catch (Exception ex)
            {
                myConnection.Close();
                string msg = ex.Message;
                sb.Append(msg);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Spins on DateTime.Now until more than ms milliseconds have passed, keeping the request
        /// thread busy for the whole wait; a system clock change during the loop shortens or
        /// lengthens it.
        /// </summary>
        private void delay_ms(int ms)
        {
            DateTime current = DateTime.Now;
            TimeSpan span;
            do
            {
                span = DateTime.Now - current;
            }
            while (span.TotalMilliseconds <= ms);
        }
        /// <summary>
        /// Response texts: the row picks the outcome (0 added, 1 exists, 2 updated, 3 conflict, 4
        /// default not deletable, 5 deleted, 6 none found, 7 read, 8 read failed, 9 update failed)
        /// and the column picks the language through sysLan, 0 Chinese and 1 English.
        /// </summary>
        private class nameArr
        {
            public static string[,] titles = {
                { "添加新参数成功！", "A new parameter successfully added!" },
                { "该参数已存在在！", "The parameter already exists!" },
                { "参数修改成功！", "Successfully updated!" },
                { "参数冲突！", "Parameters conflict!" },
                { "无法删除默认参数！", "Unable to delete default parameter!" },
                { "删除参数成功！", "Successfully deleted!" },
                { "没有参数！", "No such parameter id!" },
                { "参数读取成功！", "Successfully read!" },
                { "参数读取失败！", "Unsuccessfully read!" },
                { "参数修改失败！", "Unsuccessfully updated!" }
                };
        }
    }
}
