using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace Wallpaper.Helper
{
    public static class MD5Helper
    {
        /// <summary>
        /// The MD5 of the file's content, as lower-case hex.
        /// </summary>
        public static string CalculateMD5(string filePath)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(filePath))
            {
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
        }
    }
}
