/*
 * Lets the user pick which cache categories to clear, through an ISystemSet service that both
 * reports their sizes and clears them. Show stores the service before ShowDialog, so Window_Loaded
 * can write the sizes into the three checkbox labels. The clear button checks that at least one
 * box is ticked, locks the controls and starts Clear. Clear builds a bit mask, runs the service
 * call off the UI thread, shows the freed size and reloads the labels.
 */
using System;
using System.Windows;
using PririVio.WPF.Common;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// 清除缓存选项界面
    /// </summary>
    public partial class ClearCacheSelectionView : Window
    {
        /// <summary>
        /// 执行结果
        /// </summary>
        public bool Result { get; set; } = false;

        /// <summary>
        /// Set by Show. Window_Loaded and Clear both call through it, so opening the window through
        /// Show is what gives them a service.
        /// </summary>
        ISystemSet service;
        public ClearCacheSelectionView()
        {
            InitializeComponent();
        }

        public ClearCacheSelectionView Show(ISystemSet set)
        {
            this.service = set;
            this.Topmost = true;
            this.Topmost = false;
            this.ShowDialog();
            return this;
        }

        private void Btn2_Click(object sender, RoutedEventArgs e)
        {
            // While a toast is still in the panel, further clicks are ignored, including clicks
            // that would add a second "select at least one" warning.
            if (ToastPanel.Children.Count > 0)
                return;
            if (chkTemp.IsChecked != true && chkVersion.IsChecked != true && chkContent.IsChecked != true)
            {
                Controls.Toast toast = new Controls.Toast();
                toast.Content = ("请至少选择一项");
                toast.Margin = new Thickness(0, 10, 0, 0);
                ToastPanel.Children.Add(toast);
                toast.SetTimeClose(TimeSpan.FromSeconds(2));
                return;
            }
            // btnCancel doubles as the busy flag. It is disabled here and re-enabled only when
            // Clear finishes or fails, so repeated clicks during a run return early.
            if (!btnCancel.IsEnabled)
                return;
            btnCancel.IsEnabled = false;
            ContentTB.IsEnabled = false;
            btnClear.Opacity = 0.5;
            imgClear.Visibility = Visibility.Visible;
            Clear();
        }

        private void Btn1_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var size = service.GetCacheSize();
            // Sizes arrive in bytes and are shown in megabytes. For example, 5,767,168 bytes shows
            // as 5.5M, and the 0.## format drops trailing zeros.
            chkTemp.Content = $"清除 {size.Item1 / 1024.0 / 1024.0:0.##}M 临时缓存数据";
            chkVersion.Content = $"清除 {size.Item2 / 1024.0 / 1024.0:0.##}M 只读文件数据";
            chkContent.Content = $"清除 {size.Item3 / 1024.0 / 1024.0:0.##}M 三个月前本地编辑文件数据";
        }


        private void chkTemp_Click(object sender, RoutedEventArgs e)
        {
        }

        private async void Clear()
        {
            // Each ticked box sets one bit: temp is 1, version is 2 and content is 4, so ticking
            // temp and content gives 5.
            int type = 0;
            if (chkTemp.IsChecked == true)
                type |= 0x01;
            if (chkVersion.IsChecked == true)
                type |= 0x02;
            if (chkContent.IsChecked == true)
                type |= 0x04;

            long size = 0;
            try
            {
                // The service call runs on a pool thread so the window stays responsive. size is
                // written there and read only after the await.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    size = service.ClearCache(type);
                });
            }
            catch (Exception)
            {
                // On failure the controls are unlocked and no toast is shown.
                ContentTB.IsEnabled = true;
                btnClear.Opacity = 1;
                imgClear.Visibility = Visibility.Hidden;
                btnCancel.IsEnabled = true;
                return;
            }
            Controls.ToastResult toast = new Controls.ToastResult();
            toast.Content = $"已清理 {size / 1024.0 / 1024.0:0.##}M 缓存";
            toast.Margin = new Thickness(0, 10, 0, 0);
            ToastPanel.Children.Add(toast);
            toast.SetTimeClose(TimeSpan.FromSeconds(2));

            // Re-reads the sizes so the labels show what remains. The handler ignores its null
            // arguments.
            Window_Loaded(null, null);
            ContentTB.IsEnabled = true;
            btnClear.Opacity = 1;
            imgClear.Visibility = Visibility.Hidden;
            btnCancel.IsEnabled = true;
        }
    }
}
