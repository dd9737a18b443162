namespace PririVio.Enums
{
    /// <summary>
    /// 上传文档的XB类型（以数值 xbType 发给服务端，xbType 为 1 时按XB文档打开）
    /// </summary>
    public enum XbrlType
    {
        /// <summary>
        /// 非XB文档
        /// </summary>
        NO_XbrlType = 0,
        /// <summary>
        /// 自有格式的XB文档
        /// </summary>
        XBRL = 1,
        /// <summary>
        /// 北交所（财政部）XB文档
        /// </summary>
        BSE = 2,
        /// <summary>
        /// 北交所检查的默认结果：未识别为北交所文档
        /// </summary>
        交易所 = NO_XbrlType,
        RD_XBRL = XBRL,
        ELDETO_XBRL = XBRL,
        BSE_XBRL = BSE,
        GLOBAL = BSE,
    }
}
