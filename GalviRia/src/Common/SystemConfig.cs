/*
 * Keeps client settings pulled from the server in static fields, and builds product login links
 * through further server calls. initSystemConfig requests the whole parameter list, walks its
 * key/value entries, stores the keys it knows here and copies several into ConstOperation, where
 * other code reads them; until it runs, those fields hold null or zero. GetCheckTreasureLoginArgu
 * and getElangShenLogin both query UserModel.querySysProdByUserId with the user id held by FrmMain
 * and use the datas field only on status 200.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Module.login;
using GalviRia.Module.onlinebrowser;
using GalviRia.Util;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Linq;

namespace GalviRia.Common
{
    class SystemConfig
    {
        /// <summary>
        /// This and the next two strings receive the v value of the entry whose k equals the field
        /// name, and stay null if the server omits that key.
        /// </summary>
        public static string yxz_kr;

        public static string elangshen_login;

        public static string elangshen_wenku;

        /// <summary>
        /// The next four counts come from the JSON inside the client_times entry; each is replaced
        /// only when its property text is non-empty, so an empty value keeps the previous number,
        /// zero at start.
        /// </summary>
        public static int msg_taolun;

        public static int msg_personal;

        public static int msg_number;

        public static int base_data;

        /// <summary>
        /// Start and end are parsed from a sync_time value written as two dash-joined integers.
        /// </summary>
        public static int sync_time_start;

        public static int sync_time_end;

        /// <summary>
        /// Of these addresses only CRM_UserCenterPage is assigned in this class, by SetAddress; the
        /// matching _Key constants name the JSON property holding each one.
        /// </summary>
        public static string CRM_UserCenterPage = "";
        public static string CRM_UserCheckEmail = "";
        public static string CRM_UserCheckPhone = "";
        public static string CRM_ToUserBindEmail = "";
        public static string CRM_ToUserBindPhone = "";
        public const string CRM_UserCenterPage_Key = "crm_userCenterPage";
        public const string CRM_UserCheckEmail_Key = "crm_userCheckEmail";
        public const string CRM_UserCheckPhone_Key = "crm_userCheckPhone";
        public const string CRM_ToUserBindEmail_Key = "crm_toUserBindEmail";
        public const string CRM_ToUserBindPhone_Key = "crm_toUserBindPhone";

        public static void initSystemConfig()
        {
            try
            {
                // Parameters travel as a two-column name/value table; this request sends an empty
                // one.
                String[,] args = new String[,] { };
                String response = ServerOperation.doingMethod("SysConfigModel", "getAllParameterList", args);
                String status = ToolUtils.getJson(response, ConstOperation.KeyOfStatus);
                // Any other status leaves every setting at its current value.
                if (status.Equals(ServerResultStatus.S200))
                {
                    String datas = ToolUtils.getJson(response, ConstOperation.KeyOfDatas);
                    JArray jarry = ToolUtils.getJsonArrayObj(datas);
                    for (int i = 0; i < jarry.Count; i++)
                    {
                        // A failing entry, such as one without k or v or with unparsable numbers,
                        // is dropped here so the loop goes on to the remaining entries.
                        try
                        {
                            JObject jobj = (JObject)jarry[i];
                            String k = jobj["k"].ToString();
                            if ("yxz_kr".Equals(k))
                            {
                                yxz_kr = jobj["v"].ToString();
                            }

                            if ("elangshen_login".Equals(k))
                            {
                                elangshen_login = jobj["v"].ToString();
                            }

                            if ("elangshen_wenku".Equals(k))
                            {
                                elangshen_wenku = jobj["v"].ToString();
                            }
                            // This key's name lives in ConstOperation, and its value goes straight
                            // into ConstOperation.Faqrobot_Url with no field in this class.
                            if (ConstOperation.Faqrobot_UrlKey.Equals(k))
                            {
                                ConstOperation.Faqrobot_Url = jobj["v"].ToString();
                            }
                            if ("client_times".Equals(k))
                            {
                                String v = jobj["v"].ToString();
                                // The v of client_times is a JSON object in string form, so it is
                                // parsed a second time.
                                JObject jo = (JObject)JsonConvert.DeserializeObject(v);

                                // A property absent from that object makes ToString throw, and
                                // int.Parse throws on non-numeric text; either ends in the entry
                                // catch and skips the remaining client_times fields.
                                if (!string.IsNullOrEmpty(jo["msg_taolun"].ToString()))
                                {
                                    msg_taolun = int.Parse(jo["msg_taolun"].ToString());
                                    ConstOperation.msg_taolun = msg_taolun;
                                }
                                if (!string.IsNullOrEmpty(jo["msg_personal"].ToString()))
                                {
                                    msg_personal = int.Parse(jo["msg_personal"].ToString());
                                    ConstOperation.msg_personal = msg_personal;
                                }
                                if (!string.IsNullOrEmpty(jo["msg_number"].ToString()))
                                {
                                    msg_number = int.Parse(jo["msg_number"].ToString());
                                    ConstOperation.msg_number = msg_number;
                                }

                                if (!string.IsNullOrEmpty(jo["base_data"].ToString()))
                                {
                                    base_data = int.Parse(jo["base_data"].ToString());
                                    ConstOperation.base_data = base_data;
                                }
                                //sync_time
                                if (!string.IsNullOrEmpty(jo["sync_time"].ToString()))
                                {
                                    // For "8-18" this gives start 8 and end 18; a value without a
                                    // dash yields one element, so reading time[1] throws after the
                                    // start has already been stored.
                                    string[] time = jo["sync_time"].ToString().Split('-');
                                    if (!string.IsNullOrEmpty(time[0]))
                                    {
                                        sync_time_start = int.Parse(time[0]);
                                        ConstOperation.sync_time_start = sync_time_start;
                                    }
                                    if (!string.IsNullOrEmpty(time[1]))
                                    {
                                        sync_time_end = int.Parse(time[1]);
                                        ConstOperation.sync_time_end = sync_time_end;
                                    }
                                }

                            }
                        }
                        catch (Exception e)
                        {

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Request or top-level parse failures are logged, and every field keeps what it
                // held before.
                Logger.Default.Error(ex.Message, ex);
            }


        }

        /// <summary>
        /// 跳转到企业资产
        /// </summary>
        public static void DirectCheckTreasure(string directType = "0")
        {

            string url = Global.loginout.Urls.checkUrl;
            OnlineBrowser onlinebrowser = new OnlineBrowser();
            onlinebrowser.StartBroswerOne(url);
        }

        /// <summary>
        /// Sends FrmMain's user id with directType and returns the datas text, or an empty string
        /// when the status is not 200; it has no catch, so a failed call reaches the caller.
        /// </summary>
        public static string GetCheckTreasureLoginArgu(string directType)
        {
            string url = string.Empty;
            String[,] pm = {
                {"acct_id", FrmMain.GetInstance().main_userId},
                {"producttype", "hcb"},
                {"direct", directType},
                {"from", "yxz_pc"}
            };
            string response = ServerOperation.doingMethod("UserModel", "querySysProdByUserId", pm);
            string status = ToolUtils.getJson(response, ConstOperation.KeyOfStatus);
            if (status.Equals(ServerResultStatus.S200))
            {
                String datas = ToolUtils.getJson(response, ConstOperation.KeyOfDatas);
                url = datas;
            }
            return url;
        }

        /// <summary>
        /// 获取二郎神登录
        /// </summary>
        /// <returns></returns>
        public static String getElangShenLogin(String acct_id)
        {
            // The result is this prefix followed by the returned data: datas "abc" gives "?t=abc",
            // while a non-200 status or an exception leaves just "?t=". The id sent is FrmMain's
            // main_userId.
            string url = "?t=";
            try
            {
                String[,] pm = {
                        {"acct_id",FrmMain.GetInstance().main_userId},
                        {"producttype","elangshen"},
                        {"from","yxz_pc"}
                    };
                String response = ServerOperation.doingMethod("UserModel", "querySysProdByUserId", pm);
                String status = ToolUtils.getJson(response, ConstOperation.KeyOfStatus);
                if (status.Equals(ServerResultStatus.S200))
                {
                    String datas = ToolUtils.getJson(response, ConstOperation.KeyOfDatas);
                    url += datas;
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }

            return url;
        }

        public static void SetAddress(string data)
        {
            // Reads only the crm_userCenterPage property of the JSON in data and replaces any
            // earlier value.
            CRM_UserCenterPage = ToolUtils.getJson(data, CRM_UserCenterPage_Key);
        }
    }
}
