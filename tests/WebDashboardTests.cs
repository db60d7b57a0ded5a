using Xunit;
using static WebHostFixture;

/// <summary>Dashboard page through the started web program. The axis forms are: one leading field, then
/// "device^drive^type" per axis, then one trailing field (two with the language).</summary>
[Collection("web")]
public class WebDashboardTests
{
    readonly WebHostFixture web;
    public WebDashboardTests(WebHostFixture web) => this.web = web;
    static readonly string Month = DateTime.Now.ToString("yyyy_MM");

    [Fact]
    public async Task DtMachinesStatusAndVibrationComeFromTheLastCmsRows()
    {
        var c = web.NewClient();
        Sql($"CREATE TABLE IF NOT EXISTS motoredge_v1.realdata{Month} LIKE motoredge_v1.realdata; CREATE TABLE IF NOT EXISTS motoredge_v1.processdata{Month} LIKE motoredge_v1.processdata");
        Sql($"DELETE FROM motoredge_v1.realdata{Month} WHERE 产线名称='wtline'; DELETE FROM motoredge_v1.processdata{Month} WHERE 产线名称='wtline'");
        Sql($"INSERT INTO motoredge_v1.realdata{Month} (产线名称, 设备名称, 机械类型, 轴承指标Channel1, 轴承指标Channel2, 轴承指标Channel3) VALUES ('wtline', 'wtm', 'M', '9', '1', '1'), ('wtline', 'wtm', 'M', '1.234', '3.456', 'x')");
        Sql($"INSERT INTO motoredge_v1.processdata{Month} (产线名称, 设备名称, 机械类型, DKW状态Channel1, vRMS状态Channel2, 速度频谱状态Channel4) VALUES ('wtline', 'wtm', 'M', '2', '3', '1')");
        (string, string)[] form = { ("n", "2"), ("a0", "wtline^wtm^M"), ("a1", "wtline^wtnone^M"), ("z", "") };
        // the largest bearing indicator of the last row; "-" without rows
        Assert.Equal("[[\"wtline\",\"wtm\",\"M\",\"3.46\"],[\"wtline\",\"wtnone\",\"M\",\"-\"]]", await Post(c, "Dashboard/readMachinesVibration", form));
        string status = await Post(c, "Dashboard/readMachinesStatus", form);
        Assert.StartsWith("[[\"wtline\",\"wtm\",\"M\",\"2\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"3\",", status);
        Assert.EndsWith(",\"1\"],[\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\",\"0\"]]", status);
    }

    [Fact]
    public async Task EventTablesSystemInfoAndFaultCountsOfTheWeek()
    {
        var c = web.NewClient();
        Sql($"CREATE TABLE IF NOT EXISTS eventrecord{Month} LIKE eventrecord; CREATE TABLE IF NOT EXISTS sysinforecord{Month} LIKE sysinforecord");
        Sql($"DELETE FROM eventrecord{Month} WHERE 设备名称='wtdb'");
        Sql($"INSERT INTO eventrecord{Month} (设备名称, 变频器名称, 日期, 时间, 事件类型, 事件类型_en, 事件ID, 事件值, 事件等级, 事件描述, 故障代码, 报警代码) VALUES " +
            "('wtdb', 'ax1', '2026/12/01', '08:00:00 1ms', '故障', 'Fault', 'F1', '3', '7', 'trip', 'F07801-12:F30001-0', '0'), ('wtdb', 'ax1', '2026/12/01', '09:00:00 2ms', '报警', 'Alarm', 'A1', '4', '8', 'warn', '0', 'A07910')");
        // newest first, of the chosen levels; fault codes without their values, else the alarm code
        Assert.Equal("ax1;2026/12/01;09:00:00 2ms;Alarm;A07910;8\r\nax1;2026/12/01;08:00:00 1ms;Fault;F07801,F30001;7",
            await Post(c, "Dashboard/loadDashboardTable", ("sysLan", "1"), ("ovLevel", "7,8")));
        Assert.Equal("no Data", await Post(c, "Dashboard/loadDashboardTable", ("sysLan", "1"), ("ovLevel", "wt")));
        // the drive's last 10 events by level, shown from the highest level down
        Assert.Equal("2026/12/01 09:00:00;A1;warn;4;8\r\n2026/12/01 08:00:00;F1;trip;3;7", await c.GetStringAsync("Dashboard/readEventDataForTable?axisName=wtdb:ax1&sysLan=1"));
        Sql($"INSERT INTO sysidinfo (信息ID, 信息描述, 信息描述_en) VALUES ('WT9', '磁盘满', 'disk full'); INSERT INTO sysinforecord{Month} (日期, 时间, 信息ID, 值) VALUES ('2026/12/02', '07:00:00 3ms', 'WT9', '95')");
        Assert.EndsWith("2026/12/02 07:00:00;WT9;disk full;95", await c.GetStringAsync("Dashboard/readSystemInfo?sysLan=1"));
        Sql("DELETE FROM sysidinfo WHERE 信息ID='WT9'");
        string today = DateTime.Now.ToString("yyyy/MM/dd"), yesterday = DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd");
        Sql("DELETE FROM faultrecord WHERE 设备名称='wtdb'");
        Sql("INSERT INTO faultrecord (设备名称, 变频器名称, 日期, data1, data7) VALUES ('wtdb', 'ax1', @p0, 'F1', '1'), ('wtdb', 'ax1', @p0, 'F2', '1'), ('wtdb', 'ax2', @p1, 'F1', '1')", yesterday, today);
        string week = await Post(c, "Dashboard/loadFaultCountOneWeek", ("n", "1"), ("a0", "wtdb^ax1^MM"), ("sysLan", "1"), ("z", ""));
        Assert.StartsWith($"{today};1\r\n{yesterday};2\r\n", week);
        Assert.Equal(7, week.Split("\r\n").Length);
    }

