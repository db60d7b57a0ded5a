/*
 * Serves the login, session and status endpoints that the web pages call, and each endpoint
 * returns a plain string. Password logins (CheckLoginLevel, UserLogin) look the user up in
 * usermanagement and, on a match, copy the user's fields into session keys that LoginValidation
 * reads back and UserLogout clears. checkSSOLogin accepts a base64 token of the form
 * username_source_milliseconds. It checks the user, a source whitelist in systemconfig and a
 * 300-second age window, then calls the source's configured verify URL, whose reply has the same
 * code/msg shape that verify produces. After a successful login, loadSystemStatus's license and
 * configuration JSON decides between results "1" and "2". The Check...Running endpoints judge
 * whether a data-writing application is alive from the newest row's timestamp, and otherwise from
 * whether the newest Id changes over a few seconds. Most database failures come back as the
 * exception's message text in place of a normal result.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using MySqlConnector;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace InverterEdgeV4Core.Controllers
{
    /// <summary>
    /// Attribute routing maps each public action to /Login/{ActionName}, so for example the
    /// password form posts to /Login/CheckLoginLevel and the logout link calls /Login/UserLogout.
    /// </summary>
    [Route("[controller]/[action]")]
    [ApiController]
    public class LoginController : Controller
    {
        /// <summary>
        /// A controller instance normally serves a single request, so these fields only carry
        /// values between statements of one action; nothing in them survives to the next request,
        /// which is why login state goes into the session.
        /// </summary>
        string username;
        string password;

        /// <summary>
        /// Doubles as the success marker in CheckLoginLevel: it is reset to null and only becomes
        /// non-null when the stored password matched.
        /// </summary>
        string userrights;

        [HttpGet]
        public string LoginValidation()
        {
            // Result is either "0" for no valid login or the six session values joined with ';' in
            // the order username;userrights;realname;phone;sc;lk.
            string loginlevel;

            // IsAvailable is false when the session store could not be loaded for this request,
            // and that case is reported the same as a logged-out user.
            if (!HttpContext.Session.IsAvailable)
            {
                loginlevel = "0";
            }
            else
            {
                username = HttpContext.Session.GetString("username");
                password = HttpContext.Session.GetString("password");
                userrights = HttpContext.Session.GetString("userrights");
                string realname= HttpContext.Session.GetString("realname");
                string phone= HttpContext.Session.GetString("phone");
                string sc= HttpContext.Session.GetString("sc");
                string lk= HttpContext.Session.GetString("lk");
                // Only the first five keys are required; sc and lk are not checked, and a null
                // there concatenates as an empty string, giving for example "u1;管理员;Name;123;;".
                if (username != null && password != null && userrights != null && realname != null && phone != null)
                {
                    // After checkLoginFree this would read
                    // "admin;管理员;admin;-;distributor;/Default.html".
                    loginlevel = username + ";" + userrights + ";" + realname + ";" + phone + ";" + sc+ ";" + lk;
                }
                else
                {
                    loginlevel = "0";
                }
            }
            return loginlevel ;
        }


        [HttpPost]
        public string CheckLoginLevel()
        {
            // Stays "0" unless the password matched; a later "1" means fully usable and "2" means
            // logged in but license or configuration is incomplete. Any other value is an
            // exception message.
            string loginlevel = "0";

            // Form[...].ToString() yields an empty string for a missing field, so username and
            // password are never null here and the null test further down effectively depends on
            // the three values read from the database.
            username = HttpContext.Request.Form["username"].ToString();
            password = HttpContext.Request.Form["password"].ToString();
            // Resetting these to null lets the final null check act as "the stored password
            // matched"; without it the check could pass on stale values.
            userrights = null;
            string realname = null;
            string phone = null;
            string sc= HttpContext.Request.Form["sc"].ToString();
            string lk= HttpContext.Request.Form["lk"].ToString();

            string connetStr = WebConStr.GetConnStr();
            string sqlstr = "SELECT password,userrights,realname,phone FROM usermanagement WHERE username=@username";
            MySqlConnection myConnection = new MySqlConnection(connetStr);

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(sqlstr, myConnection);
                myCommand.SelectCommand.Parameters.AddWithValue("@username", username);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                // Only the first returned row is used, and the stored password column is compared
                // with the submitted text by exact, case-sensitive string equality; an unknown
                // user (zero rows) and a wrong password both fall through with the fields left
                // null.
                if (myDataSet.Tables[0].Rows.Count > 0 && myDataSet.Tables[0].Rows[0][0].ToString() == password)
                {
                    userrights = myDataSet.Tables[0].Rows[0][1].ToString();
                    realname = myDataSet.Tables[0].Rows[0][2].ToString();
                    phone = myDataSet.Tables[0].Rows[0][3].ToString();
                }
            }
            catch (Exception EE)
            {
                // The error text is returned as the response body, so the caller cannot tell it
                // apart from a result code except by its content.
                return EE.Message;
            }
            finally
            {
                // Runs after the early return as well; closing an already closed connection is
                // harmless, so the double Close on the success path does no damage.
                myConnection.Close();
            }

            // Reached with all five values set only after a password match, so the session keys
            // are written exclusively for a successful login.
            if (username != null && password != null && userrights != null && realname != null && phone != null)
            {
                HttpContext.Session.SetString("username", username);
                HttpContext.Session.SetString("password", password);
                HttpContext.Session.SetString("userrights", userrights);
                HttpContext.Session.SetString("realname", realname);
                HttpContext.Session.SetString("phone", phone);
                HttpContext.Session.SetString("sc", sc);
                HttpContext.Session.SetString("lk", lk);
                // The license/config state is read after the session is written, so a user who
                // gets "2" still has a populated session.
                string sysStatus = loadSystemStatus();
                systemStatus ssObj = JsonConvert.DeserializeObject<systemStatus>(sysStatus);

                // Any one of: zero license days, license status not "1", or no inverter
                // configuration rows forces "2". For example
                // {"configStatus":"0","licenseDays":"999","licenseStatus":"1"} gives "2".
                if (ssObj.licenseDays == "0" || ssObj.licenseStatus != "1" || ssObj.configStatus != "1")
                {
                    loginlevel = "2";
                }
                else
                {
                    loginlevel = "1";
                }
            }

            return loginlevel;
        }

        [HttpPost]
        public string checkSSOLogin()
        {
            // Result codes: "0" missing or malformed token, "1" success, "2" success with
            // incomplete license/config, "3" unknown user, "4" source not whitelisted, "5" token
            // too old or in the future, "6" no verify URL for the source, "7" the source rejected
            // the token; exception messages can also be returned.
            string loginOK = "0";
            string sso_token = HttpContext.Request.Form["sso_token"].ToString();
            // Form[...].ToString() gives an empty string for a missing field, so the empty-string
            // test is the one that catches an absent token.
            if(sso_token == null || sso_token == "")
            {
                return loginOK;//sso token null
            }

            // Convert.FromBase64String throws FormatException on text that is not valid base64,
            // and that exception is not caught in this action.
            string ssoBase64 = Base64Decode(sso_token);
            // The decoded token must split into exactly three parts, for example "user1_PIS_123"
            // gives user "user1", source "PIS" and time "123"; a user name or source containing
            // '_' produces more parts and is rejected with "0".
            string[] strSrr = ssoBase64.Split("_");
            if (strSrr.Length != 3)
            {
                return loginOK; //sso token para no correct
            }

            // Loaded up front but only consulted when every check passes, to choose between "1"
            // and "2".
            string sysStatus = loadSystemStatus();
            systemStatus ssObj = JsonConvert.DeserializeObject<systemStatus>(sysStatus);

            var username = strSrr[0];
            var source = strSrr[1];
            var time = strSrr[2];

            // These locals shadow the controller fields of the same names, so the fields are left
            // untouched by this action.
            var password = "";
            var userrights = "";
            var realname = "";
            var phone = "";
            bool user_valid;

            string connetStr = WebConStr.GetConnStr();
            string sqlstr = "SELECT password,userrights,realname,phone FROM usermanagement WHERE username=@username";
            MySqlConnection myConnection = new MySqlConnection(connetStr);

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(sqlstr, myConnection);
                myCommand.SelectCommand.Parameters.AddWithValue("@username", username);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                // Only the first matching user row is used; its stored password is copied into the
                // session on success even though the token carries no password.
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    user_valid = false;
                }
                else
                {
                    user_valid = true;
                    password = myDataSet.Tables[0].Rows[0][0].ToString();
                    userrights = myDataSet.Tables[0].Rows[0][1].ToString();
                    realname = myDataSet.Tables[0].Rows[0][2].ToString();
                    phone = myDataSet.Tables[0].Rows[0][3].ToString();
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                return EE.Message;
            }

            bool source_valid = false;

            //mod valid for those source in systemconfig SSO白名单
            sqlstr = "SELECT configname,configvalue FROM systemconfig WHERE configname='SSO白名单' ORDER BY id DESC LIMIT 1000";

            // Each stage below runs regardless of the earlier stages' outcome, so the remote
            // verify call further down is made even for an unknown user or an expired token; only
            // an exception stops the sequence early.
            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(sqlstr, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                // Up to 1000 of the newest 'SSO白名单' rows are read; each row contributes one
                // allowed source name from its configvalue column, and no rows means no source is
                // allowed.
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    source_valid = false;
                }
                else
                {
                    string[] strArr = new string[num0];
                    int idx = 0;
                    while (idx < num0)
                    {
                        strArr[idx] = myDataSet.Tables[0].Rows[idx][1].ToString();
                        idx += 1;
                    }

                    // Array Contains uses exact, case-sensitive string equality, so "pis" does not
                    // match a whitelist entry "PIS".
                    if (strArr.Contains(source))
                    {
                        source_valid = true;
                    }
                    else
                    {
                        source_valid = false;
                    }
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                return EE.Message;
            }

            //mod valid time
            long timestamp = Convert.ToInt64(time);
            // The third token part is read as milliseconds since the Unix epoch, converted to
            // local time so it can be compared with DateTime.Now. The Convert.ToInt64 call above
            // throws on non-numeric text, and that exception is not caught.
            DateTime dateTimeFromJS = ConvertIntToDateTime(timestamp);
            TimeSpan ts = DateTime.Now - dateTimeFromJS;
            double sec_diff = ts.TotalSeconds;
            bool valid = false;
            // Age must lie in [0, 300] seconds: a token issued 120 s ago passes, one issued 301 s
            // ago or stamped even slightly in the future fails with "5".
            if(sec_diff <= 300 && sec_diff >= 0)
            {
                valid = true;
            }
            else
            {
                valid = false;
            }

            //post verify to source
            bool source_post_valid = false;
            // ret_post_source becomes true only when the source's verify endpoint answered with
            // code "200".
            bool ret_post_source = false;
            string ret_post_ret_source;
            string post_error_msg = "";

            // The verify URL is the configvalue of the newest 'SSO验证URL' row whose configtext
            // equals the token's source, so each source can have its own endpoint.
            sqlstr = "SELECT configname,configvalue,configtext FROM systemconfig WHERE configname='SSO验证URL' AND configtext=@source ORDER BY id DESC LIMIT 1";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(sqlstr, myConnection);
                myCommand.SelectCommand.Parameters.AddWithValue("@source", source);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    // No URL row for the source leads to result "6".
                    source_post_valid = false;
                    ret_post_source = false;
                }
                else
                {
                    source_post_valid = true;
                    string url = myDataSet.Tables[0].Rows[0][1].ToString();

                    // The original, still-encoded token is sent back, escaped for use in a query
                    // string, so the source checks exactly what it issued; the stored URL is
                    // expected to have no query string of its own because "?" is appended
                    // directly.
                    string url_new = url + "?sso_token=" + Uri.EscapeDataString(sso_token);
                    // HttpGetInfo rethrows network errors and timeouts, which land in the catch
                    // below and return the exception message instead of a code.
                    ret_post_ret_source = HttpGetInfo(url_new);

                    // The reply must be JSON with code and msg fields; code is compared as the
                    // string "200", so a numeric 200 is converted by Json.NET to "200" and also
                    // passes.
                    sourceResp sourceRespObj = JsonConvert.DeserializeObject<sourceResp>(ret_post_ret_source);
                    if (sourceRespObj.code == "200")
                    {
                        ret_post_source = true;
                    }
                    else
                    {
                        ret_post_source = false;
                        post_error_msg = sourceRespObj.msg;
                    }
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                return EE.Message;
            }


            // Non-short-circuit & is used, but all five flags are already computed, so the result
            // equals a plain logical AND of them.
            if (source_valid & valid & user_valid & source_post_valid & ret_post_source)
            {
                // Same license/config rule as CheckLoginLevel: zero days, license status not "1"
                // or configuration status not "1" gives "2".
                if (ssObj.licenseDays == "0" || ssObj.licenseStatus != "1" || ssObj.configStatus != "1")
                {
                    loginOK = "2";
                }
                else
                {
                    loginOK = "1";
                }

                HttpContext.Session.SetString("username", username);
                HttpContext.Session.SetString("password", password);
                HttpContext.Session.SetString("userrights", userrights);
                HttpContext.Session.SetString("realname", realname);
                HttpContext.Session.SetString("phone", phone);
                // SSO logins always get the fixed sc and lk values, unlike CheckLoginLevel, which
                // stores whatever the form supplied.
                HttpContext.Session.SetString("sc", "distributor");
                HttpContext.Session.SetString("lk", "/Default.html");
            }
            else if (!user_valid)
            {
                loginOK = "3";
            }
            else if (!source_valid)
            {
                loginOK = "4";
            }
            else if (!valid)
            {
                loginOK = "5";
            }
            else if (!source_post_valid)
            {
                loginOK = "6";
            }
            else if (!ret_post_source)
            {
                loginOK = "7";
            }

            return loginOK;
        }


        [HttpPost]
        public string UserLogin()
        {
            // Results: "1" success, "2" administrator whose license/config is incomplete, or a
            // message from nameArr in the chosen language; exception text can also be returned.
            string loginstate = "0";

            var username = HttpContext.Request.Form["username"].ToString();
            var password = HttpContext.Request.Form["password"].ToString();
            // sysLan selects the column of nameArr.titles: 0 for the Chinese text, 1 for the
            // English. int.Parse runs outside the try, so a missing or non-numeric value throws
            // out of the action, while an index other than 0 or 1 fails inside the try and its
            // message is returned.
            var sysLan = int.Parse(HttpContext.Request.Form["sysLan"].ToString());

            string connetStr = WebConStr.GetConnStr();
            // SELECT * is read by position below, so the code depends on usermanagement keeping
            // password, userrights, realname and phone as columns 2, 3, 4 and 5.
            string sqlstr = "SELECT * FROM usermanagement WHERE username=@username";
            MySqlConnection myConnection = new MySqlConnection(connetStr);

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(sqlstr, myConnection);
                myCommand.SelectCommand.Parameters.AddWithValue("@username", username);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num = myDataSet.Tables[0].Columns.Count;
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    // Row 0 of nameArr: the account does not exist.
                    loginstate = nameArr.titles[0, sysLan];
                }
                else if (myDataSet.Tables[0].Rows[0][2].ToString() == password)
                {
                    // The session is written before the license/config check, so even a
                    // non-administrator who receives the configuration message below stays logged
                    // in with a populated session.
                    HttpContext.Session.SetString("username", username);
                    HttpContext.Session.SetString("password", password);
                    HttpContext.Session.SetString("userrights", myDataSet.Tables[0].Rows[0][3].ToString());
                    HttpContext.Session.SetString("realname", myDataSet.Tables[0].Rows[0][4].ToString());
                    HttpContext.Session.SetString("phone", myDataSet.Tables[0].Rows[0][5].ToString());
                    HttpContext.Session.SetString("sc", "distributor");
                    HttpContext.Session.SetString("lk", "/Default.html");

                    string sysStatus = loadSystemStatus();
                    systemStatus ssObj = JsonConvert.DeserializeObject<systemStatus>(sysStatus);

                    if (ssObj.licenseDays == "0" || ssObj.licenseStatus != "1" || ssObj.configStatus != "1")
                    {
                        // Only the rights value '管理员' is exempt: that user gets "2" so the page
                        // can continue to license and device setup, while every other user gets
                        // the message from nameArr row 1 asking for an administrator login.
                        if (myDataSet.Tables[0].Rows[0][3].ToString() == "管理员")
                        {
                            loginstate = "2"; //管理员不需配置跳转
                        }
                        else
                        {
                            loginstate = nameArr.titles[1, sysLan];
                        }
                    }
                    else
                    {
                        loginstate = "1";
                    }
                }
                else
                {
                    // Row 2 of nameArr: wrong password.
                    loginstate = nameArr.titles[2, sysLan];
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                return EE.Message;
            }
            return loginstate;
        }

        [HttpGet]
        public string UserLogout()
        {
            // Returns "0" when no session could be loaded; otherwise the lk value saved at login,
            // so the page knows where to send the user after logout.
            string logouput;

            if (!HttpContext.Session.IsAvailable)
            {
                logouput = "0";
            }
            else
            {
                // lk must be read before Clear, which removes every key including lk.
                logouput = HttpContext.Session.GetString("lk");
                HttpContext.Session.Clear();
            }
            return logouput;
        }

        //PLC check apprunning
        [HttpGet]
        public string CheckAppRunning()
        {
            // Decides whether the realdata writer is running: the newest row of this month's table
            // must be at most 20 seconds old, and if it is not, the newest Id is sampled three
            // times 500 ms apart and any change counts as running. Returns "1" running, "0"
            // stopped, or an exception message.
            string runState;

            string connetStr = WebConStr.GetConnStr();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "";
            string currYearMonth = currentYearMonth();
            // Table name is "realdata" plus the current year and month as yyyy_MM, so the check
            // always looks at the current month's table only.
            strsql = "SELECT 日期, 时间 FROM realdata"+ currYearMonth + " ORDER BY Id DESC LIMIT 1";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    runState = "0";
                }
                else
                {
                    string date = myDataSet.Tables[0].Rows[0][0].ToString();
                    string time = myDataSet.Tables[0].Rows[0][1].ToString();
                    string dateTime;
                    // Date separators '/' become '-', and the first eight characters of the time
                    // (hh:mm:ss) are kept, building a string such as "2024-1-5T08:30:15"-style
                    // text for DateTime.Parse; a time shorter than eight characters throws and its
                    // message becomes the result.
                    string date0 = date.Replace('/', '-');
                    string time0 = time.Substring(0, 8);
                    dateTime = date0 + "T" + time0;

                    DateTime curdatetime = DateTime.Parse(dateTime);
                    // Rows written within the last 20 seconds mean "1"; anything older is only
                    // provisionally "0" and is rechecked by Id below.
                    if (DateTime.Now.AddSeconds(-20) > curdatetime)
                    {
                        runState = "0";
                    }
                    else
                    {
                        runState = "1";
                    }
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                string str = EE.Message;
                runState = str;
            }

            // An exception message in runState skips this second check, so errors from the
            // timestamp query are returned as they are.
            if (runState == "0")
            {
                strsql = "SELECT Id FROM realdata" + currYearMonth + " ORDER BY Id DESC LIMIT 1";
                string Id1;
                string Id2;
                string Id3;
                try
                {
                    myConnection.Open();
                    MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                    DataSet myDataSet = new DataSet();
                    myCommand.Fill(myDataSet);
                    myConnection.Close();
                    int num0 = myDataSet.Tables[0].Rows.Count;
                    if (num0 <= 0)
                    {
                        // An empty table yields "no Data" for every sample, which compares equal
                        // and leads to "0".
                        Id1 = "no Data";
                    }
                    else
                    {
                        Id1 = myDataSet.Tables[0].Rows[0][0].ToString();
                    }

                    // delay_ms spins on the request thread, so this branch holds the request for
                    // about one second in total.
                    delay_ms(500);

                    myConnection.Open();
                    myCommand = new MySqlDataAdapter(strsql, myConnection);
                    myDataSet = new DataSet();
                    myCommand.Fill(myDataSet);
                    myConnection.Close();
                    num0 = myDataSet.Tables[0].Rows.Count;
                    if (num0 <= 0)
                    {
                        Id2 = "no Data";
                    }
                    else
                    {
                        Id2 = myDataSet.Tables[0].Rows[0][0].ToString();
                    }

                    delay_ms(500);

                    myConnection.Open();
                    myCommand = new MySqlDataAdapter(strsql, myConnection);
                    myDataSet = new DataSet();
                    myCommand.Fill(myDataSet);
                    myConnection.Close();
                    num0 = myDataSet.Tables[0].Rows.Count;
                    if (num0 <= 0)
                    {
                        Id3 = "no Data";
                    }
                    else
                    {
                        Id3 = myDataSet.Tables[0].Rows[0][0].ToString();
                    }

                    // Three equal Ids across roughly one second mean no new rows were inserted, so
                    // the writer is considered stopped; any difference means it is still
                    // inserting.
                    if (Id1 == Id2 && Id2 == Id3)
                    {
                        runState = "0";
                    }
                    else
                    {
                        runState = "1";
                    }
                }
                catch (Exception EE)
                {
                    myConnection.Close();
                    string str = EE.Message;
                    runState = str;
                }
            }
            return runState;
        }

        //Analyze APP check apprunning
        [HttpGet]
        public string CheckAnalyzRunning()
        {
            // Same two-stage check as CheckAppRunning but on the datelist table, which stores only
            // a date: the newest date must be no earlier than yesterday, otherwise the newest Id
            // is sampled three times 500 ms apart.
            string runState;

            string connetStr = WebConStr.GetConnStr();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "";
            string currYearMonth = currentYearMonth();
            strsql = "SELECT 日期 FROM datelist ORDER BY Id DESC LIMIT 1";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    runState = "0";
                }
                else
                {
                    string date = myDataSet.Tables[0].Rows[0][0].ToString();
                    string dateTime;
                    // Only the date column is read, so the parsed value is that day at midnight.
                    string date0 = date.Replace('/', '-');
                    dateTime = date0;

                    DateTime curdatetime = DateTime.Parse(dateTime);
                    // Today's date at 00:00; subtracting one day gives yesterday at 00:00. A
                    // newest entry dated today or yesterday gives "1", and one dated two days ago
                    // gives provisional "0".
                    DateTime dayEnd = DateTime.Now.Date;
                    if (dayEnd.AddDays(-1) > curdatetime)
                    { 
                        runState = "0";
                    }
                    else
                    {
                        runState = "1";
                    }
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                string str = EE.Message;
                runState = str;
            }

            if (runState == "0")
            {
                strsql = "SELECT Id FROM datelist ORDER BY Id DESC LIMIT 1";
                string Id1;
                string Id2;
                string Id3;
                try
                {
                    myConnection.Open();
                    MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                    DataSet myDataSet = new DataSet();
                    myCommand.Fill(myDataSet);
                    myConnection.Close();
                    int num0 = myDataSet.Tables[0].Rows.Count;
                    if (num0 <= 0)
                    {
                        Id1 = "no Data";
                    }
                    else
                    {
                        Id1 = myDataSet.Tables[0].Rows[0][0].ToString();
                    }

                    delay_ms(500);

                    myConnection.Open();
                    myCommand = new MySqlDataAdapter(strsql, myConnection);
                    myDataSet = new DataSet();
                    myCommand.Fill(myDataSet);
                    myConnection.Close();
                    num0 = myDataSet.Tables[0].Rows.Count;
                    if (num0 <= 0)
                    {
                        Id2 = "no Data";
                    }
                    else
                    {
                    Id2 = myDataSet.Tables[0].Rows[0][0].ToString();
                    }

                    delay_ms(500);

                    myConnection.Open();
                    myCommand = new MySqlDataAdapter(strsql, myConnection);
                    myDataSet = new DataSet();
                    myCommand.Fill(myDataSet);
                    myConnection.Close();
                    num0 = myDataSet.Tables[0].Rows.Count;
                    if (num0 <= 0)
                    {
                        Id3 = "no Data";
                    }
                    else
                    {
                        Id3 = myDataSet.Tables[0].Rows[0][0].ToString();
                    }

                    // Equal Ids over about one second mean nothing was added to datelist, so "0"
                    // stands.
                    if (Id1 == Id2 && Id2 == Id3)
                    {
                        runState = "0";
                    }
                    else
                    {
                        runState = "1";
                    }
                }
                catch (Exception EE)
                {
                    myConnection.Close();
                    string str = EE.Message;
                    runState = str;
                }
            }
            return runState;
        }

        //CMS APP check apprunning
        [HttpGet]
        public string CheckCMSRunning()
        {
            // Same two-stage check as CheckAppRunning against the database reached through
            // GetConnStr_DT, with a 60-second freshness limit and 5000 ms between Id samples, so
            // the fallback holds the request for about ten seconds.
            string runState;

            string connetStr = WebConStr.GetConnStr_DT();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "";
            string currYearMonth = currentYearMonth();
            strsql = "SELECT 日期, 时间 FROM realdata" + currYearMonth + " ORDER BY Id DESC LIMIT 1";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    runState = "0";
                }
                else
                {
                    string date = myDataSet.Tables[0].Rows[0][0].ToString();
                    string time = myDataSet.Tables[0].Rows[0][1].ToString();
                    string dateTime;
                    string date0 = date.Replace('/', '-');
                    // As in CheckAppRunning, the time must have at least eight characters, or the
                    // Substring call throws and the message becomes the result.
                    string time0 = time.Substring(0, 8);
                    dateTime = date0 + "T" + time0;

                    DateTime curdatetime = DateTime.Parse(dateTime);
                    // Rows up to 60 seconds old count as running; older ones trigger the Id
                    // sampling below.
                    if (DateTime.Now.AddSeconds(-60) > curdatetime)
                    {
                        runState = "0";
                    }
                    else
                    {
                        runState = "1";
                    }
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                string str = EE.Message;
                runState = str;
            }

            if (runState == "0")
            {
                strsql = "SELECT Id FROM realdata" + currYearMonth + " ORDER BY Id DESC LIMIT 1";
                string Id1;
                string Id2;
                string Id3;
                try
                {
                    myConnection.Open();
                    MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                    DataSet myDataSet = new DataSet();
                    myCommand.Fill(myDataSet);
                    myConnection.Close();
                    int num0 = myDataSet.Tables[0].Rows.Count;
                    if (num0 <= 0)
                    {
                        Id1 = "no Data";
                    }
                    else
                    {
                        Id1 = myDataSet.Tables[0].Rows[0][0].ToString();
                    }

                    delay_ms(5000);

                    myConnection.Open();
                    myCommand = new MySqlDataAdapter(strsql, myConnection);
                    myDataSet = new DataSet();
                    myCommand.Fill(myDataSet);
                    myConnection.Close();
                    num0 = myDataSet.Tables[0].Rows.Count;
                    if (num0 <= 0)
                    {
                        Id2 = "no Data";
                    }
                    else
                    {
                        Id2 = myDataSet.Tables[0].Rows[0][0].ToString();
                    }

                    delay_ms(5000);

                    myConnection.Open();
                    myCommand = new MySqlDataAdapter(strsql, myConnection);
                    myDataSet = new DataSet();
                    myCommand.Fill(myDataSet);
                    myConnection.Close();
                    num0 = myDataSet.Tables[0].Rows.Count;
                    if (num0 <= 0)
                    {
                        Id3 = "no Data";
                    }
                    else
                    {
                        Id3 = myDataSet.Tables[0].Rows[0][0].ToString();
                    }

                    // Three equal Ids across about ten seconds mean this writer added nothing, so
                    // it is reported as stopped.
                    if (Id1 == Id2 && Id2 == Id3)
                    {
                        runState = "0";
                    }
                    else
                    {
                        runState = "1";
                    }
                }
                catch (Exception EE)
                {
                    myConnection.Close();
                    string str = EE.Message;
                    runState = str;
                }
            }
            return runState;
        }

        [HttpGet]
        public string loadLicenseState()
        {
            // Returns the isvalidate column of the licensekey row with id '1', "0" when that row
            // is missing, or the exception message on failure.
            StringBuilder resultStr = new StringBuilder();

            string connetStr = WebConStr.GetConnStr();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "SELECT isvalidate FROM licensekey WHERE id='1'";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num = myDataSet.Tables[0].Columns.Count;
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    resultStr.Append("0");
                }
                else
                {
                    resultStr.Append(myDataSet.Tables[0].Rows[0][0].ToString());
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                resultStr.Append(EE.Message);
            }
            return resultStr.ToString();
        }

        [HttpGet]
        public string loadSystemType()
        {
            // Returns the keytype column of licensekey row id '1', "0" when that row is missing,
            // or the exception message.
            StringBuilder resultStr = new StringBuilder();

            string connetStr = WebConStr.GetConnStr();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "SELECT keytype FROM licensekey WHERE id='1'";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num = myDataSet.Tables[0].Columns.Count;
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    resultStr.Append("0");
                }
                else
                {
                    resultStr.Append(myDataSet.Tables[0].Rows[0][0].ToString());
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                resultStr.Append(EE.Message);
            }
            return resultStr.ToString();
        }

        [HttpGet]
        public string loadVersionType()
        {
            // Returns the versiontype column of licensekey row id '1', "no Data" when that row is
            // missing, or the exception message.
            StringBuilder resultStr = new StringBuilder();

            string connetStr = WebConStr.GetConnStr();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "SELECT versiontype FROM licensekey WHERE id='1'";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num = myDataSet.Tables[0].Columns.Count;
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    resultStr.Append("no Data");
                }
                else
                {
                    resultStr.Append(myDataSet.Tables[0].Rows[0][0].ToString());
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                resultStr.Append(EE.Message);
            }
            return resultStr.ToString();
        }

        [HttpGet]
        public string loadCustomerType()
        {
            // Returns the customertype column of licensekey row id '1', "no Data" when that row is
            // missing, or the exception message.
            StringBuilder resultStr = new StringBuilder();

            string connetStr = WebConStr.GetConnStr();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "SELECT customertype FROM licensekey WHERE id='1'";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num = myDataSet.Tables[0].Columns.Count;
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    resultStr.Append("no Data");
                }
                else
                {
                    resultStr.Append(myDataSet.Tables[0].Rows[0][0].ToString());
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                resultStr.Append(EE.Message);
            }
            return resultStr.ToString();
        }

        [HttpGet]
        public string loadSoftwareState()
        {
            // Returns the softwarestate column of systemstate row id '1', "no Data" when that row
            // is missing, or the exception message.
            StringBuilder resultStr = new StringBuilder();

            string connetStr = WebConStr.GetConnStr();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "SELECT softwarestate FROM systemstate WHERE id='1'";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num = myDataSet.Tables[0].Columns.Count;
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    resultStr.Append("no Data");
                }
                else
                {
                    resultStr.Append(myDataSet.Tables[0].Rows[0][0].ToString());
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                resultStr.Append(EE.Message);
            }
            return resultStr.ToString();
        }

        [HttpGet]
        public string loadAxisIP()
        {
            // Returns "1" as soon as any asset whose drive type contains "G120" has an IP address
            // containing ':', which marks an IPv6 address; "0" when there are no rows or none
            // match; an exception message on failure.
            string ipAddress;
            string materialType;
            string returnState;

            string connetStr = WebConStr.GetConnStr();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "SELECT IP地址, 传动对象类型 FROM assetrecord";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num = myDataSet.Tables[0].Columns.Count;
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    returnState = "0";
                }
                else
                {
                    // Rows are scanned in the order the server returns them, and the first match
                    // ends the scan; the connection was already closed after Fill, so the early
                    // return leaves nothing open.
                    for (int idx = 0; idx < num0; idx++)
                    {
                        ipAddress = myDataSet.Tables[0].Rows[idx][0].ToString();
                        materialType = myDataSet.Tables[0].Rows[idx][1].ToString();

                        // Both tests are ordinal and case-sensitive, so "g120" does not match.
                        if (materialType.Contains("G120") && ipAddress.Contains(":"))
                        { //IPv6地址
                            returnState = "1";
                            return returnState;
                        }
                    }
                    returnState = "0";
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                string str = EE.Message;
                returnState = str;
            }
            return returnState;
        }





        [HttpGet]
        public string UpdateSystemstate()
        {
            // Reads license row id '1', derives the license mode text and writes it together with
            // the fixed version "4.1.0" into systemstate row id '1'. The response is "successful",
            // "unsuccessful", "no licensekey Data", or an error message possibly followed by one
            // of those words.
            string returnstr = "4.1.0";
            string materialsize = "";
            string licensetype;
            string versiontype;
            StringBuilder resultStr = new StringBuilder();
            string isvalidate;
            string lifedays;

            string connetStr = WebConStr.GetConnStr();
            MySqlConnection myConnection = new MySqlConnection(connetStr);
            string strsql = "SELECT isvalidate,lifedays,licensetype,versiontype FROM licensekey WHERE id='1'";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(strsql, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num = myDataSet.Tables[0].Columns.Count;
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    // A missing license row stops here, before any update is attempted.
                    resultStr.Append("no licensekey Data");
                    return resultStr.ToString();
                }
                else
                {
                    isvalidate = myDataSet.Tables[0].Rows[0][0].ToString();
                    lifedays = myDataSet.Tables[0].Rows[0][1].ToString();
                    licensetype = myDataSet.Tables[0].Rows[0][2].ToString();
                    versiontype = myDataSet.Tables[0].Rows[0][3].ToString();
                    // Only lifedays exactly "999" gives '正式'; every other value, including an
                    // empty one, gives '试用'.
                    if (lifedays == "999")
                    {
                        materialsize = "正式";
                    }
                    else
                    {
                        materialsize = "试用";
                    }
                    if (versiontype == "Professional")
                    {
                        licensetype = "EU";
                    }
                    else
                    {
                        licensetype = "OEM";
                    }
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                // If the read fails, materialsize stays empty and the update below still runs,
                // writing an empty licensemode; the response then holds the error text followed
                // directly by "successful" or "unsuccessful".
                resultStr.Append(EE.Message);
            }

            // materialsize can only be one of the two literal strings set above or empty, and
            // returnstr is a constant, so the statement text is fully determined by this method.
            strsql = "UPDATE systemstate SET licensemode= '" + materialsize + "', version= '" + returnstr + "' WHERE id='1'";

            try
            {
                myConnection.Open();
                MySqlCommand m = new MySqlCommand(strsql, myConnection);
                int selectresult = m.ExecuteNonQuery();
                myConnection.Close();
                m.Dispose();
                // Zero affected rows, for example when systemstate has no row with id '1', gives
                // "unsuccessful".
                if (selectresult > 0)
                {
                    resultStr.Append("successful");
                }
                else
                {
                    resultStr.Append("unsuccessful");
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                resultStr.Append(EE.Message);
            }
            return resultStr.ToString();
        }

        /*
        * SSO验证
        */
        [HttpGet]
        public string verify(string sso_token)
        {
            // Answers a source's check of an SSO token with JSON {"code","msg"}: 301 no token, 302
            // wrong number of parts, 401 unknown user, 402 token older than 300 seconds or in the
            // future, 200 success. This is the reply shape checkSSOLogin reads from a source's
            // verify URL.
            Dictionary<string, string> finalRet = new Dictionary<string, string>();
            if (sso_token == null || sso_token == "")
            {
                finalRet.Add("code", "301");
                finalRet.Add("msg", "no token");
                return JsonConvert.SerializeObject(finalRet);
            }

            // Invalid base64 throws FormatException here and is not turned into a JSON error.
            string ssoBase64 = Base64Decode(sso_token);
            string[] strSrr = ssoBase64.Split("_");
            // Like checkSSOLogin, the decoded text must split on '_' into exactly user, source and
            // time; the source part is not checked here.
            if (strSrr.Length != 3)
            {
                finalRet.Add("code", "302");
                finalRet.Add("msg", "token parameter error");
                return JsonConvert.SerializeObject(finalRet);
            }

            var username = strSrr[0];
            var source = strSrr[1];
            var time = strSrr[2];

            string connetStr = WebConStr.GetConnStr();
            bool user_valid;
            string sqlstr = "SELECT password,userrights,realname,phone FROM usermanagement WHERE username=@username";
            MySqlConnection myConnection = new MySqlConnection(connetStr);

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(sqlstr, myConnection);
                myCommand.SelectCommand.Parameters.AddWithValue("@username", username);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    user_valid = false;
                }
                else
                {
                    user_valid = true;
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                // A database failure returns the bare exception message, not the JSON shape the
                // other branches produce.
                return EE.Message;
            }

            // Non-numeric time text throws here and is not caught.
            long timestamp = Convert.ToInt64(time);
            DateTime dateTimeFromJS = ConvertIntToDateTime(timestamp);
            TimeSpan ts = DateTime.Now - dateTimeFromJS;
            double sec_diff = ts.TotalSeconds;
            bool valid;
            // Same window as checkSSOLogin: 0 to 300 seconds after the token's millisecond
            // timestamp, local time.
            if (sec_diff <= 300 && sec_diff >= 0)
            {
                valid = true;
            }
            else
            {
                valid = false;
            }

            // User existence is reported before age, so an unknown user with an expired token gets
            // 401, not 402.
            if (valid & user_valid)
            {
                finalRet.Add("code", "200");
                finalRet.Add("msg", "login successfully");
            }
            else if (!user_valid)
            {
                finalRet.Add("code", "401");
                finalRet.Add("msg", "user name not exists");
            }
            else if (!valid)
            {
                finalRet.Add("code", "402");
                finalRet.Add("msg", "time out");
            }
            else
            {
                finalRet.Add("code", "403");
                finalRet.Add("msg", "fail to login");
            }

            return JsonConvert.SerializeObject(finalRet);
        }

        /*
        * lk心跳
        */
        [HttpGet]
        public string HeartBeat()
        {
            // Constant reply lets a client confirm the service is reachable without touching the
            // database or session.
            return "HBOK";
        }

        /*
        * 是否免密登录
        */
        [HttpGet]
        public string checkLoginFree()
        {
            // Returns "true" and sets a fixed administrator session when the newest 'loginfree'
            // systemconfig row has the value "true" in any letter case; otherwise "false", or an
            // exception message on failure.
            string loginfree = "false";

            string connetStr = WebConStr.GetConnStr();
            string sqlstr = "SELECT configname,configvalue FROM systemconfig WHERE configname='loginfree' ORDER BY id DESC LIMIT 1";
            MySqlConnection myConnection = new MySqlConnection(connetStr);

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(sqlstr, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    loginfree = "false"; //no loginfree col
                }
                else if (String.Equals(myDataSet.Tables[0].Rows[0][0].ToString(), "loginfree", StringComparison.OrdinalIgnoreCase) && String.Equals(myDataSet.Tables[0].Rows[0][1].ToString(), "true", StringComparison.OrdinalIgnoreCase))
                { 
                    // These values give LoginValidation a complete set of keys, so the page treats
                    // the visitor as logged in with the '管理员' rights value.
                    HttpContext.Session.SetString("username", "admin");
                    HttpContext.Session.SetString("password", "admin");
                    HttpContext.Session.SetString("userrights", "管理员");
                    HttpContext.Session.SetString("realname", "admin");
                    HttpContext.Session.SetString("phone", "-");
                    HttpContext.Session.SetString("sc", "distributor");
                    HttpContext.Session.SetString("lk", "/Default.html");

                    loginfree = "true";
                }
                else
                {
                    loginfree = "false";
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                loginfree = EE.Message;
            }

            return loginfree;
        }


        /// <summary>
        /// Waits by spinning: it records the start time and loops until DateTime.Now passes start +
        /// ms, so the calling thread stays busy for the whole delay and ms &lt;= 0 returns at once.
        /// </summary>
        private void delay_ms(int ms)//模拟sleep
        {
            DateTime current = DateTime.Now;
            while (current.AddMilliseconds(ms) > DateTime.Now)
            {
            }
            return;
        }

        private string loadSystemStatus()
        {
            // Builds JSON with three string keys from licensekey and inverterconfig; the callers
            // deserialize it into systemStatus and compare the values with "0" and "1".
            string licenseStatus;
            string licenseDays;
            string sysConfStatus;
            string returnResults;

            string connetStr = WebConStr.GetConnStr();
            string sqlstr = "SELECT * FROM licensekey LIMIT 1";
            MySqlConnection myConnection = new MySqlConnection(connetStr);

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(sqlstr, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    licenseStatus = "0";
                    licenseDays = "0";
                }
                else
                {
                    // Column 2 of the first licensekey row must be exactly "1" for the license to
                    // count; then column 3 supplies licenseDays, otherwise both values are "0".
                    if (myDataSet.Tables[0].Rows[0][2].ToString() == "1")
                    {
                        licenseStatus = "1";
                        licenseDays = myDataSet.Tables[0].Rows[0][3].ToString();
                    }
                    else
                    {
                        licenseStatus = "0";
                        licenseDays = "0";
                    }
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                // The error text takes the place of licenseStatus, which is then not "1", so
                // callers treat a failed read as an invalid license.
                licenseStatus = EE.Message;
                licenseDays = "0";
            }

            sqlstr = "SELECT * FROM inverterconfig";

            try
            {
                myConnection.Open();
                MySqlDataAdapter myCommand = new MySqlDataAdapter(sqlstr, myConnection);
                DataSet myDataSet = new DataSet();
                myCommand.Fill(myDataSet);
                myConnection.Close();

                // Any row at all in inverterconfig counts as configured; an empty table gives "0".
                int num0 = myDataSet.Tables[0].Rows.Count;
                if (num0 <= 0)
                {
                    sysConfStatus = "0";
                }
                else
                {
                    sysConfStatus = "1";
                }
            }
            catch (Exception EE)
            {
                myConnection.Close();
                // On failure configStatus holds the error text, which is not "1", so logins see
                // incomplete configuration and return "2".
                sysConfStatus = EE.Message;
            }

            // SortedDictionary orders the keys alphabetically, giving for example
            // {"configStatus":"1","licenseDays":"999","licenseStatus":"1"}; deserialization
            // matches keys by name, so the order does not matter to the callers.
            SortedDictionary<string, string> resultDict = new SortedDictionary<string, string>();
            resultDict.Add("licenseStatus", licenseStatus);
            resultDict.Add("licenseDays", licenseDays);
            resultDict.Add("configStatus", sysConfStatus);
            returnResults = JsonConvert.SerializeObject(resultDict);

            return returnResults;
        }

        string currentYearMonth()
        {
            // Four-digit year, underscore, two-digit month, for example "_05" for May, matching
            // the realdata table name suffix.
            return DateTime.Now.ToString("yyyy_MM");
        }

        private string Base64Decode(string Message)
        {
            // Throws FormatException on text that is not valid base64; on .NET Core
            // Encoding.Default is UTF-8, so the token's bytes are read as UTF-8.
            byte[] outputb = Convert.FromBase64String(Message);
            return Encoding.Default.GetString(outputb);
        }

        private DateTime ConvertIntToDateTime(long time)
        {
            // The Unix epoch is shifted into the machine's local time zone before the milliseconds
            // are added, so the result compares directly with DateTime.Now; for example 60000
            // gives one minute after the local epoch.
            DateTime dateTimeStamp = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
            DateTime dt = dateTimeStamp.AddMilliseconds(time);
            return dt;
        }

        private string HttpGetInfo(string url)
        {
            // Plain GET with a 15-second timeout and no redirect following; the body is read as
            // UTF-8 text and returned.
            System.Net.HttpWebRequest httpRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            httpRequest.Method = "GET";
            httpRequest.Accept = "*/*";
            httpRequest.Timeout = 15000;
            httpRequest.AllowAutoRedirect = false;

            System.Net.WebResponse webResponse = null;
            string result = null;
            try
            {
                webResponse = httpRequest.GetResponse();
                if (webResponse != null)
                {
                    StreamReader sr = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8);
                    result = sr.ReadToEnd();
                    sr.Close();
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so timeouts and HTTP errors reach the caller's catch;
                // checkSSOLogin returns their message.
                throw;
            }
            finally
            {
                httpRequest = null;
                webResponse = null;
            }

            return result;
        }

        /*
        * 处理Json的实体类(视图)
        */
        private class systemStatus
        {
            //系统
            public string licenseStatus { get; set; }
            /// <summary>
            /// Property names match the JSON keys written by loadSystemStatus, which lets Json.NET
            /// fill them by name; all values stay strings and are compared with "0" and "1" as
            /// text.
            /// </summary>
            public string licenseDays { get; set; }
            public string configStatus { get; set; }
        }

        /*
        * 处理Json的实体类(视图)
        */
        private class sourceResp
        {
            /// <summary>
            /// Shape of a source's verify reply; only code "200" is accepted, and msg is kept when
            /// the code differs.
            /// </summary>
            public string code { get; set; }
            public string msg { get; set; }
        }

        /*
        * 用户命名
        */
        private static class nameArr
        {
            /// <summary>
            /// Rows are the login messages (0: account does not exist, 1: an administrator must log
            /// in and finish license and device setup, 2: wrong password) and columns are languages
            /// (0 Chinese, 1 English), indexed as titles[row, sysLan] in UserLogin.
            /// </summary>
            public static string[,] titles = {{ "用户名不存在!", "The account does not exist!"},
                                            { "请使用管理员账号登录并完成授权和设备配置！", "Please log in with an administrator account and complete license and device configuration!"},
                                            { "密码错误！", "Wrong password!" }};
        }

        /*
        * 来源白名单
        */
        private static class serviceWhitelist
        {
            public static string[] wList = { "PIS", "productLine" };
        }
    }
}
