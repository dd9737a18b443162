/*
 * Plain record of file, project, document, organisation and user ids, plus source and the integer
 * ChatOrMsg.
 */
namespace GalviRia.Module.filetrans.ActiveUnlock
{
    public class FixedPosition
    {
        public string fileId { get; set; }
        public string projectId { get; set; }
        public string source { get; set; }
        public int ChatOrMsg { get; set; }
        public string orgId { get; set; }
        public string userId { get; set; }
        public string docId { get; set; }
    }
}
