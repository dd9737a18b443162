/*
 * Downloads a file through Request and reports the outcome as a JObject. The JObject holds
 * ret_str, a status code under ConstOperation.KeyOfStatus and, on failure, a message under
 * KeyOfMsg. Exceptions are caught and turned into status values rather than thrown to the caller.
 */
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.Common.RequestArgs.inputArgs;
using PririVio.SeqNlog;
using System;
using System.Net;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class DownloadFileByUrl
    {
        public JObject HttpDownload(DownFile downFile, BaseInputArgs baseInputArgs = null, bool isNew = false)
        {
            JObject result = new JObject();

            try
            {
                // When IsRfs is true, nothing is requested and an empty JObject is returned with
                // no status key.
                if (!downFile.IsRfs)
                {
                    Request request = new Request();
                    // isNew selects RequestDownloadFileNew instead of RequestDownloadFile. Both
                    // calls get the same DownFile and arguments.
                    bool flag = isNew ? (request.RequestDownloadFileNew(downFile, baseInputArgs)) : (request.RequestDownloadFile(downFile, baseInputArgs));
                    if (flag)
                    {
                        result["ret_str"] = "True";
                        // Status "200" marks success, and path reports downFile.ThreadPath.
                        result[ConstOperation.KeyOfStatus] = "200";
                        result["path"] = downFile.ThreadPath;
                    }
                    else
                    {
                        Logger.Default.Error("----------------下载失败！-----------" + downFile.ThreadUrl);
                        result["ret_str"] = "Fail";
                        result[ConstOperation.KeyOfStatus] = "201";
                        result[ConstOperation.KeyOfMsg] = "程序异常";
                    }
                }
            }
            catch (WebException e)
            {
                // WebException is caught before the general handler and reported as status "301".
                // This keeps it separate from the "201" used for a false result or any other
                // exception.
                Logger.Default.Error("----------------下载失败 网络异常,请重试！-----------" + downFile.ThreadUrl);
                result["ret_str"] = "Fail";
                result[ConstOperation.KeyOfStatus] = "301";
                result[ConstOperation.KeyOfMsg] = "网络异常,请重试";
                Logger.Default.Error("<Finally HttpDownload>", e);
            }
            catch (Exception e)
            {
                Logger.Default.Error("----------------下载失败 程序异常！-----------" + downFile.ThreadUrl);
                result["ret_str"] = "Fail";
                result[ConstOperation.KeyOfStatus] = "201";
                result[ConstOperation.KeyOfMsg] = "程序异常";
                Logger.Default.Error("<Finally HttpDownload>", e);
            }

            return result;
        }
    }
}
