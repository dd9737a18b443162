namespace GalviRia.Common
{
    /// <summary>
    /// DrawStringFine 的文字对齐方式：去掉 GDI+ 自带边距后贴向的边
    /// </summary>
    public enum DrawStringFormat
    {
        DrawTextNone,
        DrawTextLeft,
        DrawTextRight,
        DrawTextTop,
        DrawTextBottom,
        DrawTextLeftTop,
        DrawTextLeftBottom,
        DrawTextRightTop,
        DrawTextRightBottom
    }
}
