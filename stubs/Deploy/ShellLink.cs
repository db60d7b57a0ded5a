// Stand-in for the Windows shell's ShellLink COM class (CLSID 00021401-0000-0000-C000-000000000046),
// which the deploy tool (003_InverterEdge) creates for its .lnk shortcuts. Outside Windows there is no
// shell: this link keeps its target, working folder and description and saves/loads them as a plain
// text file (key=value lines) at the link's path.
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace InverterEdge部署
{
    public partial class iverteredge
    {
        private class ShellLink : ShortcutManager.IShellLink, AutoStart.IShellLink, AutoStartAnlyzation.IShellLink, CMSStart.IShellLink, IPersistFile
        {
            private string path = "", workingDirectory = "", description = "";

            public void SetPath(string pszFile) => path = pszFile ?? "";
            public void SetWorkingDirectory(string pszDir) => workingDirectory = pszDir ?? "";
            public void SetDescription(string pszName) => description = pszName ?? "";
            public void GetPath(StringBuilder pszFile, int cchMaxPath, IntPtr pfd, int fFlags) => Fill(pszFile, path, cchMaxPath);
            public void GetWorkingDirectory(StringBuilder pszDir, int cchMaxPath) => Fill(pszDir, workingDirectory, cchMaxPath);
            public void GetDescription(StringBuilder pszName, int cchMaxName) => Fill(pszName, description, cchMaxName);
            private static void Fill(StringBuilder sb, string value, int max) => sb.Clear().Append(value.Length < max ? value : value.Substring(0, Math.Max(0, max - 1)));

            public void Save(string pszFileName, bool fRemember)
            {
                File.WriteAllLines(pszFileName, new[] { "Target=" + path, "WorkingDirectory=" + workingDirectory, "Description=" + description });
            }

            public void Load(string pszFileName, int dwMode)
            {
                var values = File.ReadAllLines(pszFileName).Select(l => l.Split('=', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
                path = values["Target"]; workingDirectory = values["WorkingDirectory"]; description = values["Description"];
            }

            // Not called by the tool.
            public void GetCurFile(out string ppszFileName) => throw new NotSupportedException();
            public void GetClassID(out Guid pClassID) => throw new NotSupportedException();
            public int IsDirty() => throw new NotSupportedException();
            public void SaveCompleted(string pszFileName) => throw new NotSupportedException();
            public void GetIDList(out IntPtr ppidl) => throw new NotSupportedException();
            public void SetIDList(IntPtr pidl) => throw new NotSupportedException();
            public void GetArguments(StringBuilder pszArgs, int cchMaxPath) => throw new NotSupportedException();
            public void SetArguments(string pszArgs) => throw new NotSupportedException();
            public void GetHotkey(out short pwHotkey) => throw new NotSupportedException();
            public void SetHotkey(short wHotkey) => throw new NotSupportedException();
            public void GetShowCmd(out int piShowCmd) => throw new NotSupportedException();
            public void SetShowCmd(int iShowCmd) => throw new NotSupportedException();
            public void GetIconLocation(StringBuilder pszIconPath, int cchIconPath, out int piIcon) => throw new NotSupportedException();
            public void SetIconLocation(string pszIconPath, int iIcon) => throw new NotSupportedException();
            public void SetRelativePath(string pszPathRel, int dwReserved) => throw new NotSupportedException();
            public void Resolve(IntPtr hwnd, int fFlags) => throw new NotSupportedException();
        }
    }
}
