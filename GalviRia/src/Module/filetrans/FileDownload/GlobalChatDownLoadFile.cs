/*
 * Pairs a chat file description with a local folder path. Datas holds the file's ids, name, url,
 * integer version, session id and a chat preview flag.
 */
namespace GalviRia.Module.filetrans.FileDownload
{
    public class GlobalChatDownLoadFile
    {
        public Datas datas { get; set; }
        public string LocalFileFloder { get; set; }
    }

    public class Datas
    {
        public string docType { get; set; }
        public string rfsId { get; set; }
        public string fileId { get; set; }
        public string docName { get; set; }
        public string seqId { get; set; }
        public string url { get; set; }
        public int fileversion { get; set; }
        public string sessionId { get; set; }
        public bool isChatPreview { get; set; }
    }
}
