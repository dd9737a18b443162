// Stand-in for the backend server the client talks to (sys_url, doc_url, info_url, Openplatform).
// A small HttpListener on 127.0.0.1 that answers the paths GalviRia.Common.ConstOperation names
// with the envelope the client reads ({code, msg, data}, success "0"), computing every answer from
// its own state: <datafolder>/state.json (users, orgs, projects, tokens, settings, QR codes, SMS
// codes, wake-up ids, versions, burying points ...). On the first start the seed
// (PririVioServer.seed.json beside the exe) is copied there. Files it serves live in the same
// folder: avatar/, update/ (update zips), web/.
//
//     mono PririVioServer.exe [port=18080] [datafolder=serverdata beside the exe]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;

namespace PririVioServer
{
    /// <summary>
    /// An answer other than success: the code and message the client shows.
    /// </summary>
    internal class Fail : Exception
    {
        internal readonly string Code;

        internal Fail(string code, string message) : base(message)
        {
            Code = code;
        }
    }

    /// <summary>
    /// One request as the handlers see it.
    /// </summary>
    internal class Call
    {
        internal string Path;
        internal string Tail;
        internal System.Collections.Specialized.NameValueCollection Query;
        internal JObject Body;
        internal string Token;
        internal string Host;
        internal System.Collections.Specialized.NameValueCollection Headers;
        internal JObject User;
        /// <summary>fields put beside code/msg/data (the login answer has some)</summary>
        internal JObject Extra = new JObject();
        /// <summary>an answer in bytes (a file sent as an attachment under FileName) instead of the envelope</summary>
        internal byte[] File;
        internal string FileName;

        internal JToken Data => Body["data"];

        internal string Header(string name) => Headers?[name] ?? "";
    }

    internal static partial class Server
    {
        // 会话过期 / 登录过期 / 账号密码错误 / 数据不存在 / 参数缺失 / 服务器未知错误
        internal const string SessionExpired = "206";
        internal const string LoginExpired = "203";
        internal const string WrongPassword = "205";
        internal const string NotFound = "204";
        internal const string MissingArgs = "201";
        internal const string ServerError = "-501";

        internal static string DataDir;
        internal static JObject State;
        private static readonly object Gate = new object();
        private static readonly Dictionary<string, Func<Call, JToken>> Routes = new Dictionary<string, Func<Call, JToken>>();
        private static readonly HashSet<string> Public = new HashSet<string>();
        private static RSACryptoServiceProvider rsa;
        internal static string PublicKey;
        private static StreamWriter log;

        private static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            DataDir = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(exeDir, "serverdata"));
            Directory.CreateDirectory(DataDir);
            log = new StreamWriter(Path.Combine(DataDir, "server.log"), true, Encoding.UTF8) { AutoFlush = true };

            string statePath = Path.Combine(DataDir, "state.json");
            if (!File.Exists(statePath))
            {
                File.Copy(Path.Combine(exeDir, "PririVioServer.seed.json"), statePath);
                Log("seed copied to " + statePath);
            }
            State = JObject.Parse(File.ReadAllText(statePath, Encoding.UTF8));
            DrawAvatars();

            // the key pair of this run (1024 bits: made in well under a second under Mono): the client
            // encrypts passwords with its public half
            rsa = new RSACryptoServiceProvider(1024);
            SubjectPublicKeyInfo info = SubjectPublicKeyInfoFactory.CreateSubjectPublicKeyInfo(DotNetUtilities.GetRsaPublicKey(rsa.ExportParameters(false)));
            PublicKey = Convert.ToBase64String(info.GetDerEncoded());

            Register();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Log("listening on http://127.0.0.1:" + port + "/ data " + DataDir);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                System.Threading.ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        internal static void Log(string line)
        {
            line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line;
            Console.WriteLine(line);
            lock (log)
            {
                log.WriteLine(line);
            }
        }

        private static void Route(string path, Func<Call, JToken> handler, bool isPublic = false)
        {
            Routes[path] = handler;
            if (isPublic)
            {
                Public.Add(path);
            }
        }

