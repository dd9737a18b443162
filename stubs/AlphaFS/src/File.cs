// Stands in for AlphaFS (namespace Alphaleonis.Win32.Filesystem), which installs but fails on
// Linux: the members that PririVio.WPF and GalviRia call, each handed on to System.IO.
using System.IO;
using System.Text;

namespace Alphaleonis.Win32.Filesystem
{
    public static class File
    {
        public static bool Exists(string path) => System.IO.File.Exists(path);

        public static void Delete(string path) => System.IO.File.Delete(path);

        public static void Delete(string path, bool ignoreReadOnly) { if (ignoreReadOnly && System.IO.File.Exists(path)) System.IO.File.SetAttributes(path, FileAttributes.Normal); System.IO.File.Delete(path); }

        public static FileStream Open(string path, FileMode mode, FileAccess access) => Open(path, mode, access, FileShare.None);

        /// <summary>
        /// Append opens the file as the Windows API does (open or create, then the end), whatever
        /// the access; System.IO takes Append with write-only access alone
        /// </summary>
        public static FileStream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            if (mode != FileMode.Append)
            {
                return System.IO.File.Open(path, mode, access, share);
            }
            FileStream stream = System.IO.File.Open(path, FileMode.OpenOrCreate, access, share);
            stream.Seek(0, SeekOrigin.End);
            return stream;
        }

        public static FileStream OpenRead(string path) => System.IO.File.OpenRead(path);

        public static FileStream Create(string path) => System.IO.File.Create(path);

        public static StreamWriter CreateText(string path) => System.IO.File.CreateText(path);

        public static string ReadAllText(string path, Encoding encoding) => System.IO.File.ReadAllText(path, encoding);

        public static void WriteAllText(string path, string contents, Encoding encoding) => System.IO.File.WriteAllText(path, contents, encoding);

        public static void AppendAllText(string path, string contents) => System.IO.File.AppendAllText(path, contents);

        public static void Move(string sourceFileName, string destFileName) => System.IO.File.Move(sourceFileName, destFileName);

        public static void Copy(string sourceFileName, string destFileName, bool overwrite) => System.IO.File.Copy(sourceFileName, destFileName, overwrite);

        public static FileAttributes GetAttributes(string path) => System.IO.File.GetAttributes(path);

        public static void SetAttributes(string path, FileAttributes fileAttributes) => System.IO.File.SetAttributes(path, fileAttributes);
    }

    public static class Directory
    {
        public static bool Exists(string path) => System.IO.Directory.Exists(path);

        public static DirectoryInfo CreateDirectory(string path) => new DirectoryInfo(System.IO.Directory.CreateDirectory(path));

        public static void Delete(string path) => System.IO.Directory.Delete(path);

        public static void Delete(string path, bool recursive) => System.IO.Directory.Delete(path, recursive);

        public static void Move(string sourceDirName, string destDirName) => System.IO.Directory.Move(sourceDirName, destDirName);

        public static DirectoryInfo GetParent(string path)
        {
            var parent = System.IO.Directory.GetParent(path);
            return parent == null ? null : new DirectoryInfo(parent);
        }

        public static string[] GetFiles(string path) => System.IO.Directory.GetFiles(path);

        public static string[] GetFiles(string path, string searchPattern, SearchOption searchOption) => System.IO.Directory.GetFiles(path, searchPattern, searchOption);

        public static string[] GetDirectories(string path) => System.IO.Directory.GetDirectories(path);

        public static string[] GetFileSystemEntries(string path) => System.IO.Directory.GetFileSystemEntries(path);

        public static string[] GetFileSystemEntries(string path, string searchPattern, SearchOption searchOption) => System.IO.Directory.GetFileSystemEntries(path, searchPattern, searchOption);
    }

    public static class Path
    {
        public static string Combine(params string[] paths) => System.IO.Path.Combine(paths);

        public static string GetDirectoryName(string path) => System.IO.Path.GetDirectoryName(path);

        public static string GetExtension(string path) => System.IO.Path.GetExtension(path);

        public static string GetFileName(string path) => System.IO.Path.GetFileName(path);

        public static string GetFileNameWithoutExtension(string path) => System.IO.Path.GetFileNameWithoutExtension(path);

        public static string GetFullPath(string path) => System.IO.Path.GetFullPath(path);
    }
}
