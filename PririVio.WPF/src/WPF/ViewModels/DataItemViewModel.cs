namespace PririVio.WPF.ViewModels
{
    /// <summary>
    /// 服务端返回的一个重名对象
    /// </summary>
    public class DataItemViewModel
    {
        public string docName { get; set; }

        public FileType docType { get; set; }

        /// <summary>
        /// 文件名重复类型，见 FileCheckedViewModel.checkNameType
        /// </summary>
        public int checkNameType { get; set; }

        /// <summary>
        /// 已做出选择
        /// </summary>
        public bool showType { get; set; }
    }
}
