using System;
using System.IO;
using GalviRia.Common;
using PririVio.SeqNlog;
using PririVio.WPF.Windows;

namespace GalviRia.Util
{
    /// <summary>
    /// 打开工具包：已安装则启动（版本不同先提示更新），未安装则安装或下载安装包
    /// 参数 json：{ url: 安装包地址, version: 最新版本, key: 启动参数, force: 是否强制更新 }
    /// </summary>
    public class DiligenceToolHelper
    {
        private static string ToolFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DiligenceTool");

        public void Open(string json)
        {
            string url = ToolUtils.getJson(json, "url");
            string version = ToolUtils.getJson(json, "version");
            string key = ToolUtils.getJson(json, "key");
            bool force = "true".Equals(ToolUtils.getJson(json, "force"), StringComparison.OrdinalIgnoreCase);
            string exe = Path.Combine(ToolFolder, "DiligenceTool.exe");
            string versionFile = Path.Combine(ToolFolder, "version.txt");
            string installer = Path.Combine(ToolFolder, "DiligenceToolInstall.exe");
            IntPtr owner = IntPtr.Zero;
            FrmMain.GetInstance().Invoke(new Action(() =>
            {
                try
                {
                    owner = FrmMain.GetInstance().Handle;
                    if (File.Exists(exe))
                    {
                        string localVersion = File.Exists(versionFile) ? File.ReadAllText(versionFile).Trim() : string.Empty;
                        if (!string.IsNullOrEmpty(version) && version != localVersion)
                        {
                            // 1 更新，2 使用当前版本，0 取消
                            int tips = new DiligenceToolUpdateTips().Show(localVersion, force).Result;
                            if (tips == 1)
                            {
                                new DiligenceToolDownLoad().Show(url, version, owner);
                            }
                            if (tips != 2)
                            {
                                return;
                            }
                        }
                        if (new DiligenceToolLoading().Show(exe, localVersion, key, owner).Result == 2)
                        {
                            new DiligenceToolErrMessage().OpenErrShow(exe, owner);
                        }
                    }
                    else if (File.Exists(installer))
                    {
                        // 安装按钮自己启动安装包
                        new DiligenceToolErrMessage().installErrShow(installer, owner);
                    }
                    else
                    {
                        new DiligenceToolDownLoad().Show(url, version, owner);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Default.Error("打开工具包失败：" + ex.Message, ex);
                }
            }));
        }
    }
}
