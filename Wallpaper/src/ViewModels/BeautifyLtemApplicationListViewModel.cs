/*
 * Exposes a bindable collection of beautify items and fills it at construction with six entries,
 * one per category, whose display names say no effect is set yet.
 */
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;

namespace Wallpaper.ViewModels
{
    public class BeautifyLtemApplicationListViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private ObservableCollection<BeautifyLtem> beautifyLtems = new ObservableCollection<BeautifyLtem>();
        public ObservableCollection<BeautifyLtem> BeautifyLtems
        {
            get => beautifyLtems;
            set
            {
                // Same-instance assignments return early without notifying; any different
                // collection instance raises PropertyChanged, even with identical contents.
                if (Equals(this.beautifyLtems, value))
                {
                    return;
                }
                this.beautifyLtems = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Adds go through the property rather than the field, but that makes no difference here
        /// since the collection instance is never replaced.
        /// </summary>
        public BeautifyLtemApplicationListViewModel()
        {
            // Only this first entry sets EffectImage, a WPF pack URI into the application's own
            // resources; the other five leave it unset.
            BeautifyLtems.Add(new BeautifyLtem() { DisplayName = "暂无鼠标美化效果",BackgroundTips="鼠标指针", EffectImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });
            BeautifyLtems.Add(new BeautifyLtem() { DisplayName = "暂无拖尾美化效果", BackgroundTips = "鼠标拖尾" });
            BeautifyLtems.Add(new BeautifyLtem() { DisplayName = "暂无动效美化效果", BackgroundTips = "鼠标动效" });
            BeautifyLtems.Add(new BeautifyLtem() { DisplayName = "暂无任务栏美化效果", BackgroundTips = "任务栏" });
            BeautifyLtems.Add(new BeautifyLtem() { DisplayName = "暂无图标美化效果", BackgroundTips = "图标美化" });
            BeautifyLtems.Add(new BeautifyLtem() { DisplayName = "暂无菜单美化效果", BackgroundTips = "开始菜单" });
        }
    }
}
