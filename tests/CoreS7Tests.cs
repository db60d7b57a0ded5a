using System.Collections.Concurrent;
using System.Net;
using InverterEdgeV32netcore;
using MQTTnet;
using MySqlConnector;
using Sharp7;
using Xunit;
using Core = InverterEdgeV32netcore.InverterEdgeV32.Program;

/// <summary>
/// S7 drives behind the licence check: an S120 (control unit, motor module, active line module) preset in the
/// Sharp7 stand-in, its row in inverterconfigfilter behind a USS row, and the calls ThreadMain makes after the
/// check, in its order. The polling thread is started once, as Program.Thread starts it.
/// </summary>
static class S7Rig
{
    public const string Ip = "127.0.0.51";
    public static S7Device D;
    public static InverterEdgeV32.ThreadParameterStruct[][] Found;
    public static string Month => DateTime.Now.ToString("yyyy_MM");
    static readonly Lazy<bool> run = new(Start0);
    static readonly Lazy<bool> poll = new(() =>
    {
        new Thread(new Core.ThreadStruct().ThreadReadRealData) { IsBackground = true }.Start(Found[0].Where(p => p.VectorName != "").ToArray());
        return true;
    });
    public static void Start() => _ = run.Value;
    public static void Poll() => _ = poll.Value;

    public static void Sql(string sql, params object[] values) => WebHostFixture.Sql(sql, values);

    public static List<string[]> Rows(string table, string where, params object[] values)
    {
        using var conn = new MySqlConnection(WebHostFixture.ConnStr);
        conn.Open();
        using var cmd = new MySqlCommand($"SELECT * FROM {table} WHERE {where}", conn);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
        using var r = cmd.ExecuteReader();
        var rows = new List<string[]>();
        while (r.Read()) rows.Add(Enumerable.Range(0, r.FieldCount).Select(i => r[i].ToString()).ToArray());
        return rows;
    }

    public static string[] Row(string table, string where) => Rows(table, where).FirstOrDefault();

    /// <summary>Waits up to 20 s for the row that the polling thread makes.</summary>
    public static string[] WaitRow(string table, string where)
    {
        for (int i = 0; i < 100; i++, Thread.Sleep(200))
            if (Row(table, where) is string[] row) return row;
        return null;
    }

