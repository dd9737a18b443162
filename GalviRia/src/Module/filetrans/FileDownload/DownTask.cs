/*
 * Request body that wraps a project id, user id and integer type under data, next to the shared
 * input arguments.
 */
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Module.filetrans.FileDownload
{
    class DownTaskArgs : BaseInputArgs
    {
        public DownTask data { get; set; }
    }

    class DownTask
    {
        public int projectId { get; set; }
        public int userId { get; set; }
        public int type { get; set; }
    }
}
