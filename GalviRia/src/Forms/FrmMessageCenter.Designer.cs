using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Events;
using PririVio.Utils.Events;

namespace GalviRia.Forms
{
    partial class FrmMessageCenter
    {
        /// <summary>
        /// 是否是第一次打开本窗体
        /// </summary>
        public static bool Is1stTime = true;
        /// <summary>
        /// 单例实例
        /// </summary>
        public static Lazy<FrmMessageCenter> Instance =
            new Lazy<FrmMessageCenter>(() => new FrmMessageCenter(), System.Threading.LazyThreadSafetyMode.ExecutionAndPublication);

        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// 设计器所需的组件容器
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 不抢占前端焦点
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        static extern bool SetWindowPos(IntPtr hWnd, int hWndlnsertAfter, int X, int Y, int cx, int cy, uint Flags);

        protected override bool ShowWithoutActivation => true;

        /// <summary>
        /// 窗口最小宽度
        /// </summary>
        private int minWidth = 328;

        /// <summary>
        /// 窗口最小高度
        /// </summary>
        private int minHeight = 480;

        /// <summary>
        /// 窗口初始宽度
        /// </summary>
        private int defaultWidth = 328;

        /// <summary>
        /// 窗口初始高度
        /// </summary>
        private int defaultHeight = 480;
        /// <summary>
        /// CEF网页是否已加载完成
        /// </summary>
        private bool pageLoadEnd = false;

        /// <summary>
        /// 构造方法
        /// </summary>
        public FrmMessageCenter()
        {
            InitializeComponent();
            TopMost = true;
            SetLocation();
            FormClosing += (_s, _e) =>
            {
                if (!Common.ConstOperation.IsShutdown)
                {
                    switch (_e.CloseReason)
                    {
                        case CloseReason.UserClosing:
                        case CloseReason.None:
                        case CloseReason.ApplicationExitCall:
                        case CloseReason.TaskManagerClosing:
                        case CloseReason.MdiFormClosing:
                        case CloseReason.FormOwnerClosing:
                            _e.Cancel = true;
                            break;
                    }
                    this.Invoke(new Action(() =>
                    {
                        Visible = false;
                        Enabled = false;
                    }));
                    _e.Cancel = true;
                }
            };
            panel1.Controls.Add(Util.ChromWeb.Instance.MessageBrowser);

            Util.ChromWeb.Instance.MessageBrowser.FrameLoadEnd += async (_s, _e) =>
            {
                pageLoadEnd = true;
                ReSizeTitleBar();
                await System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(10));
                this.Deactivate += (__s, __e) =>
                {
                    this.Enabled = false;
                    System.Threading.Tasks.Task.Delay(500);
                    this.Enabled = true;
                };

                this.Activated += (__s, __e) => this.Enabled = true;
            };
            EventHelper.GetEvent<PubSubEvent<PririVio.Model.EventModels.CEFMessageLifeEvent>>()
                .Subscribe(Show, ThreadOption.UIThread, true, x =>
                {
                    return x?.Message?.targetWindow == "messageCenter" && x?.Message?.functionName == "initData" && x?.State == PririVio.Model.EventModels.CEFMessageLifeState.Sent;
                });
        }


        /// <summary>
        /// 跳整标题栏宽度
        /// </summary>
        private async void ReSizeTitleBar()
        {
            if (pageLoadEnd)
            {
                try
                {
                    dynamic w = (await Extend.CEF.CEFBrowserExtend.EvaluateScriptAsync(Util.ChromWeb.Instance.MessageBrowser, "(1-(document.getElementsByClassName('operationBtn')[0].getBoundingClientRect().width+16)/window.innerWidth)"))?.Result;
                    dynamic h = (await Extend.CEF.CEFBrowserExtend.EvaluateScriptAsync(Util.ChromWeb.Instance.MessageBrowser, "1-(document.getElementsByClassName('preview')[0].getBoundingClientRect().height)/window.innerHeight"))?.Result;
                    if (w > 0 && w < 1 && h > 0 && h < 1)
                    {
                        panel1.Height = (int)Math.Ceiling(h * this.Height);
                        panel1.Width = (int)Math.Ceiling(w * this.Width);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 设置通知窗口显示位置
        /// </summary>
        private void SetLocation()
        {
            var w = Screen.FromPoint(new Point(Cursor.Position.X, Cursor.Position.Y));

            int x = w.WorkingArea.X + w.WorkingArea.Width - this.Width - 15;
            int y = w.WorkingArea.Y + w.WorkingArea.Height - this.Height - 15;
            Location = new Point(x, y);
        }

        /// <summary>
        /// 获取窗口缩放比
        /// </summary>
        /// <returns></returns>
        public float GetWinScaling()      //电脑屏幕缩放设置.
        {
            int DpiXValue;			//电脑屏幕每英寸点数
            Graphics G = this.CreateGraphics();
            float temp = 0;
            DpiXValue = (int)G.DpiX;
            if (DpiXValue < 108)
            {
                temp = 0f;
            }
            else if (DpiXValue < 132)
            {
                temp = -1;
            }
            else if (DpiXValue < 156)
            {
                temp = (float)(-1.5);
            }
            else if (DpiXValue < 180)
            {
                temp = -2;
            }
            else if (DpiXValue < 204)
            {
                temp = (float)(-2.2);
            }
            else if (DpiXValue < 228)
            {
                temp = (float)(-2.3);
            }
            else if (DpiXValue < 252)
            {
                temp = (float)(-2.5);
            }
            else if (DpiXValue < 276)
            {
                temp = (float)(-2.8);
            }
            else if (DpiXValue < 324)
            {
                temp = (float)(-3);
            }
            else if (DpiXValue < 420)
            {
                temp = (float)(-4);
            }
            else if (DpiXValue < 444)
            {
                temp = DpiXValue + 4 * 4 + 2;
            }
            else if (DpiXValue < 468)
            {
                temp = (float)(-4.5);
            }
            else if (DpiXValue < 96 * 5)
            {
                temp = (float)(-5);
            }
            else
            {
                temp = 0f;
            }
            return temp;
        }

        /// <summary>
        /// 清理所有正在使用的资源
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMessageCenter));
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(257, 293);
            this.panel1.TabIndex = 0;
            // 
            // FrmMessageCenter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(385, 439);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmMessageCenter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "站内信";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
