/*
 * Keeps an observable list of wallpapers and steps through it, either on each DispatcherTimer tick
 * or on explicit Next and Previous calls, applying the chosen item with SetAsWallpaper and raising
 * PropertyChanged for CurrentIndex and CurrentWallpaper. ConfigHelper.Instance.CarouselType
 * selects the mode. In Customization mode the list simply wraps around. In any other mode,
 * reaching the last item first fetches another page of subscribed wallpapers through
 * GetSubscribedWallpapers and GetSubscribedPage, which share PageOffset and WallpaperTypeIndex to
 * walk page by page through each subscribed category. Most methods that change the list or the
 * position take lockObject. Ticks only happen after Start or SubscribeStart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Wallpaper.DataSource.Helper;
using Wallpaper.Helpers;
using Wallpaper.Infrastructure.Enum;

namespace Wallpaper.Models
{

    public class CarouselWallpaper : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared monitor for the methods that read or change Wallpapers, CurrentIndex and
        /// CurrentWallpaper. It is taken by the tick handler and by most public mutators.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Picture category labels from DataSourceHelper.OssDS.Categorys_0, with "推荐" put in front
        /// by the constructor. GetSubscribedPage turns a label into a category index by its
        /// position here, minus one.
        /// </summary>
        private List<string> _categorys_static = new List<string>();

         private List<string> Categorys_static
        {
            get => _categorys_static;
            set
            {
                if (Equals(_categorys_static, value))
                    return;
                _categorys_static = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Categorys_static)));
            }
        }
        /// <summary>
        /// Video category labels from DataSourceHelper.OssDS.Categorys_1, with the same leading
        /// "推荐" entry and the same position-minus-one lookup as Categorys_static.
        /// </summary>
        private List<string> _categorys_dynamic = new List<string>();

         private List<string> Categorys_dynamic
        {
            get => _categorys_dynamic;
            set
            {
                if (Equals(_categorys_dynamic, value))
                    return;
                _categorys_dynamic = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Categorys_dynamic)));
            }
        }

        /// <summary>
        /// Reads the timer state directly. It is not a notifying property, so bindings are not told
        /// when Start or Pause changes it.
        /// </summary>
        public bool IsPlaying => timer.IsEnabled;
        private DispatcherTimer timer;

        /// <summary>
        /// 壁纸模型集合
        /// </summary>
        private ObservableCollection<Wallpaper> _wallpapers = new ObservableCollection<Wallpaper>();
         public ObservableCollection<Wallpaper> Wallpapers
        {
            get => _wallpapers;
            set
            {
                if (Equals(_wallpapers, value))
                    return;
                _wallpapers = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Wallpapers)));
            }
        }

        /// <summary>
        /// 保存已经应用过的壁纸记录
        /// </summary>
        private ObservableCollection<Wallpaper> _recordWallpaper = new ObservableCollection<Wallpaper>();
         public ObservableCollection<Wallpaper> RecordWallpaper
        {
            get => _recordWallpaper;
            set
            {
                if (Equals(_recordWallpaper, value))
                    return;
                _recordWallpaper = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(RecordWallpaper)));
            }
        }

        /// <summary>
        /// 获取当前循环到的壁纸 数据模型
        /// </summary>
        private Wallpaper _currentWallpaper;
         public Wallpaper CurrentWallpaper
        {
            get => _currentWallpaper; set
            {
                if (Equals(_currentWallpaper, value))
                    return;
                _currentWallpaper = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentWallpaper)));

            }
        }

        /// <summary>
        /// 当前循环壁纸的位置,用于设置下次循环时的壁纸位置
        /// </summary>
        private int _currentindex = 0;
         public int CurrentIndex
        {
            get => _currentindex; set
            {
                if (_currentindex == value)
                    return;
                _currentindex = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CurrentIndex)));
            }
        }
        private int _WallpaperTypeIndex = 0;
         public int WallpaperTypeIndex
        {
            get => _WallpaperTypeIndex; set
            {
                if (_WallpaperTypeIndex == value)
                    return;
                _WallpaperTypeIndex = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(WallpaperTypeIndex)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Builds the timer with a default 60-second interval but does not start it. It also fills
        /// both category lists.
        /// </summary>
        public CarouselWallpaper()
        {

            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(60);
            timer.Tick += Timer_Tick;


            foreach (var item in DataSourceHelper.OssDS.Categorys_0)
            {
                Categorys_static.Add(item);

            }
            // Index 0 is not a real category. GetSubscribedPage fetches the unfiltered feed
            // for it and shifts the other positions by one.
            Categorys_static.Insert(0, "推荐");

            foreach (var item in DataSourceHelper.OssDS.Categorys_1)
            {
                Categorys_dynamic.Add(item);
            }
            Categorys_dynamic.Insert(0, "推荐");

        }
        /// <summary>
        /// Advances the carousel by one step per tick. In either mode, a static
        /// Wallpaper.PlayStatus of ManulPause skips the tick, and a single-item list just makes
        /// that item current without applying it. Example in Customization mode: with Count 3 and
        /// CurrentIndex 2, the index wraps to 0 and item 0 is applied.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            lock (lockObject)
            {
                if (ConfigHelper.Instance.CarouselType == WallpaperType.Customization.ToString())
                {

                    // Only the Customization branch clears the current selection when the list is
                    // empty.
                    if (Wallpapers == null || Wallpapers.Count == 0)
                    {
                        CurrentWallpaper = null;
                        CurrentIndex = 0;
                        return;
                    }

                    if (Wallpaper.PlayStatus == WallpaperPlayStatus.ManulPause)
                        return;
                    if (Wallpapers.Count == 1)
                    {
                        CurrentIndex = 0;
                        this.CurrentWallpaper = Wallpapers[0];
                        return;
                    }

                    if (CurrentIndex >= Wallpapers.Count - 1)
                    {
                        CurrentIndex = 0;
                        CurrentWallpaper = Wallpapers[CurrentIndex];
                        CurrentWallpaper.SetAsWallpaper();
                    }
                    else
                    {
                        CurrentIndex++;
                        CurrentWallpaper = Wallpapers[CurrentIndex];
                        CurrentWallpaper.SetAsWallpaper();
                    }
                }
                else
                {
                    if (Wallpaper.PlayStatus == WallpaperPlayStatus.ManulPause)
                        return;
                    if (Wallpapers.Count == 1)
                    {
                        CurrentIndex = 0;
                        this.CurrentWallpaper = Wallpapers[0];
                        return;
                    }

                    // In subscription mode, the last item triggers a fetch before advancing.
                    // Example: Count 20 at index 19, and the fetch adds 20 items, so Count is 40
                    // and the index moves to 20. If nothing was added, index 20 is at least Count
                    // 20, so it wraps to 0. Dispatcher.Invoke returns at the lambda's first await,
                    // so the tick ends before the fetch finishes.
                    if (CurrentIndex >= Wallpapers.Count - 1)
                    {
                        Application.Current.Dispatcher.Invoke(async () =>
                        {
                            await GetSubscribedWallpapers();
                            CurrentIndex++;
                            if (CurrentIndex >= Wallpapers.Count)
                            {
                                CurrentIndex = 0;
                            }
                            if (Wallpapers.Count > 0)
                            {
                                CurrentWallpaper = Wallpapers[CurrentIndex];
                                CurrentWallpaper.SetAsWallpaper();
                            }
                        });
                    }
                    else
                    {
                        CurrentIndex++;
                        CurrentWallpaper = Wallpapers[CurrentIndex];
                        CurrentWallpaper.SetAsWallpaper();
                    }
                }

            }

        }

        /// <summary>
        /// Appends to both RecordWallpaper and Wallpapers. Only the first item added to an empty
        /// carousel becomes current and is applied at once; later items wait for the carousel to
        /// reach them.
        /// </summary>
        public void AddWallpaper(Wallpaper wallpaper)
        {
            lock (lockObject)
            {
                if (wallpaper == null)
                    return;

                RecordWallpaper.Add(wallpaper);

                Wallpapers.Add(wallpaper);
                if (Wallpapers.Count == 1)
                {
                    CurrentIndex = 0;
                    CurrentWallpaper = Wallpapers[CurrentIndex];
                    CurrentWallpaper.SetAsWallpaper();
                }
            }
        }
        /// <summary>
        /// Same as AddWallpaper except that the first item becomes current without SetAsWallpaper
        /// being called.
        /// </summary>
        public void InitialLoadingWallpaper(Wallpaper wallpaper)
        {
            lock (lockObject)
            {
                if (wallpaper == null)
                    return;

                RecordWallpaper.Add(wallpaper);

                Wallpapers.Add(wallpaper);
                if (Wallpapers.Count == 1)
                {
                    CurrentIndex = 0;
                    CurrentWallpaper = Wallpapers[CurrentIndex];
                }
            }
        }

        /// <summary>
        /// Removes the first carousel item whose GUID matches, plus the same object from
        /// RecordWallpaper. An unknown GUID changes nothing. When a different item than the current
        /// one is removed, CurrentIndex is left unchanged.
        /// </summary>
        public void RemoveWallpaper(string wallpaperGuid)
        {
            lock (lockObject)
            {
                if (Wallpapers == null)
                    return;

                var wallpaper = Wallpapers.FirstOrDefault(v => v.GUID == wallpaperGuid);
                if (wallpaper == null)
                    return;

                RecordWallpaper.Remove(wallpaper);

                Wallpapers.Remove(wallpaper);

                if (Wallpapers.Count == 0)
                {
                    CurrentIndex = 0;
                    CurrentWallpaper = null;
                    return;
                }
                // Example: Count 3 with the current item at index 2 removed leaves Count 2. Index
                // 2 is at least 2, so item 0 becomes current. The new current item is applied only
                // while ConfigHelper.Instance.IsUseCarousel is true.
                if (CurrentWallpaper == wallpaper)
                {
                    // The next wallpaper has moved up to CurrentIndex; past the end it wraps.
                    if (CurrentIndex >= Wallpapers.Count)
                    {
                        CurrentIndex = 0;
                        CurrentWallpaper = Wallpapers[CurrentIndex];
                        if (ConfigHelper.Instance.IsUseCarousel)
                            CurrentWallpaper.SetAsWallpaper();
                    }
                    else
                    {
                        CurrentWallpaper = Wallpapers[CurrentIndex];
                        if (ConfigHelper.Instance.IsUseCarousel)
                            CurrentWallpaper.SetAsWallpaper();
                    }
                }
            }
        }

        /// <summary>
        /// Starts the timer even when the list is empty. Otherwise it restarts from the first item
        /// and applies it right away.
        /// </summary>
        public void Start()
        {
            lock (lockObject)
            {
                timer.Start();
                if (Wallpapers == null || Wallpapers.Count == 0)
                    return;

                CurrentIndex = 0;
                CurrentWallpaper = Wallpapers[0];

                CurrentWallpaper.SetAsWallpaper();
            }
        }

        /// <summary>
        /// Stops ticking but keeps the position, so SubscribeStart resumes from the same item.
        /// </summary>
        public void Pause()
        {
            timer.Stop();

        }
        /// <summary>
        /// Starts the timer without resetting the position or applying anything. The first change
        /// comes on the next tick.
        /// </summary>
        public void SubscribeStart()
        {
            lock (lockObject)
            {
                timer.Start();
            }
           
        }

        /// <summary>
        /// The interval is given in seconds, for example 300 for five minutes.
        /// </summary>
        public void ChangeInterval(int interval)
        {
            timer.Interval = TimeSpan.FromSeconds(interval);
        }

        /// <summary>
        /// Same stepping as Timer_Tick, but it ignores ManulPause and has no single-item shortcut.
        /// In Customization mode with Count 1, index 0 is at least 0, so item 0 is reapplied.
        /// </summary>
        public async void Next()
        {
            lock (lockObject)
            {
                if (ConfigHelper.Instance.CarouselType == WallpaperType.Customization.ToString())
                {
                    if (Wallpapers == null || Wallpapers.Count == 0)
                        return;

                    if (CurrentIndex >= Wallpapers.Count - 1)
                    {
                        CurrentIndex = 0;
                        CurrentWallpaper = Wallpapers[CurrentIndex];
                        CurrentWallpaper.SetAsWallpaper();
                    }
                    else
                    {
                        CurrentIndex++;
                        CurrentWallpaper = Wallpapers[CurrentIndex];
                        CurrentWallpaper.SetAsWallpaper();
                    }
                }
                else
                {
                    if (CurrentIndex >= Wallpapers.Count - 1)
                    {
                        Application.Current.Dispatcher.Invoke(async () =>
                        {
                            await GetSubscribedWallpapers();
                            CurrentIndex++;
                            if (CurrentIndex >= Wallpapers.Count)
                            {
                                CurrentIndex = 0;
                            }
                            if (Wallpapers.Count > 0)
                            {
                                CurrentWallpaper = Wallpapers[CurrentIndex];
                                CurrentWallpaper.SetAsWallpaper();
                            }

                        });
                    }
                    else
                    {
                        CurrentIndex++;
                        CurrentWallpaper = Wallpapers[CurrentIndex];
                        CurrentWallpaper.SetAsWallpaper();
                    }

                }

            }



        }
        /// <summary>
        /// Steps back with wraparound in both modes and never fetches. Example: Count 4 at index 0
        /// moves to index 3.
        /// </summary>
        public void Previous()
        {
            lock (lockObject)
            {
                if (Wallpapers == null || Wallpapers.Count == 0)
                    return;
                if (CurrentIndex == 0)
                {
                    CurrentIndex = Wallpapers.Count() - 1;
                    CurrentWallpaper = Wallpapers[CurrentIndex];
                    CurrentWallpaper.SetAsWallpaper();
                }
                else
                {
                    CurrentIndex--;
                    CurrentWallpaper = Wallpapers[CurrentIndex];
                    CurrentWallpaper.SetAsWallpaper();

                }

            }
        }
        /// <summary>
        /// Adds to the carousel only, not to RecordWallpaper. As with AddWallpaper, only the first
        /// item in an empty list is applied immediately.
        /// </summary>
        public void InjectionWallpaperModel(Wallpaper wallpaper)
        {
            lock (lockObject)
            {
                if (wallpaper == null)
                    return;
                Wallpapers.Add(wallpaper);
                if (Wallpapers.Count == 1)
                {
                    CurrentIndex = 0;
                    CurrentWallpaper = Wallpapers[CurrentIndex];
                    CurrentWallpaper.SetAsWallpaper();
                }
            }
        }
        /// <summary>
        /// Empties only Wallpapers. CurrentIndex, CurrentWallpaper and RecordWallpaper keep their
        /// values.
        /// </summary>
        public void ClearCarouselModel()
        {
            lock (lockObject)
            {
                Wallpapers.Clear();
            }
        }
        /// <summary>
        /// Used by GetSubscribedPage for fetched items. It never changes the current selection.
        /// </summary>
        private void AddSubscribedWallpaper(Wallpaper wallpaper)
        {
            lock (lockObject)
            {
                if (wallpaper == null)
                    return;

                Wallpapers.Add(wallpaper);

            }
        }

        /// <summary>
        /// Offset of the next page to request within the category at WallpaperTypeIndex. It grows
        /// by 20 per fetched page and returns to 0 when a category runs out.
        /// </summary>
        public int PageOffset = 0;
        /// <summary>
        /// Fetches one 20-item page for a label and appends only items whose GUID is not already
        /// present. It returns false when fewer than 20 came back, which GetSubscribedWallpapers
        /// treats as the end of that category.
        /// </summary>
        public async Task<bool> GetSubscribedPage(string SelectCarouselLabels,WallpaperType Type)
        {
            List<Wallpaper> wallpapers;
            if (SelectCarouselLabels == "推荐")
            {
                // PageOffset is the paging offset shared by both paths. The first call asks for items 0
                // to 20 and the next for 20 to 40, until GetSubscribedWallpapers resets it to 0.
                wallpapers = (await Wallpaper.GetPreviewWallpaperFromInternet(Type, PageOffset, PageOffset + 20)).ToList();
            }
            else
            {
                // Subtracts one because "推荐" sits at position 0. Example: a label at position 3
                // becomes category index 2. A label missing from the list gives -1 - 1 = -2.
                int index = (Type == WallpaperType.Picture ? Categorys_static.ToList().IndexOf(SelectCarouselLabels) : Categorys_dynamic.ToList().IndexOf(SelectCarouselLabels)) - 1;
                wallpapers =(await Wallpaper.GetPreviewWallpaperFromInternet(Type,index,PageOffset, PageOffset + 20)).ToList();
            }
            // The offset advances before duplicates are filtered. A page made entirely of known
            // GUIDs still moves paging forward.
            PageOffset += 20;
            foreach (var item in wallpapers)
            {
                if (!Wallpapers.Any(v=>v.GUID==item.GUID))
                {
                    AddSubscribedWallpaper(item);
                }

            }
            // Example: a page of 13 items returns false even if all 13 were new.
            if (wallpapers.Count<20)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Loads the next page from the subscribed category at WallpaperTypeIndex. On a short page
        /// it resets PageOffset and moves to the next category, recursing so that category is
        /// fetched right away. After the last category it wraps WallpaperTypeIndex to 0 without
        /// fetching. Example: with categories [A, B] at index 1 and a short page, the index becomes
        /// 0, and the next call starts A from offset 0.
        /// </summary>
        public async Task GetSubscribedWallpapers()
        {
            // Enum.Parse throws if the configured name is not a WallpaperType member. Only Picture
            // and Video have subscription lists; any other type leaves the list empty and
            // returns without fetching.
            WallpaperType Type = (WallpaperType)Enum.Parse(typeof(WallpaperType), ConfigHelper.Instance.CarouselType);
            List<string>categories=new List<string>();
            switch (Type)
            {
                case WallpaperType.Picture:
                    foreach (var item in ConfigHelper.Instance.SubscribecWallpapers)
                    {
                        categories.Add(item);
                    }
                    break;
                case WallpaperType.Video:
                    foreach (var item in ConfigHelper.Instance.SubscribeDynamicWallpapers)
                    {
                        categories.Add(item);
                    }
                    break;
                default:
                    break;
            }
            if (categories.Count==0)
            {
                return;
            }

            if (!await GetSubscribedPage(categories[WallpaperTypeIndex], Type))
            {
                PageOffset = 0;
                if (categories.Count-1 > WallpaperTypeIndex)
                {
                    WallpaperTypeIndex++;
                    await GetSubscribedWallpapers();
                }
                else
                {
                    WallpaperTypeIndex = 0;
                }
            }
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

    }


}
