/*
 * Records an error text as a warning in the local log, then posts it as JSON to the document
 * service's log upload endpoint, discarding any failure.
 */
using Newtonsoft.Json;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Common;
using System;
using PririVio.SeqNlog;

namespace DataCompensate
{
    class LogUploadHelper
    {
        public static void LogUpload(string err)
        {
            // Any exception from logging or the request is caught and dropped, so callers never
            // fail because of an upload.
            try
            {
                PririVio.SeqNlog.Logger.Default.Warn(err??"");
                GalviRia.Common.Request request = new GalviRia.Common.Request();
                string url = ConstOperation.DOC_URL + "/rfs/log/upload";
                LogUploadArgs args = new LogUploadArgs
                {
                    data = JsonConvert.SerializeObject(new { error = err })
                };
                // The timeout is 60 * 1000 milliseconds, i.e. 60 seconds.
                string body = request.submitRequest(url, args, null, null, 60 * 1000, false);
            }
            catch (Exception)
            {
            }
        }
        
    }
    public class LogUploadArgs : BaseInputArgs
    {
        /// <summary>
        /// Holds the serialized JSON string, such as {"error":"disk full"} for err "disk full".
        /// </summary>
        public object data { get; set; }
    }
}
