/*
 * Performs the edit-permission checks as a chain of handlers linked with setNext, each returning a
 * Result and filling its part of a caller-supplied objArgs array of at least seven slots.
 * FileCheckedBase parses the file JSON once per instance and precomputes the editing key and the
 * local edit-copy path. FileEditNameCheck fills slots 0, 1, 3, 5 and 6 and checks the name and
 * path. FileOnlineEdit tracks files in editing in the static ModifyFileLifeDic shared by all
 * instances. FileLockEdit checks server status and locks and fills slots 2 and 4, and it never
 * forwards to a further handler.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.model.fileinfo;
using GalviRia.Util;
using PririVio.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GalviRia.ExceptionFileTable
{
    /// <summary>
    /// Defaults to success with an empty message; a check that refuses sets result to false and
    /// puts the user-facing text in Msg.
    /// </summary>
    public class Result
    {
        public bool result { get; set; } = true;

        public string Msg { get; set; } = string.Empty;

        public Result() { }
    }
    public abstract class FileCheckedBase
    {
        public abstract Result FileRequest(ref object[] objArgs);

        #region 属性
        public string Symbol { get; set; } = "-";
        public JObject FileJson { get; set; }
        public string docId { get; set; }

        public string fileName { get; set; }
        public string file_id { get; set; }

        public string rsfid { get; set; }

        public string xbType { get; set; }

        public int source { get; set; }

        public string isXBPermissions { get; set; }

        public string filePath { get; set; }

        public string modifyFileLifeId { get; set; }

        public UserDataInfo userDataInfo { get; set; }
        /// <summary>
        /// Static, so shared by every handler instance. Keys are modifyFileLifeId and values the
        /// edit-copy filePath; a key with a non-empty value is treated as a file already being
        /// edited.
        /// </summary>
        public static ConcurrentDictionary<string, string> ModifyFileLifeDic = new ConcurrentDictionary<string, string>();
        #endregion

        public object[] objArgs = new object[7];
        public FileCheckedBase(string FileMsg)
        {
            FileJson = ToolUtils.getJsonObj(FileMsg);
            docId = FileJson["docId"].ToString();

            fileName = FileJson["docName"].ToString();
            file_id = FileJson["id"].ToString();
            rsfid = FileJson["rfsId"].ToString();
            source = int.Parse(FileJson["source"].ToString());
            xbType = FileJson["xbType"] == null ? (0).ToString() : ((int)FileJson["xbType"]).ToString();
            isXBPermissions = FileJson["isXBPermissions"] == null ? (0).ToString() : ((int)FileJson["isXBPermissions"]).ToString();
            userDataInfo = JsonConvert.DeserializeObject<UserDataInfo>(FileJson["userdata"].ToString());

            // Example: orgId 5, projectId 12, id 300, docId 7 gives "5-12-300-7", the same key
            // format FileEditChecked and ExceptionFileHandle use.
            modifyFileLifeId = userDataInfo.orgId + Symbol + userDataInfo.projectId + Symbol + file_id + Symbol + docId;

            StringBuilder csb = new StringBuilder();
            // The folder name is crmId-userId-orgId-projectId-docId, in the same argument order
            // ExceptionFileHandle passes to RdflagPath.
            csb.Append(Global.loginout.data.userinfo.crmId).Append(Symbol).Append(userDataInfo.userId).Append(Symbol).Append(userDataInfo.orgId).Append(Symbol).Append(userDataInfo.projectId).Append(Symbol).Append(docId);
            string CachePath = Global.getBufferPath(ConstOperation.file + "\\" + ConstOperation.content) + "\\" + csb.ToString();
            // The name is prefixed before filePath is built, so both the invalid-character test
            // and the path-length test see the prefixed name.
            fileName = "智慧云编辑" + fileName.Trim();
            filePath = Path.Combine(CachePath, fileName);
        }

        /// <summary>
        /// A null Next ends the chain, and the current handler's own Result is returned.
        /// </summary>
        private FileCheckedBase Next;

        public void setNext(FileCheckedBase next)
        {
            Next = next;
        }

        public FileCheckedBase getNext()
        {
            return Next;
        }

    }



    //特殊字符校验
    public class FileEditNameCheck : FileCheckedBase
    {
        public FileEditNameCheck(string FileMsg) : base(FileMsg)
        { }

        /// <summary>
        /// Writes its slots before checking, so they are filled even when this check refuses; an
        /// invalid character is any in Path.GetInvalidFileNameChars.
        /// </summary>
        public override Result FileRequest(ref object[] objArgs)
        {
            objArgs[0] = FileJson;
            objArgs[1] = userDataInfo;
            objArgs[3] = source;
            objArgs[5] = xbType;
            objArgs[6] = isXBPermissions;
            Result result = new Result();
            if (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                result.result = false;
                result.Msg = StaticOperation.GetShortFileName(fileName.ToString()) + "文件名不支持特殊字符，请重命名后再操作！";
                return result;
            }
            if (ToolUtils.IsPathTooLong(filePath))
            {
                result.result = false;
                result.Msg = "路径名或文件名长度大于系统限制,请选择其它路径";
                return result;
            }
            if (result.result)
            {
                if (getNext() != null)
                {
                    // The next check's Result is returned, so a failure further down the chain
                    // reaches the caller of this check.
                    result = this.getNext().FileRequest(ref objArgs);
                }
                return result;

            }
            else
            {
                return result;
            }

        }
    }

    //第一次进来在线编辑
    public class FileOnlineEdit : FileCheckedBase
    {
        public FileOnlineEdit(string FileMsg) : base(FileMsg)
        { }
        /// <summary>
        /// A key with a non-empty value refuses with a wake-up message. A key present with an empty
        /// value returns success without running the later checks. A new key is added and the rest
        /// of the chain runs.
        /// </summary>
        public override Result FileRequest(ref object[] objArgs)
        {
            Result result = new Result();
            if (ModifyFileLifeDic.ContainsKey(modifyFileLifeId))
            {
                if (ModifyFileLifeDic[modifyFileLifeId] != string.Empty)
                {
                    //文件处于编辑状态
                    result.result = false;
                    result.Msg = "唤醒文件";
                    return result;

                }
            }
            else
            {
                // The entry is added before the later checks run and removed again if one of them
                // fails.
                ModifyFileLifeDic.TryAdd(modifyFileLifeId, filePath);
                result.result = true;
                result.Msg = "记录编辑文件标记路径";
                if (getNext() != null)
                {
                    Result nextResult = this.getNext().FileRequest(ref objArgs);
                    if (!nextResult.result)
                    {
                        string removedPath;
                        ModifyFileLifeDic.TryRemove(modifyFileLifeId, out removedPath);
                        return nextResult;
                    }
                }

            }

            return result;

        }
    }

    //锁定检测
    public class FileLockEdit : FileCheckedBase
    {
        public FileLockEdit(string FileMsg) : base(FileMsg) { }
        /// <summary>
        /// Builds FileInfoCheck for the file and refuses on a network error, a missing file, a
        /// system lock or a lock held by another user. The messages match FileEditChecked's alerts,
        /// and slots 2 and 4 are written only when every test passes.
        /// </summary>
        public override Result FileRequest(ref object[] objArgs)
        {
            Result result = new Result();
            FileInfoCheck fileInfoCheck = new FileInfoCheck(file_id, source, userDataInfo);
            if (fileInfoCheck.NetIsError)
            {
                result.result = false;
                result.Msg = "获取文件信息失败!";
                return result;
            }
            JObject fileDictionary = fileInfoCheck.getFileInfo();
            if (fileDictionary == null || !fileInfoCheck.isExistInfo)
            {
                result.result = false;
                result.Msg = "您操作的文件不存在!";
                return result;
            }
            string lockInfo = fileInfoCheck.getLockInfo();
            if (lockInfo != string.Empty)
            {
                JObject lockInfoDictionary = ToolUtils.getJsonObj(lockInfo);
                // lockType "2" refuses even if the current user holds the lock, because this test
                // comes before the self-lock check.
                if (lockInfoDictionary["lockType"].ToString().Equals("2"))
                {
                    result.result = false;
                    result.Msg = "此文件已被系统锁定,可以预览方式打开!";
                    return result;

                }
            }
            bool hasLock = fileInfoCheck.hasLock();
            bool IsLockBySelf = fileInfoCheck.isLockBySelf(userDataInfo.userId);
            if (hasLock && !IsLockBySelf)
            {
                string lockName = fileInfoCheck.getLockName();
                result.result = false;
                result.Msg = "此文件已被用户" + lockName + "锁定,\n可以预览方式打开!";
                return result;
            }
            objArgs[2] = fileInfoCheck.docVersionNumber;
            objArgs[4] = fileDictionary;

            return result;
        }
    }
}
