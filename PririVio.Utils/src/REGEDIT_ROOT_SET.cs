namespace PririVio.Utils
{
    /// <summary>
    /// 注册表根节点，共有5个根节点类型
    /// </summary>
    public enum REGEDIT_ROOT_SET
    {
        HKEY_CLASSES_ROOT,
        HKEY_CURRENT_USER,
        HKEY_LOCAL_MACHINE,
        HKEY_USERS,
        HKEY_CURRENT_CONFIG
    }
}