    [Fact]
    public async Task OverviewConfigurationAxisStatusFaultsKpisAndGauge()
    {
        var c = web.NewClient();
        string now = DateTime.Now.ToString("yyyy/MM/dd"), yesterday = DateTime.Now.AddDays(-1).ToString("yyyy/MM/dd");
        Sql("DELETE FROM assetrecord WHERE 设备名称='wtov'; DELETE FROM inverterparameter WHERE 设备名称='wtov'; DELETE FROM realdatatemp111 WHERE 设备名称='wtov'; " +
            "DELETE FROM realdata_almtemp111 WHERE 设备名称='wtov'; DELETE FROM datarecord WHERE 设备名称='wtov'; DELETE FROM motoredge_v1.asset WHERE 产线名称='wtov'");
        Sql("INSERT INTO assetrecord (设备名称, 变频器名称, 设备类型, firmware版本, 传动对象类型, 控制单元名称, 整流单元名称, 装置订货号, 装置序列号) VALUES ('wtov', 'ax1', 'S120', 'V5.2', 'SERVO', 'CU1', 'ALM1', '6SL', 'XYZ-S3AB')");
        Sql("INSERT INTO inverterparameter (设备名称, 变频器名称, data1, data10, data13, data14, data15, data16) VALUES ('wtov', 'ax1', '12', '50', '1500', '-1500', '7.5', '-7.5')");
        Sql("INSERT INTO motoredge_v1.asset (产线名称, 设备名称, 机械类型) VALUES ('wtov', 'ax1', 'M'), ('wtov', 'ax1', 'G')");
        // limits from the drive's parameters and, with DT, the machines configured on it
        Assert.Contains(";wtov;ax1;S120;V5.2;SERVO;CU1;ALM1;6SL;XYZ-S3AB;50;1500;-1500;7.5;-7.5;M+G;12", await c.GetStringAsync("Dashboard/readConfiguration?isDT=1"));
        Sql("DELETE FROM motoredge_v1.asset WHERE 产线名称='wtov'");
        Sql($"CREATE TABLE IF NOT EXISTS eventrecord{Month} LIKE eventrecord; DELETE FROM eventrecord{Month} WHERE 设备名称='wtov'");
        Sql($"INSERT INTO eventrecord{Month} (设备名称, 变频器名称, 日期, 时间, 事件类型) VALUES ('wtov', 'ax1', @p0, '00:00:01 1ms', '电流峰值超限')", now);
        Sql("INSERT INTO realdatatemp111 (设备名称, 变频器名称, 状态字, 故障代码, 报警代码) VALUES ('wtov', 'ax1', '2', '0', 'A07910')");
        Sql("INSERT INTO realdata_almtemp111 (设备名称, 变频器名称, 状态字, 故障代码, 报警代码) VALUES ('wtov', 'alm', '1', 'F30001', '0')");
        (string, string)[] axes = { ("n", "2"), ("a0", "wtov^ax1^MM"), ("a1", "wtov^alm^ALM"), ("z", "") };
        // status bits: running 2, alarm 4, fault 8, peak event within a day 16
        Assert.Equal("1;22\r\n2;9", await Post(c, "Dashboard/readAxesStatus", axes));
        Assert.Equal("1;ax1;0;A07910\r\n2;alm;F30001;0", await Post(c, "Dashboard/readAxesFaultInfo", axes.Take(3).Append(("sysLan", "1")).Append(("z", "")).ToArray()));
        Assert.Equal("wtov^alm^F30001", await Post(c, "Dashboard/loadFaultyAxes", axes));
        Sql("INSERT INTO datarecord (设备名称, 变频器名称, 日期, data54, data55, data56, data57) VALUES ('wtov', 'ax1', @p0, '0.8', '0.5', '0.6', '0.7'), ('wtov', 'ax1', @p0, '1', '0.7', '0.8', '0.9')", yesterday);
        // the last health value and its change to the one before, in percent; none for a rectifier
        Assert.Equal("1;25\r\n-;-", await Post(c, "Dashboard/readAxesKPI", axes));
        Assert.Equal("0.9;0.6;0.7;0.8", await Post(c, "Dashboard/loadDashboardGauge", ("n", "1"), ("a0", "wtov^ax1^MM"), ("sysLan", "1"), ("z", "")));
    }
}
