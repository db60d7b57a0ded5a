using Xunit;
using static WebHostFixture;

/// <summary>Configurator page (licence, device configuration, data on, user data, thresholds, analysis
/// functions, language, settings, inspection and gauge selection) through the started web program.</summary>
[Collection("web")]
public class WebConfiguratorTests
{
    readonly WebHostFixture web;
    public WebConfiguratorTests(WebHostFixture web) => this.web = web;

    [Fact]
    public async Task LicenceKeyIsStoredAndItsCountsRead()
    {
        var c = web.NewClient();
        Assert.Equal("The license code has been entered!", await Post(c, "Configurator/updateLicense", ("licenseKey", "wt-key"), ("sysLan", "1")));
        Assert.Equal("0;;", await c.GetStringAsync("Configurator/readLicenseNumber"));
        Sql("UPDATE licensekey SET CUnumber='A', keytype='7', licensetype='EU' WHERE id=1");
        Assert.Equal("10;7;EU", await c.GetStringAsync("Configurator/readLicenseNumber"));
        Assert.Contains("\"licenseStatus\":\"0\"", await c.GetStringAsync("Configurator/loadSystemStatus"));  // the key is not valid
    }

    [Fact]
    public async Task DeviceConfigurationIsWrittenToBothDatabasesAndLoaded()
    {
        var c = web.NewClient();
        Sql("REPLACE INTO capacitor_v2_0.asset (number) VALUES (1)");
        Assert.Equal("Device configuration successful!", await Post(c, "Configurator/updateConfig", ("sysLan", "1"), ("isDT", "0"), ("cuCount", "1"),
            ("deviceName1", "wtdev"), ("deviceType1", "S120"), ("deviceIP1", "127.0.0.1:102"), ("cuName1", "CU1"), ("rectifierName1", "ALM1"),
            ("inverter1Name1", "ax1"), ("busNumber1", "3"), ("is12Pulses1", "0"), ("updateFlag1", "0"), ("traceon1", "0"), ("dataon1", "true")));
        string config = await c.GetStringAsync("Configurator/loadConfig");
        Assert.Contains("\"设备名称\":\"wtdev\",\"设备类型\":\"S120\",\"IP地址\":\"127.0.0.1:102\"", config);
        Assert.EndsWith("\"ID\":\"1\",\"bus_number\":\"3\",\"device_12\":\"0\"}]", config);
        Assert.Equal("Trace configuration successful!", await Post(c, "Configurator/updateTraceConfig", ("sysLan", "1"), ("cuCount", "1"),
            ("traceon1", "1"), ("trace1AxisOptions1", "ax1"), ("trace2AxisOptions1", ""), ("trace2Speed1", "0"), ("updateFlag1", "1")));
        Assert.Equal("true", await c.GetStringAsync("Configurator/loadDataonStatus"));
        Assert.Equal("Stop data collection : command sent successfully!", await Post(c, "Configurator/updateDataon", ("sysLan", "1"), ("dataon", "false")));
        Assert.Equal("false", await c.GetStringAsync("Configurator/loadDataonStatus"));
        Assert.Contains("\"configStatus\":\"1\"", await c.GetStringAsync("Configurator/loadSystemStatus1"));
        // DT machines: the CMS asset row of drive ax1 is placed at device 1, drive 1
        Sql("DELETE FROM motoredge_v1.asset WHERE 模块IP='wtip'; INSERT INTO motoredge_v1.asset (产线名称, 设备名称, 模块IP, 机械类型) VALUES ('wtdev', 'ax1', 'wtip', 'M')");
        Assert.Contains("{\"产线名称\":\"1\",\"设备名称\":\"1\",\"模块IP\":\"wtip\"", await c.GetStringAsync("Configurator/loadDTconfig"));
        Sql("DELETE FROM motoredge_v1.asset WHERE 模块IP='wtip'");
        // user-defined data: the first form field is skipped, the last two are the count and the language
        Assert.Equal("Successfully configured user-defined parameters!", await Post(c, "Configurator/updateUserDefinedConfig",
            ("op", ""), ("d", "wtdev"), ("a", "ax1"), ("n", "温度"), ("ai", "a"), ("cu", "CU1"), ("no", "1"), ("p", "r35"), ("i", "0"), ("t", "Float"), ("u", "°C"), ("b", "0"),
            ("paraTotal", "1"), ("sysLan", "1")));
        Assert.Contains("\"参数名称\":\"温度\",\"aidi\":\"a\",\"cu名称\":\"CU1\",\"逆变器号\":\"1\",\"参数号\":\"r35\"", await c.GetStringAsync("Configurator/loadUserDataConfig"));
        // threshold page: drives other than control units, with their analog user-defined names
        Sql("DELETE FROM assetrecord WHERE 设备名称='wtdev'; INSERT INTO assetrecord (设备名称, 变频器名称, 传动对象类型) VALUES ('wtdev', 'cu', 'S120CU'), ('wtdev', 'ax1', 'SERVO')");
        Assert.Matches("(^|\n)\\d+;wtdev;ax1;SERVO;温度;(\r|$)", await c.GetStringAsync("Configurator/loadThresholdOnload"));
        Assert.DoesNotContain(";wtdev;cu;", await c.GetStringAsync("Configurator/loadThresholdOnload"));
        Assert.Equal("Successfully configured user-defined parameters!", await Post(c, "Configurator/updateUserDefinedConfig", ("paraTotal", "0"), ("sysLan", "1")));
        Assert.Equal("no Data", await c.GetStringAsync("Configurator/loadUserDataConfig"));
    }

