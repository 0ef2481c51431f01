using System.Windows;
using Wallpaper.ViewModels;

namespace Wallpaper.Views.Dialog
{
    /// <summary>
    /// The widget's tutorial tip; the one shown last is PendantTips, which the tutorial closes.
    /// </summary>
    public partial class PendantTipsWindows : Window
    {
        public static PendantTipsWindows PendantTips { get; private set; }

        public PendantTipsWindows(TutorialEnum tutorial)
        {
            InitializeComponent();
            tbTip.Text = tutorial == TutorialEnum.FirstTime
                ? "拖动挂件可以移动位置，下拉挂件切换下一张壁纸，右键打开菜单，双击打开主界面。"
                : "轮播列表里只有一张壁纸，添加更多壁纸后下拉挂件即可切换。";
            Loaded += (s, e) => PendantTips = this;
        }
    }
}
