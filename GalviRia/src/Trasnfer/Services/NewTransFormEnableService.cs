/*
 * Holds two process-wide flags, each computed once on first read through Lazy<bool> and cached
 * after that. DebugMode is true when a file named debug_on exists in the application base
 * directory. ServiceConfig asks the server's switch endpoint once and returns its data.enable
 * value. Because the value is cached, a failed or false answer stays false until the process
 * restarts.
 */
using GalviRia.Common;
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using PririVio.SeqNlog;

namespace GalviRia.Trasnfer.Services
{
    internal class NewTransFormEnableService
    {
        public const string SwitchUrl = "/global/pc/newtransform";
        public static Lazy<bool> DebugMode = new Lazy<bool>(() =>
        {
            try
            {
                // The file name is appended straight to BaseDirectory with no separator added.
                string fileName = $"{AppDomain.CurrentDomain.BaseDirectory}debug_on";
                return File.Exists(fileName);
            }
            catch (Exception)
            {
                return false;
            }
        });
        public static Lazy<bool> ServiceConfig = new Lazy<bool>(() =>
        {
            try
            {
                Request request = new Request();
                Dictionary<string, object> params1 = new Dictionary<string, object>();
                String urlparams = "?token=" + ConstOperation.ParaTokenValue;
                string urlString = ConstOperation.DOC_URL + SwitchUrl + urlparams;
                string responseResult = request.submitRequestHttpclient(urlString, null, null, null, 1, false);
                var result = JObject.Parse(responseResult);
                // If data or enable is missing, or enable can't convert to bool, an exception is
                // thrown and the catch returns false.
                if ((bool)result["data"]["enable"])
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                // Only a fixed message is logged, without the exception, and the false result is
                // cached for the life of the process.
                Logger.Default.Error("解析传输列表配置开关失败。");
                return false;
            }
        });
    }
}
