/*
 * Image helpers. They make a thumbnail with an external convert.exe tool, make a centre-cropped
 * thumbnail with GDI+, lay one image over another at 55×55, and apply a circular transparency mask
 * for icons. The GDI+ methods dispose of what they create in finally blocks and force a garbage
 * collection. Errors are either logged or shown in a message box, depending on the method.
 */
using Alphaleonis.Win32.Filesystem;
using GalviRia.Common;
using PririVio.SeqNlog;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace GalviRia.Util
{
    class ImageOpera
    {
        public static long maxImageSize = 5;//5M

        public static string thumbFlag = "thumb_";

        public static bool MakeThumbnailByMultiple(string sourcePath, string newPath, long scaleStandart)
        {
            bool success = false;
            // Runs only when the source exists and the target does not, so an existing thumbnail
            // is never overwritten and the call returns false.
            if (File.Exists(sourcePath) && (!File.Exists(newPath)))
            {
                Process p = new Process();
                try
                {
                    p.StartInfo.FileName = ConstOperation.getInstallPath() + "\\tools\\" + "convert.exe ";
                    p.StartInfo.CreateNoWindow = true;
                    p.StartInfo.UseShellExecute = false;
                    // Double quotes are removed from both paths so they cannot break the argument
                    // quoting. The scale is cast to int and used for both sides, so 200 gives
                    // "-resize 200x200".
                    p.StartInfo.Arguments = " \"" + sourcePath.Replace("\"", "") + "\" -resize " + (int)scaleStandart + "x" + (int)scaleStandart + " \"" + (newPath ?? string.Empty).Replace("\"", "") + " \"";

                    p.Start();
                    // Waits for the tool with no timeout. Success is judged only by whether the
                    // output file exists, not by the exit code.
                    p.WaitForExit();

                    if (File.Exists(newPath))
                    {
                        success = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Error(ex.Message, ex);
                }
                finally
                {
                    if (p != null)
                    {
                        p.Close();
                    }

                }
            }

            return success;
        }

        public static bool MakeThumbnail(string sourcePath, string newPath, int width, int height)
        {
            Image image = null;
            Image bitmap = null;
            Graphics graphics = null;
            try
            {
                image = Image.FromFile(sourcePath);
                int toPointX = 0;
                int toPointY = 0;

                int desWidth = image.Width;
                int desHeight = image.Height;

                // Compares aspect ratios. A wider source keeps its full height and crops its width
                // around the centre: 800×400 into 100×100 crops a 400×400 region starting at
                // x=200.
                if ((double)image.Width / (double)image.Height > (double)width / (double)height)
                {
                    desHeight = image.Height;
                    desWidth = image.Height * width / height;
                    toPointY = 0;
                    toPointX = (image.Width - desWidth) / 2;
                }
                else //保留宽度,截取高度
                {
                    // A taller source keeps its full width and crops its height: 400×800 into
                    // 200×100 takes a 400×200 region starting at y=300.
                    desWidth = image.Width;
                    desHeight = image.Width * height / width;
                    toPointX = 0;
                    toPointY = (image.Height - desHeight) / 2; ;
                }

                bitmap = new Bitmap(width, height);
                graphics = Graphics.FromImage(bitmap);

                graphics.InterpolationMode = InterpolationMode.High;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                // The transparent clear has no lasting effect, because JPEG has no alpha channel.
                graphics.Clear(Color.Transparent);

                graphics.DrawImage(image, new Rectangle(0, 0, width, height), new Rectangle(toPointX, toPointY, desWidth, desHeight), GraphicsUnit.Pixel);
                // Always saved as JPEG, whatever extension newPath has.
                bitmap.Save(newPath, ImageFormat.Jpeg);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return false;
            }
            finally
            {
                if (graphics != null)
                {
                    graphics.Dispose();
                }
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
                if (image != null)
                {
                    image.Dispose();
                }

                GC.Collect();
            }
        }

        /// <summary>
        /// Draws sourceImg onto itself, scaled into the top-left 55×55 area, and then draws destImg
        /// over that same area. The returned image is not disposed here and belongs to the caller.
        /// If destImg fails to load, the message box is shown and the unmodified source image is
        /// still returned; if sourceImg fails, the result is null.
        /// </summary>
        public static Image CombinImage(string sourceImg, String destImg)//合并两个图片为一个图片
        {
            Image img = null, imgOrg = null;
            Graphics g = null;
            try
            {
                img = Image.FromFile(sourceImg);
                imgOrg = Image.FromFile(destImg);
                g = Graphics.FromImage(img);
                g.DrawImage(img, 0, 0, 55, 55);
                g.DrawImage(imgOrg, 0, 0, 55, 55);
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                try
                {
                    if (g != null)
                    {
                        g.Dispose();
                    }
                    if (imgOrg != null)
                    {
                        imgOrg.Dispose();
                    }
                }
                catch (Exception)
                {
                }
            }

            return img;
        }

        /// <summary>
        /// Makes every pixel of the 42×42 top-left area outside a circle of radius 21 around
        /// (21,21) fully transparent, since 441 = 21². The corner (0,0) has a squared distance of
        /// 882, so it is cleared. An image smaller than 42×42 makes SetPixel throw.
        /// </summary>
        public static Bitmap getBitmap(String filename)//使一个图片的指定像素点改为透明色，来制作图标
        {
            Bitmap img = new Bitmap(filename);
            for (int i = 0; i < 42; i++)
                for (int j = 0; j < 42; j++)
                    if ((j - 21) * (j - 21) + (i - 21) * (i - 21) > 441)
                        img.SetPixel(j, i, Color.FromArgb(0, 21, 123, 249));
            return img;
        }

        /// <summary>
        /// Applies the same circular mask with radius 50 to the top-left 100×100 area. It then
        /// draws the image onto itself at (50,50) and outlines an ellipse there in light gray.
        /// Errors are shown in a message box.
        /// </summary>
        public static void changeImg(String filename)//使一个图片的指定像素点改为透明色，来制作图标
        {
            try
            {
                Bitmap img = new Bitmap(filename);
                for (int i = 0; i < 100; i++)
                    for (int j = 0; j < 100; j++)
                        if ((j - 50) * (j - 50) + (i - 50) * (i - 50) > 2500)
                            img.SetPixel(j, i, Color.FromArgb(0, 255, 255, 255));

                Graphics g = Graphics.FromImage(img);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.DrawImage(img, new Point(50, 50));
                g.DrawEllipse(new Pen(Color.LightGray), 50, 50, 100, 100);
                g.Dispose();
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
