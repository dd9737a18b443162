using System;
using System.Windows.Forms;

namespace PririVio
{
    static class Program
    {
        /// <summary>
        /// 升级程序入口：显示升级进度窗体
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new UpdateProessBar());
        }
    }
}
