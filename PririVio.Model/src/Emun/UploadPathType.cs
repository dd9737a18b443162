namespace PririVio.Model.Emun
{
    /// <summary>
    /// Stored in UploadPathCache, so the order of members fixes the stored values.
    /// </summary>
    public enum UploadPathType
    {
        项目文档,
        底稿管理,
        个人网盘,
        客户文档,
        全局聊天,
        PROJECT = 项目文档,
        PAPERDOC = 底稿管理,
        PERSON = 个人网盘,
        GroupChat = 全局聊天
    }
}
