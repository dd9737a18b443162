/*
 * Fetches the newest hot-update package information from the open-platform service and sets the
 * page addresses the client loads. RequestHotMessage builds a request from the executable's file
 * version and the configured update type. The same choice also sets the shared
 * ConstOperation.EnvironmentType. It then posts the request through RequestWithRetry, which makes
 * up to three attempts. Under the "pro" profile the page addresses come from the returned package
 * path, and only when the response code is 0. Under any other profile they point at
 * ConstOperation.TEST_URL, whatever the response. Exceptions are logged, and the caller receives
 * whatever Result had been built so far.
 */
using Newtonsoft.Json;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Hotupdate;
using GalviRia.Util;
using PririVio.Model.Emun;
using PririVio.Model.UpdateModel;
using PririVio.SeqNlog;
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;


namespace GalviRia.Common.HotRequestCommon
{
    public class HotRequest
    {
        /// <summary>
        /// Read once, when the class is first used, from the executable in the application base
        /// directory.
        /// </summary>
        static FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(AppDomain.CurrentDomain.BaseDirectory + "GalviRia.exe");
        public static Result RequestHotMessage()
        {
            Result model = new Result();
            try
            {
                //请求客户端和类型信息
                HotUpdateModel hotUpdateModel = new HotUpdateModel();
                hotUpdateModel.clientType = 0;
                hotUpdateModel.clientRelyVersion = fileVersionInfo.FileVersion.Replace(".", string.Empty);

                //设置选择的测试环境
                switch (ConstOperation.UpdateType)
                {
                    // Update type "0"–"3" selects DEV, QA, UAT or PRO, and any other value, null
                    // included, falls to TEST. EnvironmentType becomes 2 for DEV, QA and TEST, 0
                    // for UAT and 1 for PRO.
                    case ("0"):
                        hotUpdateModel.updateEnv = HotUpdateEmun.DEV.ToString();
                        //环境固定为测试
                        ConstOperation.EnvironmentType = 2;
                        break;
                    case ("1"):
                        hotUpdateModel.updateEnv = HotUpdateEmun.QA.ToString();
                        //环境固定为测试
                        ConstOperation.EnvironmentType = 2;
                        break;
                    case ("2"):
                        hotUpdateModel.updateEnv = HotUpdateEmun.UAT.ToString();
                        //环境改变
                        ConstOperation.EnvironmentType = 0;
                        break;
                    case ("3"):
                        hotUpdateModel.updateEnv = HotUpdateEmun.PRO.ToString();
                        //环境改变
                        ConstOperation.EnvironmentType = 1;
                        break;
                    default:
                        hotUpdateModel.updateEnv = HotUpdateEmun.TEST.ToString();
                        //环境固定为测试
                        ConstOperation.EnvironmentType = 2;
                        break;
                }


                // The configured base address and the path are joined directly, so the path's
                // leading slash is the only separator.
                string url = UserLocalConfigSettings.Instance.ReadSetting(ConfigPara.Openplatform) + "/openplat/saas/client/manage/getRecentVersion";
                Logger.Default.Info($"请求地址{url} 请求参数{JsonConvert.SerializeObject(hotUpdateModel)}");
                string returnStr = RequestWithRetry(url, hotUpdateModel);

                // When every attempt returns nothing, model stays the freshly constructed Result.
                if (!string.IsNullOrEmpty(returnStr))
                {
                    model = JsonConvert.DeserializeObject<Result>(returnStr);
                }
                else
                {
                    Logger.Default.Error("请求返回结果为空，无法解析热更新信息");
                }

                // The profile comparison is exact and case-sensitive.
                if (ConstOperation.profile == "pro")
                {//正式
                    // On any other code, or a null result, the page addresses are left as they
                    // were.
                    if (model != null && model.code.Equals(0))
                    {//成功
                        // Each address is the returned package path, a slash, and the page file
                        // name.
                        HotupdateManger.hotHostHtml.IndexHtml = model.data.packagePath + "/" + "index.html";
                        HotupdateManger.hotHostHtml.ImChatPhotoPreviewHtml = model.data.packagePath + "/" + "imChatPhotoPreview.html";
                        HotupdateManger.hotHostHtml.InternalMsgHtml = model.data.packagePath + "/" + "internalMsg.html";
                        HotupdateManger.hotHostHtml.ChatFreeWindowHtml = model.data.packagePath + "/" + "chatFreeWindow.html";
                        HotupdateManger.hotHostHtml.DocFreeWindowHtml = model.data.packagePath + "/" + "docFreeWindow.html";
                    }

                }
                else
                {
                    //off test  抛出的是测试地址 防止接口挂了 客户端 打开空白模板
                    HotupdateManger.hotHostHtml.IndexHtml = ConstOperation.TEST_URL + "/" + "index.html";
                    HotupdateManger.hotHostHtml.ImChatPhotoPreviewHtml = ConstOperation.TEST_URL + "/" + "imChatPhotoPreview.html";
                    HotupdateManger.hotHostHtml.InternalMsgHtml = ConstOperation.TEST_URL + "/" + "internalMsg.html";
                    HotupdateManger.hotHostHtml.ChatFreeWindowHtml = ConstOperation.TEST_URL + "/" + "chatFreeWindow.html";
                    HotupdateManger.hotHostHtml.DocFreeWindowHtml = ConstOperation.TEST_URL + "/" + "docFreeWindow.html";
                }

            }
            catch (Exception ex)
            {
                // Only the message is logged. The returned model is either the default Result or
                // the one already deserialized.
                Logger.Default.Error(ex.Message);
            }
            return model;
        }

        /// <summary>
        /// 请求方法，失败时重试3次
        /// </summary>
        /// <param name="url">请求地址</param>
        /// <param name="model">请求参数</param>
        /// <returns>请求结果（JSON字符串）</returns>
        private static string RequestWithRetry(string url, HotUpdateModel model)
        {
            // One client and one argument object are reused for all attempts.
            Request requestClient = new Request();

            HotUpdateInputArgs hotUpdateInputArgs = new HotUpdateInputArgs()
            {
                data = model
            };
                        
            string returnStr = null;
            // An attempt fails when the response is null, empty or contains the network-error
            // marker text. Each failure, including the third, is followed by a 500 ms pause.
            for (int attempt = 0; attempt < 3; attempt++)
            {
                returnStr = requestClient.submitRequest(url, hotUpdateInputArgs, null, null, 60000, false);

                // 如果请求成功且无网络异常相关内容，则直接返回
                if (!string.IsNullOrEmpty(returnStr) && returnStr.IndexOf("网络异常") < 0)
                {
                    return returnStr;
                }

                // 重试前打印日志
                Logger.Default.Warn($"第 {attempt + 1} 次请求失败，准备重试...");

                // 重试前等待500ms
                System.Threading.Thread.Sleep(500);
            }

            // 3次重试后依然失败
            Logger.Default.Error($"请求地址 {url} 已重试 3 次，仍然失败");
            // The last response may be null, empty or the marker text. RequestHotMessage treats
            // only the first two as missing.
            return returnStr;
        }

        /// <summary>
        /// Nests the update model under a data property, beside whatever BaseInputArgs carries.
        /// </summary>
        private class HotUpdateInputArgs : BaseInputArgs
        {
            public HotUpdateModel data { get; set; }
        }

    }
}
