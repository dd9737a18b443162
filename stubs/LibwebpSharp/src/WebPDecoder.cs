// Stands in for LibwebpSharp's WebPDecoder (GetInfo, DecodeRGBA), written from this repository's
// callers (GalviRia DropHelper, OssUploadService). It decodes through the system libwebp
// (Debian package libwebp7: libwebp.so.7).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace LibwebpSharp
{
    public class WebPDecoder
    {
        private const string Lib = "libwebp.so.7";

        [DllImport(Lib)]
        private static extern int WebPGetInfo(IntPtr data, UIntPtr dataSize, out int width, out int height);

        [DllImport(Lib)]
        private static extern IntPtr WebPDecodeBGRA(IntPtr data, UIntPtr dataSize, out int width, out int height);

        [DllImport(Lib)]
        private static extern void WebPFree(IntPtr ptr);

        /// <summary>
        /// Reads the picture size from the file's header; throws when the file is not WebP.
        /// </summary>
        public void GetInfo(string path, out int width, out int height)
        {
            byte[] data = File.ReadAllBytes(path);
            var pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            try
            {
                if (WebPGetInfo(pin.AddrOfPinnedObject(), (UIntPtr)data.Length, out width, out height) == 0)
                {
                    throw new InvalidDataException("not a WebP file: " + path);
                }
            }
            finally
            {
                pin.Free();
            }
        }

        /// <summary>
        /// Decodes the file into a 32-bit bitmap with its alpha channel.
        /// </summary>
        public Bitmap DecodeRGBA(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            var pin = GCHandle.Alloc(data, GCHandleType.Pinned);
            IntPtr pixels = IntPtr.Zero;
            try
            {
                pixels = WebPDecodeBGRA(pin.AddrOfPinnedObject(), (UIntPtr)data.Length, out int width, out int height);
                if (pixels == IntPtr.Zero)
                {
                    throw new InvalidDataException("not a WebP file: " + path);
                }
                var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                var bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                try
                {
                    var row = new byte[width * 4];
                    for (int y = 0; y < height; y++)
                    {
                        Marshal.Copy(pixels + y * row.Length, row, 0, row.Length);
                        Marshal.Copy(row, 0, bits.Scan0 + y * bits.Stride, row.Length);
                    }
                }
                finally
                {
                    bitmap.UnlockBits(bits);
                }
                return bitmap;
            }
            finally
            {
                if (pixels != IntPtr.Zero)
                {
                    WebPFree(pixels);
                }
                pin.Free();
            }
        }
    }
}
