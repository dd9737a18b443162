using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using GalviRia.Common.RequestArgs;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Module.filetrans.FileDownload;
using Newtonsoft.Json;
using PririVio.SeqNlog;

namespace GalviRia.Common
{
    /// <summary>
    /// 接口请求：参数以JSON提交，带登录标识请求头，走全局代理，返回响应正文
    /// </summary>
    public class Request
    {
        public const string GET = "GET";
        public const string POST = "POST";
        /// <summary>
        /// 网络请求失败时的返回值
        /// </summary>
        public const string NetworkError = "网络异常";

        /// <summary>
        /// 提交请求，失败时返回 "网络异常"
        /// </summary>
        public string submitRequest(string url, object args = null, ReqestHeader header = null, string method = null, int timeout = 60000, bool keepAlive = false)
        {
            try
            {
                HttpWebRequest request = CreateRequest(url, args, header, method, timeout, keepAlive);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse errorResponse)
            {
                using (StreamReader reader = new StreamReader(errorResponse.GetResponseStream(), Encoding.UTF8))
                {
                    string body = reader.ReadToEnd();
                    Logger.Default.Error("submitRequest " + url + " " + (int)errorResponse.StatusCode);
                    return body.Length > 0 ? body : NetworkError;
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error("submitRequest " + url + " " + ex.Message, ex);
                return NetworkError;
            }
        }

        /// <summary>
        /// 与 submitRequest 相同的请求，经 HttpClient 发出；retryTimes 为失败后的重试次数
        /// </summary>
        public string submitRequestHttpclient(string url, object args = null, ReqestHeader header = null, string method = null, int retryTimes = 0, bool keepAlive = false)
        {
            HttpClientHandler handler = new HttpClientHandler();
            if (Global.proxy != null)
            {
                handler.Proxy = Global.proxy;
                handler.UseProxy = true;
            }
            using (HttpClient client = new HttpClient(handler))
            {
                for (int i = 0; ; i++)
                {
                    try
                    {
                        HttpRequestMessage message = new HttpRequestMessage(method == GET ? HttpMethod.Get : HttpMethod.Post, url);
                        foreach (var pair in HeaderValues(args, header))
                        {
                            message.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                        }
                        if (method != GET)
                        {
                            message.Content = new StringContent(args == null ? "{}" : JsonConvert.SerializeObject(args), Encoding.UTF8, "application/json");
                        }
                        message.Headers.ConnectionClose = !keepAlive;
                        HttpResponseMessage response = client.SendAsync(message).Result;
                        return response.Content.ReadAsStringAsync().Result;
                    }
                    catch (Exception ex)
                    {
                        Logger.Default.Error("submitRequestHttpclient " + url + " " + ex.Message, ex);
                        if (i >= retryTimes)
                        {
                            return NetworkError;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// GET 请求（参数不入正文，机构/项目取自参数的 userdata 入请求头），返回响应正文
        /// </summary>
        public string HttpGetRequest(string url, object args = null, ReqestHeader header = null, string method = GET, int timeout = 60000, bool keepAlive = false)
        {
            return submitRequest(url, args, header, method ?? GET, timeout, keepAlive);
        }

        /// <summary>
        /// 直接提交正文
        /// </summary>
        public string HttpPost(string url, string body, string contentType = "application/json", ReqestHeader header = null)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = POST;
                request.ContentType = contentType;
                if (Global.proxy != null)
                {
                    request.Proxy = Global.proxy;
                }
                foreach (var pair in HeaderValues(null, header))
                {
                    request.Headers[pair.Key] = pair.Value;
                }
                byte[] data = Encoding.UTF8.GetBytes(body ?? string.Empty);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error("HttpPost " + url + " " + ex.Message, ex);
                return NetworkError;
            }
        }

        /// <summary>
        /// 测试连接（代理设置界面用），失败返回空字符串
        /// </summary>
        public string PostRequestTest(string url, string body, int timeout, Encoding requestEncoding, Encoding responseEncoding, WebProxy proxy)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = POST;
                request.Timeout = timeout;
                request.ContentType = "application/json";
                request.Proxy = proxy;
                byte[] data = requestEncoding.GetBytes(body ?? string.Empty);
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), responseEncoding))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error("PostRequestTest " + url + " " + ex.Message, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 响应是否成功（code 为 "0"）
        /// </summary>
        public bool isSuccess(string result)
        {
            try
            {
                return ServerResultStatus.S200.Equals(Util.ToolUtils.getJson(result, ConstOperation.KeyOfStatus));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 下载图片到指定路径，返回从中读出的图片（不占用该文件，之后可删除）
        /// </summary>
        public System.Drawing.Image HttpDownloadFile(string url, string path)
        {
            DownloadFile(url, path);
            using (MemoryStream stream = new MemoryStream(File.ReadAllBytes(path)))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream))
            {
                return new System.Drawing.Bitmap(image);
            }
        }

        /// <summary>
        /// 下载文件到指定路径
        /// </summary>
        internal static void DownloadFile(string url, string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (WebClient client = NewWebClient())
            {
                client.DownloadFile(url, path);
            }
        }

        /// <summary>
        /// 下载文件到文件夹，文件名取自响应或地址，返回保存路径
        /// </summary>
        public string HttpDownloadFileXlsx(string url, string folderPath, string fileName = null, WebProxy proxy = null)
        {
            try
            {
                using (WebClient client = NewWebClient())
                {
                    if (proxy != null)
                    {
                        client.Proxy = proxy;
                    }
                    byte[] data = client.DownloadData(url);
                    if (string.IsNullOrEmpty(fileName))
                    {
                        fileName = ResponseFileName(client.ResponseHeaders?["Content-Disposition"], url);
                    }
                    string path = Path.Combine(folderPath, fileName);
                    File.WriteAllBytes(path, data);
                    return path;
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error("HttpDownloadFileXlsx " + url + " " + ex.Message, ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 下载压缩包到 path；path 已存在时改名为 "名称(n)"，并由 path 带回实际路径
        /// </summary>
        public bool RequestGlobalViewDownloadZip(string url, ref string path)
        {
            try
            {
                string folder = Path.GetDirectoryName(path);
                Directory.CreateDirectory(folder);
                string name = Path.GetFileNameWithoutExtension(path);
                string ext = Path.GetExtension(path);
                for (int i = 1; File.Exists(path); i++)
                {
                    path = Path.Combine(folder, name + "(" + i + ")" + ext);
                }
                DownloadFile(url, path);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("RequestGlobalViewDownloadZip " + url + " " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// 文件名：响应的 Content-Disposition，否则取地址的最后一段
        /// </summary>
        private static string ResponseFileName(string disposition, string url)
        {
            int index = disposition == null ? -1 : disposition.IndexOf("filename=", StringComparison.OrdinalIgnoreCase);
            return index >= 0
                ? Uri.UnescapeDataString(disposition.Substring(index + 9).Trim('"', ' ', ';'))
                : Path.GetFileName(new Uri(url).LocalPath);
        }

        /// <summary>
        /// 按 DownFile 的地址与字节区间下载到 ThreadPath（为文件夹时存入其中，文件名取 Filename 或响应），
        /// 正文为 Param（为空时为参数）；网络错误以 WebException 抛出
        /// </summary>
        public bool RequestDownloadFile(DownFile downFile, BaseInputArgs args = null)
        {
            HttpWebRequest request = CreateRequest(downFile.ThreadUrl, args, null, args == null ? GET : POST, 60000, true, downFile.Param);
            if (downFile.Endbyte > 0)
            {
                request.AddRange(downFile.Startbyte, downFile.Endbyte);
            }
            return WriteResponse(request, downFile, FileMode.Create);
        }

        /// <summary>
        /// 同 RequestDownloadFile，已下载部分续传（追加写入）
        /// </summary>
        public bool RequestDownloadFileNew(DownFile downFile, BaseInputArgs args = null)
        {
            long existing = File.Exists(downFile.ThreadPath) ? new FileInfo(downFile.ThreadPath).Length : 0;
            HttpWebRequest request = CreateRequest(downFile.ThreadUrl, args, null, args == null ? GET : POST, 60000, true, downFile.Param);
            if (existing > 0 || downFile.Endbyte > 0)
            {
                long start = downFile.Startbyte + existing;
                if (downFile.Endbyte > 0)
                {
                    request.AddRange(start, downFile.Endbyte);
                }
                else
                {
                    request.AddRange(start);
                }
            }
            return WriteResponse(request, downFile, FileMode.Append);
        }

        private bool WriteResponse(HttpWebRequest request, DownFile downFile, FileMode mode)
        {
            downFile.DownStartTime = DateTime.Now;
            using (WebResponse response = request.GetResponse())
            {
                if (Directory.Exists(downFile.ThreadPath))
                {
                    string name = string.IsNullOrEmpty(downFile.Filename) ? ResponseFileName(response.Headers["Content-Disposition"], downFile.ThreadUrl) : downFile.Filename;
                    string path = Path.Combine(downFile.ThreadPath, name);
                    for (int i = 1; File.Exists(path); i++)
                    {
                        path = Path.Combine(downFile.ThreadPath, Path.GetFileNameWithoutExtension(name) + "(" + i + ")" + Path.GetExtension(name));
                    }
                    downFile.ThreadPath = path;
                }
                string folder = Path.GetDirectoryName(downFile.ThreadPath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                using (Stream input = response.GetResponseStream())
                using (FileStream output = new FileStream(downFile.ThreadPath, mode, FileAccess.Write))
                {
                    byte[] buffer = new byte[81920];
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        downFile.DownedAllFileSize += read;
                    }
                }
            }
            downFile.DownEndTime = DateTime.Now;
            return true;
        }

        private HttpWebRequest CreateRequest(string url, object args, ReqestHeader header, string method, int timeout, bool keepAlive, string body = null)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method ?? POST;
            request.Timeout = timeout;
            request.KeepAlive = keepAlive;
            request.ContentType = "application/json;charset=UTF-8";
            if (Global.proxy != null)
            {
                request.Proxy = Global.proxy;
            }
            foreach (var pair in HeaderValues(args, header))
            {
                request.Headers[pair.Key] = pair.Value;
            }
            if (request.Method != GET)
            {
                byte[] data = Encoding.UTF8.GetBytes(!string.IsNullOrEmpty(body) ? body : args == null ? "{}" : JsonConvert.SerializeObject(args));
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            return request;
        }

        /// <summary>
        /// 请求头：未给出时取当前登录的 token、用户与参数中的机构/项目
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, string> HeaderValues(object args, ReqestHeader header)
        {
            if (header == null)
            {
                header = new ReqestHeader();
                header.token = string.IsNullOrEmpty(ConstOperation.ParaTokenValue) ? header.token : ConstOperation.ParaTokenValue;
                header.userId = string.IsNullOrEmpty(Global.LoginUserId) ? header.userId : Global.LoginUserId;
                header.crmId = Global.loginout?.data?.userinfo?.crmId ?? header.crmId;
                var userdata = (args as BaseInputArgs)?.userdata;
                if (userdata != null)
                {
                    header.orgId = userdata.orgId ?? header.orgId;
                    header.projectId = userdata.projectId ?? header.projectId;
                }
            }
            var values = new System.Collections.Generic.Dictionary<string, string>();
            foreach (var property in typeof(ReqestHeader).GetProperties())
            {
                object value = property.GetValue(header);
                if (value != null)
                {
                    values[property.Name] = value.ToString();
                }
            }
            return values;
        }

        private static WebClient NewWebClient()
        {
            WebClient client = new WebClient();
            if (Global.proxy != null)
            {
                client.Proxy = Global.proxy;
            }
            client.Headers["token"] = ConstOperation.ParaTokenValue;
            return client;
        }
    }
}
