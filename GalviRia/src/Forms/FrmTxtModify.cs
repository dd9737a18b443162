using GalviRia.Common;
using Newtonsoft.Json.Linq;
using PririVio.Model;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace GalviRia.Forms
{
    /// <summary>
    /// 云文件的 .txt 编辑窗口：打开本地副本，保存写回副本并生成新版本（FileListener.updateTxtFile）；
    /// 关闭时释放打开数
    /// </summary>
    public class FrmTxtModify : Form
    {
        private readonly TextBox txt_content = new TextBox();
        private readonly Button bt_save = new Button();
        private DateTime savedTime;

        /// <summary>
        /// 允许编辑（false 时只读）
        /// </summary>
        public bool IseditEnd { get; set; }
        public UserDataInfo UserData { get; set; }
        public string fileName { get; set; }
        public JObject joFileInfo { get; set; }

        public FrmTxtModify()
        {
            txt_content.Multiline = true;
            txt_content.ScrollBars = ScrollBars.Both;
            txt_content.WordWrap = false;
            txt_content.Dock = DockStyle.Fill;
            txt_content.Font = new Font("宋体", 10.5F);
            bt_save.Text = "保存";
            bt_save.Dock = DockStyle.Bottom;
            bt_save.Height = 32;
            bt_save.Click += (s, e) => Save();
            this.ClientSize = new Size(800, 560);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Controls.Add(txt_content);
            this.Controls.Add(bt_save);
            this.FormClosed += (s, e) =>
            {
                ConstOperation.openFrmTxtModify.Remove(fileName);
                ConstOperation.openFrmTxtModifyNowSize--;
            };
        }

        /// <summary>
        /// 读入文件内容并登记为已打开
        /// </summary>
        public void transmitFileOpen()
        {
            this.Text = joFileInfo?["docName"]?.ToString() ?? Path.GetFileName(fileName);
            txt_content.Text = File.ReadAllText(fileName, Encoding.UTF8);
            savedTime = File.GetLastWriteTime(fileName);
            txt_content.ReadOnly = !IseditEnd;
            bt_save.Enabled = IseditEnd;
            ConstOperation.openFrmTxtModify[fileName] = true;
        }

        private void Save()
        {
            File.WriteAllText(fileName, txt_content.Text, new UTF8Encoding(false));
            var listener = new model.fileinfo.FileListener { joFileInfo = joFileInfo, filepath = fileName, oldModifyTime = savedTime, UserData = UserData };
            savedTime = File.GetLastWriteTime(fileName);
            // 新版本在后台上传：上传等待的异步任务不能占用界面线程
            System.Threading.Tasks.Task.Run(() =>
            {
                bool saved = false;
                listener.updateTxtFile("save", ref saved);
            });
            UC.ExAlert.GetInstance().ShowAlert("保存成功", this);
        }
    }
}
