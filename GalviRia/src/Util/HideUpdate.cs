/*
 * Gets update information, works out a download URL and a local file name, and downloads the file
 * over HTTP. RunHideUpdate calls getUpdateInfo, reads "downurl" and "sys_version" from its JSON,
 * and then calls downloadFile. getUpdateInfo builds the request parameters as JSON and encrypts
 * them. It returns the data field only when the status is S200, and an empty string otherwise.
 * downloadFile honours the proxy setting in FrmProxy and reports its result as a bool.
 */
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Forms;
using System;
using System.IO;
using System.Net;
using File = Alphaleonis.Win32.Filesystem.File;
namespace GalviRia.Util
{
    public class HideUpdate
    {
        /// <summary>
        /// 点击客户端更新，开始启动更新
        /// </summary>
        [Obsolete("暂时无调用")]
        public void RunHideUpdate()
        {
            try
            {
                string result = getUpdateInfo("");
                // A null or empty result ends the update quietly.
                if (result == null || result.Length <= 0)
                {
                    return;
                }
                JObject content = ToolUtils.getJsonObj(result);
                string update_url = content.Property("downurl") == null ? "" : content["downurl"].ToString();
                string sys_version = content.Property("sys_version") == null ? "" : content["sys_version"].ToString();
                string fileName = "";
                // When no download URL is supplied, a fixed URL with a 6-character random query
                // string is used. The file name is then built from the version, so "3.1" gives
                // "update_offical_3.1.zip".
                if (update_url == null || update_url.Length == 0)
                {
                    // 没有url
                    update_url = "http://downloads.example/download_update.jsp?" + ToolUtils.getRandomString(6);
                    fileName = "update_offical_" + sys_version + ".zip";
                }
                else
                {
                    // With a server URL, the local name comes from the URL itself through
                    // Doc.getFullName.
                    fileName = Doc.getFullName(update_url);
                }

                string filePath = Global.getPath(fileName);

                downloadFile(update_url, filePath);
            }
            catch (Exception)
            {

            }

        }

        public string getUpdateInfo(string s_Version)
        {
            JObject op = new JObject();
            op.Add(ConstOperation.ParaModelName, "UpdateModel");
            op.Add(ConstOperation.ParaModelMethod, "getUpdateInfoByVersion");
            op.Add(ConstOperation.loginType, ConstOperation.loginTypeValue);
            op.Add("sys_version", s_Version);

            String info = ToolUtils.ParamEncrypt(op.ToString());
            try
            {
                String m_Url = ConstOperation.getUrl();   //对应当前的Servlet进行取值
                Request requestHide = new Request();

                string returnValue = "";

                String isSuccess = ToolUtils.getJson(returnValue, ConstOperation.KeyOfStatus);
                // Any status other than S200 gives "", the same value as a thrown exception, so
                // callers only see "no update".
                if (isSuccess.Equals(ServerResultStatus.S200))
                {
                    return ToolUtils.getJson(returnValue, ConstOperation.KeyOfDatas);
                }
                else
                {
                    return "";
                }

            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        ///  下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="saveFileName"></param>
        /// <returns></returns>
        public static bool downloadFile(String url, string saveFileName)
        {
            try
            {
                // If the target file already exists it is treated as downloaded, and no request is
                // made.
                if (File.Exists(saveFileName))
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }

            Stream stream = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));

                // With the proxy switched on, Global.proxy is used with the default credentials.
                // Otherwise the proxy is set to null, so even a system proxy is bypassed.
                if (FrmProxy.isOpenProxy)
                {
                    request.UseDefaultCredentials = true;
                    request.Proxy = Global.proxy;
                }
                else
                {
                    request.Proxy = null;//禁止使用代理
                }
                //设置超时时间
                request.Timeout = 30000;
                // Timeout covers getting the response and ReadWriteTimeout covers each stream
                // read, both at 30 seconds.
                request.ReadWriteTimeout = 30000;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream responseStream = response.GetResponseStream();

                long contentLength = response.ContentLength;
                if (contentLength <= 0)
                {
                    contentLength = 1024 * 1024 * 10;
                }

                // FileMode.Create truncates any file created at that path since the check above.
                stream = File.Open(saveFileName, FileMode.Create, FileAccess.ReadWrite);

                //创建本地文件写入流
                byte[] bArr = new byte[1024];

                int size = 0;

                // Copies in 1 KiB pieces until Read returns 0 at the end of the response.
                while ((size = responseStream.Read(bArr, 0, (int)bArr.Length)) > 0)
                {
                    stream.Write(bArr, 0, size);
                }

                stream.Close();
                responseStream.Close();
                return true;
            }
            catch (WebException)
            {
                // Only WebException is handled here. It closes and deletes the partial file so a
                // later call does not mistake it for a finished download; other exceptions reach
                // the caller.
                try
                {
                    if (stream != null)
                    {
                        stream.Close();
                    }
                    File.Delete(saveFileName);
                    File.Delete(saveFileName);
                }
                catch (Exception)
                {
                }

                return false;
            }
        }
    }
}
