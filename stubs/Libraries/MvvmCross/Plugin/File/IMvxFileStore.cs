// Stand-in for MvvmCross.Plugin.File (not served here): file store contract.
using System.Collections.Generic;

namespace MvvmCross.Plugin.File
{
    /// <summary>Stores files under the app's data folder.</summary>
    public interface IMvxFileStore
    {
        string NativePath(string path);

        bool Exists(string path);

        void WriteFile(string path, IEnumerable<byte> contents);

        void DeleteFile(string path);
    }
}
