// Stands in for the COSXML SDK (namespace COSXML.Auth): the temporary-key credential providers.
// The stand-in server checks the key's expiry before every request (see CosXmlServer.cs).
using System;
using COSXML.Utils;

namespace COSXML.Auth
{
    public abstract class QCloudCredentialProvider
    {
        /// <summary>
        /// Fetches a new key; called when the current one has expired.
        /// </summary>
        public abstract void Refresh();

        /// <summary>
        /// null when a request may go, else the error code it fails with.
        /// </summary>
        internal abstract string CheckCredential();
    }

    /// <summary>
    /// A temporary key (id, secret, session token) valid until an expiry in Unix seconds.
    /// </summary>
    public class DefaultSessionQCloudCredentialProvider : QCloudCredentialProvider
    {
        private readonly object sync = new object();
        private string secretId;
        private string secretKey;
        private string keyTime;
        private string token;

        public DefaultSessionQCloudCredentialProvider(string tmpSecretId, string tmpSecretKey, long tmpExpiredTime, string sessionToken)
        {
            SetQCloudCredential(tmpSecretId, tmpSecretKey, TimeUtils.GetCurrentTime(TimeUnit.SECONDS) + ";" + tmpExpiredTime, sessionToken);
        }

        /// <summary>
        /// keyTime is "start;end", both Unix seconds.
        /// </summary>
        public void SetQCloudCredential(string secretId, string secretKey, string keyTime, string token)
        {
            lock (sync)
            {
                this.secretId = secretId;
                this.secretKey = secretKey;
                this.keyTime = keyTime;
                this.token = token;
            }
        }

        /// <summary>
        /// 默认没有取新密钥的地方，过期后请求以 ExpiredToken 失败
        /// </summary>
        public override void Refresh()
        {
        }

        private bool IsExpired()
        {
            string[] times = (keyTime ?? "").Split(';');
            return times.Length != 2 || !long.TryParse(times[1], out long end) || end <= TimeUtils.GetCurrentTime(TimeUnit.SECONDS);
        }

        internal override string CheckCredential()
        {
            lock (sync)
            {
                if (IsExpired())
                {
                    Refresh();
                    if (IsExpired())
                    {
                        return "ExpiredToken";
                    }
                }
                return string.IsNullOrEmpty(secretId) ? "InvalidAccessKeyId" : null;
            }
        }
    }
}
