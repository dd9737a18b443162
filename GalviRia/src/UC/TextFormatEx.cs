namespace GalviRia.UC
{
    /// <summary>
    /// 水印文字样式；名称与 TextFormatFlags 的成员一致（ExWatermarkTextBox 按名称转换）
    /// </summary>
    public enum TextFormatEx
    {
        Default = 0
    }
}
