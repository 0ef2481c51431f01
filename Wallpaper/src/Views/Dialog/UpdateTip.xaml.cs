/*
 * An update prompt that shows the available Version and, on confirm, can add that version to the
 * configured list of ignored updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Wallpaper.Helpers;
using Cursors = System.Windows.Input.Cursors;

namespace Wallpaper.Views.Dialog
{
    /// <summary>
    /// UpdateTip.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateTip : UserControl
    {
        public string Version { get; set; }
        public UpdateTip()
        {
            InitializeComponent();
            // The text is set on Loaded rather than in the constructor, so a Version assigned
            // after construction still appears.
            Loaded += (s, e) => tbVersion.Text = "发现新版本 " + Version;
        }

        private void bt_OK(object sender, RoutedEventArgs e)
        {
            AnalysisReportHelper.Report_FunctionUse("升级弹窗点击");
            // The click is reported every time; the ignore list changes only when the no-more-tip
            // option is checked.
            if (rbNoMoreTip.IsChecked.Value)
            {
                // The stored array is copied, extended and assigned back as a new array. For
                // example, ["a"] becomes ["a", Version].
                var ignoredVersions = new List<string>(ConfigHelper.Instance.IgnorantUpdateVersion);
                ignoredVersions.Add(Version);
                ConfigHelper.Instance.IgnorantUpdateVersion = ignoredVersions.ToArray();
            }
        }
    }
}
