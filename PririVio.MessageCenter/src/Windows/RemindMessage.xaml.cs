/*
 * A stacked reminder window pinned to the bottom-right of the primary screen, fed one JSON message
 * at a time through ExShow. Each message becomes a MessageViewModel that AddMessage files into
 * listViewModels newest-first, then copies into the bound Collection. Item commands come back
 * through the static MessageViewModel event: the handler removes the item, shrinks the grid and
 * forwards Detail requests through clickLocationEvent. Closing removes that handler and raises
 * clickCloseEvent. The minimise label doubles as state: its text "🔲" marks the collapsed mode that
 * ExShow and labMin_MouseDown check.
 */
using System;

using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;

using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Newtonsoft.Json;


namespace PririVio.MessageCenter.Windows
{
    /// <summary>
    /// RemindMessage.xaml 的交互逻辑
    /// </summary>
    public partial class RemindMessage : Window
    {
        //鼠标点击提示框移动 传到原界面事件
        public delegate void ClickLocationDelegete(MessageViewModel viewModel);
        public static event ClickLocationDelegete clickLocationEvent;

        //关闭提示框 传到原界面事件
        public delegate void ClickCloseDelegete();
        public static event ClickCloseDelegete clickCloseEvent;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// 缓存消息提示框数据列表 最多显示4个，有批量删除功能
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MessageViewModel> Collection { get; set; } = new System.Collections.ObjectModel.ObservableCollection<MessageViewModel>();

        /// <summary>
        /// 缓存消息列表用于排序
        /// </summary>
        public List<MessageViewModel> listViewModels { get; set; } = new List<MessageViewModel>();

        /// <summary>
        /// 最小化之前提示框的高度
        /// </summary>
        public double SaveTop { get; set; }

        /// <summary>
        /// 消息提示框grid控件的高度
        /// </summary>
        public double SaveGridHeigth { get; set; }

        /// <summary>
        /// DPI相关，获取屏幕X轴放大倍数
        /// </summary>
        public double DpiFactorX { get; private set; } = 1;
        /// <summary>
        /// DPI相关，获取屏幕Y轴放大倍数
        /// </summary>
        public double DpiFactorY { get; private set; } = 1;
        public RemindMessage()
        {
            InitializeComponent();

            // Subscribes to the static event; the handler is removed when the window closes.
            MessageViewModel.changeBoxTextEvent += MessageViewModel_changeBoxTextEvent;
        }

