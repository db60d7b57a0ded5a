using System.Diagnostics;
using MySql.Data.MySqlClient;
using Xunit;

// The core program (002) started as the README starts it: it must reach the licence check, log it and
// stay there (no key can pass the stand-in cipher), without crashing.
public class CoreStartTests
{
    const string Db = "server=127.0.0.1;user=root;password=YOUR_SQL_ROOT_PASSWORD;database=inverteredge_v4_1_0";

    static int Sql(string sql, params (string, object)[] ps)
    {
        using var c = new MySqlConnection(Db);
        c.Open();
        using var cmd = new MySqlCommand(sql, c);
        foreach (var (n, v) in ps) cmd.Parameters.AddWithValue(n, v);
        return Convert.ToInt32(cmd.ExecuteScalar() ?? 0);
    }

    [Fact]
    public void CoreStartsAndWaitsAtLicenceCheck()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
        string config = dir.Parent.Name, root = dir.FullName;
        while (!File.Exists(Path.Combine(root, "Program.sln"))) root = Path.GetDirectoryName(root);
        string log = $"/mnt/InverterEdge/20_log/Data_{DateTime.Now:yyyyMMdd}.txt";
        long start = File.Exists(log) ? new FileInfo(log).Length : 0;
        int id = Sql("INSERT INTO licensekey (keystring, isvalidate) VALUES (@k, '0'); SELECT LAST_INSERT_ID();", ("@k", "CoreStartTests-not-a-key"));
        // in its own PID namespace: it ends every other process whose name contains InverterEdge
        var p = Process.Start(new ProcessStartInfo("unshare", $"--pid --fork --kill-child --mount-proc dotnet 002_InverterEdgeV32netcore/bin/{config}/net10.0/InverterEdgeNetCore.dll")
            { WorkingDirectory = root });
        try
        {
            string text = "";
            for (int i = 0; i < 120 && !text.Contains("读取授权有误"); i++)
            {
                Thread.Sleep(500);
                if (!File.Exists(log)) continue;
                using var fs = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                fs.Seek(start, SeekOrigin.Begin);
                text = new StreamReader(fs).ReadToEnd();
            }
            Assert.Contains("inverteredge_v4_1_0", text);
            Assert.Contains("开始读取授权", text);
            Assert.Contains("读取授权有误", text);
            Thread.Sleep(2000);
            Assert.False(p.HasExited);
            Assert.DoesNotContain("SN正确", text);
        }
        finally
        {
            p.Kill();
            p.WaitForExit();
            Sql("DELETE FROM licensekey WHERE id = @id", ("@id", id));
        }
    }
}
