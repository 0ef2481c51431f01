/*
 * Nests search words: each platform holds sorted groups, each holding numbered search words;
 * without JsonProperty, JSON keys follow the property names.
 */
using System.Collections.Generic;

namespace Wallpaper.DataSource.Model
{
    public class SearchWordModel
    {
        public int No { get; set; }
        public string SearchWord { get; set; }
    }
    public class SearchItem
    {
        public int Sort { get; set; }
        public List<SearchWordModel> SearchKeyItem { get; set; }
    }
    public class PlatformSearchKeyModel
    {
        public string Platform { get; set; }
        public List<SearchItem> SearchKeyList { get; set; }
    }
}