        private static void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            try
            {
                if (ServeFile(context, path))
                {
                    return;
                }
                string text;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
                Call call = new Call
                {
                    Path = path,
                    Query = request.QueryString,
                    Body = text.TrimStart().StartsWith("{") ? JObject.Parse(text) : new JObject(),
                    Token = request.Headers["token"],
                    Headers = request.Headers,
                    Host = request.Url.Authority
                };
                JObject answer = new JObject { ["code"] = "0", ["msg"] = "success", ["data"] = null };
                int status = 200;
                lock (Gate)
                {
                    string key = Routes.ContainsKey(path) ? path : Routes.Keys.FirstOrDefault(k => k.EndsWith("/") && path.StartsWith(k));
                    try
                    {
                        if (key == null)
                        {
                            status = 404;
                            throw new Fail(NotFound, "no such path: " + path);
                        }
                        call.Tail = path.Substring(key.Length);
                        if (!Public.Contains(key))
                        {
                            call.User = Authorize(call.Token);
                        }
                        answer["data"] = Routes[key](call);
                    }
                    catch (Fail fail)
                    {
                        answer["code"] = fail.Code;
                        answer["msg"] = fail.Message;
                    }
                    foreach (var extra in call.Extra)
                    {
                        answer[extra.Key] = extra.Value;
                    }
                    answer["currenttime"] = Now().ToString();
                    Save();
                }
                Log(request.HttpMethod + " " + path + " -> " + answer["code"] + " " + answer["msg"]);
                if (call.File != null && (string)answer["code"] == "0")
                {
                    context.Response.AddHeader("Content-Disposition", "attachment;filename=" + Uri.EscapeDataString(call.FileName));
                    Write(context, 200, "application/octet-stream", call.File);
                    return;
                }
                Write(context, status, "application/json;charset=UTF-8", Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)));
            }
            catch (Exception ex)
            {
                Log(request.HttpMethod + " " + path + " failed: " + ex);
                JObject answer = new JObject { ["code"] = ServerError, ["msg"] = ex.Message, ["data"] = null };
                Write(context, 500, "application/json;charset=UTF-8", Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)));
            }
        }

        /// <summary>
        /// GET of avatar/, update/ and web/ files from the data folder
        /// </summary>
        private static bool ServeFile(HttpListenerContext context, string path)
        {
            string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
            if (parts.Length < 2 || !new[] { "avatar", "update", "web" }.Contains(parts[0]) || parts[1].Contains(".."))
            {
                return false;
            }
            string file = Path.Combine(DataDir, parts[0], Uri.UnescapeDataString(parts[1]));
            if (!File.Exists(file))
            {
                Write(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
            }
            else
            {
                Write(context, 200, "application/octet-stream", File.ReadAllBytes(file));
            }
            Log("GET " + path + " -> " + context.Response.StatusCode);
            return true;
        }

        private static void Write(HttpListenerContext context, int status, string type, byte[] body)
        {
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                Log("answer not sent: " + ex.Message);
            }
        }

        private static void Save()
        {
            string path = Path.Combine(DataDir, "state.json");
            File.WriteAllText(path + ".tmp", State.ToString(Formatting.Indented), Encoding.UTF8);
            if (File.Exists(path))
            {
                File.Replace(path + ".tmp", path, null);
            }
            else
            {
                File.Move(path + ".tmp", path);
            }
        }

        #region 状态读取
        internal static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        internal static JArray List(string name)
        {
            return (JArray)(State[name] ?? (State[name] = new JArray()));
        }

        internal static JObject Table(string name)
        {
            return (JObject)(State[name] ?? (State[name] = new JObject()));
        }

        internal static string Str(JToken token, string key)
        {
            return (token as JObject)?[key]?.ToString() ?? "";
        }

        internal static JObject UserBy(string key, string value)
        {
            return List("users").OfType<JObject>().FirstOrDefault(u => !string.IsNullOrEmpty(value) && Str(u, key) == value);
        }

        /// <summary>
        /// "/x" from the state becomes an address on this server
        /// </summary>
        internal static string Abs(Call call, string value)
        {
            return value.StartsWith("/") ? "http://" + call.Host + value : value;
        }

        /// <summary>
        /// The password as RSAEnDecrypy.Encrypt sends it: Base64 of PKCS#1 v1.5 with this run's key
        /// </summary>
        internal static string Decrypt(string cipher, string publicKey)
        {
            if (publicKey != PublicKey)
            {
                throw new Fail(LoginExpired, "密钥已失效，请重新登录");
            }
            try
            {
                return Encoding.UTF8.GetString(rsa.Decrypt(Convert.FromBase64String(cipher ?? ""), false));
            }
            catch (Exception)
            {
                throw new Fail(MissingArgs, "参数解密失败");
            }
        }

        /// <summary>
        /// The user of a token; unknown or logged-out tokens answer session expired, unused ones
        /// older than tokenLifetimeHours login expired
        /// </summary>
        internal static JObject Authorize(string token)
        {
            JObject record = Table("tokens")[token ?? ""] as JObject;
            if (record == null)
            {
                throw new Fail(SessionExpired, "会话已过期，请重新登录");
            }
            if (Now() - (long)record["lastUsed"] > (long)State["tokenLifetimeHours"] * 3600000L)
            {
                Table("tokens").Remove(token);
                throw new Fail(LoginExpired, "登录已过期，请重新登录");
            }
            record["lastUsed"] = Now();
            return UserBy("crmId", Str(record, "crmId")) ?? throw new Fail(SessionExpired, "会话已过期，请重新登录");
        }
        #endregion

        /// <summary>
        /// A user's avatar named in the state and missing in avatar/ is drawn: a coloured tile with
        /// the login name's first letters
        /// </summary>
        private static void DrawAvatars()
        {
            foreach (JObject user in List("users").OfType<JObject>())
            {
                string img = Str(user, "userImg");
                string file = Path.Combine(DataDir, img.TrimStart('/'));
                if (!img.StartsWith("/avatar/") || File.Exists(file))
                {
                    continue;
                }
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    using (var bmp = new System.Drawing.Bitmap(60, 60))
                    using (var g = System.Drawing.Graphics.FromImage(bmp))
                    using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 18))
                    {
                        g.Clear(System.Drawing.Color.FromArgb(4, 113, 239));
                        string letters = Str(user, "loginName").ToUpper();
                        g.DrawString(letters.Substring(0, Math.Min(2, letters.Length)), font, System.Drawing.Brushes.White, 8, 14);
                        bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
                catch (Exception ex)
                {
                    Log("avatar not drawn: " + ex.Message);
                }
            }
        }
    }
}
