/*
 * Record of a file entry with its organisation, project, version, raw JSON and local path.
 * uploadFail is a public field that starts at 0.
 */
namespace GalviRia.Module.filetrans.ActiveUnlock
{
    public class ActiveUnlockData
    {
        public int id { get; set; }
        public string fileName { get; set; }
        public string orgName { get; set; }
        public string projectName { get; set; }
        public string dateTimes { get; set; }
        public string fileVersion { get; set; }
        public string json { get; set; }
        public string Path { get; set; }

        public int uploadFail = 0;
    }
}
