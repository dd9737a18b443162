/*
 * Holds three assignable static colours, two built from RGB components and one parsed from an HTML
 * hex string; reassigning one affects every later reader.
 */
using System.Drawing;

namespace GalviRia.Common
{
    public class ColorHelper
    {
        /// <summary>
        /// 鼠标悬停边框颜色
        /// </summary>
        public static Color BorderColor = Color.FromArgb(221, 229, 239);
        /// <summary>
        /// 鼠标悬停背景颜色
        /// </summary>
        public static Color BackColor = Color.FromArgb(247, 249, 253);

        /// <summary>
        /// 按钮点击背景色
        /// </summary>
        public static Color ButtonColor = System.Drawing.ColorTranslator.FromHtml("#08a0f1");
    }
}
