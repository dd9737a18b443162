/*
 * Uploads a local file to OSS as a resumable multipart upload, then registers the stored object
 * with the document server and refreshes the open page. The calls need a fixed order.
 * VerifyUploadFileStatus checks the file. CalcAndCheck fills the part count, MD5, size and type.
 * GetOssArgs uses that type to get an object path and an upload id, UploadMultiPartAsync sends the
 * missing parts, and MergeOssParts completes the upload. CallbackOnFinished then either builds
 * chat file info or records the file through one of three server paths, and most of those paths
 * end in triggerUpdateFrontEndPageHander.
 */
using Alphaleonis.Win32.Filesystem;
using Aliyun.OSS;
using Aliyun.OSS.Common;
using Aliyun.OSS.Util;
using LibwebpSharp;
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Forms;
using GalviRia.Module.filetrans;
using GalviRia.Module.filetrans.FileUpload;
using GalviRia.Module.filetrans.Model;
using GalviRia.Trasnfer.Args;
using GalviRia.Trasnfer.Exceptions;
using GalviRia.Util;
using PririVio.Model;
using PririVio.Model.DBModels;
using PririVio.Repository;
using PririVio.SeqNlog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web;
using System.Windows.Forms;

namespace GalviRia.Trasnfer.Services
{
    public class OssUploadService
    {
        /// <summary>
        /// 100 GiB, or 107374182400 bytes. The cast on the first operand makes the whole product
        /// long; in int arithmetic, 1073741824 * 100 would overflow.
        /// </summary>
        private const long UploadSizeLimit = (long)1024 * 1024 * 1024 * 100;
        private const string fileIsExistPartUrl = "/rfs/isExistByHash";
        private const string fileUploadPartUrl = "/rfs/getStsUploadPath";
        /// <summary>
        /// Each part is 10 MiB (10485760 bytes); GetPartCount and the offsets in
        /// UploadMultiPartAsync both depend on this value.
        /// </summary>
        private const long partSize = 1024 * 1024 * 10;

        /// <summary>
        /// 强校验文件,如果通不过抛出异常.
        /// 进度非常快.
        /// </summary>
        /// <param name="arg"></param>
        internal void VerifyUploadFileStatus(UploadFrontEndFileArgs arg)
        {
            // bool.Parse accepts only "True" or "False" (case-insensitive) and throws on null or
            // any other text, so IsLock must always hold one of these.
            if (bool.Parse(arg.IsLock))
            {
                throw new BreakException(EnumHelper.GetDescription(FileUploadStatus.IsLocked));
            }

            // A path whose name part is empty, such as one ending in a separator or ".txt", stops
            // here.
            string filename = Alphaleonis.Win32.Filesystem.Path.GetFileNameWithoutExtension(arg.FilePath);
            if (string.IsNullOrEmpty(filename))
            {
                throw new BreakException(EnumHelper.GetDescription(FileUploadStatus.FileNameIsEmpty));
            }

            //判断扩展名是不是空
            string parentDirectory = Alphaleonis.Win32.Filesystem.Path.GetExtension(arg.FilePath);


            // Despite its name, parentDirectory holds the extension, so "report" yields "" and is
            // rejected as having no extension.
            if (string.IsNullOrEmpty(parentDirectory))
            {
                throw new BreakException(EnumHelper.GetDescription(FileUploadStatus.HaveNoExetention));
            }

            Alphaleonis.Win32.Filesystem.FileInfo info = new Alphaleonis.Win32.Filesystem.FileInfo(arg.FilePath);

            // The existence and size checks read the file system once through this FileInfo, so
            // they describe the file at the moment of the check.
            if (!info.Exists)
            {
                throw new BreakException("本地文件不存在，请重新上传");
            }

            //判断本地条目的文件大小应小于100GB
            if (info.Length > UploadSizeLimit)
            {
                throw new BreakException(EnumHelper.GetDescription(FileUploadStatus.FileSizeTooBig));
            }

            // The readability test is delegated to Util.Doc.canReadFile; a false result is
            // reported as the file being in use.
            if (!Util.Doc.canReadFile(info.FullName))
            {
                throw new BreakException("文件被占用，请关闭文件后继续上传");
            }
        }

