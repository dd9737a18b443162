/*
 * A single shared WPF window that the user hides rather than closes, with tab pages, a custom drag
 * area and maximize/restore buttons. A native window hook catches WM_COPYDATA messages from other
 * processes and passes their string payload to WakeupAction. When the window loads it admits that
 * message through the process message filter, so lower-privileged senders can deliver it. ExShow
 * marshals onto the UI thread. The maximize and restore handlers cap the window size in
 * device-independent units, based on the screen under the window's top-left corner.
 */
using PririVio.WPF.Controls;
using PririVio.WPF.ViewModels;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

namespace PririVio.TransferBoard
{
    /// <summary>
    /// TransferWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TransferWindow : Window
    {
        public const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT layout, so a sender's pointer can be read into it field
        /// by field; lpData is marshaled as an ANSI string pointer.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;

            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern uint GetDpiForWindow([System.Runtime.InteropServices.In] IntPtr hmonitor);

        public Action<string> WakeupAction { get; set; }
         /// <summary>
         /// ExecutionAndPublication ensures only one window is constructed, even if several threads
         /// read Instance at the same time.
         /// </summary>
         private static readonly Lazy<TransferWindow> LazyInstance = new Lazy<TransferWindow>(() => new TransferWindow(), LazyThreadSafetyMode.ExecutionAndPublication);
        [DllImport("user32", EntryPoint = "ChangeWindowMessageFilter")]
        public static extern bool ChangeWindowMessageFilter(uint msg, int flags);
        public TransferWindow()
        {
          
            InitializeComponent();
            this.Loaded += TransferWindow_Loaded;
        }

        private void TransferWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Adds WM_COPYDATA (0x004A) to the allowed list (flag 1), so processes with lower
            // integrity can still send it to this window.
            ChangeWindowMessageFilter(0x004A, 1);
        }

        public static TransferWindow Instance => LazyInstance.Value;
        /// <summary>
        /// 展示传输框  默认为第0页 1为上传页
        /// </summary>
        /// <param name="pageNo"></param>
        public void ExShow( int? pageNo = null)
        {
            // Invoke runs the body on the window's UI thread and blocks the caller until it
            // finishes, so ExShow can be called from any thread.
            Dispatcher.Invoke(() =>
            {
                this.Show();
                if (pageNo.HasValue)
                {
                    TabController.SelectedIndex = pageNo.Value;
                }

                // Setting Topmost on and then off brings the window to the front without leaving
                // it always-on-top.
                this.Topmost = true;
                this.Topmost = false;
            });
        }

        public void SetOwner(IntPtr _hwnd)
        {
            WindowInteropHelper wih = new WindowInteropHelper(this);
            wih.Owner = _hwnd;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // Cancelling the close keeps the singleton alive, because a closed WPF window cannot
            // be shown again.
            e.Cancel = true;
            this.Hide();
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A maximized window cannot be dragged, so it is restored and pinned to the top
                // edge before DragMove starts.
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                    this.Top = 0;
                }

                DragMove();
            }
        }

        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        private void ImageButton_Click_1(object sender, RoutedEventArgs e)
        {
             
                // GetWorkingArea returns device pixels for the screen containing the window's
                // top-left point, excluding the taskbar.
                var tmprecScreen = System.Windows.Forms.Screen.GetWorkingArea(new System.Drawing.Point((int)this.Left, (int)(this.Top)));
                uint dpi =  GetDpiForWindow(new WindowInteropHelper(this).Handle);
                // Converts pixels to WPF units. For example, at 144 dpi the ratio is 1.5, so a
                // 1920x1040 working area gives MaxWidth 1283.33 and MaxHeight 696.67.
                var realRatio = dpi / 96.0;

                this.MaxHeight = (tmprecScreen.Height + 5) / realRatio;
                this.MaxWidth = (tmprecScreen.Width + 5) / realRatio;
                this.WindowState = WindowState.Maximized;

           
        }

        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
         
                var tmprecScreen = System.Windows.Forms.Screen.GetWorkingArea(new System.Drawing.Point((int)this.Left, (int)(this.Top)));

                // The same caps are recomputed before restoring, so they match the screen the
                // window now sits on.
                uint dpi  =  GetDpiForWindow(new WindowInteropHelper(this).Handle);
                var realRatio = dpi / 96.0;
                this.MaxHeight = (tmprecScreen.Height + 5) / realRatio;
                this.MaxWidth = (tmprecScreen.Width + 5) / realRatio;
                this.WindowState = WindowState.Normal;
            
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
        /// <summary>
        /// Swaps which of the two title-bar buttons is visible, so only the action that fits the
        /// current state is offered.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                btnMaximize.Visibility = Visibility.Collapsed;
                btnNormal.Visibility = Visibility.Visible;
            }


            if (WindowState == WindowState.Normal)
            {
                btnMaximize.Visibility = Visibility.Visible;
                btnNormal.Visibility = Visibility.Collapsed; 
            }
        }

        /// <summary>
        /// The HWND first exists at this point, so the message hook is attached here rather than in
        /// the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null)
            {

                IntPtr hwnd = hwndSource.Handle;
                hwndSource.AddHook(WndProc);
            }

        }
        /// <summary>
        /// Only WM_COPYDATA is acted on; handled is left false, so every message still reaches
        /// default processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_COPYDATA)
            {
                // lParam points to the sender's COPYDATASTRUCT, which is copied into a managed
                // struct to read the string.
                CopyDataStruct cds = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));
                WakeupAction(cds.lpData);
            }

            return hwnd;
        }
    }
}
