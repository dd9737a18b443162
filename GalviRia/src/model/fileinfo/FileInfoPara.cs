/*
 * Holds string constants used as operation names and model keys, plus office file extensions and
 * template paths. Most operation names equal their field names, and the class holds no instance
 * state.
 */
using System;

namespace GalviRia.model.fileinfo
{
    /// <summary>
    /// Every member is static, so the constructor does nothing and an instance is never needed to
    /// read the values.
    /// </summary>
    class FileInfoPara
    {
        public FileInfoPara()
        {

        }
        /// <summary>
        /// 封装文件相关信息
        /// key:FileInfoModel[目录HashCode_文件ID_sourceFlag_fullid]
        /// </summary>
        public static String FileInfoModel = "FileInfoModel";

        /// <summary>
        /// These are public static fields, not const or readonly, so a value assigned anywhere
        /// changes it for every reader in the process.
        /// </summary>
        public static String getDirList = "getDirList";

        public static String createDir = "createDir";

        public static String batchCreateDir = "batchCreateDir";

        public static String createFile = "createFile";

        public static String createOfficeFile = "createOfficeFile";

        public static String createTemplate = "createTemplate";

        public static String reName = "reName";

        public static String copyFile = "copyFile";

        public static String copyDir = "copyDir";

        public static String moveFile = "moveFile";

        public static String deleteFile = "deleteFile";

        public static String downFile = "downFile";

        public static String isFile = "isFile";

        public static String getFileAttr = "getFileAttr";

        public static String existPath = "existPath";

        public static String createLessDir = "createLessDir";

        /// <summary>
        /// The extensions are stored without a leading dot, so code comparing them with a file
        /// extension must strip the dot first or add it.
        /// </summary>
        public static String word = "doc";
        public static String ppt = "ppt";
        public static String excel = "xls";
        public static String txt = "txt";

        /// <summary>
        /// Each path starts with a backslash and names a template file whose extension matches the
        /// extension constants above.
        /// </summary>
        public static String wordPath = @"\officeTemp\doc.doc";
        public static String pptPath = @"\officeTemp\ppt.ppt";
        public static String excelPath = @"\officeTemp\xls.xls";
        public static String txtPath = @"\officeTemp\txt.txt";

        /// <summary>
        /// 文件搜索
        /// </summary>
        public static String searchFile = "searchFile";

        /// <summary>
        /// The value equals the field name, so the key sent and the key looked up are the same
        /// text.
        /// </summary>
        public static String getFileParent = "getFileParent";
        //判断文件或目录是否存在
        public static String getDirOrDoc = "getDirOrDoc";
        /// <summary>
        /// 封装文件相关信息
        /// key:FileLockModel[目录HashCode_文件ID_sourceFlag_fullid]
        /// </summary>
        public static String FileLockModel = "FileLockModel";

        public static String addFileLock = "addFileLock";

        public static String removeFileLock = "removeFileLock";

        public static String isLockFile = "isLockFile";

        public static String hasLockFile = "hasLockFile";

        public static String getFileLockInfo = "getFileLockInfo";

        public static String getFileLockInfos = "getFileLockInfos";

        public static String getLockList = "getLockList";

        /// <summary>
        /// 复制或移动文件
        /// </summary>
        public static String doCopy = "doCopy";

        /// <summary>
        /// 下载文件
        /// </summary>
        public static string getDownDirInfos = "getDownDirInfos";

        /// <summary>
        /// 判断文件或目录是否存在
        /// </summary>
        public static string existDirOrDoc = "existDirOrDoc";

        /// <summary>
        /// 封装日志的相关信息
        /// key:LogModel[文件ID_sourceFlag_fullid]
        /// </summary>
        public static string LogModel = "LogModel";

        /// <summary>
        /// 获取操作日志
        /// </summary>
        public static string getOperationLog = "getOperationLog";

        /// <summary>
        /// 获取文件或目录大小
        /// </summary>
        public static string getSelectedfoldSize = "getSelectedfoldSize";


        /// <summary>
        /// 判断目录或文件的解锁情况
        /// </summary>
        public static string hasUnlockFile = "hasUnlockFile";

        /// <summary>
        /// 重命名：判断文件路径是否已存在文件
        ///         
        /// </summary>
        public static string reName_existPath = "reName_existPath";

        /// <summary>
        /// The value, like most in this class, is the exact text of the field name.
        /// </summary>
        public static string getFilesById = "getFilesById";//通过文件编号获取文件列表

        public static string SyncProj = "SyncProj";
        public static string SyncFolder = "SyncFolder";
        public static string getFolderCatalogInfo = "getFolderCatalogInfo";//获取标签信息

        /// <summary>
        /// Unlike most fields here, this value differs in case from its name ("editorLock" against
        /// EDITORLOCK), and HANDLELOCK does the same.
        /// </summary>
        public static string EDITORLOCK = "editorLock";

        public static string HANDLELOCK = "handleLock";

        /// <summary>
        /// Kept in the same naming scheme as the others, so the name can be sent as text without a
        /// separate mapping.
        /// </summary>
        public static string updateFileDelFlagForES = "updateFileDelFlagForES";//更新文件的delFlag

    }
}
