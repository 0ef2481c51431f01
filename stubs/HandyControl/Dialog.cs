// Stand-in for HandyControl's Dialog (HandyControl is not served here): a dialog is shown over the
// panel that carries the attached Dialog.Token, and removed from it again by Close.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using HandyControl.Interactivity;

namespace HandyControl.Controls
{
    public class Dialog : ContentControl
    {
        static readonly Dictionary<string, WeakReference<Panel>> s_containers = new Dictionary<string, WeakReference<Panel>>();

        public static readonly DependencyProperty TokenProperty = DependencyProperty.RegisterAttached(
            "Token", typeof(string), typeof(Dialog), new PropertyMetadata(null, OnTokenChanged));

        public static void SetToken(DependencyObject element, string value) => element.SetValue(TokenProperty, value);

        public static string GetToken(DependencyObject element) => (string)element.GetValue(TokenProperty);

        static void OnTokenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is Panel panel))
            {
                throw new InvalidOperationException("Dialog.Token must be set on a Panel.");
            }
            if (e.OldValue is string oldToken) s_containers.Remove(oldToken);
            if (e.NewValue is string token) s_containers[token] = new WeakReference<Panel>(panel);
        }

        public Dialog()
        {
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            HorizontalContentAlignment = HorizontalAlignment.Center;
            VerticalContentAlignment = VerticalAlignment.Center;
            CommandBindings.Add(new CommandBinding(ControlCommands.Close, (s, e) => Close()));
        }

        public bool IsClosed { get; private set; }

        /// <summary>
        /// Raised once, when the dialog has been taken off its container.
        /// </summary>
        public event EventHandler Closed;

        public static Dialog Show<T>(string token = "") where T : new() => Show(new T(), token);

        public static Dialog Show(object content, string token = "")
        {
            var dialog = new Dialog { Content = content };
            if (token != null && s_containers.TryGetValue(token, out var reference) && reference.TryGetTarget(out var panel))
            {
                Grid.SetRowSpan(dialog, Math.Max(1, (panel as Grid)?.RowDefinitions.Count ?? 1));
                Grid.SetColumnSpan(dialog, Math.Max(1, (panel as Grid)?.ColumnDefinitions.Count ?? 1));
                panel.Children.Add(dialog);
                dialog.Focus();
            }
            else
            {
                // In this stub a token with no registered panel throws, the default empty token
                // included; HandyControl shows an empty-token dialog over the active window
                // instead.
                throw new InvalidOperationException($"No dialog container has the token \"{token}\".");
            }
            return dialog;
        }

        public void Close()
        {
            if (IsClosed) return;
            IsClosed = true;
            (Parent as Panel)?.Children.Remove(this);
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
