using System.Data;
using System.Diagnostics;
using CMS;
using InverterEdgeV32netcore;
using MySqlConnector;
using OpcUaHelper;
using Xunit;

/// <summary>
/// One CMS vibration module (asset row cmsline/cmsmotor, channels 1 and 3) served by the OPC UA stand-in, with
/// the settings Main2 makes on Linux, the monthly tables it makes after the licence check and the workers
/// Thread1 starts for it (RealThread, ProcessThread; background threads that never end). Dispose takes the
/// module away, so the workers fall into their reconnect waits (5 min each) instead of writing on.
/// </summary>
public class CmsModule : IDisposable
{
    public const string Line = "cmsline", Url = "opc.tcp://127.0.0.1:4840";
    public static readonly string M = DateTime.Now.ToString("yyyy_MM");
    public readonly CMSOPC.ThreadStructData[] Modules;

    public CmsModule()
    {
        CMSOPC.Logpath = "/mnt/CMS/20_log";
        (MySQL.SQLhost, MySQL.SQLpassword, CMSOPC.RealScantime, CMSOPC.ProScantime) = ("datamysql", CMSOPC.SQLpassword, 1000, 1000);
        InverterEdgeV32.Program.logger ??= new MethodLibrary.Logger(CMSOPC.Logpath);
        InverterEdgeV32.Program.SQLname = CMSOPC.SQLnameInv;
        Sql("DELETE FROM asset WHERE 产线名称=@p0; INSERT INTO asset (产线名称, 设备名称, 模块IP, 通道1名称, 通道3名称, 机械类型) VALUES (@p0, 'cmsmotor', '127.0.0.1', 'DE', 'NDE', 'M')", Line);
        var s = OpcUaClient.AddServer(Url);
        s["ns=2;s=General.CurrentSpeed"] = 1480.5;
        s["ns=2;s=General.Messages"] = new[] { "2026-12-01\t08:15:00\tA201\tDKW alarm" };
        foreach (int c in new[] { 1, 3 })
        {
            string[] sig = { "DKW", "aRMS", "vRMS", "aPeak" }, st = { "Monitoring Status", "Alarm Level", "Warning Level", "Quality" }, spe = { "Acceleration", "Envelope", "Velocity" };
            for (int i = 0; i < 4; i++)
            {
                s[$"ns=2;s=Vibration.Channel{c}.{sig[i]}"] = c * 10 + i + 0.25;          // Channel3.vRMS = 32.25
                for (int j = 0; j < 4; j++) s[$"ns=2;s=Vibration.Channel{c}.{sig[i]}.{st[j]}"] = c * 100 + i * 10 + j;  // Channel3.vRMS.Quality = 323
            }
            for (int i = 0; i < 3; i++)
            {
                s[$"ns=2;s=Spectra.Channel{c}.{spe[i]}.Monitoring Status"] = c * 10 + i;
                s[$"ns=2;s=Spectra.Channel{c}.{spe[i]}"] = new double[] { c, i, 0.5 };
                s[$"ns=2;s=Spectra.Channel{c}.{spe[i]}.Resolution"] = 2.5;
            }
        }
        foreach (string url in Urls()) OpcUaClient.AddServer(url);  // other tests' asset rows: modules with no nodes
        Modules = CMSOPC.Intialization().Where(m => m.DeviceName == Line).ToArray();
        Assert.True(Modules[0].opcUaClient.Connected);
        CMSOPC.CreatNewAllTableOneYear();
        foreach (var t in new[] { "realdata", "processdata", "message", "velocity_channel3", "acceleration_channel1", "envelope_channel3" })
            Sql($"DELETE FROM {t}{M} WHERE 产线名称=@p0", Line);
        var worker = new CMSOPC.ThreadStruct();
        foreach (ParameterizedThreadStart w in new ParameterizedThreadStart[] { worker.RealThread, worker.ProcessThread })
            new Thread(w) { IsBackground = true }.Start(Modules);
    }

    public void Dispose() => OpcUaClient.RemoveServer(Url);

