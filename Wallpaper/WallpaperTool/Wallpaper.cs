using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Wallpaper
{
    /// <summary>
    /// Sets the desktop wallpaper the way Windows does it: the style in the registry, then
    /// SystemParametersInfo.
    /// </summary>
    public static class Wallpaper
    {
        public enum Style
        {
            Fill
        }

        const uint SPI_SETDESKWALLPAPER = 20;
        const uint SPIF_UPDATEINIFILE = 0x01;
        const uint SPIF_SENDWININICHANGE = 0x02;

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern bool SystemParametersInfo(uint uiAction, uint uiParam, string pvParam, uint fWinIni);

        /// <summary>
        /// Sets a local image or an image URL as the desktop wallpaper. A URL is first downloaded
        /// into the temp folder that the tool's clear button deletes.
        /// </summary>
        public static void Set(string uri, Style style)
        {
            var path = uri;
            if (Uri.TryCreate(uri, UriKind.Absolute, out var url) && !url.IsFile)
            {
                var dirPath = Path.Combine(Directory.GetCurrentDirectory(), "temp");
                Directory.CreateDirectory(dirPath);
                path = Path.Combine(dirPath, Path.GetFileName(url.LocalPath));
                using (var client = new WebClient())
                {
                    client.DownloadFile(url, path);
                }
            }

            using (var key = Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop"))
            {
                if (style == Style.Fill)
                {
                    key.SetValue("WallpaperStyle", "10");
                    key.SetValue("TileWallpaper", "0");
                }
            }

            SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, Path.GetFullPath(path), SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
        }
    }
}
