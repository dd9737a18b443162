using GalviRia.Common;
using GalviRia.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace PririVio.Tests.GalviRiaCommon
{
    /// <summary>
    /// ServerOperation's calls through Request against a listener on 127.0.0.1: the JSON body, the
    /// login headers, the {code, msg, data} envelope handed back, and the network-error answer.
    /// </summary>
    [Collection("GalviRia statics")]
    public class ServerRequestTests : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string baseUrl;
        private readonly string oldSysUrl = ConstOperation.SYS_URL;
        private readonly string oldDocUrl = ConstOperation.DOC_URL;
        private string method, path, body;
        private NameValueCollection headers;
        private string answer = "{\"code\":\"0\",\"msg\":\"ok\",\"data\":{\"name\":\"seed\"}}";

        public ServerRequestTests()
        {
            baseUrl = "http://127.0.0.1:" + FreePort();
            listener.Prefixes.Add(baseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            ConstOperation.SYS_URL = baseUrl;
            ConstOperation.DOC_URL = baseUrl;
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    method = context.Request.HttpMethod;
                    path = context.Request.Url.AbsolutePath;
                    headers = context.Request.Headers;
                    body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] data = Encoding.UTF8.GetBytes(answer);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        public void Dispose()
        {
            listener.Close();
            ConstOperation.SYS_URL = oldSysUrl;
            ConstOperation.DOC_URL = oldDocUrl;
            ConstOperation.ParaTokenValue = "";
            global::GalviRia.Common.Global.LoginUserId = "";
        }

        [Fact]
        public void ServerCallPostsJsonWithLoginHeadersAndHandsBackTheEnvelope()
        {
            ConstOperation.ParaTokenValue = "token-1";
            global::GalviRia.Common.Global.LoginUserId = "user-7";

            string result = ServerOperation.getOrgListByUserId();

            Assert.Equal("POST", method);
            Assert.Equal("/global/org/getOrgListByUserId", path);
            Assert.Equal("token-1", headers["token"]);
            Assert.Equal("user-7", headers["userId"]);
            Assert.Equal("pc", headers["loginType"]);
            Assert.Equal(JTokenType.Object, JToken.Parse(body).Type);
            Assert.Equal("0", ToolUtils.getJson(result, ConstOperation.KeyOfCode));
            Assert.Equal("seed", ToolUtils.getJson(ToolUtils.getJson(result, ConstOperation.KeyOfDatas), "name"));
        }

        [Fact]
        public void TokenLoginSendsTheStoredTokenInHeaderAndBody()
        {
            ConstOperation.ParaTokenValue = "other";

            ServerOperation.GetUserInfoByToken("stored-token");

            Assert.Equal("/global/login/loginByToken", path);
            Assert.Equal("stored-token", headers["token"]);
            Assert.Equal("stored-token", (string)JObject.Parse(body)["data"]);
        }

        [Fact]
        public void NetworkFailureAnswersTheTextCallersTestFor()
        {
            ConstOperation.SYS_URL = "http://127.0.0.1:" + FreePort();

            string result = ServerOperation.GetRAS(null);

            Assert.Equal("网络异常", result);
            Assert.NotEqual(ServerResultCodes.C0, ToolUtils.getJson(result, ConstOperation.KeyOfCode));
            Assert.False(new Request().isSuccess(result));
        }

        [Fact]
        public void NewTransformFollowsTheServerSwitch()
        {
            ConstOperation.ParaTokenValue = "token-2";
            answer = "{\"code\":\"0\",\"msg\":\"ok\",\"data\":{\"enable\":true}}";

            Assert.True(ConstOperation.NewTransform);
            Assert.Equal("/global/pc/newtransform", path);
        }
    }
}
