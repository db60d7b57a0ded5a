/*
 * Checks the license key stored in MySQL against serial numbers read from the configured drives
 * and returns the outcome as a Licesences value. CheckLicenseOK decrypts the stored key and splits
 * it into fixed-position fields. It writes the decoded types, version and days back to the license
 * and system-state tables, then rebuilds the licensed inverter table, calling CheckPowerNumber in
 * one case to drop drives beyond the key's power-class counts. It sorts the drives by address form
 * and type and hands them to ChencklincenseByOPCUA, ChencklincenseByS7 and ChencklincenseByUSS,
 * which read a serial from each device and compare it with the key through CheckLisenceOK. A day
 * counter from the matching device and a date kept in a separate table limit how long temporary
 * licenses and device-less permanent licenses stay valid, and the whole check repeats until it
 * succeeds.
 */
using Dec;
using MQTTnet;
using MySqlConnector;
using NPOI.SS.Formula.Functions;
using OpcUaHelper;
using Sharp7;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System;
using static InverterEdgeV32netcore.ComHigherInfo;
using static InverterEdgeV32netcore.USSProtocol;
using static InverterEdgeV32netcore.MethodLibrary;
using static InverterEdgeV32netcore.InverterEdgeV32.Program;
using System.Net.Sockets;

namespace InverterEdgeV32netcore
{
    public class CheckLisence
    {
        /// <summary>
        /// Number of days a permanent license stays valid while no configured device returns a
        /// matching serial, counted from the date stored in the licensekeyculifeday table. With 10,
        /// a date stored 9 days ago still passes and one stored 10 days ago does not.
        /// </summary>
        public static int vailday = 10;
        /// <summary>
        /// Outcome of one device scan: whether any device's serial matched the key, the day counter
        /// read from a device, and, on the S7 path only, the raw serial words.
        /// </summary>
        private struct ResultFromDevice
        {
            public bool lisenceok;//授权是否成功
            public int CUdays;//授权时间已经使用的天数
            public string[] SNFromDevice;//从设备中读取的序列号
        }
        private struct ResultByS7
        {
            public double[] Power;//变频器额定功率
            public string[] Vectroname;//变频器类型
        }
       /// <summary>
       /// Power-class allowance decoded from the key on each pass of CheckLicenseOK;
       /// CheckPowerNumber receives a copy of it as a struct argument.
       /// </summary>
       private static Power powerfromkey;
       
       private struct Power//授权文件中变频器功率数量
        {
            public int low;//7.5kW以下变频器数量
            public int small;//7.5-55kW变频器数量
            public int middle;//55-250kW变频器数量
            public int high;//250kW以上变频器数量
        }
       
        /// <summary>
        /// Class boundaries are upper-inclusive: a rating of exactly 7.5 counts as low, exactly 55
        /// as small, exactly 250 as middle, and anything above 250 as high.
        /// </summary>
        private static double Power1 = 7.5;//功率分组边界1
        private static double Power2 = 55;//功率分组边界2
        private static double Power3 = 250;//功率分组边界3
        /// <summary>
        /// Shared decryptor that turns the stored key text into the fixed-layout plain string
        /// parsed in CheckLicenseOK.
        /// </summary>
        private static Dec.Enc enc = new Dec.Enc();
        /// <summary>
        /// Result returned by CheckLicenseOK. TempLicesence and PermanentLicesence come from the
        /// key's day field, and LicesenceOK is the final verdict. PWcheck is set only for version
        /// digit 0, and the four PW fields copy the power-class counts from the key.
        /// </summary>
        public struct Licesences
        {
            public bool TempLicesence;
            public bool PermanentLicesence;
            public bool LicesenceOK;
            public bool PWcheck;
            public int PWlow;
            public int PWsmall;
            public int PWmiddle;
            public int PWlarge;

        }
       