        /// <summary>
        /// 添加显示MQ消息
        /// </summary>
        /// <param name="Msgjson"></param>
        public void ExShow(string Msgjson)
        {
            // Any failure, such as malformed JSON or a message with no data object, is swallowed
            // and the window is neither updated nor shown.
            try
            {
                MsgRoot msgone = JsonConvert.DeserializeObject<MsgRoot>(Msgjson);

                MessageViewModel messageViewModel = new MessageViewModel();
                messageViewModel.timestamp = msgone.data.timestamp;
                if (msgone.data.isSingle)
                {
                    messageViewModel.isSingle = Visibility.Collapsed;
                }
                messageViewModel.push = msgone.data.push;
                messageViewModel.seqId = msgone.data.seqId;
                messageViewModel.groupId = msgone.data.groupId;
                messageViewModel.sessionId = msgone.data.sessionId;
                messageViewModel.sessionType = msgone.data.sessionType;
                messageViewModel.siteText = msgone.data.siteText;
                messageViewModel.groupName = msgone.data.groupName;
                AddMessage(messageViewModel);

                Topmost = true;
                UpdateDpiFactors();
                System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                ShowInTaskbar = false;
                // The working area is in physical pixels, so dividing by the DPI factor gives
                // device-independent units; for example, a 1920-pixel right edge at 150% scaling
                // gives 1280, minus the window width.
                Left = rect.Right / DpiFactorX - this.Width;
                //小于4
                if (Collection.Count() <= 4 && Collection.Count() != 1 && labMin.Content.ToString() != "🔲")
                {
                    // For two to four items while expanded, the grid is 136.29 per item, so three
                    // items give 408.87.
                    Top = rect.Bottom / DpiFactorY - this.Height - 125;
                    GridContent.Height = 136.29 * Collection.Count();
                }

                // A lone item uses a fixed offset of 204 above the working-area bottom. With more
                // than four items, neither branch changes Top or the grid height.
                if (Collection.Count() == 1)
                {
                    Top = rect.Bottom / DpiFactorY - 204;
                    GridContent.Height = 136.29 * Collection.Count();
                }

                // While collapsed, the window stays put and only the restore position is updated,
                // at 151 per item; for example, three items with a bottom of 1040 give 1040 - 453
                // = 587.
                if (labMin.Content.ToString() == "🔲" && !(Collection.Count() > 4))
                {
                    SaveTop = rect.Bottom / DpiFactorY - Collection.Count() * 151;
                }

                this.Show();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 不同消息Item点击事件可以通过操作动作类型来确定 删除或者定位消息图标
        /// </summary>
        /// <param name="handle"></param>
        private void MessageViewModel_changeBoxTextEvent(MessageViewModel.UserHandle handle)
        {
            // FirstOrDefault yields null for an unknown seqId, and removing null from either list
            // leaves it unchanged.
            MessageViewModel viewModel = Collection.Where(n => n.seqId == handle.seqId).FirstOrDefault();
            Collection.Remove(viewModel);
            listViewModels.Remove(viewModel);

            if (Collection.Count().Equals(1))
            {
                // ToList forces the lazy Select to run, since the Visibility change is a side
                // effect. This mirrors AddMessage, which hides the sole item.
                Collection.Select(x =>
                {
                    x.Visibility = Visibility.Hidden;
                    return x;
                }).ToList();
            }

            labTitle.Content = "加急消息(" + this.Collection.Count.ToString() + ")";

            System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;

            // Below four items, each removal drops the window by 130 and sizes the grid to the
            // remaining count.
            if (Collection.Count < 4)
            {
                Top += 130;
                GridContent.Height = 136.29 * Collection.Count();
            }

            // The viewed message has already been removed from the popup when its view model is
            // passed on.
            if (handle.Operation.Equals(MessageViewModel.OperationType.Detail))
            {
                clickLocationEvent?.Invoke(viewModel);
            }

            // Closing here also runs uc_Closed, which removes this window's handler from the
            // static event.
            if (Collection.Count.Equals(0))
            {
                Close();
            }

        }

        /// <summary>
        /// 关闭提示框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void labClose_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Collection.Clear();
            this.Close();
        }

        /// <summary>
        /// 最小化或者打开消息提示框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void labMin_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Collapsing records Top and the actual grid height, then parks a 70-unit strip above
            // the working-area bottom.
            if (this.GridContent.Visibility == Visibility.Visible)
            {
                SaveTop = Top;
                SaveGridHeigth = GridContent.ActualHeight;
                this.GridContent.Visibility = Visibility.Hidden;
                GridContent.Height = 0;

                System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                Top = rect.Bottom / DpiFactorY - 70;
                labMin.Content = "🔲";
            }
            else
            {
                this.GridContent.Visibility = Visibility.Visible;
                Top = SaveTop;
                if (Collection.Count() > 4)
                {
                    // 545.16 is four rows of 136.29, so more than four items scroll within a
                    // four-row grid.
                    GridContent.Height = 545.16;
                }
                else
                {
                    GridContent.Height = 136.29 * Collection.Count();
                }
                labMin.Content = "━━";
            }
        }

        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        /// <summary>
        /// 刷新标题中的消息数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            labTitle.Content = "加急消息(" + this.Collection.Count.ToString() + ")";
        }

        /// <summary>
        /// 添加消息到消息提示框,并倒序排序
        /// </summary>
        /// <param name="messageViewModel"></param>
        public void AddMessage(MessageViewModel messageViewModel)
        {
            listViewModels.Add(messageViewModel);
            // Every item is made Visible again before sorting by dateTime, which is set when the
            // view model is created. The newest message therefore comes first, rather than the one
            // with the newest timestamp.
            listViewModels = listViewModels.Select(x =>
            {
                x.Visibility = Visibility.Visible;
                return x;
            }).OrderByDescending(x => x.dateTime).ToList();

            // Collection is cleared and refilled so the bound list follows the new order.
            Collection.Clear();
            for (int i = 0; i < listViewModels.Count; i++)
            {
                // Only when the list holds exactly one item is that item hidden.
                if (i == 0 && listViewModels.Count == 1)
                {
                    listViewModels[i].Visibility = Visibility.Hidden;
                }
                Collection.Add(listViewModels[i]);
            }
            labTitle.Content = "加急消息(" + this.Collection.Count.ToString() + ")";
        }

        /// <summary>
        /// Reads the scale factors from a temporary HwndSource's device transform, so 125% scaling
        /// gives 1.25 on each axis. The factors fall back to 1 when the source has no composition
        /// target, and the source is disposed afterwards.
        /// </summary>
        private void UpdateDpiFactors()
        {
            // 获取当前系统的DPI缩放比例
            using (var source = new HwndSource(new HwndSourceParameters()))
            {
                if (source.CompositionTarget != null)
                {
                    DpiFactorX = source.CompositionTarget.TransformToDevice.M11;
                    DpiFactorY = source.CompositionTarget.TransformToDevice.M22;
                }
                else
                {
                    DpiFactorX = DpiFactorY = 1d;
                }
            }
        }

        private void uc_Loaded(object sender, RoutedEventArgs e)
        {
            // Brings the popup to the front once its handle exists; the result of the call is
            // ignored.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            bool isSuccess = SetForegroundWindow(handle);
        }

        private void uc_Closed(object sender, EventArgs e)
        {
            // Removing the handler stops this closed window from reacting to later item commands.
            MessageViewModel.changeBoxTextEvent -= MessageViewModel_changeBoxTextEvent;
            clickCloseEvent?.Invoke();
        }

    }
}
