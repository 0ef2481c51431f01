// Stand-in for HandyControl's MessageBox (HandyControl is not served here): WPF's own message box.
using System.Windows;

namespace HandyControl.Controls
{
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return System.Windows.MessageBox.Show(messageBoxText, caption ?? string.Empty, button, icon, defaultResult);
        }
    }
}
