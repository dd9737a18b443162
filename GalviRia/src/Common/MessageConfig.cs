/*
 * Decides whether an incoming JSON message should be filtered. A message is ignored when its
 * session id is in a settable ignore list or its content carries a true denoise flag, but a chat
 * message that mentions the logged-in user passes first.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GalviRia.Common
{
    public class MessageConfig
    {
        /// <summary>
        /// Only the IgnoreSessionIdList setter sets this to true; adding items to the returned list
        /// in place leaves it unchanged.
        /// </summary>
        public bool HasSetIgnoreSessionIdList = false;
        List<string> ignoreSessionIdList = new List<string>();
        public List<string> IgnoreSessionIdList
        {
            get
            {
                return ignoreSessionIdList;
            }
            set
            {
                ignoreSessionIdList = value;
                HasSetIgnoreSessionIdList = true;
            }
        }

        public bool CheckIsIgnore(string msgjson)
        {
            try
            {
                string type = Util.ToolUtils.getJson(msgjson, ConstOperation.KeyOfType);
                if (type == "chat")
                {//如果是chat类型
                    // A mention of the current user takes priority over every filter below, so
                    // such chat messages are not dropped.
                    if (Util.MessageHelper.CheckHasAteSelf(msgjson, Global.loginout.data.userinfo.crmId))
                        return false;
                }

                string sessionId = null;
                if (JObject.Parse(msgjson).TryGetValue("sessionId", out JToken sessionIdToken))
                {
                    sessionId = sessionIdToken.ToString();
                }

                // A missing or blank top-level sessionId falls back to content.sessionId; if that
                // lookup throws, the error is logged and sessionId stays null.
                if (string.IsNullOrWhiteSpace(sessionId))
                {
                    try
                    {
                        if (Util.ToolUtils.ToDictionary(JObject.Parse(msgjson).GetValue("content")).TryGetValue("sessionId", out object sessionIdObj))
                        {
                            sessionId = sessionIdObj.ToString();
                        }
                    }
                    catch (Exception)
                    {
                        PririVio.SeqNlog.Logger.Default.Error("CheckIsIgnore  " + msgjson);
                    }
                }

                try
                {
                    // A missing content or denoise field throws here and is swallowed, so the
                    // check simply falls through.
                    if ((bool)JObject.Parse(msgjson)["content"]["denoise"])
                    {//消息解析成JSON是否有denoise表示过滤项
                        return true;
                    }
                }
                catch { }
                if (!string.IsNullOrWhiteSpace(sessionId) && IgnoreSessionIdList.Contains(sessionId))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                PririVio.SeqNlog.Logger.Default.Error("CheckIsIgnore  " + msgjson);
            }
            // Reached when nothing matched or when parsing failed, so malformed JSON is never
            // filtered.
            return false;//不是过滤消息返回false
        }
    }
}
