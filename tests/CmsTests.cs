using System.Data;
using System.Diagnostics;
using CMS;
using InverterEdgeV32netcore;
using MySqlConnector;
using OpcUaHelper;
using Xunit;

/// <summary>
/// Two CMS vibration modules (asset rows cmsline/cmsmotor and cmsline2/cmspump, channels 1 and 3; before them cmsline0/cmsfan
/// on the first one's address with no channel named) served by the OPC UA
/// stand-in, with the settings Main2 makes on Linux, the monthly tables it makes after the licence check and the workers
/// Thread1 starts for them (threads that never end). Dispose takes the modules away, so the workers fall into their
/// reconnect waits (5 min each) instead of writing on.
/// </summary>
public class CmsModule : IDisposable
{
    public const string Line0 = "cmsline0", Line = "cmsline", Url = "opc.tcp://127.0.0.1:4840", Line2 = "cmsline2", Url2 = "opc.tcp://127.0.0.12:4840";
    public static readonly string M = DateTime.Now.ToString("yyyy_MM");
    public readonly CMSOPC.ThreadStructData[] Modules;

    public CmsModule()
    {
        CMSOPC.Logpath = "/mnt/CMS/20_log";
        (MySQL.SQLhost, MySQL.SQLpassword, CMSOPC.RealScantime, CMSOPC.ProScantime, CMSOPC.Auxtime) = ("datamysql", CMSOPC.SQLpassword, 1000, 1000, 1000 * 60 * 60 * 12);
        InverterEdgeV32.Program.logger ??= new MethodLibrary.Logger(CMSOPC.Logpath);
        InverterEdgeV32.Program.SQLname = CMSOPC.SQLnameInv;
        Sql("DELETE FROM asset WHERE 产线名称 IN (@p0, @p1, @p2); DELETE FROM spetrigger WHERE 产线名称 IN (@p0, @p1); INSERT INTO asset (产线名称, 设备名称, 模块IP, 通道1名称, 通道3名称, 机械类型) VALUES (@p2, 'cmsfan', '127.0.0.1', '', '', 'F'), (@p0, 'cmsmotor', '127.0.0.1', 'DE', 'NDE', 'M'), (@p1, 'cmspump', '127.0.0.12', 'DE', 'NDE', 'P')", Line, Line2, Line0);
        foreach (string url in Urls()) OpcUaClient.AddServer(url);  // other tests' asset rows: modules with no nodes
        foreach (string url in new[] { Url, Url2 }) Serve(OpcUaClient.AddServer(url));
        Modules = CMSOPC.Intialization().Where(m => m.DeviceName is Line0 or Line or Line2).ToArray();
        Assert.True(Modules.Length == 3 && Modules.All(m => m.opcUaClient.Connected));
        CMSOPC.CreatNewAllTableOneYear();
        foreach (var t in new[] { "realdata", "processdata", "message", "velocity_channel3", "acceleration_channel1", "envelope_channel3" })
            Sql($"DELETE FROM {t}{M} WHERE 产线名称 IN (@p0, @p1, @p2)", Line, Line2, Line0);
        CMSOPC.Thread1(Modules);
    }

    static void Serve(System.Collections.Concurrent.ConcurrentDictionary<string, object> s)
    {
        s["ns=2;s=General.CurrentSpeed"] = 1480.5;
        s["ns=2;s=General.Messages"] = new[] { "2026-12-01\t08:15:00\tA201\tDKW alarm", "2026-12-01\t08:10:00\tA200\tvRMS warning" };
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
    }

    public void Dispose() { OpcUaClient.RemoveServer(Url); OpcUaClient.RemoveServer(Url2); }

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

    /// <summary>Rows of table (this month) for line, polled until there are at least n (15 s at most).</summary>
    public static DataRow[] Rows(string table, int n = 1, string where = "1", string line = Line)
    {
        DataRow[] r = [];
        for (int i = 0; i < 150 && r.Length < n; i++, Thread.Sleep(100))
            r = Sql($"SELECT * FROM {table}{M} WHERE 产线名称=@p0 AND {where} ORDER BY Id", line).Select();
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
        // in its own PID namespace: it ends every other process whose name contains CMS
        var psi = new ProcessStartInfo("unshare", "--pid --fork --kill-child --mount-proc dotnet 001_CMS/bin/Debug/net10.0/CMS.dll") { WorkingDirectory = root };
        psi.Environment["OPCUA_SERVERS"] = string.Join(" ", CmsModule.Urls());
        using var p = Process.Start(psi);
        try
        {
            for (int i = 0; i < 300 && !text.Contains("授权验证"); i++, Thread.Sleep(100))
            {
                if (!File.Exists(log)) continue;  // CMS makes its log folder a moment after it starts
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
        Assert.Equal(("cmsmotor", "1480.5", "2026-12-01\t08:15:00\tA201\tDKW alarm///2026-12-01\t08:10:00\tA200\tvRMS warning", "M"), ((string)r["设备名称"], (string)r["转速"], (string)r["报警信息"], (string)r["机械类型"]));
        Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), r["日期"]);
        // Channel3.vRMS.Quality = 323 lands in slot 3; slots 2 and 4 have no channel
        Assert.Equal(("100", "323", "-1", "-1"), ((string)r["DKW状态Channel1"], (string)r["vRMS质量Channel3"], (string)r["aRMS报警等级Channel2"], (string)r["vRMS质量Channel4"]));
        Assert.Equal(("12", "30", "-1"), ((string)r["速度频谱状态Channel1"], (string)r["加速度频谱状态Channel3"], (string)r["包络频谱状态Channel4"]));
    }

