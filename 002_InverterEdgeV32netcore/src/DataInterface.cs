using MQTTnet;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
namespace InverterEdgeV32netcore
{
    class DataInterface
    {
        public static string SQLprotocolSet = "protocoloptions";
        public static string SQLprotocolVariable = "protocolpost";
        public class DataToMySQL : IDataTransfer
        {
            public void Datatoexchange(EventPublish.DataToProtocol data)
            {
                try
                {
                    // Rows for the datarecord table are skipped here and never reach MySQL through
                    // this path.
                    if (data.SQLTabelname != "datarecord")
                    {
                        // UpData selects between inserting a new row and updating the row
                        // identified by device and inverter name.
                        if (data.UpData == false)
                            MySQL.WriteInverterDataToMysql(data.SQLname, data.SQLTabelname, data.Data);
                        else
                            MySQL.UpdateInverterDataToMysql(data.SQLname, data.SQLTabelname, data.Data, data.DeviceName, data.InverterName);
                    }
                }
                catch (Exception error)
                {
                    InverterEdgeV32.Program.logger.WriteLog("写入数据库失败。" + error.ToString());
                }
            }
        }

        public class DataToMQTT : IDataTransfer
        {
            public static IMqttClient mqttClient = null;
            public static Dictionary<string, List<string>> topicsData = new Dictionary<string, List<string>>();
            public static string ServerIP;
            public static int ServerPort;
            public static string ClientUsername;
            public static string ClientPassword;
            public static string PublishTopic;
            public static string MessageSend;
            public static string[] keys = { "DeviceName", "InverterName", "Date", "Time", "Status", "FaultCode", "AlarmCode", "ControlWord", "StatusWord", "DCVoltage", "SideFrequency", "CurrentActual", "ActualPower", "IneedStatus", "LineVotageUV", "LineVotageUW", "ModulationDepth", "VoltageSetpoint" };
            public void Datatoexchange(EventPublish.DataToProtocol data)
            {
                // Blocks the caller until connect completes; the publish itself happens later in
                // the connected handler.
                SendData(data).Wait();
            }
            async static Task DisconnectFromServer()
            {
                await mqttClient.DisconnectAsync();
            }
            static async Task PublishMessageAsync(IMqttClient client, string topic, string[] payloadArray)
            {
                foreach (string payload in payloadArray)
                {
                    var message = new MqttApplicationMessageBuilder()
            .WithTopic(topic)
            .WithPayload(payload)
            .WithQualityOfServiceLevel(MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce)
            .WithRetainFlag(false)
            .Build();
                    await client.PublishAsync(message);
                }
            }
            private static async Task SendData(EventPublish.DataToProtocol data)
            {
                try
                {
                    // A null topic means MQTT is not configured for this data, so nothing is sent.
                    if (data.MQTTtopic == null)
                    //判断是否有MQTT主题，如果没有，则不发送数据
                    {
                    }
                    else
                    {
                        var factory = new MqttClientFactory();
                        // A new client is created on every call and overwrites the shared static
                        // one (the previous is closed, or it would answer the new one's messages),
                        // so handlers and publishmessage act on the most recent client.
                        mqttClient?.Dispose();
                        mqttClient = factory.CreateMqttClient();
                        DataTable table = MySQL.ReadDataFromSQL(InverterEdgeV32.Program.SQLname, SQLprotocolSet);
                        // The broker settings are read from the second row, columns 4 to 7 of the
                        // protocol options table; with fewer than two rows the static values from
                        // an earlier call stay in place.
                        if (table.Rows.Count > 1)
                        {
                            ServerIP = table.Rows[1][4].ToString();
                            ServerPort = Convert.ToInt32(table.Rows[1][5]);
                            ClientUsername = table.Rows[1][6].ToString();
                            ClientPassword = table.Rows[1][7].ToString();
                            PublishTopic = data.MQTTtopic;
                        }
                        // The broker address and credentials are the ServerIP, ServerPort and
                        // credentials loaded from the table above (the setting; was "203.0.113.10", "admin").
                        var options = new MqttClientOptionsBuilder()
   .WithTcpServer(ServerIP, ServerPort) // Set the MQTT broker address and port
                       .WithCredentials(ClientUsername, ClientPassword) // Set the username and password for the server
                       .Build();
                        mqttClient.ConnectedAsync += async e =>
                        {
                            InverterEdgeV32.Program.logger.WriteLog("Connected successfully to MQTT broker.");
                            //订阅topic后也就是主题后服务器才会返回数据
                            var subopins = new MqttClientSubscribeOptionsBuilder()
            .WithTopicFilter("Realdata_ALM", noLocal: true) // not its own messages back: each answer would be answered again
            .Build();
                            await mqttClient.SubscribeAsync(subopins);
                            // Publishing happens only after a successful connect, so a failed
                            // connect sends nothing and the exception is logged by the catch
                            // below.
                            publishmessage(data);
                            Console.WriteLine("Subscribed to 'realdata_mm' and 'SLM' topics.");
                        };
                        mqttClient.DisconnectedAsync += async e =>
                        {
                            Console.WriteLine("Disconnected from MQTT broker.");
                        };

                        mqttClient.ApplicationMessageReceivedAsync += async e =>
                        {
                            //处理接收到的消息
                            var topic = e.ApplicationMessage.Topic;
                            // The key lists below name the positions of data.Data for each topic;
                            // data.Data must hold at least as many items as the list for the
                            // received topic, or the indexing throws.
                            string[] Realdata_MM = { "DeviceName", "InverterName", "Date", "Time", "Status", "FaultCode", "AlarmCode", "ControlWord", "StatusWord", "DCVoltage", "SpeedSetpoint", "SpeedActual", "CurrentActual", "TorqueSetpoint", "TorqueActual", "AirIntakeTemp", "MotorTemp", "InverterTemp", "ActualPower", "FieldCurrent", "TorqueCurrent", "SystemRunTime", "InverterRadiatorTemp", "InverterLoadRate", "MotorLoadRate", "PulseFrequency", "MotorPower", "FeedbackPower" };
                            string[] Realdata_ALM = { "DeviceName", "InverterName", "Date", "Time", "Status", "FaultCode", "AlarmCode", "ControlWord", "StatusWord", "DCVoltage", "SideFrequency", "CurrentActual", "ActualPower", "IneedStatus", "LineVotageUV", "LineVotageUW", "ModulationDepth", "VoltageSetpoint" };
                            string[] Realdata_SLM = { "DeviceName", "InverterName", "Date", "Time", "Status", "FaultCode", "AlarmCode", "ControlWord", "StatusWord", "DCVoltage", "SideFrequency", "CurrentActual", "ActualPower", "IneedStatus", "LineVotageUV", "LineVotageUW" };
                            string[] Realdata_BLM = { "DeviceName", "InverterName", "Date", "Time", "Status", "FaultCode", "AlarmCode", "ControlWord", "StatusWord", "DCVoltage" };
                            string[] Datarecord = { "DeviceName", "InverterName", "Date", "Time", "ForwardMaxSpeed", "ForwardMinSpeed", "ForwardAveSpeed", "ReverseMaxSpeed", "ReverseMinSpeed", "ReverseAveSpeed", "ForwardSpeedLimit", "ReverseSpeedLimit", "MaxCurrent", "MinCurrent", "AveCurrent", "CurrentLimit", "MaxMotorTorque", "MinMotorTorque", "AveMotroTorque", "MaxBrakeTorque", "MinBrakeTorque", "AveBrakeTorque", "ForwardTorqueLimit", "ReverseTorqueLimit", "MaxMotorPower", "MinMotorPower", "AveMotorPower", "MaxBrakePower", "MinBrakePower", "AveBrakePower", "MotorPowerLimit", "BrakePowerLimit", "MaxDCVoltage", "MinDCVoltage", "AveDCVoltage", "DCVoltageUpperLimit", "DCVoltageLowerLimit", "MaxMotorTemp", "MinMotorTemp", "AveMotorTemp", "MotorTempAlarm", "MotorTempFault", "MaxInverterTemp", "MinInverterTemp", "AveInverterTemp", "InverterTempAlarm", "InverterTempFault", "MaxInverterLoadRate", "MinInverterLoadRate", "AveInverterLoadRate", "InverterLoadRateUpperLimit", "InverterLoadRateLower", "MaxMotorLoadRate", "MinMotorLoadRate", "AveMotorLoadRate", "MotorLoadRateUpperLimit", "MotorLoadRateLowerLimit", "InverterHealthEvaluation", "InverterUtilization", "InverterOperationQuality", "InverterOperaƟonPerformance", "InverterRunTimeOneDay", "RemaingMaintenanceTimeOfFans", "RemaingMaintenanceTimeOfMotor", "RemaingMaintenanceTimeOfDCCapacitor", "PowerConsumption", "MaxInverterEnviromentTemp", "MinInverterEnviromentTemp", "AveInverterEnviromentTemp", "InverterEnviromentTempUpperLimit", "InverterEnviromentTempLowerLimit", "TotalPowerConsumption", "TotalPowerFeedback", "TotalPowerSaving", "TotalPowerSavingPotential", "TotalCO2Emissions", "TotalCO2SavingCO2", "TotalCO2SavingPotential", "MotorPowerIntraday", "FeedbackPowerIntraday", "SavingPowerIntraday", "SavingPotentialIntraday", "CO2Intraday", "SavingCO2Intraday", "SavingPotenƟalIntraday", "CurrentOverloadTimes", "TempOverloadTimes" };
                            var contentlist = new ArrayList();
                            switch (topic)
                            {
                                case "Realdata_MM":
                                    for (int i = 0; i < Realdata_MM.Count(); i++)
                                    {
                                        contentlist.Add(string.Format("{0}:{1}", Realdata_MM[i], data.Data[i]));
                                    }
                                    break;
                                case "Realdata_ALM":
                                    for (int i = 0; i < Realdata_ALM.Count(); i++)
                                    {
                                        contentlist.Add(string.Format("{0}:{1}", Realdata_ALM[i], data.Data[i]));
                                    }
                                    break;
                                case "Realdata_SLM":
                                    for (int i = 0; i < Realdata_SLM.Count(); i++)
                                    {
                                        contentlist.Add(string.Format("{0}:{1}", Realdata_SLM[i], data.Data[i]));
                                    }
                                    break;
                                case "Realdata_BLM":
                                    for (int i = 0; i < Realdata_BLM.Count(); i++)
                                    {
                                        contentlist.Add(string.Format("{0}:{1}", Realdata_BLM[i], data.Data[i]));
                                    }
                                    break;
                                // Topic matching is case-sensitive, so "DataRecord" here differs
                                // from the "datarecord" table name checked in DataToMySQL.
                                case "DataRecord":
                                    for (int i = 0; i < Datarecord.Count(); i++)
                                    {
                                        contentlist.Add(string.Format("{0}:{1}", Datarecord[i], data.Data[i]));
                                    }
                                    break;
                                default:
                                    InverterEdgeV32.Program.logger.WriteLog("输入topic有误:"+topic);
                                    break;
                            }
                            // Each "name:value" pair is published as its own message on the same
                            // topic it arrived on.
                            string[] peyload=contentlist.ToArray(typeof(string)) as string[];
                            await PublishMessageAsync(mqttClient, topic, peyload);
                        };

                        await mqttClient.ConnectAsync(options);
                    }
                }
                catch (Exception error)
                {
                    // Only the exception message is logged; the stack trace is captured but not
                    // written.
                    string blai = error.StackTrace;
                    InverterEdgeV32.Program.logger.WriteLog("写入MQTT错误，" + error.Message);
                }

            }
            private void MqttClient_ApplicationMessageReceived(object sender, MqttApplicationMessageReceivedEventArgs e)
            {
            }

