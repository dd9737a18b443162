/*
 * Handles window commands and drag-and-drop messages passed in as strings or numbers. Window
 * commands go to the FrmDocument given at construction, except closing, which goes to the shared
 * DocumentFormManage. Drag handling has two entry points. CS_Main_DragEnter parses a JSON drop
 * description, stores it in Global.dropModel and shows a drop panel over the reported rectangle.
 * CS_Main_DragEnterStage parses a second description, normalizes the staged file paths, builds
 * upload arguments and starts the upload through TransmissionService.
 */
using System;
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.Forms;
using GalviRia.model.filetrans;
using GalviRia.Module.filetrans;
using PririVio.Model;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PririVio.Enums;

namespace GalviRia.Extend
{
    public sealed class DocumentInteraction : ChromeMainBase
    {
        /// <summary>
        /// Window that every method except CloseWindow acts on; set only by the constructor.
        /// </summary>
        FrmDocument frmDocument = null;
        public DocumentInteraction(FrmDocument frm) { this.frmDocument = frm; }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        /// <param name="json"></param>
        public void CloseWindow(string json)
        {
            // The raw JSON is passed through; the other window methods ignore their argument.
            DocumentFormManage.Instance().CloseWindow(json);
        }

        /// <summary>
        /// 最大化窗体
        /// </summary>
        /// <param name="json"></param>
        public void SetMax(string json)
        {
            this.frmDocument.SetMax();
        }
        /// <summary>
        /// 最小化窗体
        /// </summary>
        /// <param name="json"></param>
        public void SetMin(string json)
        {
            this.frmDocument.SetMin();
        }

        /// <summary>
        /// 还原窗体大小
        /// </summary>
        /// <param name="json"></param>
        public void SetNomal(string json)
        {
            this.frmDocument.SetNormal();
        }

        /// <summary>
        /// 隐藏遮罩层
        /// </summary>
        /// <param name="json"></param>
        public void SetTop(string json)
        {
            this.frmDocument.SetTop();
         
        }

        /// <summary>
        /// 设置右侧文件树宽度
        /// </summary>
        /// <param name="width"></param>
        public void RightWidth(int width)
        {
            this.frmDocument.SetRightWidth(width);
        }

        public void CS_Main_DragEnter(string obj)
        {
            // Any failure, such as malformed JSON or a panel call throwing, is swallowed, so
            // nothing is shown and no error reaches the caller.
            try
            {
                PririVio.Model.DropModel drop = JsonConvert.DeserializeObject<PririVio.Model.DropModel>(obj);
                if (drop == null) return;
                Common.Global.dropModel = drop;
                // Invoke runs the layout on the thread that owns the panel's handle and waits for
                // it to finish.
                frmDocument.GetDropPanel().Invoke(new Action(() =>
                {
                    // A string that does not parse leaves the value at 0, and the int casts below
                    // truncate fractions, so "12.7" becomes 12.
                    float.TryParse(drop.clientRect.left, out float left);
                    float.TryParse(drop.clientRect.top, out float top);
                    float.TryParse(drop.clientRect.width, out float width);
                    float.TryParse(drop.clientRect.height, out float height);
                    frmDocument.GetDropPanel().Visible = true;
                    frmDocument.GetDropPanel().Location = new Point((int)left, (int)top);
                    frmDocument.GetDropPanel().Size = new Size((int)width, (int)height);
                    frmDocument.GetDropPanel().BringToFront();
                }));
            }
            catch (Exception)
            {
               
            }
        }
        public void CS_Main_DragEnterStage(string obj)
        {
            // Unlike CS_Main_DragEnter, parse errors here are not caught and reach the caller.
            PririVio.Model.DropModel drop = JsonConvert.DeserializeObject<PririVio.Model.DropModel>(obj);
            if (drop == null) return;

            List<string> files = new List<string>();
            // When isCheckedStage is false the list stays empty, so UploadDragDrop is called with
            // no files.
            if (drop.isCheckedStage)
            {
                // files refers to drop.filepath itself, so the loop below rewrites that list in
                // place.
                files = drop.filepath;
            }

            for (int i = 0; i < files.Count; i++)
            {
                files[i] = files[i].Replace("//", "\\");
            }

            var service = TransmissionService.GetInstance();
            // With no userdata, the project id comes from uploadData and the user id from the
            // global login; otherwise both come from userdata.
            service.UploadFrontFileArgs = new UploadFrontEndFileArgs()
            {
                ParentId = drop.uploadData.parentId,
                ProjectId = drop.userdata == null? drop.uploadData.projId : drop.userdata.projectId,
                DocSource = drop.uploadData.docsource,
                SourceName = drop.uploadData.sourceName,
                ProjectName = drop.uploadData.projectName,
                PaperFlag = drop.uploadData.paperFlag,
                UserId = drop.userdata == null ? Common.Global.loginout.data.userinfo.id : drop.userdata.userId,
                Token = ConstOperation.ParaTokenValue,
                CrmId = drop.uploadData.crmId,
                CrmType = drop.uploadData.crmType,
                userdata = drop.userdata,
            };
            // ToList hands the service a new list holding the same path strings.
            service.UploadDragDrop(files.ToList(), this.frmDocument);
        }
    }
}
