/*
 * Holds the program's shared static settings and a few helpers that use them. The settings are
 * database and table names, tables of device parameter numbers paired with data type tags, backup
 * timer periods and thread state, and all of them are static, so every thread sees the same
 * values. CreatNewAllTableOneYear passes the table names to MySQL to create the current tables,
 * and it deletes older ones only when the realdata table from six months back is found.
 * ReorganizeData deals items round-robin into groups of a fixed size, while ReorganizeArray
 * regroups items by HostIP into slots of roughly ten; GenerateTestArray and GenerateRandomIP build
 * random input of that shape. AuxThread starts a timer with the Aux1time period and forwards each
 * tick to AuxThread1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dec;
namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            /// <summary>
            /// Keeps a grid of strings with one row per inverter and a fixed 24 columns; the row
            /// count is set once by the constructor argument and every cell starts as null.
            /// </summary>
            public class SINAMICSInvert
            {
                public string[,] VectorInfo;
                public SINAMICSInvert(int inverterNumber) { VectorInfo = new string[inverterNumber, 24]; }
            }
            /// <summary>
            /// Sized for 100 inverters by its own literal, which equals MaxCUnumber but is not tied
            /// to it, so changing one leaves the other as it is.
            /// </summary>
            private static SINAMICSInvert Inverter = new SINAMICSInvert(100);

            #region 全局变量定义

            public static int MaxCUnumber = 100;

            //V21.4 MYSQL数据库名称
            public static string SQLname = "inverteredge_v4_0_2";
            //V21.4 实时数据
            public static string SQLRealDataSheetName = "realdata";
            /// <summary>
            /// Real-data tables kept apart per module kind; these four and realdata all go through
            /// both the yearly creation and the six-month deletion in CreatNewAllTableOneYear.
            /// </summary>
            public static string SQLRealData_ALMSheetName = "realdata_alm";
            public static string SQLRealData_SLMSheetName = "realdata_slm";
            public static string SQLRealData_BLMSheetName = "realdata_blm";
            public static string SQLRealData_CUSheetName = "realdata_cu";
            //客户反馈  2022-12-06  V22.1.2
            public static string SQLEventDataSheetName = "eventrecord";
            /// <summary>
            /// Not among the tables that CreatNewAllTableOneYear creates or deletes.
            /// </summary>
            public static string SQLEventDataSheetNameEN = "eventrecord_en";
            /// <summary>
            /// 故障报警历史存储数据表
            /// </summary>
            public static string SQLFaultSheetName = "faultrecord";
            //V21.4 变频器状态变化SQL数据记录表
            public static string SQLinverterFaultSheetName = "inverterfaultrecord";
            //V21.4 进线柜SQL数据记录表
            public static string SQLInfeedFaultSheetName = "infeedfaultrecord";
            //V21.4 当前日志表
            public static string SQLLastFaultSheetName = "inforecord";
            //V21.4 变频器参数记录表
            public static string SQLInverterParameter = "inverterparameter";
            //V21.4 资产信息表
            public static string SQLAsset = "assetrecord";
            //V21.4 现场实时故障表
            public static string SQLCurrentRecord = "currentrecord";
            //V22.1.6 日常数据记录表
            public static string SQLDataRecord = "datarecord";
            //V21.4 09to11配置信息表
            public static string SQLUserConfig = "userdataconfig";
            //V21.4 自定义数据配置信息表
            public static string SQLUserDefined = "userdefined";
            //V21.4 参数设定信息表
            public static string SQLParameters = "parametersetting";
            //V21.4 备份数据表
            public static string SQLBackupPath = "databackup";
            //V22.2.1 自定义数据备份表
            public static string SQLDataPath = "data";
            //存储当前变频器配置信息的数据库信息
            public static string SQLInverterConfig = "inverterconfig";
            //存储变频器检索码
            public static string SQLInverterConfigKey = "inverterconfigfilter";

            /// <summary>
            /// When true, CreatNewAllTableOneYear also creates and prunes the sysinforecord table.
            /// </summary>
            public static bool V41 = true;

            //事件ID表（该表中的数据无变化）
            public static string SQLeventidinfo = "eventidinfo";

            public static string SQLsysinforecord = "sysinforecord";

            public static string SQLFaultsolution = "faultsolution";

            public static string SQLFaultsolutionen = "faultsolution_en";

            /// <summary>
            /// Rows pair a parameter number with a data type tag (i16, u16, u32, i32 or float);
            /// asset, DCMasset, the fault and alarm tables and the fixparameters tables use the
            /// same two-column layout.
            /// </summary>
            public static string[,] P107 =
            {
		            { "107","i16" },//复位故障寄存器
		            { "101","u16" }//访问的控制/状态字
            };

            public static string[,] asset =
            {
                    { "203","i16" },
                    { "200","u16"},//STR_
                    { "300","i16"},
                    { "301","u16"},//浣Temperature1,
                    { "304","float"},//STR_Voltage
                    { "305","float"},//STR_Current:XXX.XA
                    { "307","float"},//STR_DischargePower:XXX.XKW
                    { "310","float"},//STR_DischargeEnergy: X.X KWh
                    { "311","float"},//STR_ChargeEnergy:X.XKWh
                    { "400","i16"}//浣Temperature2,        
            };
            public static string[,] DCMasset =
            {
                    { "50101","float"},
                    { "50100","float"},//STR_
                    { "50102","float"},
                    { "400","i16"}
            };
            /// <summary>
            /// Three-column rows hold a parameter number, a data type tag and a third value (0 to 3
            /// here). One parameter number can appear more than once with different third values,
            /// as 37 with 3 and 1, and 39 with 1 and 2. This table has 23 rows, as do
            /// GH150MMParamters, SL150MMParamters and G120Paramters.
            /// </summary>
            public static string[,] S120MMParamters =
            {
		            { "2","i16" ,"0"},//实际变频器类型
		            { "2131","u16","0" },//控制字
		            { "2132","u16","0"},//状态字1
		            { "898","u16","0" },//状态字2
		            { "899","u16","0" },//状态字3
		            { "70","float","0" },//输入电流实际值
		            { "62","float","0" },//直流电压实际值
		            { "63","float","0" },//直流电流实际值
		            { "68","float","0"},//输出电流实际值
		            { "79","float","0" },//电机转速实际值
		            { "80","float","0"},//电机扭矩实际值
		            { "37","float","3"},//电机温度传感器1温度实际值
		            { "35","float","0"},
		            { "37","float","1"} ,
                    { "32","float","0"},
                    { "76","float","0"},
                    { "78","float","0"},
                    { "251","u32","0"},
                    { "207","float","0"},
                    { "305","float","0"},
                    { "1801","float","0"},
                    { "39","float","1"},
                    { "39","float","2"}
            };
            /// <summary>
            /// Same rows in the same order as S120MMParamters, except that the last two rows read
            /// 42 instead of 39.
            /// </summary>
            public static string[,] GH150MMParamters =
            {
                    {"2","i16" ,"0"},//
                    {"2131","u16","0"},//控制字
                    {"2132","u16","0"},//状态字1
                    {"898","u16","0"}, //故障字
                    {"899","u16","0"}, //状态字3
                    {"70","float","0" },//直流电流(正负)
                    {"62","float","0" },//直流电压(正？)
                    { "63","float","0" },//直流电流(绝对值,进线侧电流有效值)
                    { "68","float","0"},//输出电流实际值
                    { "79","float","0" },//电机转速实际值
                    { "80","float","0"},//电机转矩实际值
                    { "37","float","3"},//电机温度传感器1温度实际值
                    { "35","float","0"},//硬件故障
                    { "37","float","1"} ,//驱动温度
                    { "32","float","0"},//当前功率
                    { "76","float","0"},//占空比
                    { "78","float","0"},//直流环电压
                    { "251","u32","0"} ,//电机参数ID
                    { "207","float","0"},//内部相电压
                    { "305","float","0"},//实际温昿
                    { "1801","float","0"},//接地故障
                    { "42","float","1"},//网侧温度
                    { "42","float","2"}//网侧温度
            };//20051211



            /// <summary>
            /// The first five rows (2, 2131, 2132, 898, 899) sit at the same positions in every
            /// three-column device table here except CUParamters, which keeps only the first three
            /// and adds 9976; this table has 19 rows in all.
            /// </summary>
            public static string[,] DCMParameters =
            {
		            { "2","i16" ,"0"},//实际变频器类型
		            { "2131","u16","0" },//控制字
		            { "2132","u16","0"},//状态字1
		            { "898","u16","0" },//故障字
		            { "899","u16","0" },//状态字3
		            { "50015","float","0" },//直流环电压反馈值
		            { "60","float","0" },//直流电压
		            { "63","float","0" },//直流电流
		            { "68","float","0"},//输出电流实际值
                    { "52141","float","0"},//直流母线温度
                    { "80","float","0"},//功率单元温度

                    { "50012","float","0"},//不平衡
                    { "32","float","0"},//当前功率
                    { "50036","float","0"},//输入滤波电容电压
                    { "50019","float","0"},//输出滤波电容电压
                    { "50960","u32","0"} ,//电机参数ID
                    { "50072","float","1"},//内部相电压
                    { "50100","float","0"},//实际温昿
                    { "50013","float","0"}//瞬时反馈值
            };


            /// <summary>
            /// Parameter 62 fills three rows here, at positions 5, 6 and 20 counting from 0, where
            /// S120MMParamters has 70, 62 and 1801.
            /// </summary>
            public static string[,] SL150MMParamters = 
            {
		            { "2","i16" ,"0"},//实际变频器类型
		            { "2131","u16","0" },//控制字
		            { "2132","u16","0"},//状态字1
		            { "898","u16","0" },//故障字
		            { "899","u16","0" },//状态字3

		            { "62","float","0" },//直流电压实际值
		            { "62","float","0" },//直流母线电圧实际值
		            { "63","float","0" },//直流电流有效值
		            { "68","float","0"},//输出电流实际值
		            { "79","float","0" },//电机转速实际值
		            { "80","float","0"},//电机扭矩实际值
		            { "37","float","3"},//电机温度传感器1温度实际值
		            { "35","float","0"},
		            { "37","float","1"} ,
                    { "32","float","0"},
                    { "76","float","0"},
                    { "78","float","0"},
                    { "251","u32","0"},
                    { "207","float","0"},
                    { "305","float","0"},
                    { "62","float","0"},
                    { "42","float","1"},
                    { "42","float","2"}
            };
            /// <summary>
            /// Keeps the row positions of S120MMParamters but reads 31 and 33 at positions 9 and
            /// 10, and uses third value 0 rather than 1 for the second 37 row.
            /// </summary>
            public static string[,] G120Paramters =
            {
                    {"2","i16" ,"0"},//实际变频器类型
                    {"2131","u16","0"},//控制字
                    {"2132","u16","0"},//状态字1
                    {"898","u16","0"}, //故障字
                    {"899","u16","0"}, //状态字3
                    {"70","float","0" },//输入电流实际值 30034
                    {"62","float","0" },//直流电压实际值 30011
                    { "63","float","0" },//直流电流有效值 30012
                    { "68","float","0"},//输出电流实际值  30014
                    {"31","float","0" },//电机转速实际值  30039
                    {"33","float","0"},  //电机转矩实际值  30032
                    { "37","float","3"},//电机温度传感器1温度实际值   30035
                    { "35","float","0"},//硬件故障 30024
                    { "37","float","0"} ,//驱动温度  30036
                    { "32","float","0"},//当前功率 30030
                    {"76","float","0"},//占空比   30031
                    { "78","float","0"},//直流环电压  30020
                    { "251","u32","0"},//电机参数ID   30053
                    { "207","float","0"},//内部相电压    30081
                    { "305","float","0"},//实际温昿   30004
                    { "1801","float","0"},//接地故障  30162
                    { "39","float","1"},//网侧温度  30038
                    { "39","float","2"}//网侧温度 30038
            };
            public static string[,] CUParamters =
            {
                    { "2","i16" ,"0"},//实际变频器类型
		            { "2131","u16","0" },//控制字
		            { "2132","u16","0"},//状态字1
		            { "9976","float","0"}//状态字3
            };

            public static string[,] BLMParamters = 
            {
                    { "2","i16" ,"0"},//实际变频器类型
		            { "2131","u16","0" },//控制字
		            { "2132","u16","0"},//状态字1
		            { "898","u16","0" },//故障字
		            { "899","u16","0" },//状态字3
                    { "70","float","0"}//直流侧电流实际值
            };

            public static string[,] SLMParamters = 
            {
		            { "2","i16" ,"0"},//实际变频器类型
		            { "2131","u16","0" },//控制字
		            { "2132","u16","0"},//状态字1
		            { "898","u16","0" },//故障字
		            { "899","u16","0" },//状态字3
                    { "70","float","0"},//直流侧电流实际值
                    { "66","float","0"},//直流侧实际电压(实测正)
                    { "68","float","0"},//电网电流实际值有效值(绝对值,进线侧电流有效值)
                    { "82","float","0"},//功率部件温度实际值
                    { "3405","u16","0"},//DI状态:预充电继电器状态，扇昿故障输出继电器，主接触器状态
                    { "3661","float","0"},//N点电压负值即相电压N
                    { "3662","float","0"}//K2点电压负值即相电压N

            };
            /// <summary>
            /// Repeats all 12 rows of SLMParamters in the same order and adds 74 and 88 at the end.
            /// </summary>
            public static string[,] ALMParamters = 
            {
		            { "2","i16" ,"0"},//实际变频器类型
		            { "2131","u16","0" },//控制字
		            { "2132","u16","0"},//状态字1
		            { "898","u16","0" },//故障字
		            { "899","u16","0" },//状态字3
                    { "70","float","0"},//直流侧电流实际值
                    { "66","float","0"},//直流侧实际电压(实测正)
                    { "68","float","0"},//电网电流实际值有效值(绝对值,进线侧电流有效值)
                    { "82","float","0"},//功率部件温度实际值
                    { "3405","u16","0"},//DI状态:预充电继电器状态，扇昿故障输出继电器，主接触器状态
                    { "3661","float","0"},//N点电压负值即相电压N
                    { "3662","float","0"},//K2点电压负值即相电压N
                    { "74","float","0"},//IGBT模块区域A温昿
                    { "88","float","0"}//IGBT模块区域B温昿
            };

            #region 变频器数据分析定时器操作

            /// <summary>
            /// Every row here carries third value 0 and every row of
            /// inverterTrace2SettingParameterNo carries 1, which keeps the two sets apart even
            /// though both start with 4710 and end with 4711.
            /// </summary>
            public static string[,] inverterTrace1SettingParameterNo = 
            {
                    { "4710","i16" ,"0"},//假低寄存器TptTraceOnNo
                    { "4715","u32","0" },//TptTracePerTime
                    { "4716","u32","0"},//TptTraceTimeConfig
                    { "4720","float","0" },//TptTraceValueConfig1
                    { "4721","float","0" },//TptTraceValueConfig2
                    { "4722","float","0" },//TptTraceValueConfig3
                    { "4723","float","0" },//TptTraceValueConfig4
                    { "4711","u32","0" }//TptTraceOnCommand
            };

            /// <summary>
            /// Eight values, the same count as the eight rows of inverterTrace1SettingParameterNo.
            /// </summary>
            public static string[] inverterTrace1SettingParameterValue = { "6", "8", "8", "4", "4096", "-2048", "4", "0" };

            /// <summary>
            /// Seven values, the same count as the seven rows of inverterTrace2SettingParameterNo.
            /// </summary>
            public static string[] inverterTrace2SettingParameterValue = { "2", "1", "0.25", "300.25", "-30", "0.25", "1" };

            public static string[,] inverterTrace2SettingParameterNo = 
            {
                    { "4710","i16" ,"1"},//假低寄存器TptTraceOnNo
                    { "4712","float","1" },//RcTraceTimeConfig
                    { "4720","float","1" },//RcTraceValueConfig1
                    { "4721","float","1" },//RcTraceValueConfig2
                    { "4722","float","1" },//RcTraceValueConfig3
                    { "4723","float","1" },//RcTraceValueConfig4
                    { "4711","u32","1" }//TptTraceOnCommand
            };

            /// <summary>
            /// Eight signal slots from 4730 to 4737; inverterTrace1RecordParameterNo lists eight
            /// record numbers from 4740 to 4747, and both Trace1 fault trigger arrays also have
            /// eight entries.
            /// </summary>
            public static string[,] inverterTrace1SettingSignalParameterNo = 
            {
                    { "4730","u32","0" },//ST_TraceSignal_00
                    { "4731","u32","0" },//ST_TraceSignal_01
                    { "4732","u32","0" },//ST_TraceSignal_02
                    { "4733","u32","0" },//ST_TraceSignal_03
                    { "4734","u32","0" },//ST_TraceSignal_04
                    { "4735","u32","0" },//ST_TraceSignal_05
                    { "4736","u32","0" },//ST_TraceSignal_06
                    { "4737","u32","0" }//ST_TraceSignal_07
            };
            #endregion

            #region 变频器数据分析触发参数

            public static string[] inverterTrace1FaultTriggerMMParameterNo = { "62", "63", "70", "79", "68", "2131", "75", "77" };

            /// <summary>
            /// Four rows, each a parameter number with a second value, the same count as the four
            /// entries of inverterTrace2RecordParameterNo and the four value-config rows 4720 to
            /// 4723.
            /// </summary>
            public static string[,] inverterTrace2FaultTriggerMMParameterNo ={
            {"69","0" },
            {"69","1" },
            {"69","2" },
            {"66","0" }};



            public static string[] inverterTrace1FaultTriggerLMParameterNo = { "66", "82", "2131", "70", "68", "72", "3661", "3662" };

            public static string[] inverterTrace1RecordParameterNo = { "4740", "4741", "4742", "4743", "4744", "4745", "4746", "4747" };

            public static string[] inverterTrace2RecordParameterNo = { "4750", "4751", "4752", "4753" };

            #endregion

            #region 访问的故障参数
            /// <summary>
            /// 故障参数变化  V2.4
            /// </summary>
            public static string[,] faultParameterNo ={
            {"952","u16"},
            {"945","u16"},
            {"949","u16"},
            {"948","u32"},
            {"2109","u32"},
            {"3120","u32"},
            {"3122","u32"},
            {"2130","u16"},
            {"2136","u16"}
            };//读取故障参数 20051211

            /// <summary>
            /// 故障参数变化  V2.4
            /// </summary>
            public static string[,] alarmParameterNo ={
            {"2111","u16"},
            {"2122","u16"},
            {"2124","i32"},
            {"2123","u32"},
            {"2125","u32"},
            {"3121","u32"},
            {"3123","u32"},
            {"2145","u16"},
            {"2146","u16"}
            };//读取故障参数 20051211

            /// <summary>
            /// MMfixparameters, SM150MMfixparameters, SL150MMfixparameters and GH150MMfixparameters
            /// share the run from 67 through 115 and end with 210; they differ in the rows before
            /// that run, and only this table has 1800.
            /// </summary>
            public static string[,] MMfixparameters =
            {
            { "296","u16"},//2.2  V21.3
            { "297","u16"},//3 V21.3
            { "251","u32"},
            {"252","u32"},
            { "650","u32"},
            { "651","u32"},
            {"39","float"},
            { "207","float"},

            { "67","float"},
            { "305","float"},
            { "333","float"},
            { "1084","float"},
            { "1087","float"},
            {"1530","float"},
            {"1531","float"},
            { "1538","float"},
            {"1539","float"},
            {"2002","float"},
            {"2003","float"},
            { "115","float" },
            { "1800","float" },
            {"210","u16"}
            };

            public static string[,] SL150MMfixparameters =
            {
            {"251","u32"},
            {"252","u32"},
            {"42","float"},
            {"207","float"},

            { "67","float"},
            { "305","float"},
            { "333","float"},
            { "1084","float"},
            { "1087","float"},
            {"1530","float"},
            {"1531","float"},
            { "1538","float"},
            {"1539","float"},
            {"2002","float"},
            {"2003","float"},
            { "115","float" },
            {"210","u16"}
            };

            public static string[,] SM150MMfixparameters =
            {
            { "296","u16"},//2.2  V21.3
            { "297","u16"},//3 V21.3
            { "251","u32"},
            {"252","u32"},
            {"39","float"},
             { "207","float"},

            { "67","float"},
            { "305","float"},
            { "333","float"},
            { "1084","float"},
            { "1087","float"},
            {"1530","float"},
            {"1531","float"},
            { "1538","float"},
            {"1539","float"},
            {"2002","float"},
            {"2003","float"},
            { "115","float" },
            {"210","u16"}
            };//20051211

            public static string[,] GH150MMfixparameters =
            {
            {"251","u32"},
            {"252","u32"},
            { "207","float"},

            { "67","float"},
            { "305","float"},
            { "333","float"},
            { "1084","float"},
            { "1087","float"},
            {"1530","float"},
            {"1531","float"},
            { "1538","float"},
            {"1539","float"},
            {"2002","float"},
            {"2003","float"},
            { "115","float" },
            {"210","u16"}
            };

            public static string[,] CUfixparameters =
            {
            {"9976","float"},
            { "18","u32"}
            };

            /// <summary>
            /// Uses five-digit numbers except 2002 and 2003, which it shares with the other
            /// fixparameters tables.
            /// </summary>
            public static string[,] DCMfixparameters =
            {
            {"50351","float"},
            {"50352","float"},
            { "50960","float"},
            { "50961","float"},
            {"50067","float"},
            { "50072","float"},
            { "50100","float"},
            { "52181","float"},
            { "52182","float"},
            { "52143","float"},
            { "52144","float"},
            {"2002","float"},
            {"2003","float"},
            { "50078","float" }
            };//20051211
            #endregion

            #region 访问设备数据

            public static string[,] QualityParameter =
            {
            { "37","float"}//压降
            };

            #endregion

            #endregion

            #region V2.5


            /// <summary>
            /// One outer slot per CUnumber; each inner array stays null until assigned, and
            /// ReorganizeData and ReorganizeArray take arrays of this jagged shape.
            /// </summary>
            public static ThreadParameterStruct[][] DataToThread = new ThreadParameterStruct[CUnumber][];
            /// <summary>
            /// Created unsignaled, so a WaitOne on it blocks until Set is called.
            /// </summary>
            private static ManualResetEvent envent = new ManualResetEvent(false);
            #endregion


            public static int AuxCount = 0;

            #region V2.1 MySQL操作
            //创建新变量名 2022-9-13   v2.2.1
            public static MySQL.MySQLReturnDate MySQLBackup = default(MySQL.MySQLReturnDate);

            #endregion

            #region V2.3 备份数据表参数（目前数据备份进行参数固定）
            //第一类数据定时时间（1天）  2022-10-14   v2.2.1
            public static int Aux1time = 24 * 60 * 60 * 1000;
            //第二类数据定时时间（15天）  2022-10-14   v2.2.1
            public static int Aux2time = 15 * 24 * 60 * 60 * 1000;
            //第三类数据定时时间（2天）  2022-10-14   v2.2.1
            public static int Aux3time = 2 * 24 * 60 * 60 * 1000;
            //OPC数据定时时间  2022-10-14   v2.2.1
            public static int OPCAuxtime = 24 * 60 * 60 * 1000;
            //备份数据表是否执行操作  2022-10-14   v2.2.1
            public static bool AuxThreadActive = false;
            //输出云端验证过后的配置信息
            public static bool configok = false;
            public static bool boolValue = false;
            public static object lockObj = new object(); // 锁对象

            public static bool stopMainThread = false;
            #endregion

            #region V22.4.3 申请线程字典

            public partial class ThreadStruct
            {
                /// <summary>
                /// Each call builds its own timer. The argument must be a ThreadAuxSet or null,
                /// because the cast throws InvalidCastException for any other type before the timer
                /// is enabled.
                /// </summary>
                public void AuxThread(object sender)
                {
                    MyTimer myTimer = new MyTimer(1);
                    myTimer.Tag = sender;
                    ThreadAuxSet a = (ThreadAuxSet)sender;
                    
                    myTimer.Enabled = true;
                    // Aux1time is 24*60*60*1000 = 86,400,000 ms, one day. The value is copied into
                    // Interval here, so later changes to Aux1time leave this timer's period as it
                    // is.
                    myTimer.Interval = InverterEdgeV32.Program.Aux1time;
                    myTimer.Start();
                    // The handler is attached after Start, and with a one-day interval the first
                    // tick comes long after this line; each tick passes the event's sender and
                    // arguments on to AuxThread1.
                    myTimer.Elapsed += (sender_, e) => AuxThread1(sender_, e);
                }

            }

            #endregion

            private static Enc enc = new Enc();
            /// <summary>
            /// 创建本年度数据表，并删除六个月前的历史数据表。
            /// </summary>
            public static void CreatNewAllTableOneYear()
            {
                #region 获取数据表
                // Creates the current table for each base name; faultrecord is created here but is
                // not among the tables deleted further down.
                MySQL.CreatNewTableOneYear(SQLRealDataSheetName);
                MySQL.CreatNewTableOneYear(SQLRealData_ALMSheetName);
                MySQL.CreatNewTableOneYear(SQLRealData_BLMSheetName);
                MySQL.CreatNewTableOneYear(SQLRealData_CUSheetName);
                MySQL.CreatNewTableOneYear(SQLRealData_SLMSheetName);
                MySQL.CreatNewTableOneYear(SQLUserDefined);
                MySQL.CreatNewTableOneYear(SQLInfeedFaultSheetName);
                MySQL.CreatNewTableOneYear(SQLinverterFaultSheetName);
                MySQL.CreatNewTableOneYear(SQLEventDataSheetName);
                MySQL.CreatNewTableOneYear(SQLFaultSheetName);

                if (V41 == true)
                {
                    MySQL.CreatNewTableOneYear(SQLsysinforecord);
                }

                #endregion
                int delMonth = 6;
                string tmpActStationRealTable_Time = SQLRealDataSheetName;

                // DateTime.Now already has local Kind, so ToLocalTime returns it unchanged.
                // AddMonths then steps back six months, wrapping into the previous year when
                // needed and clamping the day to the end of a shorter month.
                DateTime tmpDateTime = DateTime.Now;//何时运行到这个地方
                tmpDateTime = tmpDateTime.ToLocalTime();
                tmpDateTime = tmpDateTime.AddMonths(-delMonth);
                string CurrentTableName;
                // Only year and month are kept, because the first seven characters of yyyy_MM_dd
                // give yyyy_MM; a run in month 03 of year Y therefore looks for realdata followed
                // by year Y-1 and _09.
                CurrentTableName = tmpActStationRealTable_Time + tmpDateTime.ToString("yyyy_MM_dd").Substring(0, 7);
                // The existence of that one realdata table gates pruning for every listed base, so
                // while it is missing no table is deleted, even if old tables of other bases
                // exist.
                if (MySQL.GetAllTableName(SQLname, CurrentTableName).ContainSheetName)
                {
                    MySQL.DelHistoryTable(SQLRealDataSheetName, delMonth);
                    MySQL.DelHistoryTable(SQLRealData_ALMSheetName, delMonth);
                    MySQL.DelHistoryTable(SQLRealData_BLMSheetName, delMonth);
                    MySQL.DelHistoryTable(SQLRealData_CUSheetName, delMonth);
                    MySQL.DelHistoryTable(SQLRealData_SLMSheetName, delMonth);
                    MySQL.DelHistoryTable(SQLUserDefined, delMonth);
                    MySQL.DelHistoryTable(SQLinverterFaultSheetName, delMonth);
                    MySQL.DelHistoryTable(SQLInfeedFaultSheetName, delMonth);
                    MySQL.DelHistoryTable(SQLEventDataSheetName, delMonth);

                    if (V41 == true)
                    {
                        MySQL.DelHistoryTable(SQLsysinforecord, delMonth);
                    }
                }
            }

            /// <summary>
            /// 将数据分组然后将数据放入每个线程中
            /// V5.2(realdata) 20231206
            /// </summary>
            /// <param name="dataToThread"></param>
            /// <param name="newGroupSize"></param>
            /// <returns></returns>
            public static ThreadParameterStruct[][] ReorganizeData(ThreadParameterStruct[][] dataToThread, int newGroupSize)
            {
                int totalGroups = dataToThread.Length;
                // Every inner array must be non-null, since Sum reads each one's Length.
                int totalItems = dataToThread.Sum(group => group.Length);
                // For 25 items and a group size of 10 this gives 3 groups. With zero items it
                // gives zero groups, the loops add nothing and an empty array is returned.
                int newGroupCount = (int)Math.Ceiling((double)totalItems / newGroupSize);

                ThreadParameterStruct[][] newData = new ThreadParameterStruct[newGroupCount][];

                int counter = 0;

                for (int i = 0; i < totalGroups; i++)
                {
                    for (int j = 0; j < dataToThread[i].Length; j++)
                    {
                        // Item number counter goes to group counter % newGroupCount at slot
                        // counter / newGroupCount. With 3 groups, items 0, 1 and 2 land at slot 0
                        // of groups 0, 1 and 2, and item 3 at slot 1 of group 0.
                        if (newData[counter % newGroupCount] == null)
                        {
                            // Each group is allocated at the full newGroupSize, but the
                            // round-robin may fill fewer: 25 items in 3 groups give 9, 8 and 8
                            // entries, and the remaining slots keep the default value of
                            // ThreadParameterStruct.
                            newData[counter % newGroupCount] = new ThreadParameterStruct[newGroupSize];
                        }

                        // Neighbouring items from one input group land in different output groups.
                        // counter / newGroupCount stays below newGroupSize because newGroupCount
                        // was rounded up.
                        newData[counter % newGroupCount][counter / newGroupCount] = dataToThread[i][j];

                        counter++;
                    }
                }
                return newData;
            }

            /// <summary>
            ///  生成测试数据：最多 100 组，每组为一个 "Non-S120"，或 1 到 6 个共用同一随机 IP 的 "S120"。
            /// </summary>
            private static ThreadParameterStruct[][] GenerateTestArray()
            {
                Random rand = new Random();
                // The loop stops once at least 100 items exist, so the last group can push the
                // total past 100, up to 105 when a group of 6 follows 99 items.
                int totalItems = 100;
                int currentItems = 0;

                ThreadParameterStruct[][] testArray = new ThreadParameterStruct[totalItems][];

                for (int i = 0; i < totalItems; i++)
                {
                    // Next(0, 2) returns 0 or 1, so each group is equally likely to be a single
                    // Non-S120 item or an S120 group.
                    if (rand.Next(0, 2) == 0) // 随机决定是否添加 "Non-S120" 的数据
                    {
                        testArray[i] = new ThreadParameterStruct[1];
                        testArray[i][0].VectorType = "Non-S120";
                        testArray[i][0].HostIP = GenerateRandomIP();
                        currentItems++;
                    }
                    else
                    {
                        // Next excludes its upper bound, so group sizes run from 1 to 6.
                        int groupSize = rand.Next(1, 7); // "S120" 的数据集大小在 1 到 6 之间
                        testArray[i] = new ThreadParameterStruct[groupSize];

                        string randomIP = GenerateRandomIP();

                        for (int j = 0; j < groupSize; j++)
                        {
                            testArray[i][j].VectorType = "S120";
                            testArray[i][j].HostIP = randomIP;
                            currentItems++;
                        }
                    }

                    // Every iteration adds at least one item, so the break comes by the 100th
                    // iteration at the latest; the outer slots after it stay null and are filtered
                    // out before returning.
                    if (currentItems >= totalItems)
                    {
                        break;
                    }
                }
                // 移除空集
                ThreadParameterStruct[][] result = testArray.Where(x => x != null).ToArray();
                return result;
            }

            private static string GenerateRandomIP()
            {
                Random rand = new Random();
                // The third octet runs from 0 to 169 and the fourth from 1 to 100, because Next
                // excludes its upper bound. That leaves 17,000 addresses, so separate groups can
                // share an IP, and ReorganizeArray then merges them.
                return "192.168." + rand.Next(0, 170).ToString() + "." + rand.Next(1, 101).ToString();
            }

            /// <summary>
            /// V5.2(realdata) 20231206
            /// 二维数组数据重新整理。
            /// </summary>
            /// <param name="test"></param>
            /// <returns></returns>
            private static ThreadParameterStruct[][] ReorganizeArray(ThreadParameterStruct[][] test)
            {
                // Gathers every item under its HostIP, so all entries with one IP stay together
                // from here on; a null HostIP makes ContainsKey throw, and a null inner group
                // makes the foreach throw.
                var dict = new Dictionary<string, List<ThreadParameterStruct>>();
                // 整理数据，将IP字符串当作key，将具有相同IP的数据放到一个List中
                foreach (var group in test)
                {
                    foreach (var item in group)
                    {
                        if (dict.ContainsKey(item.HostIP))
                        {
                            dict[item.HostIP].Add(item);
                        }
                        else
                        {
                            dict[item.HostIP] = new List<ThreadParameterStruct> { item };
                        }
                    }
                }
                // 将字典按照List的数量排序
                dict = dict.OrderByDescending(kv => kv.Value.Count).ToDictionary(kv => kv.Key, kv => kv.Value);

                // The dictionary was rebuilt from the sequence sorted by list size, largest first,
                // so bigger IP lists are placed before smaller ones.
                ThreadParameterStruct[][] result;

                // 检查二维数组的长度是否大于10 若大于10则按照每个组内的成员个数进行挑选相加，每个位置凑满10个

                if (test.Count() > 10)
                {
                    // 创建一个长度为10的结果数组
                    result = new ThreadParameterStruct[10][];

                    // This branch runs when the input has more than ten groups, counting groups
                    // and not items. Eleven single-item groups with distinct IPs end up as two
                    // slots holding 10 and 1, while ten such groups come back unchanged.
                    int currentIndex = 0; // 用来指示结果数组的当前填充位置
                    int currentCount = 0; // 用来记录当前位置的已填充元素数量

                    foreach (var kvPair in dict)
                    {
                        int listCount = kvPair.Value.Count;

                        // 当前位置已满时移动到下一个位置
                        if (currentIndex >= result.Length)
                        {
                            // Grows the array by ten slots whenever currentIndex has moved past
                            // the end, so the slot it points to always exists.
                            Array.Resize(ref result, result.Length + 10); // 扩充结果数组
                        }

                        // currentCount is below 10 here because it is reduced modulo 10 whenever
                        // it reaches 10. So currentCount / 10 is 0, and currentIndex, already
                        // below result.Length, picks the slot directly.
                        int actualIndex = (currentIndex + currentCount / 10) % result.Length;

                        if (result[actualIndex] == null)
                        {
                            // A whole IP list goes into one slot and is never split, so a slot can
                            // hold more than ten items.
                            result[actualIndex] = kvPair.Value.ToArray();
                        }
                        else // 如果当前位置已有元素，则扩充当前位置以容纳所有元素
                        {
                            var combinedList = new List<ThreadParameterStruct>(result[actualIndex]);
                            combinedList.AddRange(kvPair.Value);
                            result[actualIndex] = combinedList.ToArray();
                        }

                        currentCount += listCount;

                        // Moves on by one slot once the running count reaches ten and carries the
                        // remainder. Lists of 6, 6 and 3 put 12 items in slot 0; slot 1 then
                        // starts with a count of 2 and, after the 3-item list, holds 3 items with
                        // a count of 5.
                        if (currentCount >= 10)
                        {
                            currentIndex++;
                            currentCount %= 10;
                        }
                    }
                }
                else
                {
                    // 如果长度不大于10，则直接返回原始数据
                    result = new ThreadParameterStruct[test.Count()][];
                    // For ten groups or fewer, the input groups are returned as they were given,
                    // without merging by IP.
                    result = test;
                }
                // Drops slots that were never filled, such as the trailing ones of the ten
                // allocated when fewer were needed.
                result = result.Where(arr => arr != null).ToArray();
                return result;
            }
        }
    }
}
