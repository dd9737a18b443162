// Stand-in for the backend server (see Server.cs): one handler per path, each reading and
// changing the state and returning the envelope's data.
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PririVioServer
{
    internal static partial class Server
    {
        private static readonly Random random = new Random();

        private static void Register()
        {
            // 登录窗口与自动登录
            Route("/global/login/getRsaKey", c => PublicKey, true);
            Route("/global/login/loginChecked", c => Checked(c, CheckPassword(c.Data?["user"]) != null, "账号或密码错误"), true);
            Route("/global/login/login", Login, true);
            Route("/global/login/loginByToken", LoginByToken, true);
            Route("/global/login/sendVerificationCode", SendSmsCode, true);
            Route("/global/login/loginVerificationChecked", c => Checked(c, CheckSmsCode(c.Data?["userLogin"], true), "验证码错误或已过期"), true);
            Route("/global/login/verificationLogin", SmsLogin, true);
            Route("/global/login/getQrCode", NewQrCode, true);
            Route("/global/login/queryQrCodeState", QrState, true);
            Route("/global/login/loginQrCodeChecked", c => Checked(c, QrCode(c.Data?["qrLogin"])["token"] != null, "二维码未确认"), true);
            Route("/global/login/getAreaCodeConfig", c => State["areaCodes"], true);
            Route("/global/login/forgetPassword", c => Str(State, "forgetPasswordUrl"), true);
            Route("/global/login/queryWakeUpArgs", WakeUpArgs, true);
            Route("/global/user/updatePassword", UpdatePassword, true);
            Route("/global/pc/selectPcVersion/", c => Version(c, "versions"), true);
            Route("/global/pc/selectXbrlVersion/", c => Version(c, "xbrlVersions"), true);
            Route("/openplat/saas/client/manage/getRecentVersion", HotVersion, true);
            // 登录后（需有效 token）
            Route("/global/login/loginComputer", LoginComputer);
            Route("/global/login/logout", Logout);
            Route("/global/pc/getUrl", c => Urls(c));
            Route("/global/user/getUserInfo", UserInfo);
            Route("/global/user/isCustomer", IsCustomer);
            Route("/global/user/getAccountStatus", c => new JObject { ["status"] = Str(c.User, "accountStatus") });
            Route("/global/user/updateAccountStatus", c => SetUserField(c, "accountStatus", Str(c.Data, "status")));
            Route("/global/user/updateCustomerStatus", c => SetUserField(c, "customerStatus", Str(c.Data, "type")));
            Route("/global/user/getSystemSetting", c => c.User["settings"] ?? new JObject { ["crmId"] = Str(c.User, "crmId") });
            Route("/global/user/saveSystemSetting", SaveSettings);
            Route("/global/user/getNewFunctionState", c => Str(c.User, "newFunctionState"));
            Route("/global/org/getOrgListByUserId", OrgList);
            Route("/global/buryingPoint/add", c => Store(c, "buryingPoints", c.Data));
            Route("/global/buryingPoint/file", c => Store(c, "fileBuryPoints", c.Body));
            Route("/doc/project/getDirAndDocInfo", c => SizeAndCount(c, "0"));
            Route("/doc/paper/getDirAndDocInfo", c => SizeAndCount(c, "1"));
            Route("/doc/crm/getDirAndDocInfo", c => SizeAndCount(c, "2"));
            Route("/disk/getDirAndDocInfo", c => SizeAndCount(c, "8"));
            Route("/rfs/downloadOuterNetByDocId", DocPath);
            Route("/rfs/uploadOuterNetSts", Credentials);
            Route("/rfs/cos/uploadOuterNetSts", Credentials);
            RegisterDocuments();
            RegisterDownloads();
            RegisterEditing();
            RegisterTasks();
            // the stand-in's own calls (tests): a phone confirming a QR code, the last SMS code, a wake-up link made on the web side
            Route("/_stub/confirmQr", ConfirmQr, true);
            Route("/_stub/smsCode", c => Str(Table("smsCodes")[c.Query["mobile"] ?? Str(c.Body, "mobile")], "code"), true);
            Route("/_stub/wakeUp", NewWakeUp, true);
            RegisterMessages();
        }

        #region 登录
        /// <summary>
        /// A pre-check answers success with data true/false; a refusal carries its reason in msg
        /// </summary>
        private static JToken Checked(Call c, bool pass, string refusal)
        {
            if (!pass)
            {
                c.Extra["msg"] = refusal;
            }
            return pass;
        }

        /// <summary>
        /// The user whose login name (or mobile) and encrypted password fit, else null
        /// </summary>
        private static JObject CheckPassword(JToken user)
        {
            string password = Decrypt(Str(user, "password"), Str(user, "publicKey"));
            JObject found = UserBy("loginName", Str(user, "username")) ?? UserBy("mobile", Str(user, "username"));
            return found != null && Str(found, "password") == password ? found : null;
        }

        private static JToken Login(Call c)
        {
            JObject user = CheckPassword(c.Data) ?? throw new Fail(WrongPassword, "账号或密码错误");
            return LoginAnswer(c, user, NewToken(user, "password"));
        }

        private static JToken LoginByToken(Call c)
        {
            string token = Str(c.Body, "data");
            return LoginAnswer(c, Authorize(token), token);
        }

        private static string NewToken(JObject user, string via)
        {
            string token = Guid.NewGuid().ToString("N");
            Table("tokens")[token] = new JObject { ["crmId"] = Str(user, "crmId"), ["via"] = via, ["issued"] = Now(), ["lastUsed"] = Now() };
            return token;
        }

        /// <summary>
        /// The answer LoginOutputArgs reads: data.userinfo, data.token, data.projectId, Urls, and
        /// crm_userCenterPage beside the envelope (SystemConfig.SetAddress)
        /// </summary>
        private static JObject LoginAnswer(Call c, JObject user, string token)
        {
            string userImg = UserImg(c, user);
            c.Extra["Urls"] = Urls(c);
            c.Extra["crm_userCenterPage"] = Abs(c, Str(State["urls"], "crm_userCenterPage"));
            return new JObject
            {
                ["userinfo"] = new JObject
                {
                    ["id"] = Str(user, "id"),
                    ["name"] = Str(user, "name"),
                    ["userImg"] = userImg,
                    ["loginTime"] = Now().ToString(),
                    ["crmId"] = Str(user, "crmId"),
                    ["isCustomerService"] = Str(user, "isCustomerService")
                },
                ["projectId"] = Str(user, "defaultProjectId"),
                ["token"] = token,
                ["info"] = new JObject
                {
                    ["id"] = int.Parse(Str(user, "id")),
                    ["crmId"] = Str(user, "crmId"),
                    ["userName"] = Str(user, "name"),
                    ["userImg"] = userImg,
                    ["userPhone"] = Str(user, "mobile"),
                    ["userCompany"] = Str(user, "company")
                }
            };
        }

        private static string UserImg(Call c, JObject user)
        {
            string img = Str(user, "userImg");
            return img.Length > 0 && File.Exists(Path.Combine(DataDir, img.TrimStart('/'))) ? Abs(c, img) : "";
        }

        private static JToken Logout(Call c)
        {
            Table("tokens").Remove(c.Token);
            c.User["logoutTime"] = Str(c.Data, "datetime").Length > 0 ? Str(c.Data, "datetime") : Now().ToString();
            return true;
        }

        private static JToken LoginComputer(Call c)
        {
            JObject computer = (JObject)(c.Data ?? new JObject()).DeepClone();
            computer["crmId"] = Str(c.User, "crmId");
            computer["loginTime"] = Now();
            List("computers").Add(computer);
            return true;
        }
        #endregion

        #region 短信验证码与密码
        private static JToken SendSmsCode(Call c)
        {
            string mobile = Str(c.Data, "mobile");
            if (Decrypt(Str(c.Body, "cipher"), Str(c.Body, "publicKey")) != mobile)
            {
                throw new Fail(MissingArgs, "手机号校验失败");
            }
            if (UserBy("mobile", mobile) == null)
            {
                throw new Fail(NotFound, "该手机号未注册");
            }
            string code = random.Next(100000, 1000000).ToString();
            Table("smsCodes")[mobile] = new JObject { ["code"] = code, ["sent"] = Now() };
            Log("SMS to +" + Str(c.Data, "internationalAreaCode") + " " + mobile + ": 验证码 " + code);
            return true;
        }

        /// <summary>
        /// Whether the code sent to the mobile fits and is fresh; a check marks the mobile as verified
        /// (the password reset that follows needs that)
        /// </summary>
        private static bool CheckSmsCode(JToken login, bool mark)
        {
            JObject sms = Table("smsCodes")[Str(login, "mobile")] as JObject;
            bool ok = sms != null && Str(sms, "code") == Str(login, "authCode")
                && Now() - (long)sms["sent"] <= (long)State["smsLifetimeSeconds"] * 1000L;
            if (ok && mark)
            {
                sms["verified"] = Now();
            }
            return ok;
        }

        private static JToken SmsLogin(Call c)
        {
            if (!CheckSmsCode(c.Data, false))
            {
                throw new Fail(WrongPassword, "验证码错误或已过期");
            }
            Table("smsCodes").Remove(Str(c.Data, "mobile"));
            JObject user = UserBy("mobile", Str(c.Data, "mobile"));
            return LoginAnswer(c, user, NewToken(user, "sms"));
        }

        /// <summary>
        /// By the logged-in user for their own mobile, or after the mobile's SMS code was checked
        /// </summary>
        private static JToken UpdatePassword(Call c)
        {
            string mobile = Str(c.Data, "mobile");
            JObject sms = Table("smsCodes")[mobile] as JObject;
            JObject user;
            if (sms?["verified"] != null && Now() - (long)sms["verified"] <= (long)State["smsLifetimeSeconds"] * 1000L)
            {
                user = UserBy("mobile", mobile);
                Table("smsCodes").Remove(mobile);
            }
            else
            {
                user = Authorize(c.Token);
                if (Str(user, "mobile") != mobile)
                {
                    throw new Fail(MissingArgs, "手机号与当前账号不符");
                }
            }
            if (user == null || Str(c.Data, "newPassword").Length == 0)
            {
                throw new Fail(MissingArgs, "参数缺失");
            }
            user["password"] = Str(c.Data, "newPassword");
            return true;
        }
        #endregion

        #region 扫码登录
        private static JToken NewQrCode(Call c)
        {
            string unique = Guid.NewGuid().ToString("N");
            long now = Now();
            JObject qr = new JObject
            {
                ["id"] = (Table("qrCodes").Count + 1).ToString(),
                ["uniqueCode"] = unique,
                ["buildTime"] = now.ToString(),
                ["expiredTime"] = (now + (long)State["qrLifetimeSeconds"] * 1000L).ToString(),
                ["status"] = 0
            };
            Table("qrCodes")[unique] = qr;
            return QrView(qr);
        }

        private static JObject QrCode(JToken arg)
        {
            return Table("qrCodes")[Str(arg, "unique")] as JObject ?? throw new Fail(NotFound, "二维码不存在");
        }

        /// <summary>
        /// The QR code without its token, expired computed from now
        /// </summary>
        private static JObject QrView(JObject qr)
        {
            JObject view = (JObject)qr.DeepClone();
            view.Remove("token");
            view["expired"] = Now() > long.Parse(Str(qr, "expiredTime")) ? 1 : 0;
            return view;
        }

        /// <summary>
        /// Not yet confirmed: data.loginQRCode only; confirmed by a phone: the login answer with
        /// the token issued then
        /// </summary>
        private static JToken QrState(Call c)
        {
            JObject qr = QrCode(c.Data);
            JObject view = QrView(qr);
            if (qr["token"] == null || (int)view["expired"] == 1)
            {
                return new JObject { ["loginQRCode"] = view };
            }
            JObject answer = LoginAnswer(c, Authorize(Str(qr, "token")), Str(qr, "token"));
            answer["loginQRCode"] = view;
            return answer;
        }

        private static JToken ConfirmQr(Call c)
        {
            JObject qr = QrCode(c.Body);
            JObject user = UserBy("loginName", Str(c.Body, "loginName")) ?? UserBy("crmId", Str(c.Body, "crmId")) ?? throw new Fail(NotFound, "用户不存在");
            if ((int)QrView(qr)["expired"] == 1)
            {
                throw new Fail(LoginExpired, "二维码已过期");
            }
            qr["status"] = 1;
            qr["crmId"] = Str(user, "crmId");
            qr["token"] = NewToken(user, "qr");
            return QrView(qr);
        }
        #endregion

        #region 唤醒下载
        /// <summary>
        /// A wake-up link as the web side makes it: the files (source, datas, userdata) for a user
        /// </summary>
        private static JToken NewWakeUp(Call c)
        {
            JObject user = UserBy("loginName", Str(c.Body, "loginName")) ?? UserBy("crmId", Str(c.Body, "crmId")) ?? throw new Fail(NotFound, "用户不存在");
            string id = Guid.NewGuid().ToString("N").Substring(0, 16);
            JObject text = new JObject
            {
                ["loginName"] = Str(user, "loginName"),
                ["source"] = Str(c.Body, "source"),
                ["datas"] = c.Body["datas"] ?? new JArray(),
                ["userdata"] = c.Body["userdata"] ?? new JObject()
            };
            Table("wakeUps")[id] = new JObject { ["id"] = id, ["crmId"] = Str(user, "crmId"), ["created"] = Now(), ["text"] = text.ToString(Formatting.None) };
            return new JObject { ["id"] = id, ["link"] = "rdcloud://download?crmId=" + Str(user, "crmId") + "&id=" + id };
        }

        private static JToken WakeUpArgs(Call c)
        {
            JObject wakeUp = Table("wakeUps")[Str(c.Data, "id")] as JObject;
            if (wakeUp == null || Str(wakeUp, "crmId") != Str(c.Data, "crmId"))
            {
                throw new Fail(NotFound, "唤醒参数不存在");
            }
            return wakeUp;
        }

        /// <summary>
        /// Bytes and number of the documents named, and of those under the folders named
        /// </summary>
        private static JToken SizeAndCount(Call c, string source)
        {
            var docIds = (c.Data?["docIdSet"] ?? new JArray()).Select(t => (long)t).ToList();
            var dirIds = (c.Data?["dirIdSet"] ?? new JArray()).Select(t => (long)t).ToList();
            var dirs = List("dirs").Where(d => Str(d, "source") == source).ToList();
            for (int i = 0; i < dirIds.Count; i++)
            {
                dirIds.AddRange(dirs.Where(d => (long)d["parentId"] == dirIds[i] && !dirIds.Contains((long)d["id"])).Select(d => (long)d["id"]));
            }
            var docs = List("docs").Where(d => Str(d, "source") == source && (docIds.Contains((long)d["id"]) || dirIds.Contains((long)d["dirId"]))).ToList();
            return new JObject { ["docSize"] = docs.Sum(d => (long)d["docSize"]).ToString(), ["docSum"] = docs.Count.ToString() };
        }

        /// <summary>
        /// Where the document lies in the object store (bucket key)
        /// </summary>
        private static JToken DocPath(Call c)
        {
            JToken doc = List("docs").FirstOrDefault(d => Str(d, "id") == c.Query["docId"]) ?? throw new Fail(NotFound, "文件不存在");
            return new JObject { ["path"] = Str(doc, "path") };
        }

        /// <summary>
        /// Temporary storage credentials for the bucket of the state's storage (the object store
        /// stand-ins take any), valid for an hour
        /// </summary>
        private static JToken Credentials(Call c)
        {
            JObject data = (JObject)State["storage"].DeepClone();
            data["accessKeyId"] = "STS." + Guid.NewGuid().ToString("N").Substring(0, 16);
            data["accessKeySecret"] = Guid.NewGuid().ToString("N");
            data["securityToken"] = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            data["now"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ");
            data["expiration"] = DateTime.UtcNow.AddHours(1).ToString("yyyy-MM-ddTHH:mm:ssZ");
            return data;
        }
        #endregion

        #region 用户、机构、设置
        private static JObject Urls(Call c)
        {
            JObject urls = new JObject();
            foreach (var pair in (JObject)State["urls"])
            {
                urls[pair.Key] = Abs(c, pair.Value.ToString());
            }
            return urls;
        }

        private static JToken UserInfo(Call c)
        {
            return new JObject
            {
                ["id"] = Str(c.User, "id"),
                ["crmId"] = Str(c.User, "crmId"),
                ["loginName"] = Str(c.User, "loginName"),
                ["name"] = Str(c.User, "name"),
                ["company"] = Str(c.User, "company"),
                ["mobile"] = Str(c.User, "mobile"),
                ["userImg"] = UserImg(c, c.User)
            };
        }

        private static JToken IsCustomer(Call c)
        {
            var crmIds = (c.Data?["crmIds"] ?? new JArray()).Select(t => t.ToString());
            return new JArray(crmIds.Select(id => UserBy("crmId", id)).Where(u => u != null && (bool?)u["isCustomer"] == true).Select(u =>
            {
                bool online = Table("tokens").Properties().Any(p => Str(p.Value, "crmId") == Str(u, "crmId"));
                return new JObject
                {
                    ["id"] = Str(u, "id"),
                    ["crmId"] = Str(u, "crmId"),
                    ["userName"] = Str(u, "name"),
                    ["userImg"] = UserImg(c, u),
                    ["pcOnline"] = online ? "1" : "0",
                    ["isOnline"] = online ? 1 : 0,
                    ["onlineStatus"] = int.Parse(Str(u, "customerStatus"))
                };
            }));
        }

        private static JToken SetUserField(Call c, string field, string value)
        {
            if (value.Length == 0)
            {
                throw new Fail(MissingArgs, "参数缺失");
            }
            c.User[field] = value;
            return true;
        }

        private static JToken SaveSettings(Call c)
        {
            JObject settings = (JObject)(c.User["settings"] ?? (c.User["settings"] = new JObject()));
            settings.Merge(c.Data ?? new JObject());
            settings["crmId"] = Str(c.User, "crmId");
            return settings;
        }

        /// <summary>
        /// The user's orgs, ifExpiration from the expiration time
        /// </summary>
        private static JToken OrgList(Call c)
        {
            var ids = (c.User["orgs"] ?? new JArray()).Select(t => t.ToString()).ToList();
            return new JArray(List("orgs").Where(o => ids.Contains(Str(o, "id"))).Select(o =>
            {
                JObject org = (JObject)o.DeepClone();
                org.Remove("xbrlPermission");
                org["userId"] = Str(c.User, "id");
                org["ifExpiration"] = DateTime.Parse(Str(o, "expirationTime")) < DateTime.Now ? "1" : "0";
                return org;
            }));
        }

        /// <summary>
        /// Burying points are kept as sent, with who sent them and when
        /// </summary>
        private static JToken Store(Call c, string list, JToken points)
        {
            foreach (JToken point in points is JArray ? (JArray)points : new JArray(points ?? new JObject()))
            {
                List(list).Add(new JObject { ["crmId"] = Str(c.User, "crmId"), ["received"] = Now(), ["point"] = point });
            }
            return List(list).Count;
        }
        #endregion

        #region 版本
        /// <summary>
        /// The version offered for the update type (the path's tail), with the address and MD5 of
        /// its zip in update/; without the zip there is nothing to offer
        /// </summary>
        private static JToken Version(Call c, string table)
        {
            JObject version = Table(table)[c.Tail] as JObject ?? throw new Fail(NotFound, "没有可用的版本");
            string file = Path.Combine(DataDir, "update", Str(version, "file"));
            if (!File.Exists(file))
            {
                throw new Fail(NotFound, "没有可用的更新包");
            }
            JObject data = (JObject)version.DeepClone();
            data.Remove("file");
            data["url"] = Abs(c, "/update/" + Uri.EscapeDataString(Str(version, "file")));
            using (MD5 md5 = MD5.Create())
            using (FileStream stream = File.OpenRead(file))
            {
                data["HashCode"] = string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
            return data;
        }

        /// <summary>
        /// The web package of the environment and client type asked for (HotRequest)
        /// </summary>
        private static JToken HotVersion(Call c)
        {
            JToken hot = List("hotVersions").FirstOrDefault(h => Str(h, "updateEnv") == Str(c.Data, "updateEnv") && Str(h, "clientType") == Str(c.Data, "clientType"))
                ?? throw new Fail(NotFound, "没有可用的版本");
            JObject data = (JObject)hot.DeepClone();
            data["packagePath"] = Abs(c, Str(hot, "packagePath"));
            return data;
        }
        #endregion
    }
}
