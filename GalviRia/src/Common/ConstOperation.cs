using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GalviRia.Trasnfer.Services;
using PririVio.Model.PDFModel;

namespace GalviRia.Common
{
    /// <summary>
    /// 常量：服务地址、接口路径、JSON键、本地目录名与运行时参数
    /// </summary>
    public class ConstOperation
    {
        #region 配置文件读取的地址
        public static string DOC_URL = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.DOC_URL);
        public static string SYS_URL = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.SYS_URL);
        public static string INFO_URL = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.INFO_URL);
        public static string TEST_URL = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.TEST_URL);
        public static string profile = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.PROFILE);
        public static string RemoteDebuggingPort = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.RemoteDebuggingPort);
        public static string UpdateType = "";
        /// <summary>
        /// 服务器地址（主机:端口），取自 doc_url
        /// </summary>
        public static string yxzserver => new Uri(DOC_URL).Authority;
        public static string protocol = "http://";
        /// <summary>
        /// 唤醒协议头
        /// </summary>
        public static string Protocol = "rdcloud://";
        #endregion

        #region JSON 键
        public static string KeyOfCode = "code";
        public static string KeyOfStatus = "code";
        public static string KeyOfDatas = "data";
        public static string KeyOfMsg = "msg";
        public static string KeyOfType = "type";
        public static string KeyOfResult = "result";
        public static string SuccessCode = "0";
        public static string loginType = "pc";
        public static string loginTypeValue = "pc";
        public static string ParaModelName = "modelName";
        public static string ParaModelMethod = "method";
        #endregion

        #region 本地目录与文件名
        public static string log = "log";
        public static string config = "config";
        public static string userimg = "userimg";
        public static string file = "file";
        public static string content = "content";
        public static string content_modifyFlagFold = "modifyFlag";
        public static string temp = "temp";
        public static string version = "version";
        public static string message = "message";
        public static string image = "image";
        public static string fileversion = "fileversion.ini";
        public static string loginConfig = "login.ini";
        public static string proxyconfig = "proxy.ini";
        public static string needDelFiles = "needDelFiles.ini";
        public static string userconfig = "userconfig.ini";

        public static string getInstallPath()
        {
            return Application.StartupPath;
        }
        #endregion

        #region 运行时参数
        public static string ParaTokenValue = "";
        public static string ServerDateTime = "";
        public static string ServiceTime = "";
        public static string LocalVersion = "";
        public static string SysVersion = "";
        public static int EnvironmentType = 2;
        public static int HttpRequestNumbers = 512;
        public static bool IsShutdown = false;
        public static double isSystemZoom = 1;
        public static Color borderColor = Color.FromArgb(210, 210, 210);
        public static string Faqrobot_Url = "";
        public static string Faqrobot_UrlKey = "faqrobot_url";
        public static int msg_taolun;
        public static int msg_personal;
        public static int msg_number;
        public static int base_data;
        public static int sync_time_start;
        public static int sync_time_end;
        public static Root root = null;
        public static Dictionary<string, bool> openFrmTxtModify = new Dictionary<string, bool>();
        public static int openFrmTxtModifyNowSize = 0;
        public static int openFrmTxtModifyMaxSize = 5;
        /// <summary>
        /// 新传输列表开关：服务端开关或程序目录下的 debug_on 文件
        /// </summary>
        public static bool NewTransform => NewTransFormEnableService.ServiceConfig.Value || NewTransFormEnableService.DebugMode.Value;
        #endregion

        #region 登录与用户
        public static string getRSAKeyUrl() { return SYS_URL + "/global/login/getRsaKey"; }
        public static string getLoginCheckedUrl() { return SYS_URL + "/global/login/loginChecked"; }
        public static string getLoginUrl() { return SYS_URL + "/global/login/login"; }
        public static string GetLoginByToken() { return SYS_URL + "/global/login/loginByToken"; }
        public static string LoginComputer() { return SYS_URL + "/global/login/loginComputer"; }
        public static string getLoginVCheckedUrl() { return SYS_URL + "/global/login/loginVerificationChecked"; }
        public static string getLoginQCheckedUrl() { return SYS_URL + "/global/login/loginQrCodeChecked"; }
        public static string IsQrLogin() { return SYS_URL + "/global/login/getQrCode"; }
        public static string GetQrLoginWhile() { return SYS_URL + "/global/login/queryQrCodeState"; }
        public static string GetLoginVerification() { return SYS_URL + "/global/login/sendVerificationCode"; }
        public static string GetVerificationLogin() { return SYS_URL + "/global/login/verificationLogin"; }
        public static string GetAreaCodeConfig() { return SYS_URL + "/global/login/getAreaCodeConfig"; }
        public static string getUnCheckedUrl() { return SYS_URL + "/global/login/forgetPassword"; }
        public static string GetLogOutUrl() { return SYS_URL + "/global/login/logout"; }
        public static string GetWakeUpArgsUrl() { return SYS_URL + "/global/login/queryWakeUpArgs"; }
        public static string IsCustomer() { return SYS_URL + "/global/user/isCustomer"; }
        public static string GetUserApply() { return SYS_URL + "/global/user/userApply"; }
        public static string GetUserInfoUrl() { return SYS_URL + "/global/user/getUserInfo"; }
        public static string GetUpdatePassword() { return SYS_URL + "/global/user/updatePassword"; }
        public static string GetAccStatusUrl() { return SYS_URL + "/global/user/getAccountStatus"; }
        public static string UpdateAccStatusUrl() { return SYS_URL + "/global/user/updateAccountStatus"; }
        public static string UpdateCutStatusUrl() { return SYS_URL + "/global/user/updateCustomerStatus"; }
        public static string GetUserSystemSetting() { return SYS_URL + "/global/user/getSystemSetting"; }
        public static string SaveUserSystemSetting() { return SYS_URL + "/global/user/saveSystemSetting"; }
        public static string GetNewFunctionState() { return SYS_URL + "/global/user/getNewFunctionState"; }
        public static string getOrgListByUserIdUrl() { return SYS_URL + "/global/org/getOrgListByUserId"; }
        public static string GetUrl() { return SYS_URL + "/global/pc/getUrl"; }
        public static string getUrl() { return SYS_URL + "/global/pc/doingMethod"; }
        public static string getSystemUpdateVersionUrl() { return SYS_URL + "/global/pc/selectPcVersion/" + UpdateType; }
        public static string getSystemXBUpdateVersionUrl() { return SYS_URL + "/global/pc/selectXbrlVersion/" + UpdateType; }
        public static string getBuryingPoint() { return SYS_URL + "/global/buryingPoint/add"; }
        public static string GetFileBuryPointUrl() { return SYS_URL + "/global/buryingPoint/file"; }
        #endregion

        #region 文档接口
        public static string GetCloudCollaboration() { return DOC_URL + "/doc/cloud/getCollaborationToken"; }
        public static string GetUpdateLockExceptionFlag() { return DOC_URL + "/doc/lock/updateLockExceptionFlag"; }
        public static string GetOpenXbrlValidatePriviledgeUrl() { return DOC_URL + "/doc/xbrl/validatePriviledge"; }
        public static string GetOrgExpiredXBRLPermissionUrl() { return DOC_URL + "/doc/xbrl/getOrgExpiredPermission"; }

        public static string Add_Doc_log = "/doc/log/addDocLog";
        public static string recordDocLog = "/doc/log/recordDocLog";
        public static string SHOW_FILE_TOWPS = "/doc/showFileToWps";
        public static string PdfProcessName = "/doc/getEditableSoftware";
        public static string getOrgParticularInfo = "/doc/org/getOrgParticularInfo";
        public static string getProjectById = "/doc/project/getProjectById";
        public static string GetSpaceSize = "/doc/getSpaceSize";
        public static string queryFileOrDirPath = "/doc/queryFileOrDirPath";
        public static string getTaskDownurl = "/rfs/task/getTaskDownInfo";
        public static string getProjectOrPaperDocPath = "/doc/getProjectOrPaperDocPath";
        public static string getProjectV300DocPath = "/doc/project/getV300DocPath";
        public static string getPaperV300DocPath = "/doc/paper/getV300DocPath";
        public static string Get_File = "/doc/project/getFileInfo";
        public static string Get_Paper_File = "/doc/paper/getFileInfo";
        public static string Get_Crem_File = "/doc/crm/getFileInfo";
        public static string DownloadHistoricalVersionUrl = "/rfs/downloadHistoricalVersion";
        public static string ProjectDir_Insert_urlweb = "/doc/project/insertDir";
        public static string PaperDir_Insert_urlweb = "/doc/paper/insertDir";
        public static string ProjectDir_Batch_Insert = "/doc/project/batchInsert";
        public static string PaperDir_Batch_Insert = "/doc/paper/batchInsert";
        public static string Crm_Insert_Url = "/doc/crm/insertFileInfo";
        public static string Doc_Add_Doc_Version = "/doc/project/addVersion";
        public static string Doc_Add_Paper_Version = "/doc/paper/addVersion";
        public static string Doc_Add_Crm_Version = "/doc/crm/addVersion";
        public static string Doc_Add_Doc_VersionAndUnlock = "/doc/project/addVersionAndUnlock";
        public static string Doc_Add_Paper_VersionAndUnlock = "/doc/paper/addVersionAndUnlock";
        public static string Doc_Add_Crm_VersionAndUnlock = "/doc/crm/addVersionAndUnlock";
        public static string projectCheckSameNameDoc = "/doc/project/checkSameNameDoc";
        public static string paperCheckSameNameDoc = "/doc/paper/checkSameNameDoc";
        public static string Project_File_Parent_list = "/doc/project/getParentList";
        public static string Paper_File_Parent_list = "/doc/paper/getParentList";
        public static string Project_File_Lock_list = "/doc/project/getLockList";
        public static string Paper_File_Lock_list = "/doc/paper/getLockList";
        public static string SetPro_Lock_File = "/doc/project/lock";
        public static string SetDoc_Lock_File = "/doc/paper/lock";
        public static string SetCrm_Lock_File = "/doc/crm/lock";
        public static string Setun_Lock_File = "/doc/project/unlock";
        public static string SetunDoc_Lock_File = "/doc/paper/unlock";
        public static string SetCrm_UnLock_File = "/doc/crm/unlock";
        public static string PERSON_upload = "/disk/upload";
        public static string Person_Batch_Upload = "/disk/batchUpload";
        public static string PERSON_ADDVERSION = "/disk/addVersion";
        public static string PERSON_getDiskDocPath = "/disk/getDiskDocPath";
        public static string PERSON_get300DiskDocPath = "/disk/getV300DiskDocPath";
        public static string PERSON_queryDiskFileByCondition = "/disk/queryDiskFileByCondition";
        public static string Person_File_Parent_list = "/disk/getParentList";
        public static string PerverifyFileNames = "/disk/verifyFileNames";
        public static string PersonNetDiskDowload = "/rfs/disk/download";
        #endregion
    }
}
