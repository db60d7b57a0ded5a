/*
 * Helpers on the nested Program class turn raw drive identification data into readable asset
 * fields. Assetisrepeat compares two string lists with spaces removed and returns the entries that
 * one list lacks from the other. AessetType maps an array of identification fields into a
 * five-slot descriptor holding product name, version, a combined hex string, a raw field and an
 * order number. SNnumber turns numeric character codes into a text string. The methods share no
 * state; AessetType logs its failures through the logger and still returns whatever it filled in.
 */
using Opc.Ua;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using Newtonsoft.Json;
using OpcUaHelper;
using System.Timers;                       //定时器
using System.Threading;
using System.Linq;
using System.Security.Cryptography;
using static InverterEdgeV32netcore.InverterEdgeV32;

using Timer = System.Timers.Timer;
using InverterEdgeV32netcore;

namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        #region 逆变器数据定义
        #region 逆变器定义
        public partial class Program
        {
            //public static MethodLibrary.Logger logger;

            //判断特性1
            public static List<string> Assetisrepeat(List<string> config, List<string> aesset)
            {

                // Stays empty when both lists hold the same space-stripped entries.
                List<string> lis = new List<string>();
                // The direction depends on the counts. When config is longer, the result is config
                // minus aesset. Otherwise, including equal counts, it is aesset minus config, so
                // entries found only in config are not reported when the counts are equal. Except
                // also drops duplicates.
                if (config.Count > aesset.Count) //使用扩展方法进行去空格操作
                {
                    // Spaces are stripped on both sides before comparing, so "A B" matches "AB".
                    // The returned items are the stripped forms; for example, config ["A B","C"]
                    // and aesset ["AB"] give ["C"].
                    lis = config.Select(c => c.Replace(" ", ""))
                    .Except(aesset.Select(a => a.Replace(" ", ""))).ToList<string>();
                }
                else
                {
                    lis = aesset.Select(a => a.Replace(" ", ""))
                        .Except(config.Select(c => c.Replace(" ", ""))).ToList<string>();
                }

                return lis;

            }

            //判断特性2
            public static string[] AessetType(string[] r964)
            {

                // Slot 0 holds the product name, 1 the version, 2 the combined hex string, 3 a
                // copy of r964[5] and 4 the order number. Any slot not reached before an exception
                // stays null.
                string[] r964_config = new string[5];  //逆变器索引定义
                                                       //解析产品型号
                try
                {
                    // r964[1] is the type code, and several codes map to the same product and
                    // order number.
                    switch (r964[1])  //一段
                    {
                        case "5000":
                        case "5531":
                        case "5200":
                        case "5210":
                        case "5250":
                            r964_config[0] = "CU320-2 DP";
                            r964_config[4] = "6SL3040-1MA00-0AA0";
                            break;
                        case "5001":
                        case "5532":
                        case "5201":
                        case "5211":
                        case "5251":
                            r964_config[0] = "CU320-2 PN";
                            r964_config[4] = "6SL3040-1MA01-0AA0";
                            break;
                        case "5010":
                            r964_config[0] = "CU310-2 DP";
                            r964_config[4] = "6SL3040-1LA00-0AA0";
                            break;
                        case "5011":
                            r964_config[0] = "CU310-2 PN";
                            r964_config[4] = "6SL3040-1LA01-0AA0";
                            break;
                        case "6210":
                            r964_config[0] = "CU240E-2_DP";
                            r964_config[4] = "6SL3244-0BB12-1PA1";
                            break;
                        case "6211":
                            r964_config[0] = "CU240E-2_PN";
                            r964_config[4] = "6SL3244-0BB12-1FA0";
                            break;
                        case "6213":
                            r964_config[0] = "CU240E-2";
                            r964_config[4] = "6SL3244-0BB12-1BA1";
                            break;
                        case "6220":
                            r964_config[0] = "CU240E-2_DP_F";
                            r964_config[4] = "6SL3244-0BB13-1PA1";
                            break;
                        case "6221":
                            r964_config[0] = "CU240E-2_PN_F";
                            r964_config[4] = "6SL3244-0BB13-1FA0";
                            break;
                        case "6223":
                            r964_config[0] = "CU240E-2_F";
                            r964_config[4] = "6SL3244-0BB13-1BA1";
                            break;
                        case "6363":
                            r964_config[0] = "CU250S-2";
                            r964_config[4] = "6SL3246-0BA22-1BA0";
                            break;
                        case "6360":
                            r964_config[0] = "CU250S-2_DP";
                            r964_config[4] = "6SL3246-0BA22-1PA0";
                            break;
                        case "6361":
                            r964_config[0] = "CU250S-2_PN";
                            r964_config[4] = "6SL3246-0BA22-1FA0";
                            break;
                        case "6362":
                            r964_config[0] = "CU250S-2_CAN";
                            r964_config[4] = "6SL3246-0BA22-1CA0";
                            break;
                        case "6511":
                            r964_config[0] = "G120C_PN";
                            r964_config[4] = "_";
                            break;
                        case "6510":
                            r964_config[0] = "G120C_DP";
                            r964_config[4] = "_";
                            break;
                        case "6513":
                            r964_config[0] = "G120C_USS";
                            r964_config[4] = "_";
                            break;
                        case "5403":
                            r964_config[0] = "V90_PN";
                            r964_config[4] = "-";
                            break;
                        case "5402":
                            r964_config[0] = "V90_PTI";
                            r964_config[4] = "-";
                            break;
                        case "5713":
                            r964_config[0] = "G120XA_USS";
                            r964_config[4] = "-";
                            break;
                        case "5720":
                            r964_config[0] = "G120X_DP";
                            r964_config[4] = "-";
                            break;
                        case "5721":
                            r964_config[0] = "G120X(A)_PN";
                            r964_config[4] = "-";
                            break;
                        case "5723":
                            r964_config[0] = "G120X_USS";
                            r964_config[4] = "-";
                            break;
                        case "5490":
                            r964_config[0] = "DCM CUD";
                            r964_config[4] = "-";
                            break;
                        // An unknown code yields a placeholder name rather than an error, so the
                        // remaining fields are still parsed.
                        default:
                            r964_config[0] = "无法识别";
                            r964_config[4] = "_";
                            break;
                    }

                    string r964_fenli;
                    // Puts a dot before the last two characters, so "513" becomes "5.13". Values
                    // of two characters or fewer are used unchanged.
                    if (r964[6].Length > 2)
                    {
                        r964_fenli = r964[6].Remove(r964[6].Length - 2, 2) + "." + r964[6].Substring(r964[6].Length - 2, 2);
                    }
                    else
                    {
                        r964_fenli = r964[6];
                    }


                    // With more than seven fields, r964[7] gives the version as its first
                    // character, then characters 1-2, then 3-4; for example "40100" becomes
                    // "V4.01.00". That field needs at least five characters. Otherwise
                    // r964[2]="25" and r964[6]="13" give "V2.5.13".
                    if (r964.Length > 7)
                    {
                        r964_config[1] = "V" + r964[7][0].ToString() + "." + r964[7].Substring(1, 2) + "." + r964[7].Substring(3, 2);
                    }
                    else
                    {
                        r964_config[1] = "V" + r964[2].Substring(0, 1) + "." + r964[2].Substring(1) + "." + r964_fenli;//2.5.13同型号不同版本
                    }

                    // Needs at least two characters in r964[4]. For example, "ABCD" leaves "AB",
                    // and with r964[3]="X" slot 2 becomes "X-CD-AB".
                    string r964_16xinlie = r964[4].Remove(r964[4].Length - 2, 2);
                    r964_config[2] = r964[3] + "-" + r964[4].Substring(r964[4].Length - 2, 2) + "-" + r964_16xinlie; //16进制序列
                    r964_config[3] = r964[5];//十六进制系列   
                }
                catch (Exception err)
                {
                    // This also catches index errors from a short array or short fields, so the
                    // caller gets a partially filled array instead of an exception.
                    logger.WriteLog(err.ToString() + "AessetType");
                }

                return r964_config;
            }


            /// <summary>
            /// Each element is parsed as an integer and cast to a char, so {"65","66","0"} becomes
            /// "AB". Input that is not numeric throws FormatException, which is not caught here.
            /// </summary>
            public static string SNnumber(string[] SN)
            {
                char intsn = '\0';

                ArrayList newsn = new ArrayList(); //使用ArrayList集合
                for (int i = 0; i < SN.Count(); i++)//巡个SN数据
                {
                    intsn = (char)Convert.ToInt32(SN[i]); //相应的Ascii转为字符当   
                    newsn.Add(intsn.ToString());//装入集合
                }
                // Joining with commas and then removing them amounts to plain concatenation, but
                // it also removes real commas (code 44). It strips NUL characters as well, such as
                // zero padding.
                return string.Join(",", (string[])newsn.ToArray(typeof(string))).Replace(",", "").Replace("\0", "");  //集合转字符串
            }
        }
        #endregion
        #endregion
   }
}
