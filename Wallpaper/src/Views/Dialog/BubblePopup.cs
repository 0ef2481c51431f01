using System.Windows.Controls.Primitives;

namespace Wallpaper.Views.Dialog
{
    /// <summary>
    /// 泡泡弹窗
    /// </summary>
    public class BubblePopup : Popup
    {
    }
}
