using Xunit;
using static WebHostFixture;

/// <summary>Health report page through the started web program.</summary>
[Collection("web")]
public class WebReportTests
{
    readonly WebHostFixture web;
    public WebReportTests(WebHostFixture web)
    {
        this.web = web;
        Sql("DELETE FROM healthreport WHERE 设备名称='wtrdev'; DELETE FROM ohisolution_en WHERE 解决措施 LIKE 'wt%'; DELETE FROM faultsolution_en WHERE 故障报警代码 LIKE 'FWT%'");
        Sql("INSERT INTO healthreport (设备名称, 变频器名称, 日期_y, 日期_m, 报告类型, 综合健康度指标, 可用率, 运行质量, 运行性能, 综合健康度指标环比, 可用率环比, 运行质量环比, 运行性能环比, " +
            "故障总数, 故障停机时间, 能源消耗, CO2排放, 节能潜力, 电机剩余维护时间, 风机剩余维护时间, 故障代码1, 故障代码1停机时间, 故障代码2, 故障代码2停机时间) VALUES " +
            "('wtrdev', 'ax1', '2026', '11', '0', '0.88', '0.6', '0.75', '0.3', '0.1', '-0.2', '0', '', '3', '12.346', '100.456', '1', '2', '500', '', 'FWT1', '30', 'FWT2', '5')");
    }

    static (string, string)[] Form(string month) => new[] { ("sysLan", "1"), ("tYear", "2026"), ("tMonth", month), ("allDevice", "wtrdev:ax1") };

    [Fact]
    public async Task StatusKpisSuggestionsAndTopFaultsOfAMonth()
    {
        var c = web.NewClient();
        // percent of each indicator, marked up/down/normal by its change to the month before
        Assert.Equal("{\"titles\":[\"NO.\",\"Inverter\",\"Comprehensive Health Indicators\",\"Utilization\",\"Operation Quality\",\"Operational Performance\"]," +
            "\"rows\":[[\"1\",\"wtrdev:ax1\",\"u^88%\",\"d^60%\",\"n^75%\",\"n^30%\"]]}", await Post(c, "Report/loadStatusOverview", Form("11")));
        Assert.Contains("\"rows\":[[\"1\",\"wtrdev:ax1\",\"3\",\"12.35\",\"100.46\",\"1\",\"2\",\"500\",\"-\"]]", await Post(c, "Report/loadKPIInfo", Form("11")));
        // 88 is Excellent and 60 Medium: the suggestion rows of those grades
        Sql("INSERT INTO ohisolution_en (指标序号, 指标结果, 解决措施) VALUES ('KPI_1', 'Excellent', 'wt keep on'), ('KPI_2', 'Medium', 'wt run more'), ('KPI_2', 'Excellent', 'wt no')");
        Assert.Contains("\"rows\":[[\"1\",\"wtrdev:ax1\",\"Overall Suggestiones:wt keep on\\u003Cbr\\u003ESuggestions on Utilization:wt run more\\u003Cbr\\u003ESuggestions on Quality:-Suggestions on Performance:-\"]]",
            await Post(c, "Report/loadSuggestions", Form("11")));
        Sql("INSERT INTO faultsolution_en (故障报警代码, 故障报警原因, 故障报警解决措施, 备件建议) VALUES ('FWT1', 'overheat', 'clean fan', 'fan')");
        Assert.Contains("\"rows\":[[\"1\",\"wtrdev:ax1\",\"FWT1\",\"30\",\"overheat\",\"clean fan\",\"fan\"],[\"\",\"\",\"FWT2\",\"5\",\"-\",\"-\",\"-\"]]",
            await Post(c, "Report/loadTop2Faults", Form("11")));
        // no report for the month: dashes
        Assert.Contains("\"rows\":[[\"1\",\"wtrdev:ax1\",\"-\",\"-\",\"-\",\"-\",\"-\",\"-\",\"-\"]]", await Post(c, "Report/loadKPIInfo", Form("10")));
        Assert.StartsWith("no Data{", await Post(c, "Report/loadStatusOverview", Form("10")));
        Assert.Contains("\"rows\":[[\"1\",\"wtrdev:ax1\",\"-\"]]", await Post(c, "Report/loadSuggestions", Form("10")));
    }

    [Fact]
    public async Task BasicInfoListsTheChosenDrivesWithTheirManufacturingDate()
    {
        var c = web.NewClient();
        Sql("DELETE FROM assetrecord WHERE 设备名称='wtrdev'");
        Sql("INSERT INTO assetrecord (设备名称, 变频器名称, 设备类型, firmware版本, 传动对象类型, 装置订货号, 装置序列号) VALUES " +
            "('wtrdev', 'cu', 'CU320', 'V5', 'S120CU', 'o0', 's0'), ('wtrdev', 'ax1', 'S120', 'V5.2', 'SERVO', '6SL3', 'XYZ-S3AB'), ('wtrdev', 'ax2', 'S120', 'V5.2', 'SERVO', '6SL4', 'NODATE')");
        // control units are left out (their slot stays empty); the serial number's date code S3 is 2024/03
        Assert.Contains("\"rows\":[[\"1\",\"ax1\",\"S120\",\"V5.2\",\"6SL3\",\"XYZ-S3AB\",\"2024/03\"],[\"2\",\"ax2\",\"S120\",\"V5.2\",\"6SL4\",\"NODATE\",\"-\"],null]",
            await Post(c, "Report/loadBasicInfo", ("sysLan", "1"), ("allDevice", "wtrdev:ax1^wtrdev:ax2^wtrdev:cu")));
    }
}
