/*
 * Extension helpers that turn images into Base64 strings and back. ImageToBase64 keeps the image's
 * own encoding; BitmapToBase64String always re-encodes as JPEG, so transparency is lost.
 * Base64StringToBitmap decodes into a bitmap that does not depend on its stream. The last two
 * return null instead of throwing.
 */
using System;
using System.Drawing;
using System.IO;

namespace GalviRia.Util
{
    public static class PictureHelper
    {
        #region image和Base64相互转化

        public static string ImageToBase64(this Image file)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // RawFormat saves the image in the format it was loaded from, so a PNG stays PNG
                // in the Base64 text.
                file.Save(ms, file.RawFormat);
                byte[] arr = ms.ToArray();
                return Convert.ToBase64String(arr);
            }
        }

        //把Bitmap 转换成 base 64 
        public static string BitmapToBase64String(this Bitmap bmp)
        {
            try
            {
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                return Convert.ToBase64String(arr);
            }
            catch (Exception)
            {
                return null;
            }
        }

        //把 base64 转换成  Bitmap
        public static Bitmap Base64StringToBitmap(string strbase64)
        {
            try
            {
                // Text that is not valid Base64 throws FormatException here, which ends as a null
                // result.
                byte[] arr = Convert.FromBase64String(strbase64);
                MemoryStream ms = new MemoryStream(arr);
                // A bitmap needs its stream for its whole life, so a copy is returned.
                Bitmap bmp;
                using (Bitmap decoded = new Bitmap(ms))
                {
                    bmp = new Bitmap(decoded);
                }

                ms.Close();
                return bmp;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

    }

}
