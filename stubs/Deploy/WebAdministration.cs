// Stand-in for Microsoft.Web.Administration (IIS's configuration API, Windows only and not on NuGet),
// used by the deploy tool (003_InverterEdge) for its app pool, its site and the site's httpLogging section.
// IIS's configuration is kept in one XML file, applicationHost.config, in the folder named by the
// environment variable DEPLOY_HOST_DIR (default: the current folder); the cmd.exe stand-in's
// `appcmd add site` writes its <site> elements into the same file.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ManagedPipelineMode { Integrated, Classic }

    public sealed class ServerManager : IDisposable
    {
        internal static string ConfigPath => Path.Combine(Environment.GetEnvironmentVariable("DEPLOY_HOST_DIR") is { Length: > 0 } d ? d : Directory.GetCurrentDirectory(), "applicationHost.config");
        internal readonly XDocument Doc = File.Exists(ConfigPath) ? XDocument.Load(ConfigPath) : new XDocument(new XElement("configuration"));

        public ApplicationPoolCollection ApplicationPools => new(this);
        public SiteCollection Sites => new(this);
        internal XElement Find(string kind, string name, string key = "name") => Doc.Root.Elements(kind).FirstOrDefault(e => (string)e.Attribute(key) == name);

        public Configuration GetWebConfiguration(string siteName) => new(this, siteName);
        public void CommitChanges() => Doc.Save(ConfigPath);
        public void Dispose() { }
    }

    public sealed class ApplicationPoolCollection
    {
        private readonly ServerManager manager;
        internal ApplicationPoolCollection(ServerManager manager) => this.manager = manager;
        public ApplicationPool this[string name] => manager.Find("applicationPool", name) is XElement e ? new ApplicationPool(e) : null;

        public ApplicationPool Add(string name)
        {
            var e = new XElement("applicationPool", new XAttribute("name", name));
            manager.Doc.Root.Add(e);
            return new ApplicationPool(e);
        }
    }

    public sealed class ApplicationPool
    {
        private readonly XElement element;
        internal ApplicationPool(XElement element) => this.element = element;
        public string ManagedRuntimeVersion { set => element.SetAttributeValue("managedRuntimeVersion", value); }
        public ManagedPipelineMode ManagedPipelineMode { set => element.SetAttributeValue("managedPipelineMode", value); }
        public bool Enable32BitAppOnWin64 { set => element.SetAttributeValue("enable32BitAppOnWin64", value); }
    }

    public sealed class SiteCollection
    {
        private readonly ServerManager manager;
        internal SiteCollection(ServerManager manager) => this.manager = manager;
        public Site this[string name] => manager.Find("site", name) != null ? new Site() : null;
    }

    public sealed class Site { }

    /// <summary>The configuration of one site: its sections live under &lt;location path="site"&gt;.</summary>
    public sealed class Configuration
    {
        private readonly ServerManager manager;
        private readonly string siteName;
        internal Configuration(ServerManager manager, string siteName) { this.manager = manager; this.siteName = siteName; }

        public ConfigurationSection GetSection(string sectionPath)
        {
            XElement location = manager.Find("location", siteName, "path");
            if (location == null) manager.Doc.Root.Add(location = new XElement("location", new XAttribute("path", siteName)));
            XElement e = location;
            foreach (string part in sectionPath.Split('/'))
            {
                XElement child = e.Element(part);
                if (child == null) e.Add(child = new XElement(part));
                e = child;
            }
            return new ConfigurationSection(e);
        }
    }

    public sealed class ConfigurationSection
    {
        private readonly XElement element;
        internal ConfigurationSection(XElement element) => this.element = element;
        public object this[string attributeName] { set => element.SetAttributeValue(attributeName, value); }
    }
}
