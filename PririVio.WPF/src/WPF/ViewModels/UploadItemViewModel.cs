using PririVio.TransferBoard.ViewModels;

namespace PririVio.WPF.ViewModels
{
    /// <summary>
    /// 上传列表中的一项
    /// </summary>
    public class UploadItemViewModel : TransferItemViewModel
    {
    }
}
