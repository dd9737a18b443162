/*
 * A modal dialog that walks the user through upload items whose names clash with existing objects
 * and records one action per name: rename, skip or update version. Show takes the list, displays
 * its first item and blocks in ShowDialog; the caller then reads Result, which holds at most one
 * FileCheckedViewModel per file name. Each OK click applies the chosen action either to every item
 * or to the item whose name is shown in LabFileName, sets showType on the items it records, moves
 * on to the next unhandled name, and closes once Result has an entry for every list item. Items
 * with checkNameType 3, 4 or 5 are refused a version update and reported through the static
 * changeBoxTextEvent. Closing through the close label after confirmation empties Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PririVio.WPF.ViewModels;
using System.Windows.Media.Imaging;
using PririVio.WPF.Common;
using PririVio.WPF.Toos;

namespace PririVio.WPF.Windows
{
    ///<summary>
    ///UploadChecked.xaml 的交互逻辑
    ///</summary>
    public partial class UploadChecked : Window
    {
        #region 设置返回结果

        public delegate void ChangeTextDelegete(string Message);

        /// <summary>
        /// Static, so subscribers get messages raised by any instance of this window; it is raised
        /// with ?., so with no subscriber the message is dropped.
        /// </summary>
        public static event ChangeTextDelegete changeBoxTextEvent;

        /// <summary>
        /// 选中的文件
        /// </summary>
        public List<FileCheckedViewModel> Result = new List<FileCheckedViewModel>();

        /// <summary>
        /// Show replaces this with the caller's own list, not a copy; the handlers set showType on
        /// its items, so those flags are visible to whoever owns the list.
        /// </summary>
        private List<DataItemViewModel> dataItemList = new List<DataItemViewModel>();

        #endregion

        #region 文件类型字典

        /// <summary>
        /// The icons are static and shared by all instances, but every construction reloads each of
        /// them; Show, showNextFileName and Convert read them.
        /// </summary>
        private static System.Windows.Media.Imaging.BitmapImage dir;
        private static System.Windows.Media.Imaging.BitmapImage avi;
        private static System.Windows.Media.Imaging.BitmapImage doc;
        private static System.Windows.Media.Imaging.BitmapImage @else;
        private static System.Windows.Media.Imaging.BitmapImage pdf;
        private static System.Windows.Media.Imaging.BitmapImage pic;
        private static System.Windows.Media.Imaging.BitmapImage ppt;
        private static System.Windows.Media.Imaging.BitmapImage sound;
        private static System.Windows.Media.Imaging.BitmapImage txt;
        private static System.Windows.Media.Imaging.BitmapImage xls;
        private static System.Windows.Media.Imaging.BitmapImage zip;

        #endregion

        #region 构造函数

        public UploadChecked()
        {
            // Any setup failure, including one in InitializeComponent, is shown in a message box
            // rather than thrown; handlers and icons after the failing line are then left unset.
            try
            {
                InitializeComponent();
                // The two activation handlers pair up: losing activation starts the flashing and
                // regaining it stops it.
                this.Activated += Window_Activated;
                this.Deactivated += UploadChecked_Deactivated;


                // Pack URIs load images compiled as resources into the PririVio.WPF assembly.
                dir = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/local.png", UriKind.RelativeOrAbsolute));
                avi = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_avi.png", UriKind.RelativeOrAbsolute));
                doc = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_dotx.png", UriKind.RelativeOrAbsolute));
                @else = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_else.png", UriKind.RelativeOrAbsolute));
                pdf = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_pdf.png", UriKind.RelativeOrAbsolute));
                pic = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_picture.png", UriKind.RelativeOrAbsolute));
                ppt = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_PPT.png", UriKind.RelativeOrAbsolute));
                sound = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_sound.png", UriKind.RelativeOrAbsolute));
                txt = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_txt1.png", UriKind.RelativeOrAbsolute));
                xls = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_xls.png", UriKind.RelativeOrAbsolute));
                zip = new BitmapImage(new Uri("pack://application:,,,/PririVio.WPF;component/images/img_yasuobao.png", UriKind.RelativeOrAbsolute));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取返回值
        /// </summary>
        /// <param name="dataItemViewList"></param>
        /// <returns></returns>
        public UploadChecked Show(List<DataItemViewModel> dataItemViewList, string isShowTips)
        {
            // The list needs at least one item, because index 0 is read below; an empty list
            // throws ArgumentOutOfRangeException.
            dataItemList = dataItemViewList;
            this.LabFileName.Content = dataItemViewList[0].docName;
            // The count shown here is the list's total; after a version update for all items,
            // BtnOK_Click rewrites it as total minus recorded entries.
            this.LabCheckedMsg.Content = string.Format("检测到本次上传有 {0} 个重名对象（文件夹/文件）", dataItemViewList.Count);
            // An icon is set only for FILE_Dir and FILE_DOC; any other docType leaves ImgFile
            // unchanged.
            if (dataItemViewList[0].docType.Equals(FileType.FILE_Dir))
            {
                this.ImgFile.Source = dir;
            }
            if (dataItemViewList[0].docType.Equals(FileType.FILE_DOC))
            {
                this.ImgFile.Source = Convert(dataItemViewList[0].docName) as BitmapImage;
            }
            // isShowTips is compared as text. Only the exact string "false" closes the tip popup
            // and grays the info icon; any other value, null included, leaves both as they are.
            if (isShowTips == "false")
            {
                this.notifyPop.IsOpen = false;
                this.imgInfo.Source = new BitmapImage(new System.Uri("pack://application:,,,/PririVio.WPF;component/images/info-gray.png", System.UriKind.RelativeOrAbsolute));
            }
            // ShowDialog blocks until the window closes, so the window returned here already holds
            // its final Result.
            ShowDialog();
            return this;
        }
        /// <summary>
        /// Hands the window to API.FlashWindowEx when it loses activation, so a dialog left behind
        /// another window is signalled.
        /// </summary>
        private void UploadChecked_Deactivated(object sender, EventArgs e)
        {
            if (!this.IsActive)
            {
                API.FlashWindowEx<UploadChecked>(this);
            }
        }
        /// <summary>
        /// Hands the window to API.NotFlashWindowEx once it is active again, ending what the
        /// Deactivated handler started.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (this.IsActive)
            {
                API.NotFlashWindowEx<UploadChecked>(this);
            }
        }
        /// <summary>
        /// 置上方的面板的鼠标移动事件委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Top_MouseMove(object sender,System.Windows.Input.MouseEventArgs e)
        {
            // DragMove works only while the left button is held, hence the check; a maximized
            // window is restored first so it can be moved.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
                this.DragMove();
            }
        }
        /// <summary>
        /// 关闭按钮的事件委托
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Label_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                bool eve = DialogService.ShowConfrimDialog("提示", "确定要取消上传所有文件？", "取消", "确定", 96);

                // Only a confirmed cancel clears Result before closing, so the caller sees no
                // decisions at all; declining leaves the dialog open with its current state.
                if (eve == true)
                {
                    Result.Clear();
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Returns one of the static icons typed as object; callers cast it with as BitmapImage.
        /// </summary>
        public Object Convert(string fileName)
        {
            // Null or blank names get the generic icon.
            if (string.IsNullOrWhiteSpace(fileName))
                return @else;

            //获取文件后缀
            var type = fileName.Split('.').LastOrDefault().ToLower().Trim();
            // The type is the text after the last dot, lowercased and trimmed. For example,
            // "Report.Final.DOCX" gives "docx" and the document icon, while a name with no dot
            // such as "README" is taken whole as "readme" and falls to the default icon.
            switch (type)
            {
                case "jpeg":
                case "jpg":
                case "png":
                case "gif":
                case "bmp":
                case "tif":
                    return pic;
                case "doc":
                case "docx":
                case "dot":
                case "wps":
                case "wpt":
                case "dotx":
                case "docm":
                case "dotm":
                    return doc;
                case "xls":
                case "xlt":
                case "et":
                case "ett":
                case "xlsx":
                case "xltx":
                case "csv":
                case "xlsb":
                case "xlsm":
                case "xltm":
                    return xls;
                case "rtf":
                case "txt":
                case "log":
                case "xml":
                case "htm":
                case "html":
                    return txt;
                case "pptx":
                case "ppt":
                case "pot":
                case "potx":
                case "pps":
                case "ppsx":
                case "dps":
                case "pptm":
                case "potm":
                case "ppsm":
                    return ppt;
                case "zip":
                case "7z":
                case "rar":
                    return zip;
                case "mp4":
                case "webm":
                case "ogg":
                case "mov":
                    return avi;
                case "mp3":
                case "wav":
                case "flac":
                    return sound;
                case "pdf":
                    return pdf;
                default:
                    return @else;
            }
        }

        /// <summary>
        /// 重复文件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            //同时点击全部处理和重命名
            if (CheckedAll.IsChecked == true && Rename.IsChecked == true)
            {
                // Apply-to-all with Rename: every list item is considered, then the window closes
                // however many were added. Skip is tested after Rename, so Skip would win if both
                // were ever checked.
                foreach (var item in dataItemList)
                {
                    var itemAdd = new FileCheckedViewModel();
                    itemAdd.FileName = item.docName;
                    itemAdd.docType = item.docType;
                    itemAdd.checkNameType = item.checkNameType; //设置数据类型

                    if (this.Rename.IsChecked == true)
                    {
                        itemAdd.selectType = SelectType.Rename;
                    }
                    if (this.Skip.IsChecked == true)
                    {
                        itemAdd.selectType = SelectType.Skip;
                    }
                    // Every branch uses the same test: an item is recorded and flagged showType
                    // only if its name is not yet in Result, so earlier decisions are never
                    // overwritten and each name appears once.
                    if (Result.Where(n => n.FileName == itemAdd.FileName).Count().Equals(0))
                    {
                        item.showType = true;
                        Result.Add(itemAdd);
                    }
                    
                }

                this.Close();
                return;
            }
            //同时点击全部处理和跳过
            if (CheckedAll.IsChecked == true && Skip.IsChecked == true)
            {
                // Apply-to-all with Skip; this runs only when Rename was not also checked, because
                // the branch above returns.
                foreach (var item in dataItemList)
                {
                    var itemAdd = new FileCheckedViewModel();
                    itemAdd.FileName = item.docName;
                    itemAdd.docType = item.docType;
                    itemAdd.checkNameType = item.checkNameType; //设置数据类型

                    if (this.Skip.IsChecked == true)
                    {
                        itemAdd.selectType = SelectType.Skip;
                    }
                    if (Result.Where(n => n.FileName == itemAdd.FileName).Count().Equals(0))
                    {
                        item.showType = true;
                        Result.Add(itemAdd);
                    }
                }

                this.Close();
                return;
            }
            //同时点击全部处理和更新版本
            if (CheckedAll.IsChecked == true && Uversion.IsChecked == true)
            {
                // Items with checkNameType 3, 4 or 5 cannot take a version update; only the other
                // items are recorded in this branch.
                var dataItemChangeMessage = dataItemList.Where(n => n.checkNameType.Equals(3) || n.checkNameType.Equals(4) || n.checkNameType.Equals(5)).ToList();
                if(dataItemChangeMessage.Count > 0)
                {
                    // Only one message is raised: every item here has type 3, 4 or 5, so the loop
                    // stops at its first item and reports that item's type.
                    foreach (var item in dataItemChangeMessage)
                    {
                        if (item.checkNameType.Equals(3))
                        {
                            changeBoxTextEvent?.Invoke("存在文件与文件夹重名，请选择重命名或跳过");
                            break;
                        }
                        else if (item.checkNameType.Equals(4))
                        {
                            changeBoxTextEvent?.Invoke("存在文件夹与文件重名，请选择重命名或跳过");
                            break;
                        }
                        else if (item.checkNameType.Equals(5))
                        {
                            changeBoxTextEvent?.Invoke("示例XB文件不允许更新版本，请重命名或跳过");
                            break;
                        }
                    }
                }

                // Except keeps the remaining items in list order, and each is recorded with
                // Uversion.
                var dataItemNoChangeMessage = dataItemList.Except(dataItemChangeMessage).ToList();

                foreach (var item in dataItemNoChangeMessage)
                {
                    var itemAdd = new FileCheckedViewModel();
                    itemAdd.FileName = item.docName;
                    itemAdd.docType = item.docType;
                    itemAdd.checkNameType = item.checkNameType; //设置数据类型

                    if (this.Uversion.IsChecked == true)
                    {
                        itemAdd.selectType = SelectType.Uversion;
                    }
                    if (Result.Where(n => n.FileName == itemAdd.FileName).Count().Equals(0))
                    {
                        item.showType = true;
                        Result.Add(itemAdd);
                    }
                }

                // The window closes only if no item was excluded. Otherwise it stays open on the
                // next unhandled name, with the label showing what is left; for example, 5 items
                // with 2 excluded gives 3 entries and a count of 5 − 3 = 2.
                if (Result.Count.Equals(dataItemList.Count))
                {
                    this.Close();
                }
                showNextFileName();
                ReflashWindow();
                this.LabCheckedMsg.Content = string.Format("检测到本次上传有 {0} 个重名对象（文件夹/文件）", dataItemList.Count - Result.Count);
                return;
            }
            //当全部处理没有被点击
            if (this.CheckedAll.IsChecked == false && this.Uversion.IsChecked == true)
            {
                var dataItemChangeMessage = dataItemList.Where(n => n.checkNameType.Equals(3) || n.checkNameType.Equals(4) || n.checkNameType.Equals(5)).ToList();
                // A single-item version update works on the name shown in LabFileName. If that
                // name belongs to an excluded item, its message is raised, the defaults are
                // restored and nothing is recorded.
                if (dataItemChangeMessage.Where(n => n.docName.Equals(this.LabFileName.Content.ToString())).Count() > 0)
                {
                    foreach (var item in dataItemChangeMessage)
                    {
                        if (this.LabFileName.Content.ToString().Equals(item.docName))
                        {
                            if (item.checkNameType.Equals(3))
                            {
                                changeBoxTextEvent?.Invoke("存在文件与文件夹重名，请选择重命名或跳过");
                                ReflashWindow();
                                return;
                            }
                            else if (item.checkNameType.Equals(4))
                            {
                                changeBoxTextEvent?.Invoke("存在文件夹与文件重名，请选择重命名或跳过");
                                ReflashWindow();
                                return;
                            }
                            else if (item.checkNameType.Equals(5))
                            {
                                changeBoxTextEvent?.Invoke("示例XB文件不允许更新版本，请重命名或跳过");
                                ReflashWindow();
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Otherwise the shown item is looked up among the items that were not excluded
                    // and recorded with Uversion.
                    var dataItemNoChangeMessage = dataItemList.Except(dataItemChangeMessage).ToList();
                    var item = dataItemNoChangeMessage.Where(n => n.docName.Equals(this.LabFileName.Content.ToString())).FirstOrDefault();
                    var itemAdd = new FileCheckedViewModel();
                    itemAdd.FileName = item.docName;
                    itemAdd.docType = item.docType;
                    itemAdd.checkNameType = item.checkNameType; //设置数据类型

                    if (this.Uversion.IsChecked == true)
                    {
                        itemAdd.selectType = SelectType.Uversion;
                    }
                    if (Result.Where(n => n.FileName == itemAdd.FileName).Count().Equals(0))
                    {
                        item.showType = true;
                        Result.Add(itemAdd);
                    }
                }
                // ReflashWindow checks Rename, so control continues into the block below; that
                // block finds the name already in Result and adds nothing, which leaves the
                // Uversion entry in place.
                ReflashWindow();
            }

            //单个重命名或跳过
            if (this.Rename.IsChecked == true || this.Skip.IsChecked == true)
            {
                // This matches by name, so every list item with the shown name is considered, but
                // the name test below records only the first of them.
                var dataItemListMessage = dataItemList.Where(n => n.docName.Equals(this.LabFileName.Content.ToString())).ToList();
                foreach (var item in dataItemListMessage)
                {
                    var itemAdd = new FileCheckedViewModel();
                    itemAdd.FileName = item.docName;
                    itemAdd.docType = item.docType;
                    itemAdd.checkNameType = item.checkNameType; //设置数据类型

                    if (this.Rename.IsChecked == true)
                    {
                        itemAdd.selectType = SelectType.Rename;
                    }
                    if (this.Skip.IsChecked == true)
                    {
                        itemAdd.selectType = SelectType.Skip;
                    }
                    if (Result.Where(n => n.FileName == itemAdd.FileName).Count().Equals(0))
                    {
                        item.showType = true;
                        Result.Add(itemAdd);
                    }
                }
                ReflashWindow();
            }
            // Moves the label to the next unhandled item and closes once every list item has an
            // entry; if CheckedAll is set but no action is checked, only this part runs.
            showNextFileName();
            if (Result.Count.Equals(dataItemList.Count))
            {
                this.Close();
            }
        }

        /// <summary>
        /// 获取下一个显示的文件
        /// </summary>
        public void showNextFileName()
        {
            // Picks the first item that is neither flagged showType nor named in Result; if none
            // remains, the label and icon keep their current values.
            foreach (var item in dataItemList)
            {
                var i = Result.Where(n => n.FileName.Equals(item.docName)).FirstOrDefault();
                if (!item.showType && i == null)
                {
                    this.LabFileName.Content = item.docName;
                    // As in Show, only folders and FILE_DOC items change the icon; other types
                    // keep the previous item's icon.
                    if (item.docType.Equals(FileType.FILE_Dir))
                    {
                        this.ImgFile.Source = dir;
                    }
                    if (item.docType.Equals(FileType.FILE_DOC))
                    {
                        this.ImgFile.Source = Convert(item.docName) as BitmapImage;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 恢复窗口到默认状态
        /// </summary>
        public void ReflashWindow()
        {
            // Restores the defaults so each new item starts with Rename checked and apply-to-all
            // cleared.
            Rename.IsChecked = true;
            CheckedAll.IsChecked = false;
        }

        #endregion

        #region 处理更新提示信息

        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            // The icon turns blue on hover. Setting IsOpen to false before true closes an already
            // open popup first, which raises Closed and runs notifyPop_Closed, then reopens it.
            this.imgInfo.Source = new BitmapImage(new System.Uri("pack://application:,,,/PririVio.WPF;component/images/info-blue.png", System.UriKind.RelativeOrAbsolute));
            this.notifyPop.IsOpen = false;
            this.notifyPop.IsOpen = true;
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            // Closing here raises Closed, and notifyPop_Closed returns the icon to gray.
            this.notifyPop.IsOpen = false;
        }

        private void notifyPop_Closed(object sender, EventArgs e)
        {
            // Every close of the popup, from mouse leave or otherwise, lands here and restores the
            // gray icon that pairs with the blue hover icon.
            this.imgInfo.Source = new BitmapImage(new System.Uri("pack://application:,,,/PririVio.WPF;component/images/info-gray.png", System.UriKind.RelativeOrAbsolute));
        }
        #endregion

        #region 处理多文件窗口显示

        /// <summary>
        /// Runs after loading, so the first keyboard input goes to the Rename choice, the same
        /// default that ReflashWindow restores for each item.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focus();//激活此元素，该元素可以处理如键盘事件等输入事件
            Rename.Focus();//焦点放在Rename选项中
        }
        #endregion

    }
}
