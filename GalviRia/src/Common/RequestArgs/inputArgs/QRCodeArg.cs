/*
 * Defines two QR payloads: QRCodeArg sends unique, linkSource and linkFlag directly in data, while
 * QRCodeCheckedArg nests the same three members under qrLogin beside an environmentType int.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
   public class QRCodeArg : BaseInputArgs
    {
        public QrData data { get; set; }
    }

    public  class QrData
    {
        public string unique { get; set; }
        public int linkSource { get; set; }
        /// <summary>
        /// Set to false explicitly, which is already the bool default.
        /// </summary>
        public bool linkFlag { get; set; } = false;
    }

    public class QRCodeCheckedArg : BaseInputArgs
    {
        public QrDataChecked data { get; set; }
    }

    public class QrDataChecked
    {
        public QrDataCheckedLogin qrLogin { get; set; }
        public int environmentType { get; set; }
    }

    public class QrDataCheckedLogin 
    {
        public string unique { get; set; }
        public int linkSource { get; set; }
        public bool linkFlag { get; set; }=false;
    }
}
