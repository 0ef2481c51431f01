/*
 * Picks the search keywords for the app's package channel and hands them out one group at a time,
 * in a repeating order. InitData loads platform entries from one of two sources and keeps the
 * entry for the channel, or else the "Default" entry. GetSearchWordModels then steps through that
 * entry's groups by their Sort number. InitData must run first, because until then every call
 * returns null.
 */
using Wallpaper.Config;
using Wallpaper.DataSource.Model;
using Wallpaper.Tool;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Wallpaper.DataSource.Helper
{
    public class SearchKeyHelper
    {
        private static SearchKeyHelper instance;
        private static readonly object lockObject = new object();
        private List<PlatformSearchKeyModel> PlatformSearchKeyModels { get; set; } = new List<PlatformSearchKeyModel>();
        private List<SearchItem> PlatformSearchItems { get; set; } = new List<SearchItem>();
        /// <summary>
        /// Number of groups, set by InitData; the upper bound of the cycle in GetSearchWordModels.
        /// </summary>
        private int SearchItemsCount = 0;
        /// <summary>
        /// Creates the shared instance on first use; the second null check inside the lock stops
        /// two threads that both saw null from each creating one.
        /// </summary>
        public static SearchKeyHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (lockObject)
                    {
                        if (instance == null)
                        {
                            instance = new SearchKeyHelper();
                        }
                    }
                }
                return instance;
            }
        }
        /// <summary>
        /// Sort number of the group last returned; at 0, the next call starts at 1.
        /// </summary>
        public int CurrentSearchItems = 0;

        public SearchKeyHelper() { }
        public void InitData(bool isUploaderAli = false)
        {
            try
            {
                if (isUploaderAli)
                {
                    PlatformSearchKeyModels = DataSourceHelper.SearchWordModels;
                }
                else
                {
                    PlatformSearchKeyModels = Tencent_Oss_DataSourceHelper.Instance.dataSource.SearchWordModels;
                }
                // The channel's string form must equal Platform exactly.
                var channelSearchKeys = PlatformSearchKeyModels.FirstOrDefault(x => x.Platform == AppConfigManager.PackageChannel.ToString());
                if (channelSearchKeys != null)
                {
                    PlatformSearchItems = channelSearchKeys.SearchKeyList;
                    // A channel entry with no groups counts as missing, so the "Default" groups
                    // are used.
                    if (PlatformSearchItems.Count <= 0)
                    {
                        PlatformSearchItems = PlatformSearchKeyModels.FirstOrDefault(x => x.Platform == "Default").SearchKeyList;
                    }
                }
                else
                {
                    PlatformSearchItems = PlatformSearchKeyModels.FirstOrDefault(x => x.Platform == "Default").SearchKeyList;
                }
                SearchItemsCount = PlatformSearchItems.Count;
            }
            catch (Exception)
            {
                // Without a "Default" entry, or any data yet, there are no search items.
                PlatformSearchItems = PlatformSearchKeyModels?.FirstOrDefault(x => x.Platform == "Default")?.SearchKeyList;
                SearchItemsCount = PlatformSearchItems?.Count ?? 0;
            }            
        }

        /// <summary>
        /// 获取搜索树
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<SearchWordModel> GetSearchWordModels()
        {
            try
            {
                CurrentSearchItems++;
                // Wraps back to 1 after the last group: with 3 groups, successive calls use Sort
                // 1, 2, 3, 1.
                if (CurrentSearchItems > SearchItemsCount)
                {
                    CurrentSearchItems = 1;
                }
                // If no group has the current Sort, this is null and the loop throws, so the call
                // returns null.
                List<SearchWordModel> searchWordModels = PlatformSearchItems.FirstOrDefault(x => x.Sort == CurrentSearchItems)?.SearchKeyItem.OrderBy(x => x.No).ToList();
                ObservableCollection<SearchWordModel> searchWords = new ObservableCollection<SearchWordModel>();
                foreach (var item in searchWordModels)
                {
                    searchWords.Add(item);
                }
                return searchWords;
            }
            catch (Exception)
            {
                // On any failure, callers get null rather than an empty collection.
                return null;
            }
        }
    }
}
