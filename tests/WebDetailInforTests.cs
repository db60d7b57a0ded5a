using Xunit;
using static WebHostFixture;

/// <summary>Drive detail page through the started web program.</summary>
[Collection("web")]
public class WebDetailInforTests
{
    readonly WebHostFixture web;
    public WebDetailInforTests(WebHostFixture web) => this.web = web;
    static readonly string Month = DateTime.Now.ToString("yyyy_MM");

    [Fact]
    public async Task DtTimeCurvesAndProcessStateAreNamedByTheMachinesChannels()
    {
        var c = web.NewClient();
        Sql("DELETE FROM motoredge_v1.asset WHERE 产线名称='wtline'");
        Sql("INSERT INTO motoredge_v1.asset (产线名称, 设备名称, 通道1名称, 通道2名称, 机械类型) VALUES ('wtline', 'wtm', 'DE', 'NDE', 'G')");
        Sql($"CREATE TABLE IF NOT EXISTS motoredge_v1.realdata{Month} LIKE motoredge_v1.realdata; CREATE TABLE IF NOT EXISTS motoredge_v1.processdata{Month} LIKE motoredge_v1.processdata");
        Sql($"DELETE FROM motoredge_v1.realdata{Month} WHERE 产线名称='wtline'; DELETE FROM motoredge_v1.processdata{Month} WHERE 产线名称='wtline'");
        Sql($"INSERT INTO motoredge_v1.realdata{Month} (产线名称, 设备名称, 机械类型, 日期, 时间, 振动速度Channel1, 振动速度Channel2, 振动加速度Channel1, 振动加速度Channel2, 轴承指标Channel1, 轴承指标Channel2) " +
            "VALUES ('wtline', 'wtm', 'G', '2026/12/18', '10:00:00 123ms', '1.111', '2', '3', '4', '5', '6'), ('wtline', 'wtm', 'G', '2026/12/18', '10:00:01 5ms', '7', '8', '9', '10', '11', '12')");
        Sql($"INSERT INTO motoredge_v1.processdata{Month} (产线名称, 设备名称, 机械类型, DKW状态Channel1, 速度频谱状态Channel2) VALUES ('wtline', 'wtm', 'G', '1', '2')");
        long t0 = (long)(new DateTime(2026, 12, 18, 10, 0, 0) - new DateTime(1970, 1, 1).ToLocalTime()).TotalMilliseconds;
        // newest first; the time's milliseconds are added
        Assert.Equal($"{{\"titles\":[\"DE_vRMS\",\"NDE_vRMS\"],\"xdata\":[\"{t0 + 1005}\",\"{t0 + 123}\"],\"ydata\":[[\"7\",\"1.11\"],[\"8\",\"2\"]]}}",
            await c.GetStringAsync("DetailInfor/readTimeCurve1?axisName=wtline:wtm&MachineType=G"));
        Assert.Contains("\"titles\":[\"DE_aRMS\",\"NDE_aRMS\"]", await c.GetStringAsync("DetailInfor/readTimeCurve2?axisName=wtline:wtm&MachineType=G"));
        Assert.EndsWith("\"ydata\":[[\"11\",\"5\"],[\"12\",\"6\"]]}", await c.GetStringAsync("DetailInfor/readTimeCurve3?axisName=wtline:wtm&MachineType=G"));
        string state = await c.GetStringAsync("DetailInfor/LoadProcessState?axisName=wtline:wtm&MachineType=G");
        Assert.Contains("\"titles\":[\"Id\",\"DE_DKW\\u72B6\\u6001\",\"DE_aRMS\\u72B6\\u6001\",", state);  // 状态, escaped by System.Text.Json
        Assert.EndsWith(",\"1\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"\",\"2\"]]}", state);
    }