            private void MqttClient_Connected(object sender, EventArgs e)
            {
            }

            private void MqttClient_Disconnected(object sender, EventArgs e)
            {
            }
            /// <summary>
            /// Builds one comma-separated payload: device name, inverter name, then every item of
            /// Datatopost, e.g. "D1,INV2,10,20".
            /// </summary>
            private static void publishmessage(EventPublish.DataToProtocol MessagetoServer)//创建MQTT消息
            {
                //发送数据
                ArrayList valueslist = new ArrayList();
                for (int i = 0; i < MessagetoServer.Datatopost.Count(); i++)
                {
                    valueslist.Add(MessagetoServer.Datatopost[i]);
                }

                MessageSend = MessagetoServer.DeviceName + "," + MessagetoServer.InverterName + "," + string.Join(",", (string[])valueslist.ToArray(typeof(string)));
                var message = new MqttApplicationMessage
                {
                    Topic = PublishTopic,
                    Payload = new System.Buffers.ReadOnlySequence<byte>(Encoding.UTF8.GetBytes(MessageSend)),
                    QualityOfServiceLevel = MQTTnet.Protocol.MqttQualityOfServiceLevel.AtLeastOnce,
                    Retain = false,
                };
                if (mqttClient != null)
                {
                    // The publish task is not awaited, so publish errors are not observed here.
                    mqttClient.PublishAsync(message);
                }
            }

        }

