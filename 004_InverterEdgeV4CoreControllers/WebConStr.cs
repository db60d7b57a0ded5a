using Microsoft.Extensions.Configuration;

namespace InverterEdgeV4Core
{
    /// <summary>
    /// Connection strings of the three databases the controllers read, from appsettings.json.
    /// </summary>
    public static class WebConStr
    {
        static readonly IConfiguration config = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build();

        public static string GetConnStr() => config.GetConnectionString("Main");
        public static string GetConnStr_cap() => config.GetConnectionString("Capacitor");
        public static string GetConnStr_DT() => config.GetConnectionString("DT");
    }
}
