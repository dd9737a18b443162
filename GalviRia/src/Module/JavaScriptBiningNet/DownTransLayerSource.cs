namespace GalviRia.Module.JavaScriptBiningNet
{
    /// <summary>
    /// 页面进度层的来源（ProgressAsyncToJsModel.ProgressType）：文档来源 0、1、2 对应 1、2、3，个人文件 8 对应 4
    /// </summary>
    public enum DownTransLayerSource
    {
        CrmDoc = 3,
        PersonalPan = 4
    }
}
