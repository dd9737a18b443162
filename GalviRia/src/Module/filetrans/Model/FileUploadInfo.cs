/*
 * Record of one file upload that extends FileUploadDownloadBase with an id, a completion flag, an
 * upload id, an object name, an md5, a local path and two times; the uploaded size and the times
 * are kept as strings.
 */
using PririVio.Dapper.Attributes;

namespace GalviRia.Module.filetrans.Model
{
    public class FileUploadInfo : FileUploadDownloadBase
    {
        [Id]
        public int? Id { get; set; }
        public bool HasCompleted { get; set; }
        public string UploadId { get; set; }
        public string UploadedFileSize { get; set; }
        public string ObjectName { get; set; }
        public string Md5 { get; set; }
        public string FilePath { get; set; }
        public string CreateTime { get; set; }
        public string UpdateTime { get; set; }

        public override string ToString()
        {
            // Null members print as empty text in the interpolated string.
            return $"文件路径{this.FilePath} md5:{this.Md5}上传文件id{this.UploadId}";

        }
    }
}
