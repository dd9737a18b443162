using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PririVio.Tests.Programs
{
    /// <summary>
    /// An HttpListener on a free 127.0.0.1 port: each request gets the body that the given function
    /// returns for its path, or 404 when it returns null.
    /// </summary>
    internal sealed class LocalHttpServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<string, byte[]> answer;

        public LocalHttpServer(Func<string, byte[]> answer)
        {
            this.answer = answer;
            Port = FreePort();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on now.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public int Port { get; }

        public string BaseUrl => "http://127.0.0.1:" + Port;

        /// <summary>Method and path of the last request, e.g. "POST /a/b".</summary>
        public string LastRequest { get; private set; }

        /// <summary>Headers and body of the last request.</summary>
        public NameValueCollection LastHeaders { get; private set; }

        public string LastBody { get; private set; }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                try
                {
                    var context = listener.GetContext();
                    LastRequest = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
                    LastHeaders = context.Request.Headers;
                    LastBody = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    byte[] body = answer(context.Request.Url.AbsolutePath);
                    if (body == null)
                        context.Response.StatusCode = 404;
                    else
                    {
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // the listener was closed by Dispose
                    return;
                }
            }
        }
    }
}
