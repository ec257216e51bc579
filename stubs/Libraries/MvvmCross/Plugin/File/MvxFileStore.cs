// Stand-in for MvvmCross.Plugin.File (not served here): file store under the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MvvmCross.Plugin.File
{
    /// <summary>
    /// Keeps files under <c>Environment.SpecialFolder.Personal</c>; relative paths are taken from
    /// there, absolute paths are used as they are.
    /// </summary>
    public class MvxFileStore : IMvxFileStore
    {
        public string NativePath(string path)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), path);
        }

        public bool Exists(string path)
        {
            return System.IO.File.Exists(NativePath(path));
        }

        public void WriteFile(string path, IEnumerable<byte> contents)
        {
            var fullPath = NativePath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            System.IO.File.WriteAllBytes(fullPath, contents.ToArray());
        }

        public void DeleteFile(string path)
        {
            System.IO.File.Delete(NativePath(path));
        }
    }
}
