using System.Collections.Concurrent;
using System.Data;
using InverterEdgeV32netcore;
using MySqlConnector;
using Xunit;
using Core = InverterEdgeV32netcore.InverterEdgeV32.Program;
using static InverterEdgeV32netcore.USSProtocol;

/// <summary>
/// USS drives behind the licence check: the rows of inverterconfigfilter with a host:port address go to
/// USS.USSMain as ThreadMain hands them over; the drives are PNUSS stand-ins preset here. USSMain runs once
/// per test run (its polling threads never end); the core tests and the web test share it.
/// </summary>
static class Uss
{
    public static ConcurrentDictionary<(int No, int Index), string> D1, D2;
    static readonly Lazy<bool> run = new(Start0);
    public static void Start() => _ = run.Value;

    static bool Start0()
    {
        // the settings ThreadMain makes before the licence check (Linux)
        Core.SQLname = MySQL.SQLname = "inverteredge_v4_1_0";
        Core.LogPath = MethodLibrary.MethodLibLogpath = MySQL.Logpath = "/mnt/InverterEdge/20_log";
        Core.logger = new MethodLibrary.Logger(Core.LogPath);
        (MySQL.user, MySQL.SQLhost, MySQL.SQLpassword) = ("root", "datamysql", "YOUR_SQL_ROOT_PASSWORD");
        foreach (var t in new[] { "assetrecord", "inverterparameter", "inforecord", "faultrecord", "parametersetting" })
            Sql($"DELETE FROM {t} WHERE 设备名称 LIKE 'ussdev%'");
        (D1, D2) = (Drive(17101), Drive(17102));
        // the last fault seen before (7850, fault case 1): only the newer cases are read again
        MySQL.WriteInverterDataToMysql(Core.SQLname, "inforecord", new System.Collections.ArrayList { "ussdev1", "ussinv1", "-", "7850", "500", "8", "0", "0", "0", "0", "0", "0", "0" });
        // ussdev9: no drive at its gateway address. Rows are kept: every ~1000 passes the polling threads read row 0.
        foreach (var (dev, port, inv) in new[] { ("ussdev1", 17101, "ussinv1"), ("ussdev2", 17102, "ussinv2"), ("ussdev9", 17109, "ussinv9") })
            Sql("INSERT INTO inverterconfigfilter (设备名称, 设备类型, IP地址, 控制单元名称, 逆变器1名称, UpdateFlag) SELECT @p0, 'G120', @p1, 'usscu', @p2, '0' " +
                "FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM inverterconfigfilter WHERE 设备名称 = @p0)", dev, "127.0.0.1:" + port, inv);
        Core.CreatNewAllTableOneYear();
        foreach (var t in new[] { "realdata", "realdata_cu", "eventrecord" })
            Sql($"DELETE FROM {t}{DateTime.Now:yyyy_MM} WHERE 设备名称 LIKE 'ussdev%'");
        DataTable config = MySQL.ReadDataFromSQL(Core.SQLname, Core.SQLInverterConfigKey), uss = config.Clone();
        foreach (DataRow r in config.Rows)
            if (r[0].ToString().StartsWith("ussdev")) uss.Rows.Add(r.ItemArray);
        USS.USSMain(uss);
        return true;
    }

    public static ConcurrentDictionary<(int No, int Index), string> Drive(int port)
    {
        var d = PNUSS.AddDrive("127.0.0.1", port);
        foreach (var (no, ix, v) in new (int, int, string)[] {
            (203, 0, "114"), (300, 0, "1"), (964, 1, "6213"), (964, 2, "4"), (964, 3, "12"), (964, 4, "3456"), (964, 6, "1304"), // assets
            (505, 0, "2"), (2000, 0, "1500"), (2002, 0, "10"), (1084, 0, "50"),            // p0505 = 2: limits in % of the references
            (945, 0, "7860"), (949, 0, "1"), (948, 0, "1000"), (2130, 0, "9"), (2109, 0, "61000"), (2136, 0, "9"), // fault case 0, 1 min long
            (945, 8, "7850"), (948, 8, "500"), (2130, 8, "8"), (945, 16, "7840"), (948, 16, "500"), (2130, 16, "7"), // cases 1, 2
            (2111, 0, "1"), (2122, 0, "7960"), (2124, 0, "44"), (2123, 0, "3100000"), (2145, 0, "9"), // alarm 7960, value 44
            (2114, 0, "5000"), (2114, 1, "10"),                                             // drive clock
            (2, 0, "41"), (898, 0, "1150"), (68, 0, "40"), (207, 0, "20"), (1082, 0, "1500") })
            d[(no, ix)] = v;
        return d;
    }

    public static void Sql(string sql, params object[] values) => WebHostFixture.Sql(sql, values);
}

[Collection("core")]
public class CoreUssTests
{
    public CoreUssTests() => Uss.Start();

    [Fact]
    public void DrivesThatConnectGetAssetRows()
    {
        string[] a = S7Rig.Row("assetrecord", "设备名称 = 'ussdev1'");
        Assert.Equal(new[] { "ussinv1", "127.0.0.1", "usscu", "G120MM", "CU240E-2", "PM240 (SINAMICS G120/S120)", "异步电机" },
            new[] { a[2], a[4], a[5], a[7], a[8], a[12], a[15] });
        Assert.Null(S7Rig.Row("assetrecord", "设备名称 = 'ussdev9'"));
    }

    [Fact]
    public void FixedParametersAreScaledToTheReferences()
    {
        // p1084 = 50 % of p2000 1500; "500" stands before the last three values
        string[] p = S7Rig.Row("inverterparameter", "设备名称 = 'ussdev1'");
        Assert.Equal(new[] { "ussinv1", "750.00", "500" }, new[] { p[2], p[16], p[24] });
    }

