/*
 * Wraps each server endpoint in a static method that creates a Request, takes the endpoint URL
 * from ConstOperation, submits the argument object and returns the raw response string. Some
 * wrappers catch exceptions, log them and return an empty string or null, while others let
 * exceptions reach the caller. A few methods also touch shared local state. The activity-tip
 * helpers read and rewrite the per-user login config JSON, and BuryingPoint reads login data from
 * Global. doingMethod builds an encrypted model/method argument and, whenever it has a non-empty
 * response, updates ServerDateTime and the activity tip from it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common.RequestArgs;
using GalviRia.Common.RequestArgs.BuryingPoint;
using GalviRia.Common.RequestArgs.inputArgs;
using GalviRia.Common.RequestArgs.outputArgs;
using GalviRia.Forms;
using GalviRia.Module.ComputerModel;
using GalviRia.Module.onlinebrowser;
using GalviRia.SystemSet;
using GalviRia.Util;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using static GalviRia.Common.ConstOperation;
using static GalviRia.Common.ServerResultStatus;

namespace GalviRia.Common
{
    /// <summary>
    /// 接口请求管理
    /// </summary>
    public class ServerOperation
    {
        #region  修改是否显示七夕活动
        /// <summary>
        /// 修改是否显示七夕活动
        /// </summary>
        public static void SetIsShowActivityTip(string isShow)
        {
            // The config path depends on the main form's current user id, so FrmMain must already
            // be created and logged in before this is called.
            string path = Util.ToolUtils.getLoginConfigPath(FrmMain.GetInstance().main_userId);
            // When the user's config file does not exist, nothing is written; the flag is only
            // stored into an existing file.
            bool flag = Doc.existPath(path);
            if (flag)
            {
                string user_config = SysConfig.ReadValue(path, "System", "Config");
                JObject jo = ToolUtils.getJsonObj(user_config);
                // Newtonsoft's JObject.Add throws when the property already exists, so the old
                // value is removed first; this makes the call work both for a first write and for
                // an overwrite.
                jo.Remove("isShowActivityTip");
                jo.Add("isShowActivityTip", isShow);
                // The whole JSON object is written back to the same System/Config entry, so other
                // settings in it are kept.
                SysConfig.WriteValue(path, jo.ToString(), "System", "Config");
            }
        }
        #endregion

        #region 显示七夕活动提示
        /// <summary>
        /// 显示七夕活动提示
        /// </summary>
        public static void IsShowActivityTip()
        {
            // Nothing happens until FrmLogin.LoadChormFlag has been set.
            if (FrmLogin.LoadChormFlag)
            {
                //提示时间区间2020年08月03号至2020年09月09号 (活动时间8月3号至9月9号)
                DateTime startServerTime = ToolUtils.ToLocalDateTime(ServerDateTime);
                // ServerDateTime is converted to local time first, so the comparison uses the
                // server clock rather than the machine clock.
                long servertime = startServerTime.Ticks;
                DateTime activityStarttime = new DateTime(2020, 8, 3, 0, 0, 0);
                DateTime activityEndtime = new DateTime(2020, 9, 9, 0, 0, 0);
                long starttime = activityStarttime.Ticks;
                long endtime = activityEndtime.Ticks;
                string isShow = "1";
                // Both bounds are inclusive and each is midnight, so a server time later on the
                // end day already counts as outside the window.
                if (servertime < starttime || servertime > endtime)
                {
                    //如果在七夕活动时间区间外，不显示七夕活动提示
                    isShow = "0";
                }
                else
                {
                    string path = Util.ToolUtils.getLoginConfigPath(FrmMain.GetInstance().main_userId);
                    bool flag = Doc.existPath(path);
                    if (flag)
                    {
                        string user_config = SysConfig.ReadValue(path, "System", "Config");
                        JObject jo = ToolUtils.getJsonObj(user_config);
                        // Inside the window a stored user choice takes precedence; when the config
                        // has no isShowActivityTip key, the tip defaults to shown ("1"). This is
                        // the key SetIsShowActivityTip writes.
                        isShow = jo["isShowActivityTip"] == null ? "1" : jo["isShowActivityTip"].ToString();
                    }
                }               
            }
        }
        #endregion

        #region 获取ras

        public static string GetRAS(BaseInputArgs requestArgs = null)
        {
            string resultJson = string.Empty;

            // A null argument is replaced with an empty BaseInputArgs, so the request always
            // carries a body.
            if (requestArgs == null)
                requestArgs = new BaseInputArgs();

            Request request = new Request();
            return request.submitRequest(ConstOperation.getRSAKeyUrl(), requestArgs);
        }


        #endregion

        #region 获取当前账户有权限的分支
        /// <summary>
        /// 获取当前账户有权限的分支
        /// </summary>
        /// <returns></returns>
        public static string getOrgListByUserId()
        {
            Request request = new Request();
            // Takes no caller input; the request body is a fresh OrgListArgs.
            return request.submitRequest(ConstOperation.getOrgListByUserIdUrl(), new OrgListArgs());
        }
        #endregion

        #region 登录接口
        /// <summary>
        /// 登录接口
        /// </summary>
        /// <returns></returns>
        public static string Login(LoginInputArgs requestArgs)
        {
            Request request = new Request();
            // The response is returned unparsed, so callers must interpret the status themselves.
            // Exceptions from submitRequest are not caught here.
            string result = request.submitRequest(ConstOperation.getLoginUrl(), requestArgs);
            return result;
        }
        #endregion

        #region 电脑登录接口
        /// <summary>
        /// 登录接口
        /// </summary>
        /// <returns></returns>
        public static string LoginComputer(ComputerModel requestArgs)
        {
            Request request = new Request();
            // Uses the computer-login endpoint with a ComputerModel body and the same
            // unparsed-return behaviour as Login.
            string result = request.submitRequest(ConstOperation.LoginComputer(), requestArgs);
            return result;
        }
        #endregion

        #region 验证登录接口
        /// <summary>
        /// 验证登录接口
        /// </summary>
        /// <returns></returns>
        public static string LoginChecked(LoginCheckedInputArgs requestArgs)
        {
            Request request = new Request();
            // The three login-check wrappers differ only in endpoint and argument type, and none
            // of them catches exceptions.
            string result = request.submitRequest(ConstOperation.getLoginCheckedUrl(), requestArgs);
            return result;
        }
        #endregion

        #region Vcn验证登录接口
        /// <summary>
        /// Vcn验证登录接口
        /// </summary>
        /// <returns></returns>
        public static string LoginVChecked(VerificationLoginCheckedArgs requestArgs)
        {
            Request request = new Request();
            string result = request.submitRequest(ConstOperation.getLoginVCheckedUrl(), requestArgs);
            return result;
        }
        #endregion

        #region Qcn验证登录接口
        /// <summary>
        /// Qcn验证登录接口
        /// </summary>
        /// <returns></returns>
        public static string LoginQChecked(QRCodeCheckedArg requestArgs)
        {
            Request request = new Request();
            string result = request.submitRequest(ConstOperation.getLoginQCheckedUrl(), requestArgs);
            return result;
        }
        #endregion


        #region 检查是否扫码登录
        /// <summary>
        /// 检查是否扫码登录
        /// </summary>
        /// <returns></returns>
        public static string IsQrLogin()
        {
            Request request = new Request();
            // Uses the submitRequest overload that sends only a URL, with no argument object.
            string result = request.submitRequest(ConstOperation.IsQrLogin());
            return result;
        }
        #endregion
        #region 检查是否老师或学员
        /// <summary>
        /// 检查是否老师或者学员
        /// </summary>
        /// <returns></returns>
        public static string IsCustomer(IsCustomerArg isCustomer)
        {
            Request request = new Request();
            string result = request.submitRequest(ConstOperation.IsCustomer(), isCustomer);
            return result;
        }
        #endregion


        #region 获取加载客户端页面时的修改密码倒计时接口
        /// <summary>
        /// 获取加载客户端页面时的修改密码倒计时接口
        /// </summary>
        /// <returns></returns>
        public static string GetForgetPwd()
        {
            Request request = new Request();
            // Like IsQrLogin, this sends only the endpoint URL, here the unchecked URL from
            // ConstOperation.
            string result = request.submitRequest(ConstOperation.getUnCheckedUrl());
            return result;
        }
        #endregion

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string UserApply(UserApplyInputArgs args)
        {
            Request request = new Request();
            string result = request.submitRequest(ConstOperation.GetUserApply(), args);
            return result;
        }

        #region 获取用户信息
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <returns></returns>
        public static string GetUserInfo()
        {
            Request request = new Request();
            // Sends no argument object; the user is identified by whatever submitRequest attaches
            // itself.
            string result = request.submitRequest(ConstOperation.GetUserInfoUrl());
            return result;
        }
        #endregion


        #region 获取协作编辑的token
        /// <summary>
        /// 获取协作编辑的token
        /// </summary>
        /// <returns></returns>
        public static string GetCloudCollaboration(GetCloudCollaborationTokenRequestArgs requestArgs)
        {
            Request request = new Request();
            // The returned string is the raw server reply; the token is not extracted here.
            string result = request.submitRequest(ConstOperation.GetCloudCollaboration(), requestArgs);
            return result;
        }

        #endregion

        #region 获取个人账户信息权限标识及个性化管理标识
        /// <summary>
        /// 获取个人账户信息权限标识及个性化管理标识
        /// </summary>
        /// <returns></returns>
        public static string GetAccountStatus()
        {
            Request request = new Request();
            string result = request.submitRequest(ConstOperation.GetAccStatusUrl());
            return result;
        }
        #endregion

        #region 修改个人账户信息权限标识
        /// <summary>
        /// 修改个人账户信息权限标识
        /// </summary>
        /// <returns></returns>
        public static string UpdateAccountStatus(EditStatusInputArgs statusArgs)
        {
            Request request = new Request();
            string result = request.submitRequest(ConstOperation.UpdateAccStatusUrl(), statusArgs);
            return result;
        }
        #endregion

        #region 修改客户信息权限标识
        /// <summary>
        ///修改客户信息权限标识
        /// </summary>
        /// <returns></returns>
        public static string UpdateCustomerStatus(EditCustStatusInputArgs statusArgs)
        {
            Request request = new Request();
            string result = request.submitRequest(ConstOperation.UpdateCutStatusUrl(), statusArgs);
            return result;
        }
        #endregion

        #region  退出登录接口
        /// <summary>
        /// 退出登录接口
        /// </summary>
        /// <returns></returns>
        public static string logOut(LogOutInputArgs requestArgs)
        {
            Request request = new Request();
            string result = request.submitRequest(ConstOperation.GetLogOutUrl(), requestArgs);
            return result;
        }
        #endregion


        #region 获取系统更新版本号

        public static SelectVersionOutputArgs GetSystemUpdateVersion(BaseInputArgs requestArgs = null)
        {
            try
            {
                Request request = new Request();
                // Unlike GetRAS, a null requestArgs is passed through as it is, not replaced.
                string response = request.submitRequest(ConstOperation.getSystemUpdateVersionUrl(), requestArgs);
                // Any failure, including a request error or JSON that does not fit
                // SelectVersionOutputArgs, is logged, and the method returns null. Callers must
                // therefore check for null.
                SelectVersionOutputArgs versionOutputArgs = JsonConvert.DeserializeObject<SelectVersionOutputArgs>(response);
                return versionOutputArgs;
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return null;
            }
        }
        #endregion

        #region 安心保更新服务器
        /// <summary>
        /// 安心保更新服务器
        /// </summary>
        public static SelectVersionOutputArgs GetSystemXBUpdateVersion(BaseInputArgs requestArgs = null)
        {
            try
            {
                Request request = new Request();
                // Same shape as GetSystemUpdateVersion, but it uses the other update-version URL
                // and also returns null on any failure.
                string response = request.submitRequest(ConstOperation.getSystemXBUpdateVersionUrl(), requestArgs);
                SelectVersionOutputArgs versionOutputArgs = JsonConvert.DeserializeObject<SelectVersionOutputArgs>(response);
                return versionOutputArgs;
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return null;
            }
        }

        #endregion

        #region 埋点统计
        /// <summary>
        /// 埋点统计
        /// </summary>
        public static void BuryingPoint(int eventType, int menuBtn, int menuBtnAddress, int loginType = 1)
        {
            // The whole body is wrapped so that a statistics call can never throw into the caller;
            // failures are only logged.
            try
            {
                BuryingPointArg requestArgs = new BuryingPointArg();
                BuryingPointData data = new BuryingPointData();
                data.loginType = loginType;
                if (Global.loginout != null)
                {
                    // The crmId comes from the login result when one exists.
                    data.crmId = Global.loginout.data.userinfo.crmId;
                }
                else
                {
                    // Without a login result, a fixed crmId literal is sent instead.
                    data.crmId = "123";
                }
                data.eventType = eventType;
                data.menuBtn = menuBtn;
                data.menuBtnAddress = menuBtnAddress;
                // Convert.ToInt32 throws on a non-numeric org id; the catch below then turns that
                // into a log entry, and nothing is sent.
                data.orgid = Convert.ToInt32(Global.orgid);

                data.projectid = Convert.ToInt32(Global.loginout.data.projectId);
                // The local version string has its dots removed and the remaining digits are
                // parsed as one integer.
                data.saasVersion = Convert.ToInt32(ConstOperation.LocalVersion.Replace(".", string.Empty));
                var datas = new List<BuryingPointData>();
                // The endpoint takes a list, but each call sends exactly one record.
                datas.Add(data);

                requestArgs.data = datas;

                Request request = new Request();
                // The server reply is not inspected.
                string response = request.submitRequest(ConstOperation.getBuryingPoint(), requestArgs);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }

        }
        #endregion

        #region 获取服务器地址
        /// <summary>
        /// 获取服务器地址
        /// </summary>
        /// <returns></returns>
        public static string GetUrl()
        {
            Request request = new Request();
            // Passes a null argument object explicitly, unlike most wrappers, which send at least
            // an empty BaseInputArgs.
            string result = request.submitRequest(ConstOperation.GetUrl(), null);
            return result;
        }

        #endregion

        #region 业务处理方法

        /// <summary>
        /// These are lower-cased full type names, matched against
        /// datas.GetType().ToString().ToLower(). For example, a string[,] gives "System.String[,]",
        /// which becomes "system.string[,]".
        /// </summary>
        public static string TypeOfString2 = "system.string[,]";
        public static string TypeOfDictionary = "system.collections.generic.dictionary`2[system.string,system.object]";
        public static string TypeOfBoolean = "system.boolean";
        public static string TypeOfBool = "system.bool";
        public static string TypeOfString = "system.string";
        /// <summary>
        /// Counts session-expiry (206) replies. Inside doingMethod it only moves from 0 to 1.
        /// </summary>
        public static int OutOfSessionTimes = 0;

        /// <summary>
        /// doingMethod
        /// </summary>
        /// <param name="modelName">模型名</param>
        /// <param name="method">模型方法</param>
        /// <param name="datas">参数</param>
        /// <returns></returns>
        public static string doingMethod(string modelName, string method, object datas)
        {
            StringBuilder sb = new StringBuilder();
            String sbResult = "";

            String argument = "";

            // The URL is used only in the session-expiry log message below.
            String url = getUrl();
            Request request = new Request();

            JObject jb = new JObject();

            JObject argsJb = new JObject();


            #region 拼接参数

            try
            {
                // A null datas throws here; the outer catch then logs it and returns the empty
                // sbResult.
                string typeName = datas.GetType().ToString().ToLower();
                argsJb.Add(ParaModelName, modelName);
                argsJb.Add(ParaModelMethod, method);
                // Model name, method name and login type are always the first three fields of the
                // argument object.
                argsJb.Add(loginType, loginTypeValue);
                // Only a two-dimensional string array adds parameters. Any other type is logged,
                // and processing continues with just the three base fields.
                if (typeName.Equals(TypeOfString2))  //类型判断 system.string[,]
                {
                    String[,] paraArys = (String[,])datas;

                    try
                    {
                        if (paraArys != null && paraArys.GetLength(0) > 0)
                        {

                            String key = "";
                            String value = "";
                            // Each row is one key/value pair. For example, {{"a","1"},{"b","2"}}
                            // adds a:"1" and b:"2".
                            for (int i = 0; i < paraArys.GetLength(0); i++)
                            {
                                key = paraArys[i, 0];
                                value = paraArys[i, 1];
                                argsJb.Add(key, value);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        // This is reached when a row has fewer than two columns (index out of
                        // range) or when a key repeats an existing field (JObject.Add throws). In
                        // either case a hand-built JSON error with status S201 is returned instead
                        // of calling the server.
                        Logger.Default.Error(ex.Message, ex);
                        sb = new StringBuilder();

                        sb.Append("{");
                        sb.Append("\"" + KeyOfStatus + "\":\"" + S201 + "\",");


                        sb.Append("\"" + KeyOfDatas + "\":\"\",");

                        sb.Append("\"" + KeyOfMsg + "\":\"" + "参数配置失败" + "\",");
                        sb.Append("\"" + KeyOfCode + "\":\"" + "error args" + "\"");

                        sb.Append("}");

                        return sb.ToString();
                    }
                }
                else
                {

                    Logger.Default.Info("doingMethod:参数类型错误。");
                    Logger.Default.Info(argsJb.ToString());
                    Logger.Default.Info(datas.ToString());
                }

            #endregion

                // The finished argument object is serialized and passed through
                // ToolUtils.ParamEncrypt; the encrypted text appears in the session-expiry log.
                argument = ToolUtils.ParamEncrypt(argsJb.ToString());

                try
                {
                    #region 请求部分
                    var currenttime = ToolUtils.getCurrentTimeMillis();

                    sbResult = "";


                    var endTime = ToolUtils.getCurrentTimeMillis();

                    // chaTime is the difference between the two clock readings taken around the
                    // request section and is compared with 200 further down.
                    var chaTime = endTime - currenttime;
                    #endregion


                    #region 会话超时判断
                    // Parsing only happens when there is a non-empty response; otherwise the empty
                    // string is returned as it is.
                    if (sbResult != null && sbResult.Length > 0)
                    {

                        // A reply that is valid JSON but not an object fails this cast. The inner
                        // catch then resets ServerDateTime to local time.
                        JObject json = (JObject)JsonConvert.DeserializeObject(sbResult);


                        String status = "";

                        if (json.Property(KeyOfStatus) != null)
                        {
                            status = json[KeyOfStatus].ToString();
                        }

                        if (json.Property("currenttime") != null)
                        {
                            ServerDateTime = json["currenttime"].ToString(); //server datetime = 1971489002225
                            // Each reply that carries a server time also re-evaluates the activity
                            // tip against that time.
                            IsShowActivityTip();
                        }


                        // A 206 status returns the raw reply at once and skips the timing check.
                        if (status.Equals(S206))
                        {
                            Logger.Default.Error(">> 206会话过期 url = [ " + url + " ] argument = [ " + argument + " ]");
                            if (OutOfSessionTimes == 0)
                            {
                                OutOfSessionTimes++;
                            }
                            return sbResult;
                        }
                        else
                        {

                            // This block also reads currenttime and FromServer; if either is
                            // missing, the resulting exception goes to the inner catch.
                            if (json.Property("executetime") != null)
                            {
                                var dt = json["currenttime"].ToString();
                                var executetime = json["executetime"].ToString();

                                var FromServer = json["FromServer"].ToString();
                                // executetime arrives with a "ms" suffix; for example, "350ms"
                                // becomes "350" and parses to 350.
                                executetime = executetime.Replace("ms", "").Trim();
                                long t = long.Parse(executetime);

                                // When either the client-side elapsed time or the server-reported
                                // time exceeds 200, the arguments plus both timings are appended
                                // to the interface log file. With t = 350, this fires even if
                                // chaTime is small.
                                if (chaTime > 200 || t > 200)
                                {

                                    argsJb.Add("executetime", executetime);
                                    argsJb.Add("currenttime", ToolUtils.ToLocalDateTime(dt).ToString());
                                    argsJb.Add("chaTime", chaTime);
                                    argsJb.Add("FromServer", FromServer);
                                    ToolUtils.appendTextToIntfFile(argsJb);

                                }
                            }

                        }


                    }
                    #endregion
                }
                catch (Exception err)
                {
                    // If handling the response fails, the server time falls back to the local
                    // clock as a timestamp, so later time comparisons still have a value.
                    ServerDateTime = ToolUtils.DateTime2Timestamp(DateTime.Now).ToString();
                    Logger.Default.Error(err.Message, err); Logger.Default.Error(err.Message, err);
                }

                return sbResult;
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                return sbResult;
            }
            finally
            {
                // Setting sbResult to null here does not change the result, because the return
                // value was already evaluated before finally runs.
                sbResult = null;
                argument = null;
            }
        }

        #endregion

        #region 获取验证码
        public static string GetVerification(LoginVerificationArgs loginVerificationArgs)
        {
            try
            {
                Request request = new Request();
                // Failures are logged and turned into an empty string, so callers cannot tell an
                // error from an empty reply.
                string result = request.submitRequest(ConstOperation.GetLoginVerification(), loginVerificationArgs);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("GetVerification" + ex.Message, ex);
            }
            return string.Empty;


        }
        #endregion

        #region 本地化获取验证码
        public static string VerificationLogin(VerificationLoginArgs loginVerificationArgs)
        {
            try
            {
                Request request = new Request();
                // Same error handling as GetVerification: failures are logged and an empty string
                // is returned.
                string result = request.submitRequest(ConstOperation.GetVerificationLogin(), loginVerificationArgs);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("GetVerification" + ex.Message, ex);
            }
            return string.Empty;
        }
        #endregion

        #region 扫码登录循环调取
        public static string QRCodewhile(QRCodeArg qRCodeArg)
        {
            Request request = new Request();
            // There is no catch here, so request exceptions propagate to the caller.
            string result = request.submitRequest(ConstOperation.GetQrLoginWhile(), qRCodeArg);
            return result;
        }

        #endregion

        #region 查询是否允许自动登录
        //查询是否允许自动登录

        public static string QueryWakeUpArgs(string wakeupId)
        {
            try
            {
                // Pulls word characters after "crmId=" from the wakeup string; for example,
                // "crmId=abc&id=42" gives crmId "abc" and id "42". A failed match yields an empty
                // string, not null.
                string crmId = Regex.Match(wakeupId, "crmId=(\\w+)").Groups[1].Value.ToString();

                string id = Regex.Match(wakeupId, "id=(\\w+)").Groups[1].Value.ToString();

                WakeUpArgs wakeup = new WakeUpArgs();
                wakeup.data = new WakeupData { id = id, crmId = crmId };

                Request request = new Request();
                // The crmId is sent both in the body and in the request header.
                ReqestHeader header = new ReqestHeader { crmId = crmId };
                string result = request.submitRequest(ConstOperation.GetWakeUpArgsUrl(), wakeup, header);
                return result;
            }
            catch (Exception ex)
            {

                Logger.Default.Error("QueryWakeUpArgs:" + ex.Message, ex);
            }
            return string.Empty;

        }
        #endregion

        #region 查询更新文件列表
        public static string QueryDownloadFiles(string url, int type, int id, string userdata)
        {
            try
            {
                FileSizeAndCountArgs fileSizeAndCountArgs = new FileSizeAndCountArgs();
                fileSizeAndCountArgs.data = new FileSizeAndCountData();
                // Type 0 puts the id into docIdSet; any other type puts it into dirIdSet. Each
                // call covers exactly one id.
                if (type == 0)
                    fileSizeAndCountArgs.data.docIdSet = new int[] { id };
                else
                    fileSizeAndCountArgs.data.dirIdSet = new int[] { id };
                // userdata must be JSON for UserDataInfo; malformed input is logged, and an empty
                // string is returned.
                fileSizeAndCountArgs.userdata = JsonConvert.DeserializeObject<UserDataInfo>(userdata);
                Request request = new Request();
                // The full URL is built from the protocol, the current server IP and the caller's
                // relative path.
                string result = request.submitRequest(ConstOperation.protocol + ToolUtils.getServerIp() + url, fileSizeAndCountArgs);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("QueryDownloadFiles:" + ex.Message, ex);
            }
            return string.Empty;
        }

        #endregion

        #region 修改密码
        public static string UpdatePassword(UpdatePasswordInputArgs updatePasswordInputArgs)
        {
            try
            {
                Request request = new Request();
                // On failure this logs and returns an empty string.
                string result = request.submitRequest(ConstOperation.GetUpdatePassword(), updatePasswordInputArgs);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("UpdatePassword" + ex.Message, ex);
            }
            return string.Empty;
        }
        #endregion

        #region 解屏
        public static string UpdateLockExceptionFlag(UpdateLockExceptionFlagInputArgs updateLockExceptionFlagInputArgs)
        {
            try
            {
                Request request = new Request();
                // On failure this logs and returns an empty string.
                string result = request.submitRequest(ConstOperation.GetUpdateLockExceptionFlag(), updateLockExceptionFlagInputArgs);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("UpdateLockExceptionFlag" + ex.Message, ex);
            }
            return string.Empty;
        }
        #endregion

        #region 获取用户系统设置
        public static string QuertFileSet()
        {
            try
            {
                Request request = new Request();
                // Sends an empty BaseInputArgs; errors produce an empty string.
                string result = request.submitRequest(ConstOperation.GetUserSystemSetting(), new BaseInputArgs());
                return result;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("UpdateLockExceptionFlag" + ex.Message, ex);
            }
            return string.Empty;

        }
        #endregion

        #region 保存用户系统设置
        public static string SaveFileSet(SystemSettingModel model)
        {
            try
            {
                Request request = new Request();
                SystemSettingInputArgs args = new SystemSettingInputArgs();
                // The settings model is sent as the data field of the request body.
                args.data = model;
                string result = request.submitRequest(ConstOperation.SaveUserSystemSetting(), args);
                return result;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("UpdateLockExceptionFlag" + ex.Message, ex);
            }
            return string.Empty;

        }
        #endregion

        #region 判断云盘是否有新功能
        public static string GetNewFunctionState()
        {
            try
            {
                Request request = new Request();
                // Sends an empty BaseInputArgs; errors are logged and an empty string is returned.
                var response = request.submitRequest(ConstOperation.GetNewFunctionState(), new BaseInputArgs());
                return response;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("GetNewFunctionState" + ex.Message, ex);
            }
            return string.Empty;
        }
        #endregion

        #region  查询区号
        public static string GetAreaCodeConfig()
        {
            try
            {
                Request request = new Request();
                // Sends an empty BaseInputArgs; errors are logged and an empty string is returned.
                var response = request.submitRequest(ConstOperation.GetAreaCodeConfig(), new BaseInputArgs());
                return response;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("GetAreaCodeConfig" + ex.Message, ex);
            }
            return string.Empty;
        }
        #endregion

        #region  通过 token 获取用户信息
        /// <summary>
        ///  通过 token 获取用户信息
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static string GetUserInfoByToken(string token)
        {
            try
            {
                var url = GetLoginByToken();
                Request request = new Request();
                LoginTokenArg tokenArg = new LoginTokenArg { data = token, loginType = "pc" };
                // The token travels twice, as the body's data with loginType "pc" and in the
                // request header. Failures return "".
                var response = request.submitRequest(url, tokenArg, new ReqestHeader { token = token });
                return response;
            }
            catch (Exception ex)
            {
                Logger.Default.Error("GetUserInfoByToken" + ex.Message, ex);
            }
            return "";
        }
        #endregion
    }
}
