/*
 * Builds the update server's request URLs from a config file, turns its replies into version
 * results, and relays download progress from the HTTP helper to its own subscribers. The
 * constructor must run first. It fills the static BaseUrl and Environment, which every later call
 * appends to. These values are shared by all instances, and each construction overwrites them when
 * the keys are present.
 */
using Newtonsoft.Json;
using PririVio.SeqNlog;
using GalviRia.Common.RequestArgs.outputArgs;
using PririVio.UpdateProgram.NetWork;
using System;

namespace PririVio.UpdateProgram.Client
{
    class SendClient
    {
        public static string BaseUrl { get; set; }
        public static string Environment { get; set; }

        HttpHelper httpHelper = new HttpHelper();

        public SendClient()
        {
            System.Configuration.ExeConfigurationFileMap fileMap = new System.Configuration.ExeConfigurationFileMap();
            // Reads <base directory>\config\UserConfigSettings.config rather than the app's own
            // config file. A missing key leaves the static value as it was.
            fileMap.ExeConfigFilename = System.IO.Path.Combine(System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "config"), "UserConfigSettings.config");
            var newConfig = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(fileMap, System.Configuration.ConfigurationUserLevel.None);
            if (newConfig.AppSettings.Settings["sys_url"] != null)
                BaseUrl = newConfig.AppSettings.Settings["sys_url"].Value;

            //PC环境值
            if (newConfig.AppSettings.Settings["UpdateType"] != null)
            {
                Environment = newConfig.AppSettings.Settings["UpdateType"].Value;
            }
        }

        /// <summary>
        /// 获取系统更新版本
        /// </summary>
        public SelectVersionOutputArgs GetSystemUpdateVersion(string AppapendUrl) {
           

            try
            {
                // The environment value goes after the caller's path. With AppapendUrl "/v/" and
                // Environment "pc1", the request goes to BaseUrl + "/v/pc1".
                AppapendUrl += Environment;
                string postResult = httpHelper.HttpPost(BaseUrl + AppapendUrl, string.Empty);
                SelectVersionOutputArgs _result = JsonConvert.DeserializeObject<SelectVersionOutputArgs>(postResult);
                return _result;
            }
            catch (Exception ex)
            {

                // Any exception, including a failed parse of the reply, is logged and reaches the
                // caller as null.
                Logger.Default.Error(ex.Message, ex);
                return null;
            }
        }

        public event AlarmEventHandler Alarm;
        public event EventFileCompletedHandler EventFileCompletedEvent;
        public delegate void AlarmEventHandler(double process, string fileName);
        public delegate void EventFileCompletedHandler(bool Completed);


        public void DownloadFile(string url, string fileName)
        {
            // Forwards the helper's percent progress (0 to 100) and its completion flag to this
            // class's events. The download below blocks until it ends, and errors from the helper
            // propagate to the caller.
            httpHelper.Alarm += (s, e) =>
            {
                Alarm(s, e);
            };
            httpHelper.EventFileCompletedEvent += (s) =>
            {
                EventFileCompletedEvent(s);
            };
            httpHelper.downloadFile(url, fileName);
          
        }

        public string CheckedOpenNewPC()
        {
            try {
                string appParh = "/global/pc/selectPcVersion/"+Environment;
                string postResult = httpHelper.HttpPost(BaseUrl + appParh, string.Empty);
                SelectVersionOutputArgs _result = JsonConvert.DeserializeObject<SelectVersionOutputArgs>(postResult);
                return "false";
            } catch (Exception ex) {
                Logger.Default.Error(ex.Message, ex);
                return null;
            }

        }
    }
}