        public class DataToPost : IDataTransfer
        {
            public void Datatoexchange(EventPublish.DataToProtocol data)
            {
            }
            private string HttpPost(string Url, string postDataStr)//通用方法
            {
                var stopwatch = new Stopwatch();
                stopwatch.Start();
                try
                {
                    // Forces a full garbage collection on every request.
                    GC.Collect();//进行垃圾回收

                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                    request.Method = "POST";
                    request.ContentType = "application/json";//表示此时请求体为json
                    // ContentLength is counted in UTF-8 bytes while the body is written in gb2312;
                    // the two counts match only while the text is plain ASCII.
                    request.ContentLength = Encoding.UTF8.GetByteCount(postDataStr);
                    // The timeout is 1200000 ms, i.e. 20 minutes.
                    request.Timeout = 1200000;
                    // These ServicePointManager settings are process-wide and affect every later
                    // request, not just this one.
                    ServicePointManager.Expect100Continue = false;
                    ServicePointManager.DefaultConnectionLimit = 200;//http最大连接数
                    request.KeepAlive = false;//禁用长连接
                    request.ProtocolVersion = HttpVersion.Version10;//如果是发送HTTP/1.0的请求，可以把HttpWebRequest.ProtocolVersion 属性设为HttpVersion.Version10.如果不设，框架将默认发送HTTP/1.1的请求。预设HTTP/1.1将支持连接保持，即Keep-Alives，在默认情况下被设为活动的。然而，HTTP/1.1的服务也有可能不支持连接保持，Keep-Alives。
                    StreamWriter requestStream = new StreamWriter(request.GetRequestStream(), Encoding.GetEncoding("gb2312"));
                    requestStream.Write(postDataStr);
                    requestStream.Close();
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    stopwatch.Stop();
                    TimeSpan stopwatchtime = stopwatch.Elapsed;
                    Stream stwebPageStream = response.GetResponseStream();
                    StreamReader srwebPageReader = new StreamReader(stwebPageStream, System.Text.Encoding.GetEncoding("utf-8"));//读取服务器响应的信息
                    string strwebPage = srwebPageReader.ReadToEnd();
                    srwebPageReader.Close();
                    stwebPageStream.Close();
                    return strwebPage;
                }
                catch (Exception error)
                {
                    stopwatch.Stop();
                    TimeSpan stopwatchtime = stopwatch.Elapsed;
                    InverterEdgeV32.Program.logger.WriteLog("HttpPost" + error.ToString());
                    // Any failure is logged and returned as an empty string, so callers cannot
                    // tell an error from an empty response.
                    return "";
                }

            }
            public static string Post(string url, Dictionary<string, string> dic)
            {
                string result = "";
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                #region 添加Post 参数
                StringBuilder builder = new StringBuilder();
                int i = 0;
                foreach (var item in dic)
                {
                    if (i > 0)
                        builder.Append("&");
                    // Keys and values are not URL-encoded, so an '&', '=' or space inside them
                    // changes how the form is parsed.
                    builder.AppendFormat("{0}={1}", item.Key, item.Value);
                    i++;
                }
                byte[] data = Encoding.UTF8.GetBytes(builder.ToString());
                req.ContentLength = data.Length;
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(data, 0, data.Length);
                    reqStream.Close();
                }
                #endregion
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                Stream stream = resp.GetResponseStream();
                //获取响应内容  
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    result = reader.ReadToEnd();
                }
                return result;
            }
            /// <summary>
            /// Builds {"data":[{"eqpId":"ID","Dev-Inv_name":"value",...}]} where each key is
            /// prefixed with postdata[0] and postdata[1]. For postdata [A,B] and values [1,2]:
            /// "A-B_A":"1","A-B_B":"2".
            /// </summary>
            public static string RealDataPost(string DeviceID, ArrayList postdata, ArrayList value, string devicename, string invertername)
            {
                string data = "";
                String chr = "\"";
                string eqpId = chr + DeviceID + chr;
                ArrayList lists = new ArrayList();
                string postdt = "";
                // devicename only acts as a switch; its value and invertername's are overwritten
                // from postdata. When null, the result is an empty string.
                if (devicename != null)
                {
                    devicename = postdata[0].ToString() + "-";
                    invertername = postdata[1].ToString() + "_";
                    for (int i = 0; i < postdata.Count; i++)
                    {
                        lists.Add(chr + devicename + invertername + postdata[i].ToString() + chr);
                        // Values are quoted in place, so the caller's value list is modified, and
                        // value must be at least as long as postdata.
                        value[i] = chr + value[i].ToString() + chr;
                    }
                    for (int i = 0; i < postdata.Count; i++)
                    {
                        data = data + lists[i].ToString() + ":" + value[i] + ",";
                    }
                    // Substring drops the trailing comma; with an empty postdata, data is empty
                    // and Substring(0, -1) throws.
                    postdt = "{\"data\":" + "[" + "{" + "\"eqpId\":" + eqpId + "," + data.Substring(0, data.Length - 1) + "}" + "]" + "}";
                }
                return postdt;
            }
        }

        public class DataTomodule
        {
            public void WriteToInterface(IDataTransfer ProtocolType, EventPublish.DataToProtocol ToProtocolData)
            {
                ProtocolType.Datatoexchange(ToProtocolData);
            }

        }
        public interface IDataTransfer
        {
            void Datatoexchange(EventPublish.DataToProtocol data);
        }
        public static string SendRequest(string url, string json)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                try
                {
                    // 设置请求内容
                    HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");

                    // 发送 POST 请求并获取响应
                    HttpResponseMessage response = httpClient.PostAsync(url, content).Result;

                    // Both success and failure return a text message instead of throwing;
                    // exceptions are caught and returned the same way.
                    if (response.IsSuccessStatusCode)
                    {
                        // 读取响应内容
                        string responseBody = response.Content.ReadAsStringAsync().Result;
                        InverterEdgeV32.Program.logger.WriteLog($"请求 {url} 成功，状态码: {response.StatusCode}\n响应内容:\n{responseBody}");
                        return $"请求 {url} 成功，状态码: {response.StatusCode}\n响应内容:\n{responseBody}";
                    }
                    else
                    {
                        // 失败：返回状态码和内容
                        string errorContent = response.Content.ReadAsStringAsync().Result;
                        string errorMessage = string.IsNullOrEmpty(errorContent) ? "" : "错误信息:\n" + errorContent;
                        InverterEdgeV32.Program.logger.WriteLog( $"请求 {url} 失败，状态码: {response.StatusCode}\n{errorMessage}");
                        return $"请求 {url} 失败，状态码: {response.StatusCode}\n{errorMessage}";
                    }
                }
                catch (Exception ex)
                {
                    InverterEdgeV32.Program.logger.WriteLog( "请求 " + url + " 时发生异常: " + ex.Message);
                    return "请求 " + url + " 时发生异常: " + ex.Message;
                }
            }
        }
        public class Root
        {
            public DataInterface.Monitor Monitordata { get; set; }
            public DataInterface.Fault Faultdata { get; set; }
            public DataInterface.Alarm Alarmdata { get; set; }
        }
        public class Monitor
        {
            public string deviceName { get; set; }
            public string deviceCode { get; set; }
            public int health { get; set; }
            public int useRate { get; set; }
            public int quality { get; set; }
            public int performance { get; set; }

        }
        public class Fault
        {
            public string deviceCode { get; set; }
            public long duration { get; set; }
            public long startTime { get; set; }
            public string faultCode { get; set; }
        }
        public class Alarm
        {
            public string deviceCode { get; set; }
            public long pointCode { get; set; }
            public long startTime { get; set; }
            public string level { get; set; }
            public string reason { get; set; }
        }
    }
}
