/*
 * Keeps all settings in one JObject, loaded once when the singleton Instance is built. Each
 * property reads and writes the key equal to its own name through Get and Set, using
 * CallerMemberName. Get returns the property's default when the key is missing or null. Every Set
 * rewrites the whole file under a shared lock. IsAutoLaunch also adds or removes a registry Run
 * entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// The user's settings, kept in one JSON file under the local application data and written at
    /// once on every change, so the next start reads them back.
    /// </summary>
    public class ConfigHelper
    {
        /// <summary>
        /// The Run key under HKEY_CURRENT_USER, whose values Windows launches at sign-in. RunValue
        /// names this app's entry.
        /// </summary>
        const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        const string RunValue = "Torlavex.Wallpaper";

        static readonly object s_r_Lock = new object();

        public static string FilePath { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Torlavex.Wallpaper", "config.json");

        public static ConfigHelper Instance { get; } = new ConfigHelper();

        readonly JObject _values;

        ConfigHelper()
        {
            try
            {
                // The file is read only here. Later changes made to it outside the app are not
                // seen and are overwritten by the next Set.
                _values = File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
            }
            catch (JsonException)
            {
                // Malformed JSON starts the app from empty settings, and all properties read as
                // their defaults.
                _values = new JObject();
            }
        }

        public bool IsAutoLaunch
        {
            get => Get(false);
            set
            {
                // The setting is stored before the registry is touched, so if the registry write
                // throws, the stored value has already changed.
                Set(value);
                // Starts the app with the argument "startup" at sign-in, which App.Application_Startup reads.
                using (var run = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    // The command line is the quoted entry assembly path followed by "startup".
                    // DeleteValue with false does not throw when the entry is missing.
                    if (value) run.SetValue(RunValue, $"\"{System.Reflection.Assembly.GetEntryAssembly()?.Location}\" startup");
                    else run.DeleteValue(RunValue, false);
                }
            }
        }

        /// <summary>
        /// The key is the property name, so renaming a property makes its saved value unreadable;
        /// it then reads as the default.
        /// </summary>
        public bool UseWallpaperWhenLaunch { get => Get(false); set => Set(value); }
        public string WallpaperGuid { get => Get<string>(null); set => Set(value); }
        public bool AutoLock { get => Get(false); set => Set(value); }
        public int AutoLockTime { get => Get(5); set => Set(value); }
        public string LockScreenGuid { get => Get<string>(null); set => Set(value); }
        public bool UnlockWithPassword { get => Get(false); set => Set(value); }
        public bool IsEnablingWidgets { get => Get(false); set => Set(value); }
        public bool IsNewUsersDisplayingTutorials { get => Get(false); set => Set(value); }

        /// <summary>
        /// Interface zoom in percent: 100, 90 or 70.
        /// </summary>
        public int Scaleofzoom { get => Get(100); set => Set(value); }

        /// <summary>
        /// The zoom by its size name, the same setting as Scaleofzoom: 大 (100), 中 (90), 小 (70).
        /// </summary>
        public string Zoomtype => Scaleofzoom == 90 ? "中" : Scaleofzoom == 70 ? "小" : "大";

        public bool IsUseCarousel { get => Get(false); set => Set(value); }

        /// <summary>
        /// Seconds between two carousel wallpapers.
        /// </summary>
        public int CarouselInterval { get => Get(60); set => Set(value); }

        /// <summary>
        /// "Customization" (the user's queue), "Video" or "Picture" (the subscriptions).
        /// </summary>
        public string CarouselType { get => Get("Customization"); set => Set(value); }
        public string[] CarouselWallpaperGUIDs { get => Get(new string[0]); set => Set(value); }
        /// <summary>
        /// ToObject returns a new list on each read. Adding to it changes nothing until the list is
        /// assigned back through the setter.
        /// </summary>
        public List<string> SubscribecWallpapers { get => Get(new List<string>()); set => Set(value); }
        public List<string> SubscribeDynamicWallpapers { get => Get(new List<string>()); set => Set(value); }

        /// <summary>
        /// DateTime.MinValue stands for "never shown" when nothing is stored.
        /// </summary>
        public DateTime UpdatePopupDate { get => Get(DateTime.MinValue); set => Set(value); }
        public string[] IgnorantUpdateVersion { get => Get(new string[0]); set => Set(value); }
        public DateTime FeedBackPopupDate { get => Get(DateTime.MinValue); set => Set(value); }
        public string[] IgnorantFeedBackVersion { get => Get(new string[0]); set => Set(value); }

        public bool IsGetCoupon { get => Get(false); set => Set(value); }
        public DateTime CouponCollectionTime { get => Get(DateTime.MinValue); set => Set(value); }

        internal T Get<T>(T fallback, [CallerMemberName] string name = null)
        {
            lock (s_r_Lock)
            {
                var value = _values[name];
                // For example, with no "AutoLockTime" key, or a JSON null stored under it, the
                // result is 5.
                return value == null || value.Type == JTokenType.Null ? fallback : value.ToObject<T>();
            }
        }

        internal void Set<T>(T value, [CallerMemberName] string name = null)
        {
            lock (s_r_Lock)
            {
                // Null is stored as a JSON null, which Get turns back into the fallback.
                _values[name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                // Creating the folder on every write covers the first run, when it does not exist
                // yet.
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                // The whole document is written each time. Holding the lock keeps concurrent
                // setters from interleaving their writes.
                File.WriteAllText(FilePath, _values.ToString());
            }
        }
    }
}
