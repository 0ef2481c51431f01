/*
 * Shows one wallpaper on a detail page, with a growing list of related wallpapers of the same type
 * and category. When navigation completes, the current wallpaper's detail file is made available
 * locally and exposed as BackgroundUrl, and the next batch of related wallpapers is appended.
 * Picking a related wallpaper by GUID replaces the current one and repeats the download step.
 * Wallpaper must be set before Navigated runs, because both steps read it.
 */
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Wallpaper.Helpers;
using Wallpaper.Models;
using Wallpaper.Services;
using Wallpaper.ViewModels;

namespace Wallpaper.ViewModel
{
    public class DetailViewModel : SetWallpaperBase
    {
        private IFrameNavigationService frameNavigationService;
        private RelayCommand _backCommand;
        private Wallpaper.Models.Wallpaper _wallpaper;
        private bool _isLoading;
        private RelayCommand<string> _selectedAssociationWallpaperCommand;
        private string backgroundUrl;
        public DetailViewModel(IFrameNavigationService frameNavigationService)
        {
            this.frameNavigationService = frameNavigationService;
            // The command parameter is a wallpaper GUID, matched against AssociationWallpapers in
            // SelectedAssociationWallpaper.
            SelectedAssociationWallpaperCommand = new RelayCommand<string>(SelectedAssociationWallpaper);
            BackCommand = new RelayCommand(BackCommandHandler);
        }
        private void BackCommandHandler()
        {
            frameNavigationService.GoBack();
        }
        public RelayCommand BackCommand
        {
            get => _backCommand;
            set
            {
                if (Equals(_backCommand, value))
                {
                    return;
                }

                _backCommand = value;
                RaisePropertyChanged();
            }
        }
        public Wallpaper.Models.Wallpaper Wallpaper
        {
            get => _wallpaper;
            set
            {
                if (Equals(_wallpaper, value))
                {
                    return;
                }

                _wallpaper = value;
                RaisePropertyChanged();
            }
        }
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                RaisePropertyChanged();
            }
        }
        public ObservableCollection<Wallpaper.Models.Wallpaper> AssociationWallpapers
        {
            get => _associationWallpapers;
            set
            {
                if (Equals(_associationWallpapers, value))
                {
                    return;
                }

                _associationWallpapers = value;
                RaisePropertyChanged();
            }
        }
        public RelayCommand<string> SelectedAssociationWallpaperCommand
        {
            get => _selectedAssociationWallpaperCommand;
            set
            {
                if (Equals(_selectedAssociationWallpaperCommand, value))
                {
                    return;
                }

                _selectedAssociationWallpaperCommand = value;
                RaisePropertyChanged();
            }
        }
        public string BackgroundUrl
        {
            get => backgroundUrl;
            set
            {
                // The comparison is ordinal, so URLs that differ only in letter case still count
                // as a change.
                if (string.Equals(backgroundUrl, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.Set("BackgroundUrl", ref backgroundUrl, value, false);
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Both calls start async void work and return at their first await, so the download and
        /// the related-list fetch run side by side and Navigated does not wait for either.
        /// </summary>
        protected override void Navigated()
        {
            base.Navigated();
            DownloadWallpaper();
            AddAssociationWallpaper();
        }
        private void SelectedAssociationWallpaper(string guid)
        {
            // Matching uses exact GUID equality, and FirstOrDefault takes the first item if
            // several share a GUID.
            Wallpaper = AssociationWallpapers.FirstOrDefault((v) => v.GUID == guid);
            DownloadWallpaper();
        }

        async private void DownloadWallpaper()
        {
            IsLoading = true;
            // A download happens only when Detail is empty or names a file that is not on disk; an
            // existing local file is reused as it is.
            if (string.IsNullOrEmpty(Wallpaper.Detail) || !System.IO.File.Exists(Wallpaper.Detail))
            {
                await Wallpaper.DownloadWallpaperDetail();
            }
            // Detail is read after the await, so the bound background gets whatever path the
            // download left on the wallpaper.
            BackgroundUrl = Wallpaper.Detail;
            // This line is reached only if the download did not throw; otherwise IsLoading stays
            // true.
            IsLoading = false;
        }

        public async void AddAssociationWallpaper()
        {
            // The current count is the start offset and count + 10 is the end. For example, with
            // 20 items loaded, 20 and 30 are passed, so each call asks for the next batch after
            // what is already shown.
            var wallpapers = await Models.Wallpaper.GetPreviewWallpaperFromInternet(Wallpaper.Type, Wallpaper.Category, AssociationWallpapers.Count(), AssociationWallpapers.Count() + 10);
            foreach (var w in wallpapers)
            {
                // Items are added to the existing collection rather than replacing it, so a bound
                // list grows in place.
                AssociationWallpapers.Add(w);
            }
        }
        /// <summary>
        /// Initialised at construction, so the collection is not null and the first Count() call
        /// returns 0.
        /// </summary>
        private ObservableCollection<Wallpaper.Models.Wallpaper> _associationWallpapers = new ObservableCollection<Wallpaper.Models.Wallpaper>();

        /// <summary>
        /// Whatever GUID is passed in, the wallpaper currently shown is returned.
        /// </summary>
        protected override Models.Wallpaper FindWallpaperById(string GUID)
        {
            return Wallpaper;
        }
    }

    
}
