/*
 * Draws text on a caller-supplied GDI+ Graphics with a chosen contrast and rendering hint, and
 * measures text by its inked pixels instead of GDI+'s padded layout box. Every public DrawString
 * and MeasureString overload first copies TextContrast and TextRenderingHint onto the public field
 * g. MeasureString renders the string black onto a scratch white bitmap and hands it to GetRect,
 * which flips and rotates it, reads it back as raw BMP bytes through BitmapToByte and finds the
 * first and last inked rows and columns. The DrawStringFormat overloads use that box to shift
 * drawing so the ink meets chosen layout edges.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
namespace GalviRia.Common
{
    public class DrawStringFine
    {
        /// <summary>
        /// Applied to g and to each scratch Graphics before every draw or measure; SystemDefault
        /// leaves text smoothing to the system setting.
        /// </summary>
        public TextRenderingHint TextRenderingHint = TextRenderingHint.SystemDefault;

        /// <summary>
        /// Backs TextContrast and starts at 6, so it is valid without ever passing through the
        /// setter's range check.
        /// </summary>
        private int iTextContrast = 6;
        /// <summary>
        /// 边缘锯齿影响值,范围为0~12
        /// </summary>
        public int TextContrast
        {
            get
            {
                return iTextContrast;
            }

            set
            {
                // An out-of-range value throws before the field changes, so the last valid value
                // stays in effect.
                if ((value < 0) || (value > 12))
                {
                    throw new ArgumentOutOfRangeException("TextContrast", value, "TextContrast的取值范围应在0~12之间.");
                }
                else
                {
                    iTextContrast = value;
                }
            }
        }

        /// <summary>
        /// Target surface for every draw and for the reference measure inside MeasureString; the
        /// constructor leaves it null, so it must be assigned before any DrawString or
        /// MeasureString call or a NullReferenceException results.
        /// </summary>
        public Graphics g;
        public DrawStringFine()
        {

        }

        #region 重写的方法
        /// <summary>
        /// These six overloads mirror Graphics.DrawString one for one and add only the contrast and
        /// hint assignment, which stays set on g after the call returns.
        /// </summary>
        public void DrawString(string s, Font font, Brush brush, PointF point)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            g.DrawString(s, font, brush, point);
        }

        public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            g.DrawString(s, font, brush, layoutRectangle);
        }

        public void DrawString(string s, Font font, Brush brush, float x, float y)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            g.DrawString(s, font, brush, x, y);
        }

        public void DrawString(string s, Font font, Brush brush, PointF point, StringFormat format)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            g.DrawString(s, font, brush, point, format);
        }

        public void DrawString(string s, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            g.DrawString(s, font, brush, layoutRectangle, format);
        }

        public void DrawString(string s, Font font, Brush brush, float x, float y, StringFormat format)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            g.DrawString(s, font, brush, x, y, format);
        }
        #endregion 重写的方法

        #region LIB方法
        /// <param name="s">文字信息</param>
        /// <param name="font">字形大小</param>
        /// <param name="brush">画刷</param>
        /// <param name="layoutRectangle">绘图区域</param>
        public void DrawString(DrawStringFormat drawsf, string s, Font font, Brush brush, Rectangle layoutRectangle)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            Rectangle stringBounds;
            // drawsf picks which edges of layoutRectangle the inked text should touch; each case
            // moves the whole rectangle, keeping its size, by the gap between the GDI+ layout
            // origin and the ink. A value not listed here draws nothing.
            switch (drawsf)
            {
                case DrawStringFormat.DrawTextNone:
                    // No measuring is done, so this behaves like the plain rectangle overload.
                    g.DrawString(s, font, brush, layoutRectangle);
                    break;
                case DrawStringFormat.DrawTextLeft:
                    // Measuring in a rectangle at (0,0) with the same width and height gives the
                    // ink box relative to the layout's own origin, so its X, Y, Right and Bottom
                    // are the padding gaps to cancel.
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    // Moves left by the ink's left gap: with layout X 10 and ink X 3, the
                    // rectangle starts at 7 and the ink starts at 10.
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X - stringBounds.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height));
                    break;
                case DrawStringFormat.DrawTextRight:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    // Moves right by the space left after the ink: width 100 and ink Right 60
                    // shift the rectangle by 40, so the ink ends at the layout's right edge.
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X + (layoutRectangle.Width - stringBounds.Right), layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height));
                    break;
                case DrawStringFormat.DrawTextTop:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    // Moves up by the ink's top gap so the first inked row lands on layout Y.
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X, layoutRectangle.Y - stringBounds.Y, layoutRectangle.Width, layoutRectangle.Height));
                    break;
                case DrawStringFormat.DrawTextBottom:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    // Height 30 and ink Bottom 22 shift the rectangle down by 8, so the last inked
                    // row meets the layout's bottom edge.
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X, layoutRectangle.Y + (layoutRectangle.Height - stringBounds.Bottom), layoutRectangle.Width, layoutRectangle.Height));
                    break;
                case DrawStringFormat.DrawTextLeftTop:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    // Each corner case combines one horizontal and one vertical shift from the
                    // cases above.
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X - stringBounds.X, layoutRectangle.Y - stringBounds.Y, layoutRectangle.Width, layoutRectangle.Height));
                    break;
                case DrawStringFormat.DrawTextLeftBottom:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X - stringBounds.X, layoutRectangle.Y + (layoutRectangle.Height - stringBounds.Bottom), layoutRectangle.Width, layoutRectangle.Height));
                    break;
                case DrawStringFormat.DrawTextRightTop:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X + (layoutRectangle.Width - stringBounds.Right), layoutRectangle.Y - stringBounds.Y, layoutRectangle.Width, layoutRectangle.Height));
                    break;
                case DrawStringFormat.DrawTextRightBottom:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X + (layoutRectangle.Width - stringBounds.Right), layoutRectangle.Y + (layoutRectangle.Height - stringBounds.Bottom), layoutRectangle.Width, layoutRectangle.Height));
                    break;

            }
        }

        public void DrawString(DrawStringFormat drawsf, string s, Font font, Brush brush, Rectangle layoutRectangle, StringFormat format)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            Rectangle stringBounds;
            // Same shifts as the overload above, with format passed to every final draw, including
            // DrawTextNone.
            switch (drawsf)
            {
                case DrawStringFormat.DrawTextNone:
                    g.DrawString(s, font, brush, layoutRectangle, format);
                    break;
                case DrawStringFormat.DrawTextLeft:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X - stringBounds.X, layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height), format);
                    break;
                case DrawStringFormat.DrawTextRight:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X + (layoutRectangle.Width - stringBounds.Right), layoutRectangle.Y, layoutRectangle.Width, layoutRectangle.Height), format);
                    break;
                case DrawStringFormat.DrawTextTop:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X, layoutRectangle.Y - stringBounds.Y, layoutRectangle.Width, layoutRectangle.Height), format);
                    break;
                case DrawStringFormat.DrawTextBottom:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X, layoutRectangle.Y + (layoutRectangle.Height - stringBounds.Bottom), layoutRectangle.Width, layoutRectangle.Height), format);
                    break;
                case DrawStringFormat.DrawTextLeftTop:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X - stringBounds.X, layoutRectangle.Y - stringBounds.Y, layoutRectangle.Width, layoutRectangle.Height), format);
                    break;
                case DrawStringFormat.DrawTextLeftBottom:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X - stringBounds.X, layoutRectangle.Y + (layoutRectangle.Height - stringBounds.Bottom), layoutRectangle.Width, layoutRectangle.Height), format);
                    break;
                case DrawStringFormat.DrawTextRightTop:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X + (layoutRectangle.Width - stringBounds.Right), layoutRectangle.Y - stringBounds.Y, layoutRectangle.Width, layoutRectangle.Height), format);
                    break;
                case DrawStringFormat.DrawTextRightBottom:
                    stringBounds = MeasureString(s, font, brush, new Rectangle(0, 0, layoutRectangle.Width, layoutRectangle.Height));//获取文字边缘,清除左、上边距
                    g.DrawString(s, font, brush, new Rectangle(layoutRectangle.X + (layoutRectangle.Width - stringBounds.Right), layoutRectangle.Y + (layoutRectangle.Height - stringBounds.Bottom), layoutRectangle.Width, layoutRectangle.Height), format);
                    break;

            }
        }
        #endregion LIB方法

        #region MeasureString重写
        /// <summary>
        /// Returns the tight pixel bounds of the drawn text, not GDI+'s padded size. The text is
        /// drawn black on a white bitmap and the non-white area is scanned. The bitmap is sized
        /// from the floored GDI+ measure, at least 1 px each way, as new Bitmap throws on a zero
        /// size. Text that prints nothing, such as an empty string, leaves the rectangle at all
        /// zeros.
        /// </summary>
        public Rectangle MeasureString(string s, Font font)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            SizeF sizeF = g.MeasureString(s, font);
            Bitmap image = new Bitmap(Math.Max(1, (int)(Math.Floor(sizeF.Width))), Math.Max(1, (int)(Math.Floor(sizeF.Height))));
            Graphics gg = Graphics.FromImage(image);
            // The scratch Graphics gets the same contrast and hint so its antialiased pixels, and
            // therefore the scanned edges, match what g would render.
            gg.TextContrast = TextContrast;
            gg.TextRenderingHint = TextRenderingHint;
            gg.Clear(Color.White);
            gg.DrawString(s, font, new SolidBrush(Color.Black), 0, 0);
            // GetRect turns this bitmap in place; it is a local scratch image, so nothing else
            // sees the change.
            Rectangle rectangle = GetRect(image, Color.White);

            return rectangle;
        }

        /// <summary>
        /// Returns the same box as the two-argument overload.
        /// </summary>
        public Rectangle MeasureString(string s, Font font, Brush brush)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            SizeF sizeF = g.MeasureString(s, font);
            Bitmap image = new Bitmap(Math.Max(1, (int)(Math.Floor(sizeF.Width))), Math.Max(1, (int)(Math.Floor(sizeF.Height))));
            Graphics gg = Graphics.FromImage(image);
            gg.TextContrast = TextContrast;
            gg.TextRenderingHint = TextRenderingHint;
            gg.Clear(Color.White);
            gg.DrawString(s, font, new SolidBrush(Color.Black), 0, 0);
            Rectangle rectangle = GetRect(image, Color.White);

            return rectangle;
        }

        public Rectangle MeasureString(string s, Font font, Brush brush, Point point)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            SizeF sizeF = g.MeasureString(s, font);
            Bitmap image = new Bitmap(Math.Max(1, (int)(Math.Floor(sizeF.Width))), Math.Max(1, (int)(Math.Floor(sizeF.Height))));
            Graphics gg = Graphics.FromImage(image);
            gg.TextContrast = TextContrast;
            gg.TextRenderingHint = TextRenderingHint;
            gg.Clear(Color.White);
            gg.DrawString(s, font, new SolidBrush(Color.Black), 0, 0);
            Rectangle rectangle = GetRect(image, Color.White);
            // The ink box is found at the bitmap origin and then translated: point (5, 8) with ink
            // at (2, 3) gives (7, 11).
            rectangle.X += point.X;
            rectangle.Y += point.Y;

            return rectangle;
        }

        public Rectangle MeasureString(string s, Font font, Brush brush, Rectangle layoutRectangle)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            // Measuring with the layout width as the maximum makes GDI+ wrap the text as the
            // rectangle draw below will, so the bitmap fits the wrapped lines.
            SizeF sizeF = g.MeasureString(s, font, layoutRectangle.Width);
            Bitmap image = new Bitmap(Math.Max(1, (int)(Math.Floor(sizeF.Width))), Math.Max(1, (int)(Math.Floor(sizeF.Height))));
            Graphics gg = Graphics.FromImage(image);
            gg.TextContrast = TextContrast;
            gg.TextRenderingHint = TextRenderingHint;
            gg.Clear(Color.White);
            // Drawing into a rectangle at (0,0) with the layout's size reproduces the same
            // wrapping and clipping inside the scratch bitmap.
            RectangleF newLayoutRectangle = new RectangleF(0, 0, layoutRectangle.Width, layoutRectangle.Height);
            gg.DrawString(s, font, new SolidBrush(Color.Black), newLayoutRectangle);
            Rectangle rectangle = GetRect(image, Color.White);
            // Translating by the layout origin turns the box into surface coordinates; the
            // edge-aligned DrawString cases pass an origin of (0,0), so for them it stays relative
            // to the layout.
            rectangle.X += layoutRectangle.X;
            rectangle.Y += layoutRectangle.Y;

            return rectangle;
        }

        public Rectangle MeasureString(string s, Font font, Brush brush, int x, int y)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            SizeF sizeF = g.MeasureString(s, font);
            Bitmap image = new Bitmap(Math.Max(1, (int)(Math.Floor(sizeF.Width))), Math.Max(1, (int)(Math.Floor(sizeF.Height))));
            Graphics gg = Graphics.FromImage(image);
            gg.TextContrast = TextContrast;
            gg.TextRenderingHint = TextRenderingHint;
            gg.Clear(Color.White);
            gg.DrawString(s, font, new SolidBrush(Color.Black), 0, 0);
            Rectangle rectangle = GetRect(image, Color.White);
            // Same translation as the Point overload, with x and y given separately.
            rectangle.X += x;
            rectangle.Y += y;

            return rectangle;
        }

        public Rectangle MeasureString(string s, Font font, Brush brush, Point point, StringFormat format)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            SizeF sizeF = g.MeasureString(s, font);
            Bitmap image = new Bitmap(Math.Max(1, (int)(Math.Floor(sizeF.Width))), Math.Max(1, (int)(Math.Floor(sizeF.Height))));
            Graphics gg = Graphics.FromImage(image);
            gg.TextContrast = TextContrast;
            gg.TextRenderingHint = TextRenderingHint;
            gg.Clear(Color.White);
            gg.DrawString(s, font, new SolidBrush(Color.Black), new Point(0, 0), format);
            Rectangle rectangle = GetRect(image, Color.White);
            rectangle.X += point.X;
            rectangle.Y += point.Y;

            return rectangle;
        }

        public Rectangle MeasureString(string s, Font font, Brush brush, Rectangle layoutRectangle, StringFormat format)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;

            SizeF sizeF = g.MeasureString(s, font, layoutRectangle.Width, format);
            // Here the bitmap is at least the full layout size, so text that format aligns toward
            // the middle or far side of the rectangle still lands inside it; a zero-sized layout
            // with an empty measure gives a 0 by 0 size, which new Bitmap rejects by throwing.
            Bitmap image = new Bitmap(Math.Max(layoutRectangle.Width, (int)(Math.Floor(sizeF.Width))), Math.Max(layoutRectangle.Height, (int)(Math.Floor(sizeF.Height))));
            Graphics gg = Graphics.FromImage(image);
            gg.TextContrast = TextContrast;
            gg.TextRenderingHint = TextRenderingHint;
            gg.Clear(Color.White);
            RectangleF newLayoutRectangle = new RectangleF(0, 0, layoutRectangle.Width, layoutRectangle.Height);
            gg.DrawString(s, font, new SolidBrush(Color.Black), newLayoutRectangle, format);
            Rectangle rectangle = GetRect(image, Color.White);
            rectangle.X += layoutRectangle.X;
            rectangle.Y += layoutRectangle.Y;

            return rectangle;
        }

        public Rectangle MeasureString(string s, Font font, Brush brush, int x, int y, StringFormat format)
        {
            g.TextContrast = TextContrast;
            g.TextRenderingHint = TextRenderingHint;
            SizeF sizeF = g.MeasureString(s, font);
            Bitmap image = new Bitmap(Math.Max(1, (int)(Math.Floor(sizeF.Width))), Math.Max(1, (int)(Math.Floor(sizeF.Height))));
            Graphics gg = Graphics.FromImage(image);
            gg.TextContrast = TextContrast;
            gg.TextRenderingHint = TextRenderingHint;
            gg.Clear(Color.White);
            // Same as the x, y overload, with format also applied to the scratch draw.
            gg.DrawString(s, font, new SolidBrush(Color.Black), 0, 0, format);

            Rectangle rectangle = GetRect(image, Color.White);
            rectangle.X += x;
            rectangle.Y += y;

            return rectangle;
        }

        #endregion MeasureString重写      

        #region LIB函数
        /// <summary>
        /// 位图转化为字节型(ARGB)
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        private static byte[] BitmapToByte(Bitmap bitmap)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // The BMP encoder writes its headers first and then the pixel rows bottom-up in B,
                // G, R, A byte order, so the pixel data is taken from the end of the stream
                // without parsing the header size.
                bitmap.Save(ms, ImageFormat.Bmp);
                byte[] tempBytes = new byte[ms.Length];
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                ms.Read(tempBytes, 0, Convert.ToInt32(ms.Length));
                // Width × height × 4 assumes 4 bytes per pixel; at that depth every row is already
                // a multiple of 4 bytes, so no BMP row padding appears and the tail is one
                // contiguous block.
                byte[] bytes = new byte[bitmap.Height * bitmap.Width * 4];
                Buffer.BlockCopy(tempBytes, tempBytes.Length - bitmap.Height * bitmap.Width * 4, bytes, 0, bitmap.Height * bitmap.Width * 4);
                return bytes;
            }
        }

        /// <summary>
        /// 获取字符串区域
        /// </summary>
        /// <param name="bitmap">含有要计算的字符串的Bitmap对象</param>
        /// <param name="backcolor">文字的背景色</param>
        /// <returns>字符串区域</returns>
        private static Rectangle GetRect(Bitmap bitmap, Color backcolor)
        {
            // Works on the passed bitmap in place: after the two RotateFlip calls it is left
            // turned, so it no longer matches the image as drawn.
            Rectangle rectangle = new Rectangle();
            // Rotate180FlipX equals a vertical flip; together with the BMP's bottom-up row order
            // it makes byte row r of the array hold row r of the original image, counted from the
            // top.
            bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            Color pixel;
            byte[] bytes = BitmapToByte(bitmap);
            rectangle.X = 0;
            rectangle.Y = 0;
            rectangle.Width = 0;
            rectangle.Height = 0;
            for (int i = 0; i < bitmap.Height * bitmap.Width * 4; i += 4)//获取Top
            {
                // Each pixel's bytes are B, G, R, A, reassembled here as A, R, G, B; the ToArgb
                // comparison includes alpha.
                pixel = Color.FromArgb(bytes[i + 3], bytes[i + 2], bytes[i + 1], bytes[i]);
                if (pixel.ToArgb() != backcolor.ToArgb())
                {
                    // With width 50, a first inked pixel at byte 412 is pixel 103, and 103 / 50
                    // floors to row 2, so Y is 2.
                    rectangle.Y = (int)Math.Floor((double)(i / 4) / bitmap.Width);
                    break;
                }
            }
            // Scanning backward from the last byte, i lands on each pixel's alpha byte with its
            // three colour bytes below it; the first hit lies in the lowest inked row.
            for (int i = bitmap.Height * bitmap.Width * 4 - 1; i > 0; i -= 4)//获取Bottom
            {
                pixel = Color.FromArgb(bytes[i], bytes[i - 1], bytes[i - 2], bytes[i - 3]);
                if (pixel.ToArgb() != backcolor.ToArgb())
                {
                    // With height 20, width 50 and Y 2, ink ending at the last pixel of row 16 is
                    // pixel 849; 150 pixels follow it, ceil(150 / 50) gives 3 rows below, so
                    // Height is 20 − 3 − 2 = 15, covering rows 2 to 16.
                    rectangle.Height = bitmap.Height - (int)Math.Ceiling((double)((bitmap.Height * bitmap.Width * 4 - i - 1) / 4) / bitmap.Width) - rectangle.Y;
                    break;
                }
            }

            // Applied after the vertical flip, this 270° clockwise turn plus the BMP's bottom-up
            // rows makes byte row r hold column r of the original, so the same two scans now find
            // the left and right ink edges; bitmap.Height is now the original width.
            bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
            bytes = BitmapToByte(bitmap);
            for (int i = 0; i < bitmap.Height * bitmap.Width * 4; i += 4)//获取Left
            {
                pixel = Color.FromArgb(bytes[i + 3], bytes[i + 2], bytes[i + 1], bytes[i]);
                if (pixel.ToArgb() != backcolor.ToArgb())
                {
                    // The first inked byte row is the first inked column, which becomes X.
                    rectangle.X = (int)Math.Floor((double)(i / 4) / bitmap.Width);
                    break;
                }
            }
            for (int i = bitmap.Height * bitmap.Width * 4 - 1; i > 0; i -= 4)//获取Right
            {
                pixel = Color.FromArgb(bytes[i], bytes[i - 1], bytes[i - 2], bytes[i - 3]);
                if (pixel.ToArgb() != backcolor.ToArgb())
                {
                    // Mirrors the Height formula, with bitmap.Height now counting the original
                    // columns.
                    rectangle.Width = bitmap.Height - (int)Math.Ceiling((double)((bitmap.Height * bitmap.Width * 4 - i - 1) / 4) / bitmap.Width) - rectangle.X;
                    break;
                }
            }

            return rectangle;
        }
        #endregion

    }
}
