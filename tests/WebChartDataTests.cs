using Xunit;
using static WebHostFixture;

/// <summary>Chart data page (curves, trace, fault statistics, trend) through the started web program.</summary>
[Collection("web")]
public class WebChartDataTests
{
    readonly WebHostFixture web;
    public WebChartDataTests(WebHostFixture web) => this.web = web;
    static readonly string Month = DateTime.Now.ToString("yyyy_MM");
    const string Filter = "axisName=wtcd:ax1&tYear=2026&tMonth=11&tWeek=0";

    [Fact]
    public async Task FaultStatisticsTableAndSearchOfAMonth()
    {
        var c = web.NewClient();
        Sql("DELETE FROM faultrecord WHERE 设备名称='wtcd'");
        Sql("INSERT INTO faultrecord (设备名称, 变频器名称, 日期, 时间, data1, data2, data7) VALUES ('wtcd', 'ax1', '2026/11/02', '08:00:00', 'F1', '5', '2.5'), " +
            "('wtcd', 'ax1', '2026/11/02', '09:00:00', 'F1', '6', '1'), ('wtcd', 'ax1', '2026/11/03', '10:00:00', 'F2', '7', '4'), ('wtcd', 'ax1', '2026/10/30', '10:00:00', 'F3', '8', '9')");
        // per code (newest first): count, summed duration, code
        Assert.Equal("2;3.5;F1\r\n1;4;F2", await c.GetStringAsync("ChartData/readFaultAllData?" + Filter));
        // per day and code: summed duration
        Assert.Equal("timeStmp;F1;F2\r\n2026/11/02;3.5;0\r\n2026/11/03;0;4", await c.GetStringAsync("ChartData/readFaultByDay?" + Filter));
        string table = await c.GetStringAsync("ChartData/readFaultTable?" + Filter);
        Assert.Matches("^\\[\\{\"Id\":\"\\d+\",\"DeviceName\":\"wtcd\",\"AxisName\":\"ax1\",\"MachineType\":\"\",\"FaultDate\":\"2026/11/03\",\"FaultTime\":\"10:00:00\",\"FaultCode\":\"F2\",\"FaultValue\":\"7\",", table);
        Assert.Equal(3, table.Split("FaultCode").Length - 1);
        Assert.Equal(1, (await c.GetStringAsync("ChartData/searchFaultRecords?" + Filter + "&fCode=F2")).Split("FaultCode").Length - 1);
        Assert.Equal("Wrong filter", await c.GetStringAsync("ChartData/readFaultAllData?axisName=wtcd:ax1&tYear=0&tMonth=0&tWeek=0"));
        Assert.Equal("no Data", await c.GetStringAsync("ChartData/readFaultAllData?axisName=wtcd:ax1&tYear=2025&tMonth=0&tWeek=0"));
    }

    [Fact]
    public async Task RealTimeCurveListsTheChosenSignalsOldestFirst()
    {
        var c = web.NewClient();
        Sql($"CREATE TABLE IF NOT EXISTS realdata{Month} LIKE realdata");
        Sql($"DELETE FROM realdata{Month} WHERE 设备名称='wtcd'");
        Sql($"INSERT INTO realdata{Month} (设备名称, 变频器名称, 日期, 时间, 速度实际值, 实际电流) VALUES ('wtcd', 'ax1', '2026/12/18', '10:00:00', '1500', '12.5'), ('wtcd', 'ax1', '2026/12/18', '10:00:01', '1490', '13')");
        string curve = await c.GetStringAsync("ChartData/readRealData1?taskId=1&axisName=wtcd:ax1&axisType=MM&sysLan=1&realDataNum=2&Realdata1=1&Realdata2=4");
        Assert.Matches("^ID;Date;Time;Actual Speed Value\\(rpm\\);Actual Current Value\\(A\\)\r\n\\d+;2026/12/18;10:00:00;1500;12.5\r\n\\d+;2026/12/18;10:00:01;1490;13$", curve);
    }

    [Fact]
    public async Task TrendOfTheHealthKpisAndTraceSamples()
    {
        var c = web.NewClient();
        Sql("DELETE FROM datarecord WHERE 设备名称='wtcd'");
        Sql("INSERT INTO datarecord (设备名称, 变频器名称, 日期, data54, data55, data56, data57) VALUES ('wtcd', 'ax1', '2026/11/05', '0.876', '0.5', '0.6', '0.7'), ('wtcd', 'ax1', '2026/10/05', '1', '1', '1', '1')");
        Assert.Equal("Date;Health Level;Utilization;Operation Quality;Operation Performance\r\n2026/11/05;0.88;0.5;0.6;0.7", await c.GetStringAsync("ChartData/readTrend?taskId=21&sysLan=1&" + Filter));
        Assert.Equal("no Data", await c.GetStringAsync("ChartData/readTrend?taskId=99&sysLan=1&" + Filter));
        Sql($"CREATE TABLE IF NOT EXISTS inverterfaultrecord{Month} LIKE inverterfaultrecord; DELETE FROM inverterfaultrecord{Month} WHERE 设备名称='wtcd'");
        Sql($"INSERT INTO inverterfaultrecord{Month} (设备名称, 变频器名称, 日期, 时间, data1, data8) VALUES ('wtcd', 'ax1', '2026/12/01', '08:00:00', '1500', '3')");
        string trace = await c.GetStringAsync($"ChartData/readTraceData?taskId=15&axisName=wtcd:ax1&YearMonth={Month}&tDay=&openId=0&endId=99999999&sysLan=1");
        Assert.Matches("^Id;Device Name;Inverter Name;Date;Time;Setpoing_r62;Speed_r63;Vdc_r70;Torque\\*_r79;I_r68;Fault_r2131;Id_r75;Iq_r77\r\n\\d+;wtcd;ax1;2026/12/01;08:00:00;1500;;;;;;;3$", trace);
        Assert.Equal("no Data", await c.GetStringAsync($"ChartData/readTraceData?taskId=15&axisName=wtcd:ax1&YearMonth=x;y&tDay=&openId=0&endId=9&sysLan=1"));
    }
}