        /// <summary>
        /// Only the exact string "GlobalChat" picks the chat path; null or any other value goes to
        /// the database path. Exists uses a looser test (any non-empty GlobalChat).
        /// </summary>
        internal UploadFrontEndFileArgs CallbackOnFinished(UploadFrontEndFileArgs originalInfo, OssAuthorization authorization, UploadLocalFileArgs uploadArgs, UploadOssArgs ossArgs)
        {
            if (originalInfo.GlobalChat == "GlobalChat")
            {
                //globalchat没有数据库记录
                return GlobalChatUploadCallBack(originalInfo, authorization, uploadArgs, ossArgs);
            }
            else
            {
                //除了globalchat外,上传完成后需要进行数据库的完整信息插入.
                return NormalUploadCallback(originalInfo, uploadArgs, ossArgs);
            }
        }

        /// <summary>
        /// Fills a GloabalChatUploadFile with name, size, object name, MD5 and image size, then
        /// returns the incoming info unchanged.
        /// </summary>
        private UploadFrontEndFileArgs GlobalChatUploadCallBack(UploadFrontEndFileArgs info, OssAuthorization authorization, UploadLocalFileArgs uploadArgs, UploadOssArgs ossArgs)
        {
            GloabalChatUploadFile globalChatfileInfo = new GloabalChatUploadFile();
            globalChatfileInfo.filename = info.FileName;
            globalChatfileInfo.filesize = info.FileSize;
            globalChatfileInfo.webstr = info.webstr;
            globalChatfileInfo.objectname = ossArgs.ObjectName;
            globalChatfileInfo.filemd5 = uploadArgs.FileMd5;
            try
            {
                // The match is case-sensitive and anywhere in the path, so "a.WEBP" takes the
                // Image.FromStream branch.
                if (info.FilePath.Contains(".webp"))
                {
                    WebPDecoder decoder = new WebPDecoder();
                    int width, height;
                    decoder.GetInfo(info.FilePath, out width, out height);
                    globalChatfileInfo.width = width;
                    globalChatfileInfo.height = height;

                    // When the MIME mapping contains "octet-stream", that text is replaced with
                    // "image/".
                    globalChatfileInfo.contenttype = MimeMapping.GetMimeMapping(info.FilePath).Replace("octet-stream", "image/");
                }
                else
                {
                    using (FileStream fs = new FileStream(info.FilePath, FileMode.Open, FileAccess.Read))
                    {
                        // Any failure to read dimensions, including a non-image file, is swallowed
                        // by the catch below, so width and height keep their defaults and the
                        // callback still returns.
                        using (var fromImage = Image.FromStream(fs))//注意FromImage可能会抛出异常  这个异常需要捕获
                        {
                            globalChatfileInfo.width = fromImage.Width;
                            globalChatfileInfo.height = fromImage.Height;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return info;
        }

        private UploadFrontEndFileArgs NormalUploadCallback(UploadFrontEndFileArgs info, UploadLocalFileArgs localArgs, UploadOssArgs ossArgs)
        {
            // DocSource is a numeric string; Convert.ToInt32 throws on non-numeric text. Personal
            // documents take the direct server call, and everything else goes through the database
            // insert path.
            if (Convert.ToInt32(info.DocSource) == (int)UploadSource.PERSON_DOC)
            {
                //VIP 文件上传
                return UploadFileSwitch(info, localArgs, ossArgs);
            }

            return InsertFileDataSwtich(info, localArgs, ossArgs);
        }

        // 个人文件
        private UploadFrontEndFileArgs UploadFileSwitch(UploadFrontEndFileArgs info, UploadLocalFileArgs localArgs, UploadOssArgs ossArgs)
        {
            try
            {
                CreateEmptyFloderRequestDataPersonArgs fData = new CreateEmptyFloderRequestDataPersonArgs();
                fData.docName = info.FileName;
                fData.docType = int.Parse(info.FileType);
                fData.parentId = info.ParentId;
                fData.docPath = ossArgs.ObjectName;
                fData.docSize = localArgs.FileSize;
                // With no FileDir, the file name itself is sent as the path.
                if (string.IsNullOrEmpty(info.FileDir))
                    fData.filePath = info.FileName;
                else
                    fData.filePath = info.FileDir;

                // The suffix is the text after the last dot, so "a.b.docx" gives "docx", while a
                // name with no dot gives the whole name.
                int index = info.FileName.Split('.').Length - 1;
                fData.docSuffix = info.FileName.Split('.')[index];
                fData.hashcode = localArgs.FileMd5;
                //秒传标识
                fData.uploadWay = info.uploadWay;

                // A missing crmId is sent as "0".
                CreateEmptyFloderRequestPersonArgs request = new CreateEmptyFloderRequestPersonArgs()
                {
                    token = Global.loginout.data.token,
                    loginType = "pc",
                    crmId = Global.loginout.data.userinfo.crmId == null ? "0" : Global.loginout.data.userinfo.crmId,
                    Data = fData
                };

                string url = string.Empty;
                Request req = new Request();
                string status = string.Empty;
                string result = string.Empty;
                url = ConstOperation.DOC_URL + ConstOperation.PERSON_upload;
                result = req.submitRequest(url, request, null, null, 60000, false);//相应报文
                status = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
                string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
                // Any status other than S200 fails the upload. S21022 is reported as insufficient
                // space, and every other status gets the generic retry message.
                if (status != ServerResultStatus.S200)
                {
                    if (status.Equals(ServerResultStatus.S21022))
                    {
                        throw new BreakException("可用空间不足");
                    }
                    else
                    {
                        throw new BreakException("请求服务器失败，请稍后重试。");
                    }
                }
                // A FileType of "0" with InterFacePerson 0 reads the new id from "id"; all other
                // combinations read "docId".
                if (info.FileType.Equals("0") && info.InterFacePerson.Equals(0))
                {
                    string docId = ToolUtils.getJson(datas, "id");
                    info.Id = docId;
                }
                else
                {
                    string docId = ToolUtils.getJson(datas, "docId");
                    info.Id = docId;
                }

                string uploadWay = ToolUtils.getJson(datas, "uploadWay");//上传方式
                string judgeSecondPass = ToolUtils.getJson(datas, "uploadWayIsSuccess");//是否秒传成功

                // The page refresh runs only after a successful status, so a failed request never
                // touches the UI.
                triggerUpdateFrontEndPageHander(datas, info.ParentId, info.DocSource, info.userdata.projectId);
                return info;
            }
            catch (BreakException e)
            {
                Logger.Default.Error("上传回调请求服务器异常", e);
                // The bare throw keeps the original stack trace; both catch blocks only log before
                // letting the caller handle the failure.
                throw;
            }
            catch (Exception e)
            {
                Logger.Default.Error("上传回调请求服务器异常", e);
                throw;
            }
        }

        /// <summary>
        /// 上传成功之后更新条目的ObjectName
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ossArgs"></param>
        internal void UpdateUploadEntity(Guid id, UploadOssArgs ossArgs)
        {
            // A new UploadItem carrying only the id is attached, and then UploadId and ObjectName
            // are set on it. No existing row is read in this method.
            var repository = TransfeFileDBExtension.GetRepository<UploadItem>();
            var entity = new UploadItem(id);
            repository.Attach(entity);
            entity.UploadId = ossArgs.UploadId;
            entity.ObjectName = ossArgs.ObjectName;
            repository.Update(entity);
        }

        /// <summary>
        /// 上传完成之后向前端发出通知。
        /// </summary>
        /// <param name="originalInfo"></param>
        internal void CallBackToFront(UploadFrontEndFileArgs originalInfo, UploadOssArgs ossArgs, UploadLocalFileArgs uploadArgs)
        {
            // Every exception, including those from building the chat info, is swallowed, so this
            // notification can never fail the caller.
            try
            {
                if (originalInfo.GlobalChat == "GlobalChat")
                {
                    GloabalChatUploadFile globalChatfileInfo = new GloabalChatUploadFile();
                    globalChatfileInfo.filename = originalInfo.FileName;
                    globalChatfileInfo.filesize = originalInfo.FileSize;
                    globalChatfileInfo.webstr = originalInfo.webstr;
                    globalChatfileInfo.objectname = ossArgs.ObjectName;
                    globalChatfileInfo.filemd5 = uploadArgs.FileMd5;
                    try
                    {
                        if (originalInfo.FilePath.Contains(".webp"))
                        {
                            WebPDecoder decoder = new WebPDecoder();
                            int width, height;
                            decoder.GetInfo(originalInfo.FilePath, out width, out height);
                            globalChatfileInfo.width = width;
                            globalChatfileInfo.height = height;

                            globalChatfileInfo.contenttype = MimeMapping.GetMimeMapping(originalInfo.FilePath).Replace("octet-stream", "image/");
                        }
                        else
                        {
                            using (FileStream fs = new FileStream(originalInfo.FilePath, FileMode.Open, FileAccess.Read))
                            {
                                using (var fromImage = Image.FromStream(fs))//注意FromImage可能会抛出异常  这个异常需要捕获
                                {
                                    globalChatfileInfo.width = fromImage.Width;
                                    globalChatfileInfo.height = fromImage.Height;
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Covers both the non-webp branch and a failed webp read: the content type
                    // falls back to the plain MIME mapping of the path.
                    if (String.IsNullOrEmpty(globalChatfileInfo.contenttype))
                    {
                        globalChatfileInfo.contenttype = MimeMapping.GetMimeMapping(originalInfo.FilePath);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 检查文件夹的存在性。
        /// </summary>
        /// <param name="originalInfo"></param>
        internal void CheckFolderIsExist(UploadFrontEndFileArgs originalInfo)
        {
            string fileId = originalInfo.ParentId;
            Request req = new Request();
            Dictionary<string, object> postDic = new Dictionary<string, object>();
            // The token travels in the query string rather than in the posted FolderIsExistArgs.
            string tempPara = "?token=" + ConstOperation.ParaTokenValue;
            string url = null;
            string urlFlag = null;
            // Only sources "0", "1", "2" and "8" have an endpoint. For any other value urlFlag
            // stays null, which concatenates as empty, so the request goes to DOC_URL plus the
            // token alone.
            switch (originalInfo.DocSource)
            {
                case "0":
                    urlFlag = "/doc/project/queryFolderIsExist";
                    break;
                case "1":
                    urlFlag = "/doc/paper/queryFolderIsExist";
                    break;
                case "2":
                    urlFlag = "/doc/crm/queryFolderIsExist";
                    break;
                case "8":
                    urlFlag = "/disk/queryFolderIsExist";
                    break;
            }
            url = ConstOperation.DOC_URL + urlFlag + tempPara;
            FolderIsExistArgs data = new FolderIsExistArgs(fileId);
            string result = req.submitRequest(url, data, null, null, 60000, false);
            string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
            // "enable" is read from the top-level response, not from the data field.
            string isExist = ToolUtils.getJson(result, "enable");

            // Anything other than exactly "true", including an empty or missing value, is treated
            // as a deleted folder.
            if (isExist != "true")
            {
                throw new BreakException("目标文件夹已经被删除，请重新上传");
            }
        }




        private UploadFrontEndFileArgs InsertFileDataSwtich(UploadFrontEndFileArgs info, UploadLocalFileArgs uploadArgs, UploadOssArgs ossArgs)
        {
            //除VIP传统的上传之外,都会插入数据库信息.
            InsertFileInfoArgs args = InsertFileInfoArgs.GetInsertFileInfoArgs(info, ossArgs.ObjectName, uploadArgs.FileMd5, uploadArgs.FileSize);
            UpdateDataBaseInfo updateDataBase = new UpdateDataBaseInfo();
            string fileId = null;
            string rfsId = null;
            // Besides the status code, the insert returns the new fileId and rfsId through the ref
            // arguments; both are used by the next server call.
            int insertFileInfoResult = updateDataBase.NewInsertFileInfoDataBase(args, ref fileId, ref rfsId);

            // A result of 1 means the request failed.
            if (insertFileInfoResult.Equals(1))
            {
                throw new BreakException("请求服务器失败，请稍后重试。");
            }

            // These three codes are all reported as the parent folder being deleted.
            if (insertFileInfoResult.Equals(-50000) || insertFileInfoResult.Equals(-50019) || insertFileInfoResult.Equals(-50020))
            {
                throw new BreakException("当前上传文件/文件夹所在的上级目录正在被删除");
            }

            // Non-CRM sources go on to the version/rename request, whose failure message is taken
            // from its response's data field. CRM files use their own insert call.
            if (int.Parse(info.DocSource) != Convert.ToInt32((int)UploadSource.Crm_DOC))
            {
                Result resultInfo = InsertUploadNewVerRenameInfo(rfsId, fileId, info, ossArgs);
                if (!resultInfo.State)
                {
                    //此处需要解释详细的异常，方便后面的排查。
                    throw new BreakException(ToolUtils.getJson(resultInfo.Msg, ConstOperation.KeyOfDatas));
                }
                else if (resultInfo.insertVersionIsLock)
                {
                    // A successful response can still report a server-side lock, and that lock
                    // also fails the upload.
                    throw new BreakException("云端已经上锁，无法更新版本");
                }
            }
            else
            {
                bool flag = InsertCrmFileInfoDatabase(rfsId, fileId, info);
                if (!flag)
                {
                    throw new BreakException("请求服务器失败，请稍后重试。");
                }
            }

            return info;
        }

        //purpose : 客户端请求服务器同步版本信息
        public bool InsertCrmFileInfoDatabase(string rfsId, string fileId, UploadFrontEndFileArgs info)
        {
            InsertCrmFileInfoRequestArgs data = InsertCrmFileInfoRequestArgs.GetInsertCrmFileInfoRequestArgs(rfsId, fileId, info);

            Request req = new Request();

            string url = ConstOperation.DOC_URL + ConstOperation.Crm_Insert_Url;
            // Unlike the personal upload call, this request passes true as the last argument.
            string result = req.submitRequest(url, data, null, null, 60000, true);
            var code = ToolUtils.getJson(result, "code");
            var datas = ToolUtils.getJson(result, "data");

            // The page refresh runs before the code is checked, so it happens even when this
            // method returns false.
            triggerUpdateFrontEndPageHander(datas, info.ParentId, info.DocSource, info.userdata.projectId);

            // Only code "0" counts as success; int.Parse throws if the code is missing or
            // non-numeric.
            return int.Parse(code) == 0;
        }

        public Result InsertUploadNewVerRenameInfo(string rfsId, string fileId, UploadFrontEndFileArgs info, UploadOssArgs ossArgs)
        {
            string uploadWay = info.uploadWay;
            //请求服务器响应之后的结果赋值给JsonDatas！！
            string JsonDatas = string.Empty;
            // The builder fills JsonDatas through the ref argument, and that text is sent along
            // with the request arguments.
            UploadNewVerRenameRequestArgs reqArgs = UploadNewVerRenameRequestArgs.GetUploadNewRenameRequestArgs(rfsId, ref JsonDatas, fileId, info, ossArgs.ObjectName);

            // The caller's uploadWay overrides whatever the builder set, but only when both the
            // request and its data object exist.
            if (reqArgs != null && reqArgs.NewVerRenameRequestDataArgs != null)
                reqArgs.NewVerRenameRequestDataArgs.uploadWay = uploadWay;

            //向客户端客户端请求服务器同步版本
            UpdateDataBaseInfo updateDB = new UpdateDataBaseInfo();
            Result result = updateDB.InsertUploadNewVerRenameInfo(reqArgs, JsonDatas);

            //获取新更新文件的文件Id
            string resultSuccess = ToolUtils.getJson(result.Msg, ConstOperation.KeyOfStatus);
            // Status "0" is success. On any other status, result is returned as-is and info is
            // left unchanged.
            if (resultSuccess == "0")
            {
                string datas = ToolUtils.getJson(result.Msg, ConstOperation.KeyOfDatas);

                //轮询需要该Id.
                FileBusinessInfos extraInfo = info.FileBusinessInfos;
                //先取轮询相关的Id!!
                string pollId = (extraInfo != null && !string.IsNullOrWhiteSpace(extraInfo.Id)) ? extraInfo.Id : ToolUtils.getJson(datas, "id");
                string updatedName = ToolUtils.getJson(datas, "docName");
                // The server may return a different docName, for example after a rename, and info
                // then carries that name back to the caller.
                if (!string.IsNullOrEmpty(updatedName))
                {
                    info.FileName = updatedName;
                }

                info.Id = pollId;
                uploadWay = ToolUtils.getJson(datas, "uploadWay"); //1分片上传 //2图片上传
                string judgeSecondPass = ToolUtils.getJson(datas, "uploadWayIsSuccess");//是否秒传
                result.insertVersionIsLock = Convert.ToBoolean(ToolUtils.getJson(datas, "insertVersionIsLock"));

                // The page refreshes for a part upload ("1") that was not instant, or for any
                // instant upload. A single call refreshes at most once, and uploadWay "2" without
                // an instant upload does not refresh.
                if (uploadWay.Equals("1") && judgeSecondPass.ToLower() == "false")
                {
                    triggerUpdateFrontEndPageHander(datas, info.ParentId, info.DocSource, info.userdata.projectId);
                }
                if (judgeSecondPass.ToLower() == "true")
                {
                    triggerUpdateFrontEndPageHander(datas, info.ParentId, info.DocSource, info.userdata.projectId);
                }
            }

            return result;
        }

        /// <summary>
        /// 进行文件信息插入之后的响应操作(触发前端页面的更新);
        /// </summary>
        /// <param name="datas"></param>
        /// <param name="parentId"></param>
        /// <param name="docSource"></param>
        /// <param name="projectId"></param>
        private void triggerUpdateFrontEndPageHander(string datas, string parentId, string docSource, string projectId)
        {
            try
            {
                // Every error in this method is logged and swallowed, so a UI refresh problem
                // never fails an upload that already finished on the server.
                FrmMain main = FrmMain.GetInstance();
                string orgId = ToolUtils.getJson(datas, "orgId");
                System.Windows.Forms.Form curent = Global.GetCurrentForm(orgId, projectId);

                if (datas != null)
                {
                    // Only sources 0 and 1 can add a folder node to the tree. That happens when
                    // the server reports "uploadDirYes" as true, and the node uses the returned
                    // parentInfo.
                    if (int.Parse(docSource).Equals(1) || int.Parse(docSource).Equals(0))
                    {
                        if (ToolUtils.getJson(datas, "uploadDirYes").ToLower() == "true")
                        {
                            string parentInfo = ToolUtils.getJson(datas, "parentInfo");

                            main.cstoinsertTreeNode(parentId, parentInfo, curent);
                        }
                    }
                    // For every non-null datas, the new entry is added to the current form's list.
                    main.cstofront_addData(int.Parse(docSource), datas, curent);
                    Console.WriteLine(datas);
                }
            }
            catch (Exception e)
            {
                Logger.Default.Error("上传完成，回调前端过程出现异常失败。", e);
            }
        }

        #region private method
        internal OssClient CreateClient(OssAuthorization authorization)
        {
            //代理
            ClientConfiguration config = new ClientConfiguration();
            // Proxy settings apply only when the proxy is switched on. Credentials are set only
            // for a non-empty proxy name.
            if (FrmProxy.isOpenProxy)
            {
                config.ProxyHost = Global.proxy.Address.Host;
                config.ProxyPort = Global.proxy.Address.Port;
                if (FrmProxy.Proxy_Name.Length > 0)
                {
                    config.ProxyUserName = FrmProxy.Proxy_Name;
                    config.ProxyPassword = FrmProxy.Proxy_Password;
                }
            }

            // The client uses temporary credentials: the key pair together with the security token
            // from the authorization.
            return new OssClient(authorization.Endpoint, authorization.AccessKeyId, authorization.AccessKeySecret, authorization.SecurityToken, config);
        }

        internal void MergeOssParts(OssClient client, OssAuthorization authorization, UploadOssArgs ossArgs, List<PartETag> tags)
        {
            //完成上传
            CompleteMultipartUploadRequest completeMultipartUploadRequest =
                new CompleteMultipartUploadRequest(authorization.BucketName, ossArgs.ObjectName, ossArgs.UploadId);

            // Tags go in list order: parts found on the server first, then parts sent in this run.
            tags.ForEach(tag => completeMultipartUploadRequest.PartETags.Add(tag));
            try
            {
                CompleteMultipartUploadResult response = client.CompleteMultipartUpload(completeMultipartUploadRequest);
            }
            catch (OssException ex)
            {
                // 分片完结时的特殊场景处理，避免由于调接口失败导致的任务失败.
                // 此场景需要二次调用客户端的DoesObjectExist方法检验文件在服务端是否已经存在。
                if (ex.ErrorCode == OssErrorCode.NoSuchUpload &&
                    client.DoesObjectExist(authorization.BucketName, ossArgs.ObjectName))
                {
                    Logger.Default.Debug("出现NoSuchUpload Oss异常,但是检测BucketName" + authorization.BucketName + " ObjectName" + ossArgs.ObjectName + "  确认分片已合并完毕. ");

                    return;
                }
                //文件有可能已经存在.
                throw new RetryFromStartException($"出现NoSuchUpload Oss异常,但是检测BucketName{authorization.BucketName} ObjectName{ossArgs.ObjectName} 未通过,即将重试。 ", ex);
            }
        }

        internal List<PartETag> UploadMultiPartAsync(OssClient client, UploadLocalFileArgs uploadArgs, OssAuthorization authorization, UploadOssArgs ossArgs, IProgress<long> progressReport = null, System.Threading.CancellationTokenSource cts = null)
        {
            // Needs PartCount and FileSize from CalcAndCheck and UploadId from GetOssArgs. Despite
            // the name, the method runs synchronously on the calling thread.
            List<PartETag> partETags = new List<PartETag>();

            cts.Token.ThrowIfCancellationRequested();
            List<PartETag> tranferedParts = GetTrasferedPartList(client, authorization, ossArgs);

            partETags.AddRange(tranferedParts);

            using (FileStream fs = Alphaleonis.Win32.Filesystem.File.Open(uploadArgs.FilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Resumes after the parts already on the server: every part index is walked and
                // the listed parts are skipped, so gaps are filled. The listed tags are kept in
                // the returned list, so the merge sees every part.
                for (int i = 0; i < uploadArgs.PartCount; i++)
                {
                    // Part numbers start at 1 while i starts at 0. Each index scans the listed
                    // parts, so a part already stored is never re-sent.
                    if (tranferedParts.Any(x => x.PartNumber == i + 1)) continue;
                    Logger.Default.Debug($"上传任务{uploadArgs.FileName} 开始上传第{i + 1}分片 总计{uploadArgs.PartCount}个");
                    cts.Token.ThrowIfCancellationRequested();
                    // partSize is long, so the offset is computed in long arithmetic and does not
                    // overflow for large files.
                    long startPos = i * partSize;
                    fs.Seek(startPos, SeekOrigin.Begin);
                    // The last part takes the remainder: for a 25 MiB file, i = 2 gives startPos
                    // 20971520 and a size of 5242880 bytes.
                    long size = partSize < uploadArgs.FileSize - startPos ? partSize : uploadArgs.FileSize - startPos;
                    string md5 = OssUtils.ComputeContentMd5(fs, size);//阻塞线程
                    // Computing the MD5 reads size bytes and moves the stream forward. Without
                    // this second seek, the part would be sent from the wrong offset.
                    fs.Seek(startPos, SeekOrigin.Begin);
                    //响应取消事件
                    UploadPartRequest request = new UploadPartRequest(authorization.BucketName, ossArgs.ObjectName, ossArgs.UploadId)
                    {
                        InputStream = fs,
                        PartSize = size,
                        PartNumber = i + 1,
                        Md5Digest = md5
                    };

                    cts.Token.ThrowIfCancellationRequested();
                    // Throwing inside the progress callback aborts a part mid-transfer. The
                    // reported value is a file offset: 1 MiB into part 3 gives 20971520 + 1048576
                    // = 22020096. Skipped parts report nothing.
                    request.StreamTransferProgress += (object s, StreamTransferProgressArgs e) =>
                    {
                        cts.Token.ThrowIfCancellationRequested();
                        progressReport?.Report(startPos + e.TransferredBytes);
                    };

                    UploadPartResult response = client.UploadPart(request);
                    // A response without a PartETag adds nothing, so the merge sees one fewer tag.
                    if (response?.PartETag != null) { partETags.Add(response.PartETag); }

                    Logger.Default.Debug($"上传任务{uploadArgs.FileName} 结束上传第{i + 1}分片 总计{uploadArgs.PartCount}个");
                }
            }

            return partETags;
        }

        internal UploadOssArgs GetOssArgs(OssClient client, OssAuthorization authorization, UploadLocalFileArgs uploadArgs)
        {
            // The object name comes from the server for the file type set by CalcAndCheck, so
            // CalcAndCheck must run first.
            string filePath = GetUploadFileUrl(uploadArgs.FileType);
            InitiateMultipartUploadRequest initiateRequest = new InitiateMultipartUploadRequest(authorization.BucketName, filePath);
            InitiateMultipartUploadResult initResult = client.InitiateMultipartUpload(initiateRequest);

            // A missing upload id throws at once, before any part is sent.
            return new UploadOssArgs() { UploadId = initResult?.UploadId ?? throw new Exception(), ObjectName = filePath };
        }

        private List<PartETag> GetTrasferedPartList(OssClient client, OssAuthorization authorization, UploadOssArgs args)
        {
            List<PartETag> partETags = new List<PartETag>();
            PartListing parts = null;
            // Listing starts at marker 0 and moves to NextPartNumberMarker until the response is
            // no longer truncated, so every stored part is collected across pages.
            int nextMarker = 0;
            do
            {
                ListPartsRequest listPartsRequest = new ListPartsRequest(authorization.BucketName, args.ObjectName, args.UploadId) { PartNumberMarker = nextMarker };
                // 罗列出曾经上传的分块
                parts = client.ListParts(listPartsRequest);

                IEnumerable<Part> tags = parts.Parts;
                foreach (Part tag in tags)
                {
                    // Each tag keeps its number, ETag, CRC64 and size, so it can go straight into
                    // the merge request.
                    partETags.Add(new PartETag(tag.PartNumber, tag.ETag, tag.PartETag.Crc64, tag.Size));
                }

                nextMarker = parts.NextPartNumberMarker;
            }
            while (parts.IsTruncated);
            return partETags;
        }

        internal void CalcAndCheck(UploadLocalFileArgs args, System.Threading.CancellationToken token)
        {
            long fileSize = Util.Doc.GetFileSize(args.FilePath);
            long partCount = GetPartCount(fileSize);
            // The whole file is hashed on this thread. An empty result returns before any field of
            // args is changed.
            string fileMd5 = HashFileUtilByte.GetFileMD5(args.FilePath, token);//阻塞线程

            if (fileMd5 == string.Empty) { return; }

            string pathMd5 = ToolUtils.MD5Encode(args.FilePath);
            // This value combines the content hash with the path hash, so the same content at two
            // paths gives two different values.
            string pathMd5Md5 = ToolUtils.MD5Encode(fileMd5 + pathMd5);
            string fileType = Util.Doc.getDocType(args.FilePath);
            DateTime lastWriteTime = new Alphaleonis.Win32.Filesystem.FileInfo(args.FilePath).LastWriteTime;

            // Any change in LastWriteTime rejects the file, so the caller must have stored it
            // beforehand. A hash difference counts only when both hashes are known and neither is
            // "0".
            if (args.LastWriteTime != lastWriteTime
                || (args.FileMd5 != null && args.FileMd5 != "0" && fileMd5 != "0" && args.FileMd5 != fileMd5))
            {
                throw new BreakException("文件内容变更，请重新上传");
            }

            // args is updated only after both checks pass, so a rejected file leaves the earlier
            // values in place.
            args.PartCount = partCount;
            args.FileMd5 = fileMd5;
            args.FileSize = fileSize;
            args.PathMd5 = pathMd5Md5;
            args.FileType = fileType;
        }

        private long GetPartCount(long fileSize)
        {
            long partCount = 0;
            // This is ceiling division: 25 MiB gives 2 full parts plus a remainder, so 3 parts. An
            // empty file gives 0, so no part is sent.
            partCount = fileSize / partSize;
            if ((fileSize % partSize) != 0)
            {
                partCount++;
            }

            return partCount;
        }

        internal string Exists(UploadFrontEndFileArgs arg, string fileMd5)
        {
            string isExist = null;
            // Chat uploads look up the hash in the chat service and get back its ossUrl. Other
            // uploads use the document hash endpoint and get back its data field.
            if (!String.IsNullOrEmpty(arg.GlobalChat))
            {
                isExist = FileIsExists(fileMd5);
            }
            else
            {
                isExist = FileIsExists(fileMd5, arg.userdata);
            }

            return isExist;
        }

        private string FileIsExists(string fileMd5, UserDataInfo info)  //文件是否存在
        {
            string jsondata = string.Empty;
            // The hash is appended as the last path segment of a GET request.
            string url = string.Format(ConstOperation.DOC_URL + fileIsExistPartUrl + "/" + fileMd5);
            Request req = new Request();
            BaseInputArgs data = new BaseInputArgs()
            {
                userdata = info,
            };
            string result = req.submitRequest(url, data, null, Request.GET, 60000, true);//相应报文;
            if (req.isSuccess(result))
            {
                jsondata = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
            }
            // An empty string means the request failed or nothing was found; callers cannot tell
            // these apart.
            return jsondata;
        }

        private string FileIsExists(string filemd5)  //文件是否存在
        {
            string jsondata = string.Empty;
            string url = ConstOperation.DOC_URL + "/im/chat/file/queryChatFileByHash";
            Request req = new Request();
            GlobalChatSendFileInputArgs data = new GlobalChatSendFileInputArgs()
            {
                data = new DataContent()
                {
                    hashCode = filemd5
                }
            };
            string result = req.submitRequest(url, data, null, null, 60000, false);//相应报文;
            if (req.isSuccess(result))
            {
                GlobalChatSendFileOuttArgs loginResult = JsonConvert.DeserializeObject<GlobalChatSendFileOuttArgs>(result);
                // A response without data leaves the result empty.
                if (loginResult != null && loginResult.data != null)
                    jsondata = loginResult.data.ossUrl;
            }
            return jsondata;
        }

        private string GetUploadFileUrl(string fileType)
        {
            fileType = "?fileType=" + fileType;
            string url = ConstOperation.DOC_URL + fileUploadPartUrl + fileType;
            string path = null;
            Request req = new Request();
            string result = req.submitRequest(url, null, null, null, 60000, true);
            // The request helper returns this literal text on a network failure, so it has to be
            // checked before any JSON is read.
            if (result == "网络异常")
            {
                throw new Exception();
            }

            string status = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
            string datas = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);
            // Only status "0" yields a path; any other status throws a plain Exception.
            if (status == "0")
            {
                path = ToolUtils.getJson(datas, "path");
                return path;
            }
            else
            {
                throw new Exception();
            }
        }
        #endregion
        //用于记录插入数据到版任意文件类型本
        public class Result
        {
            public bool State { get; set; }
            public string Msg { get; set; }

            public bool insertVersionIsLock { get; set; } = false;

            /// <summary>
            /// 99999 is the default until something sets code.
            /// </summary>
            public int code { get; set; } = 99999;
        }
    }
}
