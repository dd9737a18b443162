/*
 * Defines BaseInputArgs, whose userdata property every type deriving from it inherits. It also
 * defines folder, file message, size-count and name-check payloads built on that base. Most
 * wrappers put their values under a data member, and the folder listing types also carry token
 * strings and a loginType preset to "pc". Some initializers set defaults, so a new object already
 * has empty id arrays and a select type.
 */
using System.Collections.Generic;

namespace GalviRia.Common.RequestArgs.inputArgs
{
    /// <summary>
    /// The fully qualified type points into the PririVio.Model namespace; each derived class here
    /// and in the sibling files gets this property.
    /// </summary>
    public class BaseInputArgs
    {
        public PririVio.Model.UserDataInfo userdata { get; set; }

    }
    public class FileInfosOfFolderInputArgs : BaseInputArgs
    {
        /// <summary>
        /// token, userId and data are public fields, not properties, the same as loginType below.
        /// </summary>
        public string token;
        public string userId;
        public FileInfosOfFolderInputArgsDatas data;

        public string loginType = "pc";
        
    }
    /// <summary>
    /// 传参JSON
    /// </summary>
    public class FileInfosOfFolderInputArgsDatas
    {
        //文件夹的父目录Id   具体看服务端的文档
        public string parentId;
        //文件类型 具体看服务端的文档
        public string docType;
        /// <summary>
        /// Holds a single name, while docNames and dirNames hold the lists used for multi-item
        /// uploads.
        /// </summary>
        public string docName;
        /// <summary>
        /// 多文件直接上传时所用
        /// </summary>
        public List<string> docNames;
        /// <summary>
        /// 多文件夹直接上传时所用
        /// </summary>
        public List<string> dirNames;
    }


    /// <summary>
    /// This person variant is keyed by crmId instead of userId, and its data object holds only an
    /// id.
    /// </summary>
    public class FileInfosOfFolderPersonInputArgs : BaseInputArgs
    {
        public string token;
        public string crmId;
        public FileInfosOfFolderInputArgsPersonDatas data;

        public string loginType = "pc";
    }
    public class FileInfosOfFolderInputArgsPersonDatas
    {
        public string id;
    }

    /// <summary>
    /// 消息中心_文件消息_获取文件消息列表
    /// </summary>
    public class FileMessageDownArgs : BaseInputArgs
    {
        public File_MessageDown data { get; set; }
    }
    /// <summary>
    /// startTime and endTime are nullable longs, so they can stay unset, while the string and array
    /// members are null until assigned.
    /// </summary>
    public class File_MessageDown
    {
        /// <summary>
        /// 操作人CRMID
        /// </summary>
        public string operatorCrmId { get; set; }
        /// <summary>
        /// 会话ID
        /// </summary>
        public string sessionId { get; set; }
        /// <summary>
        /// 成员CRMID列表
        /// </summary>
        public string[] memberCrmIds { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public long? startTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public long? endTime { get; set; }
        /// <summary>
        /// 搜索词
        /// </summary>
        public string keyword { get; set; }
    }
    /// <summary>
    /// 获取文件大小和文件数量
    /// </summary>
    public class FileSizeAndCountArgs : BaseInputArgs
    {
        public FileSizeAndCountData data { get; set; }
    }
    public class FileSizeAndCountData
    {
        /// <summary>
        /// Both id arrays start empty rather than null, so a caller that fills only one set still
        /// leaves an empty array for the other.
        /// </summary>
        public int[] docIdSet { get; set; } = new int[] { };
        public int[] dirIdSet { get; set; } = new int[] { };
        /// <summary>
        /// 5
        /// </summary>
        public int selectType { get; set; } = 5;
    }
    /// <summary>
    /// 判重解析
    /// </summary>
    public class OperationFile
    {
        public string filepath { get; set; } 
        public bool operation { get; set; } = false;
    }
    /// <summary>
    /// parentId and projectId are ints here, while the folder listing args above carry parentId as
    /// a string.
    /// </summary>
    public class FileverifyFileNames
    {
        public string crmId { get; set; }
        //企业成员key，标识操作人员，如个人文件中则进行个人文集当前目录下校验，内容中进行企业文集写在数据文件下
        public int parentId { get; set; }
        //文件夹id
        public int projectId { get; set; }//数据文集Id
        //数据文集中的文件名称，重复的标红
        public List<DocInfos> docInfos { get; set; }//文档信息
        public List<string> docNames { get; set; }  //文档名称集合
        public List<string> dirNames { get; set; }  //文件夹名称集合
        //1个人，2企业文集覆盖文集解析
        public int fileType { get; set; }
    }
    /// <summary>
    /// 文档命名
    /// </summary>
    public class FileverifyData : BaseInputArgs
    {
        public FileverifyFileNames data { get; set; }
    }
    public class DocInfos
    {
        public string docName { get; set; }       //文件名
        public int docType { get; set; }          //文件类型  1：文件 ，2：文件夹，3：项目文件
    }
}
