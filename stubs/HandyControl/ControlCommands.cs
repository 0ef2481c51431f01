// Stand-in for HandyControl.Interactivity.ControlCommands (HandyControl is not served here): Close is
// handled by the Dialog that holds the element it is sent from (or the focused element).
using System.Windows.Input;

namespace HandyControl.Interactivity
{
    public static class ControlCommands
    {
        public static RoutedCommand Close { get; } = new RoutedCommand(nameof(Close), typeof(ControlCommands));
    }
}
