/*
 * Plain property bags for tips, discarded projects, chat file open and upload results, and
 * drag-and-drop uploads; none has logic, so every value is exactly what the code filling it set.
 * DropModel groups UploadData, ClientRect and UserDataInfo, so one drop carries the target ids,
 * the on-screen rectangle, the dropped paths and the user context together.
 */
using System.Collections.Generic;

namespace PririVio.Model
{
    public class Ad_tip
    {
        /// <summary>
        /// key carries the Id attribute, so it is the member the PririVio.Dapper mapping treats as
        /// this row's identifier; tip_time is kept as text, not a DateTime.
        /// </summary>
        [PririVio.Dapper.Attributes.Id]
        public string key { get; set; }

        public string pi_id { get; set; }

        public string proj_id { get; set; }

        public string status { get; set; }

        public string tip_time { get; set; }
    }

    /// <summary>
    /// Holds the same columns as Project_info except create_by, create_date, update_by, update_date
    /// and remarks, with proj_id as the Id member.
    /// </summary>
    public class Discard_Project
    {
        [PririVio.Dapper.Attributes.Id]
        public string proj_id { get; set; }

        public string pi_id { get; set; }

        public string proj_name { get; set; }

        public string user_id { get; set; }

        public string logo { get; set; }

        public string create_time { get; set; }

        public string proj_info { get; set; }

        public string status { get; set; }

        public string del_flag { get; set; }

        public string proj_number { get; set; }

        public string project_type { get; set; }

        public string proj_temp_type { get; set; }
    }

    public class GloableChatOpenOrSaveModel
    {
        public string seqId { get; set; }

        public string fileId { get; set; }

        public string rfsId { get; set; }

        public string filePath { get; set; }

        public string type { get; set; }

        public string sessionId { get; set; }

        public int fileversion { get; set; }

        public bool isChatPreview { get; set; }

    }

    public class GloabalChatUploadFile
    {
        public string filesize { get; set; }

        public string filename { get; set; }

        public string objectname { get; set; }

        public string webstr { get; set; }

        public string filemd5 { get; set; }

        public string contenttype { get; set; }

        public string previewPath { get; set; }

        /// <summary>
        /// 图片上传后返回的宽度
        /// </summary>
        public int width { get; set; }

        /// <summary>
        /// 图片上传后返回的高度
        /// </summary>
        public int height { get; set; }
    }
    public class DropModel
    {
        /// <summary>
        /// Nothing here initializes uploadData or userdata, so both stay null unless the sender
        /// sets them.
        /// </summary>
        public UploadData uploadData { get; set; }
        public ClientRect clientRect { get; set; }
        public bool press { get; set; }
        public bool isCheckedStage { get; set; }
        /// <summary>
        /// filepath also starts null, so an unset list and an empty drop are different states.
        /// </summary>
        public List<string> filepath { get; set; }
        public UserDataInfo userdata { get; set; }
    }

    public class UploadData
    {
        public string parentId { get; set; }
        public string projId { get; set; }
        public string auditProjectId { get; set; }
        public string auditProjId { get; set; }
        public string docsource { get; set; }
        public string sourceName { get; set; }
        /// <summary>
        /// 查验项目名称
        /// </summary>
        public string projectName { get; set; }

        /// <summary>
        /// 审定报告标识
        /// </summary>
        public string paperFlag { get; set; }

        //chatit数据
        public string crmId { get; set; }
        public string crmType { get; set; }
        public string isSearchRoot { get; set; }

    }

    /// <summary>
    /// The coordinates are strings, so callers must parse them before doing arithmetic.
    /// </summary>
    public class ClientRect
    {
        public string width { get; set; }
        public string height { get; set; }
        public string top { get; set; }
        public string left { get; set; }
    }
}
