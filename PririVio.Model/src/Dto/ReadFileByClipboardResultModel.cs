namespace PririVio.Model.Dto
{
    /// <summary>
    /// Result of reading a clipboard file or folder.
    /// </summary>
    public class ReadFileByClipboardResultModel
    {
        public enum ReadState
        {
            //正常读取文件和目录
            Success,
            //文件太大
            FileTooLarge,
            //文件不存在
            FileNotFound,
            success,
            overSize,
            noFile
        }

        /// <summary>
        /// Returns the enum member name, such as "FileTooLarge". Renaming a member changes this
        /// text.
        /// </summary>
        public string stateDesc=>state.ToString();
        /// <summary>
        /// 文件夹时可为null
        /// </summary>
        public string data { get; set; } = null;
        /// <summary>
        /// Defaults to FileNotFound, so a result that is never filled in reports a missing file.
        /// </summary>
        public ReadState state { get; set; } = ReadState.FileNotFound;
    }
}
