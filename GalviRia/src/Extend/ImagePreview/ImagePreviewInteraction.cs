/*
 * Object that the image preview page calls into. It inherits CEFBase messaging and adds: window
 * commands for FrmPicturePreview, title setting, saving an image from a URL to a file the user
 * picks, copying a base64 image to the clipboard, and reporting whether FrmChatMsg is visible. The
 * four window commands share lastTime, so a command arriving within 100 ms of the last accepted
 * one is dropped.
 */
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Extend.CEF;
using GalviRia.Forms;
using GalviRia.Module.filetrans.FileDownload;
using GalviRia.Util;
using PririVio.Common;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;

namespace GalviRia.Extend.ImagePreview
{
    public class ImagePreviewInteraction : CEFBase
    {
        /// <summary>
        /// MinValue lets the very first window command through.
        /// </summary>
        private DateTime lastTime = DateTime.MinValue; 

        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // A call less than 100 ms after the last accepted one is ignored; a second click 60 ms
            // later does nothing. lastTime is refreshed only when a call goes through.
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100))
            {
                return;
            }
            lastTime = DateTime.Now;
            FrmPicturePreview.Instance.Value.SetClose();
        }

        /// <summary>
        /// 最大化
        /// </summary>
        public void Maximize()
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100))
            {
                return;
            }
            lastTime = DateTime.Now;
            FrmPicturePreview.Instance.Value.SetMax();
        }

        /// <summary>
        /// 还原
        /// </summary>
        public void Normal()
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100))
            {
                return;
            }
            lastTime = DateTime.Now;
            FrmPicturePreview.Instance.Value.SetNormal();
        }

        /// <summary>
        /// 最小化
        /// </summary>
        public void Minimize()
        {
            if (DateTime.Now - lastTime < TimeSpan.FromMilliseconds(100))
            {
                return;
            }
            lastTime = DateTime.Now;
            FrmPicturePreview.Instance.Value.SetMin();
        }

        /// <summary>
        /// 设置照片标题
        /// </summary>
        public void SetTitle(string title)
        {
            FrmPicturePreview.Instance.Value.SetTitle(title);
        }
        
        /// <summary>
        /// 照片下载
        /// </summary>
        /// <param name="arg"></param>
        public void DownloadImage(Datas arg)
        {
            string url = arg.url;
            // The default file name is the last URL segment: ".../img/a.png" gives "a.png", and
            // any query string stays attached.
            var fileName = url.Split('/').LastOrDefault();

            SaveFileDialog sfdDownLoadFile = new SaveFileDialog();
            sfdDownLoadFile.FileName = fileName;
            sfdDownLoadFile.FilterIndex = 2;
            sfdDownLoadFile.RestoreDirectory = true;
            sfdDownLoadFile.Title = "另存为";
            string path = null;
            // The dialog runs on the main form's UI thread; Invoke blocks until it closes, so path
            // is settled before the check below, and cancelling leaves it null.
            FrmMain.GetInstance().Invoke(new Action(() =>
            {
                if (sfdDownLoadFile.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                path = sfdDownLoadFile.FileName;
            }));

            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }
            // When FrmProxy.isOpenProxy is set, the request uses Global.proxy with default
            // credentials. Otherwise Proxy = null sends the request with no proxy at all, not even
            // the system one.
            HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
            if (FrmProxy.isOpenProxy)
            {
                req.UseDefaultCredentials = true;
                req.Proxy = Global.proxy;
            }
            else
            {
                req.Proxy = null;
            }
            // The download runs synchronously on the caller's thread, and network or file errors
            // propagate out of this method.
            HttpWebResponse response = req.GetResponse() as HttpWebResponse;
            Stream stream = response.GetResponseStream();
            using (Stream updateStream = new FileStream(path, FileMode.Create))
            {
                // Copies the response in 1024-byte chunks until Read returns 0 at the end of the
                // stream.
                byte[] readBuffer = new byte[1024];
                int bytesRead = stream.Read(readBuffer, 0, readBuffer.Length);

                while (bytesRead > 0)
                {
                    updateStream.Write(readBuffer, 0, bytesRead);
                    bytesRead = stream.Read(readBuffer, 0, readBuffer.Length);
                }
                updateStream.Close();
                stream.Close();
            }
        }

        /// <summary>
        /// 复制图片
        /// </summary>
        public void CS_Main_PastePic(string base64)
        {
            try
            {
                // Any error from splitting, decoding or the clipboard is raised through Invoke and
                // swallowed by the empty catch.
                FrmMain.Instance.Value.Invoke(new Action(() =>
                {
                    // Only the text after the last comma is decoded, so
                    // "data:image/png;base64,AAAA" yields "AAAA", and plain base64 without a
                    // prefix passes whole. The clipboard needs the UI thread, hence the Invoke.
                    var arr = base64.Split(','); var filearr = arr[arr.Length - 1]; var picture = PictureHelper.Base64StringToBitmap(filearr); Clipboard.SetImage(picture);
                }));
            }
            catch (Exception)
            {
            }
        }

        public JsPromise<bool> CS_Mian_ChatWindowVisible()
        {
            // Returns an already successful promise holding the chat window's current Visible
            // flag.
            if (FrmChatMsg.Instance.Value.Visible)
            {
                return JsPromiseFactory.Success(true);
            }
            else
            {
                return JsPromiseFactory.Success(false);
            }
        }
    }
}
