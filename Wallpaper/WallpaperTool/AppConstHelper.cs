using System;

namespace Wallpaper
{
    public static class AppConstHelper
    {
        static readonly Random s_r_Random = new Random();

        /// <summary>
        /// A random number from min (inclusive) to max (exclusive).
        /// </summary>
        public static int Next(int min, int max)
        {
            return s_r_Random.Next(min, max);
        }
    }
}
