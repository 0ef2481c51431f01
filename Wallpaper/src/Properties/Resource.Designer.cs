using System.Globalization;
using System.Resources;

namespace Wallpaper.Properties
{
    /// <summary>
    /// The strings of Resource.resx.
    /// </summary>
    internal static class Resource
    {
        static ResourceManager s_resourceManager;

        internal static ResourceManager ResourceManager => s_resourceManager ?? (s_resourceManager = new ResourceManager("Wallpaper.Properties.Resource", typeof(Resource).Assembly));

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Words a complaint may not hold, one per line.
        /// </summary>
        internal static string CussWords => ResourceManager.GetString("CussWords", Culture);
    }
}
