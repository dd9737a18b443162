/*
 * Static WinForms helpers that fit text into limited space (ellipsis truncation, fixed-width line
 * breaks, shortened file names) and turn off grid column sorting. They keep no state.
 */
using GalviRia.Util;
using System;
using System.Text;
using System.Windows.Forms;

namespace GalviRia.Common
{
    internal class StaticOperation
    {
        #region 设置显示内容在的固定长度内
        public static void SetControlLength(Control ctrl, int borderRight)
        {
            //判断是否超出，一直进行裁剪改变，直到不超出边界
            if (ctrl.Right > borderRight)
            {
                string dotStr = "...";
                StringBuilder tempStr = new StringBuilder(ctrl.Text);
                try
                {
                    // Each trimmed character only shrinks Right if the control resizes with its
                    // text. Removing from an empty builder throws, and the empty catch ends the
                    // loop.
                    while (ctrl.Right > borderRight)
                    {
                        tempStr = tempStr.Remove(tempStr.Length - 1, 1);
                        ctrl.Text = tempStr.ToString();
                    }
                }
                catch (Exception)
                {
                }

                ctrl.Text = tempStr + dotStr;
            }
        }
        #endregion

        #region 设置字符串换行格式
        public static string SetLineFeed(string str, int charCount)
        {
            StringBuilder sb = new StringBuilder(str);
            try
            {
                // For example, a length of 10 with charCount 4 gives num = 3, so breaks go at
                // indices 4 and 9, producing "abcd\nefgh\nij". The "+ i - 1" offset skips newlines
                // already inserted.
                int num = (sb.Length - 1) / charCount + 1;
                for (int i = 1; i < num; i++)
                {
                    sb.Insert(i * charCount + i - 1, "\n");
                }
            }
            catch (Exception)
            {
            }
            return sb.ToString();
        }
        #endregion

        #region 设置表格头的排序为禁用
        public static void SetColumnsNotSortable(DataGridView dgv)
        {
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                dgv.Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
        }
        #endregion

        #region 获取短文件名
        public static string GetShortFileName(string filename)
        {
            string result = string.Empty;
            if (!String.IsNullOrWhiteSpace(filename))
            {
                string docType = Doc.getDocType(filename);
                if (filename.Length - docType.Length > 18)
                {
                    // The result is the first 10 characters, "......", then the last 6 characters
                    // before docType, then docType. Names of 18 or fewer characters return empty.
                    result = filename.Substring(0, 10) + "......" + filename.Substring(filename.Length - docType.Length - 6, 6) + docType;
                }
            }
            return result;
        }
        #endregion
    }
}
