using Xunit;
using static WebHostFixture;

/// <summary>Capacitor monitor and parameter list pages through the started web program.</summary>
[Collection("web")]
public class WebCapacitorParameterTests
{
    readonly WebHostFixture web;
    public WebCapacitorParameterTests(WebHostFixture web) => this.web = web;

    [Fact]
    public async Task CapacitorGaugeChartAndKpiTextsComeFromTheCapacitorDatabase()
    {
        var c = web.NewClient();
        Sql("DELETE FROM capacitor_v2_0.asset WHERE number=2; TRUNCATE capacitor_v2_0.score_info_cu1_axis2");
        Sql("INSERT INTO capacitor_v2_0.asset (number, device_name, axis0_name, axis1_name, axis2_name) VALUES (2, 'wtcap', 'a0', 'a1', 'a2')");
        Sql("INSERT INTO capacitor_v2_0.score_info_cu1_axis2 (date_info, sum_score, rc_score, temp_score, ripple_score) VALUES ('2026/11/30', 1, 2, 3, 4), ('2026/12/01', 90.126, 80, 70, 60)");
        // the last score of CU 2 (cu1), axis 2
        string gauge = await c.GetStringAsync("CapacitorMonitor/readgaugeData?axisName=wtcap:a2");
        Assert.Matches("\"titles\":\\[\"sum_score\",\"rc_score\",\"temp_score\",\"ripple_score\"\\],\"xdata\":\\[\"2\"\\],\"ydata\":\\[\\[\"90.13\"\\],\\[\"80\"\\]", gauge);
        Assert.Equal("no such axis", await c.GetStringAsync("CapacitorMonitor/readgaugeData?axisName=wtnone:a2"));
        // one month: the header, then the rows of that month only
        Assert.Equal("Date;Health Level;Capacitor Factor;Temperature Factor;Ripple Factor\r\n2026/12/01;90.13;80;70;60",
            await c.GetStringAsync("CapacitorMonitor/readCapChart?axisName=wtcap:a2&tYear=2026&tMonth=12&tWeek=0&sysLan=1"));
        Assert.Equal("Wrong filter", await c.GetStringAsync("CapacitorMonitor/readCapChart?axisName=wtcap:a2&tYear=0&tMonth=0&tWeek=0&sysLan=1"));
        Sql("DELETE FROM capacitor_v2_0.indicator_en WHERE suggestion LIKE 'wt%'");
        Sql("INSERT INTO capacitor_v2_0.indicator_en (indicator_num, indicator_result, suggestion) VALUES ('K2', 'low', 'wt check fan')");
        Assert.Equal("{\"solution0\":\"-\",\"solution1\":\"wt check fan\",\"solution2\":\"-\",\"solution3\":\"-\"}",
            await c.GetStringAsync("CapacitorMonitor/readKPIData?KPI_1=low&KPI_2=low&KPI_3=x&KPI_4=x&sysLan=1"));
    }

    [Fact]
    public async Task ParameterRowsAreCreatedListedAndDeleted()
    {
        var c = web.NewClient();
        Sql("DELETE FROM parametersetting WHERE 设备名称='wtps'");
        Assert.Equal("-;-;-;-;-;-", await c.GetStringAsync("ParameterSetting/readParameterInfoData?axisName=wtps:ax1"));
        string create = "ParameterSetting/createParameter?axisName=wtps:ax1&parameter=p1082&index=0&parValue=1500&sysLan=1";
        Assert.Equal("A new parameter successfully added!", await c.GetStringAsync(create));
        Assert.Equal("The parameter already exists!", await c.GetStringAsync(create));
        string[] row = (await c.GetStringAsync("ParameterSetting/readParameterInfoData?axisName=wtps:ax1")).Split(';');
        Assert.Equal(new[] { "1", "p1082", "0", "1500" }, new[] { row[0], row[2], row[3], row[4] });
        Assert.Equal("Successfully read!", await c.GetStringAsync("ParameterSetting/readParameter1?axisName=wtps:ax1&sysLan=1"));
        Assert.Equal("Unable to delete default parameter!", await c.GetStringAsync("ParameterSetting/deleteParameter?Id=1&sysLan=1"));
        Assert.Equal("Unable to delete default parameter!", await c.GetStringAsync("ParameterSetting/deleteParameter?Id=01&sysLan=1"));
        Assert.Equal("Successfully deleted!", await c.GetStringAsync($"ParameterSetting/deleteParameter?Id={row[1]}&sysLan=1"));
        Assert.Equal("No such parameter id!", await c.GetStringAsync($"ParameterSetting/deleteParameter?Id={row[1]}&sysLan=1"));
    }
}
