using System.Diagnostics;
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia
{
    /// <summary>
    /// 在资源管理器中定位文件
    /// </summary>
    public static class ExplorerFileExt
    {
        public static void ExplorerFile(this string filePath)
        {
            if (!Alphaleonis.Win32.Filesystem.File.Exists(filePath))
            {
                throw new System.IO.FileNotFoundException("文件不存在", filePath);
            }
            Process.Start(new ProcessStartInfo("Explorer.exe", "/e,/select," + filePath));
        }
    }
}

namespace GalviRia.Module.filetrans
{
    /// <summary>
    /// 按Id查询机构/项目信息
    /// </summary>
    public class OrgModel
    {
        public class GetOrgMassageDatas : BaseInputArgs
        {
            public string loginType { get; set; }
            public string projectId { get; set; }
            public Data data { get; set; }
        }

        public class Data
        {
            public int id { get; set; }
        }
    }
}