    [Fact]
    public async Task ThresholdsAndAnalysisFunctionsRoundTrip()
    {
        var c = web.NewClient();
        // a limit threshold's index is stored with the table's offset (UD: 4) and read back without it
        Assert.Equal("Successfully configured limit threshold!", await Post(c, "Configurator/updateThresholdConfig", ("paraTotal", "1"), ("sysLan", "1"),
            ("DO1P1DeviceName", "wtdev"), ("DO1P1AxisName", "ax1"), ("DO1P1Table", "UD"), ("DO1P1Index", "2"), ("DO1P1No", "55.5")));
        Assert.Matches("^\\[\\{\"deviceName\":\"wtdev\",\"axisName\":\"ax1\",\"date\":\"[0-9/]+\",\"data\":\\[\\{\"table\":\"UD\",\"index\":2,\"data\":55.5,\"function\":0\\}\\]\\}\\]$",
            await c.GetStringAsync("Configurator/loadThresholdConfig"));
        Assert.Equal("Successfully configured limit threshold!", await Post(c, "Configurator/updateThreshold", ("op", ""), ("ax", "wtdev:ax1"), ("p", "温度"), ("v", "80"), ("f", "1"), ("trCount", "1"), ("sysLan", "1")));
        Assert.Contains("\"设备名称\":\"wtdev\",\"变频器名称\":\"ax1\"", await c.GetStringAsync("Configurator/loadAmdfunctionValue"));
        Assert.Contains("\"监控参数\":\"温度\",\"阈值\":\"80\",\"功能\":\"1\"", await c.GetStringAsync("Configurator/loadAmdfunctionValue"));
        Assert.Equal("Successfully configured Analysis function!", await Post(c, "Configurator/updateAmdfunction", ("sysLan", "1"),
            ("amdfunctionCheck2", "1"), ("amdfunctionCheck3", "0"), ("amdfunctionCheck4", "1"), ("amdfunctionCheck5", "0"), ("amdfunctionCheck6", "1"), ("amdfunctionCheck7", "1")));
        Assert.Equal("1\r\n1\r\n1\r\n0\r\n1\r\n0\r\n1\r\n1", await c.GetStringAsync("Configurator/loadAmdfunctionOnload"));
        Assert.Equal("Successfully configured Analysis function!", await Post(c, "Configurator/updateAmdfunctionLite", ("sysLan", "1")));
        Assert.Equal("1\r\n1\r\n0\r\n0\r\n0\r\n0\r\n0\r\n0", await c.GetStringAsync("Configurator/loadAmdfunctionOnload"));
    }

