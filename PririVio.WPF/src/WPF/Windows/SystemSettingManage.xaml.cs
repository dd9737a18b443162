/*
 * Backs a settings window that loads a SystemSetInfo from the ISystemSet service, shows it in
 * check boxes and combo boxes, and on save builds a new SystemSetInfo from the controls and hands
 * it back to the service. Loading and saving run on the thread pool while a loading overlay is
 * visible, and that overlay also blocks a second save. Four hotkeys are each edited as a modifier
 * choice plus a letter and stored as text such as "1+A". A user change is checked against the
 * other three hotkeys and reverted on conflict, and accepted values go to the service's
 * UpdateHotKey. SelectionChanged handlers are attached only after the loaded values are in place,
 * and the same handlers are called with a null sender to register keys without the conflict check.
 */
using PririVio.WPF.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;

namespace PririVio.WPF.Windows
{
    /// <summary>
    /// SystemSettingManage.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettingManage
    {
        /// <summary>
        /// Source of the loaded settings and target of saves and hotkey registrations; set only by
        /// the second constructor.
        /// </summary>
        private Common.ISystemSet service;
        private bool isClearing = false;
        /// <summary>
        /// Settings as loaded in Window_Loaded. Btn2_Click copies DefaultBrowser from it, and its
        /// loading check keeps a save from running before this is set.
        /// </summary>
        private SystemSetInfo systemSetInfo = null;
        /// <summary>
        /// Set by the caller before the window loads; when true, Window_Loaded selects the
        /// fileRemind tab.
        /// </summary>
        public bool IsMessageCenter { get; set; } = false;

        /// <summary>
        /// Builds only the XAML content: service stays null and no combo box list is filled.
        /// </summary>
        public SystemSettingManage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the fixed lists: two screenshot modes, three modifier choices and the letter keys.
        /// The modifier values "1", "2" and "3" are what the stored hotkey text holds before the
        /// '+'.
        /// </summary>
        public SystemSettingManage(Common.ISystemSet set)
        {
            service = set;
            InitializeComponent();
            cbScreen.Items.Add("截图并隐藏智慧云窗口");
            cbScreen.Items.Add("屏幕截图");
            var hotkeyList = new List<KeyValuePair<string, string>>();
            hotkeyList.Add(new KeyValuePair<string, string>("Ctrl+Shift", "1"));
            hotkeyList.Add(new KeyValuePair<string, string>("Alt", "2"));
            hotkeyList.Add(new KeyValuePair<string, string>("Alt+Shift", "3"));
            // All four modifier boxes share one list, so the same value means the same modifier in
            // every hotkey string.
            cbCombinationKey1.ItemsSource = hotkeyList;
            cbCombinationKey2.ItemsSource = hotkeyList;
            cbCombinationKey3.ItemsSource = hotkeyList;
            cbCombinationKey4.ItemsSource = hotkeyList;

            var hotkeylistB = new List<KeyValuePair<string, Keys?>>();
            hotkeylistB.Add(new KeyValuePair<string, Keys?>("无", null));
            // Keys values 65 to 90 are the letters A to Z; each entry shows the key name, for
            // example "A", and carries the Keys value.
            for (int i = 65; i <= 90; i++)
            {
                var key = (Keys)i;
                hotkeylistB.Add(new KeyValuePair<string, Keys?>(key.ToString(), key));
            }
            cbHotKey1.ItemsSource = hotkeylistB;
            // The screenshot list keeps "无" so that key can be cleared. The other three hotkey
            // lists share a copy without "无", so they always hold a key.
            hotkeylistB = new List<KeyValuePair<string, Keys?>>(hotkeylistB);
            hotkeylistB.RemoveAt(0);
            cbHotKey2.ItemsSource = hotkeylistB;
            cbHotKey3.ItemsSource = hotkeylistB;
            cbHotKey4.ItemsSource = hotkeylistB;
        }

        /// <summary>
        /// DragMove needs the left button held, which the check ensures. A maximized window is
        /// first restored and moved to the top edge so the drag starts from a normal-size window.
        /// </summary>
        private void Border_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (WindowState == WindowState.Maximized)
                {
                    WindowState = WindowState.Normal;
                    Top = 0;
                }
                DragMove();
            }
        }

        /// <summary>
        /// The title bar button calls CloseBefore before closing, like Btn1_Click; the save path in
        /// Btn2_Click closes without it.
        /// </summary>
        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            service.CloseBefore();
            Close();
        }

        private async void Btn2_Click(object sender, RoutedEventArgs e)
        {
            // The overlay is visible while loading or saving, so clicks during either are ignored.
            if (loading.Visibility == Visibility.Visible)
                return;
            var info = new SystemSetInfo();
            info.IsAutoStart = autoStart.IsChecked.Value;
            info.IsAutoCheckUpdate = autoUpdate.IsChecked.Value;
            info.IsAutoChearCache = chearCache.IsChecked.Value;
            info.IsMessagePlay = messagePlay.IsChecked.Value;
            // The default browser is carried over from the loaded settings; NewBrowser is set only
            // when a browser is selected.
            info.DefaultBrowser = systemSetInfo.DefaultBrowser;
            if (cbBrowser.SelectedIndex > -1)
                info.NewBrowser = cbBrowser.SelectedValue.ToString();
            info.DefaultScreen = cbScreen.SelectedItem.ToString();
            // DefaultHotKey gets the selected letter, or null for the "无" entry. ScreenShort
            // stores the same choice as text: modifier "2" with Keys.Q gives "2+Q", which is the
            // form Window_Loaded splits.
            info.DefaultHotKey = cbHotKey1.SelectedValue as Keys?;
            if (cbHotKey1.SelectedValue == null)
                info.ScreenShort = null;
            else
                info.ScreenShort = $"{cbCombinationKey1.SelectedValue}+{cbHotKey1.SelectedValue}";
            // The other three letter boxes have no "无" entry, so their text has both parts once a
            // letter is selected, such as "1+Z".
            info.SendProjectChat = $"{cbCombinationKey2.SelectedValue}+{cbHotKey2.SelectedValue}";
            info.SendChat = $"{cbCombinationKey3.SelectedValue}+{cbHotKey3.SelectedValue}";
            info.GloablSearch = $"{cbCombinationKey4.SelectedValue}+{cbHotKey4.SelectedValue}";

            info.FileUnLockNotify = cbFileUnlock.IsChecked.Value;
            info.FileEditSuccessNotify = cbFileUpdate.IsChecked.Value;
            info.Daliy = cbDaily.IsChecked.Value;
            info.PdfClientLocationPreview = pdfCLV.IsChecked.Value;
            info.PdfClientLocationEdit = pdfCLE.IsChecked.Value;
            info.PdfClientWebPreview = pdfCWV.IsChecked.Value;
            info.PdfClientWebEidt = pdfCWE.IsChecked.Value;
            info.PdfWebLocationPreview = pdfBLV.IsChecked.Value;
            info.PdfWebPreview = pdfBWV.IsChecked.Value;
            info.PdfWebEidt = pdfBWE.IsChecked.Value;

            info.WordClientLocationPreview = wordCLV.IsChecked.Value;
            info.WordClientLocationEdit = wordCLE.IsChecked.Value;
            info.WordClientWebPreview = wordCWV.IsChecked.Value;
            info.WordClientWebEidt = wordCWE.IsChecked.Value;
            info.WordWebLocationPreview = wordBLV.IsChecked.Value;
            info.WordWebPreview = wordBWV.IsChecked.Value;
            info.WordWebEidt = wordBWE.IsChecked.Value;

            info.ExlClientLocationPreview = excelCLV.IsChecked.Value;
            info.ExlClientLocationEdit = excelCLE.IsChecked.Value;
            info.ExlClientWebPreview = excelCWV.IsChecked.Value;
            info.ExlClientWebEidt = excelCWE.IsChecked.Value;
            info.ExlWebLocationPreview = excelBLV.IsChecked.Value;
            info.ExlWebPreview = excelBWV.IsChecked.Value;
            info.ExlWebEidt = excelBWE.IsChecked.Value;

            // Saving runs off the UI thread; the window closes only after SaveConfig returns.
            txtMsg.Text = "数据保存中......";
            loading.Visibility = Visibility.Visible;
            await SaveInfo(info);
            Close();
        }

        /// <summary>
        /// Nothing from the controls is saved here, though hotkey changes have already been passed
        /// to UpdateHotKey as they were made.
        /// </summary>
        private void Btn1_Click(object sender, RoutedEventArgs e)
        {
            service.CloseBefore();
            Close();
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The overlay stays up while GetConfig runs on the thread pool. The await returns to
            // the UI thread, so the controls below can be set directly.
            loading.Visibility = Visibility.Visible;
            var info = await GetInfo();
            loading.Visibility = Visibility.Collapsed;
            // Kept for Btn2_Click, which reuses its DefaultBrowser.
            systemSetInfo = info;
            autoStart.IsChecked = info.IsAutoStart;
            autoUpdate.IsChecked = info.IsAutoCheckUpdate;
            updateDesc.Text = info.UpdeteDesc;
            updateBtnDesc.Text = info.UpdateButtonVisible ? "立即升级" : "";
            chearCache.IsChecked = info.IsAutoChearCache;
            messagePlay.IsChecked = info.IsMessagePlay;

            // Browsers must be the ItemsSource before SelectedValue can pick the default from it.
            cbBrowser.ItemsSource = info.Browsers;
            cbBrowser.SelectedValue = info.DefaultBrowser;
            cbScreen.SelectedItem = info.DefaultScreen;
            // The screenshot key is chosen in three ways. A DefaultHotKey value is used with
            // modifier "1". Otherwise the stored text is split, so "3+S" selects modifier "3" and
            // Keys.S. Otherwise no key is set, and the modifier box and its labels are hidden.
            if (!info.DefaultHotKey.HasValue)
            {
                if (!string.IsNullOrEmpty(info.ScreenShort))
                {
                    var keystr = info.ScreenShort.Split('+');
                    cbCombinationKey1.SelectedValue = keystr[0];
                    cbHotKey1.SelectedValue = System.Enum.Parse(typeof(System.Windows.Forms.Keys), keystr[1]);
                }
                else
                {
                    cbCombinationKey1.Visibility = Visibility.Collapsed;
                    hotKeyDesc1.Visibility = Visibility.Collapsed;
                    hotKeyTips1.Visibility = Visibility.Collapsed;
                    cbHotKey1.SelectedValue = null;
                }
            }
            else
            {
                cbCombinationKey1.SelectedValue = "1";
                cbHotKey1.SelectedValue = info.DefaultHotKey.Value;
            }

            // Empty stored text falls back to modifier "1" with Z. The same pattern gives X for
            // SendChat and F for GloablSearch, matching the defaults set by Button_Click.
            if (string.IsNullOrEmpty(info.SendProjectChat))
            {
                cbCombinationKey2.SelectedValue = "1";
                cbHotKey2.SelectedValue = Keys.Z;
            }
            else
            {
                var keystr = info.SendProjectChat.Split('+');
                cbCombinationKey2.SelectedValue = keystr[0];
                cbHotKey2.SelectedValue = System.Enum.Parse(typeof(System.Windows.Forms.Keys), keystr[1]);
            }
            if (string.IsNullOrEmpty(info.SendChat))
            {
                cbCombinationKey3.SelectedValue = "1";
                cbHotKey3.SelectedValue = Keys.X;
            }
            else
            {
                var keystr = info.SendChat.Split('+');
                cbCombinationKey3.SelectedValue = keystr[0];
                cbHotKey3.SelectedValue = System.Enum.Parse(typeof(System.Windows.Forms.Keys), keystr[1]);
            }
            if (string.IsNullOrEmpty(info.GloablSearch))
            {
                cbCombinationKey4.SelectedValue = "1";
                cbHotKey4.SelectedValue = Keys.F;
            }
            else
            {
                var keystr = info.GloablSearch.Split('+');
                cbCombinationKey4.SelectedValue = keystr[0];
                cbHotKey4.SelectedValue = System.Enum.Parse(typeof(System.Windows.Forms.Keys), keystr[1]);
            }
            cbFileUnlock.IsChecked = info.FileUnLockNotify;
            cbFileUpdate.IsChecked = info.FileEditSuccessNotify;
            cbDaily.IsChecked = info.Daliy;
            pdfCLV.IsChecked = info.PdfClientLocationPreview;
            pdfCLE.IsChecked = info.PdfClientLocationEdit;
            pdfCWV.IsChecked = info.PdfClientWebPreview;
            pdfCWE.IsChecked = info.PdfClientWebEidt;
            pdfBLV.IsChecked = info.PdfWebLocationPreview;
            pdfBWV.IsChecked = info.PdfWebPreview;
            pdfBWE.IsChecked = info.PdfWebEidt;

            wordCLV.IsChecked = info.WordClientLocationPreview;
            wordCLE.IsChecked = info.WordClientLocationEdit;
            wordCWV.IsChecked = info.WordClientWebPreview;
            wordCWE.IsChecked = info.WordClientWebEidt;
            wordBLV.IsChecked = info.WordWebLocationPreview;
            wordBWV.IsChecked = info.WordWebPreview;
            wordBWE.IsChecked = info.WordWebEidt;

            excelCLV.IsChecked = info.ExlClientLocationPreview;
            excelCLE.IsChecked = info.ExlClientLocationEdit;
            excelCWV.IsChecked = info.ExlClientWebPreview;
            excelCWE.IsChecked = info.ExlClientWebEidt;
            excelBLV.IsChecked = info.ExlWebLocationPreview;
            excelBWV.IsChecked = info.ExlWebPreview;
            excelBWE.IsChecked = info.ExlWebEidt;

            if (IsMessageCenter)
                fileRemind.IsSelected = true;

            // Handlers are attached only now, so the selections made above ran no conflict checks
            // or UpdateHotKey calls. Each hotkey's letter box and modifier box share one handler,
            // except the screenshot pair, which has one handler per box.
            cbHotKey1.SelectionChanged += cbHotKey_SelectionChanged;
            cbCombinationKey1.SelectionChanged += CbCombinationKey1_SelectionChanged;
            cbCombinationKey2.SelectionChanged += CbCombinationKey2_SelectionChanged;
            cbHotKey2.SelectionChanged += CbCombinationKey2_SelectionChanged;
            cbCombinationKey3.SelectionChanged += CbCombinationKey3_SelectionChanged;
            cbHotKey3.SelectionChanged += CbCombinationKey3_SelectionChanged;
            cbCombinationKey4.SelectionChanged += CbCombinationKey4_SelectionChanged;
            cbHotKey4.SelectionChanged += CbCombinationKey4_SelectionChanged;
            // A null sender skips the conflict check, so these calls only register the loaded keys
            // with the service and set the tip and label visibility.
            cbHotKey_SelectionChanged(null, null);
            CbCombinationKey1_SelectionChanged(null, null);
            CbCombinationKey2_SelectionChanged(null, null);
            CbCombinationKey3_SelectionChanged(null, null);
            CbCombinationKey4_SelectionChanged(null, null);
        }

        /// <summary>
        /// Handler for both boxes of the global search hotkey. A user change that duplicates
        /// another hotkey is set back to the value the box just lost. The handler is detached
        /// during the revert so it does not re-enter itself, and the method returns without calling
        /// UpdateHotKey.
        /// </summary>
        private void CbCombinationKey4_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                if (HotKeyCheck("gloablSearch"))
                {
                    System.Windows.MessageBox.Show("与其他快捷键冲突！");
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged -= CbCombinationKey4_SelectionChanged;
                    (sender as System.Windows.Controls.ComboBox).SelectedValue = GetRemovedValue(e);
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged += CbCombinationKey4_SelectionChanged;
                    return;
                }
            }

            // Registered under "GlobalSearch"; a true result shows hotKeyTips4, false hides it.
            var result = service.UpdateHotKey(cbHotKey4.SelectedValue as System.Windows.Forms.Keys?, cbCombinationKey4.SelectedValue.ToString(), "GlobalSearch");
            hotKeyTips4.Visibility = result ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Handler for both boxes of the send-chat hotkey. On conflict the box is reverted as in
        /// CbCombinationKey4_SelectionChanged, but the method then goes on and passes the reverted
        /// pair to UpdateHotKey.
        /// </summary>
        private void CbCombinationKey3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                if (HotKeyCheck("sendChat"))
                {
                    System.Windows.MessageBox.Show("与其他快捷键冲突！");
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged -= CbCombinationKey3_SelectionChanged;
                    (sender as System.Windows.Controls.ComboBox).SelectedValue = GetRemovedValue(e);
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged += CbCombinationKey3_SelectionChanged;
                }
            }

            var result = service.UpdateHotKey(cbHotKey3.SelectedValue as System.Windows.Forms.Keys?, cbCombinationKey3.SelectedValue.ToString(), "SendChat");
            hotKeyTips3.Visibility = result ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Same pattern as the send-chat handler, for the hotkey registered under
        /// "SendProjectChat".
        /// </summary>
        private void CbCombinationKey2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (sender != null)
            {
                if (HotKeyCheck("sendProjectChat"))
                {
                    System.Windows.MessageBox.Show("与其他快捷键冲突！");
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged -= CbCombinationKey2_SelectionChanged;
                    (sender as System.Windows.Controls.ComboBox).SelectedValue = GetRemovedValue(e);
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged += CbCombinationKey2_SelectionChanged;
                }
            }

            var result = service.UpdateHotKey(cbHotKey2.SelectedValue as System.Windows.Forms.Keys?, cbCombinationKey2.SelectedValue.ToString(), "SendProjectChat");
            hotKeyTips2.Visibility = result ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Handler for the screenshot modifier box. With no screenshot letter or no modifier there
        /// is nothing to register, so it returns at once.
        /// </summary>
        private void CbCombinationKey1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbHotKey1.SelectedValue == null || cbCombinationKey1.SelectedValue == null)
                return;
            if (sender != null)
            {
                if (HotKeyCheck("screenShort"))
                {
                    System.Windows.MessageBox.Show("与其他快捷键冲突！");
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged -= CbCombinationKey1_SelectionChanged;
                    // With no earlier selection there is nothing to revert to. The letter box is
                    // set to index 0, the "无" entry, so the screenshot key is cleared instead.
                    if (e.RemovedItems.Count == 0)
                    {
                        cbHotKey1.SelectedIndex = 0;
                        (sender as System.Windows.Controls.ComboBox).SelectionChanged += CbCombinationKey1_SelectionChanged;
                        return;
                    }
                    (sender as System.Windows.Controls.ComboBox).SelectedValue = GetRemovedValue(e);
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged += CbCombinationKey1_SelectionChanged;
                }
            }

            // Registered under "CatchScreenId"; also reached after a revert, with the restored
            // modifier.
            var result = service.UpdateHotKey(cbHotKey1.SelectedValue as System.Windows.Forms.Keys?, cbCombinationKey1.SelectedValue.ToString(), "CatchScreenId");
            hotKeyTips1.Visibility = result ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Returns the value of the first item a selection change removed, which is the previous
        /// choice. The item's type shows which list it came from: modifier boxes hold string pairs
        /// and letter boxes hold Keys? pairs. It reads RemovedItems[0], so it needs at least one
        /// removed item, which CbCombinationKey1_SelectionChanged checks first.
        /// </summary>
        private static object GetRemovedValue(SelectionChangedEventArgs e)
        {
            var removed = e.RemovedItems[0];
            if (removed is KeyValuePair<string, string>)
                return ((KeyValuePair<string, string>)removed).Value;
            return ((KeyValuePair<string, Keys?>)removed).Value;
        }

        /// <summary>
        /// Hands over to the service's Update and closes. The button's text is set only when
        /// UpdateButtonVisible is true.
        /// </summary>
        private void updateBtn_Click(object sender, RoutedEventArgs e)
        {
            service.Update();
            Close();
        }

        /// <summary>
        /// Opens the cache-clearing selection window, owned by this one, and passes it the same
        /// service.
        /// </summary>
        private void chearBtn_Click(object sender, RoutedEventArgs e)
        {
            var page = new ClearCacheSelectionView();
            page.Owner = this;
            page.Show(service);
        }

        private void messagevoicePlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            service.Paly();
        }

        /// <summary>
        /// Handler for the screenshot letter box. A conflicting choice is reverted to the removed
        /// Keys? value, with the handler detached during the revert. Unlike the modifier handlers,
        /// it then still updates visibility and registers the reverted key.
        /// </summary>
        private void cbHotKey_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                if (HotKeyCheck("screenShort"))
                {
                    System.Windows.MessageBox.Show("与其他快捷键冲突！");
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged -= cbHotKey_SelectionChanged;
                    (sender as System.Windows.Controls.ComboBox).SelectedValue = ((KeyValuePair<string, Keys?>)e.RemovedItems[0]).Value;
                    (sender as System.Windows.Controls.ComboBox).SelectionChanged += cbHotKey_SelectionChanged;
                }
            }

            // Choosing "无" hides the modifier box and both labels and registers nothing. Choosing
            // a letter shows them and sets the modifier to "1" when none is set.
            if (cbHotKey1.SelectedValue == null)
            {
                cbCombinationKey1.Visibility = Visibility.Collapsed;
                hotKeyDesc1.Visibility = Visibility.Collapsed;
                hotKeyTips1.Visibility = Visibility.Collapsed;
            }
            else
            {
                cbCombinationKey1.Visibility = Visibility.Visible;
                hotKeyDesc1.Visibility = Visibility.Visible;
                // When CbCombinationKey1_SelectionChanged is attached, this assignment raises it,
                // so that handler also checks and registers the pair.
                if (cbCombinationKey1.SelectedValue == null)
                    cbCombinationKey1.SelectedValue = "1";
                if (cbHotKey1.SelectedValue == null)
                    return;
                var result = service.UpdateHotKey(cbHotKey1.SelectedValue as System.Windows.Forms.Keys?, cbCombinationKey1.SelectedValue.ToString(), "CatchScreenId");
                hotKeyTips1.Visibility = result ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Builds the "modifier+letter" text of all four hotkeys and reports whether the named one
        /// equals any other. For example, screenshot "1+A" and search "1+A" give true for both
        /// "screenShort" and "gloablSearch". A cleared screenshot key gives text ending in '+',
        /// which matches no hotkey that has a letter. An unknown type returns false.
        /// </summary>
        private bool HotKeyCheck(string type)
        {
            var value1 = $"{cbCombinationKey1.SelectedValue}+{cbHotKey1.SelectedValue}";
            var value2 = $"{cbCombinationKey2.SelectedValue}+{cbHotKey2.SelectedValue}";
            var value3 = $"{cbCombinationKey3.SelectedValue}+{cbHotKey3.SelectedValue}";
            var value4 = $"{cbCombinationKey4.SelectedValue}+{cbHotKey4.SelectedValue}";
            switch (type)
            {
                case "screenShort":
                    if (value1 == value2 || value1 == value3 || value1 == value4)
                        return true;
                    break;
                case "sendProjectChat":
                    if (value1 == value2 || value2 == value3 || value2 == value4)
                        return true;
                    break;
                case "sendChat":
                    if (value1 == value3 || value2 == value3 || value3 == value4)
                        return true;
                    break;
                case "gloablSearch":
                    if (value1 == value4 || value2 == value4 || value3 == value4)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Resets all four hotkeys to modifier "1" with A, Z, X and F. Handlers are detached first
        /// so the eight assignments run no conflict checks against half-reset values. Each handler
        /// is then called once with a null sender to register every key, and the handlers are
        /// attached again last.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            cbHotKey1.SelectionChanged -= cbHotKey_SelectionChanged;
            cbCombinationKey1.SelectionChanged -= CbCombinationKey1_SelectionChanged;
            cbCombinationKey2.SelectionChanged -= CbCombinationKey2_SelectionChanged;
            cbHotKey2.SelectionChanged -= CbCombinationKey2_SelectionChanged;
            cbCombinationKey3.SelectionChanged -= CbCombinationKey3_SelectionChanged;
            cbHotKey3.SelectionChanged -= CbCombinationKey3_SelectionChanged;
            cbCombinationKey4.SelectionChanged -= CbCombinationKey4_SelectionChanged;
            cbHotKey4.SelectionChanged -= CbCombinationKey4_SelectionChanged;
            cbCombinationKey1.SelectedValue = "1";
            cbHotKey1.SelectedValue = System.Windows.Forms.Keys.A;
            cbCombinationKey2.SelectedValue = "1";
            cbHotKey2.SelectedValue = Keys.Z;
            cbCombinationKey3.SelectedValue = "1";
            cbHotKey3.SelectedValue = Keys.X;
            cbCombinationKey4.SelectedValue = "1";
            cbHotKey4.SelectedValue = Keys.F;
            cbHotKey_SelectionChanged(null, null);
            CbCombinationKey1_SelectionChanged(null, null);
            CbCombinationKey2_SelectionChanged(null, null);
            CbCombinationKey3_SelectionChanged(null, null);
            CbCombinationKey4_SelectionChanged(null, null);
            cbHotKey1.SelectionChanged += cbHotKey_SelectionChanged;
            cbCombinationKey1.SelectionChanged += CbCombinationKey1_SelectionChanged;
            cbCombinationKey2.SelectionChanged += CbCombinationKey2_SelectionChanged;
            cbHotKey2.SelectionChanged += CbCombinationKey2_SelectionChanged;
            cbCombinationKey3.SelectionChanged += CbCombinationKey3_SelectionChanged;
            cbHotKey3.SelectionChanged += CbCombinationKey3_SelectionChanged;
            cbCombinationKey4.SelectionChanged += CbCombinationKey4_SelectionChanged;
            cbHotKey4.SelectionChanged += CbCombinationKey4_SelectionChanged;
        }

        /// <summary>
        /// Disables the button for half a second after OpenFloder, so rapid repeated clicks cannot
        /// call it again in that time.
        /// </summary>
        private async void lookFloderBtn_Click(object sender, RoutedEventArgs e)
        {
            lookFloderBtn.IsEnabled = false;
            service.OpenFloder();
            await Task.Delay(500);
            lookFloderBtn.IsEnabled = true;
        }

        /// <summary>
        /// Runs GetConfig on the thread pool so the UI thread keeps drawing the loading overlay.
        /// </summary>
        private Task<SystemSetInfo> GetInfo()
        {
            return Task.Run(() =>
            {
                return service.GetConfig();
            });
        }

        /// <summary>
        /// Runs SaveConfig on the thread pool; Btn2_Click awaits it before closing.
        /// </summary>
        private Task SaveInfo(SystemSetInfo info)
        {
            return Task.Run(() =>
            {
                service.SaveConfig(info);
            });
        }
    }
}
