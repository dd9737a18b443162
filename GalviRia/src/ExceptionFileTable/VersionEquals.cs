/*
 * Step that compares the docVersionNumber recorded in the rdflag file with the cloud version from
 * FileInfoCheck; when they match and a filepath is recorded, it succeeds with that path in Msg. As
 * a side effect it stores the cloud file info in joFileInfo and the cloud version in
 * DocVersionNumber.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using GalviRia.model.fileinfo;
using GalviRia.Util;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.Utils;

namespace GalviRia.ExceptionFileTable
{
    public class VersionEquals : FileEditBase
    {
        private readonly Result result = new Result();
        public VersionEquals(string FileMsg) : base(FileMsg)
        {
        }

       public override Result FileEditRequest()
        {
            //校验rdflag文件是否符合规范
            string rdflagMsgstr = localOnlineEditing.ReadRdflagTxt(rdflag);
            // Blank content skips the comparison and falls through to deleting the rdflag file.
            if (!String.IsNullOrWhiteSpace(rdflagMsgstr))
            {
                //解析rdflag是否有文件路径标识，有则进行云端组件对比
                JObject rdflag_file = ToolUtils.getJsonObj(rdflagMsgstr);
                if (!String.IsNullOrEmpty(rdflag_file["docVersionNumber"].ToString()))
                {
                    string rdflagDocVersion = rdflag_file["docVersionNumber"].ToString();
                    //获取文件云端组件
                    FileInfoCheck fileInfo = new FileInfoCheck(file_id, source, userDataInfo);
                    joFileInfo = fileInfo.getFileInfo();
                    DocVersionNumber = fileInfo.docVersionNumber;
                    // For rdflag version "3" and cloud version "3" with a filepath key this
                    // returns true; "3" against "4" falls through to false without deleting the
                    // rdflag.
                    if (fileInfo.docVersionNumber.Equals(rdflagDocVersion) && rdflag_file["filepath"] != null)
                    {
                        //两个版本一致
                        Logger.Default.Debug("云端版本号：" + fileInfo.docVersionNumber + "  rdflag版本号 " + rdflagDocVersion, LogCategory.BD);
                        //获取rdflag中记录的filepath
                        string filepath = rdflag_file["filepath"].ToString();

                        Logger.Default.Debug("rdfalg记录路径为：" + filepath, LogCategory.BD);
                        result.result = true;
                        result.Msg = filepath;
                        return result;
                    }
                }

                result.result = false;
                return result;
            }

            // Reached only when the rdflag content is blank.
            File.Delete(rdflag);
            Logger.Default.Debug("删除rdflag文件:" + rdflag, LogCategory.BD);
            result.result = false;
            return result;
        }
    }
}
