/*
 * Handles part of the main window's behaviour: the "more" drop-down panel, the customer-status
 * popup, manual resizing of the window, elliptical and rounded control shapes, the tray icon with
 * its WPF popup and menu, and the global-search label. The popups share visibility state: opening
 * the customer-status popup hides the more panel and the account-status panel, and opening the
 * more panel hides both status panels. Status changes go to the server through ServerOperation and
 * are stored only on a success code. The tray icon is built by CreateTuoPan and disposed in
 * FormClosed with no null check, so CreateTuoPan must run before the form closes. Search requests
 * are passed to the embedded page through cw.
 */
using CefSharp;
using CefSharp.WinForms;
using Hardcodet.Wpf.TaskbarNotification;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Properties;
using GalviRia.Util;
using PririVio.Common;
using PririVio.Enums;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.WPF.Windows;
using System;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Net.Http;
using System.Runtime.Remoting.Services;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using WinFormsTaskbar = System.Windows.Forms.Application;
using Color = System.Drawing.Color;
using Control = System.Windows.Forms.Control;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Forms.Cursors;
using UIElement = System.Windows.UIElement;
using Label = System.Windows.Forms.Label;
using Point = System.Drawing.Point;

namespace GalviRia
{
    public partial class FrmMain : Form
    {
        #region 拷贝by upd version 6.5.2

        /// <summary>
        /// Rebuilds the more panel's contents from scratch on every click, then toggles it and
        /// sizes it to fit its visible children.
        /// </summary>
        private void pb_more_Click(object sender, EventArgs e)
        {

            //客户经理管理的机构个数
            string responseContentOrg = ServerOperation.getOrgListByUserId();

            // An empty or failed org-list response leaves lblOrgInfo's visibility as it was. Only
            // a parsed result with a null or empty data list hides it.
            if (!string.IsNullOrEmpty(responseContentOrg))
            { 
                OrglistOutArgs cresult_userid_org = Newtonsoft.Json.JsonConvert.DeserializeObject<OrglistOutArgs>(responseContentOrg);
                if (cresult_userid_org != null && cresult_userid_org.data != null && cresult_userid_org.data.Count >0)
                { 
                }
                else
                    lblOrgInfo.Visible = false;
            }
               
            // Closes both status popups so that only the more panel is open.
            pnlAccountStatus.Visible = pnlCustomerStatus.Visible = false;
            uCUserInfo.UserImage = pbUserImage.Image;
            uCUserInfo.AccountStatusVisible = pbxAccountStatus.Visible;
            uCUserInfo.AccountStatusImage = pbxAccountStatus.Image;
            // The children are cleared and added back on every open, so repeated clicks do not
            // duplicate them. The order of the array sets their order in the panel.
            panel_more.Controls.Clear();
            panel_more.Controls.AddRange(
                new Control[]{
                    label6,
                    ucSplitLabel4,
                    lblOrgInfo,
                    label12,
                    label4,
                    label9,
                    label2,
                    label5,
                    ucSplitLabel3,
                label1,
                label13,label3,
                    ucSplitLabel2,
                    lblSwitchBackground,
                    ucSplitLabel1,
                    uCUserInfo
                }
                );
            // Without an org id, the background-switch entry and its separator are hidden.
            if (Global.orgid == null || Global.orgid.Length <= 0)
            {
                ucSplitLabel2.Visible = false;
                lblSwitchBackground.Visible = false;
            }
            panel_more.Visible = !panel_more.Visible;
            // Height is the sum of the heights of the visible children of GetInstance().panelMore
            // plus 10. For example, visible heights of 30, 30 and 100 give 170.
            panel_more.Height = GetInstance().panelMore.Controls.Cast<Control>().Where(r => r.Visible).Sum(r => r.Height) + 10;
        }

        private void label14_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("explorer.exe", "http://www.vendor.example/extend");
        }