    public static IEnumerable<string> Urls() => Sql("SELECT DISTINCT 模块IP FROM asset").Select().Select(r => $"opc.tcp://{r[0]}:4840");

    public static DataTable Sql(string sql, params object[] p)
    {
        using var c = new MySqlConnection("Server=127.0.0.1;User ID=root;Password=YOUR_SQL_ROOT_PASSWORD;Database=motoredge_v1;SslMode=None");
        using var cmd = new MySqlCommand(sql, c);
        for (int i = 0; i < p.Length; i++) cmd.Parameters.AddWithValue("@p" + i, p[i]);
        var dt = new DataTable();
        c.Open();
        dt.Load(cmd.ExecuteReader());
        return dt;
    }

    /// <summary>Rows of table (this month) for cmsline, polled until there are at least n (15 s at most).</summary>
    public static DataRow[] Rows(string table, int n = 1, string where = "1")
    {
        DataRow[] r = [];
        for (int i = 0; i < 150 && r.Length < n; i++, Thread.Sleep(100))
            r = Sql($"SELECT * FROM {table}{M} WHERE 产线名称=@p0 AND {where} ORDER BY Id", Line).Select();
        return r;
    }
}

[Collection("core")]
public class CmsTests(CmsModule cms) : IClassFixture<CmsModule>
{
    [Fact]
    public void Job1_StartedProgramConnectsItsModulesAndWaitsAtTheLicenceCheck()
    {
        string root = AppContext.BaseDirectory, log = $"/mnt/CMS/20_log/Data_{DateTime.Now:yyyyMMdd}.txt", text = "";
        while (!File.Exists(Path.Combine(root, "Program.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
        long from = File.Exists(log) ? new FileInfo(log).Length : 0;
        var psi = new ProcessStartInfo("dotnet", "001_CMS/bin/Debug/net10.0/CMS.dll") { WorkingDirectory = root };
        psi.Environment["OPCUA_SERVERS"] = string.Join(" ", CmsModule.Urls());
        using var p = Process.Start(psi);
        try
        {
            for (int i = 0; i < 300 && !text.Contains("授权验证"); i++, Thread.Sleep(100))
            {
                using var f = new FileStream(log, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite);
                f.Position = from;
                text = new StreamReader(f).ReadToEnd();
            }
            Assert.Contains("已配置设备数据", text);
            Assert.Contains("IP为" + CmsModule.Url + "的模块初始化成功。", text);
            Assert.Contains("授权验证", text);
            Thread.Sleep(500);
            Assert.False(p.HasExited);  // still checking (no key passes), not crashed
        }
        finally { if (!p.HasExited) Process.GetProcessById(p.Id).Kill(); p.WaitForExit(); }
    }

    [Fact]
    public void Job2_MonthlyTablesAreCreatedAheadAndPrunedAfterSixMonths()
    {
        string Mon(int m) => DateTime.Now.AddMonths(m).ToString("yyyy_MM");
        CmsModule.Sql($"CREATE TABLE IF NOT EXISTS realdata{Mon(-7)} LIKE realdata; CREATE TABLE IF NOT EXISTS realdata{Mon(-6)} LIKE realdata; DROP TABLE IF EXISTS velocity_channel4{Mon(5)}");
        CMSOPC.CreatNewAllTableOneYear();
        var tables = CmsModule.Sql("SHOW TABLES").Select().Select(r => r[0].ToString()).ToList();
        Assert.Contains($"velocity_channel4{Mon(5)}", tables);
        Assert.Contains($"message{Mon(5)}", tables);
        Assert.DoesNotContain($"realdata{Mon(-7)}", tables);
        Assert.Contains($"realdata{Mon(-6)}", tables);
        // every spectrum family is made from acceleration_channel
        Assert.Equal(10, CmsModule.Sql($"SHOW COLUMNS FROM velocity_channel4{Mon(5)}").Rows.Count);
    }

    [Fact]
    public void Job3_ProcessSnapshotMapsChannelsToTheirSlots()
    {
        DataRow[] rows = CmsModule.Rows("processdata");
        Assert.NotEmpty(rows);
        DataRow r = rows[0];
        Assert.Equal(("cmsmotor", "1480.5", "2026-12-01\t08:15:00\tA201\tDKW alarm", "M"), ((string)r["设备名称"], (string)r["转速"], (string)r["报警信息"], (string)r["机械类型"]));
        Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), r["日期"]);
        // Channel3.vRMS.Quality = 323 lands in slot 3; slots 2 and 4 have no channel
        Assert.Equal(("100", "323", "-1", "-1"), ((string)r["DKW状态Channel1"], (string)r["vRMS质量Channel3"], (string)r["aRMS报警等级Channel2"], (string)r["vRMS质量Channel4"]));
        Assert.Equal(("12", "30", "-1"), ((string)r["速度频谱状态Channel1"], (string)r["加速度频谱状态Channel3"], (string)r["包络频谱状态Channel4"]));
    }

    [Fact]
    public void Job4_RealValuesEveryPassAndEachAlarmOnce()
    {
        DataRow[] real = CmsModule.Rows("realdata", 3);
        Assert.Equal(3, real.Length);
        DataRow r = real[0];
        Assert.Equal(("10.25", "32.25", "33.25", "-1.0", "M"), ((string)r["轴承指标Channel1"], (string)r["振动速度Channel3"], (string)r["加速度峰值Channel3"], (string)r["振动速度Channel2"], (string)r["机械类型"]));
        Assert.NotEmpty(CmsModule.Sql("SELECT Id FROM realdatatemp111 WHERE 产线名称=@p0", CmsModule.Line).Rows);  // the rolling copy
        DataRow m = Assert.Single(CmsModule.Rows("message"));
        Assert.Equal(("2026/12/01", "08:15:00", "A201", "DKW alarm", "M"), ((string)m["信息日期"], (string)m["信息时间"], (string)m["信息代码"], (string)m["信息内容"], (string)m["机械类型"]));
    }

    [Fact]
    public void Job5_TriggerRowStoresItsSpectrumAndIsDeleted()
    {
        int id = Convert.ToInt32(CmsModule.Sql("INSERT INTO spetrigger (产线名称, 设备名称, 触发类型, 通道号) VALUES (@p0, 'cmsmotor', 'vRMS故障', '3'); SELECT LAST_INSERT_ID()", CmsModule.Line).Rows[0][0]);
        DataRow[] r = CmsModule.Rows("velocity_channel3", 3, "功能号='2'");
        Assert.Equal(new[] { "0.00", "2.50", "5.00" }, r.Select(x => (string)x["频率"]));
        Assert.Equal(new[] { "3", "2", "0.5" }, r.Select(x => (string)x["幅值"]));
        Assert.All(r, x => Assert.Equal("M", x["机械类型"]));
        Assert.Empty(CmsModule.Sql("SELECT Id FROM spetrigger WHERE Id=@p0", id).Rows);
    }

    [Fact]
    public void Job6_RoutineSpectraOfEveryTypeAndChannel()
    {
        // AuxThread1 rechecks the licence before its captures (which no key passes), so its loop is made here:
        // Paint of each spectrum type and configured channel with number 0 and faulttimes 0
        var w = new CMSOPC.ThreadStruct();
        foreach (var (type, table) in new[] { (".Acceleration", "acceleration_channel"), (".Envelope", "envelope_channel"), (".Velocity", "velocity_channel") })
            foreach (var ch in cms.Modules[0].ChannleNumber)
                w.Paint(cms.Modules[0], type, table, Convert.ToInt16(ch), 0, 0);
        Assert.Equal(new[] { "1", "0", "0.5" }, CmsModule.Rows("acceleration_channel1", 3, "功能号='0'").Select(x => (string)x["幅值"]));
        Assert.Equal(new[] { "3", "1", "0.5" }, CmsModule.Rows("envelope_channel3", 3, "功能号='0'").Select(x => (string)x["幅值"]));
        Assert.Equal(new[] { "3", "2", "0.5" }, CmsModule.Rows("velocity_channel3", 3, "功能号='0'").Select(x => (string)x["幅值"]));
    }
}
