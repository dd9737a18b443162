namespace GalviRia
{
    /// <summary>
    /// 文档来源（服务端与页面的 source/docsource 值）
    /// </summary>
    public enum UploadSource
    {
        /// <summary>
        /// 项目文档
        /// </summary>
        PROJECT_DOC = 0,
        /// <summary>
        /// 底稿（paperFlag）
        /// </summary>
        PAPER_DOC = 1,
        PAPER = 1,
        /// <summary>
        /// 订单（CRM）文档
        /// </summary>
        Crm_DOC = 2,
        CRM_DOC = 2,
        /// <summary>
        /// 个人文件
        /// </summary>
        PERSON_DOC = 8
    }
}
