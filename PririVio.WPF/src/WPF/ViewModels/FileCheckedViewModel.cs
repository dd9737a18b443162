namespace PririVio.WPF.ViewModels
{
    /// <summary>
    /// Holds one recorded choice for one conflicting name. The dialog refuses Uversion for
    /// checkNameType 3, 4 and 5.
    /// </summary>
    public class FileCheckedViewModel
    {
        /// <summary>
        /// 选择类型
        /// </summary>
        public SelectType selectType { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; } = string.Empty;
        /// <summary>
        /// 文件类型
        /// 1.文件夹；2.文件
        /// </summary>
        public FileType docType { get; set; }
        /// <summary> 
        ///文件名重复类型
        ///1.文件与文件夹，文件夹与文件没有重复
        ///2.文件和文件夹没重复
        ///3.文件 - 文件  重复
        ///4.文件夹 - 文件夹  重复
        ///5.XB文件重复
        /// </summary>
        public int checkNameType { get; set; }
    }
}
