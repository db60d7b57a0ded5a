// Stand-in for the OPC UA client library (OpcUaHelper.OpcUaClient over the OPC Foundation stack,
// Opc.Ua types) and the OPC UA servers it reaches (vibration modules, Simotion controllers): not
// the real library; an in-memory server registry for runs and tests. A test sets up a server with
// OpcUaClient.AddServer(url) and stores node values by node id text ("ns=2;s=General.CurrentSpeed");
// ConnectServer to a URL with nothing set up fails as a real connect does, and a server removed
// with RemoveServer drops its clients (Connected turns false, reads throw). A started program serves
// the URLs listed in the environment variable OPCUA_SERVERS (modules with no nodes).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Opc.Ua;

namespace Opc.Ua
{
    public class NodeId
    {
        readonly string text;

        public NodeId(string text) => this.text = text;

        public static implicit operator NodeId(string text) => new NodeId(text);

        public override string ToString() => text;

        public override bool Equals(object obj) => obj is NodeId other && other.text == text;

        public override int GetHashCode() => text?.GetHashCode() ?? 0;
    }

    public class DataValue
    {
        /// <summary>The node's value; null when the server has no such node.</summary>
        public object Value { get; set; }

        public override string ToString() => Value?.ToString() ?? "";
    }

    public class ReferenceDescription
    {
        public NodeId NodeId { get; set; }
        public string DisplayName { get; set; }

        public override string ToString() => DisplayName;
    }
}

// Namespaces the core names in using lines; their types are not used.
namespace Opc.Ua.Client { }
namespace Opc.Ua.Configuration { }

namespace OpcUaHelper
{
    public class OpcUaClient
    {
        /// <summary>Servers by URL ("opc.tcp://127.0.0.1:4840"), each holding node values by node id.</summary>
        public static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, object>> Servers =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, object>>();

        /// <summary>A started program (no test to set servers up) serves the URLs named in the
        /// environment variable OPCUA_SERVERS (separated by spaces, commas or semicolons), with no nodes.</summary>
        static OpcUaClient()
        {
            foreach (string url in (Environment.GetEnvironmentVariable("OPCUA_SERVERS") ?? "").Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                AddServer(url);
            }
        }

        public static ConcurrentDictionary<string, object> AddServer(string url) => Servers.GetOrAdd(url, _ => new ConcurrentDictionary<string, object>());

        public static void RemoveServer(string url) => Servers.TryRemove(url, out _);

        string url;
        ConcurrentDictionary<string, object> server;

        public bool Connected => Link != null;

        ConcurrentDictionary<string, object> Link => server != null && Servers.TryGetValue(url, out var s) && s == server ? server : null;

        ConcurrentDictionary<string, object> Session => Link ?? throw new InvalidOperationException("BadNotConnected: no session with " + url);

        public Task ConnectServer(string serverUrl)
        {
            url = serverUrl;
            server = serverUrl != null && Servers.TryGetValue(serverUrl, out var s) ? s : null;
            return server == null ? Task.FromException(new InvalidOperationException("BadNotConnected: cannot connect to " + serverUrl)) : Task.CompletedTask;
        }

        public void Disconnect() => server = null;

        public List<DataValue> ReadNodes(NodeId[] nodeIds)
        {
            var nodes = Session;
            return nodeIds.Select(id => new DataValue { Value = nodes.TryGetValue(id.ToString(), out object v) ? (v as Array)?.Clone() ?? v : null }).ToList();
        }

        /// <summary>The children of a node: the next segment (up to '.' or '/') of every stored
        /// node id that starts with the given id.</summary>
        public ReferenceDescription[] BrowseNodeReference(string nodeId)
        {
            return Session.Keys.Where(k => k.StartsWith(nodeId, StringComparison.Ordinal) && k.Length > nodeId.Length)
                .Select(k => k.Substring(nodeId.Length).Split('.', '/')[0]).Where(name => name != "").Distinct().OrderBy(name => name, StringComparer.Ordinal)
                .Select(name => new ReferenceDescription { NodeId = nodeId + name, DisplayName = name }).ToArray();
        }
    }
}
