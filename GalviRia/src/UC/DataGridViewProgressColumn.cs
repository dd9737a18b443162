using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.DataGridViewProgress
{
    /// <summary>
    /// 进度列：单元格的值为 0~100 的百分比
    /// </summary>
    public class DataGridViewProgressColumn : DataGridViewColumn
    {
        public DataGridViewProgressColumn() : base(new DataGridViewProgressCell())
        {
        }
    }

    /// <summary>
    /// 画一条进度条和百分比文字
    /// </summary>
    public class DataGridViewProgressCell : DataGridViewTextBoxCell
    {
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, "", errorText, cellStyle, advancedBorderStyle, paintParts);
            int percent = 0;
            if (value != null && value != DBNull.Value)
            {
                int.TryParse(Convert.ToString(value).TrimEnd('%').Split('.')[0], out percent);
            }
            percent = Math.Max(0, Math.Min(100, percent));
            Rectangle bar = new Rectangle(cellBounds.X + 4, cellBounds.Y + cellBounds.Height / 2 - 6, cellBounds.Width - 9, 12);
            graphics.FillRectangle(Brushes.Gainsboro, bar);
            graphics.FillRectangle(new SolidBrush(Color.FromArgb(8, 160, 241)), bar.X, bar.Y, bar.Width * percent / 100, bar.Height);
            TextRenderer.DrawText(graphics, percent + "%", cellStyle.Font, bar, cellStyle.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
