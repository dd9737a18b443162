using QRCoder;
using System;
using System.Drawing;

namespace GalviRia.Common
{
    /// <summary>
    /// Returns null on any failure, including content too large for the requested version.
    /// </summary>
    class QrEncoder
    {
        public static Bitmap code(string msg, int version, int pixel, Bitmap icon, int icon_size, int icon_border, bool white_edge)
        {
            try
            {
                //编码
                QRCodeGenerator generator = new QRCodeGenerator();
                //调用CreateQrCode(string content, ECCLevel level, bool forceUtf8, bool utf8BOM, EciMode utf8BomOrEciMode, int requestedVersion)生成二维码的矩阵数据
                QRCodeData data = generator.CreateQrCode(msg,//所生成二维码需要映射的内容
                                                          QRCodeGenerator.ECCLevel.M,//生成二维码所采用的纠错级别, //L H Q M
                                                          true,//指示是否强制将内容数据作为UTF-8编码处理
                                                          false,//是否使用UTF8字节顺序标记,不建议使用
                                                          QRCodeGenerator.EciMode.Utf8,//要编码的数据类型
                                                          version);//所生成二维码的版本
                                                                   //调用重载的构造函数生成QRCode对象
                QRCode qrcode = new QRCode(data);
                //调用GetGraphic(int pixelsPerModule, Color darkColor, Color lightColor, Bitmap icon = null, int iconSizePercent = 15, int iconBorderWidth = 6, bool drawQuietZones = true)
                //pixelsPerModule生成二维码时每个黑白块由多少个像素组成,iconSizePercent二维码中间图片所占比例,iconBorderWidth要遮盖的二维码的宽度
                Bitmap bitmap = qrcode.GetGraphic(pixel, Color.Black, Color.White, icon, icon_size, icon_border, white_edge);
                return bitmap;
            }
            catch (Exception ex)
            {
                PririVio.SeqNlog.Logger.Default.Error(ex.Message, ex);
                return null;
            }
        }
    }
}
