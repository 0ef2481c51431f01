/*
 * Drives the wallpaper carousel panel. Its commands all work on one CarouselWallpaper model, and
 * it mirrors the user's choices into ConfigHelper.Instance so that the queue, interval, mode and
 * categories survive a restart. The model serves two kinds of mode. In Customization the user adds
 * and removes wallpapers by GUID. In Video and Picture, which only logged-in IsVip accounts can
 * enter, UpdatingBackground fills the queue from the saved category titles. The constructor
 * creates the commands, listens to the static Models.Wallpaper.PlayStatusChanged event, and starts
 * InitializeByConfig without awaiting it; that method restores the saved queue and then settles
 * the mode. Play state lives in CarouselWallpaper.IsPlaying, ConfigHelper.Instance.IsUseCarousel
 * and IsCarouselPlaying, and each start or pause path here updates all three, resetting
 * SelectedCarouselInterval to 0 when it pauses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Wallpaper.Helpers;
using Wallpaper.Models;
using Wallpaper.Views;
using Wallpaper.Views.Dialog;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using TorlaVex.Account;
using Newtonsoft.Json;
using Dialog = HandyControl.Controls.Dialog;

namespace Wallpaper.ViewModels
{
    /// <summary>
    /// Exposes commands and state to CarouselWallpaperControl. Each property setter returns early
    /// on an equal value, so PropertyChanged fires only on a real change.
    /// </summary>
    public class CarouselWallpaperViewModel : ViewModelBase
    {
        /// <summary>
        /// The queue and playback engine behind every command, created together with the view model
        /// and reached through the CarouselWallpaper property.
        /// </summary>
        private CarouselWallpaper carouselWallpaper = new CarouselWallpaper();

        /// <summary>
        /// Category labels for the active subscription mode. It is null until ChangeCarouselType
        /// first runs for Video or Picture, and switching to Customization leaves it unchanged.
        /// </summary>
        private ObservableCollection<CarouselLabelsModel> carouselLabels;

        private RelayCommand<string> addWallpaperCommand;
        /// <summary>
        /// Bound from the view with a wallpaper GUID and runs AddWallpaper. The command properties
        /// below follow the same pattern: each is set once in the constructor, and its setter
        /// ignores an equal value.
        /// </summary>
        public RelayCommand<string> AddWallpaperCommand
        {
            get => addWallpaperCommand;
            set
            {
                if (Equals(addWallpaperCommand, value))
                {
                    return;
                }

                addWallpaperCommand = value;
                RaisePropertyChanged();
            }
        }
        private RelayCommand<string> removeWallpaperCommand;
        /// <summary>
        /// Takes a GUID and runs RemoveWallpaper.
        /// </summary>
        public RelayCommand<string> RemoveWallpaperCommand
        {
            get => removeWallpaperCommand;
            set
            {
                if (Equals(removeWallpaperCommand, value))
                {
                    return;
                }

                removeWallpaperCommand = value;
                RaisePropertyChanged();
            }
        }
        private RelayCommand<string> selectedCarouseIntervalCommand;
        /// <summary>
        /// Takes the interval as a string from the view. "0" turns the carousel off and any other
        /// whole number sets the interval; see SelectedCarouseInterval.
        /// </summary>
        public RelayCommand<string> SelectedCarouseIntervalCommand
        {
            get => selectedCarouseIntervalCommand;
            set
            {
                if (Equals(selectedCarouseIntervalCommand, value))
                {
                    return;
                }

                selectedCarouseIntervalCommand = value;
                RaisePropertyChanged();
            }
        }
        private bool isCarouselPlaying;
        /// <summary>
        /// Bindable copy of the model's play state. The start and pause paths in this class set it
        /// right after changing the model; it does not track the model by itself.
        /// </summary>
        public bool IsCarouselPlaying
        {
            get => isCarouselPlaying;
            set
            {
                if (isCarouselPlaying == value)
                {
                    return;
                }

                isCarouselPlaying = value;
                RaisePropertyChanged();
            }
        }

        private int selectedCarouselInterval;
        /// <summary>
        /// Interval shown in the view, where 0 means off. StartCarousel and StartSubscribe reload
        /// it from ConfigHelper.Instance.CarouselInterval, and AlterCarouselInterval writes it
        /// together with the config and the model.
        /// </summary>
        public int SelectedCarouselInterval
        {
            get => selectedCarouselInterval;
            set
            {
                if (selectedCarouselInterval == value)
                {
                    return;
                }

                selectedCarouselInterval = value;
                RaisePropertyChanged();
            }
        }
        private RelayCommand nextCommand;
        public RelayCommand NextCommand
        {
            get => nextCommand;
            set
            {
                if (Equals(nextCommand, value))
                {
                    return;
                }

                nextCommand = value;
                RaisePropertyChanged();
            }
        }
        private RelayCommand previousCommand;
        public RelayCommand PreviousCommand
        {
            get => previousCommand;
            set
            {
                if (Equals(previousCommand, value))
                {
                    return;
                }

                previousCommand = value;
                RaisePropertyChanged();
            }
        }
        private RelayCommand playOrPauseDynamicWallpaperCommand;
        /// <summary>
        /// Toggle used by the widget's context menu; it chooses play or pause from
        /// IsDynamicWallpaperPause.
        /// </summary>
        public RelayCommand PlayOrPauseDynamicWallpaperCommand
        {
            get => playOrPauseDynamicWallpaperCommand;
            set
            {
                if (Equals(playOrPauseDynamicWallpaperCommand, value))
                {
                    return;
                }

                playOrPauseDynamicWallpaperCommand = value;
                RaisePropertyChanged();
            }
        }
        private RelayCommand playDynamicWallpaperCommand;
        public RelayCommand PlayDynamicWallpaperCommand
        {
            get => playDynamicWallpaperCommand;
            set
            {
                if (Equals(playDynamicWallpaperCommand, value))
                {
                    return;
                }

                playDynamicWallpaperCommand = value;
                RaisePropertyChanged();
            }
        }
        private RelayCommand pauseDynamicWallpaperCommand;
        public RelayCommand PauseDynamicWallpaperCommand
        {
            get => pauseDynamicWallpaperCommand;
            set
            {
                if (Equals(pauseDynamicWallpaperCommand, value))
                {
                    return;
                }

                pauseDynamicWallpaperCommand = value;
                RaisePropertyChanged();
            }
        }
        private RelayCommand<string> changeCarouselModeCommand;
        /// <summary>
        /// Takes "0", "1" or "2" for Customization, Video or Picture mode; any other value does
        /// nothing.
        /// </summary>
        public RelayCommand<string> ChangeCarouselModeCommand
        {
            get => changeCarouselModeCommand;
            set
            {
                if (Equals(changeCarouselModeCommand, value))
                {
                    return;
                }

                changeCarouselModeCommand = value;
                RaisePropertyChanged();
            }
        }
        private RelayCommand<System.Collections.IList> selectCarouselLabelsCommand;
        /// <summary>
        /// Receives the view's selected items, each of which must be a CarouselLabelsModel; see
        /// SelectCarouselLabelsExecute.
        /// </summary>
        public RelayCommand<System.Collections.IList> SelectCarouselLabelsCommand
        {
            get => selectCarouselLabelsCommand;
            set
            {
                if (Equals(selectCarouselLabelsCommand, value))
                {
                    return;
                }

                selectCarouselLabelsCommand = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Titles of the chosen categories for the current subscription mode.
        /// SelectCarouselLabelsExecute replaces the whole list, ChangeCarouselType rebuilds it from
        /// config, and UpdatingBackground returns early when it is empty.
        /// </summary>
        public List<string> SelectCarouselLabels = new List<string>();
        /// <summary>
        /// While true, SelectCarouselLabelsExecute ignores every call. This stops selection events,
        /// raised while ChangeCarouselType swaps CarouselLabels during a mode switch, from
        /// overwriting the saved categories.
        /// </summary>
        public bool IsReplacementModeIng = false;//判断是否切换类型中
        public CarouselWallpaper CarouselWallpaper
        {
            get => carouselWallpaper;
            set
            {
                if (Equals(carouselWallpaper, value))
                {
                    return;
                }
                carouselWallpaper = value;
                RaisePropertyChanged();
            }
        }
        public ObservableCollection<CarouselLabelsModel> CarouselLabels
        {
            get => carouselLabels;
            set
            {
                if (Equals(carouselLabels, value))
                {
                    return;
                }

                carouselLabels = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The field initializer reads config before the constructor body runs, so
        /// InitializeByConfig sees the saved mode. The values used are "Customization", "Video" and
        /// "Picture". Each write here is paired with a write to ConfigHelper.Instance.CarouselType,
        /// which AddWallpaper and SelectCarouselLabelsExecute read instead of this property.
        /// </summary>
        private string carouselType = ConfigHelper.Instance.CarouselType;
        //轮播类型
        public string CarouselType
        {
            get => carouselType;
            set
            {
                if (string.Equals(carouselType, value))
                {
                    return;
                }

                carouselType = value;
                RaisePropertyChanged();
            }
        }
        private bool isDynamicWallpaperPause;
        /// <summary>
        /// True only while Models.Wallpaper reports ManulPause; Wallpaper_PlayStatusChanged sets
        /// it.
        /// </summary>
        public bool IsDynamicWallpaperPause
        {
            get => isDynamicWallpaperPause;
            set
            {
                if (isDynamicWallpaperPause == value)
                {
                    return;
                }

                isDynamicWallpaperPause = value;
                RaisePropertyChanged();
            }
        }
        private CarouselWallpaperControl userControl;
        /// <summary>
        /// The hosting control, supplied through LoadControl.
        /// </summary>
        public CarouselWallpaperControl UserControl
        {
            get => userControl;
            set
            {
                if (Equals(userControl, value))
                {
                    return;
                }

                userControl = value;
                RaisePropertyChanged();
            }
        }

        #region 命令

        /// <summary>
        /// The commands are created before anything else so they exist when the view binds them.
        /// InitializeByConfig runs last because it relies on the config-loaded CarouselType.
        /// </summary>
        public CarouselWallpaperViewModel()
        {
            AddWallpaperCommand = new RelayCommand<string>(AddWallpaper);
            RemoveWallpaperCommand = new RelayCommand<string>(RemoveWallpaper);
            NextCommand = new RelayCommand(Next);
            PreviousCommand = new RelayCommand(Previous);
            SelectedCarouseIntervalCommand = new RelayCommand<string>(SelectedCarouseInterval);
            PlayDynamicWallpaperCommand = new RelayCommand(PlayDynamicWallpaper);
            PauseDynamicWallpaperCommand = new RelayCommand(PauseDynamicWallpaper);
            PlayOrPauseDynamicWallpaperCommand = new RelayCommand(PlayOrPauseDynamicWallpaperExecute);

            // Subscribing to the static play-status event lets IsDynamicWallpaperPause follow
            // pauses and resumes made anywhere, not only those made through this class.
            Models.Wallpaper.PlayStatusChanged += Wallpaper_PlayStatusChanged;
            ChangeCarouselModeCommand = new RelayCommand<string>(ChangeCarouselModeExecute);
            SelectCarouselLabelsCommand = new RelayCommand<System.Collections.IList>(SelectCarouselLabelsExecute);
            // Not awaited, because InitializeByConfig is async void. The constructor may return
            // before the saved queue is loaded, and an exception thrown inside it does not reach
            // the code that created this object.
            InitializeByConfig();
        }

        /// <summary>
        /// Casts to CarouselWallpaperControl, so passing any other UserControl throws
        /// InvalidCastException.
        /// </summary>
        public void LoadControl(UserControl userControl)
        {
            UserControl = (CarouselWallpaperControl)userControl;
        }
        #endregion

        #region 初始化按照当前BGM状态

        /// <summary>
        /// Restores saved state in three steps: load the saved customization GUIDs, resume playback
        /// if it was on, then reconcile the mode with the account. For a member in Video or Picture
        /// mode, UpdatingBackground then replaces the queue loaded here with subscribed wallpapers.
        /// </summary>
        private async void InitializeByConfig()
        {
           
            // Wallpapers that fail lookup or HasPermisson are skipped, so the restored queue can
            // be shorter than the saved GUID list.
            await AddWallpaperByConfig(ConfigHelper.Instance.CarouselWallpaperGUIDs);
            if (ConfigHelper.Instance.IsUseCarousel)
            {
                StartCarousel();
            }
            // Only logged-in members keep a subscription mode. Everyone else is forced back to
            // customization below, and playback pauses if the restored queue is empty. A member's
            // custom queue stays as restored.
            if (AccountManager.Instance.IsLogin == true && AccountManager.Instance.CurrentAccount.IsVip == true && CarouselType != "Customization")
            {

                // ChangeCarouselType must run before UpdatingBackground: it fills
                // SelectCarouselLabels from config, and UpdatingBackground returns without
                // fetching when that list is empty.
                ChangeCarouselType();
                await UpdatingBackground();
            }
            else if (CarouselType != "Customization")//没有登录或者不是VIP状态下还是自定义
            {
                // Forcing Customization rebuilds the queue from RecordWallpaper, using the same
                // steps as ChangeCarouselModeExecute with "0".
                CarouselType = "Customization";
                ConfigHelper.Instance.CarouselType = CarouselType;
                CarouselWallpaper.ClearCarouselModel();
                foreach (var wallpaper in CarouselWallpaper.RecordWallpaper)
                {
                    CarouselWallpaper.InjectionWallpaperModel(wallpaper);
                }
                if (CarouselWallpaper.Wallpapers.Count <= 0 && CarouselWallpaper.IsPlaying == true)
                {
                    SelectedCarouselInterval = 0;
                    ConfigHelper.Instance.IsUseCarousel = false;
                    CarouselWallpaper.Pause();
                    IsCarouselPlaying = false;
                }
            }


        }
        #endregion

        #region BGM核心类事件
        /// <summary>
        /// Only ManulPause counts as paused; any other status sets IsDynamicWallpaperPause to
        /// false.
        /// </summary>
        private void Wallpaper_PlayStatusChanged()
        {
            System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(() =>
            {
                IsDynamicWallpaperPause = Models.Wallpaper.PlayStatus == WallpaperPlayStatus.ManulPause;
            });
        }
        #endregion

        #region 挂件右击菜单事件

        /// <summary>
        /// When paused it resumes; otherwise it pauses. Usage is reported here before the action,
        /// and PlayDynamicWallpaper or PauseDynamicWallpaper then reports again.
        /// </summary>
        private void PlayOrPauseDynamicWallpaperExecute()
        {
            switch (IsDynamicWallpaperPause)
            {
                case true:
                    AnalysisReportHelper.Report_FunctionUse("挂件-右键播放");
                    PlayDynamicWallpaper();
                    break;
                default:
                    AnalysisReportHelper.Report_FunctionUse("挂件-右键暂停");
                    PauseDynamicWallpaper();
                    break;
            }
        }
        /// <summary>
        /// Does not set IsDynamicWallpaperPause itself; that flag changes only through
        /// Wallpaper_PlayStatusChanged.
        /// </summary>
        private void PauseDynamicWallpaper()
        {
            Models.Wallpaper.PauseWallpaper(true);
            AnalysisReportHelper.Report_FunctionUse("暂停壁纸");
        }

        /// <summary>
        /// Counterpart of PauseDynamicWallpaper, passing the same argument.
        /// </summary>
        private void PlayDynamicWallpaper()
        {
            Models.Wallpaper.ResumeWallpaper(true);
            AnalysisReportHelper.Report_FunctionUse("播放壁纸");
        }
        #endregion

        #region 挂件邻居界面壁纸程序操作

        /// <summary>
        /// Adds one wallpaper to the custom queue after checks in this order: mode, duplicate GUID,
        /// lookup, permission, then the non-member size limit. If any check fails, or a dialog
        /// returns anything other than 1, the queue and the config stay unchanged.
        /// </summary>
        private async void AddWallpaper(string guid)
        {
            //切换模式提示
            if (ConfigHelper.Instance.CarouselType != "Customization")
            {
                ToastHelper.ShowMessage("请切换到自定义模式再添加");
            }
            //存在判定
            else if (CarouselWallpaper.Wallpapers.Any(v => v.GUID == guid))
            {
                ToastHelper.ShowMessage("已在轮播队列中,无法重复添加");
                var wal = CarouselWallpaper.Wallpapers.First(v => v.GUID == guid);
                VMToUIHelper.ShowCarouselListItem(CarouselWallpaper.Wallpapers.IndexOf(wal));//跳转到对应ListItem
            }
            else//自定义模式正常添加
            {
                var wm = await Models.Wallpaper.GetWallpaperByGUID(guid);
                // An unknown GUID gives null, and the call ends without a message.
                if (wm == null) return;

                // Without HasPermisson the purchase dialog is shown, and only a result of 1
                // continues. The size-limit check below still applies afterwards.
                if (!wm.HasPermisson())
                {
                      var dialog = Dialog.Show<BuyVip2>("Main").Initialize<BuyVip2ViewModel>(v =>
                      {
                          v.PurchaseWallpaper = wm.Title + wm.GUID;
                          v.PurchaseSource = "设置轮播";
                      });
                        var result = await dialog.GetResultAsync<int>();
                    if (result != 1)
                    {
                        return;
                    }
                }

                // Non-members, signed out or not, can queue at most five. A sixth add needs the
                // limit dialog to return 1.
                if ((AccountManager.Instance.IsLogin == false || AccountManager.Instance.CurrentAccount.IsVip != true) && CarouselWallpaper.Wallpapers.Count >= 5)
                {
                    var dialog = Dialog.Show<CarouselLimitTip>("Main").Initialize<CarouselLimitTipViewModel>(v =>
                      {
                          v.WallpaperName = wm.Title;
                          v.WallpaperGuid = wm.GUID;
                      });
                    var result = await dialog.GetResultAsync<int>();
                    if (result != 1)
                    {
                        return;
                    }
                }
                // The wallpaper is appended, so Count - 1 is its index for scrolling. The GUID
                // list is saved after the add so that AddWallpaperByConfig restores the same order
                // on the next launch.
                CarouselWallpaper.AddWallpaper(wm);
                VMToUIHelper.ShowCarouselListItem(CarouselWallpaper.Wallpapers.Count - 1);//跳转到对应ListItem
                ConfigHelper.Instance.CarouselWallpaperGUIDs = CarouselWallpaper.Wallpapers.Select(v => v.GUID).ToArray();

                // Adding starts the carousel with the saved interval when IsCarouselPlaying is
                // false.
                if (IsCarouselPlaying == false)
                {
                    StartCarousel();
                }
            }
        }

        /// <summary>
        /// Reloads saved GUIDs one at a time, in saved order. A null array adds nothing, and
        /// entries that fail lookup or HasPermisson are dropped without notice. It uses
        /// InitialLoadingWallpaper rather than AddWallpaper and does not rewrite the saved GUID
        /// list.
        /// </summary>
        private async Task AddWallpaperByConfig(string[] guids)
        {
            if (guids != null)
            {
                foreach (var guid in guids)
                {
                    var wm = await Models.Wallpaper.GetWallpaperByGUID(guid);
                    if (wm != null && wm.HasPermisson())
                    {
                        CarouselWallpaper.InitialLoadingWallpaper(wm);
                    }
                }
            }
        }

        /// <summary>
        /// A value that is not a whole number is ignored, 0 stops the carousel, and any other
        /// value, negatives included, needs a non-empty queue. Example: "10" with three queued
        /// wallpapers saves 10 through AlterCarouselInterval, then StartCarousel, if it runs, reads
        /// that 10 back. "10" with an empty queue only shows a toast.
        /// </summary>
        private void SelectedCarouseInterval(string interval)

        {
            if (int.TryParse(interval, out var intrv))
            {
                if (intrv == 0)
                {
                    StopCarousel();
                    AnalysisReportHelper.Report_FunctionUse("关闭轮播");
                }
                else
                {
                    if (CarouselWallpaper.Wallpapers.Count==0)
                    {
                        ToastHelper.ShowMessage("无法开启轮播，请添加需要轮播的壁纸。");
                        // The value did not change, so this notification makes the bound selector
                        // read back the current SelectedCarouselInterval instead of keeping the
                        // rejected choice.
                        RaisePropertyChanged("SelectedCarouselInterval");
                    }
                    else
                    {
                        // Must run before StartCarousel, which reloads SelectedCarouselInterval
                        // and the model interval from config.
                        AlterCarouselInterval(intrv);
                        if (IsCarouselPlaying == false)
                        {
                            StartCarousel();
                            AnalysisReportHelper.Report_FunctionUse("开启轮播");
                        }
                        AnalysisReportHelper.Report_FunctionUse($"设置轮播时长{intrv}");
                    }
                    
                }
            }           
        }

        /// <summary>
        /// Removes by GUID and then saves the remaining GUIDs. Removing the last one calls
        /// StopCarousel, which shows its toast only if the carousel was playing.
        /// </summary>
        private void RemoveWallpaper(string guid)
        {
            CarouselWallpaper.RemoveWallpaper(guid);
            ConfigHelper.Instance.CarouselWallpaperGUIDs =
                CarouselWallpaper.Wallpapers.Select(v => v.GUID).ToArray();
            if (CarouselWallpaper.Wallpapers.Count == 0)
            {
                StopCarousel();
            }
        }

        /// <summary>
        /// Navigation is handled by the model; this adds only usage reporting, as Previous does.
        /// </summary>
        private void Next()
        {
            CarouselWallpaper.Next();
            AnalysisReportHelper.Report_FunctionUse("下一张");
        }

        private void Previous()
        {
            CarouselWallpaper.Previous();
            AnalysisReportHelper.Report_FunctionUse("上一张");
        }

        /// <summary>
        /// Does nothing while the model already plays, so calling it again does not reset the
        /// interval. Otherwise it starts the queue, records IsUseCarousel for the next launch, and
        /// applies the saved interval to both the view and the model.
        /// </summary>
        private void StartCarousel()
        {
            if (!CarouselWallpaper.IsPlaying)
            {
                CarouselWallpaper.Start();
                ConfigHelper.Instance.IsUseCarousel = true;
                SelectedCarouselInterval = ConfigHelper.Instance.CarouselInterval;
                CarouselWallpaper.ChangeInterval(ConfigHelper.Instance.CarouselInterval);
                IsCarouselPlaying = true;
            }
        }
        /// <summary>
        /// Same steps as StartCarousel, but it starts the model with SubscribeStart, as used for
        /// Video and Picture mode.
        /// </summary>
        private void StartSubscribe()
        {
            if (!CarouselWallpaper.IsPlaying)
            {
                CarouselWallpaper.SubscribeStart();
                ConfigHelper.Instance.IsUseCarousel = true;
                SelectedCarouselInterval = ConfigHelper.Instance.CarouselInterval;
                CarouselWallpaper.ChangeInterval(ConfigHelper.Instance.CarouselInterval);
                IsCarouselPlaying = true;
            }
        }

        /// <summary>
        /// Keeps the three copies of the interval in step: the view property, the config and the
        /// model.
        /// </summary>
        private void AlterCarouselInterval(int interval)
        {
            SelectedCarouselInterval = interval;
            ConfigHelper.Instance.CarouselInterval = interval;
            CarouselWallpaper.ChangeInterval(SelectedCarouselInterval);
        }

        /// <summary>
        /// Guarded by IsPlaying, so the toast appears only when something was playing. The other
        /// pause paths in this class repeat these steps without the toast.
        /// </summary>
        public void StopCarousel()
        {
            if (CarouselWallpaper.IsPlaying)
            {
                //关闭轮播时重置挂件壁纸入口
                SelectedCarouselInterval = 0;
                ConfigHelper.Instance.IsUseCarousel = false;
                CarouselWallpaper.Pause();//这里不能用Stop，会把保存的壁纸清除
                IsCarouselPlaying = false;
                ToastHelper.ShowMessage("轮播已关闭");
            }
        }
        #endregion
        #region VIP精选模式切换
        /// <summary>
        /// Example: a member picking "2" with saved picture titles fetches those titles, applies
        /// the first result, then calls StartSubscribe, which does nothing if the carousel already
        /// plays. With no saved titles the carousel is paused instead.
        /// </summary>
        private async void ChangeCarouselModeExecute(string Changetype)
        {

            switch (Changetype)
            {
                case "0" :
                    CarouselType = "Customization";
                    ConfigHelper.Instance.CarouselType = CarouselType;
                    // The queue is cleared before RecordWallpaper is re-injected, so subscribed
                    // entries do not mix into the custom queue. CarouselLabels is left as it was.
                    CarouselWallpaper.ClearCarouselModel();
                    foreach (var wallpaper in CarouselWallpaper.RecordWallpaper)
                    {
                        CarouselWallpaper.InjectionWallpaperModel(wallpaper);
                    }
                    
                    if (CarouselWallpaper.Wallpapers.Count <= 0 && CarouselWallpaper.IsPlaying == true)
                    {
                        SelectedCarouselInterval = 0;
                        ConfigHelper.Instance.IsUseCarousel = false;
                        CarouselWallpaper.Pause();
                        IsCarouselPlaying = false;
                    }
                    break;
                case "1":
                    // Signed-out or non-IsVip accounts return here silently, with mode, config and
                    // queue untouched; case "2" does the same.
                    if (AccountManager.Instance.IsLogin == false || AccountManager.Instance.CurrentAccount.IsVip != true)
                    {
                        return;
                    }

                    CarouselType = "Video";
                    ConfigHelper.Instance.CarouselType = CarouselType;
                    // Set only around ChangeCarouselType, which is synchronous, so the flag covers
                    // exactly the label swap.
                    IsReplacementModeIng = true;
                    ChangeCarouselType();
                    IsReplacementModeIng = false;
                    if (SelectCarouselLabels.Count > 0)
                    {
                        // UpdatingBackground runs before StartSubscribe, so the queue is filled
                        // and its first entry applied before playback starts.
                        await UpdatingBackground();
                        StartSubscribe();
                    }
                    else if (CarouselWallpaper.IsPlaying == true)
                    {
                        SelectedCarouselInterval = 0;
                        ConfigHelper.Instance.IsUseCarousel = false;
                        CarouselWallpaper.Pause();
                        IsCarouselPlaying = false;
                    }
                    break;
                case "2":
                    if (AccountManager.Instance.IsLogin == false || AccountManager.Instance.CurrentAccount.IsVip != true)
                    {
                        return;
                    }

                    CarouselType = "Picture";
                    ConfigHelper.Instance.CarouselType = CarouselType;
                    IsReplacementModeIng = true;
                    ChangeCarouselType();
                    IsReplacementModeIng = false;
                    if (SelectCarouselLabels.Count > 0)
                    {
                        await UpdatingBackground();
                        StartSubscribe();
                    }
                    else
                    {
                        if (CarouselWallpaper.IsPlaying == true)
                        {
                            SelectedCarouselInterval = 0;
                            ConfigHelper.Instance.IsUseCarousel = false;
                            CarouselWallpaper.Pause();
                            IsCarouselPlaying = false;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Saves the view's current selection as the category list for the active mode. Each item
        /// is cast to CarouselLabelsModel, so any other item type throws InvalidCastException. In
        /// Customization mode the titles are held in SelectCarouselLabels but nothing is written to
        /// config.
        /// </summary>
        private async void SelectCarouselLabelsExecute(System.Collections.IList listitem)
        {
            if (IsReplacementModeIng == false)
            {
                Console.WriteLine(listitem);
                var titles = new List<string>();

                foreach (var item in listitem)
                {
                    titles.Add(((CarouselLabelsModel)item).Title);
                }

                // The whole list is replaced rather than edited, so a reference to the old list
                // keeps the old titles.
                SelectCarouselLabels = titles;

                switch (ConfigHelper.Instance.CarouselType)
                {
                    case "Video":
                        ConfigHelper.Instance.SubscribeDynamicWallpapers = SelectCarouselLabels;
                        break;
                    case "Picture":
                        ConfigHelper.Instance.SubscribecWallpapers = SelectCarouselLabels;
                        break;
                }
                // Any non-empty selection starts the carousel, and an empty one pauses it.
                // Starting does nothing when it is already playing. A stopped video or picture
                // carousel first fetches the chosen categories and starts as a mode switch does.
                if (SelectCarouselLabels.Count > 0)
                {
                    if (ConfigHelper.Instance.CarouselType != "Customization" && !CarouselWallpaper.IsPlaying)
                    {
                        await UpdatingBackground();
                        StartSubscribe();
                    }
                    else
                    {
                        // Reached in Customization mode, or when a subscription carousel already
                        // plays. In the second case StartCarousel returns at once, and the new
                        // categories are not fetched here.
                        StartCarousel();
                    }
                }
                else
                {
                    if (CarouselWallpaper.IsPlaying == true)
                    {
                        SelectedCarouselInterval = 0;
                        ConfigHelper.Instance.IsUseCarousel = false;
                        CarouselWallpaper.Pause();
                        IsCarouselPlaying = false;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds SelectCarouselLabels from the titles saved for CarouselType and replaces
        /// CarouselLabels with a fresh label set, marking each label whose Title matches a saved
        /// title. For Customization or any other type, SelectCarouselLabels ends empty and
        /// CarouselLabels stays unchanged.
        /// </summary>
        private void ChangeCarouselType()
        {

            // A fresh list, so the Add calls below never edit an earlier title list in place.
            SelectCarouselLabels = new List<string>();
            switch (CarouselType)
            {
                case "Video":
                    foreach (var title in ConfigHelper.Instance.SubscribeDynamicWallpapers)
                    {
                        SelectCarouselLabels.Add(title);
                    }
                    // Nine video categories. Selection is by exact Title, so these titles must
                    // match what SelectCarouselLabelsExecute saved.
                    var VideoCarouselLabels = new ObservableCollection<CarouselLabelsModel>
            {
                new CarouselLabelsModel()
                {
                    Title = "推荐",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/推荐@2x.png"))
                },
                new CarouselLabelsModel()
                {
                    Title = "动漫",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/动漫@2x.png"))
                },
                   new CarouselLabelsModel()
                {
                    Title = "风景",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/风景@2x.png"))
                },
                   new CarouselLabelsModel()
                {
                    Title = "美女",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/美女@2x.png"))
                },
                      new CarouselLabelsModel()
                {
                    Title = "萌宠",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/萌宠@2x.png"))
                },
                       new CarouselLabelsModel()
                {
                    Title = "小清新",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/小清新@2x.png"))
                },
                       new CarouselLabelsModel()
                {
                    Title = "科幻",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/科幻@2x.png"))
                },
                       new CarouselLabelsModel()
                {
                    Title = "趣味",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/趣味@2x.png"))
                },
                       new CarouselLabelsModel()
                {
                    Title = "其他",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/其他@2x.png"))
                }
            };
                    // ToList is used only to call ForEach; the flags are set on the same label
                    // objects that the collection holds.
                    VideoCarouselLabels.ToList().ForEach(x =>
                    {
                        if (SelectCarouselLabels.Contains(x.Title))
                        {
                            x.IsSelect = true;
                        }
                    });
                    CarouselLabels = VideoCarouselLabels;
                    break;
                case "Picture":
                    foreach (var title in ConfigHelper.Instance.SubscribecWallpapers)
                    {
                        SelectCarouselLabels.Add(title);
                    }
                    // Nine picture categories in a different order from the video set. One title
                    // here differs from the video label that uses the same image, and only a title
                    // saved under SubscribecWallpapers selects it.
                    var PictureCarouselLabels = new ObservableCollection<CarouselLabelsModel>
            {
                new CarouselLabelsModel()
                {
                    Title = "推荐",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/推荐@2x.png"))
                },
                   new CarouselLabelsModel()
                {
                    Title = "风景",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/风景@2x.png"))
                },
                new CarouselLabelsModel()
                {
                    Title = "动漫",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/动漫@2x.png"))
                },
                   new CarouselLabelsModel()
                {
                    Title = "美女",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/美女@2x.png"))
                },
                      new CarouselLabelsModel()
                {
                    Title = "萌宠",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/萌宠@2x.png"))
                },
                                  new CarouselLabelsModel()
                {
                    Title = "其他",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/其他@2x.png"))
                },
                                     new CarouselLabelsModel()
                {
                    Title = "科幻",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/科幻@2x.png"))
                },
                       new CarouselLabelsModel()
                {
                    Title = "清新",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/小清新@2x.png"))
                },
                       new CarouselLabelsModel()
                {
                    Title = "趣味",
                    IsSelect = false,
                    BackgroundBrush = new BitmapImage(new Uri("pack://application:,,,/Wallpaper;component/Images/趣味@2x.png"))
                }
            };

                    PictureCarouselLabels.ToList().ForEach(x =>
                    {
                        if (SelectCarouselLabels.Contains(x.Title))
                        {
                            x.IsSelect = true;
                        }
                    });
                    // Assigning a new collection raises PropertyChanged. This is the swap that the
                    // IsReplacementModeIng flag guards when the call comes from
                    // ChangeCarouselModeExecute.
                    CarouselLabels = PictureCarouselLabels;
                    break;
            }


        }

        /// <summary>
        /// Replaces the queue with wallpapers for the selected categories. The queue is cleared and
        /// WallpaperTypeIndex reset before the early-return check, so in Customization mode or with
        /// no categories it leaves an empty queue. The single | evaluates both conditions, and
        /// either one being true returns.
        /// </summary>
        public async Task UpdatingBackground()
        {
            CarouselWallpaper.ClearCarouselModel();
            CarouselWallpaper.WallpaperTypeIndex = 0;
            if (SelectCarouselLabels.Count() == 0 | ConfigHelper.Instance.CarouselType == "Customization")
            {
                return;
            }
            // Fetches entries for the chosen categories into Wallpapers. PageOffset is reset
            // afterwards, and the first entry is applied at once rather than waiting for the first
            // interval.
            await CarouselWallpaper.GetSubscribedWallpapers();
            CarouselWallpaper.PageOffset = 0;
            // If the subscribed categories return nothing, the queue stays empty and nothing is
            // applied.
            if (CarouselWallpaper.Wallpapers.Count == 0)
            {
                return;
            }
            CarouselWallpaper.CurrentWallpaper = CarouselWallpaper.Wallpapers[0];
            CarouselWallpaper.CurrentWallpaper.SetAsWallpaper();

        }
        #endregion
    }
}
