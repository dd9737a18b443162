/*
 * Wraps the two HTTP operations the updater needs: a JSON POST that returns the reply body as
 * text, and a file download that reports progress and completion through events. Both wait
 * synchronously on the network, so a caller on a UI thread blocks until they finish.
 */
using PririVio.SeqNlog;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace PririVio.UpdateProgram.NetWork
{
    class HttpHelper
    {
        /// <summary>
        /// http post请求
        /// </summary>
        public string HttpPost(string url, string postData)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {

                    //使用 Transport Layer Security (TLS) 1.2 协议。
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                    HttpContent httpContent = new StringContent(postData, Encoding.UTF8, "application/json");//表示通过Post传递Json数据
                    Task<HttpResponseMessage> response = client.PostAsync(url, httpContent);
                    // Blocks on the task. Only a 200 reply returns its body; any other status or
                    // an exception falls through to return null.
                    HttpResponseMessage result = response.Result;
                    if (result.StatusCode == HttpStatusCode.OK)
                    {
                        Task<string> resultStringTask = result.Content.ReadAsStringAsync();
                        resultStringTask.Wait();
                        return resultStringTask.Result;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
            return null;

        }

        public event AlarmEventHandler Alarm;
        public event EventFileCompletedHandler EventFileCompletedEvent;
        public delegate void AlarmEventHandler(double process, string fileName);


        public delegate void EventFileCompletedHandler(bool Completed);

        public void downloadFile(string url, string saveFileName)
        {
            Stream streamNew = null;
            Stream streamOld = null;
            try
            {
                HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(new Uri(url));
                // Ten-second limits apply to getting the response and to each read or write on the
                // stream.
                hwr.Timeout = 10000;
                hwr.ReadWriteTimeout = 10000;
                HttpWebResponse response = (HttpWebResponse)hwr.GetResponse();
                streamOld = response.GetResponseStream();
                long totalLength = response.ContentLength;
                streamNew = new FileStream(saveFileName, FileMode.Create, FileAccess.ReadWrite);
                long totalDownBytes = 0;
                byte[] b1 = new byte[1024];
                int n = 0;
                double process = 0;
                while ((n = streamOld.Read(b1, 0, b1.Length)) > 0)
                {
                    streamNew.Write(b1, 0, n);
                    // Flushing after each 1024-byte chunk keeps the file on disk in step with the
                    // reported progress.
                    streamNew.Flush();
                    totalDownBytes = n + totalDownBytes;
                    // Fraction of the announced length, scaled to percent below. For example, 512
                    // of 2048 bytes gives 0.25 and an event value of 25.
                    process = Convert.ToDouble(totalDownBytes) / (Convert.ToDouble(totalLength));//计算进度条
                    this.Alarm(process * 100, saveFileName);
                }



                streamNew.Close();
                streamOld.Close();

                this.EventFileCompletedEvent(true);

            }
            catch (Exception ex)
            {
                // Closes whichever streams were opened before the error, logs it as a warning and
                // rethrows, so the completion event is not raised on failure.
                if (streamNew != null)
                    streamNew.Close();
                if (streamOld != null)
                    streamOld.Close();
                Logger.Default.Warn(ex.Message, ex);
                throw ex;
            }


        }
    }
}
