// Stand-in for the SEM install-attribution service behind the installer (an ad service, not rebuilt):
// plain. It reports nothing, finds no ad-click data and no download configuration.
using System.Collections.Generic;

namespace Wallpaper.InstallerDataReport
{
    public enum ConvertType
    {
        Active
    }

    /// <summary>
    /// The ad click that led to the download, as the service reports it.
    /// </summary>
    public class SEMReportModel
    {
        public string keywordId { get; set; }
        public string downExeName { get; set; }
        public string creativeid { get; set; }
        public string groupid { get; set; }
        public string planid { get; set; }
        public string qhclickid { get; set; }
        public string pageVersion { get; set; }
    }

    public static class SEMDataReport
    {
        public static SEMReportModel SendDownloaderMsg(ConvertType type, bool isActive, string message)
        {
            return new SEMReportModel();
        }
    }

    public static class SemHelp
    {
        public static Dictionary<string, string> config_dic;

        public static void CompletDownConfigFile()
        {
        }
    }
}
