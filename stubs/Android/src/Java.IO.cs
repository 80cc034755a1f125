// Stand-in for Mono.Android's Java.IO namespace (java.io): File over the managed file system, and the
// exceptions and descriptor type the code names.
using System;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace Java.IO
{
    /// <summary>
    /// File works directly on the managed file system, and its results differ from java.io.File in
    /// places.
    /// </summary>
    public class FileDescriptor : Java.Lang.Object { }
}

namespace Java.IO
{
    public interface ISerializable : IJavaObject { }

    public class File : Java.Lang.Object, ISerializable
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); Path = path; }
        public File(File parent, string child) : this(System.IO.Path.Combine(parent.AbsolutePath, child)) { }
        public File(string parent, string child) : this(System.IO.Path.Combine(parent, child)) { }

        public static readonly string Separator = "/";
        public string AbsolutePath { get; }
        public string CanonicalPath => System.IO.Path.GetFullPath(AbsolutePath);
        /// <summary>
        /// Java's mkdir returns false when the directory exists or its parent is missing, but this
        /// one creates missing parents and returns true.
        /// </summary>
        public bool Mkdir() { System.IO.Directory.CreateDirectory(AbsolutePath); return true; }
        public string Path { get; }
        public string Name => System.IO.Path.GetFileName(AbsolutePath);
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
        public bool IsDirectory => System.IO.Directory.Exists(AbsolutePath);
        public long Length() => System.IO.File.Exists(AbsolutePath) ? new System.IO.FileInfo(AbsolutePath).Length : 0;
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(AbsolutePath); return true; }
        public bool Delete()
        {
            if (System.IO.File.Exists(AbsolutePath)) { System.IO.File.Delete(AbsolutePath); return true; }
            if (System.IO.Directory.Exists(AbsolutePath)) { System.IO.Directory.Delete(AbsolutePath); return true; }
            return false;
        }
        public override string ToString() => Path;
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class FileNotFoundException : IOException
    {
        public FileNotFoundException() { }
        public FileNotFoundException(string message) : base(message) { }
    }
}