        public static Licesences CheckLicenseOK(string Logpath)
        {
            Licesences lisenceresult = new Licesences();
            //授权验证的时候会读取所有的变频器，将授权的变频器写到配置文件，并写到SQL数据库中，以后直接读取SQL
            int loopcount = 0;
            string SNfromKEY = "";
            string expiredate;
            // Three-digit day field from the key: above 300 marks a permanent license, 1 to 299 a
            // temporary one.
            int canvaildays=0;
            // Table names: the key table, the system-state table that mirrors several key fields,
            // and the table holding the stored day counter and date used for expiry.
            string SNmysqlconfig = "licensekey";
            string SNmysqlconfigdevice = "systemstate";
            string limitsql = "licensekeyculifeday";




            // Repeats the whole read, decode and check sequence until a pass sets LicesenceOK, so
            // the method returns only after a successful pass. lisenceresult is not reset between
            // passes, so flags set by an earlier pass carry over into later ones.
            while (lisenceresult.LicesenceOK == false)
            {
                loopcount += 1;
                // Logs the start message on the first pass only, so repeated passes do not fill
                // the log.
                if (loopcount < 2)
                {
                    logger.WriteLog("开始读取授权"); 
                }
               
                try
                 
                { 
                    //获取授权的SN并解密
                    DataTable licensedatatable = MySQL.ReadDataFromSQL(SQLname, SNmysqlconfig);
                    // With no license row, the pass only logs and the loop retries.
                    if (licensedatatable.Rows.Count != 0)
                    {
                        MySQL.UpdateLifeDays(SQLname, SQLInverterConfig, "UpdateFlag", "id", "0");
                        //licensekey,licensetime,lifedays;
                        string SNsstr = licensedatatable.Rows[0][1].ToString();
                        // Column 1 of the first row holds the encrypted key. Column 0 holds the
                        // license time, which every update below uses as the row key.
                        string str = enc.DesDecrypt(SNsstr);
                        int len = str.Length;
                        // The plain key has a fixed layout around position 26. Characters 0-16 are
                        // the descriptor, 17-22 the expiry as yyMMdd, 23-25 the day count, and
                        // everything from 26 on is the serial matched against devices. A plain
                        // string shorter than 26 characters makes Substring throw, which the catch
                        // logs before the loop retries.
                        int totalafterday = 26;
                        SNfromKEY = str.Substring(totalafterday);
                        // Example: characters 23-25 reading "030" give canvaildays 30, which is a
                        // temporary license; "999" gives 999.
                        canvaildays = Convert.ToInt32(str.Substring(totalafterday - 3, 3));
                        // Builds a yyyy-MM-dd string by putting "20" in front of the two-digit
                        // year; Convert.ToDateTime throws later if these digits are not a valid
                        // date.
                        expiredate = "20" + str.Substring(totalafterday - 9, 2) + "-" + str.Substring(totalafterday - 7, 2) + "-" + str.Substring(totalafterday - 5, 2);


                        // Descriptor fields by index: 2 is the key type, 3 the license type (0 CU,
                        // 1 axis), 4-5 the CU number and 6 the version. Indices 7-14 hold four
                        // two-digit power-class counts, and 15 and 16 hold two further version
                        // digits.
                        string SNvector = str.Substring(0, totalafterday - 9);
                        string licensetime = licensedatatable.Rows[0][0].ToString();
                        string keytype = SNvector[2].ToString();
                        string vectorkeytype = SNvector[3].ToString();
                        string CUnumber = SNvector.Substring(4, 2);
                        string licensecversion = SNvector[6].ToString();
                        // PWcheck is decided on the raw digit, before the switch below replaces
                        // licensecversion with a name.
                        if (licensecversion == "0")
                        {
                            lisenceresult.PWcheck = true;
                        }
                        // Each count is two decimal digits, so the key can allow 0 to 99 drives
                        // per power class; non-digit characters make Convert.ToInt16 throw.
                        powerfromkey.low = Convert.ToInt16(SNvector.Substring(7, 2));
                        powerfromkey.small = Convert.ToInt16(SNvector.Substring(9, 2));
                        powerfromkey.middle = Convert.ToInt16(SNvector.Substring(11, 2));
                        powerfromkey.high = Convert.ToInt16(SNvector.Substring(13, 2));
                        lisenceresult.PWlow = powerfromkey.low;
                        lisenceresult.PWsmall = powerfromkey.small;
                        lisenceresult.PWmiddle = powerfromkey.middle;
                        lisenceresult.PWlarge = powerfromkey.high;
                        string vectorversion = SNvector[15].ToString();
                        string customerversion = SNvector[16].ToString();
                        switch (licensecversion)
                        {
                            case "0":
                                licensecversion = "Lite";
                                break;
                            case "1":
                                licensecversion = "Professional";
                                break;
                            case "2":
                                licensecversion = "Solrozo";
                                break;
                            default:
                                licensecversion = "Unknown";
                                break;
                        }
                        // Only digits 0 and 1 are mapped. Any other digit stays as it is and later
                        // takes the non-axis branch.
                        switch (vectorkeytype)
                        {
                            case "0":
                                vectorkeytype = "CU";
                                break;
                            case "1":
                                vectorkeytype = "axis";
                                break;
                        }
                        switch (customerversion)
                        {
                            case "0":
                                customerversion = "Standard";
                                break;
                            case "1":
                                customerversion = "Crane";
                                break;
                            case "2":
                                customerversion = "Solrozo";
                                break;
                            default:
                                customerversion = "Unknown";
                                break;
                        }
                        //licencetype=1为单轴授权
                        //版本选择 licensecversion== "0"为lite版，licensecversion== "1"为专业版
                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "CUnumber", licensetime, CUnumber);
                        // License type and version go to both the key table and the system-state
                        // table, while the other fields go only to the key table; every row is
                        // addressed by licensetime.
                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "licensetype", licensetime, vectorkeytype);
                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfigdevice, "licensetype", licensetime, vectorkeytype);
                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "keytype", licensetime, keytype);
                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "versiontype", licensetime, licensecversion);
                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfigdevice, "versiontype", licensetime, licensecversion);
                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "customertype", licensetime, customerversion);
                        // Formatting and reparsing drops the time of day, so the day differences
                        // below count whole calendar days.
                        DateTime time = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd"));
                        //比较天数并写到SQL 数据库中
                        TimeSpan ts = Convert.ToDateTime(expiredate).Subtract(time);
                        // A permanent license needs both the expiry more than 300 days away and a
                        // day field over 300; Convert.ToInt32 rounds the span to the nearest
                        // integer. Example: expiry 400 days ahead with field 999 writes lifedays
                        // 999. Field 999 with expiry 200 days ahead matches neither branch, so
                        // both flags stay false.
                        if (Convert.ToInt32(ts.TotalDays) > 300 && canvaildays > 300)
                        {
                            MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "lifedays", licensetime, "999"  );

                            MySQL.UpdateLifeDays(SQLname, SNmysqlconfigdevice, "lifedays", licensetime, "999" );
                            lisenceresult.PermanentLicesence = true;
                            lisenceresult.TempLicesence = false;
                            logger.WriteLog("永久授权");
                        }
                        // A temporary license covers day fields 1 to 299. A field of 0 or exactly
                        // 300 sets neither flag, leaving only the device match to decide
                        // LicesenceOK.
                        if (canvaildays > 0 && canvaildays < 300)
                        {
                            MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "lifedays", licensetime, canvaildays.ToString()  );
                           
                            MySQL.UpdateLifeDays(SQLname, SNmysqlconfigdevice, "lifedays", licensetime, canvaildays.ToString() );
                            lisenceresult.PermanentLicesence = false;
                            lisenceresult.TempLicesence = true;
                            logger.WriteLog("临时授权");
                        }


                        //读取配置表，修改功率

                        
                        DataTable originaldatatable = new DataTable();
                       
                        // Chooses which drives take part in the check. For axis Lite keys,
                        // CheckPowerNumber rebuilds the key table with only the drives that fit
                        // the power allowance; otherwise the full configuration is copied into it.
                        // An axis key with any other version leaves originaldatatable empty, so
                        // the pass logs the missing configuration and fails.
                        if (vectorkeytype == "axis")
                        {
                            //S120情况下
                            
                            if (licensecversion == "Lite")
                            {
                                //作为lite版处理,扫描网内所有变频器，对应功率
                                CheckPowerNumber(powerfromkey);
                                // Reads back the table CheckPowerNumber just rebuilt, so only
                                // drives that fit the key's power classes take part in the serial
                                // check.
                                originaldatatable = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfigKey);
                            }
                            
                            if(licensecversion== "Professional")
                            {
                                //作为专业版处理
                                originaldatatable = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfig);
                                // Truncating first keeps the key table an exact copy of the
                                // configuration instead of adding to rows from earlier passes.
                                MySQL.TruncateTable(SQLname, SQLInverterConfigKey);
                                MySQL.WriteTableToSQL(SQLname, SQLInverterConfigKey, originaldatatable);
                            }
                            
                        }
                        else
                        {
                            originaldatatable = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfig);
                            MySQL.TruncateTable(SQLname, SQLInverterConfigKey);
                            MySQL.WriteTableToSQL(SQLname, SQLInverterConfigKey, originaldatatable);
                        }
                        // A scan that is not run leaves its result at the default: lisenceok false
                        // and CUdays 0.
                        ResultFromDevice CUauthorizeresult = new ResultFromDevice();
                        ResultFromDevice ossresultFromdevice = new ResultFromDevice();
                        ResultFromDevice ussresultFromdevice = new ResultFromDevice();

                        // Rows are split by column 1 (type) and column 2 (address), and the splits
                        // overlap. A lowercase "simotion" row with a colon in its address lands in
                        // both s7table and ossTable, and every row without a colon lands in
                        // ussTable, Simotion rows included.
                        DataTable s7table = originaldatatable.Clone();
                        DataTable ossTable = originaldatatable.Clone();
                        DataTable ussTable = originaldatatable.Clone();
                        for (int i = 0; i < originaldatatable.Rows.Count; i++)
                        {
                            if (originaldatatable.Rows[i][1].ToString() == "Simotion" || originaldatatable.Rows[i][1].ToString() == "simotion")
                            {
                                s7table.ImportRow(originaldatatable.Rows[i]);
                            }
                            if (originaldatatable.Rows[i][1].ToString() != "Simotion" && 
                                originaldatatable.Rows[i][2].ToString().Contains(":"))
                            {
                                ossTable.ImportRow(originaldatatable.Rows[i]);
                            }
                            if (!originaldatatable.Rows[i][2].ToString().Contains(":"))
                            {
                                ussTable.ImportRow(originaldatatable.Rows[i]);
                            }
                        }
                       
                        // An empty drive list skips every device check, and LicesenceOK stays
                        // false for this pass.
                        if (originaldatatable.Rows.Count > 0)
                        {
                           // When the key's serial equals this literal, no device is contacted;
                           // the license is marked temporary and counted as a CU match with 0
                           // days.
                           if(SNfromKEY == "demo0101")
                            {
                                lisenceresult.TempLicesence = true;
                                CUauthorizeresult.lisenceok = true;
                            }
                           else
                            {
                                // Vectortype stays empty for the S7 and OPC UA scans, so
                                // CheckLisenceOK uses its hex-decoding comparison for them.
                                string Vectortype = "";
                                if (s7table.Rows.Count>0)
                                {
                                    CUauthorizeresult = ChencklincenseByOPCUA(s7table, SNfromKEY, Vectortype);
                                }
                                if (ussTable.Rows.Count > 0)
                                {
                                    // Drives addressed without a colon are read over S7, and the
                                    // result is stored in ossresultFromdevice. The colon-addressed
                                    // ossTable goes to ChencklincenseByUSS only if this S7 scan
                                    // found no match.
                                    ossresultFromdevice=ChencklincenseByS7(ussTable, SNfromKEY, Vectortype);
                                }
                                if(!ossresultFromdevice.lisenceok)
                                {
                                    if (ossTable.Rows.Count > 0)
                                    {
                                        // Each iteration rescans the whole ossTable using the
                                        // current row's type, and only the last iteration's result
                                        // is kept. Example: with rows of type "G120" then "SE",
                                        // the kept result comes from a scan run with Devicetype
                                        // "SE", which compares serials directly.
                                        for(int i= 0; i < ossTable.Rows.Count; i++)
                                        {
                                            Vectortype = ossTable.Rows[i][1].ToString();
                                            ussresultFromdevice = ChencklincenseByUSS(ossTable, SNfromKEY, Vectortype);
                                        }
                                    }
                                }
                            }
                           

                           // A match from any of the three scans makes the license valid for this
                           // pass and sets isvalidate to 1 in both tables.
                           if(CUauthorizeresult.lisenceok | ossresultFromdevice.lisenceok| ussresultFromdevice.lisenceok)
                            {
                                lisenceresult.LicesenceOK = true;
                                logger.WriteLog("SN正确");
                                MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "isvalidate", licensetime, "1"  );

                                MySQL.UpdateLifeDays(SQLname, SNmysqlconfigdevice, "isvalidate", licensetime, "1"  );
                            }
                           
                           else if(lisenceresult.PermanentLicesence )
                            {
                                // A permanent license without a device match gets a grace period
                                // of vailday days, counted from the date in column 3 of the first
                                // limitsql row. Example: a date stored 4 days ago gives alynow 4,
                                // which is below 10, so the license is valid; 10 or more days
                                // fails and the loop retries.
                                DataTable everlic = MySQL.ReadDataFromSQL(SQLname, limitsql);
                                ArrayList alll = new ArrayList();
                                if (everlic.Rows.Count > 0)
                                {
                                    string everfirst = everlic.Rows[0][3].ToString();
                                    // If the stored date cannot be parsed, LicesenceOK stays false
                                    // and no specific message is logged.
                                    if (DateTime.TryParse(everfirst, out DateTime dftime))
                                    {
                                        TimeSpan tss = time.Subtract(Convert.ToDateTime(everfirst));
                                        int alynow = Convert.ToInt32(tss.TotalDays);
                                        if (vailday > alynow)
                                        {
                                            lisenceresult.LicesenceOK = true;
                                           
                                        }
                                        else
                                        {
                                            lisenceresult.LicesenceOK = false;
                                            logger.WriteLog("设备超过允许天数");
                                        }
                                    }
                                    //读取表格
                                }
                                else
                                {
                                    // With no row yet, this stores two "0" values and today's
                                    // date, starting the grace period, and accepts the license for
                                    // this pass.
                                    for (int d = 0; d < 2; d++)
                                    {
                                        alll.Add("0");
                                    }
                                    alll.Add(DateTime.Now.ToString("yyyy-MM-dd"));
                                    MySQL.WriteInverterDataToMysql(SQLname, limitsql, alll);
                                    lisenceresult.LicesenceOK = true;
                                }
                               
                                // This message is logged on every path through the permanent
                                // branch, including while the grace period is still running.
                                logger.WriteLog("授权设备未在线");
                            }
                           else
                            {
                                lisenceresult.LicesenceOK = false;
                                logger.WriteLog("授权不正确"+"s7"+ ossresultFromdevice.lisenceok.ToString()+ "opc" + CUauthorizeresult.lisenceok.ToString()+ "uss" + ussresultFromdevice.lisenceok.ToString());

                            }


                            //如果是临时授权，且授权正确，判断天数
                           
                        }
                       else
                        {
                            
                            logger.WriteLog("没有配置文件无法检测授权");
                        }
                       // Temporary licenses that passed the device check are then limited by days.
                       // Only day counters from matching scans are used; if several matched, the
                       // later one in the order S7, OPC UA, USS wins.
                       if( lisenceresult.TempLicesence && lisenceresult.LicesenceOK)
                        {
                            ArrayList newValue = new ArrayList();
                            DataTable dtcuday = MySQL.ReadDataFromSQL(SQLname, limitsql);
                            int userday;
                            string cuday = "";
                            string lastday = "";
                            string nowday = DateTime.Now.ToString("yyyy-MM-dd");
                            bool existcuday = false;
                            if (ossresultFromdevice.lisenceok == true)
                            {
                                cuday = ossresultFromdevice.CUdays.ToString();
                                existcuday = true;
                            }
                            if(CUauthorizeresult.lisenceok == true)
                            {
                                cuday = CUauthorizeresult.CUdays.ToString();
                                existcuday = true;
                            }
                            if (ussresultFromdevice.lisenceok == true)
                            {
                                cuday = ussresultFromdevice.CUdays.ToString();
                                existcuday = true;
                            }
                            // An existing row holds the device day counter in column 2 and the
                            // date recorded when the row was written in column 3.
                            if (dtcuday.Rows.Count > 0)
                            {
                                userday = Convert.ToInt32(dtcuday.Rows[0][2]);
                                lastday = dtcuday.Rows[0][3].ToString();//上一次使用天数
                                if (DateTime.TryParse(lastday, out DateTime dttime))
                                {
                                    TimeSpan tss = time.Subtract(Convert.ToDateTime(lastday));
                                    int aly=Convert.ToInt32( tss.TotalDays);//一台西门子变频器的计时
                                    // Remaining days are worked out two ways and the smaller is
                                    // kept: from calendar days since the stored date, and from how
                                    // far the device's own counter has moved since it was stored.
                                    // Example: canvaildays 30 with the date stored 12 days ago
                                    // gives aasdw 18. A device counter of 150 against a stored 140
                                    // gives asdw 10 and aally 20. allydays is 18 and is written as
                                    // lifedays.
                                    int aasdw = canvaildays - aly;
                                    int asdw=Convert.ToInt32(cuday)-userday;//使用了
                                    
                                    int aally = canvaildays - asdw;
                                    int allydays =Math.Min(aasdw,aally) ;
                                    // Zero days left still passes. A negative result fails the
                                    // license, writes isvalidate 0 and makes the loop retry.
                                    if(allydays>= 0)
                                    {
                                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "lifedays", licensetime, allydays.ToString()  );                                       
                                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfigdevice, "lifedays", licensetime,allydays.ToString()  );
                                    }
                                    else
                                    {
                                        logger.WriteLog("授权到期"+ asdw.ToString()+","+ canvaildays.ToString()+"," + aasdw.ToString()+"," + cuday+"," + userday.ToString());
                                        lisenceresult.LicesenceOK = false;
                                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "isvalidate", licensetime, "0"  );
                                        MySQL.UpdateLifeDays(SQLname, SNmysqlconfigdevice, "isvalidate", licensetime, "0" );
                                        
                                    }
                                   


                                }
                                else
                                {
                                    logger.WriteLog("时间不正确");
                                    lisenceresult.LicesenceOK = false;
                                    MySQL.UpdateLifeDays(SQLname, SNmysqlconfig, "isvalidate", licensetime, "0"  );
                                    MySQL.UpdateLifeDays(SQLname, SNmysqlconfigdevice, "isvalidate", licensetime, "0"  );
                                   
                                }
                            }
                            else
                            {
                                // On the first temporary run, the label, the device counter and
                                // today's date are recorded as the baseline for later runs. They
                                // are written only when a matching scan supplied a counter.
                                newValue.Add("CUlifedays");
                                newValue.Add(cuday);
                                newValue.Add(nowday);
                                // nowday comes from the yyyy-MM-dd format, so this parse is
                                // expected to succeed.
                                if (DateTime.TryParse(nowday, out DateTime dtime))
                                {
                                    if (existcuday == true)
                                    {
                                        MySQL.WriteInverterDataToMysql(SQLname, limitsql, newValue);
                                    }
                                    else
                                    {
                                        logger.WriteLog("天数不正确");
                                    }
                                }
                                else
                                {
                                    logger.WriteLog("时间格式不正确"+nowday+dtime.ToString());
                                }
                                

                            }
                        }
                    }
                    else 
                    {
                        
                        logger.WriteLog("无授权");
                    }
                    
                } 
                catch (Exception ee)
                {
                    // Any exception in a pass, such as a short key string, an invalid date or a
                    // failed database call, is logged, and the loop starts the next pass.
                    logger.WriteLog("读取授权有误"+ee?.ToString());
                }
            }

            return lisenceresult;
        }
        /// <summary>
        /// 通过S7读取SN，时间，确定权限
        /// </summary>
        static ResultFromDevice ChencklincenseByS7(DataTable dt, string SNFromCU, string VectorType)
        {
            // Tries each non-Simotion row over S7 in turn and stops at the first device whose
            // serial matches; lisenceok is true only on such a match. CUdays ends up from the last
            // connected device whose day read succeeded, so a non-matching device can set it
            // before a later match overwrites it.
            ResultFromDevice resultFromDevice = new ResultFromDevice();
            try
            {
                resultFromDevice.CUdays = 0;
                // Only rows whose type is exactly "Simotion" are left out, so a lowercase
                // "simotion" row is still tried over S7.
                DataTable ossTable = dt.Clone();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i][1].ToString() != "Simotion")
                    {
                        ossTable.ImportRow(dt.Rows[i]);
                    }
                }
                if (ossTable.Rows.Count > 0)
                {
                    for (int i = 0; i < ossTable.Rows.Count; i++)
                    {
                        S7Struct s7Struct = new S7Struct();
                        s7Struct.client = new Sharp7.S7Client();
                        s7Struct.s7multivar = new Sharp7.S7MultiVar(s7Struct.client);
                        // Primary serial read: 18 u16 words of parameter 7758, indices 0 to 17,
                        // from drive object 1.
                        ParameterStruct[] s7Struct1 = new ParameterStruct[18];

                        bool chencklincenseByS7 = false;

                        for (int j = 0; j < 18; j++)
                        {
                            s7Struct1[j].InverterNo = 1;
                            s7Struct1[j].ParameterIndex = j;
                            s7Struct1[j].ParameterNo = "7758";
                            s7Struct1[j].ParameterDataType = "u16";

                        }
                        ReadWriteResult readWriteResult = new ReadWriteResult();
                        //读取授权时间
                        ParameterStruct[] s7Struct2 = new ParameterStruct[1];
                        // Day counter: a single u32 read of parameter 2114, index 1.
                        s7Struct2[0].InverterNo = 1;
                        s7Struct2[0].ParameterIndex = 1;
                        s7Struct2[0].ParameterNo = "2114";
                        s7Struct2[0].ParameterDataType = "u32";
                        ReadWriteResult readWriteResult1 = new ReadWriteResult();
                        // Fallback serial read, used only if the primary read fails: parameter
                        // 7843, with indices running backwards from 19 to 2.
                        ParameterStruct[] s7Struct3 = new ParameterStruct[18];

                        for (int j = 0; j < 18; j++)
                        {
                            s7Struct3[j].InverterNo = 1;
                            s7Struct3[j].ParameterIndex = 19 - j;
                            s7Struct3[j].ParameterNo = "7843";
                            s7Struct3[j].ParameterDataType = "u16";

                        }
                        ParameterStruct[] s7Struct4 = new ParameterStruct[8];

                        for (int j = 0; j < 8; j++)
                        {
                            s7Struct4[j].InverterNo = 1;
                            s7Struct4[j].ParameterIndex = j + 30;
                            s7Struct4[j].ParameterNo = "9901";
                            s7Struct4[j].ParameterDataType = "u16";

                        }
                        try
                        {
                            // Connects to the address in column 2 with rack 0 and slot 0.
                            s7Struct.client.ConnectTo(ossTable.Rows[i][2].ToString().Trim(), 0, 0);
                            if (s7Struct.client.Connected)
                            {
                                logger.WriteLog("连接成功" + ossTable.Rows[i][2].ToString().Trim());


                                readWriteResult = ReadInverterParameterwithIndexbyS7(s7Struct, s7Struct1);
                                readWriteResult1 = ReadInverterParameterwithIndexbyS7(s7Struct, s7Struct2);
                                if (!readWriteResult.success)
                                {
                                    readWriteResult = ReadInverterParameterwithIndexbyS7(s7Struct, s7Struct3);
                                }

                                resultFromDevice.SNFromDevice = new string[18];
                                // The serial words are passed on as the read returned them, even
                                // when both serial reads failed; a null array makes CheckLisenceOK
                                // return false.
                                resultFromDevice.SNFromDevice = readWriteResult.Readresult;

                                // An empty device type and an empty protocol select the
                                // hex-decoding comparison in CheckLisenceOK.
                                chencklincenseByS7 = CheckLisenceOK(SNFromCU, resultFromDevice.SNFromDevice, VectorType, "");
                                if (readWriteResult1.success)
                                {
                                    resultFromDevice.CUdays = Convert.ToInt32(readWriteResult1.Readresult[0]);
                                }

                                if (chencklincenseByS7)
                                {
                                    resultFromDevice.lisenceok = true;
                                    s7Struct.client.Disconnect();
                                }

                            }
                            else
                            {
                                logger.WriteLog("无法连接到CU" + ossTable.Rows[i][2].ToString().Trim());
                            }


                        }
                        catch (Exception ee)
                        {
                            s7Struct.client.Disconnect();
                            logger.WriteLog("获取授权读取参数错误" + ee?.ToString());
                        }
                        finally
                        {
                            // The finally block disconnects each row's client whether it matched,
                            // failed or threw.
                            s7Struct.client.Disconnect();
                        }
                        if (chencklincenseByS7)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    logger.WriteLog("没有S7配置文件");
                }
            }
            catch(Exception ee)
            {
                logger.WriteLog("读取授权报错" + resultFromDevice.SNFromDevice?.ToString()+ee.Message);
            }





            return resultFromDevice;
        }
        static ResultFromDevice ChencklincenseByOPCUA(DataTable dt, string SNFromCU, string VectorType)
        {
            // Scans rows whose type is exactly "Simotion" over OPC UA and stops at the first
            // serial match. Column 2 must hold ip:diag, and the CU name comes from column 3.
            ResultFromDevice resultFromDevice = new ResultFromDevice();
            SimotionOPCUA.Prgram.SimotionThreadStruct simotionThreadStruct= new SimotionOPCUA.Prgram.SimotionThreadStruct();
           DataTable opcTable=dt.Clone();
            try
            {

                
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (dt.Rows[i][1].ToString() == "Simotion")
                    {
                        opcTable.ImportRow(dt.Rows[i]);
                    }
                }
                if (opcTable.Rows.Count > 0)
                {
                    for (int i = 0; i < opcTable.Rows.Count; i++)
                    {
                        simotionThreadStruct = new SimotionOPCUA.Prgram.SimotionThreadStruct();
                        // A row without a colon makes str[1] throw, and the outer catch then ends
                        // the whole scan, not just that row.
                        string[] str = opcTable.Rows[i][2].ToString().Split(":");
                        string ipadd = str[0];
                        // The endpoint always uses port 4840; the part after the colon is kept
                        // only as DiagAddress.
                        simotionThreadStruct.OPCAddress = "opc.tcp://" + ipadd + ":4840";
                        simotionThreadStruct.DiagAddress = str[1];

                        simotionThreadStruct.CUName = opcTable.Rows[i][3].ToString();
                        simotionThreadStruct.opcUaClient = new OpcUaClient();
                        // Wait blocks until the connection attempt has finished, so Connected is
                        // checked only after that.
                        simotionThreadStruct.opcUaClient.ConnectServer(simotionThreadStruct.OPCAddress).Wait();
                        if (simotionThreadStruct.opcUaClient.Connected)
                        {
                            // Browses the drive folder and takes the first reference that fits the
                            // CU name: CU_I names pair with SINAMICS_I entries and CX names with
                            // SINAMICS_CX entries.
                            Opc.Ua.ReferenceDescription[] refer = simotionThreadStruct.opcUaClient.BrowseNodeReference("ns=2;s=drv/");
                            for (int j = 0; j < refer.Count(); j++)
                            {
                                if (simotionThreadStruct.CUName.Contains("CU_I") && refer[j].ToString().Contains("SINAMICS_I"))
                                {
                                    simotionThreadStruct.UAaddress = refer[j].NodeId.ToString();
                                    break;
                                }
                                else if (simotionThreadStruct.CUName.Contains("CX") && refer[j].ToString().Contains("SINAMICS_CX"))
                                {
                                    simotionThreadStruct.UAaddress = refer[j].NodeId.ToString();
                                    break;
                                }
                            }
                            // Adds a trailing dot so the node IDs below read
                            // address.CUName.Params...; an address that already contains a dot
                            // anywhere is left unchanged.
                            if (!simotionThreadStruct.UAaddress.Contains("."))
                            {
                                simotionThreadStruct.UAaddress = simotionThreadStruct.UAaddress + ".";
                            }
                            List<Opc.Ua.NodeId> nodesfsdf = new List<Opc.Ua.NodeId>();

                            // Reads 20 words of parameter 7758 (indices 0 to 19), two more than
                            // the S7 path, and turns each value into a string for CheckLisenceOK.
                            for (int j = 0; j < 20; j++)
                            {
                                nodesfsdf.Add(simotionThreadStruct.UAaddress + simotionThreadStruct.CUName + ".Params.7758[" + j + "]");

                            }
                            string[] sss = simotionThreadStruct.opcUaClient.ReadNodes(nodesfsdf.ToArray()).Select(dv => dv.Value.ToString()).ToArray();
                            bool SNcheck = CheckLisenceOK(SNFromCU, sss, VectorType, "");

                            List<Opc.Ua.NodeId> nodesdays = new List<Opc.Ua.NodeId>();
                            // Day counter from parameter 2114, index 1, the same as on the S7
                            // path.
                            nodesdays.Add(simotionThreadStruct.UAaddress + simotionThreadStruct.CUName + ".Params.2114[" + 1 + "]");
                            
                            var resul1t = simotionThreadStruct.opcUaClient.ReadNodes(nodesdays.ToArray());
                            if (resul1t != null)
                            {
                                resultFromDevice.CUdays=Convert.ToInt32(resul1t[0].ToString());
                            }
                                // On a match, the client is disconnected and the loop ends; CUdays
                                // keeps the value from the last device read.
                                if (SNcheck)
                            {
                                resultFromDevice.lisenceok=true;
                                simotionThreadStruct.opcUaClient.Disconnect();
                                break;
                            }
                        }
                        else
                        {
                            logger.WriteLog("读取SN OPC没有连接成功");
                        }
                    }
                }
                else
                {
                    logger.WriteLog("没有Simotion配置文件");
                }
            }
            catch (Exception ee)
            {
                logger.WriteLog("simotion检验key有误"+ee?.ToString());
                // Only the client of the row being processed when the exception occurred is
                // disconnected here.
                if (simotionThreadStruct.opcUaClient != null && simotionThreadStruct.opcUaClient.Connected)
                {
                    simotionThreadStruct.opcUaClient.Disconnect();
                }
            }
            return resultFromDevice;
        }
        static ResultFromDevice ChencklincenseByUSS(DataTable dt, string SNFromCU, string VectorType)
        {
            // Checks each colon-addressed non-Simotion row by fetching device information from its
            // host IP through GetInfoByHtmlAgility. Element 0 of the answer is compared as the
            // serial and element 1 is parsed as the day counter. Only the host IP is passed to the
            // fetch; the port is stored in the struct.
            ResultFromDevice resultFromDevice = new ResultFromDevice();

            DataTable ossTable = dt.Clone();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i][1].ToString() != "Simotion" && dt.Rows[i][2].ToString().Contains(":"))
                {
                    ossTable.ImportRow(dt.Rows[i]);
                }
            }
            if (ossTable.Rows.Count > 0)
            {
                for (int i = 0; i < ossTable.Rows.Count; i++)
                {
                    USSClientStruct uSSClientStruct = new USSClientStruct();
                    string[] strings = ossTable.Rows[i][2].ToString().Split(":");
                    uSSClientStruct.HostIP = strings[0];
                    uSSClientStruct.HostPort = strings[1];
                    uSSClientStruct.InverterType = ossTable.Rows[i][1].ToString();

                    try
                    {
                        string[] resultssss = new string[2];
                        resultssss = GetInfoByHtmlAgility(uSSClientStruct.HostIP);
                        if (resultssss != null)
                        {
                            // Protocol "uss" selects the plain trimmed comparison of element 0 in
                            // CheckLisenceOK.
                            bool SNcheck = CheckLisenceOK(SNFromCU, resultssss, VectorType, "uss");
                            // The day value is parsed as Int16 whether or not the serial matched.
                            // A non-numeric or out-of-range value throws, is logged below, and the
                            // next row is tried.
                            resultFromDevice.CUdays= Convert.ToInt16(resultssss[1]);
                            
                            if (SNcheck)
                            {
                                resultFromDevice.lisenceok = true;
                                break;
                            }
                            
                        }
                    }
                    catch (Exception ee)
                    {
                        logger.WriteLog("读取SN uss报错" + ee?.ToString());
                    }
                }
            }
            else
            {
                logger.WriteLog("没有Simotion配置文件");
            }
            return resultFromDevice;
        }
        static ResultByS7 PowerFilter(DataTable dt)
        {
            ResultByS7 result = new ResultByS7();

            try
            {
                ParameterStruct[] s7Struct3 = new ParameterStruct[18];
                for (int i = 0; i < 18; i++)
                {
                    s7Struct3[i].InverterNo = 1;
                    s7Struct3[i].ParameterIndex = 19 - i;
                    s7Struct3[i].ParameterNo = "107";
                    s7Struct3[i].ParameterDataType = "i16";
                }


                for (int i = 0; i < dt.Rows.Count; i++)
                {
                }
            }
            catch (Exception ee)
            {
                logger.WriteLog("读取功率有误" + ee?.ToString());
            }
            return result;
        }
        /// <summary>
        /// Compares the key serial with what a device returned, and a null array returns false. SE,
        /// DCM and PTI device types and the uss protocol compare element 0 directly after trimming.
        /// All other cases decode the array as ASCII packed into 16-bit words.
        /// </summary>
        static bool CheckLisenceOK(string SNFromKEY, string[] SNFromDevice, string Devicetype, string protocol)
        {
            bool chencklincenseByS7 = false;
            string hex = null;
            if (SNFromDevice != null)
            {
                if (Devicetype != null && (Devicetype.Contains("SE") || Devicetype.Contains("DCM") || Devicetype.Contains("PTI")))
                {
                    if (SNFromKEY.Trim() == SNFromDevice[0].Trim())
                    {
                        chencklincenseByS7 = true;
                    }
                    else
                    {
                        logger.WriteLog("授权有问题" + SNFromKEY + "," + SNFromDevice[0] + ".");
                    }
                }
                else if (protocol == "uss")
                {
                    if (SNFromKEY.Trim() == SNFromDevice[0].Trim())
                    {
                        chencklincenseByS7 = true;
                    }
                    else
                    {
                        logger.WriteLog("授权有问题" + SNFromKEY + "," + SNFromDevice[0] + ".");

                    }
                }
                else
                {
                    for (int j = 0; j < SNFromDevice.Count(); j++)
                    {
                        // Each element is parsed as Int16, written as uppercase hex and padded to
                        // even length, and every two hex digits become one character. Example:
                        // "12345" is 0x3039, giving '0' and '9'; "65" is 0x41, giving 'A'; "0"
                        // becomes "00", a NUL removed below. The hex text replaces each element in
                        // the caller's array, and values above 32767 make Convert.ToInt16 throw to
                        // the caller.
                        SNFromDevice[j] = Convert.ToInt16(SNFromDevice[j]).ToString("X");
                        if (SNFromDevice[j].Length % 2 != 0)
                        {
                            SNFromDevice[j] = "0" + SNFromDevice[j];
                        }
                        for (int i = 0; i < SNFromDevice[j].Length; i += 2)
                        {
                            int numf = Convert.ToInt32(SNFromDevice[j].Substring(i, 2), 16);
                            hex += ((char)numf).ToString();


                        }
                    }

                    // Drops NUL characters from zero words. An empty array leaves hex null, and
                    // this call then throws.
                    string result = hex.Replace("\0", "");

                    // Folds lowercase and uppercase letter O into the digit zero on both sides, so
                    // a serial written with O instead of 0 still matches.
                    SNFromKEY = Regex.Replace(SNFromKEY, "[0oO]", match => "0");
                    result = Regex.Replace(result, "[0oO]", match => "0");
                    if (SNFromKEY.Trim() == result.Trim())
                    {
                        chencklincenseByS7 = true;
                    }
                    else
                    {
                        logger.WriteLog("授权有问题" + SNFromKEY + "," + result + ".");

                    }
                }
                
            }
            return chencklincenseByS7;
        }
        
        /// <summary>
        /// Rebuilds the licensed inverter table from the full configuration. Simotion rows and
        /// colon-addressed rows are kept unchanged, while colon-free rows are read over S7 and
        /// filtered against the power-class counts the key allows.
        /// </summary>
        static void CheckPowerNumber(Power powerfromkey )
        {
            DataTable dt = MySQL.ReadDataFromSQL(SQLname, SQLInverterConfig);
            DataTable stable = dt.Clone();
            DataTable ossTable = dt.Clone();
            DataTable ussTable = dt.Clone();
            // The key table is emptied before any device is read, so after a failure below it
            // holds only what is written afterwards.
            MySQL.TruncateTable(SQLname, SQLInverterConfigKey);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i][1].ToString() == "Simotion" || dt.Rows[i][1].ToString() == "simotion")
                {
                    stable.ImportRow(dt.Rows[i]);
                }
                if (dt.Rows[i][1].ToString() != "Simotion" && dt.Rows[i][2].ToString().Contains(":"))
                {
                    ossTable.ImportRow(dt.Rows[i]);
                }
                if (!dt.Rows[i][2].ToString().Contains(":"))
                {
                    ussTable.ImportRow(dt.Rows[i]);
                }
            }
            if (ussTable.Rows.Count > 0)
            {
                Power powerfromecu = new Power();
                ArrayList arrayList = new ArrayList();

                try
                {
                    for (int i = 0; i < ussTable.Rows.Count; i++)
                    {
                        S7Struct s7Struct = new S7Struct();
                        s7Struct.client = new Sharp7.S7Client();
                        s7Struct.s7multivar = new Sharp7.S7MultiVar(s7Struct.client);

                        s7Struct.client.ConnectTo(ussTable.Rows[i][2].ToString().Trim(), 0, 0);
                        // Only the types "S120" and "G120" are rated; rows of any other type are
                        // kept without a power check.
                        string vector = ussTable.Rows[i][1].ToString();
                        if (s7Struct.client.Connected)
                        {
                            
                            if (vector == "S120")
                           {
                                ArrayList arrayList1 = new ArrayList();
                                // Columns 5 to 10 name up to six axes, and the positions j of the
                                // non-empty ones are collected.
                                for (int j = 0; j < 6; j++)
                                {
                                    if (ussTable.Rows[i][j + 5].ToString() != "")
                                    {
                                        arrayList1.Add(j);
                                    }
                                }



                                ParameterStruct[] s7Struct3 = new ParameterStruct[18];
                                ParameterStruct[] s7Struct4 = new ParameterStruct[18];
                                for (int j = 0; j < 18; j++)
                                {
                                    s7Struct3[j] = new ParameterStruct();

                                    s7Struct4[j] = new ParameterStruct();
                                    s7Struct3[j].ParameterNo = "107";
                                    s7Struct3[j].InverterNo = 1;
                                    s7Struct3[j].ParameterDataType = "i16";
                                    s7Struct3[j].ParameterIndex = j;

                                    s7Struct4[j].ParameterNo = "101";
                                    s7Struct4[j].ParameterDataType = "u16";
                                    s7Struct4[j].ParameterIndex = j;
                                    s7Struct4[j].InverterNo = 1;
                                }

                                // Parameter 107 (indices 0-17) gives a code for each drive object,
                                // and parameter 101 (same indices) gives the drive object number.
                                // Positions whose code is 11 or 12 are collected into numindex in
                                // order.
                                ReadWriteResult readWriteResult = ReadInverterParameterwithIndexbyS7(s7Struct, s7Struct3);

                                ReadWriteResult readWriteResul2 = ReadInverterParameterwithIndexbyS7(s7Struct, s7Struct4);
                                ArrayList numindex = new ArrayList();
                                for (int p = 0; p < readWriteResult.Readresult.Count(); p++)
                                {
                                    if (readWriteResult.Readresult[p].ToString() == "11" || readWriteResult.Readresult[p].ToString() == "12")
                                    {
                                        numindex.Add(p);
                                    }
                                }
                                for (int k = 0; k < arrayList1.Count; k++)
                                {
                                    ParameterStruct[] s7Struct5 = new ParameterStruct[1];
                                    // Each configured axis maps to the drive object at
                                    // numindex[column position]. Example: filled columns 5 and 7
                                    // give arrayList1 {0, 2}; if codes 11 and 12 sit at positions
                                    // 3, 4 and 6, the axes use the 101 values at positions 3 and
                                    // 6. Fewer such positions than the column position makes the
                                    // index throw.
                                    s7Struct5[0].InverterNo = Convert.ToInt16(readWriteResul2.Readresult[(int)numindex[(int)arrayList1[k]]]);
                                    s7Struct5[0].ParameterIndex = 0;
                                    s7Struct5[0].ParameterNo = "206";
                                    s7Struct5[0].ParameterDataType = "float";
                                    ReadWriteResult readWriteResult6 = ReadInverterParameterwithIndexbyS7(s7Struct, s7Struct5);

                                    // Parameter 206 of that drive object is read as a float and
                                    // sorted into a power class.
                                    float psadfd = Convert.ToSingle(readWriteResult6.Readresult[0]);

                                    // For S120, a rating of 0 counts in no class, whereas for G120
                                    // a rating of 0 falls into low.
                                    if (psadfd <= Power1 && psadfd != 0)
                                    {
                                        powerfromecu.low += 1;
                                        // When a class count goes past the key's allowance, the
                                        // whole row i is marked for removal, not just that axis.
                                        // Example: key low 2 and a third low-rated drive give
                                        // count 3, so that row is dropped.
                                        if (powerfromecu.low > powerfromkey.low)
                                        {
                                            arrayList.Add(i);
                                        }
                                    }
                                    else if (psadfd > Power1 && psadfd <= Power2)
                                    {
                                        powerfromecu.small += 1;
                                        if (powerfromecu.small > powerfromkey.small)
                                        {
                                            arrayList.Add(i);
                                        }
                                    }
                                    else if (psadfd > Power2 && psadfd <= Power3)
                                    {
                                        powerfromecu.middle += 1;
                                        if (powerfromecu.middle > powerfromkey.middle)
                                        {
                                            arrayList.Add(i);
                                        }
                                    }
                                    else if (psadfd > Power3)
                                    {
                                        powerfromecu.high += 1;
                                        if (powerfromecu.high > powerfromkey.high)
                                        {
                                            arrayList.Add(i);
                                        }
                                    }
                                }
                            }
                            if (vector == "G120")
                            {
                                // G120 reads a single rating: parameter 206, index 0, of drive
                                // object 1.
                                ParameterStruct[] s7Struct4 = new ParameterStruct[1];
                                s7Struct4[0].InverterNo = 1;
                                s7Struct4[0].ParameterIndex = 0;
                                s7Struct4[0].ParameterNo = "206";
                                s7Struct4[0].ParameterDataType = "float";
                                ReadWriteResult readWriteResult6 = ReadInverterParameterwithIndexbyS7(s7Struct, s7Struct4);

                                float psadfd = Convert.ToSingle(readWriteResult6.Readresult[0]);

                                if (psadfd <= Power1)
                                {
                                    powerfromecu.low += 1;
                                    if (powerfromecu.low > powerfromkey.low)
                                    {
                                        arrayList.Add(i);
                                    }
                                }
                                else if (psadfd > Power1 && psadfd <= Power2)
                                {
                                    powerfromecu.small += 1;
                                    if (powerfromecu.small > powerfromkey.small)
                                    {
                                        arrayList.Add(i);
                                    }
                                }
                                else if (psadfd > Power2 && psadfd <= Power3)
                                {
                                    powerfromecu.middle += 1;
                                    if (powerfromecu.middle > powerfromkey.middle)
                                    {
                                        arrayList.Add(i);
                                    }
                                }
                                else if (psadfd > Power3)
                                {
                                    powerfromecu.high += 1;
                                    if (powerfromecu.high > powerfromkey.high)
                                    {
                                        arrayList.Add(i);
                                    }
                                }
                            }
                        }
                        else
                        {
                            logger.WriteLog("无法连接" + ussTable.Rows[i][2].ToString().Trim() + "请检查网络连接");
                        }
                    }
                    // Removes marked rows starting from the highest position, so removing one does
                    // not shift rows at lower positions; out-of-range indices are skipped.
                    for (int ii = arrayList.Count - 1; ii >= 0; ii--)
                    {
                        int index = (int)arrayList[ii];
                        // 确保索引有效
                        if (index >= 0 && index < ussTable.Rows.Count)
                        {
                            ussTable.Rows.RemoveAt(index);
                        }
                    }
                    // Only the remaining rows are written, and if any device read throws, the
                    // catch below skips this write entirely.
                    if (ussTable.Rows.Count > 0)
                    {
                        MySQL.WriteTableToSQL(SQLname, SQLInverterConfigKey, ussTable);
                    }
                }
                catch (Exception ee)
                {
                    logger.WriteLog("写入数据库新配置表有误，" + ee?.ToString());
                }
            }
            else
            {
                logger.WriteLog("没有s7配置文档");
            }
            // Simotion and colon-addressed rows are added without power filtering, even when the
            // S7 part failed.
            if (stable.Rows.Count > 0)
            {
                MySQL.WriteTableToSQL(SQLname, SQLInverterConfigKey, stable);
            }
            if (ossTable.Rows.Count > 0)
            {
                MySQL.WriteTableToSQL(SQLname, SQLInverterConfigKey, ossTable);
            }

        }


        /// <summary>
        /// Sends one ICMP echo with the default Ping timeout and returns true only when the reply
        /// status is Success; any exception, such as an unresolvable host, gives false.
        /// </summary>
        public static bool PingDevice(string ipAddress)
        {
            bool isConnected = false;
            Ping pingSender = new Ping();
            try
            {
                PingReply reply = pingSender.Send(ipAddress);
                if (reply.Status == IPStatus.Success)
                {
                    isConnected = true;
                }
            }
            catch
            {
            }
            return isConnected;
        }
    }
}
