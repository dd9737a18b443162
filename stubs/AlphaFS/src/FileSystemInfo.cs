// Stands in for AlphaFS's FileSystemInfo, FileInfo, DirectoryInfo and FileSystemEntryInfo
// (namespace Alphaleonis.Win32.Filesystem): the members that GalviRia uses, each handed on to the
// System.IO object it wraps.
using System;
using System.IO;
using System.Linq;

namespace Alphaleonis.Win32.Filesystem
{
    public abstract class FileSystemInfo
    {
        internal readonly System.IO.FileSystemInfo Info;

        internal FileSystemInfo(System.IO.FileSystemInfo info)
        {
            Info = info;
        }

        public FileAttributes Attributes
        {
            get { return Info.Attributes; }
            set { Info.Attributes = value; }
        }

        public DateTime CreationTime => Info.CreationTime;

        public DateTime LastAccessTime => Info.LastAccessTime;

        public DateTime LastWriteTime => Info.LastWriteTime;

        public bool Exists => Info.Exists;

        public string Extension => Info.Extension;

        public string FullName => Info.FullName;

        public string Name => Info.Name;

        public FileSystemEntryInfo EntryInfo => new FileSystemEntryInfo(Info.FullName);

        public void Refresh() => Info.Refresh();

        public override string ToString() => Info.ToString();
    }

    public sealed class FileInfo : FileSystemInfo
    {
        private System.IO.FileInfo File => (System.IO.FileInfo)Info;

        public FileInfo(string fileName) : base(new System.IO.FileInfo(fileName))
        {
        }

        internal FileInfo(System.IO.FileInfo info) : base(info)
        {
        }

        public long Length => File.Length;

        public string DirectoryName => File.DirectoryName;

        public DirectoryInfo Directory => File.Directory == null ? null : new DirectoryInfo(File.Directory);

        public bool IsReadOnly
        {
            get { return File.IsReadOnly; }
            set { File.IsReadOnly = value; }
        }

        public FileInfo CopyTo(string destFileName) => new FileInfo(File.CopyTo(destFileName));
    }

    public sealed class DirectoryInfo : FileSystemInfo
    {
        private System.IO.DirectoryInfo Dir => (System.IO.DirectoryInfo)Info;

        public DirectoryInfo(string path) : base(new System.IO.DirectoryInfo(path))
        {
        }

        internal DirectoryInfo(System.IO.DirectoryInfo info) : base(info)
        {
        }

        public DirectoryInfo Parent => Dir.Parent == null ? null : new DirectoryInfo(Dir.Parent);

        public DirectoryInfo Root => new DirectoryInfo(Dir.Root);

        public void Create() => Dir.Create();

        public FileInfo[] GetFiles() => Dir.GetFiles().Select(f => new FileInfo(f)).ToArray();

        public DirectoryInfo[] GetDirectories() => Dir.GetDirectories().Select(d => new DirectoryInfo(d)).ToArray();
    }

    public class FileSystemEntryInfo
    {
        public FileSystemEntryInfo(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}
