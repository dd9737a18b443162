using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.Forms
{
    /// <summary>
    /// 批量上传选择框：可同时选择多个文件和文件夹，确定后 SelectedFiles 为所选路径
    /// </summary>
    public class FileAndFolderSelectedMain : Form
    {
        private readonly ListBox lst_paths = new ListBox();
        private readonly string initialPath;

        public List<string> SelectedFiles { get; } = new List<string>();

        public FileAndFolderSelectedMain(string path)
        {
            initialPath = path;
            lst_paths.Bounds = new Rectangle(12, 12, 456, 220);
            lst_paths.HorizontalScrollbar = true;
            Button bt_file = new Button() { Text = "添加文件", Bounds = new Rectangle(12, 242, 90, 30) };
            Button bt_folder = new Button() { Text = "添加文件夹", Bounds = new Rectangle(110, 242, 90, 30) };
            Button bt_ok = new Button() { Text = "上传", Bounds = new Rectangle(280, 242, 90, 30) };
            Button bt_cancel = new Button() { Text = "取消", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(378, 242, 90, 30) };
            bt_file.Click += (s, e) =>
            {
                using (OpenFileDialog dialog = new OpenFileDialog() { Multiselect = true, InitialDirectory = initialPath ?? "" })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK) AddPaths(dialog.FileNames);
                }
            };
            bt_folder.Click += (s, e) =>
            {
                using (FolderBrowserDialog dialog = new FolderBrowserDialog() { SelectedPath = initialPath ?? "" })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK) AddPaths(new[] { dialog.SelectedPath });
                }
            };
            bt_ok.Click += (s, e) =>
            {
                SelectedFiles.Clear();
                foreach (object item in lst_paths.Items) SelectedFiles.Add(item.ToString());
                DialogResult = SelectedFiles.Count > 0 ? DialogResult.OK : DialogResult.Cancel;
            };
            this.Text = "选择上传的文件/文件夹";
            this.ClientSize = new Size(480, 284);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.CancelButton = bt_cancel;
            this.Controls.AddRange(new Control[] { lst_paths, bt_file, bt_folder, bt_ok, bt_cancel });
        }

        private void AddPaths(IEnumerable<string> paths)
        {
            foreach (string p in paths)
            {
                if (!lst_paths.Items.Contains(p)) lst_paths.Items.Add(p);
            }
        }
    }
}