    static bool Start0()
    {
        Core.SQLname = MySQL.SQLname = "inverteredge_v4_1_0";
        Core.LogPath = MethodLibrary.MethodLibLogpath = MySQL.Logpath = "/mnt/InverterEdge/20_log";
        Core.logger = new MethodLibrary.Logger(Core.LogPath);
        (MySQL.user, MySQL.SQLhost, MySQL.SQLpassword) = ("root", "datamysql", "YOUR_SQL_ROOT_PASSWORD");
        Core.CreatNewAllTableOneYear();
        foreach (var t in new[] { "currentrecord", "inverterfaultrecord" + Month, "userdataconfig", "userdefined" + Month, "inverterconfigfilter", "assetrecord", "inverterparameter", "inforecord", "faultrecord", "realdatatemp111", "realdata" + Month,
            "realdata_alm" + Month, "realdata_cu" + Month, "eventrecord" + Month })
            S7Rig.Sql($"DELETE FROM {t} WHERE 设备名称 LIKE 's7%'");
        S7Rig.Sql("DELETE FROM faultsolution WHERE 故障报警代码 = 'F7900'; DELETE FROM eventidinfo WHERE 事件ID = 'E0202'");
        S7Rig.Sql("INSERT INTO faultsolution (故障报警代码, 故障报警描述, 故障报警解决措施) VALUES ('F7900', 's7 motor blocked', 's7 check the load')");
        S7Rig.Sql("INSERT INTO eventidinfo (事件ID, 事件等级, 事件类型, 事件类型_en, 事件描述, 事件描述_en) VALUES ('E0202', '3', '状态', 'State', '运行-使能设定值', 'Operation - enable setpoint')");
        // a USS row first: the S7 rows keep their own order; s7ghost has no drive at its address
        foreach (var (dev, ip, cu, lm, mm) in new[] { ("s7uss", "127.0.0.1:17999", "s7usscu", "", "s7ussinv"), ("s7ghost", "127.0.0.59", "s7ghostcu", "", "s7ghostmm"), ("s7dev1", Ip, "s7cu", "s7alm", "s7mm") })
            S7Rig.Sql("INSERT INTO inverterconfigfilter (设备名称, 设备类型, IP地址, 控制单元名称, 整流单元名称, 逆变器1名称, 是否回馈, Trace1AxisName, Trace2AxisName, Trace2Speed, UpdateFlag, traceon, dataon) " +
                "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, '1', @p5, @p5, '1500', '0', 'false', 'true')", dev, dev == "s7uss" ? "G120" : "S120", ip, cu, lm, mm);
        D = S7Client.AddDevice(Ip);
        int[] types = { 1, 11, 10 };                       // r0107: CU, motor module, ALM (objects 1, 2, 3); 0 ends the list
        for (int k = 0; k < 3; k++) { D.Set(107, 1024 + k, types[k]); D.Set(101, 1024 + k, k + 1); }
        foreach (var (no, ix, v) in new (int, int, int)[] { (964, 1, 5000), (964, 2, 5), (964, 4, 4710), (964, 6, 1304), (2, 0, 31) })
            D.Set(no, 1024 + ix, v);
        for (int k = 0; k < 11; k++) D.Set(7758, 1024 + k, "T-S7S120-01"[k]);
        foreach (var (obj, no, v) in new (int, int, float)[] { (2, 70, 560f), (2, 2000, 1500f), (2, 2002, 10f), (2, 1084, 50f), (3, 66, 50f) })
            D.Set(no, obj * 1024, v);
        foreach (var (obj, no, v) in new (int, int, int)[] { (2, 505, 2), (2, 2, 41), (2, 898, 0x47F), (2, 899, 0xB31), (3, 2, 0), (3, 898, 0x47F), (3, 899, 0xB31) })
            D.Set(no, obj * 1024, v);
        // the motor module's last fault case (index 8)
        foreach (var (no, ix, v) in new (int, int, int)[] { (952, 0, 2), (945, 8, 7860), (949, 8, 1), (948, 8, 1000), (2109, 8, 61000), (2130, 8, 9), (2136, 8, 9) })
            D.Set(no, 2 * 1024 + ix, v);
        Found = Core.Intialization();
        Core.AessettoMySQL(Found);
        Core.FixParameters(Found);
        Core.FaultAlarmRecord(Found);
        return true;
    }
}

[Collection("core")]
public class CoreS7Tests
{
    public CoreS7Tests() => S7Rig.Start();

    static bool Exists(string table) => S7Rig.Rows("information_schema.tables", "table_schema = 'inverteredge_v4_1_0' AND table_name = @p0", table).Count > 0;

    [Fact]
    public void MonthlyTablesAreMadeForAYearAndOldOnesDropped()
    {
        string Month(int m) => DateTime.Now.AddMonths(m).ToString("yyyy_MM");
        foreach (var m in new[] { -7, -6 }) S7Rig.Sql($"CREATE TABLE IF NOT EXISTS realdata{Month(m)} LIKE realdata; CREATE TABLE IF NOT EXISTS eventrecord{Month(m)} LIKE eventrecord");
        S7Rig.Sql($"DROP TABLE IF EXISTS sysinforecord{Month(11)}");
        Core.CreatNewAllTableOneYear();
        Assert.True(Exists("sysinforecord" + Month(11)));
        Assert.False(Exists("realdata" + Month(-7)) || Exists("eventrecord" + Month(-7)));
        Assert.True(Exists("realdata" + Month(-6)));
        // the timer's pass makes next month's tables when they are missing
        S7Rig.Sql($"DROP TABLE IF EXISTS realdata{Month(1)}; DROP TABLE IF EXISTS userdefined{Month(1)}");
        new Core.ThreadStruct().AuxThread2(null, null);
        Assert.True(Exists("realdata" + Month(1)) && Exists("userdefined" + Month(1)));
    }

