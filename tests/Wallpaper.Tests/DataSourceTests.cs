/*
 * Tests the data layer over the storage folder that TestStorage writes. The catalogue, versions,
 * prices and A/B groups load from its JSON files, and wallpapers download per resolution into the
 * cache. A local library survives a reload, and storage that can't be reached falls back to what
 * was cached. Reloaded builds a fresh source and waits for its Init, so a test can check what a
 * later start would read. DataSourceHelper loads once per process and every test here shares it,
 * so tests that change a setting put it back in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Torlavex.Models.App;
using Wallpaper.Config;
using Wallpaper.DataSource.Helper;
using Wallpaper.DataSource.Model;
using Wallpaper.Infrastructure.Enum;
using Xunit;

namespace Wallpaper.Tests
{
    /// <summary>
    /// DataSourceHelper and the data sources over a storage folder the tests write (TestStorage).
    /// </summary>
    public class DataSourceTests
    {
        public DataSourceTests()
        {
            // Writes the storage folder and points the URL settings at it before any data source
            // reads them.
            TestStorage.Use();
        }

        static StorageDataSource Reloaded()
        {
            // A new source, not DataSourceHelper's cached one, so what it reports comes from disk
            // and storage as they are now.
            var source = new OssDataSource();
            source.Init().Wait();
            return source;
        }

        [Fact]
        public void TheCatalogueLoadsThroughDataSourceHelper()
        {
            // The order follows the WallpaperModels array of DataBase.json: Sky, then Sea.
            Assert.Equal(new[] { TestStorage.Sky, TestStorage.Sea }, DataSourceHelper.OssDS.WallpaperModels.Select(w => w.GUID));
            Assert.Equal(new[] { "Nature", "City" }, DataSourceHelper.OssDS.Categorys_0);
            // With IsAbroad off, the singleton holds the domestic OssDataSource.
            Assert.IsType<OssDataSource>(Tencent_Oss_DataSourceHelper.Instance.dataSource);
            Assert.Equal("2.0.0.0", DataSourceHelper.Version.Single(v => v.Channel == "Official").Version);
            // Price.json names the field function_id; the model gives it as FunctionId.
            Assert.Equal(30.0, DataSourceHelper.Price.Single(p => p.FunctionId == "0001").Price);
            Assert.Equal(3, DataSourceHelper.ABGroup.ABGroups.Length);
            // The storage's DataBase_Version.txt holds 7, and loading records that version at the
            // cache's version path.
            Assert.Equal("7", File.ReadAllText(WallpaperCacheHelper.DatabaseVersionPath).Trim());
        }

        [Fact]
        public void EachResolutionDownloadsIntoTheCacheWithProgress()
        {
            var source = Reloaded();
            // The storage file for a resolution is named guid_N.jpg, where N is the enum's integer
            // value. So these four resolutions must match the _5 to _8 images that TestStorage
            // writes, or ReadAllBytes fails.
            foreach (var resolution in new[] { ResolutionType.Resolution_Visual, ResolutionType.Resolution_Description, ResolutionType.Resolution_1080P_2K, ResolutionType.Resolution_2K_4K })
            {
                var progress = new List<double>();
                // progress.Add gets each reported value; the last one must be 100.
                var path = source.DownloadWallpaperAsync(TestStorage.Sea, resolution, progress.Add).Result;
                Assert.Equal(WallpaperCacheHelper.CachePath_0, Path.GetDirectoryName(path));
                Assert.Equal(File.ReadAllBytes(Path.Combine(TestStorage.Folder, "wallpaper", $"{TestStorage.Sea}_{(int)resolution}.jpg")), File.ReadAllBytes(path));
                Assert.Equal(100, progress.Last());
            }
            // A GUID that is not in the catalogue gives null rather than an exception.
            Assert.Null(DataSourceHelper.DownloadWallpaper("no-such-guid", ResolutionType.Resolution_Visual));
        }

        [Fact]
        public void ALocalSaveSurvivesAReloadAndADeleteRemovesIt()
        {
            var preview = DataSourceHelper.DownloadWallpaper(TestStorage.Sky, ResolutionType.Resolution_Visual);
            var full = DataSourceHelper.DownloadWallpaper(TestStorage.Sky, ResolutionType.Resolution_1080P_2K);
            DataSourceHelper.LocalDS.WallpaperModels.Add((WallpaperDescriptionJsonModel)DataSourceHelper.OssDS.WallpaperModels.First(w => w.GUID == TestStorage.Sky).Clone());
            DataSourceHelper.SetLocalWallpaper(preview, TestStorage.Sky, ResolutionType.Resolution_Visual);
            DataSourceHelper.SetLocalWallpaper(full, TestStorage.Sky, ResolutionType.Resolution_1080P_2K);
            // UpdateLocalDataSource writes the local library to disk; without it the reload below
            // would not see Sky.
            DataSourceHelper.UpdateLocalDataSource();

            var reloaded = Reloaded();
            Assert.Contains(reloaded.LocalDS.WallpaperModels, w => w.GUID == TestStorage.Sky);
            // Only the 1080P image was saved: a 2K request takes it from the local library.
            var local = reloaded.GetLocalWallpaperAsync(TestStorage.Sky, ResolutionType.Resolution_2K_4K, null).Result;
            // The file comes from the local library folder, not from the download cache.
            Assert.Equal(WallpaperCacheHelper.LocalPath_0, Path.GetDirectoryName(local));
            Assert.Equal(File.ReadAllBytes(full), File.ReadAllBytes(local));

            // DeleteLocal takes the files away, and removing the entry and saving again takes the
            // record away; both are checked after a reload.
            DataSourceHelper.DeleteLocal(TestStorage.Sky);
            DataSourceHelper.LocalDS.WallpaperModels.RemoveAll(w => w.GUID == TestStorage.Sky);
            DataSourceHelper.UpdateLocalDataSource();
            Assert.DoesNotContain(Reloaded().LocalDS.WallpaperModels, w => w.GUID == TestStorage.Sky);
            Assert.False(File.Exists(local));
        }

        [Fact]
        public void AnUnreachableStorageKeepsTheCachedCatalogue()
        {
            // Reading OssDS forces the one-time load while the URL still works, so the catalogue
            // is in the cache before the storage goes missing.
            _ = DataSourceHelper.OssDS;
            var url = AppConfigManager.OssUrl;
            try
            {
                // A file URL to a folder that does not exist stands for storage that can't be
                // reached.
                AppConfigManager.OssUrl = new Uri(Path.Combine(TestStorage.Folder, "missing") + "/").AbsoluteUri;
                var offline = Reloaded();
                // Both wallpapers still come from the cached catalogue. Search words and downloads
                // have no cache to fall back on, so they give an empty list and null.
                Assert.Equal(2, offline.OssDS.WallpaperModels.Count);
                Assert.Empty(offline.SearchWordModels);
                Assert.Null(offline.DownloadWallpaperAsync(TestStorage.Sky, ResolutionType.Resolution_Description, null).Result);
            }
            finally
            {
                AppConfigManager.OssUrl = url;
            }
        }

        [Fact]
        public void AnOverseasBuildLoadsTheOverseasCatalogueOfTheStorageReplacement()
        {
            var url = AppConfigManager.AbroadOssUrl;
            try
            {
                AppConfigManager.IsAbroad = true;
                // Repository() resolves to the source tree, whose stubs/DataStorage folder holds
                // the overseas catalogue.
                AppConfigManager.AbroadOssUrl = new Uri(Path.Combine(Repository(), "stubs", "DataStorage") + "/").AbsoluteUri;
                // Init picks the data source from IsAbroad, so it must run again after the flag
                // changes.
                Tencent_Oss_DataSourceHelper.Instance.Init().Wait();
                var source = Assert.IsType<AbroadOssDataSource>(Tencent_Oss_DataSourceHelper.Instance.dataSource);
                Assert.Equal(new[] { "Morning Light", "Starry Night", "Flowing Light" }, source.OssDS.WallpaperModels.Select(w => w.Name));
            }
            finally
            {
                AppConfigManager.IsAbroad = false;
                AppConfigManager.AbroadOssUrl = url;
                // Running Init again with the flag and URL restored puts the domestic source back
                // for the other tests that share the singleton.
                Tencent_Oss_DataSourceHelper.Instance.Init().Wait();
            }
        }

        /// <summary>
        /// CallerFilePath is filled in at compile time with this file's path, so two levels up from
        /// tests/Wallpaper.Tests is the repository root. The source tree must therefore be present
        /// where the tests run.
        /// </summary>
        static string Repository([CallerFilePath] string file = "")
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
        }

        [Fact]
        public void SizesAreTheFilesOwn()
        {
            // Width and height are read from the stored image, which TestStorage saved at 256 by
            // 144 for _8; the length is that file's byte size.
            var (width, height, length) = DataSourceHelper.GetWallpaperSize(true, TestStorage.Sea, ResolutionType.Resolution_2K_4K);
            Assert.Equal((256, 144), (width, height));
            Assert.Equal(new FileInfo(Path.Combine(TestStorage.Folder, "wallpaper", TestStorage.Sea + "_8.jpg")).Length, length);
        }

        [Fact]
        public void SearchWordsRotateAndFallBackToDefault()
        {
            var channel = AppConfigManager.PackageChannel;
            try
            {
                // The Microsoft channel uses the list for Platform "Microsoft", which holds the
                // single word "store".
                AppConfigManager.PackageChannel = PublishPlatform.Microsoft;
                SearchKeyHelper.Instance.InitData(true);
                Assert.Equal(new[] { "store" }, SearchKeyHelper.Instance.GetSearchWordModels().Select(w => w.SearchWord));

                // A channel with no list of its own falls back to the lists of the Default
                // platform.
                AppConfigManager.PackageChannel = PublishPlatform.无;
                SearchKeyHelper.Instance.InitData();
                var first = SearchKeyHelper.Instance.GetSearchWordModels().Select(w => w.SearchWord).ToArray();
                var second = SearchKeyHelper.Instance.GetSearchWordModels().Select(w => w.SearchWord).ToArray();
                var third = SearchKeyHelper.Instance.GetSearchWordModels().Select(w => w.SearchWord).ToArray();
                // Default has two lists and the calls alternate between them, so the third call
                // repeats the first. Within the Sort 1 list, words come in order of No: sky (1)
                // before sea (2).
                Assert.Equal(new[] { "city" }, first);
                Assert.Equal(new[] { "sky", "sea" }, second);
                Assert.Equal(first, third);
            }
            finally
            {
                AppConfigManager.PackageChannel = channel;
            }
        }
    }
}
