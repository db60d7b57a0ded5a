using Xunit;
using static WebHostFixture;

/// <summary>LoginController through the started web program (see WebHostFixture).</summary>
[Collection("web")]
public class WebLoginTests
{
    readonly WebHostFixture web;

    public WebLoginTests(WebHostFixture web)
    {
        this.web = web;
        Sql("DELETE FROM usermanagement WHERE username LIKE 'webtest%'");
        Sql("INSERT INTO usermanagement (username,password,userrights,realname,phone) VALUES ('webtest_op','pw','操作员','Op','120')");
    }

    [Fact]
    public async Task UserLoginThenValidationShowsUserAndLogoutClearsIt()
    {
        var c = web.NewClient();
        Assert.Equal("0", await c.GetStringAsync("Login/LoginValidation"));
        // the administrator that the schema ships (README)
        Assert.Equal("2", await Post(c, "Login/UserLogin", ("username", "admin"), ("password", "admin"), ("sysLan", "1")));
        Assert.Equal("admin;管理员;admin;-;distributor;/Default.html", await c.GetStringAsync("Login/LoginValidation"));
        Assert.Equal("admin;;管理员;admin;-;distributor;/Default.html/Entrance_html", await c.GetStringAsync("Dashboard/readlk"));  // no password in it
        Assert.Equal("/Default.html", await c.GetStringAsync("Login/UserLogout"));
        Assert.Equal("0", await c.GetStringAsync("Login/LoginValidation"));
    }

    [Fact]
    public async Task UserLoginAnswersWrongPasswordUnknownUserAndUnlicensedOperator()
    {
        var c = web.NewClient();
        Assert.Equal("Wrong password!", await Post(c, "Login/UserLogin", ("username", "webtest_op"), ("password", "x"), ("sysLan", "1")));
        Assert.Equal("用户名不存在!", await Post(c, "Login/UserLogin", ("username", "webtest_none"), ("password", "pw"), ("sysLan", "0")));
        // no valid licence: only an administrator gets in (to configure); others get the message
        Assert.StartsWith("Please log in with an administrator", await Post(c, "Login/UserLogin", ("username", "webtest_op"), ("password", "pw"), ("sysLan", "1")));
    }

    [Fact]
    public async Task CheckLoginLevelSetsSessionFromFormAndRefusesWrongPassword()
    {
        var c = web.NewClient();
        Assert.Equal("0", await Post(c, "Login/CheckLoginLevel", ("username", "webtest_op"), ("password", "x"), ("sc", "s"), ("lk", "/l")));
        Assert.Equal("2", await Post(c, "Login/CheckLoginLevel", ("username", "webtest_op"), ("password", "pw"), ("sc", "s"), ("lk", "/l")));
        Assert.Equal("webtest_op;操作员;Op;120;s;/l", await c.GetStringAsync("Login/LoginValidation"));
    }

    [Fact]
    public async Task CheckLoginFreeFollowsLastSystemConfigRow()
    {
        var c = web.NewClient();
        Sql("INSERT INTO systemconfig (configname, configvalue) VALUES ('loginfree', 'true')");
        try
        {
            Assert.Equal("true", await c.GetStringAsync("Login/checkLoginFree"));
            Assert.Equal("admin;管理员;admin;-;distributor;/Default.html", await c.GetStringAsync("Login/LoginValidation"));
        }
        finally { Sql("DELETE FROM systemconfig WHERE configname='loginfree'"); }
        Assert.Equal("false", await web.NewClient().GetStringAsync("Login/checkLoginFree"));
    }

    [Fact]
    public async Task HeartBeatAndStateLoadsAnswerFromTables()
    {
        var c = web.NewClient();
        Assert.Equal("HBOK", await c.GetStringAsync("Login/HeartBeat"));
        Sql("INSERT INTO licensekey (id, isvalidate, keytype, versiontype, customertype) VALUES (1, '0', @p0, @p1, @p2) ON DUPLICATE KEY UPDATE isvalidate='0', keytype=@p0, versiontype=@p1, customertype=@p2", "7", "Lite", "Crane");
        Sql("INSERT INTO systemstate (id, softwarestate) VALUES (1, @p0) ON DUPLICATE KEY UPDATE softwarestate=@p0", "webtest");
        Assert.Equal("0", await c.GetStringAsync("Login/loadLicenseState"));
        Assert.Equal("7", await c.GetStringAsync("Login/loadSystemType"));
        Assert.Equal("Lite", await c.GetStringAsync("Login/loadVersionType"));
        Assert.Equal("Crane", await c.GetStringAsync("Login/loadCustomerType"));
        Assert.Equal("webtest", await c.GetStringAsync("Login/loadSoftwareState"));
    }
}