        private void pnlCustomerStatus_Click(object sender, EventArgs e)
        {
            try
            {
                Label cs = sender as Label;
                if (cs != null)
                {
                    // The clicked label's Tag holds the status value sent to the server. A label
                    // with no Tag does nothing.
                    string cstatusIndex = cs.Tag?.ToString()??"";

                    if (!string.IsNullOrEmpty(cstatusIndex))
                    {
                        if (Global.loginout != null)
                        { 
                             // A null crmId is sent as "0". If loginout.data or userinfo is null,
                             // this throws and the exception is logged by the catch below.
                             EditCustStatusInputArgs cc_cs = new EditCustStatusInputArgs
                             {
                                 data = new CutsStatusData
                                 {
                                     crmId = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId,
                                     type = cstatusIndex
                                 }
                             };

                            var cc_cs_body = ServerOperation.UpdateCustomerStatus(cc_cs);

                            // Reads the response's code field. CustumerStatus is updated only when
                            // the code equals C0.
                            var __cc_cs_body = ToolUtils.getJson(cc_cs_body, ConstOperation.KeyOfCode);
                            if (__cc_cs_body.Equals(ServerResultCodes.C0))
                            {
                                CustumerStatus = cstatusIndex;
                            }

                            // The popup closes whether or not the server accepted the change.
                            pnlCustomerStatus.Visible = false;
                        } 
                    }

                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message,ex);
            }
        } 

        private void picCustomerlog_Click(object sender, EventArgs e)
        {
            // Acts as a toggle. Opening the popup closes the more panel and the account-status
            // panel so that only one popup shows.
            if (pnlCustomerStatus.Visible)
            {
                pnlCustomerStatus.Visible = false;
            }
            else
            {
                pnlCustomerStatus.Visible = true;
                panelMore.Visible = false;
                pnlAccountStatus.Visible = false;
            }
        }

        private void pnlCustomerStatus_Paint(object sender, PaintEventArgs e)
        {
            // Paints a silver border around the popup's client area on each repaint.
            BaseDraw.drawBorder(e, this.pnlCustomerStatus.ClientRectangle, Color.Silver);
        }

        /// <summary>
        /// Resizes the window by hand according to a direction string. Strings other than the ones
        /// checked here only reset the cursor.
        /// </summary>
        private void ResizeWindow(string direction)
        {
            //修改窗体四角尺寸
            if (direction == "LeftDeclining" || direction == "RightDeclining")
            {
                // Each corner hot zone is a VERTRES-by-VERTRES square. For example, with Width 800
                // and VERTRES 10, the top-right zone spans x 790 to 800.
                Rectangle TopLeftRect = new Rectangle(0, 0, VERTRES, VERTRES);
                Rectangle TopRightRect = new Rectangle(this.Width - VERTRES, 0, VERTRES, VERTRES);
                Rectangle BottomLeftRect = new Rectangle(0, this.Height - VERTRES, VERTRES, VERTRES);
                Rectangle BottomRightRect = new Rectangle(this.Width - VERTRES, this.Height - VERTRES, VERTRES, VERTRES);

                if (TopLeftRect.Contains(this.PointToClient(Control.MousePosition)))
                {
                    // Mouse capture is released first so that the window can take over the drag
                    // after the system-command message is sent.
                    Common.Win32.ReleaseCapture();
                    Common.Win32.SendMessage(this.Handle, 0x112, 0xF004 | 0x4, 0);//左上角
                    this.Cursor = Cursors.SizeNWSE;
                }
                else if (TopRightRect.Contains(this.PointToClient(Control.MousePosition)))
                {
                    Common.Win32.ReleaseCapture();
                    Common.Win32.SendMessage(this.Handle, 0x112, 0xF004 | 0x1, 0);//右上角
                    this.Cursor = Cursors.SizeNESW;
                }
                else if (BottomLeftRect.Contains(this.PointToClient(Control.MousePosition)))
                {
                    Common.Win32.ReleaseCapture();
                    Common.Win32.SendMessage(this.Handle, 0x112, 0xF004 | 0x7, 0);//左下角
                    this.Cursor = Cursors.SizeNESW;
                }
                else if (BottomRightRect.Contains(this.PointToClient(Control.MousePosition)))
                {
                    Common.Win32.ReleaseCapture();
                    Common.Win32.SendMessage(this.Handle, 0x112, 0xF000 | 0x8, 0);//右下角
                    this.Cursor = Cursors.SizeNWSE;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }
            }
            //左右拉伸
            if (direction == "Herizontal")
            {
                this.Cursor = Cursors.SizeWE;
                // If the pointer is more than MinimumSize.Width to the right of Left, it moves the
                // right edge. Otherwise the left edge follows the pointer while Right stays fixed.
                if (Control.MousePosition.X - this.Left > this.MinimumSize.Width)
                    this.Width = Control.MousePosition.X - this.Left;
                else if (this.Right - Control.MousePosition.X > this.MinimumSize.Width)
                {
                    // Example: Left 100, Right 900, minimum width 300, pointer at 50. Since 50-100
                    // is not above 300 but 900-50 is, _x is 50, Left becomes 50 and the width
                    // grows from 800 to 850.
                    var _x = this.Location.X - Control.MousePosition.X;
                    this.Location = new Point(Control.MousePosition.X, this.Location.Y);
                    this.Width += _x;
                }
            }
            //上下拉伸
            else if (direction == "Vertical")
            {
                this.Cursor = Cursors.SizeNS;
                // Same as the horizontal case on the vertical axis: the bottom edge follows the
                // pointer when possible, otherwise the top edge moves and Height grows by the
                // difference.
                if (Control.MousePosition.Y - this.Top > this.MinimumSize.Height)
                    this.Height = Control.MousePosition.Y - this.Top;
                else if (this.Bottom - Control.MousePosition.Y > this.MinimumSize.Height)
                {
                    var _y = this.Location.Y - Control.MousePosition.Y;
                    this.Location = new Point(this.Location.X, Control.MousePosition.Y);
                    this.Height += _y;
                }
            }
            else
                this.Cursor = Cursors.Default;
        }

