// Stand-in (plain) for the outside programs that GalviRia's jobs start by path or name: the
// compare script host (wscript, found on PATH), a browser (chrome.exe, found through the
// registry's App Paths), Word (winword.exe, found through App Paths\Winword.exe's Path) and the XB
// data-centre client (WordAddin\TorreLorDataCenterClient.exe and RdDmsDataCenterClient.exe, from
// the add-in zip). Started under any of these names it appends one line to its log: the name, the
// arguments and the working folder, as JSON; it does nothing else.
//
//   mono OutsideProgram.exe --install <folder> <program folder> <server data folder>
//     puts a copy under each name into <folder> (wscript, chrome.exe, Office/winword.exe) and
//     points Mono's registry (current user) at them, puts the add-in as its installer leaves it
//     into <program folder>/WordAddin (TorreLorDataCenterClient.exe and the Word add-in key), and
//     the add-in zip the server stand-in offers into <server data folder>/update/xbupdate.zip.
//     Run with that <folder> first on PATH.
//   log: OUTSIDE_PROGRAM_LOG, else outside_programs.log beside the copy started.
using Microsoft.Win32;
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

[assembly: AssemblyFileVersion("1.0.0")]

namespace OutsideProgram
{
    internal static class Program
    {
        internal const string AppPaths = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\";
        internal const string AddinKey = @"Software\Microsoft\Office\Word\Addins\TorreLor.WordAddin";

        private static int Main(string[] args)
        {
            string self = Assembly.GetEntryAssembly().Location;
            if (args.Length == 4 && args[0] == "--install")
            {
                Install(self, args[1], args[2], args[3]);
                return 0;
            }
            string log = Environment.GetEnvironmentVariable("OUTSIDE_PROGRAM_LOG") ?? Path.Combine(Path.GetDirectoryName(self), "outside_programs.log");
            string line = "{\"program\":" + Quote(Path.GetFileName(self)) + ",\"args\":[" + string.Join(",", args.Select(Quote)) + "],\"dir\":" + Quote(Environment.CurrentDirectory) + "}";
            // one write at the log's end under a lock on its first byte: Mono's append mode seeks to
            // the end only when the file is opened, so programs started together wrote over each other
            byte[] bytes = new UTF8Encoding(false).GetBytes(line + "\n");
            using (FileStream stream = new FileStream(log, FileMode.Append, FileAccess.Write, FileShare.ReadWrite, bytes.Length))
            {
                while (true)
                {
                    try
                    {
                        stream.Lock(0, 1);
                        break;
                    }
                    catch (IOException)
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                }
                stream.Seek(0, SeekOrigin.End);
                stream.Write(bytes, 0, bytes.Length);
            }
            return 0;
        }

        private static string Quote(string text)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in text)
            {
                sb.Append(c == '"' || c == '\\' ? "\\" + c : c < ' ' ? "\\u" + ((int)c).ToString("x4") : c.ToString());
            }
            return sb.Append('"').ToString();
        }

        private static void Install(string self, string folder, string programFolder, string serverData)
        {
            folder = Path.GetFullPath(folder);
            Copy(self, Path.Combine(folder, "wscript"));
            // a name found on PATH is started only when it may be executed
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(folder, "wscript") + "\"").WaitForExit();
            Copy(self, Path.Combine(folder, "chrome.exe"));
            Copy(self, Path.Combine(folder, "Office", "winword.exe"));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppPaths + "chrome.exe"))
            {
                key.SetValue("", Path.Combine(folder, "chrome.exe"));
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AppPaths + "Winword.exe"))
            {
                key.SetValue("Path", Path.Combine(folder, "Office"));
            }

            Copy(self, Path.Combine(programFolder, "WordAddin", "TorreLorDataCenterClient.exe"));
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AddinKey))
            {
                key.SetValue("LoadBehavior", 3);
            }

            string zip = Path.Combine(serverData, "update", "xbupdate.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            File.Delete(zip);
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                archive.CreateEntryFromFile(self, "TorreLorDataCenterClient.exe");
                archive.CreateEntryFromFile(self, "RdDmsDataCenterClient.exe");
            }
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(from, to, true);
        }
    }
}
