using System;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// When this copy was installed and last updated, kept with the settings from the first run on.
    /// </summary>
    public static class InstallHelper
    {
        static readonly bool s_firstRun;

        static InstallHelper()
        {
            var config = ConfigHelper.Instance;
            var version = typeof(InstallHelper).Assembly.GetName().Version.ToString();
            if (config.Get<DateTime?>(null, "InstallDateTime") == null)
            {
                s_firstRun = true;
                config.Set(DateTime.Now, "InstallDateTime");
            }
            if (config.Get<string>(null, "InstalledVersion") != version)
            {
                config.Set(DateTime.Now, "UpdateDateTime");
                config.Set(version, "InstalledVersion");
            }
        }

        /// <summary>
        /// Installed today.
        /// </summary>
        public static bool IsNewUser => GetInstallDateTime().Date == DateTime.Today;

        /// <summary>
        /// This start is the first since the install.
        /// </summary>
        public static bool IsFirstRun() => s_firstRun;

        public static DateTime GetInstallDateTime() => ConfigHelper.Instance.Get(DateTime.Now, "InstallDateTime");

        /// <summary>
        /// The first start of the running version.
        /// </summary>
        public static DateTime GetUpdateDateTime() => ConfigHelper.Instance.Get(DateTime.Now, "UpdateDateTime");
    }
}
