using System;
using Newtonsoft.Json;

namespace GalviRia.Module.JavaScriptBiningNet
{
    /// <summary>
    /// 把进度推送给页面；两次推送之间至少间隔 SendInterval，完成或出错时立即推送
    /// </summary>
    public class ProgressAsyncToJs
    {
        private static readonly TimeSpan SendInterval = TimeSpan.FromMilliseconds(200);

        private DateTime lastSendTime;

        private int lastProgress = -1;

        public ProgressAsyncToJs(DateTime startTime)
        {
            lastSendTime = startTime;
        }

        public void ProgressAsyncSend(ProgressAsyncToJsModel model)
        {
            bool mustSend = model.IsCompleted || model.IsNetError || lastProgress < 0;
            if (!mustSend && (model.Progress == lastProgress || model.DateTimeNow - lastSendTime < SendInterval))
            {
                return;
            }
            lastSendTime = model.DateTimeNow;
            lastProgress = model.Progress;
            FrmMain.GetInstance().cw.addCSharpToJsEventHandler("PC.CsToJS_DownloadShowProgress", new object[] { JsonConvert.SerializeObject(model) });
        }
    }
}
