/*
 * A Label that implements IDataGridViewEditingControl so a DataGridView can host it as a cell's
 * editing control. The grid stores and reads the formatted value, row index and changed flag
 * through plain auto-properties. Nothing in this class sets EditingControlValueChanged or alters
 * the value, so the control only displays text. ExLableViewControl fills its Text when editing
 * begins.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GalviRia.UC
{
    public class ExLableView : Label, IDataGridViewEditingControl
    {
        public Label label1 = new Label();
        public Label label2 = new Label();
        public Label lable3 = new System.Windows.Forms.Label();
        public System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
        private System.ComponentModel.IContainer components = null;
        public DataGridView EditingControlDataGridView { get; set; }
        public object EditingControlFormattedValue { get; set; }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }
        /// <summary>
        /// The editing panel shows the label's own cursor.
        /// </summary>
        public Cursor EditingPanelCursor => Cursor;
        /// <summary>
        /// The grid does not move or resize the control when its value changes.
        /// </summary>
        public bool RepositionEditingControlOnValueChange => false;

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Only the font is taken from the cell style, so colors and alignment keep the label's
            // own settings.
            Font = dataGridViewCellStyle.Font;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // Masking with KeyCode drops Shift, Ctrl and Alt, so Shift+Up counts as Up. Returning
            // true keeps these navigation keys in the control instead of letting the grid move the
            // current cell, whatever dataGridViewWantsInputKey says.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    return true;
                default:
                    return false;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            // The context is ignored, and the stored value is returned as is.
            return EditingControlFormattedValue;
        }

        /// <summary>
        /// A label has no text selection, so there is nothing to prepare.
        /// </summary>
        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit Dispose call, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // ExLableView
            this.ResumeLayout(false);
        }

        #endregion
    }
}
