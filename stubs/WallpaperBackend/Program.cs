/*
 * Starts the backend replacement: WallpaperBackend.exe [port] [store.json].
 */
using System;
using System.IO;

namespace WallpaperBackend
{
    static class Program
    {
        static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var store = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "store.json");
            using (var server = new BackendServer(port, store))
            {
                server.Start();
                Console.WriteLine($"Wallpaper backend on http://localhost:{port}/ (store {store}); Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
