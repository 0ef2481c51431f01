namespace Wallpaper.Helpers
{
    public static class Utils
    {
        /// <summary>
        /// The system's scaling: 1 at 96 dots per inch.
        /// </summary>
        public static double DpiRatio() => ResolutionHelper.GetDpiForSystem() / 96d;
    }
}
