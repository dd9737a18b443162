/// <summary>
/// $HotUpdateEmun$类
/// </summary>
namespace PririVio.Model.Emun;
/// <summary>
/// Numbered 0 to 4 in the declared order.
/// </summary>
public enum HotUpdateEmun
{
    /// <summary>
    /// 开发环境
    /// </summary>
    dev = 0,
    /// <summary>
    /// 测试环境
    /// </summary>
    test,
    /// <summary>
    /// 内网预生产环境
    /// </summary>
    inpre,
    /// <summary>
    /// 预生产环境
    /// </summary>
    pre,
    /// <summary>
    /// 生产环境
    /// </summary>
    prod,
    /// <summary>
    /// 以下名称（ToString）作为热更新环境发给服务端
    /// </summary>
    DEV,
    QA,
    UAT,
    PRO,
    TEST,
}
