/*
 * Pairs a storage object name with the UploadId string for that upload.
 */
namespace GalviRia.Trasnfer.Args
{
    public class UploadOssArgs
    {
        public string ObjectName { get; set; }
        public string UploadId { get; set; }
    }
}
