using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Xunit;

/// <summary>
/// The deploy tool (003_InverterEdge, EdgeDeploy.dll) run as a user runs it: in a bundle folder laid out as it
/// expects, in a terminal (a pseudo-terminal by `script`, as it reads keys), answering on that terminal. It runs in
/// its own PID namespace, so that its ending of running CMS/InverterEdge_V/AnalyzingMyDrive programs reaches none of
/// the other tests', and its mysql lines go to a MariaDB instance of its own (a fresh install, as on the
/// machine it sets up), since its dumps drop and create the databases the other tests use.
/// The Windows hosts are the stand-ins of stubs/Deploy: cmd.exe on PATH, the IIS and Task Scheduler stand-ins and the
/// bundle's programs record into the folder DEPLOY_HOST_DIR.
/// </summary>
public sealed class DeployToolTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("deploy").FullName, bundle, host, home;
    Process db;

    public DeployToolTests()
    {
        var bin = new DirectoryInfo(AppContext.BaseDirectory);  // tests/bin/<Configuration>/net10.0/
        string root = bin.Parent.Parent.Parent.Parent.FullName, tool = Path.Combine(root, "003_InverterEdge", "bin", bin.Parent.Name, "net10.0");
        (bundle, host, home) = (Path.Combine(dir, "bundle"), Path.Combine(dir, "host"), Path.Combine(dir, "home"));
        foreach (var f in Directory.GetFiles(tool, "*", SearchOption.AllDirectories)) Copy(f, Path.Combine(bundle, Path.GetRelativePath(tool, f)));
        foreach (var d in new[] { "03_Web/WebServer", "04_MySQL/bin", "../host", "../home/Desktop" }) Directory.CreateDirectory(Path.Combine(bundle, d));
        string stubs = Path.Combine(root, "stubs", "Deploy");
        foreach (var p in new[] { "04_MySQL/redist.exe", "08_Other/IIS.bat", "08_Other/dotnet.exe", "04_MySQL/install.bat",
                 "02_InverterEdge/InverterEdge_V4.1.0.exe", "01_AnalyzingMyDrive/AnalyzingMyDrive.exe", "05_CMS/CMS.exe", "../bin/cmd.exe" })
            Copy(Path.Combine(stubs, p.EndsWith("cmd.exe") ? "cmd.exe" : "program.sh"), Path.Combine(bundle, p));
        // The bundle's dumps: the schema files; the core's one encrypted as the tool decrypts it (IV, then AES-CBC with its key).
        foreach (var s in new[] { "capacitor_v2_0.sql", "motoredge_v1.sql" }) Copy(Path.Combine(root, "sql", s), Path.Combine(bundle, "04_MySQL/bin", s));
        File.WriteAllText(Path.Combine(bundle, "04_MySQL/bin/invedgeproductlines.sql"), "");
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes("YOUR_16_CHAR_KEY");
        File.WriteAllBytes(Path.Combine(bundle, "04_MySQL/bin/encrypted_file.sql"), [.. aes.IV, .. aes.EncryptCbc(File.ReadAllBytes(Path.Combine(root, "sql", "inverteredge_v4_1_0.sql")), aes.IV)]);
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(to));
        File.Copy(from, to);
        if (to.EndsWith(".exe") || to.EndsWith(".bat")) File.SetUnixFileMode(to, (UnixFileMode)0b111_101_101);
    }

    string Run(string file, string input, params string[] args)
    {
        var start = new ProcessStartInfo(file) { WorkingDirectory = bundle, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var a in args) start.ArgumentList.Add(a);
        start.Environment["HOME"] = home;
        start.Environment["DEPLOY_HOST_DIR"] = host;
        start.Environment["PATH"] = Path.Combine(dir, "bin") + ":" + Environment.GetEnvironmentVariable("PATH");
        start.Environment["TERM"] = "xterm";
        start.Environment["LANG"] = "en_US.UTF-8";
        using var p = Process.Start(start);
        p.StandardInput.Write(input);
        p.StandardInput.Close();
        var err = p.StandardError.ReadToEndAsync();
        string output = p.StandardOutput.ReadToEnd();
        Assert.True(p.WaitForExit(60_000), output);
        Assert.True(p.ExitCode == 0, output + err.Result);
        return output;
    }

    string Deploy(string answers) => Run("unshare", answers, "--pid", "--fork", "--mount-proc", "sh", "-c",
        $"script -qec 'stty rows 50 cols 120; {Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet"} EdgeDeploy.dll' /dev/null; rc=$?; sleep 0.5; exit $rc");  // the programs it starts last get time to start

    string Sql(string query) => Run("mysql", "", "-uroot", "-pYOUR_SQL_ROOT_PASSWORD", "-N", "-e", query).Trim();

    [Fact]
    public void InstallsEverythingOnYes()
    {
        // The MariaDB instance it sets up: root's password as setup.sh gives it, reached by the socket named in ~/.my.cnf;
        // a tmpdir of its own, since a starting server deletes the temporary tables it finds there (the shared server's too).
        string data = Path.Combine(dir, "db"), sock = Path.Combine(dir, "s.sock"), init = Path.Combine(dir, "init.sql");
        Run("mariadb-install-db", "", "--no-defaults", "--datadir=" + data, "--auth-root-authentication-method=normal", "--user=root", "--skip-test-db", "--innodb-log-file-size=4M", "--tmpdir=" + dir);
        File.WriteAllText(init, "ALTER USER 'root'@'localhost' IDENTIFIED VIA mysql_native_password USING PASSWORD('YOUR_SQL_ROOT_PASSWORD');");
        File.WriteAllText(Path.Combine(home, ".my.cnf"), $"[client]\nsocket={sock}\n");
        db = Process.Start(new ProcessStartInfo("mariadbd", ["--no-defaults", "--datadir=" + data, "--socket=" + sock, "--skip-networking", "--user=root", "--tmpdir=" + dir,
            "--innodb-log-file-size=4M", "--init-file=" + init, "--log-error=" + Path.Combine(dir, "db.err")]));
        for (int i = 0; i < 100 && !File.Exists(sock); i++) Thread.Sleep(100);
        Thread.Sleep(200);

        string output = Deploy("Y\n127.0.0.1\nx");

        Assert.Contains("create schema inverteredge_v4_1_0 ", File.ReadAllText(Path.Combine(bundle, "04_MySQL/bin/create.txt")));
        Assert.False(File.Exists(Path.Combine(bundle, "inverteredge.sql")), output);
        Assert.Equal("capacitor_v2_0 invedgeproductlines inverteredge_v4_1_0 motoredge_v1", Sql("SELECT GROUP_CONCAT(SCHEMA_NAME ORDER BY 1 SEPARATOR ' ') FROM information_schema.SCHEMATA WHERE SCHEMA_NAME NOT IN ('mysql', 'information_schema', 'performance_schema', 'sys')"));
        Assert.NotEqual("0", Sql("SELECT COUNT(*) FROM information_schema.TABLES WHERE TABLE_SCHEMA = 'inverteredge_v4_1_0'"));
        Assert.Equal("1", Sql("SELECT COUNT(*) FROM mysql.user WHERE User = 'YOUR_APP_USER'"));
        Assert.Equal("inverteredge_v4_1_0", Sql("SELECT GROUP_CONCAT(Db) FROM mysql.db WHERE User = 'YOUR_APP_USER'"));  // the schema that holds the data
        Assert.Equal($"Target={bundle}/05_CMS/CMS.exe\nWorkingDirectory={bundle}/05_CMS\nDescription=CMS Description\n", File.ReadAllText(Path.Combine(home, "Desktop/CMS.lnk")));
        Assert.Equal(3, Directory.GetFiles(Path.Combine(home, "Desktop"), "*.lnk").Length);
        var iis = XDocument.Load(Path.Combine(host, "applicationHost.config")).Root;
        Assert.Equal("Integrated", (string)iis.Element("applicationPool").Attribute("managedPipelineMode"));
        Assert.Equal("127.0.0.1:8011:", (string)iis.Element("site").Descendants("binding").Single().Attribute("bindingInformation"));
        Assert.Equal("true", (string)iis.Element("location").Descendants("httpLogging").Single().Attribute("dontLog"));
        Assert.Contains("netsh advfirewall firewall add rule name=8023 dir=in action=allow protocol=tcp localport=8011,8066,8022", File.ReadAllText(Path.Combine(host, "cmd.log")));
        Assert.Contains($"Start-Process '{bundle}/02_InverterEdge/InverterEdge_V4.1.0.exe'", File.ReadAllText(Path.Combine(host, "Tasks/CheckAndStartInverterEdge.xml")));
        Assert.Contains("-like '*AnalyzingMyDrive*'", File.ReadAllText(Path.Combine(host, "Tasks/CheckAndStartAnalyzingMyDrive.xml")));  // the program's own name
        Assert.Equal(3, Directory.GetFiles(Path.Combine(host, "Tasks")).Length);
        var ran = File.ReadAllLines(Path.Combine(host, "ran.log")).Select(l => Path.GetRelativePath(bundle, l)).ToList();
        Assert.Equal(["04_MySQL/redist.exe", "08_Other/IIS.bat", "08_Other/dotnet.exe", "04_MySQL/install.bat"], ran.Take(4));
        Assert.Equal(["01_AnalyzingMyDrive/AnalyzingMyDrive.exe", "02_InverterEdge/InverterEdge_V4.1.0.exe", "05_CMS/CMS.exe"], ran.Skip(4).Order());
    }

    [Fact]
    public void LeavesWithoutChangesOnNo()
    {
        string output = Deploy("N\nx");
        Assert.Contains("does not agree", output);
        Assert.Empty(Directory.GetFileSystemEntries(host));
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(home, "Desktop")));
        Assert.False(File.Exists(Path.Combine(bundle, "04_MySQL/bin/create.txt")));
    }

    public void Dispose()
    {
        if (db != null) { db.Kill(); db.WaitForExit(); }
        Directory.Delete(dir, true);
    }
}
