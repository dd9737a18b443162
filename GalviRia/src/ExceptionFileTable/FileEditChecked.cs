/*
 * Decides whether the file described by the stored JSON may be opened for editing. FileStartCheked
 * runs a fixed sequence: file name and path length, a local editing record, server file info, a
 * system lock, then a lock held by another user. It reports refusal by setting the ref flag Is to
 * false and never sets it to true, so on success the caller's initial value stands. Only the final
 * branch, where the file is unlocked or locked by the current user, fills objArgs. In both lock
 * cases a tip dialog is shown on the current form, and choosing OK opens a preview instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.model.fileinfo;
using GalviRia.UC;
using GalviRia.Util;
using PririVio.Model;
using System;
using System.Collections.Concurrent;
using System.Windows.Forms;

namespace GalviRia.ExceptionFileTable
{
    public class FileEditChecked
    {
        public string FileMsg { get; set; }
        /// <summary>
        /// Stores the raw JSON only; it is parsed on each FileStartCheked call.
        /// </summary>
        public FileEditChecked(string json)
        {
            FileMsg = json;
        }


        public void FileStartCheked(ref bool Is, ref object[] objArgs)
        {
            JObject FileJson = ToolUtils.getJsonObj(FileMsg);

            string docId = FileJson["docId"].ToString();

            string fileName = FileJson["docName"].ToString();
            string file_id = FileJson["id"].ToString();

            string rsfid = FileJson["rfsId"].ToString();

            // Missing xbType or isXBPermissions becomes "0"; a present value is cast to int and
            // back to text, so a non-numeric value throws here.
            string xbType = FileJson["xbType"] == null ? (0).ToString() : ((int)FileJson["xbType"]).ToString();
            string isXBPermissions = FileJson["isXBPermissions"] == null ? (0).ToString() : ((int)FileJson["isXBPermissions"]).ToString();

            UserDataInfo userData = JsonConvert.DeserializeObject<UserDataInfo>(FileJson["userdata"].ToString());

            int source = int.Parse(FileJson["source"].ToString());

            LocalOnlineEditing localOnlineEditing = new LocalOnlineEditing();

            // Same orgId-projectId-id-docId key format that ExceptionFileHandle uses for
            // listeners, e.g. "5-12-300-7".
            string pp = userData.orgId + "-" + userData.projectId + "-" + file_id + "-" + docId;
            if (fileName != null)
            {
                // The name and path-length check runs first; if it fails, it has already shown its
                // alert and no further check runs.
                bool hass = checkEditingFile(fileName, userData.projectId, docId, userData.userId, userData.orgId);
                if (!hass)
                {
                    Is = false;
                    return;
                }

            }
            // With no local editing record for the key, the method refuses silently without
            // contacting the server.
            if (localOnlineEditing.CheckEditingFile(pp))
            {
                JObject fileDictionary = null;

                FileInfoCheck fileInfoCheck = localOnlineEditing.FileStatusMessage(file_id, source, userData);
                if (fileInfoCheck.NetIsError)
                {
                    Is = false;
                    ExAlert.GetInstance().ShowAlert("获取文件信息失败!", Global.GetCurrentForm(userData.orgId, userData.projectId));

                    return;
                }

                fileDictionary = fileInfoCheck.getFileInfo();

                // For a missing file, the local editing record for the key is also removed before
                // alerting.
                if (fileDictionary == null || !fileInfoCheck.isExistInfo)
                {
                    Is = false;
                    localOnlineEditing.RemoveFile(pp);
                    ExAlert.GetInstance().ShowAlert("您操作的文件不存在!", Global.GetCurrentForm(userData.orgId, userData.projectId));
                    return;
                }




                string lockInfo = fileInfoCheck.getLockInfo();
                if (lockInfo != string.Empty)
                {
                    JObject lockInfoDictionary = ToolUtils.getJsonObj(lockInfo);
                    // A lockType of "2" is refused whoever holds the lock, and it is checked
                    // before the ordinary lock test. The dialog runs through Invoke on the current
                    // form, and Is is set false whether or not the user chooses preview.
                    if (lockInfoDictionary["lockType"].ToString().Equals("2"))
                    {
                        string msg = "此文件已被系统锁定,可以预览方式打开!";
                        GalviRia.Forms.FrmLockTip frm = new GalviRia.Forms.FrmLockTip(msg, "提示");

                        Form frmmain = Global.GetCurrentForm(userData.orgId, userData.projectId);

                        frmmain.Invoke(new Action(delegate ()
                        {
                            if (frm.ShowDialog(frmmain) == DialogResult.OK)
                            {
                                string docType = FileJson["docType"].ToString();
                                string sourceType = FileJson["sourceType"].ToString();
                                localOnlineEditing.previewFiles(file_id, docType, userData.projectId, docId, rsfid, userData, sourceType);
                            }
                        }));
                        Is = false;
                        return;
                    }
                }

                bool hasLock = fileInfoCheck.hasLock();
                bool IsLockBySelf = fileInfoCheck.isLockBySelf(userData.userId);

                // Only a lock held by someone else is refused; an unlocked file or one locked by
                // this user falls through to the success branch.
                if (hasLock && !IsLockBySelf)
                {
                    string lockName = fileInfoCheck.getLockName();
                    string Msg = "此文件已被用户" + lockName + "锁定,\n可以预览方式打开!";
                   
                    GalviRia.Forms.FrmLockTip frm = new GalviRia.Forms.FrmLockTip(Msg, "提示");
                    Form frmmain = Global.GetCurrentForm(userData.orgId, userData.projectId);

                    frmmain.Invoke(new Action(delegate ()
                    {
                        if (frm.ShowDialog(frmmain) == DialogResult.OK)
                        {
                            string docType = FileJson["docType"].ToString();
                                string sourceType = FileJson["sourceType"].ToString();
                                localOnlineEditing.previewFiles(file_id, docType, userData.projectId, docId, rsfid, userData, sourceType);
                            }
                        }));
                    Is = false;

                }
                else
                {
                    // Slot order: 0 JSON, 1 user data, 2 server version number, 3 source, 4 file
                    // info, 5 xbType, 6 isXBPermissions. FileCheckedBase's chain fills the same
                    // slots.
                    objArgs = new object[7];
                    objArgs[0] = FileJson;
                    objArgs[1] = userData;
                    objArgs[2] = fileInfoCheck.docVersionNumber;
                    objArgs[3] = source;
                    objArgs[4] = fileDictionary;
                    objArgs[5] = xbType;
                    objArgs[6] = isXBPermissions;
                }
            }
            else
            {
                Is = false;

            }
        }

        /// <summary>
        /// Rejects names that Util.Doc.hasSpecialStr flags, then builds the edit-copy path from the
        /// folder for crmId, userId, orgId, projId and the passed id (FileStartCheked passes
        /// docId). It rejects the name when ToolUtils.IsPathTooLong reports that path too long, and
        /// shows an alert for each refusal.
        /// </summary>
        private bool checkEditingFile(string fileName, string projId, string fileId, string userId, string orgId)
        {
            FilePreview fle = new FilePreview();

            if (Util.Doc.hasSpecialStr(fileName))
            {
                ExAlert.GetInstance().ShowAlert(StaticOperation.GetShortFileName(fileName.ToString()) + "文件名不支持特殊字符，请重命名后再操作！", Global.GetCurrentForm(orgId, projId));
                return false;
            }

            string ppp = fle.GetModifyUniqueFolderName(Global.loginout.data.userinfo.crmId, userId, orgId, projId, fileId);
            string ppppas = fle.parseEditFileName(ppp, fileName);

            if (ToolUtils.IsPathTooLong(ppppas))
            {
                ExAlert.GetInstance().ShowAlert("路径名或文件名长度大于系统限制,请选择其它路径", Global.GetCurrentForm(orgId, projId));

                return false;
            }
            return true;
        }

    }
}
