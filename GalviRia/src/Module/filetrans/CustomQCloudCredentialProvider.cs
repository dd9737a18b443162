/*
 * Supplies COS temporary credentials. The constructor passes the initial key pair, expiry and
 * session token to the SDK's session provider, and the Refresh override asks the backend's STS
 * endpoint for new ones. The new keys are installed only when the backend reports status "0".
 */
using COSXML.Auth;
using COSXML.Utils;
using GalviRia.Common;
using GalviRia.Util;

namespace GalviRia.Module.filetrans
{
    /// <summary>
    /// 自定义签名临时token
    /// </summary>
    public class CustomQCloudCredentialProvider : DefaultSessionQCloudCredentialProvider
    {
        public CustomQCloudCredentialProvider(string tmpSecretId, string tmpSecretKey, long tmpExpiredTime, string sessionToken) : base(tmpSecretId, tmpSecretKey, tmpExpiredTime, sessionToken)
        {
        }

        /// <summary>
        /// 重写Refresh方法获取后台的TempToken信息
        /// </summary>
        public override void Refresh()
        {
            string secretId = "SECRET_ID";
            string secretKey = "SECRET_KEY";
            string sessionToken = "COS_TOKEN";
            long keyTime = TimeUtils.GetCurrentTime(TimeUnit.SECONDS);
            long keyDuration = 1546862502;

            //获取Token
            Request request = new Request();

            // The app's current parameter token is sent as a query string on the STS endpoint
            // under DOC_URL.
            string otherPara = "?token=" + ConstOperation.ParaTokenValue;
            string url = ConstOperation.DOC_URL + "/rfs/cos/uploadOuterNetSts" + otherPara;

            string token = request.submitRequest(url, null, null, null, 60000, false);
            string status = ToolUtils.getJson(token, ConstOperation.KeyOfStatus);
            string datas = ToolUtils.getJson(token, ConstOperation.KeyOfDatas);

            // Any status other than "0" skips SetQCloudCredential, so the provider keeps the
            // credentials it already had.
            if (status == "0")
            {
                secretId = ToolUtils.getJson(datas, "accessKeyId");
                secretKey = ToolUtils.getJson(datas, "accessKeySecret");
                string time = ToolUtils.getJson(datas, "expiration");
                sessionToken = ToolUtils.getJson(datas, "securityToken");
                // Subtracting the epoch shown, shifted to local time, turns the parsed expiration
                // into seconds since that epoch. With keyTime 1000 and an expiration 2800 seconds
                // past the epoch, the key time passed below is "1000;2800".
                keyDuration = (long)(System.DateTime.Parse(time) - System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1))).TotalSeconds;

                SetQCloudCredential(secretId, secretKey, string.Format("{0};{1}", keyTime, keyDuration), sessionToken);
            }
        }
    }
}
