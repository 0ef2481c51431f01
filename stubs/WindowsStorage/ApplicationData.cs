/*
 * Stand-in for Windows.Storage.ApplicationData of the UWP host, which a desktop build can't have:
 * the package's local cache folder is taken to be LocalApplicationData\LocalCache.
 */
using System;

namespace Windows.Storage
{
    public class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public StorageFolder LocalCacheFolder { get; } =
            new StorageFolder(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LocalCache"));
    }

    public class StorageFolder
    {
        public StorageFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