    [Fact]
    public void DiscoveryFindsTheDriveObjects()
    {
        var f = Assert.Single(S7Rig.Found);
        Assert.Equal(new[] { "S120CU", "S120MM", "ALM" }, f.Select(p => p.VectorType));
        Assert.Equal(new[] { "s7cu", "s7mm", "s7alm" }, f.Select(p => p.VectorName));
        Assert.Equal(new[] { 1, 2, 3 }, f.Select(p => (int)p.parameters[0].InverterNo));
        Assert.Equal("T-S7S120-01", f[0].SNnumber);
        Assert.Equal(("2", "1500.00"), (f[1].P505, f[1].P2000[0]));
        Assert.Equal("560.00", f[1].DCVoltage);
    }

    [Fact]
    public void AssetRowsAreWrittenPerDriveObject()
    {
        var rows = S7Rig.Rows("assetrecord", "设备名称 = 's7dev1' ORDER BY Id");
        Assert.Equal(new[] { "s7cu", "s7mm", "s7alm" }, rows.Select(r => r[2]));
        Assert.Equal(new[] { "127.0.0.51", "s7cu", "s7alm", "S120CU", "CU320-2 DP" }, rows[0][4..9]);
        Assert.Equal(("S120MM", "没有电机"), (rows[1][7], rows[1][15]));
        Assert.Empty(S7Rig.Rows("assetrecord", "设备名称 = 's7uss'"));  // the USS row is not filled from the S7 drive
        // the unreachable drive's placeholder: its name, drive, address and type
        Assert.Equal(new[] { "s7ghost", "s7ghostmm", "127.0.0.59", "-", "S120" }, S7Rig.Row("assetrecord", "设备名称 = 's7ghost'") is var g ? new[] { g[1], g[2], g[4], g[7], g[8] } : null);
        // a later pass brings a stored row up to date, the control unit's too
        S7Rig.Sql("UPDATE assetrecord SET 传动对象类型 = 'old' WHERE 变频器名称 = 's7cu'");
        Core.AessettoMySQL(S7Rig.Found);
        Assert.Equal("S120CU", S7Rig.Row("assetrecord", "变频器名称 = 's7cu'")[7]);
    }

    [Fact]
    public void FixedParametersAreScaledToTheReferences()
    {
        // p1084 = 50 % of p2000 = 1500 (p0505 = 2), p2002 = 10 % of p2000
        string[] p = S7Rig.Row("inverterparameter", "设备名称 = 's7dev1'");
        Assert.Equal(new[] { "s7mm", "750.00", "10.00" }, new[] { p[2], p[16], p[22] });
    }