    [Fact]
    public async Task EventsFaultSolutionMaintenanceAndUserDataOfADrive()
    {
        var c = web.NewClient();
        Sql($"CREATE TABLE IF NOT EXISTS eventrecord{Month} LIKE eventrecord; CREATE TABLE IF NOT EXISTS userdefined{Month} LIKE userdefined");
        Sql($"DELETE FROM eventrecord{Month} WHERE 设备名称='wtdi'; DELETE FROM userdefined{Month} WHERE 设备名称='wtdi'");
        Sql($"INSERT INTO eventrecord{Month} (设备名称, 变频器名称, 日期, 时间, 事件类型, 事件类型_en, 事件ID, 事件值, 事件等级) VALUES " +
            "('wtdi', 'ax1', '2026/12/01', '08:00:00 5ms', '运行', 'Run', '', '', '3'), ('wtdi', 'ax1', '2026/12/01', '09:00:00 7ms', '故障', 'Fault', 'F07801', '12', '0')");
        // oldest first: date time; title by type (or level); code; level
        Assert.Equal("2026/12/01 08:00:00;Run;;3\r\n2026/12/01 09:00:00;Fault;F07801;0", await c.GetStringAsync("DetailInfor/readEventData?axisName=wtdi:ax1&sysLan=1"));
        Assert.Equal("2026/12/01 08:00:00;运行;;3\r\n2026/12/01 09:00:00;故障;F07801;0", await c.GetStringAsync("DetailInfor/readEventDataForTable?axisName=wtdi:ax1&sysLan=0"));
        Assert.Equal("no Data", await c.GetStringAsync("DetailInfor/readEventData?axisName=wtdi:none&sysLan=1"));
        Sql("DELETE FROM faultsolution_en WHERE 故障报警代码='FWT7'; DELETE FROM maintenancerecord WHERE 故障报警代码='FWT7'");
        Sql("INSERT INTO faultsolution_en (故障报警代码, 故障报警描述, 故障报警原因, 故障报警解决措施, 备件建议, 设备类型) VALUES ('FWT7', 'overspeed', 'load', 'check', 'encoder', 'S120')");
        Sql("INSERT INTO maintenancerecord (日期, 故障报警代码, 维护内容) VALUES ('2026/12/02', 'FWT7', 'wt replaced encoder')");
        // the code's letter is ignored; the fault value's three forms and the spare part are added to the code
        var sol = System.Text.Json.JsonDocument.Parse(await c.GetStringAsync("DetailInfor/readFaultSolution?faultCode=AWT7&faultValue=" + Uri.EscapeDataString("1100/12/C") + "&sysLan=1&axisType=S120")).RootElement[0];
        Assert.Equal("FWT7<br><br>Fault value<br>BIN: 1100<br>DEC: 12<br>HEX: C<br><br>Spare Part Suggestions：<br>encoder", sol.GetProperty("故障报警代码").GetString());
        Assert.Equal("check", sol.GetProperty("故障报警解决措施").GetString());
        // each value goes with its own code, also where a code before it has no solution row
        Assert.StartsWith("FWT7<br><br>Fault value<br>BIN: 1100<br>", System.Text.Json.JsonDocument.Parse(await c.GetStringAsync("DetailInfor/readFaultSolution?faultCode=AWT0,AWT7&faultValue=" + Uri.EscapeDataString("1/1/1,1100/12/C") + "&sysLan=1&axisType=S120")).RootElement[0].GetProperty("故障报警代码").GetString());
        Assert.Equal("no Data", await c.GetStringAsync("DetailInfor/readFaultSolution?faultCode=AWT7&sysLan=1&axisType=G120"));
        Assert.Equal("wt replaced encoder", System.Text.Json.JsonDocument.Parse(await c.GetStringAsync("DetailInfor/readUserRecords?faultCode=AWT7")).RootElement[0].GetProperty("维护内容").GetString());
        Sql($"INSERT INTO userdefined{Month} (设备名称, 变频器名称, 日期, 时间, data1, data2, data9, data10) VALUES ('wtdi', 'ax1', '2026/12/01', '08:00:00', '1.5', '2', '1', '0')");
        Assert.Matches("^ID;日期;时间;温度;压力\r\n\\d+;2026/12/01;08:00:00;1.5;2$", await c.GetStringAsync("DetailInfor/userdataAI?axisName=wtdi:ax1&AICount=2&AIPara1=温度&AIPara2=压力"));
        Assert.Equal("1;0", await c.GetStringAsync("DetailInfor/getUserDI?axisName=wtdi:ax1&DICount=2"));
        Assert.Equal("-;-", await c.GetStringAsync("DetailInfor/getUserDI?axisName=wtdi:none&DICount=2"));
    }

