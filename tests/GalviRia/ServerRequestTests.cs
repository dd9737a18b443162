using GalviRia.Common;
using GalviRia.Util;
using Newtonsoft.Json.Linq;
using PririVio.Tests.Programs;
using System;
using System.Text;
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
        private readonly LocalHttpServer server;
        private readonly string oldSysUrl = ConstOperation.SYS_URL;
        private readonly string oldDocUrl = ConstOperation.DOC_URL;
        private string answer = "{\"code\":\"0\",\"msg\":\"ok\",\"data\":{\"name\":\"seed\"}}";

        public ServerRequestTests()
        {
            server = new LocalHttpServer(path => Encoding.UTF8.GetBytes(answer));
            ConstOperation.SYS_URL = server.BaseUrl;
            ConstOperation.DOC_URL = server.BaseUrl;
        }

        public void Dispose()
        {
            server.Dispose();
            ConstOperation.SYS_URL = oldSysUrl;
            ConstOperation.DOC_URL = oldDocUrl;
            ConstOperation.ParaTokenValue = "";
            global::GalviRia.Common.Global.LoginUserId = "";
            // the switch read from this listener is forgotten: later starts ask their own server
            TransferList.RereadSwitch();
        }

        [Fact]
        public void ServerCallPostsJsonWithLoginHeadersAndHandsBackTheEnvelope()
        {
            ConstOperation.ParaTokenValue = "token-1";
            global::GalviRia.Common.Global.LoginUserId = "user-7";

            string result = ServerOperation.getOrgListByUserId();

            Assert.Equal("POST /global/org/getOrgListByUserId", server.LastRequest);
            Assert.Equal("token-1", server.LastHeaders["token"]);
            Assert.Equal("user-7", server.LastHeaders["userId"]);
            Assert.Equal("pc", server.LastHeaders["loginType"]);
            Assert.Equal(JTokenType.Object, JToken.Parse(server.LastBody).Type);
            Assert.Equal("0", ToolUtils.getJson(result, ConstOperation.KeyOfCode));
            Assert.Equal("seed", ToolUtils.getJson(ToolUtils.getJson(result, ConstOperation.KeyOfDatas), "name"));
        }

        [Fact]
        public void TokenLoginSendsTheStoredTokenInHeaderAndBody()
        {
            ConstOperation.ParaTokenValue = "other";

            ServerOperation.GetUserInfoByToken("stored-token");

            Assert.EndsWith(" /global/login/loginByToken", server.LastRequest);
            Assert.Equal("stored-token", server.LastHeaders["token"]);
            Assert.Equal("stored-token", (string)JObject.Parse(server.LastBody)["data"]);
        }

        [Fact]
        public void NetworkFailureAnswersTheTextCallersTestFor()
        {
            ConstOperation.SYS_URL = "http://127.0.0.1:" + LocalHttpServer.FreePort();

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
            // the switch is read once per process: an earlier start may have read it already
            TransferList.RereadSwitch();

            Assert.True(ConstOperation.NewTransform);
            Assert.EndsWith(" /global/pc/newtransform", server.LastRequest);
        }
    }
}