    [Fact]
    public void Job4_RealValuesEveryPassAndEachAlarmOnce()
    {
        DataRow[] real = CmsModule.Rows("realdata", 3);
        // one worker of each kind: one row per module per pass (a pass takes over a second)
        foreach (var (table, line) in new[] { ("realdata", CmsModule.Line), ("realdata", CmsModule.Line2), ("processdata", CmsModule.Line2) })
        {
            DataRow[] rows = CmsModule.Rows(table, 3, "1", line);
            Assert.Equal(rows.Length, rows.Select(x => ((string)x["时间"])[..8]).Distinct().Count());
        }
        DataRow r = real[0];
        Assert.Equal(("10.25", "32.25", "33.25", "-1.0", "M"), ((string)r["轴承指标Channel1"], (string)r["振动速度Channel3"], (string)r["加速度峰值Channel3"], (string)r["振动速度Channel2"], (string)r["机械类型"]));
        Assert.NotEmpty(CmsModule.Sql("SELECT Id FROM realdatatemp111 WHERE 产线名称=@p0", CmsModule.Line).Rows);  // the rolling copy
        // each active alarm once, also where there are several
        CmsModule.Rows("message", 2);
        Thread.Sleep(2500);
        DataRow[] ms = CmsModule.Rows("message");
        Assert.Equal(new[] { "A201", "A200" }, ms.Select(x => (string)x["信息代码"]));
        DataRow m = ms[0];
        Assert.Equal(("2026/12/01", "08:15:00", "A201", "DKW alarm", "M"), ((string)m["信息日期"], (string)m["信息时间"], (string)m["信息代码"], (string)m["信息内容"], (string)m["机械类型"]));
    }

    [Fact]
    public void Job5_TriggerRowsStoreTheirSpectraCountedAndAreDeleted()
    {
        // Ids above 32767, as after long use
        CmsModule.Sql("ALTER TABLE spetrigger AUTO_INCREMENT = 40000; INSERT INTO spetrigger (产线名称, 设备名称, 触发类型, 通道号) VALUES (@p0, 'cmsmotor', 'vRMS故障', '3'), (@p0, 'cmsmotor', 'vRMS故障', '3'), (@p0, 'cmsmotor', 'vRMS故障', '3')", CmsModule.Line);
        CmsModule.Rows("velocity_channel3", 9, "功能号='2'");
        Thread.Sleep(2500);  // a second worker would store them again
        DataRow[] r = CmsModule.Rows("velocity_channel3", 9, "功能号='2'");
        Assert.Equal(new[] { "0.00", "2.50", "5.00" }, r.Take(3).Select(x => (string)x["频率"]));
        Assert.Equal(new[] { "3", "2", "0.5" }, r.Take(3).Select(x => (string)x["幅值"]));
        Assert.All(r, x => Assert.Equal("M", x["机械类型"]));
        // the day's trigger count, one spectrum each
        Assert.Equal(new[] { "1", "1", "1", "2", "2", "2", "3", "3", "3" }, r.Select(x => (string)x["故障次数"]));
        Assert.Empty(CmsModule.Sql("SELECT Id FROM spetrigger WHERE 产线名称=@p0", CmsModule.Line).Rows);
    }

    [Fact]
    public void Job6_RoutineSpectraOfEveryTypeAndChannel()
    {
        // AuxThread1 rechecks the licence before its captures (which no key passes), so its loop is made here:
        // Paint of each spectrum type and configured channel with number 0 and faulttimes 0
        var w = new CMSOPC.ThreadStruct();
        foreach (var (type, table) in new[] { (".Acceleration", "acceleration_channel"), (".Envelope", "envelope_channel"), (".Velocity", "velocity_channel") })
            foreach (var ch in cms.Modules[1].ChannleNumber)
                w.Paint(cms.Modules[1], type, table, Convert.ToInt16(ch), 0, 0);
        Assert.Equal(new[] { "1", "0", "0.5" }, CmsModule.Rows("acceleration_channel1", 3, "功能号='0'").Select(x => (string)x["幅值"]));
        Assert.Equal(new[] { "3", "1", "0.5" }, CmsModule.Rows("envelope_channel3", 3, "功能号='0'").Select(x => (string)x["幅值"]));
        Assert.Equal(new[] { "3", "2", "0.5" }, CmsModule.Rows("velocity_channel3", 3, "功能号='0'").Select(x => (string)x["幅值"]));
    }
}
