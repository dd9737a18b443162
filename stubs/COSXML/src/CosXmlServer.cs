// Stands in for the COSXML SDK client (namespace COSXML). It works on a local folder (see
// LocalObjectStore.cs in the Aliyun.OSS stand-in for the folder setting and layout) instead of the
// network service. Before every request the temporary key is checked: an expired key is refreshed
// through the provider, and a key still expired fails with 403 "ExpiredToken" (no key id: 403
// "InvalidAccessKeyId"). Store refusals come as CosServerException, local failures as
// CosClientException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using COSXML.Auth;
using COSXML.CosException;
using COSXML.Model.Object;
using COSXML.Model.Tag.ListParts;
using LocalObjectStorage;

namespace COSXML
{
    public class CosXmlConfig
    {
        internal string region;
        internal bool isHttps;
        internal string host;
        internal string proxyHost;
        internal int proxyPort;
        internal string proxyUserName;
        internal string proxyUserPassword;

        /// <summary>
        /// Region, host and proxy are kept; the local store has no network to use them.
        /// </summary>
        public class Builder
        {
            private readonly CosXmlConfig config = new CosXmlConfig();

            public Builder SetRegion(string region)
            {
                config.region = region;
                return this;
            }

            public Builder IsHttps(bool isHttps)
            {
                config.isHttps = isHttps;
                return this;
            }

            public Builder SetHost(string host)
            {
                config.host = host;
                return this;
            }

            public Builder SetProxyHost(string host)
            {
                config.proxyHost = host;
                return this;
            }

            public Builder SetProxyPort(int port)
            {
                config.proxyPort = port;
                return this;
            }

            public Builder SetProxyUserName(string userName)
            {
                config.proxyUserName = userName;
                return this;
            }

            public Builder SetProxyUserPassword(string password)
            {
                config.proxyUserPassword = password;
                return this;
            }

            public CosXmlConfig Build()
            {
                return config;
            }
        }
    }

    public class CosXmlServer
    {
        private readonly CosXmlConfig config;
        private readonly QCloudCredentialProvider credentialProvider;
        private readonly LocalObjectStore store = new LocalObjectStore();

        public CosXmlServer(CosXmlConfig config, QCloudCredentialProvider credentialProvider)
        {
            this.config = config;
            this.credentialProvider = credentialProvider;
        }

        private T Call<T>(Func<T> request)
        {
            string requestId = Guid.NewGuid().ToString("N");
            string refused = credentialProvider.CheckCredential();
            if (refused != null)
            {
                throw new CosServerException(403, refused, "The temporary key was refused: " + refused, requestId);
            }
            try
            {
                return request();
            }
            catch (StoreException e)
            {
                throw new CosServerException(e.Status, e.Code, e.Message, requestId);
            }
            catch (IOException e)
            {
                throw new CosClientException(e.Message, e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new CosClientException(e.Message, e);
            }
        }

        public GetObjectBytesResult GetObject(GetObjectBytesRequest request)
        {
            return Call(() =>
            {
                string eTag = store.Head(request.bucket, request.key).ETag;
                using (FileStream fs = store.OpenRange(request.bucket, request.key, request.rangeStart, request.rangeEnd, out long count))
                {
                    byte[] content = new byte[count];
                    int done = 0;
                    int read;
                    while (done < count && (read = fs.Read(content, done, (int)count - done)) > 0)
                    {
                        done += read;
                    }
                    return new GetObjectBytesResult { content = content, eTag = eTag, httpCode = request.rangeStart < 0 ? 200 : 206 };
                }
            });
        }

        public HeadObjectResult HeadObject(HeadObjectRequest request)
        {
            return Call(() =>
            {
                ObjectMeta meta = store.Head(request.bucket, request.key);
                return new HeadObjectResult { size = meta.Length };
            });
        }

        internal string PutObject(string bucket, string key, string srcPath, Action<long> progress)
        {
            return Call(() =>
            {
                using (FileStream fs = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    return store.Put(bucket, key, fs, -1, progress).ETag;
                }
            });
        }

        internal string InitMultiUpload(string bucket, string key)
        {
            return Call(() => store.InitiateMultipart(bucket, key));
        }

        /// <summary>
        /// Sends the part from the request's file, calling its progress callback with the bytes
        /// sent so far of the part's length.
        /// </summary>
        public UploadPartResult UploadPart(UploadPartRequest request)
        {
            return Call(() =>
            {
                using (FileStream fs = new FileStream(request.srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    fs.Seek(request.fileOffset, SeekOrigin.Begin);
                    long total = request.sendLength < 0 ? fs.Length - request.fileOffset : request.sendLength;
                    PartMeta part = store.UploadPart(request.uploadId, request.bucket, request.key, request.partNumber, fs, total, null,
                        done => request.progressCallback?.Invoke(done, total));
                    return new UploadPartResult { eTag = part.ETag };
                }
            });
        }

        public ListPartsResult ListParts(ListPartsRequest request)
        {
            return Call(() =>
            {
                List<PartMeta> kept = store.ListParts(request.uploadId, request.bucket, request.key, 0, int.MaxValue, out bool truncated);
                ListPartsInfo info = new ListPartsInfo();
                info.parts.AddRange(kept.Select(p => new Part { partNumber = p.Number.ToString(), eTag = p.ETag, size = p.Size.ToString() }));
                return new ListPartsResult { listParts = info };
            });
        }

        public CompleteMultipartUploadResult CompleteMultiUpload(CompleteMultipartUploadRequest request)
        {
            return Call(() => new CompleteMultipartUploadResult
            {
                eTag = store.CompleteMultipart(request.uploadId, request.bucket, request.key, request.parts.ToList()).ETag
            });
        }

        public AbortMultipartUploadResult AbortMultiUpload(AbortMultipartUploadRequest request)
        {
            return Call(() =>
            {
                store.AbortMultipart(request.uploadId, request.bucket, request.key);
                return new AbortMultipartUploadResult { httpCode = 204 };
            });
        }
    }
}
