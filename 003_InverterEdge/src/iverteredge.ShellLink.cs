using System.Runtime.InteropServices;

namespace InverterEdge部署
{
    public partial class iverteredge
    {
        /// <summary>
        /// The shell's link object (CLSID_ShellLink); it implements IShellLink and IPersistFile.
        /// </summary>
        [ComImport]
        [Guid("00021401-0000-0000-C000-000000000046")]
        private class ShellLink
        {
        }
    }
}
