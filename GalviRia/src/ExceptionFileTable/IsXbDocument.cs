/*
 * Step that, for a .docx with xbType 1 and isXBPermissions 1, checks that the XB plugin is
 * installed; for every other document it returns the Result untouched.
 */
using Alphaleonis.Win32.Filesystem;
using PririVio.Common;
using PririVio.Utils;
using System;
using System.Windows.Forms;

namespace GalviRia.ExceptionFileTable
{
    public class IsXbDocument : FileEditBase
    {
        private readonly Result result = new Result();
        public IsXbDocument(string FileMsg) : base(FileMsg)
        {
        }

        public override Result FileEditRequest()
        {
            //判断是否为XBRL,并具有XB权限的情况下执行检测
            if (new FileInfo(fileName).Extension.ToUpper().Equals(".DOCX") && xbType == 1 && isXBPermissions == 1)
            {
                string newWordInstallPath = WordInstallInfoHelper.GetNewWordInstallPath();
                // A missing Word install only shows the notice; the plugin install check below
                // still runs.
                if (newWordInstallPath == string.Empty)
                {
                    MessageBox.Show("安装XB程序前需要安装 Office Word(2010及以上版本)，请先安装并确认Word版本后继续？", "提示", MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }

                var isE = XbrlInstall.CheckExistXbrlInstall();
                if (!isE)
                {
                    // Without the plugin, the entry for modifyFileLifeId is removed and Msg
                    // carries the "XB安装" marker for the caller.
                    localOnlineEditing.RemoveFile(modifyFileLifeId);
                    result.result = false;
                    result.Msg = "XB安装";
                    return result;
                }
                else
                {
                    result.result = true;
                }
            }
            return result;
        }
    }
}
