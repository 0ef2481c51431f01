// Stand-in for HandyControl.Tools.Extension (HandyControl is not served here): a dialog's view model
// is the DataContext of its content; it reports its result through IDialogResultable<T>.
using System;
using System.Threading.Tasks;
using System.Windows;
using HandyControl.Controls;

namespace HandyControl.Tools.Extension
{
    public interface IDialogResultable<T>
    {
        T Result { get; set; }

        Action CloseAction { get; set; }
    }

    public static class DialogExtension
    {
        public static Dialog Initialize<TViewModel>(this Dialog dialog, Action<TViewModel> configure)
        {
            configure?.Invoke(ViewModel<TViewModel>(dialog));
            return dialog;
        }

        /// <summary>
        /// Completes with the view model's Result when the dialog closes; the view model closes it
        /// through its CloseAction.
        /// </summary>
        public static Task<TResult> GetResultAsync<TResult>(this Dialog dialog)
        {
            var resultable = ViewModel<IDialogResultable<TResult>>(dialog);
            var completion = new TaskCompletionSource<TResult>();
            resultable.CloseAction = dialog.Close;
            if (dialog.IsClosed)
            {
                completion.SetResult(resultable.Result);
            }
            else
            {
                dialog.Closed += (s, e) => completion.TrySetResult(resultable.Result);
            }
            return completion.Task;
        }

        static T ViewModel<T>(Dialog dialog)
        {
            if ((dialog.Content as FrameworkElement)?.DataContext is T viewModel) return viewModel;
            throw new InvalidOperationException($"The dialog's content has no DataContext of type {typeof(T).Name}.");
        }
    }

    public static class UIElementExtension
    {
        public static void Show(this UIElement element) => element.Visibility = Visibility.Visible;

        public static void Hide(this UIElement element) => element.Visibility = Visibility.Collapsed;
    }
}