    [Fact]
    public void FaultHistoryIsRecordedAndTheClockSet()
    {
        Assert.Equal("7860", S7Rig.Row("inforecord", "设备名称 = 's7dev1'")[4]);
        // days since 1970 in r3101[1] of the control unit
        byte[] day = S7Rig.D.Get(3101, 1025, 4);
        Assert.Equal((int)(DateTime.Now - new DateTime(1970, 1, 1)).TotalDays, (day[0] << 24) | (day[1] << 16) | (day[2] << 8) | day[3]);
        // a newer fault case: the stored last fault is replaced and the fault goes to the history (once the polling
        // thread's first pass, which runs FaultAlarmRecord too, has written its row)
        S7Rig.Poll();
        S7Rig.WaitRow("realdata" + S7Rig.Month, "变频器名称 = 's7mm'");
        foreach (var (no, ix, v) in new (int, int, int)[] { (952, 0, 3), (945, 8, 7870), (949, 8, 2), (948, 8, 2000), (2130, 8, 10), (945, 16, 7860), (2130, 16, 9) })
            S7Rig.D.Set(no, 2 * 1024 + ix, v);
        Core.FaultAlarmRecord(S7Rig.Found);
        Assert.Equal("7870", S7Rig.Row("inforecord", "设备名称 = 's7dev1'")[4]);
        Assert.Equal(new[] { "s7mm", "F7870", "2" }, S7Rig.Row("faultrecord", "设备名称 = 's7dev1'") is var r ? new[] { r[2], r[5], r[6] } : null);
        // a fault that came 100 days before the drive's clock (r3102: ms 0, day 20000)
        S7Rig.D.Set(3102, 1025, 20000);
        try
        {
            Assert.StartsWith(DateTime.Now.AddDays(-100).ToString("yyyy/MM/dd"), Core.FaultTime(S7Rig.Found[0][0].Client, "S120", "19900", "19900", "0", "0")[0]);
        }
        finally
        {
            S7Rig.D.Set(3102, 1025, 0);
        }
    }

    [Fact]
    public void PollingWritesRealTimeRowsAndUploads()
    {
        string url = "http://127.0.0.1:18751/";
        using var http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        var mqtt = new MqttClientFactory().CreateMqttClient();
        var got = new ConcurrentQueue<string>();
        mqtt.ApplicationMessageReceivedAsync += e => { got.Enqueue(e.ApplicationMessage.ConvertPayloadToString()); return Task.CompletedTask; };
        mqtt.ConnectAsync(new MqttClientOptionsBuilder().WithTcpServer("127.0.0.1", 1883).Build()).Wait();
        mqtt.SubscribeAsync("Realdata_ALM").Wait();
        // the schema's rows: POST to this URL, every variable uploaded but the fault code
        S7Rig.Sql("UPDATE protocoloptions SET isactive = IF(Id = 1, '1', '0'), cycle = '1s', parameter1 = IF(Id = 1, @p0, parameter1), parameter2 = IF(Id = 1, 'EDGE7', parameter2); " +
            "UPDATE protocolpost SET isactive = '0' WHERE Id = 2", url);
        try
        {
            EventPublish.MQTTstart = false;  // an upload left waiting out another test's cycle
            S7Rig.Poll();
            string m = S7Rig.Month;
            string[] mm = S7Rig.WaitRow("realdata" + m, "设备名称 = 's7dev1' AND 变频器名称 = 's7mm'");
            Assert.Equal(new[] { "41", "1151" }, new[] { mm[5], mm[8] });  // r0002, r0898
            Assert.Equal("50.00", S7Rig.WaitRow("realdata_alm" + m, "变频器名称 = 's7alm'")[11]);  // r0066 line frequency
            Assert.NotNull(S7Rig.WaitRow("realdata_cu" + m, "变频器名称 = 's7cu'"));
            Assert.NotNull(S7Rig.WaitRow("realdatatemp111", "变频器名称 = 's7mm'"));
            string body = "";
            var deadline = DateTime.Now.AddSeconds(20);
            while (!body.Contains("s7dev1_s7mm") && DateTime.Now < deadline)
            {
                var t = http.GetContextAsync();
                if (!t.Wait(TimeSpan.FromSeconds(20))) break;
                body = WebUtility.UrlDecode(new StreamReader(t.Result.Request.InputStream).ReadToEnd());
                t.Result.Response.Close();
            }
            Assert.Contains("\"eqpId\":\"EDGE7\"", body);  // the USS tests' drives may post in the same body
            Assert.Contains("\"s7dev1_s7mmStatus\":\"41\",\"s7dev1_s7mmAlarmCode\":", body);
            // MQTT instead: the line module's rows go to the topic Realdata_ALM, each once
            S7Rig.Sql("UPDATE protocoloptions SET isactive = IF(protocol = 'MQTT', '1', '0')");
            for (int i = 0; i < 100 && !got.Any(s => s.StartsWith("s7dev1,s7alm,")); i++) Thread.Sleep(200);
            Thread.Sleep(3000);
            Assert.Contains(got, s => s.StartsWith("s7dev1,s7alm,"));
            Assert.DoesNotContain(got, s => s.StartsWith("DeviceName:"));
            Assert.InRange(got.Count, 1, 20);
        }
        finally
        {
            S7Rig.Sql("UPDATE protocoloptions SET isactive = '0', cycle = '10s'; UPDATE protocolpost SET isactive = '1'");
            mqtt.DisconnectAsync().Wait();
        }
    }