    [Fact]
    public async Task GaugesSwitchedOnShowWithLimitsFromParametersAndValuesAndLabelsFromTheLastRow()
    {
        var c = web.NewClient();
        Sql("DELETE FROM inverterparameter WHERE 设备名称='wtdg'; DELETE FROM realdatatemp111 WHERE 设备名称='wtdg'");
        // the configurator sends every gauge row of the schema as loaded: speed (value 0.5) and current switched on
        var names = System.Text.Json.JsonDocument.Parse(await c.GetStringAsync("Configurator/loadGaugeboardToSelect")).RootElement.EnumerateArray()
            .Select(r => r.GetProperty("variablename").GetString()).ToList();
        try
        {
            Assert.Equal("Successfully configured gauge board parameters!", await Post(c, "Configurator/updateGaugeboardData", [("sysLan", "1"), ("recordTotal", names.Count.ToString()),
                .. names.SelectMany((v, i) => new[] { ($"gaugeboardName{i}", i == 0 ? "0.5" : v), ($"gaugeboardCheck{i}", i < 2 ? "1" : "0") })]));
            // the first active gauge (its reserved-word column maxvalue read)
            Assert.Equal("1;速度实际值;0.5;data14;data13;rpm;MOMO;0;0;0", await c.GetStringAsync("DetailInfor/loadGaugeDataSelect?axisName=wtdg:ax1&axisType=ALM"));
            Assert.Equal("1;速度实际值;50;data14;data13;rpm;MOMO", await c.GetStringAsync("DetailInfor/loadGaugeDataSelect?axisName=wtdg:ax1&axisType=MM"));
            Assert.Equal("Actual Speed Value;-3000;3000;rpm;速度实际值\r\nActual Current Value;0;3000;A;实际电流", await c.GetStringAsync("DetailInfor/initInvGauge?axisName=wtdg:ax1&axisType=MM&sysLan=1"));
            Sql("INSERT INTO inverterparameter (设备名称, 变频器名称, data10, data13, data14) VALUES ('wtdg', 'ax1', '50', '1500', '-1500')");
            Assert.Equal("Actual Speed Value;-1500;1500;rpm;速度实际值\r\nActual Current Value;0;50;A;实际电流", await c.GetStringAsync("DetailInfor/initInvGauge?axisName=wtdg:ax1&axisType=MM&sysLan=1"));
            Assert.Equal("-;-;-;-;-;-", await c.GetStringAsync("DetailInfor/readLabelData?axisName=wtdg:ax1&axisType=MM"));
            Sql("INSERT INTO realdatatemp111 (设备名称, 变频器名称, 速度实际值, 实际电流, 变频器负荷率, 电机负荷率, 实际运行时间, 变频器进风口温度, 故障代码, 报警代码) VALUES ('wtdg', 'ax1', '1490', '12.5', '45.678', '30', '100', '25', '0', 'A1')");
            Assert.Equal("1490;12.5;-;-;-;-", await c.GetStringAsync("DetailInfor/readGaugeData?axisName=wtdg:ax1&axisType=MM&gauDataColNames=" + Uri.EscapeDataString("速度实际值,实际电流")));
            // the older reader takes the switched-on gauges from the configuration (ids 1 and 2 of the MOMO list)
            Assert.Equal("12.5;30;0;0;0;0", await c.GetStringAsync("DetailInfor/readGaugeData0?axisName=wtdg:ax1&axisType=MM"));
            Assert.Equal("No Data", await c.GetStringAsync("DetailInfor/readGaugeData?axisName=wtdg:ax1&axisType=MM&gauDataColNames="));
            Assert.Equal("No Data", await c.GetStringAsync("DetailInfor/readGaugeData?axisName=wtdg:ax1&axisType=MM&gauDataColNames=" + Uri.EscapeDataString("1;drop")));
            Assert.Equal("45.68%;30%;100h;25℃;无;A1", await c.GetStringAsync("DetailInfor/readLabelData?axisName=wtdg:ax1&axisType=MM"));
        }
        finally { Sql("UPDATE gaugeboardconfig SET variablename = '', isactive = '0'"); }
    }
}