        private void FrmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Releases the tray icon made in CreateTuoPan. This throws if that method never ran.
            icon.Dispose();
        }

        private void dropPanel_Click(object sender, EventArgs e)
        {
            dropPanel.Visible = false;
        }

        /// <summary>
        /// Clips the picture box to an ellipse that fills its current size. This is reapplied on
        /// every paint, so it follows size changes.
        /// </summary>
        private void pictureFileRed_Paint(object sender, PaintEventArgs e)
        {
            //创建红点的 图形路径，里面是椭圆
            System.Drawing.Drawing2D.GraphicsPath firstpath = new System.Drawing.Drawing2D.GraphicsPath();
            //往图形路径里面加入椭圆
            firstpath.AddEllipse(0, 0, pictureFileRed.Width, pictureFileRed.Height);
            System.Drawing.Region firstRegion = new Region(firstpath);//然我们绘制的椭圆形状成为一个区域。
            // The Region holds its own geometry, so the path can be disposed right after.
            pictureFileRed.Region = new Region(firstpath);//转化为pictureboxx的区域 
            firstpath.Dispose();
            firstRegion.Dispose();
        }

        /// <summary>
        /// Same elliptical clipping as the red dot, applied to HtoPic.
        /// </summary>
        private void HtoPic_Paint(object sender, PaintEventArgs e)
        {
            //创建红点的 图形路径，里面是椭圆
            System.Drawing.Drawing2D.GraphicsPath firstpath = new System.Drawing.Drawing2D.GraphicsPath();
            //往图形路径里面加入椭圆
            firstpath.AddEllipse(0, 0, HtoPic.Width, HtoPic.Height);
            System.Drawing.Region firstRegion = new Region(firstpath);//然我们绘制的椭圆形状成为一个区域。
            HtoPic.Region = new Region(firstpath);//转化为pictureboxx的区域 
            firstpath.Dispose();
            firstRegion.Dispose();
        }

        #endregion

        /// <summary>
        /// set Tray
        /// </summary>
        public void CreateTuoPan()
        {
            // Marshalled through Invoke so that the tray icon is created on the form's UI thread,
            // whatever thread calls this.
            this.Invoke(new Action(() =>
            {
                icon = new TaskbarIcon()
                {
                    Icon = Properties.Resources.normal,
                    ToolTipText = "星河智慧云",
                    TrayPopupOffsetX = -100,
                };
                // Must run after icon is assigned, because it writes to the icon's properties.
                SetTrayPopupAndMenu();
            }));
        }

        /// <summary>
        /// 托盘的弹出框、右键菜单与双击（WPF）
        /// </summary>
        private void SetTrayPopupAndMenu()
        {
            // The menu commands call the existing click handlers with null arguments, so those
            // handlers must not rely on sender or event args.
            icon.TrayPopup = new MessageNotify();
            icon.ContextMenu = new System.Windows.Controls.ContextMenu();
            System.Windows.Controls.MenuItem topItem1 = new System.Windows.Controls.MenuItem() { Header = "显示窗口", Command = new PririVio.WPF.Command.RelayCommand((object o) => { tsm_show_click(null, null); }) };
            System.Windows.Controls.MenuItem topItem2 = new System.Windows.Controls.MenuItem() { Header = "退出", Command = new PririVio.WPF.Command.RelayCommand((object o) => { tsm_exit_click(null, null); }) };
            icon.ContextMenu.Items.Add(topItem1);
            icon.ContextMenu.Items.Add(topItem2);
            icon.TrayMouseDoubleClick += Icon_TrayMouseDoubleClick;
        }

        /// <summary>
        /// Cuts the control into a rounded octagon-like shape. Each corner is inset by Width/p_1
        /// and Height/p_1, and p_2 is the curve tension.
        /// </summary>
        public void CircleBorder(Control sender, int p_1, double p_2)  //sender 控件   
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            // Example for a 100x40 control with p_1 = 5: the points are (0,8), (20,0), (80,0),
            // (100,8), (100,32), (80,40), (20,40) and (0,32). Integer division truncates, and a
            // p_1 of 0 throws DivideByZeroException.
            path.AddClosedCurve(new System.Drawing.Point[] { new System.Drawing.Point(0, sender.Height / p_1), //左上第一个控制点
                                            new System.Drawing.Point(sender.Width/p_1, 0), //右上
                                            new System.Drawing.Point(sender.Width-sender.Width/p_1,0),  //右下控制点
                                            new System.Drawing.Point(sender.Width,sender.Height/p_1),   //在右上控制点
                                            new System.Drawing.Point(sender.Width,sender.Height-sender.Height/p_1),//横下
                                            new System.Drawing.Point(sender.Width-sender.Width/p_1,sender.Height), //左下
                                            new System.Drawing.Point(sender.Width/p_1,sender.Height), //边下
                                            new System.Drawing.Point(0,sender.Height-sender.Height/p_1) //左下
            }, (float)p_2);
            sender.Region = new System.Drawing.Region(path);
        }

        /// <summary>
        /// A double-click on the tray icon restores the main window the same way the menu's show
        /// item does.
        /// </summary>
        private void Icon_TrayMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            ShowMainFrm();
        }

        private void LbFullSearch_Click(object sender, EventArgs e)
        {
            // Serialises aq to JSON and hands it to the page as the single argument of
            // PC.setVisibleGlobalSearch.
            q<bool,int> aq = new q<bool, int>(true,4);
            var search=Newtonsoft.Json.JsonConvert.SerializeObject(aq);
            cw.addCSharpToJsEventHandler("PC.setVisibleGlobalSearch", new object[] {search});
        }

        /// <summary>
        /// Builds the search label's hint from a hotkey string of the form "mode+key".
        /// </summary>
        public void SetFullSearchText(string text)
        {
            string desc = "    搜索 (Ctrl+Shift+F)";
            if (!string.IsNullOrEmpty(text))
            {
                // Example: "2+K" gives "    搜索 (Alt+K)". An unknown mode keeps the default text,
                // while mode 1 to 3 with no '+' throws on texts[1].
                var texts = text.Split('+');
                switch (texts[0])
                {
                    case "1":
                        desc = "    搜索 (Ctrl+Shift+" + texts[1] + ")";
                        break;
                    case "2":
                        desc = "    搜索 (Alt+" + texts[1] + ")";
                        break;
                    case "3":
                        desc = "    搜索 (Alt+Shift+" + texts[1] + ")";
                        break;
                }
            }

            // Invoke lets callers on other threads update the label.
            this.Invoke(new Action(() =>
            {
                lbFullSearch.Text = desc;
            }));
        }

        /// <summary>
        /// No Invoke here, so callers must already be on the UI thread.
        /// </summary>
        public void FullSearchVisible(bool visible)
        {
            lbFullSearch.Visible =visible;
            panelSearch.Visible = visible;
        }

        /// <summary>
        /// Disposes the designer components container. The tray icon is released separately in
        /// FormClosed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
