using System.Text;
using Xunit;
using static WebHostFixture;

/// <summary>Log-in's SSO check and the status checks through the started web program.</summary>
[Collection("web")]
public class WebLoginStatusTests
{
    readonly WebHostFixture web;
    public WebLoginStatusTests(WebHostFixture web)
    {
        this.web = web;
        Sql("DELETE FROM usermanagement WHERE username='wtsso'; DELETE FROM systemconfig WHERE configname='SSO白名单' AND configvalue='wtsrc' OR configname='SSO验证URL' AND configtext='wtsrc'");
        Sql("INSERT INTO usermanagement (username,password,userrights,realname,phone) VALUES ('wtsso','pw','操作员','Sso','130')");
        Sql("INSERT INTO systemconfig (configname, configvalue) VALUES ('SSO白名单', 'wtsrc')");
    }

    static string Token(string user, string source, long msAgo = 0) =>
        Convert.ToBase64String(Encoding.UTF8.GetBytes($"{user}_{source}_{DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - msAgo}"));

    [Fact]
    public async Task SsoLoginChecksUserSourceAndTimeThenSetsTheSession()
    {
        var c = web.NewClient();
        Task<string> Sso(string token) => Post(c, "Login/checkSSOLogin", ("sso_token", token));
        Assert.Equal("0", await Sso(""));
        Assert.Equal("0", await Sso(Convert.ToBase64String(Encoding.UTF8.GetBytes("wtsso_wtsrc"))));
        Assert.Equal("3", await Sso(Token("wtnobody", "wtsrc")));
        Assert.Equal("4", await Sso(Token("wtsso", "other")));
        Assert.Equal("5", await Sso(Token("wtsso", "wtsrc", 301_000)));
        Assert.Equal("0", await c.GetStringAsync("Login/LoginValidation"));
        Assert.Equal("6", await Sso(Token("wtsso", "wtsrc")));  // the source has no verification address
        Assert.Equal("0", await c.GetStringAsync("Login/LoginValidation"));
        Sql("INSERT INTO systemconfig (configname, configvalue, configtext) VALUES ('SSO验证URL', @p0, 'wtsrc')", Url + "Login/verify");
        Assert.Equal("2", await Sso(Token("wtsso", "wtsrc")));  // the source confirms the token; in, but no valid licence
        Assert.Equal("wtsso;操作员;Sso;130;distributor;/Default.html", await c.GetStringAsync("Login/LoginValidation"));
    }

    [Fact]
    public async Task VerifyAnswersCodes()
    {
        var c = web.NewClient();
        Assert.Equal("{\"code\":\"301\",\"msg\":\"no token\"}", await c.GetStringAsync("Login/verify?sso_token="));
        Assert.Equal("{\"code\":\"401\",\"msg\":\"user name not exists\"}", await c.GetStringAsync("Login/verify?sso_token=" + Uri.EscapeDataString(Token("wtnobody", "s"))));
        Assert.Equal("{\"code\":\"402\",\"msg\":\"time out\"}", await c.GetStringAsync("Login/verify?sso_token=" + Uri.EscapeDataString(Token("wtsso", "s", 400_000))));
        Assert.Equal("{\"code\":\"200\",\"msg\":\"login successfully\"}", await c.GetStringAsync("Login/verify?sso_token=" + Uri.EscapeDataString(Token("wtsso", "s"))));
    }

    [Fact]
    public async Task StatusChecksFollowTheLastRows()
    {
        var c = web.NewClient();
        string month = DateTime.Now.ToString("yyyy_MM"), now = DateTime.Now.ToString("yyyy/MM/dd"), time = DateTime.Now.ToString("HH:mm:ss fff") + "ms";
        // the analysis ran today; CMS wrote a row just now
        Sql("INSERT INTO datelist (日期) VALUES (@p0)", now);
        Assert.Equal("1", await c.GetStringAsync("Login/CheckAnalyzRunning"));
        Sql($"CREATE TABLE IF NOT EXISTS motoredge_v1.realdata{month} LIKE motoredge_v1.realdata");
        Sql($"INSERT INTO motoredge_v1.realdata{month} (产线名称, 日期, 时间) VALUES ('wt', @p0, @p1)", now, time);
        Assert.Equal("1", await c.GetStringAsync("Login/CheckCMSRunning"));
        Sql($"DELETE FROM motoredge_v1.realdata{month} WHERE 产线名称='wt'");
        // a G120 drive with an IPv6 address
        Sql("DELETE FROM assetrecord WHERE 设备名称='wtip'; INSERT INTO assetrecord (设备名称, IP地址, 传动对象类型) VALUES ('wtip', 'fe80::1', 'G120MM')");
        Assert.Equal("1", await c.GetStringAsync("Login/loadAxisIP"));
        Sql("DELETE FROM assetrecord WHERE 设备名称='wtip'");
        // licence row: a trial (not 999 days) is written to systemstate as 试用 with the web's version
        Sql("INSERT INTO licensekey (id, isvalidate, lifedays, licensetype, versiontype) VALUES (1, '0', '30', 'x', 'Lite') ON DUPLICATE KEY UPDATE lifedays='30'");
        Assert.Equal("successful", await c.GetStringAsync("Login/UpdateSystemstate"));
        Sql("UPDATE systemstate SET isvalidate='1' WHERE id=1");  // the mode is shown only when valid
        try { Assert.Contains("\"licenseMode\":\"试用\"", await c.GetStringAsync("Configurator/loadSystemStatus1")); }
        finally { Sql("UPDATE systemstate SET isvalidate='0' WHERE id=1"); }
    }
}