    [Fact]
    public async Task LanguageSettingsInspectionAndGaugeSelection()
    {
        var c = web.NewClient();
        Sql("DELETE FROM systemconfig WHERE configname='wtset'");
        // the language row (row 1) is set and read back; the dashboard maps English to 1
        Assert.Equal("Successfully set the system language!", await Post(c, "Configurator/updateLanguage", ("systemLanguage", "English"), ("sysLanInt", "1")));
        Assert.Equal("English", await c.GetStringAsync("Configurator/loadLanguageOnload"));
        Assert.Equal("1", await c.GetStringAsync("Dashboard/loadSystemLanguage"));
        Assert.Equal("系统语言设置成功！", await Post(c, "Configurator/updateLanguage", ("systemLanguage", "中文"), ("sysLanInt", "0")));
        Assert.Equal("Successfully save the settings!", await Post(c, "Configurator/saveSetting", ("settingName", "wtset"), ("settingValue", "s3cret"), ("settingText", "password"), ("sysLan", "1")));
        string table = await c.GetStringAsync("Configurator/loadSettingTable?sysLan=1");
        var id = System.Text.RegularExpressions.Regex.Match(table, "\\[\"(\\d+)\",\"wtset\",\"\\*\\*\\*\",\"password\"\\]").Groups[1].Value;  // passwords are hidden
        Assert.NotEmpty(id);
        Assert.Equal("Successfully update the settings!", await Post(c, "Configurator/updateSetting", ("settingName", "wtset"), ("settingValue", "v2"), ("settingText", "t"), ("cid", id), ("sysLan", "1")));
        Assert.Contains($"[\"{id}\",\"wtset\",\"v2\",\"t\"]", await c.GetStringAsync("Configurator/loadSettingTable?sysLan=1"));
        Assert.Equal("The setting is deleted successfully!", await Post(c, "Configurator/deleteSetting", ("itemID", id), ("sysLan", "1")));
        Assert.Equal("Failed to delete the setting!", await Post(c, "Configurator/deleteSetting", ("itemID", id), ("sysLan", "1")));
        Assert.DoesNotContain("wtset", await c.GetStringAsync("Configurator/loadSettingTable?sysLan=1"));
        // inspection rows 1..n take the names and check marks in form order (gauges: WebDetailInforTests)
        Sql("TRUNCATE inspectionconfig; INSERT INTO inspectionconfig (recordname, variablename, isactive) VALUES ('r1', 'v1', '0'), ('r2', 'v2', '0')");
        Assert.Equal("Successfully configured inspection parameters!", await Post(c, "Configurator/updateInspectionData", ("sysLan", "1"), ("recordTotal", "2"),
            ("inspectionName0", "x1"), ("inspectionCheck0", "1"), ("inspectionName1", "x2"), ("inspectionCheck1", "0")));
        Assert.Matches("\"variablename\":\"x1\".*\"isactive\":\"1\".*\"variablename\":\"x2\".*\"isactive\":\"0\"", await c.GetStringAsync("Configurator/loadInspectionToSelect"));
    }

    [Fact]
    public async Task UploadSettingsSwitchTheProtocolRowsTheCoreReads()
    {
        var c = web.NewClient();
        Sql("INSERT IGNORE INTO inverterconfig (ID, 设备名称) VALUES (1, 'wtdev')");
        // the page sends every variable row of the schema as loaded, each with its check mark
        var vars = System.Text.Json.JsonDocument.Parse(await c.GetStringAsync("Configurator/loadProtocolData?protocolName=POST")).RootElement.EnumerateArray()
            .Select(r => r.GetProperty("variablename").GetString()).ToList();
        (string, string)[] Form(string protocol, string p1, string p2, string status) => [("sysLan", "1"), ("paraTotal", "2"), ("select-protocol", protocol),
            ("isActiveProtocol0", "1"), ("input-cycle", "10"), ("select-cycleUnit", "s"), ("input-para1", p1), ("input-para2", p2), ("recordTotal", vars.Count.ToString()),
            .. vars.SelectMany((v, i) => new[] { ($"variableName{i}", i == 0 ? status : v), ($"variableCheck{i}", i == 0 ? "0" : "1") })];
        const string ok = "Communication protocol configuration successful!<br>Successfully configured communication parameters!";
        try
        {
            Assert.Equal(ok, await Post(c, "Configurator/updateProtocolData", Form("POST", "http://127.0.0.1:18752/", "EDGE1", "state")));
            var o = S7Rig.Rows("protocoloptions", "1");  // as the core reads them: row 0 POST, row 1 MQTT
            Assert.Equal(new[] { "1", "10s", "http://127.0.0.1:18752/", "EDGE1", "0" }, new[] { o[0][2], o[0][3], o[0][4], o[0][5], o[1][2] });
            Assert.Equal(new[] { "state", "MOMO", "0" }, S7Rig.Row("protocolpost", "Id = 1")[3..6]);
            Assert.Equal(ok, await Post(c, "Configurator/updateProtocolData", Form("MQTT", "127.0.0.1", "1883", "Status")));
            o = S7Rig.Rows("protocoloptions", "1");
            Assert.Equal(new[] { "0", "1", "127.0.0.1", "1883" }, new[] { o[0][2], o[1][2], o[1][4], o[1][5] });
            Assert.Equal(vars.Count, S7Rig.Rows("protocolpost", "isactive = '1'").Count + 1);
        }
        finally { Sql("UPDATE protocoloptions SET isactive = '0'; UPDATE protocolpost SET variablename = 'Status', isactive = '1' WHERE Id = 1"); }
    }
}
