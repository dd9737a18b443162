// Stands in for Hardcodet's WPF tray icon (Hardcodet.Wpf.TaskbarNotification.TaskbarIcon) with the
// members the main window uses. It keeps what it is given and shows no tray icon. It derives
// from no WPF type and keeps the popup, the menu and the double-click handlers as object,
// dynamic and Delegate, so a runtime without WPF can load a class that has a TaskbarIcon field.
using System;
using System.Drawing;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public delegate void TrayMouseEventHandler(object sender, System.Windows.RoutedEventArgs e);

    public class TaskbarIcon : IDisposable
    {
        private Delegate trayMouseDoubleClick;

        public Icon Icon { get; set; }

        public string ToolTipText { get; set; }

        /// <summary>
        /// The popup shown over the tray icon (a WPF element), kept as object.
        /// </summary>
        public object TrayPopup { get; set; }

        public int TrayPopupOffsetX { get; set; }

        public bool TrayPopupCanShow { get; set; }

        /// <summary>
        /// The tray menu (a WPF ContextMenu), kept untyped.
        /// </summary>
        public dynamic ContextMenu { get; set; }

        public event TrayMouseEventHandler TrayMouseDoubleClick
        {
            add
            {
                trayMouseDoubleClick = Delegate.Combine(trayMouseDoubleClick, value);
            }
            remove
            {
                trayMouseDoubleClick = Delegate.Remove(trayMouseDoubleClick, value);
            }
        }

        /// <summary>
        /// No popup is ever shown here, so there is none to close.
        /// </summary>
        public void ClosePop()
        {
        }

        public void Dispose()
        {
            trayMouseDoubleClick = null;
        }
    }
}
