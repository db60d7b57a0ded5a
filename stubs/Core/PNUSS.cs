// Stand-in for USSProtocol.PNUSS, the client of a USS serial gateway at host:port and the drive
// behind it (nested in the core's class USSProtocol, as `using static ...USSProtocol` names it):
// not the real library; an in-memory device for runs and tests. A test sets up a drive
// with PNUSS.AddDrive(host, port) and presets its parameters (number, index) -> value text; every
// answer is built from those parameters (SINAMICS numbering, as the S7 path of the core reads
// them); a parameter never set reads "0". With no drive at host:port (or after RemoveDrive or
// DisconnectDevice) IsConnected() is false and every slot answers "F2", the lost-link mark USS.cs
// checks; a request the drive cannot parse answers "F1".
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace InverterEdgeV32netcore
{
    public partial class USSProtocol
    {
        public class PNUSS
        {
            /// <summary>Drives by "host:port", each holding parameter values by (number, index).</summary>
            public static readonly ConcurrentDictionary<string, ConcurrentDictionary<(int No, int Index), string>> Drives =
                new ConcurrentDictionary<string, ConcurrentDictionary<(int No, int Index), string>>();

            public static ConcurrentDictionary<(int No, int Index), string> AddDrive(string host, int port) =>
                Drives.GetOrAdd(host + ":" + port, _ => new ConcurrentDictionary<(int No, int Index), string>());

            public static void RemoveDrive(string host, int port) => Drives.TryRemove(host + ":" + port, out _);

            // Slot lists: "no" or "no[index]"; "-" is a slot the table keeps that the drive has no parameter for (reads "0").
            static readonly string Asset = "203 200 300 301 304 305 307 310 311 400 964[0] 964[1] 964[2] 964[3] 964[4] 964[5] 964[6] 964[7]";
            static readonly string AssetDCM = "50101 50100 50102 400";
            static readonly string Fixed = "296 297 18 251 252 650 651 39 207 67 305 333 1084 1087 1530 1531 1538 1539 2002 2003 1800 210 9976";
            static readonly string FixedSE70 = "296 297 18 251 252 650 651 39 207 67 305 333 1084 1087 1530 1531 1538 1539 2002 2003 115 1800 210 9976";
            static readonly string FixedDCM = "50351 50352 9976 50960 50961 - - - 50067 50072[1] 50100 - 52181 52182 - - 52143 52144 2002 2003 - - 50078 18";
            static readonly string P500 = "505 2000 2002 2003 2004";
            static readonly string Real = "2 2131 2132 898 899 70 62 63 68 31 33 37[3] 35 37 32 76 78 251 37 207 305 1801 39[1] 39[2]";
            static readonly string RealDCM = "2 2131 2132 898 899 50015 60 63 68 52141 80 50012 32 50036 50019 50960 50072[1] 50100 50013";
            static readonly string CU = "2 2131 2132 9976";
            static readonly string LastFaultSummary = "945 948 2130 2122 2123 2145 952 2111";
            static readonly int[] FaultColumns = { 945, 949, 948, 2130, 2109, 2136, 3120, 3122 };
            static readonly int[] AlarmColumns = { 2122, 2124, 2123, 2145, 2125, 2146, 3121, 3123 };

            readonly string key;
            ConcurrentDictionary<(int No, int Index), string> drive;

            public PNUSS(string type, string ip, string port)
            {
                key = ip + ":" + port;
                drive = Drives.TryGetValue(key, out var d) ? d : null;
            }

            ConcurrentDictionary<(int No, int Index), string> Link => drive != null && Drives.TryGetValue(key, out var d) && d == drive ? drive : null;

            public bool IsConnected() => Link != null;

            public void DisconnectDevice() => drive = null;

            string Get(int no, int index)
            {
                var d = Link;
                if (d == null) return "F2";
                Thread.Sleep(2);  // a request and its answer on the serial bus take time (about 2 ms at 115200 baud)
                return no < 0 ? "0" : d.TryGetValue((no, index), out string v) ? v : "0";
            }

            string[] Slots(string list) => list.Split(' ').Select(s =>
            {
                if (s == "-") return Get(-1, 0);
                int b = s.IndexOf('[');
                return b < 0 ? Get(int.Parse(s), 0) : Get(int.Parse(s[..b]), int.Parse(s[(b + 1)..^1]));
            }).ToArray();

            // entries x columns, entry-major (fault history) or column-major (alarm history)
            string[] Table(int[] columns, int entries, bool columnMajor) => columnMajor
                ? columns.SelectMany(c => Enumerable.Range(0, entries).Select(e => Get(c, e))).ToArray()
                : Enumerable.Range(0, entries).SelectMany(e => columns.Select(c => Get(c, e))).ToArray();

            /// <summary>Order number parts, motor data, r0964[0..7] (DCM: its motor data).</summary>
            public string[] AssetInfo(string type) => Slots(type == "DCM" ? AssetDCM : Asset);

            public string[] FixedParameter(string type) => Slots(Fixed);

            public string[] FixedParameterSE70() => Slots(FixedSE70);

            public string[] FixedParameterDCM() => Slots(FixedDCM);

            /// <summary>p0505 (unit system) and the reference values p2000, p2002, p2003, p2004.</summary>
            public string[] ParameterP500(string type) => Slots(P500);

            public string[] RealTimeData(string type) => Slots(type == "DCM" ? RealDCM : Real);

            public string[] CUData(string type) => Slots(CU);

            /// <summary>Drive clock [ms, day]: r2114 on a G120, r3102 otherwise.</summary>
            public string[] CUTime(string type) => Slots(type == "G120" ? "2114[0] 2114[1]" : "3102[0] 3102[1]");

            /// <summary>Latest fault code/time ms/day, latest alarm code/time ms/day, fault and alarm counters.</summary>
            public string[] LastFaultPro(string type) => Slots(LastFaultSummary);

            /// <summary>First fault code of the fault cases 0..6 (r0945[0, 8, …, 48]), then their r0948 times.</summary>
            public string[] LastFault(string type) =>
                Enumerable.Range(0, 7).Select(i => Get(945, 8 * i)).Concat(Enumerable.Range(0, 7).Select(i => Get(948, 8 * i))).ToArray();

            /// <summary>Fault history entries 0..count-1, 8 values each: code, value, come ms, come day, go ms, go day, r3120, r3122.</summary>
            public string[] FaultToRecord(int count, string type) => Table(FaultColumns, count, false);

            /// <summary>Alarm history entries 0..count-1 as 8 columns of count values: code, value, come ms, come day, go ms, go day, r3121, r3123.</summary>
            public string[] LastAlarm(int count, string type) => Table(AlarmColumns, count, true);

            /// <summary>Active faults: r0947[0..7] then r0949[0..7].</summary>
            public string[] FaultCurrent(string type) => Table(new[] { 947, 949 }, 8, true);

            public string[] ReadParameters(string[] numbers, string[] indexes, string type) =>
                numbers.Select((n, k) => ReadSingleParameter(n, "1", k < indexes.Length ? indexes[k] : "0")).ToArray();

            /// <summary>One parameter value; the drive address is that of the one drive behind the gateway.</summary>
            public string ReadSingleParameter(string number, string address, string index)
            {
                if (Link == null) return "F2";
                return Parse(number, index, out int no, out int ix) ? Get(no, ix) : "F1";
            }

            /// <summary>"1" when the drive took the value.</summary>
            public string WriteParameters(string number, string index, string value)
            {
                var d = Link;
                if (d == null) return "F2";
                if (!Parse(number, index, out int no, out int ix) || value == null) return "F1";
                d[(no, ix)] = value.Trim();
                return "1";
            }

            static bool Parse(string number, string index, out int no, out int ix)
            {
                ix = 0;
                return int.TryParse(number?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out no) && no >= 0
                    && (string.IsNullOrWhiteSpace(index) || int.TryParse(index.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out ix)) && ix >= 0;
            }
        }
    }
}
