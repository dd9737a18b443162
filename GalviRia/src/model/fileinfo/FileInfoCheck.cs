/*
 * Queries a document server about one file and keeps the reply in public fields for later lock and
 * existence checks. The constructor picks an endpoint from the source value, sends the request at
 * once, and fills the fields from the JSON status and data. The person-doc source sends rfsId and
 * keeps only a download path. Every other source sends FileId, stores the data object with a
 * "source" key added, and reads the lock, delFlag and docVersionNumber from it. The query methods
 * below only read what the constructor stored and never call the server again.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.Module.filetrans.OnlineEditing;
using GalviRia.Util;
using PririVio.Model;
using PririVio.Utils;
using System;

namespace GalviRia.model.fileinfo
{
    /// <summary>
    /// Each instance reflects one server reply taken at construction, so a new instance is needed
    /// to see later changes on the server.
    /// </summary>
    public class FileInfoCheck
    {
        /// <summary>
        /// 存储信息ID和路径信息
        /// key：fileLocalPath
        /// </summary>
        public string datas = "";

        /// <summary>
        /// 解锁信息
        /// </summary>
        public string lockInfo = "";

        /// <summary>
        /// 文件信息
        /// </summary>
        public string fileInfo = "";

        /// <summary>
        /// 判断文件夹或文件是否存在
        /// </summary>
        public bool isExistInfo = false;

        /// <summary>
        /// 是否为网络错误 true为是  
        /// </summary>
        public bool NetIsError = false;
        /// <summary>
        /// 网络错误返回的真实路径
        /// </summary>
        public string DownPath = string.Empty;
        /// <summary>
        /// Filled only on the non-person path when the status equals S200; on every other path it
        /// stays empty.
        /// </summary>
        public string docVersionNumber = string.Empty;
        /// <summary>
        /// Compares source with the integer values of UploadSource members, so callers pass the
        /// enum value already converted to int.
        /// </summary>
        public FileInfoCheck(string fileId, int source, UserDataInfo userData)
        {
            string url = ConstOperation.DOC_URL;
            Request r = new Request();
            string result = string.Empty;
            // The person-doc branch uses its own request types, which carry rfsId instead of
            // FileId.
            if (source == Convert.ToInt32(UploadSource.PERSON_DOC))
            {
                url += ConstOperation.PersonNetDiskDowload;
                CheckLockedFileInfoOfDirPerRequestDataArgs dataArgs = new CheckLockedFileInfoOfDirPerRequestDataArgs()
                {
                    rfsId = fileId
                };
                var args = new CheckLockedFileInfoOfDirPerRequestArgs()
                {
                    Token = ConstOperation.ParaTokenValue,
                    loginType = ConstOperation.loginType,
                    UserId = userData.userId,
                    userdata = userData,
                    Data = dataArgs
                };
                result = r.submitRequest(url, args);
                // The status is read as a string and compared with the ServerResultStatus
                // constants; any value other than S200 or S301 falls to the last else.
                string status = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
                if (ServerResultStatus.S200.Equals(status))
                {
                    // This local variable shadows the datas field, so the field is left as it was
                    // and only DownPath and isExistInfo change here.
                    string datas = ToolUtils.getJson(result, "data");
                    DownPath = ToolUtils.getJson(datas, "path");
                    isExistInfo = true;
                }
                else if (ServerResultStatus.S301.Equals(status))
                {
                    // NetIsError is set only for S301, so callers can tell this reply apart from
                    // other failures, which leave it false.
                    NetIsError = true;
                    this.datas = "";
                    lockInfo = "";
                    isExistInfo = false;
                }
                else
                {
                    this.datas = "";
                    lockInfo = "";
                    isExistInfo = false;
                }
            }
            else
            {
                // Picks the endpoint: Crm_DOC gets Get_Crem_File, source 0 gets Get_File, and any
                // other value gets Get_Paper_File; for example, source 0 gives DOC_URL + Get_File.
                if (source == Convert.ToInt32(UploadSource.Crm_DOC))
                {
                    url += ConstOperation.Get_Crem_File;
                }
                else
                {
                    url += source == 0 ? ConstOperation.Get_File : ConstOperation.Get_Paper_File;
                }
                CheckLockedFileInfoOfDirRequestDataArgs dataArgs = new CheckLockedFileInfoOfDirRequestDataArgs()
                {
                    FileId = fileId
                };
                var args = new CheckLockedFileInfoOfDirRequestArgs()
                {
                    Token = ConstOperation.ParaTokenValue,
                    loginType = ConstOperation.loginType,
                    UserId = userData.userId,
                    userdata = userData,
                    Data = dataArgs
                };
                result = r.submitRequest(url, args);
                string status = ToolUtils.getJson(result, ConstOperation.KeyOfStatus);
                if (ServerResultStatus.S200.Equals(status))
                {
                    //文档信息

                    fileInfo = ToolUtils.getJson(result, ConstOperation.KeyOfDatas);

                    // JObject.Parse throws if the data is not a JSON object, and Add throws if a
                    // "source" key already exists; the constructor has no catch, so either
                    // exception reaches the caller.
                    JObject m = Newtonsoft.Json.Linq.JObject.Parse(fileInfo);
                    m.Add("source", source);
                    fileInfo = Newtonsoft.Json.JsonConvert.SerializeObject(m);

                    // The lock value is read from the re-serialized text, which also holds the
                    // added source key.
                    lockInfo = ToolUtils.getJson(fileInfo, "lock");
                    var delFlag = ToolUtils.getJson(fileInfo, "delFlag");
                    docVersionNumber = ToolUtils.getJson(fileInfo, "docVersionNumber");
                    // Only the exact string "0" counts as present; any other delFlag, including a
                    // missing one, leaves isExistInfo false.
                    if ("0".Equals(delFlag))
                    {

                        isExistInfo = true;
                    }
                    else
                    {
                        isExistInfo = false;
                    }
                }
                else if (ServerResultStatus.S301.Equals(status))
                {
                    NetIsError = true;
                    this.datas = "";
                    lockInfo = "";
                    isExistInfo = false;
                }
                else
                {
                    this.datas = "";
                    lockInfo = "";
                    isExistInfo = false;
                }
            }
        }

        /// <summary>
        /// 判断是否有锁
        /// </summary>
        /// <returns>true表示已加锁;</returns>
        public bool hasLock()
        {

            // Any non-empty lockInfo counts as a lock, whatever its content.
            if (string.IsNullOrEmpty(lockInfo))
                return false;
            else
                return true;
        }

        /// <summary>
        /// 判断锁是否为本人加锁
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>true表示本人加锁</returns>
        public bool isLockBySelf(string userId)
        {
            if (hasLock())
            {
                // Parses lockInfo and compares its userId with an exact, case-sensitive string
                // match.
                JObject looj = ToolUtils.getJsonObj(lockInfo);
                String id = looj["userId"].ToString();
                if (id.Equals(userId))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 判断锁是否异常
        /// </summary>
        /// <returns>true异常;</returns>
        public bool IsExceptionLock()
        {
            if (hasLock())
            {
                JObject looj = ToolUtils.getJsonObj(lockInfo);
                // Only an exceptionFlag whose text is exactly "1" counts as an exception lock.
                String id = looj["exceptionFlag"].ToString();
                if (id.Equals("1"))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 获取目录或文件信息
        /// </summary>
        /// <returns>文件信息，无信息时为null</returns>
        public JObject getFileInfo()
        {
            JObject json = null;
            // Returns null when fileInfo is empty, which is the case for the person-doc branch and
            // for every failed reply.
            if (!"".Equals(fileInfo))
            {
                json = ToolUtils.getJsonObj(fileInfo);
            }
            return json;
        }

        /// <summary>
        /// 判断文件或目录是否存在
        /// </summary>
        /// <returns>
        ///  true表示文件或目录存在;
        /// </returns>
        public bool isExistDirOrDoc()
        {
            return isExistInfo;
        }



        /// <summary>
        /// 获取目录或文件解锁信息
        /// </summary>
        /// <returns>目录或文件解锁信息</returns>
        public String getLockInfo()
        {
            return lockInfo;
        }

        /// <summary>
        /// 获取加锁人名称
        /// </summary>
        public String getLockName()
        {
            string result = "";
            // lockUserName is read from the top level of fileInfo, not from lockInfo.
            if (!string.IsNullOrEmpty(fileInfo))
            {
                result = ToolUtils.getJson(fileInfo, "lockUserName");
            }
            return result;
        }

    }
}
