/*
 * Declares helper types nested in the program: two classes that raise an event with an attached
 * payload when their string value changes, a command runner that drives a hidden cmd.exe, plain
 * record structs for SQL and event data, a timer that carries a tag, and the per-thread struct
 * holding the communication blocks, trace settings and status for one drive. In both notifying
 * classes the payload field must be filled before MyValue is set, because handlers receive
 * whatever the payload holds at that moment. The structs are value types, so copying one copies
 * its scalar fields, but any array or ArrayList inside stays shared.
 */
using System;
using System.Diagnostics;
using System.Timers;
using OpcUaHelper;
using System.Threading;
using static InverterEdgeV32netcore.MethodLibrary;

using System.Net.Sockets;
using System.Collections;
using Opc.Ua;
using Opc.Ua.Client;
using System.Security.Cryptography;
using System.Collections.Concurrent;
using System.Buffers.Text;
using System.Net.Mail;
using System.Web;
using System.Text.Json;
using System.Net.Http;
using MySqlConnector;
using System.Data.Common;
using MQTTnet;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using static NPOI.XSSF.Streaming.SheetDataWriter;
using System.Text.Unicode;
using NPOI.SS.Formula.Functions;
using System.Drawing.Drawing2D;
using System.CodeDom;
using System.Net.NetworkInformation;
using System.Threading.Channels;
using System.Security;

namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            public partial class ThreadStruct
            {
            }

            public class MyClass
            {
                /// <summary>
                /// Starts as null, so the first assignment of any non-null string raises the event.
                /// </summary>
                private string myValue;

                /// <summary>
                /// Handlers get a copy of this struct, but its ArrayList is the same object, so a
                /// handler that changes the list changes it here too.
                /// </summary>
                public DataToEvent r2Data = new DataToEvent();

                public string MyValue
                {
                    get => myValue;
                    set
                    {

                        // This uses ordinal string equality. For example, null to "0" raises the
                        // event, "0" to "0" does not, and "0" to null raises it again.
                        if (value != myValue)
                        {
                            // The event is raised before the backing field is updated, so a
                            // handler that reads MyValue still sees the old value.
                            WhenMyValueChange(r2Data);
                        }
                        myValue = value;
                    }
                }

                /// <summary>  
                 /// 定义一个委托  
                 /// </summary>  
                public delegate void MyValueChanged(DataToEvent aa);
                /// <summary>  
                /// 定义一个事件  
                /// </summary>  
                public event MyValueChanged OnMyValueChanged;
                /// <summary>  
                /// 模拟属性值变更事件  
                /// </summary>  
                private void WhenMyValueChange(DataToEvent aa)
                {
                    //判断是否订阅相关事件  
                    //真正执行的过程其实是在这里  
                    if (OnMyValueChanged != null)
                    {
                        // Handlers run synchronously on the setter's thread. If one throws, the
                        // exception leaves the setter and myValue keeps its old value.
                        OnMyValueChanged(aa);
                    }
                }
            }

            public class FaultClass
            {
                private string myValue;

                /// <summary>
                /// Stays null until the caller assigns it, and in that case handlers receive null.
                /// The jagged array is passed by reference, so handlers can change its elements.
                /// </summary>
                public ThreadParameterStruct[][] r2Data;

                public string MyValue
                {
                    get => myValue;
                    set
                    {

                        if (value != myValue)
                        {
                            // As in MyClass, handlers run first and the new value is stored
                            // afterwards.
                            WhenMyValueChange(r2Data);
                        }
                        myValue = value;
                    }
                }

                /// <summary>  
                 /// 定义一个委托  
                 /// </summary>  
                public delegate void MyValueChanged(ThreadParameterStruct[][] aa);
                /// <summary>  
                /// 定义一个事件  
                /// </summary>  
                public event MyValueChanged OnMyValueChanged;
                /// <summary>  
                /// 模拟属性值变更事件  
                /// </summary>  
                private void WhenMyValueChange(ThreadParameterStruct[][] aa)
                {
                    //判断是否订阅相关事件  
                    //真正执行的过程其实是在这里  
                    if (OnMyValueChanged != null)
                    {
                        // A throwing handler stops the setter before the new value is stored.
                        OnMyValueChanged(aa);
                    }
                }
            }
            /// <summary>
            /// StartCmd blocks its caller until cmd exits. It returns neither output nor exit code,
            /// and Process.Start throws if cmd.exe cannot be launched.
            /// </summary>
            public class Cmd
            {
                /// <summary>
                /// 执行cmd命令
                /// </summary>
                public static void StartCmd(string workingDirectory, string command)
                {
                    //创建一个默认的cmd进程
                    Process process = new Process
                    {
                        StartInfo =
                        {
                            FileName = "cmd.exe",     //需执行的程序名
                            WorkingDirectory = workingDirectory,
                            UseShellExecute = false,    //不启用shell启动进程
                            RedirectStandardInput = true,//重定向输入流
                            RedirectStandardOutput = true,//重定向输出流，如果c#需要获取Cmd返回结果（output）则需重定向输出流
                            RedirectStandardError = true,
                            CreateNoWindow = true  //不建立窗口
                        }
                    };
                    //启动进程
                    process.Start();
                    process.BeginErrorReadLine();
                    //向cmd窗口发送输入信息
                    process.StandardInput.WriteLine(command);
                    //执行exit命令，关闭cmd窗口，否则会一直处于执行后停留在cmd窗口页面的状态
                    process.StandardInput.WriteLine("exit");
                    //获取cmd窗口的输出信息
                    process.StandardOutput.ReadToEnd();
                    // The output stream is read to the end before Close, so this call blocks until
                    // cmd exits after the "exit" line. Standard error is redirected and drained in
                    // the background, so its pipe does not fill while standard output is read.
                    process.Close();

                }
            }
            /// <summary>
            /// Holds one device or drive record with its status codes. Copies of the struct share
            /// the DataToSQL list.
            /// </summary>
            public struct DataToEnventSQL
            {
                public string Devicename;
                public string Vectorname;
                public string VectorType;
                public bool Version;
                public ArrayList DataToSQL;
                public string Controlvalid;
                public string Faultcode;
                public string Alarmcode;
                public string Status;
            }
            /// <summary>
            /// This is the payload that MyClass hands to its subscribers.
            /// </summary>
            public struct DataToEvent
            {
                public ArrayList DataToSQL;
                public string VectorType;
                public string r2status;

            }
        }
        /// <summary>
        /// Tag lets an Elapsed handler get its context by casting sender to MyTimer. The interval
        /// is in milliseconds, as with System.Timers.Timer.
        /// </summary>
        public class MyTimer : System.Timers.Timer
        {

            public MyTimer(double interval) : base(interval)
            {

            }

            /// <summary>
            /// Holds any object, is null by default and is never read by the timer itself.
            /// </summary>
            public object Tag
            {
                get;
                set;
            }
        }


        /// <summary>
        /// When copied, the struct keeps pointing at the same parameter matrix, so changes to its
        /// elements are seen through every copy.
        /// </summary>
        public struct ThreadAuxSet
        {
            public ThreadParameterStruct[][] DataToAux;
            public int hour;
            public int minute;
            public int second;
        }

        /// <summary>
        /// Default-initialised instances have null arrays and lists and empty numeric fields, so
        /// each reference member must be assigned before use.
        /// </summary>
        public struct ThreadParameterStruct
        {
            public S7Struct Client;//用来和西门子通信的内存
            public ParameterStruct[] parameters; //用来和交流细矢通信的参数块
            public ParameterStruct[] CUparameters; //用来和CU通信的参数块

            public SQLData insertdata;//存储数据上传SQL
            public string DeviceName; //该交流伺服归属的设备名字
            public string VectorName;//该交流伺服对应的名字
            public string VectorType;//矢量还是V/F

            public string P505;//码盘线数，如果PLC正常通信，则可以设置一个值。FC7844信号有更新的时候更新。
            public string[] P2000;//报警列表，FC7844信号有更新的时候更新。
            public string r2;

            public string DCVoltage;//直流电压

            /// <summary>
            /// These three arrays are index-aligned: entry i of each describes the same trace
            /// target, and Trace2VectorType, Trace2InverterNO and Trace2NO form a second set in the
            /// same layout.
            /// </summary>
            public string[] TraceVectorType;//需要进行数据采集的设备类型 PLC|DriveBase
            public int[] TraceInverterNO;//需要进行数据采集的交流伺服设备臂号
            public int[] TraceNO;//需要进行数据采集的交流伺服
            public string[] Trace2VectorType;//需要进行数据采集的设备类型 PLC|DriveBase
            public int[] Trace2InverterNO;//需要进行数据采集的交流伺服设备臂号
            public int[] Trace2NO;//需要进行数据采集的交流伺服

            /// <summary>
            /// These counts sit apart from the array lengths, so any code that loops over the trace
            /// arrays must keep them consistent with those lengths.
            /// </summary>
            public int actualtracenumber;//跟踪数据数量
            public int actualtrace2number;//跟踪数据数量

            public int ThreadNumber;//计算得到某行某列参数对应的线程号
            public string HostIP; //主控模块IP地址

            public string SNnumber;//主控模块SN码 首页显示 需要复位归零后才能读入
            public string r7843SNnumber;//交流伺服SN码 首页显示 需要复位归零后才能读入

            public string CUOperateTime;//CU运行时间 首页显示 需要复位归零后才能读入

            //跟踪结构
            public TraceStruct trace1;
            /// <summary>
            /// TraceStruct is stored by value, so copying this struct also copies the trace state.
            /// </summary>
            public TraceStruct trace2;
            public bool traceon;
            public bool dataon;
            public bool NoSimotion;
            /// <summary>
            /// Both lists are null until created and are shared by every copy of the struct.
            /// </summary>
            public ArrayList invaidNO;
            public ArrayList OfflineNO;
            public bool NoAxis;

        }

    }
}
