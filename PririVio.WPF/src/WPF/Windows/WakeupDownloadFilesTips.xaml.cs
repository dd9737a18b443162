/*
 * Modal prompt that shows a running total of file count and size while a background task reports
 * them. FileSizeSumTask must be assigned as an unstarted task before the window loads. The Loaded
 * handler starts it, and the task feeds results through SetSizeAndCount, which adds to the totals
 * and updates the labels on the UI thread.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// WakeupDownloadFilesTips.xaml 的交互逻辑
    /// </summary>
    public partial class WakeupDownloadFilesTips : Window
    {
        /// <summary>
        /// 结果
        /// </summary>
        public bool Result { get; set; } = false;

        public Task FileSizeSumTask { get; set; }

        public WakeupDownloadFilesTips()
        {
            InitializeComponent();
            Loaded += WakeupDownloadFilesTips_Loaded;
        }

        private void WakeupDownloadFilesTips_Loaded(object sender, RoutedEventArgs e)
        {
            // Task.Start throws if the task is already running or was created started, so only a
            // cold task works here.
            FileSizeSumTask?.Start();
        }

        /// <summary>
        /// 显示窗口
        /// </summary>
        /// <returns>返回当前窗口</returns>
        public WakeupDownloadFilesTips Show()
        {
            Topmost = true;
            ShowDialog();
            return this;
        }

        private void BtnDetermine_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        private void BtnCanel_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }

        int fileCount = 0;

        float fileSize = 0;

        public void SetSizeAndCount(string size, string count, bool isEnd)
        {
            // A value that fails to parse skips the rest of the call, including hiding the
            // spinners.
            try
            {
                // A size of "-" skips accumulation but still lets isEnd hide the spinners.
                if (size != "-")
                {
                    fileSize += float.Parse(size);
                    fileCount += int.Parse(count);
                }    

                // Totals are updated on the calling thread and the labels are posted to the
                // dispatcher. For example, size 1073741824 with count 5 shows 5 files and 1.00GB.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (size != "-")
                    {
                        ContentTB.Content = string.Format("文件数量：{0}",fileCount);
                        ContentTBHand.Content = "文件大小：" + (fileSize / 1024 / 1024 / 1024).ToString("n2")+ "GB";
                    }                     

                    if (isEnd)
                    {
                        loading1.Visibility = Visibility.Hidden;
                        loading2.Visibility = Visibility.Hidden;

                    }
                }));
            }
            catch (Exception)
            {
            }
        }
    }
}
