using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 更多菜单顶部的用户信息：头像、账号状态、姓名和公司
    /// </summary>
    public class UCoptionUserInfo : UserControl
    {
        private readonly CircleCornorPicutureBox pbImage = new CircleCornorPicutureBox();
        private readonly PictureBox pbStatus = new PictureBox();
        private readonly Label lbName = new Label();
        private readonly Label lbCompany = new Label();

        public UCoptionUserInfo()
        {
            this.Height = 64;
            this.BackColor = Color.White;
            pbImage.Bounds = new Rectangle(10, 10, 44, 44);
            pbImage.SizeMode = PictureBoxSizeMode.StretchImage;
            pbStatus.Bounds = new Rectangle(42, 42, 12, 12);
            pbStatus.SizeMode = PictureBoxSizeMode.Zoom;
            lbName.Bounds = new Rectangle(62, 10, 130, 22);
            lbName.Font = new Font("微软雅黑", 10F, FontStyle.Bold);
            lbCompany.Bounds = new Rectangle(62, 34, 130, 20);
            lbCompany.ForeColor = Color.Gray;
            this.Controls.AddRange(new Control[] { pbStatus, pbImage, lbName, lbCompany });
            pbStatus.BringToFront();
        }

        public Image UserImage
        {
            get { return pbImage.Image; }
            set { pbImage.Image = value; }
        }

        public bool AccountStatusVisible
        {
            get { return pbStatus.Visible; }
            set { pbStatus.Visible = value; }
        }

        public Image AccountStatusImage
        {
            get { return pbStatus.Image; }
            set { pbStatus.Image = value; }
        }

        public void SetNameAndCompany(string name, string company)
        {
            if (InvokeRequired)
            {
                Invoke(new System.Action(() => SetNameAndCompany(name, company)));
                return;
            }
            lbName.Text = name;
            lbCompany.Text = company;
        }
    }
}
