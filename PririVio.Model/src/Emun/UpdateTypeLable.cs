namespace PririVio.Model.Emun;

/// <summary>
/// Numbered 0 to 4 in the declared order. Member names are used as written.
/// </summary>
public enum UpdateTypeLable
{
    /// <summary>
    /// 开发环境
    /// </summary>
    development = 0,
    /// <summary>
    /// 测试环境
    /// </summary>
    test , 
    /// <summary>
    /// 预生产环境
    /// </summary>
    per,
    /// <summary>
    /// 生产环境
    /// </summary>
    environment ,
    /// <summary>
    /// 内网环境
    /// </summary>
    ninside,
    /// <summary>
    /// 以下更新类型允许同时运行多个程序
    /// </summary>
    noNeed,
    noForceUpdate,
    singeProcess
}
