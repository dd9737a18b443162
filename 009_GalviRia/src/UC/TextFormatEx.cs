namespace GalviRia.UC
{
    /// <summary>
    /// 水印文字样式；名称与 TextFormatFlags 的成员一致（ExWatermarkTextBox 按名称转换）
    /// </summary>
    [System.Flags]
    public enum TextFormatEx
    {
        Default = 0,
        HorizontalCenter = 1,
        Right = 2,
        VerticalCenter = 4,
        Bottom = 8,
        WordBreak = 16,
        SingleLine = 32
    }
}
