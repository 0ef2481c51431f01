using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using TorlaVex.Account;
using Wallpaper.Helpers;
using Wallpaper.MessageModel;
using Wallpaper.ViewModel;
using Wallpaper.Views;

namespace Wallpaper
{
    /// <summary>
    /// The main window: the wallpaper types, the pages, the carousel panel and the dialogs ("Main").
    /// It also owns the desktop widget while that is switched on.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = (MainWindowViewModel)DataContext;
            viewModel.ChangeScaleAction = () => ((App)Application.Current).ChangeTheScale();
            viewModel.OpenOrShutDownPendant = OpenOrShutDownPendant;
            // A start at sign-in stays out of sight until the app is started again.
            if (App.IsStartupByAuto)
            {
                WindowState = WindowState.Minimized;
                ShowInTaskbar = false;
            }
            Loaded += (s, e) =>
            {
                viewModel.LoadCommand.Execute(this);
                viewModel.Loaded();
                Messenger.Default.Send(new LoginMessage { Ret = AccountManager.Instance.IsLogin });
                OpenOrShutDownPendant(ConfigHelper.Instance.IsEnablingWidgets);
            };
            Closed += (s, e) => OpenOrShutDownPendant(false);
        }

        void OpenOrShutDownPendant(bool open)
        {
            var viewModel = (MainWindowViewModel)DataContext;
            if (open && viewModel.dragDropButtonsWindow == null)
            {
                viewModel.dragDropButtonsWindow = new DragDropButtonsWindow();
                viewModel.dragDropButtonsWindow.Show();
            }
            else if (!open && viewModel.dragDropButtonsWindow != null)
            {
                viewModel.dragDropButtonsWindow.Close();
                viewModel.dragDropButtonsWindow = null;
            }
        }
    }
}
