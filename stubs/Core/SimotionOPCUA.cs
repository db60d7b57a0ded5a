// Stand-in for SimotionOPCUA, the maker's separate Simotion OPC UA module (not in the repository).
// OPCUAThreadMain starts no Simotion collection and reports that none runs (false).
using InverterEdgeV32netcore;
using OpcUaHelper;

namespace SimotionOPCUA
{
    public class Prgram
    {
        public class SimotionThreadStruct
        {
            public string OPCAddress;
            public string DiagAddress;
            public string CUName;
            public string UAaddress;
            public OpcUaClient opcUaClient;
        }

        public static bool OPCUAThreadMain(CheckLisence.Licesences licesences) => false;
    }
}
