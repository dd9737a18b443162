/*
 * Sets the images and shapes of custom window controls. It picks the skin bitmap for a button type
 * and state, clips a picture box to a circle, and produces a 42-pixel round avatar bitmap. The
 * switch methods only read Resources bitmaps and assign them, leaving the control unchanged for
 * types they do not cover. getBitmap calls ToolUtils.DownAndMake_userimg when the given file is
 * missing. It then makes every pixel outside the inscribed circle transparent and draws a
 * one-pixel ring. Drawing errors are logged through Logger.Default rather than thrown.
 */
using GalviRia.Properties;
using GalviRia.Util;
using PririVio.SeqNlog;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Alphaleonis.Win32.Filesystem;

namespace GalviRia.Common
{
    public class ImageHelper
    {
        /// <summary>
        /// 设置窗体上的button图片
        /// </summary>
        /// <param name="PicBox"></param>
        /// <param name="buttonType"></param>
        /// <param name="status"></param>
        public static void PictureBoxImageSwitch(PictureBox PicBox, ButtonType buttonType, ButtonStatus status)
        {
            // Any status other than Normal or Hover gets the Press image. A button type with no
            // case keeps its current image.
            switch (buttonType)
            {
                case ButtonType.Minimum:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btnMin_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btnMin_Hover;
                    else
                        PicBox.Image = Resources.btnMin_Press;
                    break;
                case ButtonType.Maximum:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btnMax_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btnMax_Hover;
                    else
                        PicBox.Image = Resources.btnMax_Press;
                    break;
                case ButtonType.Restore:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btnRestore_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btnRestore_Hover;
                    else
                        PicBox.Image = Resources.btnRestore_Press;
                    break;
                case ButtonType.Close:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btnClose_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btnClose_Hover;
                    else
                        PicBox.Image = Resources.btnClose_Press;
                    break;
                case ButtonType.Other:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btn_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btn_Hover;
                    else
                        PicBox.Image = Resources.btn_Press;
                    break;
                case ButtonType.CommonSet:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btn_CommonSet_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btn_CommonSet_Hover;
                    else
                        PicBox.Image = Resources.btn_CommonSet_Press;
                    break;
                case ButtonType.LockWin:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btn_LockWin_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btn_LockWin_Hover;
                    else
                        PicBox.Image = Resources.btn_LockWin_Press;
                    break;
                case ButtonType.Audit:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btn_Audit_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btn_Audit_Hover;
                    else
                        PicBox.Image = Resources.btn_Audit_Press;
                    break;
                case ButtonType.TransList:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btn_TransList_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btn_TransList_Hover;
                    else
                        PicBox.Image = Resources.btn_TransList_Press;
                    break;
                case ButtonType.QQ:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btn_QQ_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btn_QQ_Hover;
                    else
                        PicBox.Image = Resources.btn_QQ_Press;
                    break;
                case ButtonType.RedAudit:
                    if (status == ButtonStatus.Normal)
                        PicBox.Image = Resources.btn_RedAaudit_Normal;
                    else if (status == ButtonStatus.Hover)
                        PicBox.Image = Resources.btn_RedAaudit_Hover;
                    else
                        PicBox.Image = Resources.btn_RedAaudit_Press;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 设置窗体上的button图片
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="buttonType"></param>
        /// <param name="status"></param>
        public static void ButtonBackgroundImageSwitch(Button btn, ButtonType buttonType, ButtonStatus status)
        {
            // Only ButtonType.Other is handled; for any other type the button's image and text
            // colour are left as they are.
            switch (buttonType)
            {
              
                case ButtonType.Other:
                    // The text colour follows the state: #FF5A6378 on the Normal image, white on
                    // the Hover and Press images.
                    if (status == ButtonStatus.Normal)
                    {
                        btn.Image = Resources.btn_Normal;
                        btn.ForeColor = System.Drawing.ColorTranslator.FromHtml("#FF5A6378");//色值：5A6378
                    }
                       
                    else if (status == ButtonStatus.Hover)
                    {
                        btn.Image = Resources.btn_Hover;
                        btn.ForeColor = System.Drawing.ColorTranslator.FromHtml("#FFFFFFFF");//色值：FFFFFF
                    }

                    else
                    {
                        btn.Image = Resources.btn_Press;
                        btn.ForeColor = System.Drawing.ColorTranslator.FromHtml("#FFFFFFFF");//色值：FFFFFF
                    }

                    break;
               
                default:
                    break;
            }
        }

        /// <summary>
        /// 生成圆形头像
        /// </summary>
        /// <param name="PicBox"></param>
        public static void DrawCircleImg(PictureBox PicBox)
        {
            try
            {
                // The ellipse is inscribed in the current client rectangle, so a square box gives
                // a circle and a later resize needs another call.
                GraphicsPath gp = new GraphicsPath();
                gp.AddEllipse(PicBox.ClientRectangle);
                Region reg = new Region(gp);
                PicBox.Region = reg;
                // Only the path is disposed; the Region stays in use as the box's clip shape.
                gp.Dispose();
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

  

        /// <summary>
        /// filename is the file that is checked and loaded; user_img goes to the download call when
        /// that file is missing.
        /// </summary>
        public static Bitmap getBitmap(string filename,string user_img)
        {
            try
            {
                string userimgpath= ConstOperation.getInstallPath() + "\\userimg\\" + user_img;//原图路径
                // user_img must contain a dot: with none, LastIndexOf gives -1, Substring throws,
                // and the method returns null.
                string fileName = (user_img.Substring(0, user_img.LastIndexOf(".")) + "42." + Doc.getDocType(user_img));
                string path = ConstOperation.getInstallPath() + "\\userimg\\" + fileName;//显示的图片路径
                if (!Doc.existPath(filename))
                {
                    ToolUtils.DownAndMake_userimg(user_img);
                }
                
                // The mask assumes the image is at least 42 by 42; a smaller one makes SetPixel
                // throw and the method returns null. Pixels of a larger image beyond 42 are left
                // as they are.
                int width = 42;
                int radius = width / 2;
                Bitmap bmp = new Bitmap(filename);
                for (int y = 0; y < width; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // A pixel is cleared when its squared distance from (21, 21) exceeds 441.
                        // Corner (0, 0) gives 441 + 441 = 882 and is cleared, while (21, 0) gives
                        // exactly 441 and stays.
                        if ((x - radius) * (x - radius) + (y - radius) * (y - radius) > radius * radius)
                        {
                            // Alpha 0 makes the pixel fully transparent; the RGB part matches the
                            // ring colour drawn below.
                            bmp.SetPixel(x, y, Color.FromArgb(0, 21, 123, 249));
                        }
                    }
                }
                Graphics graphics = Graphics.FromImage(bmp);
                graphics.SmoothingMode = SmoothingMode.AntiAlias;//使绘图质量最高，即消除锯齿
                // The ring is drawn in the same RGB with anti-aliasing on, over the edge of the
                // masked circle.
                graphics.DrawEllipse(new Pen(Color.FromArgb(21, 123, 249)), 0,0,42,42);
                graphics.Dispose();
                return bmp;
            }
            catch (Exception ex)
            {
                // Any failure, including a file still missing after the download attempt, returns
                // null, so callers must handle a null bitmap.
                Logger.Default.Error(ex.Message, ex);
                return null;
            }
        }
    }
}
