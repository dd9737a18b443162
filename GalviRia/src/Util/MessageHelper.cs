/*
 * Decides whether a chat message in JSON mentions the given user. It looks for content.ext, parses
 * it as JSON, and checks each atList entry's crmId against the user's id or the @all marker. Any
 * missing part or parsing error gives false.
 */
using Newtonsoft.Json.Linq;
using System;

namespace GalviRia.Util
{
    public class MessageHelper
    {
        /// <summary>
        /// A crmId of "-1" marks a mention of everyone, which counts for every user.
        /// </summary>
        private const string AtAllCrmId = "-1";

        /// <summary>
        /// 是否有@我
        /// </summary>
        /// <param name="msgjson"></param>
        /// <returns></returns>
        public static bool CheckHasAteSelf(string msgjson,string crmId)
        {
            try
            {
                JObject msgjo = JObject.Parse(msgjson);
                JToken msgJToken;
                if (msgjo.TryGetValue("content", out msgJToken) && msgJToken.HasValues)
                {
                    if (msgJToken[@"ext"] != null)
                    {
                        // Parsing ext from its ToString form handles it whether it is stored as a
                        // nested object or as a JSON-encoded string.
                        JObject extjo = JObject.Parse(msgJToken[@"ext"].ToString());
                        JToken atJToken;
                        if (extjo.TryGetValue("atList", out atJToken))
                        {
                            foreach (var token in atJToken)
                            {
                                // An entry without crmId throws here, which is caught and gives
                                // false, even if a later entry would have matched.
                                if (token[@"crmId"].ToString() == crmId  || token[@"crmId"].ToString() == AtAllCrmId)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                
            }
            catch (Exception)
            {
                
            }

            return false;
        }
    }
}