    [Fact]
    public void UploadWithoutAServerAddressIsKeptForTheResend()
    {
        var dic = new Dictionary<string, string> { { "timestamp", "t" }, { "plc", "{}" } };
        EventPublish.Post(null, dic);
        Assert.Contains(dic, EventPublish.offlinedata.Cast<object>());
        EventPublish.offlinedata.Remove(dic);
    }

    [Fact]
    public void SwitchedOffSlmVariableIsLeftOutOfTheSlmPost()
    {
        string url = "http://127.0.0.1:18752/";
        using var http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        // the schema's rows (KPI none, MOMO, ALM, BLM, then SLM) with the third SLM variable switched off
        S7Rig.Sql("UPDATE protocolpost SET isactive = '0' WHERE devicetype = 'SLM' AND variablename = 'AlarmCode'");
        try
        {
            var ctx = http.GetContextAsync();
            var msg = new EventPublish.DataToProtocol { SQLTabelname = "realdata_slm" + S7Rig.Month, DeviceName = "s7dev1", InverterName = "s7slm", URL = url,
                Datatopost = new[] { "1", "2026-12-18 10:00:00", "s7dev1", "s7slm", "0", "F30001", "A06500", "1151", "2865", "560.00", "50.00", "12.00", "7.00", "33", "400.00", "401.00" } };
            var post = Task.Run(() => EventPublish.WriteToPost(msg));
            Assert.True(ctx.Wait(TimeSpan.FromSeconds(15)), "no SLM row was posted");
            string body = WebUtility.UrlDecode(new StreamReader(ctx.Result.Request.InputStream).ReadToEnd());
            ctx.Result.Response.Close();
            post.Wait();
            Assert.Contains("\"s7dev1_s7slmFaultCode\":\"F30001\",\"s7dev1_s7slmControlWord\":\"1151\"", body);
            Assert.Contains("\"s7dev1_s7slmLineVotageUW\":\"401.00\"", body);
            Assert.DoesNotContain("AlarmCode", body);
            Assert.DoesNotContain("A06500", body);
        }
        finally { S7Rig.Sql("UPDATE protocolpost SET isactive = '1'"); }
    }

    [Fact]
    public void StatusChangesAreRecordedAsEvents()
    {
        S7Rig.Poll();
        string t = "eventrecord" + S7Rig.Month;
        S7Rig.WaitRow(t, "变频器名称 = 's7mm'");
        S7Rig.D.Set(2, 2 * 1024, 10);                      // r0002 of the motor module: 41 -> 10, texts from eventidinfo
        string[] e = S7Rig.WaitRow(t, "变频器名称 = 's7mm' AND 事件ID = 'E0202'");
        Assert.Equal(new[] { "State", "10", "3", "Operation - enable setpoint" }, new[] { e[6], e[8], e[9], e[12] });
        foreach (var (no, v) in new[] { (2131, 7900), (947, 7900), (949, 1), (2, 41) })  // F07900 with the next change, text from faultsolution
            S7Rig.D.Set(no, 2 * 1024, v);
        e = S7Rig.WaitRow(t, "变频器名称 = 's7mm' AND 事件ID = 'F7900'");
        Assert.Equal("s7 motor blocked", e[11]);
        S7Rig.D.Set(2131, 2 * 1024, 0);
        S7Rig.D.Set(947, 2 * 1024, 0);
    }

