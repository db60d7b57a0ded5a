/*
 * Installs and starts a set of desktop programs, their MySQL databases and an IIS-hosted web
 * folder, working from a numbered folder layout next to the executable, with Main driving every
 * step. Main first ends matching running processes. It then finds the last matching executable in
 * each numbered subfolder and stores the paths in static fields, which the nested shortcut
 * classes, the task-scheduling code and the launch steps read later. After the licence text is
 * paged and accepted, Main writes a schema script and decrypts an SQL dump. It then runs the
 * bundled setup programs and imports the databases through cmd and the mysql client. Finally it
 * creates the IIS pool, site, firewall rule and daily tasks, and launches the programs. The nested
 * classes wrap shell-link COM calls for creating shortcuts and repeat the same cmd and MySQL
 * helpers.
 */
using Microsoft.Win32.TaskScheduler;
using Microsoft.Web.Administration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Packaging;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using System.IO;
using System.Globalization;
using System.Collections;

namespace InverterEdge部署
{
    public partial class iverteredge
    {
        private partial class ShortcutManager
        {
            /// <summary>
            /// Declares the shell-link COM interface for managed code. With InterfaceIsIUnknown
            /// each member maps to a vtable slot by position, so these declarations must keep their
            /// order; removing or reordering one makes every later call land on the wrong native
            /// method.
            /// </summary>
            [ComImport]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            [Guid("000214F9-0000-0000-C000-000000000046")]
            internal interface IShellLink
            {
                /// <summary>
                /// Getter methods fill a caller-allocated StringBuilder whose capacity is passed
                /// alongside it, and LPWStr marshals every string as UTF-16.
                /// </summary>
                void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, IntPtr pfd, int fFlags);
                void GetIDList(out IntPtr ppidl);
                void SetIDList(IntPtr pidl);
                void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cchMaxName);
                void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
                void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cchMaxPath);
                void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
                void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cchMaxPath);
                void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
                void GetHotkey(out short pwHotkey);
                void SetHotkey(short wHotkey);
                void GetShowCmd(out int piShowCmd);
                void SetShowCmd(int iShowCmd);
                void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cchIconPath, out int piIcon);
                void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
                void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
                void Resolve(IntPtr hwnd, int fFlags);
                void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
            }

            /// <summary>
            /// Resolved on every access to the current user's Startup folder; Windows opens links
            /// placed there when that user logs on.
            /// </summary>
            private string SystemStartPath
            {
                get
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.Startup);
                }
            }

            private string DesktopPath
            {
                get
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                }
            }

            /// <summary>
            /// Builds one link object that points at appPath, with the executable's folder as
            /// working directory, and saves that same object twice: to the desktop and to Startup,
            /// both as shortcutName plus .lnk. CreateIfNotExists skips any path that already
            /// exists, so nothing is overwritten.
            /// </summary>
            private void CreateShortcut(string shortcutName, string appPath, string description)
            {
                var shellLink = (IShellLink)new ShellLink();
                shellLink.SetDescription(description);
                shellLink.SetPath(appPath);
                // Path.GetDirectoryName keeps only the folder part, e.g. C:\Suite\05_CMS for
                // C:\Suite\05_CMS\CMS.exe, so the program starts with its own folder as current
                // directory.
                string workingDirectory = Path.GetDirectoryName(appPath);
                shellLink.SetWorkingDirectory(workingDirectory);

                // The same COM object also exposes IPersistFile, which writes the settings made
                // above into a .lnk file; all settings must be in place before either Save call.
                var persistFile = (System.Runtime.InteropServices.ComTypes.IPersistFile)shellLink;

                string desktopShortcutPath = Path.Combine(DesktopPath, $"{shortcutName}.lnk");
                string systemStartShortcutPath = Path.Combine(SystemStartPath, $"{shortcutName}.lnk");

                CreateIfNotExists(desktopShortcutPath, persistFile);
                CreateIfNotExists(systemStartShortcutPath, persistFile);
            }


            /// <summary>
            /// Saves only when no file exists at shortcutPath, so an existing link is left as it
            /// is, even one pointing elsewhere. A save failure is printed and does not stop the
            /// second shortcut.
            /// </summary>
            private void CreateIfNotExists(string shortcutPath, System.Runtime.InteropServices.ComTypes.IPersistFile file)
            {
                if (!File.Exists(shortcutPath))
                {
                    try
                    {
                        // Passing false for fRemember saves a copy without making this path the
                        // object's current file, so the same object can be saved again to the
                        // second folder.
                        file.Save(shortcutPath, false);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"创建快捷方式 {shortcutPath} 时出错: {ex.Message}");
                    }
                }
            }

            /// <summary>
            /// Creates desktop and Startup links for the three programs whose paths Main stores in
            /// InverterEdgeStart, AnalyzingMyDrive and CMS. Main must set those static fields
            /// first; a null field interpolates as an empty string and the link gets an empty
            /// target.
            /// </summary>
            public void CreateRequiredShortcuts()
            {
                // 目标路径和描述信息的数据列表
                List<string> dataList = new List<string>
    {
        $"InverterEdge|{InverterEdgeStart}|InverterEdge Description",
        $"AnalyzingMyDrive|{AnalyzingMyDrive}|AnalyzingMyDrive Description",
        $"CMS|{CMS}|CMS Description",
    };

                foreach (string dataItem in dataList)
                {
                    // Each entry is split on '|' into name, path and description, so none of the
                    // three may contain that character. For example,
                    // 'CMS|C:\Suite\05_CMS\CMS.exe|CMS Description' gives the name CMS, that path
                    // and that description, producing CMS.lnk in both folders.
                    string[] parts = dataItem.Split('|');
                    string shortcutName = parts[0];
                    string appPath = parts[1];
                    string description = parts[2];

                    CreateShortcut(shortcutName, appPath, description);
                }
            }

        }
        private partial class AutoStart
        {
            /// <summary>
            /// 系统启动目录
            /// </summary>
            private string systemStartPath
            {
                get
                {
                    //系统启动目录
                    string StartPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);

                    return StartPath;
                }
            }

            /// <summary>
            /// 快捷方式相关名称
            /// </summary>
            private const string QuickName = "InverterEdge";

            /// <summary>
            /// 完整路径represent_application_all_path
            /// </summary>
            private string appAllPath
            {
                // Starts from the path Main stored in InverterEdgeStart and removes every
                // '.vshost' occurrence, e.g. C:\Suite\App.vshost.exe becomes C:\Suite\App.exe;
                // other paths pass through unchanged.
                get
                {
                    string path = InverterEdgeStart;
                    if (path.Contains(".vshost"))
                    {
                        path = path.Replace(".vshost", "");
                    }
                    return path;
                }
            }
            /// <summary>
            /// 桌面路径
            /// </summary>
            private string desktopPath
            {
                get
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                }
            }

            /// <summary>
            /// Same declaration as in ShortcutManager. Each nested class keeps its own copy, so any
            /// change to the member order has to be made in all of them.
            /// </summary>
            [ComImport]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            [Guid("000214F9-0000-0000-C000-000000000046")]
            internal interface IShellLink
            {
                void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, IntPtr pfd, int fFlags);
                void GetIDList(out IntPtr ppidl);
                void SetIDList(IntPtr pidl);
                void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cchMaxName);
                void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
                void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cchMaxPath);
                void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
                void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cchMaxPath);
                void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
                void GetHotkey(out short pwHotkey);
                void SetHotkey(short wHotkey);
                void GetShowCmd(out int piShowCmd);
                void SetShowCmd(int iShowCmd);
                void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cchIconPath, out int piIcon);
                void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
                void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
                void Resolve(IntPtr hwnd, int fFlags);
                void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
            }
            /// <summary>
            /// 设置当前应用程序开机自启动
            /// </summary>
            /// <param name="autostart">是否开机自启动</param>
            /// <param name="desktop">是否在桌面创建快捷方式</param>
            public void SetMeAutoStart(bool autostart = true, bool desktop = true)
            {
                // With autostart on, at most one Startup link for this program is kept. With two
                // or more matches, every entry after the first is deleted; with none, one is
                // created; exactly one is left alone.
                if (autostart)
                {
                    //读取该地址下包含该软件名称的快捷方式

                    List<string> quickList = GetQuickFromFolder(systemStartPath, appAllPath);
                    quickList = quickList.Where(path => Path.GetFileNameWithoutExtension(path).Contains(QuickName)).ToList();

                    //如果快捷方式不为空，要么本机路径已经更改，要么安装版和绿色版混存，判断该路径下有几个快捷方式，如果大于2个，则说明同时存在绿色版和安装版，需要删除一个；如果还有快捷方式(<=2&&>=1)，需要验证快捷
                    //方式内的路径是否指向自己

                    string? s = "Inverter" + quickList + quickList.Count.ToString();
                    Console.WriteLine(s);
                    if (quickList.Count >= 2)
                    {

                        // Starting at index 1 keeps the first match; with three matches, indexes 1
                        // and 2 are deleted.
                        for (int i = 1; i < quickList.Count; i++)
                        {
                            DeleteFile(quickList[i]);
                        }

                    }
                    else if (quickList.Count < 1)
                    {
                        //只有小于1的时候才创建，不能重复创建
                        CreatShortcut(systemStartPath, QuickName, appAllPath, QuickName);
                    }
                }
                else
                {
                    //清除快捷方式

                    List<string> QuickList = GetQuickFromFolder(systemStartPath, appAllPath);
                    // With autostart off, every matching entry found in Startup is deleted.
                    if (QuickList.Count > 0)
                    {
                        for (int i = 0; i < QuickList.Count; i++)
                        {
                            DeleteFile(QuickList[i]);
                        }
                    }

                }

                // The desktop link is handled regardless of the autostart choice.
                if (desktop)
                {

                    CreateDesktopQuick();

                }


            }
            /// <summary>
            /// 获取文件夹中指向目标程序的快捷方式
            /// </summary>
            private List<string> GetQuickFromFolder(string directory, string targetPath)
            {
                // Lists the .lnk files directly inside directory, not in subfolders, and keeps
                // those whose target from GetAppPathFromQuick equals targetPath. The == comparison
                // is ordinal and case-sensitive, so C:\Suite\a.exe and c:\suite\a.exe do not
                // match.
                List<string> paths = new();
                //获取文件中.lnk文件
                string[] files = Directory.GetFiles(directory, "*.lnk");
                // Directory.GetFiles returns an empty array when nothing matches, so this early
                // return covers a folder with no links.
                if (files == null || files.Length < 1) return paths; ;
                string prefix = QuickName;
                for (int i = 0; i < files.Length; i++)
                {

                    if (GetAppPathFromQuick(files[i]) == targetPath)
                    {
                        paths.Add(prefix + files[i]);
                    }
                }
                return paths;
            }

            /// <summary>
            /// 获取快捷方式的目标路径
            /// </summary>
            /// <param name="shortcutPath">快捷方式的路径</param>
            /// <returns>快捷方式指向的目标路径，如果无法获取则返回 null</returns>
            private string GetAppPathFromQuick(string shortcutPath)
            {
                try
                {
                    // Any exception while opening or reading ends in the catch and yields null.
                    // Null never equals a non-null targetPath, so such a file is not counted by
                    // GetQuickFromFolder.
                    using (Package shortcut = Package.Open(shortcutPath, FileMode.Open, FileAccess.Read))
                    {
                        using (var stream = shortcut.GetPart(new Uri("/CurrentDocument.target", UriKind.Relative)).GetStream())
                        {
                            using (var reader = new BinaryReader(stream))
                            {
                                // Reads a 16-bit length at offset 20 of the part and decodes that
                                // many bytes as UTF-16; ReadBytes returns fewer bytes without
                                // throwing if the part is shorter.
                                reader.BaseStream.Seek(20, SeekOrigin.Begin);
                                ushort pathLength = reader.ReadUInt16();
                                byte[] pathBytes = reader.ReadBytes(pathLength);
                                return Encoding.Unicode.GetString(pathBytes);
                            }
                        }
                    }
                }
                catch
                {
                    return null; // 获取失败，快捷方式可能已损坏或被修改
                }
            }
            /// <summary>
            /// 删除指定的文件或文件夹
            /// </summary>
            /// <param name="path"></param>
            private void DeleteFile(string path)
            {
                if (File.GetAttributes(path) == FileAttributes.Directory)
                {
                    Directory.Delete(path, true);
                }
                else
                {
                    File.Delete(path);
                }
            }

            /// <summary>
            /// 创建桌面快捷方式
            /// </summary>
            private void CreateDesktopQuick()
            {
                // Creates the desktop link only when InverterEdge.lnk is absent, which is the name
                // CreatShortcut builds from QuickName. A link already on the desktop is kept even
                // if it points elsewhere.
                if (!File.Exists(Path.Combine(desktopPath, "InverterEdge.lnk")))
                {
                    CreatShortcut(desktopPath, QuickName, appAllPath, QuickName);
                }

            }

            /// <summary>
            /// 指定目标位置地址，创建快捷方式
            /// </summary>
            /// <param name="desktopPath">创建的目标文件夹</param>
            /// <param name="quickname">快捷方式名称</param>
            /// <param name="apppath">引用的应用程序路径</param>
            /// <param name="description">描述信息</param>
            private void CreatShortcut(string desktopPath, string quickname, string apppath, string description)
            {

                // Unlike ShortcutManager.CreateIfNotExists, this deletes any existing file of the
                // same name and always saves, so the target and working directory are reset to the
                // current values.
                IShellLink link = (IShellLink)new ShellLink();

                link.SetDescription(description);
                link.SetPath(apppath);
                string workingDirectory = Path.GetDirectoryName(apppath);
                link.SetWorkingDirectory(workingDirectory);
                var file = (System.Runtime.InteropServices.ComTypes.IPersistFile)link;
                string desktop = Path.Combine(desktopPath, quickname + ".lnk");
                if (File.Exists(desktop)) File.Delete(desktop);
                file.Save(desktop, false);

            }
            /// <summary>
            /// Runs command in a hidden cmd.exe fed through standard input. '&amp;exit' is appended
            /// so that cmd ends after the last line and ReadToEnd can return. Standard error is
            /// always printed, standard output only when command is exactly 'ipconfig', and any
            /// exception is printed instead of thrown.
            /// </summary>
            public void CMD(string command)
            {
                try
                {
                    // 创建一个新的进程
                    Process cmdProcess = new Process();

                    // 设置进程的启动信息
                    cmdProcess.StartInfo.FileName = "cmd.exe";
                    cmdProcess.StartInfo.UseShellExecute = false;
                    cmdProcess.StartInfo.RedirectStandardInput = true;
                    cmdProcess.StartInfo.RedirectStandardOutput = true;
                    cmdProcess.StartInfo.RedirectStandardError = true;
                    cmdProcess.StartInfo.CreateNoWindow = true;

                    // 启动进程
                    cmdProcess.Start();

                    // 在进程的标准输入中输入命令
                    cmdProcess.StandardInput.WriteLine(command + "&exit");

                    // 清除标准输入缓冲区
                    cmdProcess.StandardInput.AutoFlush = true;

                    // 读取命令行输出
                    var errors = cmdProcess.StandardError.ReadToEndAsync();
                    string output = cmdProcess.StandardOutput.ReadToEnd();

                    Console.WriteLine(errors.Result);
                    // 等待进程执行完成
                    cmdProcess.WaitForExit();

                    // 关闭进程
                    cmdProcess.Close();

                    // 打印输出结果
                    if (command == "ipconfig")
                    {
                        Console.WriteLine(output);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            /// <summary>
            /// Opens a root connection to the local server on port 3306, with SQLname as the
            /// default database, and runs a CREATE TABLE that names Sheetname as a backtick-quoted
            /// identifier. Any failure is swallowed, and finally always disposes the connection.
            /// </summary>
            public static void CreatNewTable(string SQLname, string Sheetname)
            {


                string password = "YOUR_SQL_ROOT_PASSWORD";
                MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection("server=localhost;port=3306;user=root;password='" + password + "'; database='" + SQLname + "';");
                try
                {
                    conn.Open();
                    // Doubling each backtick keeps Sheetname inside the quoted identifier, e.g.
                    // a`b becomes `a``b`.
                    MySql.Data.MySqlClient.MySqlCommand myCmd = new MySql.Data.MySqlClient.MySqlCommand("CREATE TABLE `" + Sheetname.Replace("`", "``") + "` (id INT PRIMARY KEY AUTO_INCREMENT, name VARCHAR(255))", conn);
                    myCmd.ExecuteNonQuery();
                    conn.Close();
                }
                catch (Exception)
                {
                    conn.Close();
                }
                finally
                {
                    if (conn != null)
                        conn.Dispose();
                }
            }




        }

        private partial class AutoStartAnlyzation
        {
            /// <summary>
            /// 系统启动目录
            /// </summary>
            private string systemStartPath
            {
                get
                {
                    //系统启动目录
                    string StartPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);

                    return StartPath;
                }
            }

            /// <summary>
            /// 快捷方式相关名称
            /// </summary>
            private const string QuickName = "AnalyzingMyDrive";

            /// <summary>
            /// 完整路径represent_application_all_path
            /// </summary>
            private string appAllPath
            {
                // Same as AutoStart.appAllPath, but starting from the AnalyzingMyDrive field.
                get
                {
                    string path = AnalyzingMyDrive;
                    if (path.Contains(".vshost"))
                    {
                        path = path.Replace(".vshost", "");
                    }
                    return path;
                }
            }
            /// <summary>
            /// 桌面路径
            /// </summary>
            private string desktopPath
            {
                get
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                }
            }

            /// <summary>
            /// Third copy of the shell-link declaration; its member order must match the other two.
            /// </summary>
            [ComImport]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            [Guid("000214F9-0000-0000-C000-000000000046")]
            internal interface IShellLink
            {
                void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, IntPtr pfd, int fFlags);
                void GetIDList(out IntPtr ppidl);
                void SetIDList(IntPtr pidl);
                void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cchMaxName);
                void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
                void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cchMaxPath);
                void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
                void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cchMaxPath);
                void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
                void GetHotkey(out short pwHotkey);
                void SetHotkey(short wHotkey);
                void GetShowCmd(out int piShowCmd);
                void SetShowCmd(int iShowCmd);
                void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cchIconPath, out int piIcon);
                void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
                void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
                void Resolve(IntPtr hwnd, int fFlags);
                void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
            }
            /// <summary>
            /// 设置当前应用程序开机自启动
            /// </summary>
            /// <param name="autostart">是否开机自启动</param>
            /// <param name="desktop">是否在桌面创建快捷方式</param>
            public void SetMeAutoStart(bool autostart = true, bool desktop = true)
            {
                // Same keep-one rule as AutoStart.SetMeAutoStart, with extra console output of the
                // match count and the matched entries.
                if (autostart)
                {
                    List<string> quickList = GetShortcutPathsInFolder(systemStartPath, appAllPath);

                    //如果快捷方式不为空，要么本机路径已经更改，要么安装版和绿色版混存，判断该路径下有几个快捷方式，如果大于2个，则说明同时存在绿色版和安装版，需要删除一个；如果还有快捷方式(<=2&&>=1)，需要验证快捷
                    //方式内的路径是否指向自己

                    Console.WriteLine("any" + quickList.Count.ToString() + string.Join(", ", quickList));
                    if (quickList.Count >= 2)
                    {

                        for (int i = 1; i < quickList.Count; i++)
                        {
                            DeleteFile(quickList[i]);
                        }
                        Console.WriteLine("不应该删除啊" + quickList.Count.ToString());
                    }
                    else if (quickList.Count < 1)
                    {
                        //只有小于1的时候才创建，不能重复创建
                        Console.WriteLine("为啥不创建" + systemStartPath + QuickName);
                        CreateShortcut(systemStartPath, QuickName, appAllPath, QuickName);
                    }
                }
                else
                {
                    //清除快捷方式

                    List<string> QuickList = GetShortcutPathsInFolder(systemStartPath, appAllPath);
                    if (QuickList.Count > 0)
                    {
                        for (int i = 0; i < QuickList.Count; i++)
                        {
                            DeleteFile(QuickList[i]);
                        }
                    }

                }

                if (desktop)
                {

                    CreateDesktopQuick();

                }


            }
            /// <summary>
            /// 获取文件夹中指向目标程序的快捷方式
            /// </summary>
            private List<string> GetShortcutPathsInFolder(string directory, string targetPath)
            {
                // Same matching as AutoStart.GetQuickFromFolder: top-level .lnk files whose target
                // string equals targetPath exactly.
                List<string> paths = new List<string>();

                // 获取文件夹中的所有快捷方式文件
                string[] files = Directory.GetFiles(directory, "*.lnk");

                if (files == null || files.Length < 1) return paths;

                string prefix = QuickName;
                for (int i = 0; i < files.Length; i++)
                {
                    if (GetAppPathFromQuick(files[i]) == targetPath)
                    {
                        paths.Add(prefix + files[i]);
                    }

                }
                return paths;
            }
            /// <summary>
            /// 获取快捷方式的目标路径
            /// </summary>
            /// <param name="shortcutPath">快捷方式的路径</param>
            /// <returns>快捷方式指向的目标路径，如果无法获取则返回 null</returns>
            private string GetAppPathFromQuick(string shortcutPath)
            {
                try
                {
                    using (Package shortcut = Package.Open(shortcutPath, FileMode.Open, FileAccess.Read))
                    {
                        using (var stream = shortcut.GetPart(new Uri("/CurrentDocument.target", UriKind.Relative)).GetStream())
                        {
                            using (var reader = new BinaryReader(stream))
                            {
                                reader.BaseStream.Seek(20, SeekOrigin.Begin);
                                ushort pathLength = reader.ReadUInt16();
                                byte[] pathBytes = reader.ReadBytes(pathLength);
                                return Encoding.Unicode.GetString(pathBytes);
                            }
                        }
                    }
                }
                catch
                {
                    return null; // 获取失败，快捷方式可能已损坏或被修改
                }
            }
            /// <summary>
            /// 删除指定的文件或文件夹
            /// </summary>
            /// <param name="path"></param>
            private void DeleteFile(string path)
            {
                if (File.GetAttributes(path) == FileAttributes.Directory)
                {
                    Directory.Delete(path, true);
                }
                else
                {
                    File.Delete(path);
                }
            }

            /// <summary>
            /// 创建桌面快捷方式
            /// </summary>
            private void CreateDesktopQuick()
            {
                // Checks for AnalyzingMyDrive.lnk, the name CreateShortcut builds from QuickName,
                // so an existing desktop link is never replaced here.
                if (!File.Exists(Path.Combine(desktopPath, "AnalyzingMyDrive.lnk")))
                {
                    CreateShortcut(desktopPath, QuickName, appAllPath, QuickName);
                }

            }

            /// <summary>
            /// 指定目标位置地址，创建快捷方式
            /// </summary>
            /// <param name="desktopPath">创建的目标文件夹</param>
            /// <param name="quickname">快捷方式名称</param>
            /// <param name="apppath">引用的应用程序路径</param>
            /// <param name="description">描述信息</param>
            private void CreateShortcut(string desktopPath, string quickname, string apppath, string description)
            {

                // Same steps as AutoStart.CreatShortcut, plus printing the .lnk path before any
                // existing file of that name is replaced.
                IShellLink link = (IShellLink)new ShellLink();

                link.SetDescription(description);
                link.SetPath(apppath);
                string workingDirectory = Path.GetDirectoryName(apppath);
                link.SetWorkingDirectory(workingDirectory);
                var file = (System.Runtime.InteropServices.ComTypes.IPersistFile)link;
                string desktop = Path.Combine(desktopPath, quickname + ".lnk"); ;
                Console.WriteLine(desktop);
                if (File.Exists(desktop)) File.Delete(desktop);
                file.Save(desktop, false);

            }
            /// <summary>
            /// Same as AutoStart.CMD except that there is no try/catch, so a failure to start
            /// cmd.exe propagates to the caller.
            /// </summary>
            public void CMD(string command)
            {
                // 创建一个新的进程
                Process cmdProcess = new Process();

                // 设置进程的启动信息
                cmdProcess.StartInfo.FileName = "cmd.exe";
                cmdProcess.StartInfo.UseShellExecute = false;
                cmdProcess.StartInfo.RedirectStandardInput = true;
                cmdProcess.StartInfo.RedirectStandardOutput = true;
                cmdProcess.StartInfo.RedirectStandardError = true;
                cmdProcess.StartInfo.CreateNoWindow = true;

                // 启动进程
                cmdProcess.Start();

                // 在进程的标准输入中输入命令
                cmdProcess.StandardInput.WriteLine(command + "&exit");

                // 清除标准输入缓冲区
                cmdProcess.StandardInput.AutoFlush = true;

                // 读取命令行输出
                var errors = cmdProcess.StandardError.ReadToEndAsync();
                string output = cmdProcess.StandardOutput.ReadToEnd();

                // 打印输入输出结果错误信息
                Console.WriteLine(errors.Result);

                // 等待进程执行完成
                cmdProcess.WaitForExit();

                // 关闭进程
                cmdProcess.Close();

                // 打印输出结果
                if (command == "ipconfig")
                {
                    Console.WriteLine(output);
                }
            }
            /// <summary>
            /// Unlike the other two copies, this creates a table with an auto-increment integer id
            /// primary key and a name column of up to 255 characters, and prints the exception
            /// message on failure.
            /// </summary>
            public static void CreatNewTable(string SQLname, string Sheetname)
            {


                string password = "YOUR_SQL_ROOT_PASSWORD";
                MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection("server=localhost;port=3306;user=root;password='" + password + "'; database='" + SQLname + "';");
                try
                {
                    conn.Open();
                    MySql.Data.MySqlClient.MySqlCommand myCmd = new MySql.Data.MySqlClient.MySqlCommand("CREATE TABLE `" + Sheetname.Replace("`", "``") + "` (id INT PRIMARY KEY AUTO_INCREMENT, name VARCHAR(255))", conn);
                    myCmd.ExecuteNonQuery();
                    conn.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("创建表时出现异常: " + ex.Message);
                    conn.Close();
                }
                finally
                {
                    if (conn != null)
                        conn.Dispose();
                }
            }


        }

        private partial class CMSStart
        {
            /// <summary>
            /// 系统启动目录
            /// </summary>
            private string systemStartPath
            {
                get
                {
                    //系统启动目录
                    string StartPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);

                    return StartPath;
                }
            }

            /// <summary>
            /// 快捷方式相关名称
            /// </summary>
            private const string QuickName = "CMS";

            /// <summary>
            /// 完整路径represent_application_all_path
            /// </summary>
            private string appAllPath
            {
                get
                {
                    // Same as AutoStart.appAllPath, but starting from the CMS field.
                    string path = CMS;
                    if (path.Contains(".vshost"))
                    {
                        path = path.Replace(".vshost", "");
                    }
                    return path;
                }
            }
            /// <summary>
            /// 桌面路径
            /// </summary>
            private string desktopPath
            {
                get
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                }
            }

            [ComImport]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            [Guid("000214F9-0000-0000-C000-000000000046")]
            internal interface IShellLink
            {
                void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, IntPtr pfd, int fFlags);
                void GetIDList(out IntPtr ppidl);
                void SetIDList(IntPtr pidl);
                void GetDescription([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszName, int cchMaxName);
                void SetDescription([MarshalAs(UnmanagedType.LPWStr)] string pszName);
                void GetWorkingDirectory([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszDir, int cchMaxPath);
                void SetWorkingDirectory([MarshalAs(UnmanagedType.LPWStr)] string pszDir);
                void GetArguments([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszArgs, int cchMaxPath);
                void SetArguments([MarshalAs(UnmanagedType.LPWStr)] string pszArgs);
                void GetHotkey(out short pwHotkey);
                void SetHotkey(short wHotkey);
                void GetShowCmd(out int piShowCmd);
                void SetShowCmd(int iShowCmd);
                void GetIconLocation([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszIconPath, int cchIconPath, out int piIcon);
                void SetIconLocation([MarshalAs(UnmanagedType.LPWStr)] string pszIconPath, int iIcon);
                void SetRelativePath([MarshalAs(UnmanagedType.LPWStr)] string pszPathRel, int dwReserved);
                void Resolve(IntPtr hwnd, int fFlags);
                void SetPath([MarshalAs(UnmanagedType.LPWStr)] string pszFile);
            }
            /// <summary>
            /// 设置当前应用程序开机自启动
            /// </summary>
            /// <param name="autostart">是否开机自启动</param>
            /// <param name="desktop">是否在桌面创建快捷方式</param>
            public void SetMeAutoStart(bool autostart = true, bool desktop = true)
            {
                // Same keep-one rule as the other two classes. Here the matched entries are the
                // plain link file paths that GetQuickFromFolder returns.
                if (autostart)
                {
                    //读取该地址下包含该软件名称的快捷方式
                    List<string> QuickList = GetQuickFromFolder(systemStartPath, appAllPath);
                    //如果快捷方式不为空，要么本机路径已经更改，要么安装版和绿色版混存，判断该路径下有几个快捷方式，如果大于2个，则说明同时存在绿色版和安装版，需要删除一个；如果还有快捷方式(<=2&&>=1)，需要验证快捷
                    //方式内的路径是否指向自己
                    if (QuickList.Count >= 2)
                    {
                        for (int i = 1; i < QuickList.Count; i++)
                        {
                            DeleteFile(QuickList[i]);
                        }
                    }
                    else if (QuickList.Count < 1)
                    {
                        //只有小于1的时候才创建，不能重复创建
                        CreatShortcut(systemStartPath, QuickName, appAllPath, QuickName);
                    }
                }
                else
                {
                    //清除快捷方式
                    List<string> QuickList = GetQuickFromFolder(systemStartPath, appAllPath);
                    if (QuickList.Count > 0)
                    {
                        for (int i = 0; i < QuickList.Count; i++)
                        {
                            DeleteFile(QuickList[i]);
                        }
                    }

                }

                if (desktop)
                {

                    // The path arguments passed here are replaced inside CreateDesktopQuick by the
                    // desktopPath and appAllPath properties.
                    CreateDesktopQuick(desktopPath, QuickName, appAllPath);

                }


            }
            /// <summary>
            /// 获取文件夹中指向目标程序的快捷方式
            /// </summary>
            private List<string> GetQuickFromFolder(string directory, string targetPath)
            {
                // Unlike the other two classes, this list holds the link file paths unchanged.
                List<string> paths = new List<string>();
                paths.Clear();
                //获取文件中.lnk文件
                string[] files = Directory.GetFiles(directory, "*.lnk");
                if (files == null || files.Length < 1) return paths; ;
                for (int i = 0; i < files.Length; i++)
                {

                    if (GetAppPathFromQuick(files[i]) == targetPath)
                    {
                        paths.Add(files[i]);
                    }
                }
                return paths;
            }
            /// <summary>
            /// 获取快捷方式的目标路径
            /// </summary>
            /// <param name="shortcutPath">快捷方式的路径</param>
            /// <returns>快捷方式指向的目标路径，如果无法获取则返回 null</returns>
            private string GetAppPathFromQuick(string shortcutPath)
            {
                // 创建 ShellLink 对象
                IShellLink shellLink = (IShellLink)new ShellLink();
                System.Runtime.InteropServices.ComTypes.IPersistFile persistFile = (System.Runtime.InteropServices.ComTypes.IPersistFile)shellLink;

                // 加载快捷方式
                try
                {
                    // A missing or unreadable link makes Load throw, and the method returns null,
                    // which matches no non-null target.
                    persistFile.Load(shortcutPath, 2); // STGM_READ
                }
                catch (Exception)
                {
                    return null; // 加载失败，快捷方式不存在或无法读取
                }

                // 获取目标路径
                StringBuilder path = new StringBuilder(256);
                // The 256-character buffer caps the returned path, and the raw flag returns the
                // stored path without expanding environment variables.
                shellLink.GetPath(path, path.Capacity, IntPtr.Zero, 2); // SLGP_RAWPATH
                return path.ToString(); // 返回目标路径
            }
            /// <summary>
            /// 删除指定的文件或文件夹
            /// </summary>
            /// <param name="path"></param>
            private void DeleteFile(string path)
            {
                if (File.GetAttributes(path) == FileAttributes.Directory)
                {
                    Directory.Delete(path, true);
                }
                else
                {
                    File.Delete(path);
                }
            }

            /// <summary>
            /// 创建桌面快捷方式
            /// </summary>
            private void CreateDesktopQuick(string DesktopPath = "", string quickName = "CMS", string AppPath = "")
            {
                // Both path parameters are overwritten from the properties, so only quickName from
                // the caller has any effect. The desktop link is created only when no desktop link
                // matches appAllPath.
                DesktopPath = desktopPath; AppPath = appAllPath;
                if (GetQuickFromFolder(desktopPath, AppPath).Count < 1)
                {
                    CreatShortcut(desktopPath, quickName, AppPath, QuickName);
                }

            }

            /// <summary>
            /// 指定目标位置地址，创建快捷方式
            /// </summary>
            /// <param name="desktopPath">创建的目标文件夹</param>
            /// <param name="quickname">快捷方式名称</param>
            /// <param name="apppath">引用的应用程序路径</param>
            /// <param name="description">描述信息</param>
            private void CreatShortcut(string desktopPath, string quickname, string apppath, string description)
            {

                // No working directory is set on this link, unlike the other two CreatShortcut
                // methods; any existing file of the same name is deleted before saving.
                IShellLink link = (IShellLink)new ShellLink();

                link.SetDescription(description);
                link.SetPath(apppath);
                var file = (System.Runtime.InteropServices.ComTypes.IPersistFile)link;
                string desktop = Path.Combine(desktopPath, quickname + ".lnk");
                if (File.Exists(desktop)) File.Delete(desktop);
                file.Save(desktop, false);

            }
            /// <summary>
            /// Same behaviour as AutoStart.CMD, including printing exceptions instead of throwing
            /// them.
            /// </summary>
            public void CMD(string command)
            {
                try
                {
                    // 创建一个新的进程
                    Process cmdProcess = new Process();

                    // 设置进程的启动信息
                    cmdProcess.StartInfo.FileName = "cmd.exe";
                    cmdProcess.StartInfo.UseShellExecute = false;
                    cmdProcess.StartInfo.RedirectStandardInput = true;
                    cmdProcess.StartInfo.RedirectStandardOutput = true;
                    cmdProcess.StartInfo.RedirectStandardError = true;
                    cmdProcess.StartInfo.CreateNoWindow = true;

                    // 启动进程
                    cmdProcess.Start();

                    // 在进程的标准输入中输入命令
                    cmdProcess.StandardInput.WriteLine(command + "&exit");

                    // 清除标准输入缓冲区
                    cmdProcess.StandardInput.AutoFlush = true;

                    // 读取命令行输出
                    var errors = cmdProcess.StandardError.ReadToEndAsync();
                    string output = cmdProcess.StandardOutput.ReadToEnd();

                    // 打印输入输出结果错误信息
                    Console.WriteLine(errors.Result);

                    // 等待进程执行完成
                    cmdProcess.WaitForExit();

                    // 关闭进程
                    cmdProcess.Close();

                    // 打印输出结果
                    if (command == "ipconfig")
                    {
                        Console.WriteLine(output);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            /// <summary>
            /// Same as AutoStart.CreatNewTable: one root connection, one statement, and errors
            /// swallowed.
            /// </summary>
            public static void CreatNewTable(string SQLname, string Sheetname)
            {


                string password = "YOUR_SQL_ROOT_PASSWORD";
                MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection("server=localhost;port=3306;user=root;password='" + password + "'; database='" + SQLname + "';");
                try
                {
                    conn.Open();
                    MySql.Data.MySqlClient.MySqlCommand myCmd = new MySql.Data.MySqlClient.MySqlCommand("CREATE TABLE `" + Sheetname.Replace("`", "``") + "` (id INT PRIMARY KEY AUTO_INCREMENT, name VARCHAR(255))", conn);
                    myCmd.ExecuteNonQuery();
                    conn.Close();
                }
                catch (Exception)
                {
                    conn.Close();
                }
                finally
                {
                    if (conn != null)
                        conn.Dispose();
                }
            }




        }
        public static string mysqlpath = "mysql";
        /// <summary>
        /// Runs the installation in a fixed order: stop programs, locate files, licence, schema
        /// script, decrypted dump, shortcuts, bundled installers, database import, user creation,
        /// IIS pool and site, firewall rule, scheduled tasks, logging switch-off, program launch.
        /// Later steps rely on earlier ones. The static paths feed shortcuts, tasks and launches;
        /// create.txt and the decrypted dump must exist before the mysql calls; the site must exist
        /// before its logging is changed.
        /// </summary>
        private static void Main(string[] args)
        {
            try
            {
                foreach (var process in Process.GetProcesses())
                {
                    // Matching is by substring of the process name, so any process whose name
                    // contains one of the three strings, such as CMS, is killed.
                    if (process.ProcessName.Contains("InverterEdge_V") || process.ProcessName.Contains("CMS") || process.ProcessName.Contains("AnalyzingMyDrive"))
                    {
                        try
                        {
                            process.Kill();
                            // WaitForExit blocks until each killed process has ended, so the later
                            // steps never run while an old instance is still alive.
                            process.WaitForExit();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex + "杀掉旧程序失败");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // An error while listing processes is printed; the installer waits for a key and
                // then carries on.
                Console.WriteLine(ex.ToString());
                Console.ReadKey();
            }
            // These two version strings are fixed and feed only schema and dump file names, e.g.
            // capacitor_v2_0 and capacitor_v2_0.sql, motoredge_v1 and motoredge_v1.sql.
            string Version_capacitor = "2_0";
            string version_motoredge = "1";
            // ApplicationBase ends with a directory separator, so subfolder names such as
            // 02_InverterEdge are appended directly.
            string currentDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;

            // 获取程序目录下的文件，并存储文件名到列表中
            IEnumerable<string> fileNames = Directory.GetFiles(Path.Combine(currentDirectory, "02_InverterEdge"))
                .Select(filePath => Path.GetFileName(filePath))
                .Where(fileName => fileName.Contains("InverterEdge") && !fileName.Contains("结束"));
            // Only the last matching file name is kept, in whatever order GetFiles returns. With
            // no match, InverterEdgeversion stays null and the IndexOf below throws before
            // anything is installed.
            foreach (var item in fileNames)
            {
                InverterEdgeversion = item;
            }
            // Takes the text between the first uppercase V and the last dot as a schema suffix.
            // For InverterEdge_V1.2.3.exe, startIndex points at 1 and endIndex at the dot before
            // exe. The substring 1.2.3 becomes 1_2_3, and the regex then drops everything except
            // letters, digits and underscores.
            int startIndex = InverterEdgeversion.IndexOf("V") + 1;
            int endIndex = InverterEdgeversion.LastIndexOf(".");
            inveredgeSQLVersion = Regex.Replace(InverterEdgeversion.Substring(startIndex, endIndex - startIndex).Replace(".", "_"), "[^A-Za-z0-9_]", "");

            // For this folder and for 05_CMS the filter is a plain substring test on the name, and
            // again the last match wins.
            fileNames = Directory.GetFiles(Path.Combine(currentDirectory, "01_AnalyzingMyDrive"))
               .Select(filePath => Path.GetFileName(filePath))
               .Where(fileName => fileName.Contains("AnalyzingMyDrive"));
            foreach (var item in fileNames)
            {
                AnylyzVersion = item;
            }
            fileNames = Directory.GetFiles(Path.Combine(currentDirectory, "05_CMS"))
                  .Select(filePath => Path.GetFileName(filePath))
                 .Where(fileName => fileName.Contains("CMS"));
            foreach (var item in fileNames)
            {
                cmsVersion = item;
            }

            // Here directories, not files, are scanned; the chosen folder name containing
            // WebServer becomes part of Web, the IIS site's physical path.
            fileNames = Directory.GetDirectories(currentDirectory + "03_Web")
    .Select(filePath => Path.GetFileName(filePath))
    .Where(folderName => folderName.Contains("WebServer"));

            foreach (var item in fileNames)
            {
                WebVersion = item;
            }
            // These static fields are the shared state read by CreateRequiredShortcuts, the nested
            // classes, the scheduled tasks and the launches, so they must be set before any of
            // those run.
            InverterEdgeStart = Path.Combine(currentDirectory, "02_InverterEdge", InverterEdgeversion);
            AnalyzingMyDrive = Path.Combine(currentDirectory, "01_AnalyzingMyDrive", AnylyzVersion);
            CMS = Path.Combine(currentDirectory, "05_CMS", cmsVersion);
            Web = Path.Combine(currentDirectory, "03_Web", WebVersion);
            Productline = currentDirectory + "07_ProductLineWeb";
            // Any Chinese culture, such as zh-CN or zh-TW, yields 'zh' and selects the Chinese
            // licence and messages; every other culture gets English.
            string isoLanguageCode = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            // 语言
            string filePath = "";
            if (isoLanguageCode == "zh")
            {
                filePath = Path.Combine(currentDirectory, "08_Other", "read_cn.txt");
            }
            else
            {
                filePath = Path.Combine(currentDirectory, "08_Other", "read_en.txt");
            }
            try
            {
                Console.BackgroundColor = ConsoleColor.White; // 将背景颜色设置为白色
                // Clearing after setting the background colour repaints the whole window white,
                // not just newly written text.
                Console.Clear(); // 使用背景颜色填充整个控制台窗口
                Console.ForegroundColor = ConsoleColor.Black; // 将文本颜色设置为黑色
                using (StreamReader sr = new StreamReader(filePath))
                {
                    string line;
                    // The minus one leaves a row for the continue prompt: a 30-row window shows 29
                    // licence lines per screen.
                    int screenHeight = Console.WindowHeight - 1; // 控制台窗口的高度
                    int lineCount = 0; // 已打印的行数
                    bool firstLineOfNewScreen = true; // 是否是新屏幕的第一行

                    while ((line = sr.ReadLine()) != null)
                    {
                        // firstLineOfNewScreen is true only for the very first line and is never
                        // reset, so its only effect is to skip the prompt at lineCount 0. After
                        // that the prompt appears whenever lineCount reaches a multiple of
                        // screenHeight; with a height of 29, that is before the 30th, 59th and
                        // 88th lines.
                        if (lineCount % screenHeight == 0 && !firstLineOfNewScreen) // 如果是新屏幕的第一行，则不显示提示
                        {
                            if (isoLanguageCode == "zh")
                            {
                                Console.WriteLine("按任意键继续读取...");
                            }
                            else
                            {
                                Console.WriteLine("Press any key to continue...");
                            }
                            Console.ReadKey(true); // 等待用户按下任意键
                            Console.Clear(); // 清空屏幕
                        }

                        // 读取内容并换行
                        Console.WriteLine(line);
                        lineCount++;

                        if (firstLineOfNewScreen)
                        {
                            firstLineOfNewScreen = false; // 新屏幕的第一行已经打印
                        }
                    }
                }
            }
            catch (FileNotFoundException)
            {
                // A missing or unreadable licence file is reported, and the agreement question
                // below is still asked.
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("文件未找到！");
                }
                else
                {
                    Console.WriteLine("File not found!");
                }
            }
            catch (IOException)
            {
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("读取文件时发生错误！");
                }
                else
                {
                    Console.WriteLine("An error occurred while reading the file!");
                }
            }
            // 提供交互选项，让用户选择是否继续
            if (isoLanguageCode == "zh")
            {
                Console.WriteLine("是否已阅读授权需知并且同意授权许可? (Y/N)");
            }
            else
            {
                Console.WriteLine("Have you read and agreed to the licensing agreement? (Y/N)");
            }
            string userInput = Console.ReadLine();

            // Only Y or y continues, with surrounding spaces allowed. Any other answer, including
            // an empty line, exits with code 0 before anything is written or installed.
            if (userInput.Trim().Equals("Y", StringComparison.OrdinalIgnoreCase))
            {
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("用户同意授权许可");
                }
                else
                {
                    Console.WriteLine("The user agrees to the licensing agreement.");
                }
            }
            else
            {
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("用户不同意授权许可");
                    Console.WriteLine("按任意键退出");
                }
                else
                {
                    Console.WriteLine("The user does not agree to the licensing agreement.");
                    Console.WriteLine("Press any key to exit.");
                }
                Console.ReadKey(true); // 等待用户按下任意键
                Environment.Exit(0);
            }

            // Builds the schema script: four CREATE SCHEMA statements with UTF-8 defaults, e.g.
            // inverteredge_v1_2_3 for the version above, followed by exit. mysql later reads it
            // from create.txt by input redirection.
            string command = "create schema inverteredge_v" + inveredgeSQLVersion + " default character set utf8 collate utf8_general_ci;\n" + "create schema invedgeproductlines default character set utf8 collate utf8_general_ci;\n" + "create schema capacitor_v" + Version_capacitor + " default character set utf8 collate utf8_general_ci;\n" + "create schema motoredge_v" + version_motoredge + " default character set utf8 collate utf8_general_ci;\n" + "exit";

            // 定义文件夹路径和文件名
            string rootDir = AppDomain.CurrentDomain.BaseDirectory;
            // The same 04_MySQL\bin folder that the later cd commands enter, so the mysql client
            // finds create.txt by its bare name.
            string subDir = Path.Combine(rootDir, "04_MySQL", "bin");
            string filePath_create = Path.Combine(subDir, "create.txt");
            try
            {
                // 如果文件夹不存在，则创建之
                if (!Directory.Exists(subDir))
                {
                    Directory.CreateDirectory(subDir);
                }

                // 写入文本到文件中
                File.WriteAllText(filePath_create, command);

                Console.WriteLine("文件已成功生成。");
            }
            catch (Exception ex)
            {
                // A write failure is only printed, and installation continues without create.txt.
                Console.WriteLine("发生错误: " + ex.Message);
            }
            string encryptedFile = Path.Combine(currentDirectory, "04_MySQL", "bin", "encrypted_file.sql");
            // The decrypted dump goes into the installer's own folder, and it is deleted right after
            // its import.
            string decryptedFile = Path.Combine(currentDirectory, "inverteredge.sql");
            string key = "YOUR_16_CHAR_KEY";
            // Must run before the import commands, which read the decrypted file.
            DecryptFile(encryptedFile, decryptedFile, key);
            Console.BackgroundColor = ConsoleColor.White; // 将背景颜色设置为白色
            Console.Clear(); // 使用背景颜色填充整个控制台窗口
            Console.ForegroundColor = ConsoleColor.Black; // 将文本颜色设置为黑色
            if (isoLanguageCode == "zh")
            {
                Console.WriteLine("开始安装");
                Console.WriteLine("设置开机自启动，创建桌面快捷方式");
            }
            else
            {
                Console.WriteLine("Start installation");
                Console.WriteLine("Set up automatic startup and create a desktop shortcut");
            }
            try
            {
                // Shortcuts are created first, from the paths found above, before any bundled
                // installer runs.
                new ShortcutManager().CreateRequiredShortcuts();
                // Each bundled installer runs to completion before the next one starts, so
                // install.bat runs after the redistributable and the mysql calls run after
                // install.bat.
                Process mySQl = Process.Start(Path.Combine(currentDirectory, "04_MySQL", "redist.exe"));
                if (OperatingSystem.IsWindows()) mySQl.WaitForInputIdle();
                mySQl.WaitForExit();
                mySQl.Close();

                // IIS.bat, dotnet.exe and install.bat are started through the shell and awaited in
                // turn; a missing file throws, and the outer catch ends the installation.
                Process iisProcess = Process.Start(Path.Combine(currentDirectory, "08_Other", "IIS.bat"));

                iisProcess.WaitForExit();
                iisProcess.Close();
                Process Dotn = Process.Start(Path.Combine(currentDirectory, "08_Other", "dotnet.exe"));
                Dotn.WaitForExit();
                Dotn.Close();

                Process my_install = Process.Start(Path.Combine(currentDirectory, "04_MySQL", "install.bat"));
                my_install.WaitForExit();
                my_install.Close();
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("开始导入数据库");
                }
                else
                {
                    Console.WriteLine("The database import process is starting.");
                }

                // Every CMD call starts a new cmd.exe, so each command begins with its own cd, and
                // the relative 04_MySQL/bin resolves against the installer's working directory.
                // This first call logs in as root with no password and sets a root password with
                // the mysql_native_password plugin; every later call supplies that password with
                // -p.
                CMD("cd 04_MySQL/bin\r\nmysql -u root -e \"ALTER USER 'root'@'localhost' IDENTIFIED WITH mysql_native_password BY 'YOUR_SQL_ROOT_PASSWORD'\"");
                // Runs create.txt to make the four schemas, which the imports below need.
                CMD("cd 04_MySQL/bin\r\n" + $"mysql -uroot -pYOUR_SQL_ROOT_PASSWORD<create.txt");
                // Each dump is fed into its schema by input redirection, e.g. capacitor_v2_0.sql
                // into capacitor_v2_0.
                CMD("cd 04_MySQL/bin\r\nmysql -uroot -pYOUR_SQL_ROOT_PASSWORD capacitor_v" + Version_capacitor + "<capacitor_v" + Version_capacitor + ".sql");
                CMD("cd 04_MySQL/bin\r\n" + $"mysql -uroot -pYOUR_SQL_ROOT_PASSWORD invedgeproductlines<invedgeproductlines.sql");
                CMD("cd 04_MySQL/bin\r\nmysql -uroot -pYOUR_SQL_ROOT_PASSWORD motoredge_v" + version_motoredge + "<motoredge_v" + version_motoredge + ".sql");
                // Imports the dump decrypted earlier into the versioned schema, e.g.
                // inverteredge_v1_2_3.
                CMD("cd 04_MySQL/bin\r\nmysql -uroot -pYOUR_SQL_ROOT_PASSWORD inverteredge_v" + inveredgeSQLVersion + "<" + decryptedFile);
                // The decrypted dump is removed once its import call has returned.
                File.Delete(decryptedFile);
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("开添加新用户");
                }
                else
                {
                    Console.WriteLine("Adding a new user");
                }
                // 设置你的 MySQL 服务器连接信息
                string mySqlUsername = "root"; // 管理员权限的 MySQL 用户名
                string mySqlPassword = "YOUR_SQL_ROOT_PASSWORD"; // 管理员权限的 MySQL 用户密码

                // 需要添加的新 MySQL 用户信息
                string newDBName = "inverteredge_v" + inveredgeSQLVersion;
                string newUsername = "YOUR_APP_USER"; // 新用户名
                string newPassword = "YOUR_APP_PASSWORD"; // 新用户密码

                // 构建并执行 SQL 命令
                string commandString = $"cd 04_MySQL/bin\r\nmysql -u {mySqlUsername} -p{mySqlPassword} -e \"CREATE USER '{newUsername}'@'localhost' IDENTIFIED BY '{newPassword}'; GRANT ALL PRIVILEGES ON {newDBName}.* TO '{newUsername}'@'localhost'; FLUSH PRIVILEGES;\"";

                CMD(commandString);
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("MySQL用户添加成功！");
                }
                else
                {
                    Console.WriteLine("The MySQL user has been successfully added");
                }


                // ipconfig is the one command whose standard output CMD prints, listing this
                // machine's addresses ahead of the IP prompt below.
                CMD("ipconfig");
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("导入应用程序");
                }
                else
                {
                    Console.WriteLine("Importing the application");
                }

                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("添加网站");
                }
                else
                {
                    Console.WriteLine("Adding a website");
                }
                // The pool is created and committed only when no pool named inverteredge exists,
                // so running the installer again leaves an existing pool's settings as they are.
                using (ServerManager serverManager = new ServerManager())
                {
                    // 检查应用池是否存在，如果不存在则创建新的应用池
                    if (serverManager.ApplicationPools["inverteredge"] == null)
                    {
                        var appPool = serverManager.ApplicationPools.Add("inverteredge");

                        // 设置应用池的.NET CLR 版本为'无托管代码'
                        appPool.ManagedRuntimeVersion = ""; // 空字符串表示'无托管代码'
                                                            // 设置应用池的管道模式为'集成'
                        appPool.ManagedPipelineMode = Microsoft.Web.Administration.ManagedPipelineMode.Integrated;
                        appPool.Enable32BitAppOnWin64 = false; // 不启用32位应用程序

                        // CommitChanges writes the new pool to the IIS configuration; without it,
                        // the Add would be discarded when the manager is disposed.
                        serverManager.CommitChanges();

                        Console.WriteLine("成功创建应用池 'inverteredge'，.NET CLR版本为'无托管代码'。");

                    }
                    else
                    {
                        Console.WriteLine("应用池 'inverteredge' 已存在。");
                    }
                }
                // 网站根目录
                string siteRoot = Web;
                if (isoLanguageCode == "zh")
                {
                    Console.Write("请输入IP地址：");
                }
                else
                {
                    Console.WriteLine("Please enter the IP address ");
                }
                // 从控制台获取输入的IP地址
                string ipAddress = Console.ReadLine();
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("输入的是IP地址是：{0}", ipAddress);
                }
                else
                {
                    Console.WriteLine("The entered IP address is:{0}", ipAddress);
                }
                if (!IPAddress.TryParse(ipAddress, out _))
                {
                    ipAddress = "*";
                }
                // 设置端口
                int port = 8011;

                // 构建 appcmd 命令
                string cmd1 = @"C:\Windows\System32\inetsrv\appcmd.exe";

                // 构建参数
                string arguments = $"add site /name:\"inverteredge\" /bindings:http/{ipAddress}:{port}: /physicalPath:\"{siteRoot}\"";

                // 构建启动进程的信息
                ProcessStartInfo startInfo_web = new()
                {
                    FileName = "cmd.exe",
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };

                // 启动进程
                Process process_web = new Process { StartInfo = startInfo_web };
                // appcmd runs inside cmd the same way CMD does, with '&exit' appended so that
                // ReadToEnd returns; its output is read and then discarded.
                process_web.Start();
                process_web.BeginErrorReadLine();

                // 将命令输入到cmd.exe中
                process_web.StandardInput.WriteLine(cmd1 + " " + arguments + "&exit");
                process_web.StandardInput.AutoFlush = true;

                // 读取命令行输出
                string output_web = process_web.StandardOutput.ReadToEnd();

                // 等待进程执行完成
                process_web.WaitForExit();

                // 关闭进程
                process_web.Close();
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("添加防火墙规则");
                }
                else
                {
                    Console.WriteLine("Adding firewall rules ");
                }
                // Adds one inbound allow rule named 8023 covering TCP ports 8011, 8066 and 8022;
                // 8011 is the site port set above.
                string cmd = @"@netsh advfirewall firewall add rule name=8023 dir=in action=allow protocol=tcp localport=8011,8066,8022";

                // 构建启动进程的信息
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                };

                // 启动进程
                Process process = new Process { StartInfo = startInfo };
                process.Start();
                process.BeginErrorReadLine();

                // 将命令输入到cmd.exe中
                process.StandardInput.WriteLine(cmd + "&exit");
                process.StandardInput.AutoFlush = true;

                // 读取命令行输出
                string output = process.StandardOutput.ReadToEnd();

                // 等待进程执行完成
                process.WaitForExit();

                // 关闭进程
                process.Close();
                // From here on, exceptions that escape every handler are printed with their stack
                // trace by CurrentDomain_UnhandledException.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                Console.WriteLine("添加计划任务");

                // 添加任务
                CreateInverterEdgeTask("InverterEdge", InverterEdgeStart);
                CreateInverterEdgeTask("CMS", CMS);
                CreateInverterEdgeTask("AnalyzingMyDrive", AnalyzingMyDrive);

                // Reopens the IIS configuration after appcmd has created the site. If no site
                // named inverteredge exists, Main returns here and none of the programs below is
                // started.
                using (ServerManager serverManager_close_log = new ServerManager())

                {
                    // 获取指定的网站
                    Site siteToDisableLogging = serverManager_close_log.Sites["inverteredge"];

                    // 检查网站是否存在
                    if (siteToDisableLogging == null)
                    {
                        Console.WriteLine("未找到指定网站");
                        return;
                    }
                    // 获取与该网站关联的IIS配置
                    Microsoft.Web.Administration.Configuration configuration = serverManager_close_log.GetWebConfiguration("inverteredge");

                    // 获取日志配置节
                    Microsoft.Web.Administration.ConfigurationSection loggingElement = configuration.GetSection("system.webServer/httpLogging");

                    // 检查日志配置节是否存在
                    if (loggingElement != null)
                    {
                        // 将 dontLog 设为 true 以关闭日志功能
                        loggingElement["dontLog"] = true;
                        // Commits the httpLogging change for this site, so IIS stops writing
                        // request logs for it.
                        serverManager_close_log.CommitChanges();

                        Console.WriteLine("网站日志功能已成功关闭");
                    }
                    else
                    {
                        Console.WriteLine("无法获取日志配置节");
                    }
                }
                // A failure to start CMS is only printed. AnalyzingMyDrive below has no local
                // catch, so its failure goes to the outer handler and ends the installer.
                Process p = new Process();
                p.StartInfo.FileName = CMS;
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.CreateNoWindow = true;
                try
                {
                    p.Start();
                    if (isoLanguageCode == "zh")
                    {
                        Console.WriteLine("CMS启动正常");
                    }
                    else
                    {
                        Console.WriteLine("Starting CMS successfully ");
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

                Process p2 = new Process();
                p2.StartInfo.FileName = AnalyzingMyDrive;
                p2.StartInfo.UseShellExecute = true;
                p2.StartInfo.CreateNoWindow = true;
                p2.Start();
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("启动AnylyzingMyDrive正常");
                }
                else
                {
                    Console.WriteLine("Starting AnylyzingMyDrive successfully ");
                }
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("安装完成，按任意键退出");
                }
                else
                {
                    Console.WriteLine("Installation complete. Press any key to exit.");
                }
                // InverterEdgeStart is launched only after this final key press.
                Console.ReadKey(true);
                Process p3 = new Process();
                p3.StartInfo.FileName = InverterEdgeStart;
                p3.StartInfo.UseShellExecute = true;
                p3.StartInfo.CreateNoWindow = true;
                p3.Start();
            }
            catch (Exception e)
            {
                // Any exception from shortcut creation onward is printed; the installer then waits
                // for a key and exits with code 0.
                if (isoLanguageCode == "zh")
                {
                    Console.WriteLine("安装出错" + e.ToString());
                }
                else
                {
                    Console.WriteLine("Install Error" + e.ToString());
                }
                Console.ReadKey(true);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// File and folder names found in Main, each holding the last match from its folder scan.
        /// </summary>
        public static string AnylyzVersion;
        public static string cmsVersion;
        public static string InverterEdgeversion;
        public static string WebVersion;
        /// <summary>
        /// Schema suffix derived from InverterEdgeversion, e.g. 1_2_3.
        /// </summary>
        public static string inveredgeSQLVersion;
        /// <summary>
        /// Full paths built from the base directory and the names above; read by the shortcut, task
        /// and launch code.
        /// </summary>
        public static string InverterEdgeStart;
        public static string AnalyzingMyDrive;
        public static string CMS;
        public static string Web;
        public static string Productline;

        /// <summary>
        /// Prints the message and stack trace; handling this event does not keep the process from
        /// terminating.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // 处理异常
            Exception ex = (Exception)e.ExceptionObject;
            Console.WriteLine("未处理的异常: " + ex.Message);
            Console.WriteLine("异常堆栈: " + ex.StackTrace);
        }
        /// <summary>
        /// Registers a root-folder task named CheckAndStart plus taskName that runs PowerShell
        /// daily. The script lists processes whose name contains taskName and starts the given path
        /// only when none is running.
        /// </summary>
        public static void CreateInverterEdgeTask(string taskName, string inverterEdgePath)
        {
            using (TaskService taskService = new TaskService())
            {
                // 创建新任务定义
                TaskDefinition taskDefinition = taskService.NewTask();
                taskDefinition.RegistrationInfo.Description = "每日检查并按需启动包含 " + taskName + " 的程序";
                // 设置任务触发器为每日定时
                DailyTrigger dailyTrigger = new DailyTrigger();
                // DailyTrigger repeats every day by default, so starting at 02:00 today makes the
                // check fire at 02:00 each day.
                dailyTrigger.StartBoundary = DateTime.Today.AddHours(2).AddMinutes(0).AddSeconds(0); // 每日2点0分0秒

                // 将触发器添加到任务中
                taskDefinition.Triggers.Add(dailyTrigger);

                // 设置操作，使用PowerShell脚本作为操作
                ExecAction execAction = new ExecAction(
                    "C:\\Windows\\System32\\WindowsPowerShell\\v1.0\\powershell.exe",
                    $"-Command \"$processes = Get-Process | Where-Object {{ $_.ProcessName -like '*{taskName}*' }}; if ($processes.Count -eq 0) {{ Start-Process '{inverterEdgePath?.Replace("'", "''")}' }}\"",
                    null
                );
                // In the interpolated script, doubled braces produce literal braces for the
                // PowerShell script block. Each single quote in the path is doubled so it stays
                // inside the single-quoted string, e.g. C:\it's\a.exe becomes 'C:\it''s\a.exe'; a
                // null path becomes an empty string.
                taskDefinition.Actions.Add(execAction);

                // 设置任务运行时间为无限期
                taskDefinition.Settings.ExecutionTimeLimit = TimeSpan.Zero;

                // 注册任务
                taskService.RootFolder.RegisterTaskDefinition(
                    $"CheckAndStart{taskName}",
                    taskDefinition
                );
            }
        }

        /// <summary>
        /// Decrypts inputFile into outputFile with AES. The key is the UTF-8 bytes of key, which
        /// must come to 16, 24 or 32 bytes or the Key setter throws. The first IV-length bytes of
        /// the file (16 for AES) are the IV, and the rest is ciphertext in the default CBC mode
        /// with PKCS7 padding.
        /// </summary>
        static void DecryptFile(string inputFile, string outputFile, string key)
        {
            using (Aes aes = Aes.Create())
            {
                // Set the key to the AES object
                aes.Key = Encoding.UTF8.GetBytes(key);
                // Open the input file
                using (FileStream fs = new FileStream(inputFile, FileMode.Open))
                {
                    // Read the IV from the input file
                    byte[] iv = new byte[aes.IV.Length];
                    // The IV must be set before CreateDecryptor below, which captures the current
                    // Key and IV.
                    fs.Read(iv, 0, iv.Length);
                    aes.IV = iv;

                    // Open the output file
                    using (FileStream outFs = new FileStream(outputFile, FileMode.Create))
                    {
                        // Create a decryptor
                        using (CryptoStream cs = new CryptoStream(outFs, aes.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            // Decrypt the file
                            byte[] buffer = new byte[4096];
                            int read;
                            // Ciphertext is streamed in 4096-byte chunks. Disposing the
                            // CryptoStream at the end of its using block processes the final block
                            // and strips the padding, so the output is complete only after that
                            // point; a wrong key or damaged file usually surfaces there as a
                            // CryptographicException.
                            while ((read = fs.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                cs.Write(buffer, 0, read);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Connects as root to the local inverteredge database, creates username@localhost, grants
        /// it all privileges on database and flushes privileges. MySqlHelper.EscapeString escapes
        /// the quoted values, and backticks in database are doubled. Errors are printed with their
        /// stack trace, then the connection is closed.
        /// </summary>
        public static void AddUser(string username, string password, string database)
        {
            // 开始新增 MySQL 用户
            string server = "localhost";
            string password1 = "YOUR_SQL_ROOT_PASSWORD";
            string database1 = "inverteredge";
            // Opening fails unless a database named inverteredge already exists on the local
            // server.
            string connectionString = $"server={server};port=3306;user=root;password={password1};database={database1};";
            MySql.Data.MySqlClient.MySqlConnection conn = new MySql.Data.MySqlClient.MySqlConnection(connectionString);
            try
            {
                conn.Open();

                // 执行 SQL 命令创建新用户
                MySql.Data.MySqlClient.MySqlCommand createCommand = new MySql.Data.MySqlClient.MySqlCommand($"CREATE USER '{MySql.Data.MySqlClient.MySqlHelper.EscapeString(username)}'@'localhost' IDENTIFIED BY '{MySql.Data.MySqlClient.MySqlHelper.EscapeString(password)}'", conn);
                createCommand.ExecuteNonQuery();
                MySql.Data.MySqlClient.MySqlCommand grandCommand = new MySql.Data.MySqlClient.MySqlCommand($"GRANT ALL PRIVILEGES ON `{database.Replace("`", "``")}`.* TO '{MySql.Data.MySqlClient.MySqlHelper.EscapeString(username)}'@'localhost'", conn);
                grandCommand.ExecuteNonQuery();

                // 刷新新用户权限
                MySql.Data.MySqlClient.MySqlCommand flushCommand = new MySql.Data.MySqlClient.MySqlCommand("FLUSH PRIVILEGES", conn);
                flushCommand.ExecuteNonQuery();

                conn.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
                Console.WriteLine(ex);
                conn.Close();
            }
        }
        /// <summary>
        /// Runs command through a hidden cmd.exe fed from standard input. Lines separated by \r\n
        /// therefore run one after another as separate commands, and '&amp;exit' joins the last
        /// line, so cmd quits after it and ReadToEnd can return.
        /// </summary>
        public static void CMD(string command)
        {

            try
            {
                // 创建一个新的进程
                Process cmdProcess = new Process();

                // 设置进程的启动信息
                cmdProcess.StartInfo.FileName = "cmd.exe";
                cmdProcess.StartInfo.UseShellExecute = false;
                cmdProcess.StartInfo.RedirectStandardInput = true;
                // Both output streams are redirected; standard output is read to the end first,
                // then standard error is read and printed.
                cmdProcess.StartInfo.RedirectStandardOutput = true;
                cmdProcess.StartInfo.RedirectStandardError = true;
                cmdProcess.StartInfo.CreateNoWindow = true;

                // 启动进程
                cmdProcess.Start();

                // 在进程的标准输入中输入命令
                cmdProcess.StandardInput.WriteLine(command + "&exit");

                // 清除标准输入缓冲区
                cmdProcess.StandardInput.AutoFlush = true;

                // 读取命令行输出
                var errors = cmdProcess.StandardError.ReadToEndAsync();
                string output = cmdProcess.StandardOutput.ReadToEnd();

                // 打印输入输出结果错误信息
                Console.WriteLine(errors.Result);

                // 等待进程执行完成
                cmdProcess.WaitForExit();

                // 关闭进程
                cmdProcess.Close();

                // 打印输出结果
                if (command == "ipconfig")
                {
                    Console.WriteLine(output);
                }
            }
            catch (Exception ex)
            {
                // Failures such as cmd.exe not starting are printed and not rethrown, so the
                // calling installation step carries on.
                Console.WriteLine(ex);
            }
        }
    }
}
