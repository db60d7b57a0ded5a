using System.Diagnostics;
using System.Net;
using MySqlConnector;
using Xunit;

/// <summary>
/// Starts the built web program (004_InverterEdgeV4CoreControllers, EdgeWebServer.dll) once as a process,
/// as a user starts it, listening on 127.0.0.1:8011 from its appsettings.json; kills it at the end.
/// Use: [Collection("web")] on the test class, take WebHostFixture in the constructor, call NewClient()
/// for a client with its own session cookie, and Sql(...) to put rows in inverteredge_v4_1_0.
/// </summary>
public sealed class WebHostFixture : IDisposable
{
    public const string Url = "http://127.0.0.1:8011/";
    public const string ConnStr = "server=127.0.0.1;user=root;password=YOUR_SQL_ROOT_PASSWORD;database=inverteredge_v4_1_0";
    readonly Process web;

    public WebHostFixture()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);  // tests/bin/<Configuration>/net10.0/
        string root = dir.Parent.Parent.Parent.Parent.FullName, configuration = dir.Parent.Name;
        string bin = Path.Combine(root, "004_InverterEdgeV4CoreControllers", "bin", configuration, "net10.0");
        var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", "EdgeWebServer.dll")
        { WorkingDirectory = bin, RedirectStandardOutput = true, RedirectStandardError = true };
        web = Process.Start(start);
        web.OutputDataReceived += (_, _) => { };
        web.BeginOutputReadLine();
        string err = "";
        web.ErrorDataReceived += (_, e) => err += e.Data + "\n";
        web.BeginErrorReadLine();
        using var client = new HttpClient { BaseAddress = new Uri(Url) };
        for (int i = 0; i < 300; i++)
        {
            if (web.HasExited) throw new InvalidOperationException("web program exited: " + err);
            try { if (client.GetStringAsync("Login/HeartBeat").Result == "HBOK") return; } catch (AggregateException) { }
            Thread.Sleep(200);
        }
        Dispose();
        throw new TimeoutException("web program did not answer on " + Url);
    }

    /// <summary>A client with its own cookie container, so its own session.</summary>
    public HttpClient NewClient() =>
        new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Url) };

    public static Task<string> Post(HttpClient c, string action, params (string, string)[] form) =>
        c.PostAsync(action, new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))))
         .ContinueWith(t => t.Result.Content.ReadAsStringAsync()).Unwrap();

    /// <summary>Runs SQL on the main database; parameters are @p0, @p1, ...</summary>
    public static void Sql(string sql, params object[] values)
    {
        using var conn = new MySqlConnection(ConnStr);
        conn.Open();
        using var cmd = new MySqlCommand(sql, conn);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
        cmd.ExecuteNonQuery();
    }

    public void Dispose()
    {
        if (!web.HasExited) { web.Kill(true); web.WaitForExit(); }
    }
}

[CollectionDefinition("web")]
public class WebCollection : ICollectionFixture<WebHostFixture> { }