    [Fact]
    public void UserDefinedSignalsAreRecorded()
    {
        // a number (r0063 of the motor module) and a bit (r0899.0)
        S7Rig.Sql("INSERT INTO userdataconfig (设备名称, 变频器名称, 参数名称, aidi, cu名称, 逆变器号, 参数号, 下标, 数据类型, 单位, 位) VALUES " +
            "('s7dev1', 's7mm', 'speed', 'AI', 's7cu', '2', '63', '0', 'Float', 'rpm', ''), ('s7dev1', 's7mm', 'ready', 'DI', 's7cu', '2', '899', '0', 'Bool', '', '0')");
        S7Rig.D.Set(63, 2 * 1024, 1234.5f);
        new Core.ThreadStruct().ThreadCustomerDefined(new InverterEdgeV32.ThreadAuxSet { DataToAux = S7Rig.Found });
        string[] u = S7Rig.WaitRow("userdefined" + S7Rig.Month, "设备名称 = 's7dev1'");
        Assert.Equal(new[] { "s7mm", "1234.50", "0", "1" }, new[] { u[2], u[5], u[6], u[13] });
    }

    [Fact]
    public void DiskGuardReadsFreeSpaceAndKeepsTablesWhileThereIsRoom()
    {
        long free = new DriveInfo("/mnt/InverterEdge/20_log").AvailableFreeSpace >> 30;
        Assert.InRange(Core.GetHardDiskSpace("/"), free - 1, free + 1);   // df on the log folder, in GB
        string old = "realdata" + DateTime.Now.AddMonths(-6).ToString("yyyy_MM");
        S7Rig.Sql($"CREATE TABLE IF NOT EXISTS {old} LIKE realdata");
        Core.Backup();
        Assert.Equal(free >= 50, Exists(old));
    }

    [Fact]
    public void FinishedTraceIsStoredAndReArmed()
    {
        S7Rig.Poll();
        var d = S7Rig.D;
        int Dint(byte[] b) => (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        for (int k = 0; k < 8; k++) d.Set(4740 + k, 1024 + 5, 10f + k);   // sample 5 of the eight trace buffers
        d.Set(4750, 1024 + 3, 7.5f);                                       // sample 3 of the current trace
        d.Set(4797, 1024, 7); d.Set(4797, 1025, 8);
        foreach (var (ix, v) in new[] { (0, 4), (1, 4) }) d.Set(4705, 1024 + ix, v);  // trace finished; current trace to save
        try
        {
            string[] t = S7Rig.WaitRow("inverterfaultrecord" + S7Rig.Month, "设备名称 = 's7dev1' ORDER BY Id LIMIT 5, 1");
            Assert.Equal(new[] { "s7mm", "10.0000", "17.0000" }, new[] { t[2], t[5], t[12] });
            // re-armed: trigger on r2139.3 of the motor module (object 2), then started (p4700 = 1)
            for (int i = 0; i < 400 && !(Dint(d.Get(4711, 1024, 4)) != 0 && d.Get(4700, 1024, 2)[1] == 1); i++) Thread.Sleep(100);
            d.Set(4705, 1024, 2);                                           // the drive's trace runs again
            Assert.Equal((2139 << 16) | (2 << 10) | 3, Dint(d.Get(4711, 1024, 4)));
            string[] c = S7Rig.WaitRow("currentrecord", "设备名称 = 's7dev1' ORDER BY Id LIMIT 3, 1");
            Assert.Equal(("s7mm", "7.50"), (c[2], c[5]));
            Assert.Single(S7Rig.Rows("inverterfaultrecord" + S7Rig.Month, "设备名称 = 's7dev1' AND data1 = '10.0000'"));
        }
        finally
        {
            d.Set(4705, 1024, 2);
            d.Set(4705, 1025, 0);
        }
    }
}
