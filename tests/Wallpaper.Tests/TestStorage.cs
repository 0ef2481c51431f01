/*
 * Builds, once per process, a temporary storage folder for the data layer. It holds the catalogue,
 * search words, versions, prices and A/B groups, plus four JPEG sizes for each of two wallpapers.
 * It then points every storage URL setting at that folder. Use triggers the write through a Lazy,
 * so however many tests call it, the files and settings are set up once. The JSON shapes and
 * values here are what the assertions in the other test classes expect.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Newtonsoft.Json;
using Wallpaper.Config;

namespace Wallpaper.Tests
{
    /// <summary>
    /// A storage folder written by the tests, reached through file:// like the storage replacement;
    /// the data layer loads once per process, so every test that touches it calls Use() first.
    /// </summary>
    static class TestStorage
    {
        public const string Sky = "11111111-aaaa-4000-8000-000000000001";
        public const string Sea = "22222222-bbbb-4000-8000-000000000002";
        /// <summary>
        /// A new GUID per process, so separate runs don't write into the same folder.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "wallpaper-storage-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Lazy's default thread-safe mode runs Write once, even when tests on several threads call
        /// Use together.
        /// </summary>
        static readonly Lazy<bool> s_r_Written = new Lazy<bool>(Write);

        public static void Use()
        {
            // Reading Value runs Write on the first call only.
            _ = s_r_Written.Value;
        }

        static bool Write()
        {
            Directory.CreateDirectory(Path.Combine(Folder, "wallpaper"));
            Put("DataBase_Version.txt", "7");
            // The wallpapers are listed Sky first, which is the order the catalogue test expects.
            Put("DataBase.json", new
            {
                WallpaperModels = new[]
                {
                    new { n = "Sky", t = 0, g = Sky, c = 0, e = ".jpg" },
                    new { n = "Sea", t = 0, g = Sea, c = 1, e = ".jpg" }
                },
                Categorys_0 = new[] { "Nature", "City" },
                Categorys_1 = new[] { "Motion" }
            });
            // The suffixes 5 to 8 are the integer values of the four resolutions. Each size is
            // different, so the size test can tell them apart.
            foreach (var guid in new[] { Sky, Sea })
            {
                Image(guid + "_5.jpg", 64, 36);
                Image(guid + "_6.jpg", 128, 72);
                Image(guid + "_7.jpg", 192, 108);
                Image(guid + "_8.jpg", 256, 144);
            }
            // The Default platform has two sorted lists, the second holding one word, and
            // Microsoft has one list; the search word test relies on exactly this.
            Put("SearchWord.json", new object[]
            {
                new { Platform = "Default", SearchKeyList = new object[]
                {
                    new { Sort = 1, SearchKeyItem = new[] { new { No = 2, SearchWord = "sea" }, new { No = 1, SearchWord = "sky" } } },
                    new { Sort = 2, SearchKeyItem = new[] { new { No = 1, SearchWord = "city" } } }
                } },
                new { Platform = "Microsoft", SearchKeyList = new object[]
                {
                    new { Sort = 1, SearchKeyItem = new[] { new { No = 1, SearchWord = "store" } } }
                } }
            });
            Put("Version.json", new[] { new { Version = "2.0.0.0", Channel = "Official" } });
            // The fields keep the snake_case names function_id, price and subject used in the
            // JSON.
            Put("Price.json", new[] { new { function_id = "0001", price = 30.0, subject = "VIP" } });
            // OpenTest always draws Contrast (weights 1 and 0), ClosedTest is closed, and
            // StoreTest targets another platform.
            Put("ABGroup.json", new
            {
                ABGroups = new object[]
                {
                    new { ABTestName = "OpenTest", IsOpen = 1, PublishPlatform = new[] { "Official" },
                          Weights = new[] { new { ABGroupName = "Contrast", Weight = 1.0 }, new { ABGroupName = "Default", Weight = 0.0 } } },
                    new { ABTestName = "ClosedTest", IsOpen = 0, PublishPlatform = new[] { "Official" },
                          Weights = new[] { new { ABGroupName = "Contrast", Weight = 1.0 } } },
                    new { ABTestName = "StoreTest", IsOpen = 1, PublishPlatform = new[] { "Store" },
                          Weights = new[] { new { ABGroupName = "Contrast", Weight = 1.0 } } }
                }
            });

            var url = new Uri(Folder + Path.DirectorySeparatorChar).AbsoluteUri;
            AppConfigManager.OssUrl = url;
            AppConfigManager.TencentCosUrl = url;
            AppConfigManager.AbroadOssUrl = url;
            AppConfigManager.PackageName = "WallpaperTests-" + Guid.NewGuid().ToString("N");
            return true;
        }

        static void Put(string name, object content)
        {
            // A string is written as it stands (the version file), and anything else as JSON.
            File.WriteAllText(Path.Combine(Folder, name), content as string ?? JsonConvert.SerializeObject(content));
        }

        static void Image(string name, int width, int height)
        {
            // Blank bitmaps, so only their pixel size and file length matter to the tests.
            using (var image = new Bitmap(width, height)) image.Save(Path.Combine(Folder, "wallpaper", name), ImageFormat.Jpeg);
        }
    }
}
