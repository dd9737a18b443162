/*
 * Step that succeeds only when the rdflag file exists on disk; otherwise it fails with the path
 * followed by "不存在" in Msg.
 */
using System.IO;
using GalviRia.model.fileinfo;
using GalviRia.Util;
using PririVio.SeqNlog;
using PririVio.Utils;

namespace GalviRia.ExceptionFileTable
{
    public class RdflagExistence : FileEditBase
    {
        private readonly Result result = new Result();

        public RdflagExistence(string FileMsg) : base(FileMsg)
        {
        }
        public override Result FileEditRequest()
        {
            // Checks presence only, not the file's content.
            if (File.Exists(rdflag))
            {
                Logger.Default.Debug("rdflag文件存在:" + rdflag, LogCategory.BD);
                result.result = true;
            }
            else
            {
                result.result = false;
                result.Msg = rdflag + "不存在";
                Logger.Default.Debug("rdflag文件不存在:" + rdflag, LogCategory.BD);
            }
            return result;
        }
    }
}
