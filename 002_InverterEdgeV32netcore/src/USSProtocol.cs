namespace InverterEdgeV32netcore
{
    public partial class USSProtocol
    {
        /// <summary>
        /// One USS drive behind a serial gateway (host:port), as USS.cs and CheckLisence.cs fill it.
        /// </summary>
        public class USSClientStruct
        {
            public string HostIP;
            public string HostPort;
            public string InverterType;
            public string DeviceName;
            public string InverterName;
            public string CUName;
            public PNUSS USSpro;
        }
    }
}