    [Fact]
    public void FaultHistoryIsRecorded()
    {
        // the stored last fault is brought up to date; the stored case 1 and the older case 2 are not read again
        Assert.Equal("7860", Assert.Single(S7Rig.Rows("inforecord", "设备名称 = 'ussdev1'"))[4]);
        var f = S7Rig.Rows("faultrecord", "设备名称 = 'ussdev1' ORDER BY Id");
        Assert.Equal(new[] { "7860", "1", "1.00" }, new[] { f[0][5], f[0][6], f[0][11] });
        // then the new alarm, with its value
        Assert.Equal(new[] { "7860", "7960" }, f.Select(r => r[5]));
        Assert.Equal("44", f[1][6]);
    }

    [Fact]
    public void AFailedFaultReadLeavesTheOtherDrivesRecorded()
    {
        // ussdev8 (a stored last fault) loses its link after start-up; ussdev7 after it is still recorded
        foreach (var t in new[] { "inforecord", "faultrecord" })
            Uss.Sql($"DELETE FROM {t} WHERE 设备名称 IN ('ussdev7', 'ussdev8')");
        MySQL.WriteInverterDataToMysql(Core.SQLname, "inforecord", new System.Collections.ArrayList { "ussdev8", "ussinv8", "-", "7850", "500", "8", "0", "0", "0", "0", "0", "0", "0" });
        var table = new DataTable();
        for (int c = 0; c < 6; c++) table.Columns.Add();
        foreach (var (dev, port) in new[] { ("ussdev8", 17108), ("ussdev7", 17107) })
        {
            Uss.Drive(port);
            table.Rows.Add(dev, "G120", "127.0.0.1:" + port, "usscu", "", dev.Replace("dev", "inv"));
        }
        var devices = USS.Intialization(table);
        PNUSS.RemoveDrive("127.0.0.1", 17108);
        typeof(USS).GetMethod("FaultRecord", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)!.Invoke(null, new object[] { devices });
        Assert.Equal("7860", S7Rig.Row("inforecord", "设备名称 = 'ussdev7'")?[4]);
        Assert.Equal(new[] { "7860", "7850", "7840" }, S7Rig.Rows("faultrecord", "设备名称 = 'ussdev7' ORDER BY Id").Select(r => r[5]));
    }

    [Fact]
    public void PollingWritesRealTimeRows()
    {
        string month = DateTime.Now.ToString("yyyy_MM");
        Assert.Equal("41", S7Rig.WaitRow("realdata" + month, "设备名称 = 'ussdev1'")[5]);
        Assert.NotNull(S7Rig.WaitRow("realdata_cu" + month, "变频器名称 = 'usscu'"));
        // the drive is controlled (r0898 not 0): its state r0002 = 41 goes to the event table
        Assert.StartsWith(" Switching on inhibited", S7Rig.WaitRow("eventrecord" + month, "设备名称 = 'ussdev1'")[12]);
        // a fault code with no active fault listed yet: the row is still written
        Uss.D2[(2131, 0)] = "7860";
        try { Assert.NotNull(S7Rig.WaitRow("realdata" + month, "设备名称 = 'ussdev2' AND 故障代码 = ''")); }
        finally { Uss.D2[(2131, 0)] = "0"; }
    }

    [Fact]
    public void MarkedParametersAreReadAndWrittenAtTheDrive()
    {
        Uss.Sql("INSERT INTO parametersetting (设备名称, 变频器名称, 参数号, 下标, 参数值, 读取, 写入) VALUES " +
            "('ussdev1', 'ussinv1', 'r0002', '0', '', '1', ''), ('ussdev1', 'ussinv1', 'p1121', '0', '7.5', '', '1')");
        Assert.NotNull(S7Rig.WaitRow("parametersetting", "参数号 = 'r0002' AND 读取 = '0' AND 参数值 = '41' AND 写入成功 = '1'"));
        Assert.NotNull(S7Rig.WaitRow("parametersetting", "参数号 = 'p1121' AND 写入 = '0' AND 写入成功 = '1'"));
        Assert.Equal("7.5", Uss.D1[(1121, 0)]);
    }
}

/// <summary>The web's parameter page against the running USS thread (the core in this process, the web started).</summary>
[Collection("web")]
public class WebUssParameterTests
{
    readonly WebHostFixture web;
    public WebUssParameterTests(WebHostFixture web) => this.web = web;

    [Fact]
    public async Task WebWritesAndReadsTheDriveParameter()
    {
        Uss.Start();
        var c = web.NewClient();
        const string ax = "axisName=ussdev2:ussinv2";
        Assert.Equal("A new parameter successfully added!", await c.GetStringAsync($"ParameterSetting/createParameter?{ax}&parameter=P1082&index=0&parValue=1500&sysLan=1"));
        string id = (await c.GetStringAsync($"ParameterSetting/readParameterInfoData?{ax}")).Split(';')[1];
        Assert.Equal("Successfully updated!", await c.GetStringAsync($"ParameterSetting/updateParameter?Id={id}&{ax}&parameter=P1082&index=0&parValue=1400&sysLan=1"));
        Assert.Equal("1400", Uss.D2[(1082, 0)]);
        Uss.D2[(1082, 0)] = "1450"; // changed at the drive
        Assert.Equal("P1082Successfully read!", await c.GetStringAsync($"ParameterSetting/readParameter?{ax}&sysLan=1"));
        Assert.Equal($"1;{id};P1082;0;1450", await c.GetStringAsync($"ParameterSetting/readParameterInfoData?{ax}"));
        Assert.Equal("Successfully deleted!", await c.GetStringAsync($"ParameterSetting/deleteParameter?Id={id}&sysLan=1"));
    }
}
