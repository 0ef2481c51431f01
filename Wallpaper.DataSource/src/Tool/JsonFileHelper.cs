using System.IO;
using Newtonsoft.Json;

namespace Wallpaper.Tool
{
    /// <summary>
    /// Reads and writes the data layer's JSON files.
    /// </summary>
    public static class JsonFileHelper
    {
        /// <summary>
        /// The object in the file, or default when the file is missing or empty.
        /// </summary>
        public static T Read<T>(string filePath)
        {
            return File.Exists(filePath) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath)) : default(T);
        }

        public static void Write(string filePath, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, JsonConvert.SerializeObject(value));
        }
    }
}
