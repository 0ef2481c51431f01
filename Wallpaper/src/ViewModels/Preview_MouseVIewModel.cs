/*
 * Pages a generated list of mouse-pointer styles into a bindable collection and exposes two fixed
 * lists of trail and click styles for a preview view. The constructor fills a private source list
 * with 100 entries. After that, the paging state (Current, CountPerPage, Count) drives
 * CurrentPageChanged, which rebuilds MousePointerCollections from a slice of that list. Every
 * paging setter ends in that rebuild, so changing any of them refreshes the visible page at once.
 * The three item classes are plain property bags without change notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wallpaper.Services;

namespace Wallpaper.ViewModels
{
    public class Preview_MouseVIewModel:NavigateViewModel
    {
        string _category;
        Infrastructure.Enum.WallpaperType _type;
        IFrameNavigationService _frameNavigationService;
        int _count;
        /// <summary>
        /// Page size: with this default of 4 and Current starting at 1, the first page shows source
        /// items 0 to 3.
        /// </summary>
        int _countPerPage = 4;
        int _current = 1;
        /// <summary>
        /// Full unpaged list of pointer styles. Within this class only the constructor writes it
        /// and only CurrentPageChanged reads it, so the bound collection is always a slice of this
        /// list.
        /// </summary>
        List<MousePointerCollection> _sourceList = new List<MousePointerCollection>();
        System.Collections.ObjectModel.ObservableCollection<MousePointerCollection> _mousePointerCollections = new System.Collections.ObjectModel.ObservableCollection<MousePointerCollection>();
        System.Collections.ObjectModel.ObservableCollection<MouseTrailCollection> _mouseTrailCollections = new System.Collections.ObjectModel.ObservableCollection<MouseTrailCollection>();
        System.Collections.ObjectModel.ObservableCollection<ClickMotionEffect> _clickMotionEffect = new System.Collections.ObjectModel.ObservableCollection<ClickMotionEffect>();

        public string Category
        {
            get { return _category; }
            set
            {
                // Ordinal comparison: only an exact character-for-character match skips the
                // notification.
                if (string.Equals(_category, value, StringComparison.Ordinal)) return;
                _category = value;
                RaisePropertyChanged();
            }
        }

        public Infrastructure.Enum.WallpaperType Type
        {
            get { return _type; }
            set
            {
                if (_type == value) return;
                _type = value;
                RaisePropertyChanged();
            }
        }

        public IFrameNavigationService frameNavigationService
        {
            get { return _frameNavigationService; }
            set
            {
                // Static object.Equals handles null on either side; for a service type without an
                // Equals override, only the same instance counts as unchanged.
                if (Equals(_frameNavigationService, value)) return;
                _frameNavigationService = value;
                RaisePropertyChanged();
            }
        }


        /// <summary>
        /// 鼠标指针样式集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MousePointerCollection> MousePointerCollections
        {
            get
            {
                return _mousePointerCollections;
            }
            set
            {
                // Replacing the collection raises PropertyChanged so bindings pick up the new
                // instance. CurrentPageChanged goes through this property, so later pages are
                // written into whichever instance is current.
                if (Equals(_mousePointerCollections, value))
                    return;

                _mousePointerCollections = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 鼠标轨迹样式集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MouseTrailCollection> MouseTrailCollections
        {
            get
            {
                return _mouseTrailCollections;
            }
            set
            {
                if (Equals(_mouseTrailCollections, value))
                    return;

                _mouseTrailCollections = value;

                RaisePropertyChanged();
            }

        }

        /// <summary>
        /// 点击动效样式集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ClickMotionEffect> ClickMotionEffects
        {
            get
            {
                return _clickMotionEffect;
            }
            set
            {
                if (Equals(_clickMotionEffect, value))
                    return;

                _clickMotionEffect = value;

                RaisePropertyChanged();
            }
        }
        

        /// <summary>
        /// Total number of source items, set from the source list in the constructor. The slice in
        /// CurrentPageChanged does not read it, so changing it only re-runs the same page rebuild.
        /// </summary>
        public int Count
        {
            get
            {
                return _count;
            }
            set
            {
                if (_count == value)
                    return;

                _count = value;
                RaisePropertyChanged();
                CurrentPageChanged();
            }
        }

        /// <summary>
        /// 每页大小
        /// </summary>
        public int CountPerPage
        {
            get
            {
                return _countPerPage;
            }
            set
            {
                if (_countPerPage == value)
                    return;

                _countPerPage = value;
                RaisePropertyChanged();
                CurrentPageChanged();
            }
        }

        /// <summary>
        /// 1-based page number. Page n shows source items from (n - 1) * CountPerPage up to but not
        /// including n * CountPerPage, so page 3 with 4 per page shows items 8 to 11.
        /// </summary>
        public int Current
        {
            get
            {
                return _current;
            }
            set
            {
                if (_current == value)
                    return;

                _current = value;
                RaisePropertyChanged();
                CurrentPageChanged();
            }
        }

        public Preview_MouseVIewModel(IFrameNavigationService frameNavigationService)
        {
            this.frameNavigationService = frameNavigationService;

            // Builds 100 entries whose style names are a fixed prefix followed by the index 0 to
            // 99, all sharing one image pack URI.
            for (int i = 0; i < 100; i++)
            {
                _sourceList.Add(new MousePointerCollection() { GroupName = "MousePointer", StyleName = "冰蓝框" + i.ToString(), BackGroundImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });
            }

            // Count goes from 0 to 100 here, so its setter already rebuilds the first page. The
            // explicit call below repeats that rebuild, which changes nothing because the rebuild
            // clears first.
            Count = _sourceList.Count();

            //一次设置的CountPerPage大小的数据到MousePointerCollections
            CurrentPageChanged();

            // The trail and click lists are filled directly with four identical entries each and
            // are not paged.
            MouseTrailCollections.Add(new MouseTrailCollection() { GroupName = "MouseTrail", StyleName = "蜜桃粉", BackGroundImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });
            MouseTrailCollections.Add(new MouseTrailCollection() { GroupName = "MouseTrail", StyleName = "蜜桃粉", BackGroundImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });
            MouseTrailCollections.Add(new MouseTrailCollection() { GroupName = "MouseTrail", StyleName = "蜜桃粉", BackGroundImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });
            MouseTrailCollections.Add(new MouseTrailCollection() { GroupName = "MouseTrail", StyleName = "蜜桃粉", BackGroundImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });

            ClickMotionEffects.Add(new ClickMotionEffect() { GroupName = "Click", StyleName = "很缤纷", BackGroundImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });
            ClickMotionEffects.Add(new ClickMotionEffect() { GroupName = "Click", StyleName = "很缤纷", BackGroundImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });
            ClickMotionEffects.Add(new ClickMotionEffect() { GroupName = "Click", StyleName = "很缤纷", BackGroundImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });
            ClickMotionEffects.Add(new ClickMotionEffect() { GroupName = "Click", StyleName = "很缤纷", BackGroundImage = "pack://application:,,,/Images/毛玻璃（黑）@3x.png" });
        }

        /// <summary>
        /// Rebuilds the page in place instead of assigning a new collection, so existing bindings
        /// stay attached. A page past the end leaves the list empty: Current 26 with 100 items and
        /// 4 per page gives Skip(100). Current 0 gives Skip(-4), which LINQ treats as skipping
        /// nothing, so page 1 appears. A CountPerPage of 0 or below makes Take return nothing.
        /// </summary>
        private void CurrentPageChanged()
        {
            MousePointerCollections.Clear();

            foreach (var mousePointer in _sourceList.Skip((Current - 1) * CountPerPage).Take(CountPerPage))
            {
                MousePointerCollections.Add(mousePointer);
            }
        }

        /// <summary>
        /// Adds nothing to the base navigation behaviour.
        /// </summary>
        protected override void Navigated()
        {
            base.Navigated();
        }
    }

    /// <summary>
    /// Data item for one pointer style in the paged list. Its properties raise no change
    /// notification, so edits made after an item is displayed do not reach a bound view.
    /// </summary>
    public class MousePointerCollection
    {
        private string groupname;
        /// <summary>
        /// 组名，目前写死MousePointer
        /// </summary>
        public string GroupName
        {
            get { return groupname; }
            set { groupname = value; }
        }
        private string stylename;
         /// <summary>
         /// 样式名字
         /// </summary>
        public string StyleName
        {
            get { return stylename; }
            set { stylename = value; }
        }
        private string backgroundimage;
         /// <summary>
         /// 背景图片
         /// </summary>
        public string BackGroundImage
        {
            get { return backgroundimage; }
            set { backgroundimage = value; }
        }
    }

    /// <summary>
    /// Data item for one trail style; same shape as MousePointerCollection and likewise without
    /// change notification.
    /// </summary>
    public class MouseTrailCollection
    {
        private string groupname;
        /// <summary>
        /// 组名，目前写死MouseTrail
        /// </summary>
        public string GroupName
        {
            get { return groupname; }
            set { groupname = value; }
        }
        private string stylename;
         /// <summary>
         /// 样式名字
         /// </summary>
        public string StyleName
        {
            get { return stylename; }
            set { stylename = value; }
        }
        private string backgroundimage;
         /// <summary>
         /// 背景图片
         /// </summary>
        public string BackGroundImage
        {
            get { return backgroundimage; }
            set { backgroundimage = value; }
        }
    }

    /// <summary>
    /// Data item for one click effect style; same shape as the other two item classes, with no
    /// change notification.
    /// </summary>
    public class ClickMotionEffect
    {
        private string groupname;
        /// <summary>
        /// 组名，目前写死Click
        /// </summary>
        public string GroupName
        {
            get { return groupname; }
            set { groupname = value; }
        }
        private string stylename;
         /// <summary>
         /// 样式名字
         /// </summary>
        public string StyleName
        {
            get { return stylename; }
            set { stylename = value; }
        }
        private string backgroundimage;
         /// <summary>
         /// 背景图片
         /// </summary>
        public string BackGroundImage
        {
            get { return backgroundimage; }
            set { backgroundimage = value; }
        }
    }

    public class MouseCollectionBase : GalaSoft.MvvmLight.ViewModelBase
    {

    }

}
