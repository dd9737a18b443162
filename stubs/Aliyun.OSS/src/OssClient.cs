// Stands in for the Aliyun.OSS SDK client. It works on a local folder (see LocalObjectStore.cs for
// the folder setting and layout) instead of the network service; failures come as OssException
// with the service's error codes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Aliyun.OSS.Common;
using LocalObjectStorage;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private const int MaxPartsPerPage = 1000;

        private readonly string endpoint;
        private readonly string accessKeyId;
        private readonly LocalObjectStore store = new LocalObjectStore();

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret, string securityToken, ClientConfiguration configuration)
        {
            this.endpoint = endpoint;
            this.accessKeyId = accessKeyId;
        }

        /// <summary>
        /// Runs one request against the store; a client without an access key id is refused
        /// (InvalidAccessKeyId), store failures become OssException.
        /// </summary>
        private T Call<T>(Func<T> request)
        {
            string requestId = Guid.NewGuid().ToString("N").ToUpperInvariant();
            if (string.IsNullOrEmpty(accessKeyId))
            {
                throw new OssException(OssErrorCode.InvalidAccessKeyId, "The access key id you provided is empty.", requestId, endpoint);
            }
            try
            {
                return request();
            }
            catch (StoreException e)
            {
                throw new OssException(e.Code, e.Message, requestId, endpoint);
            }
        }

        public ObjectMetadata GetObjectMetadata(string bucketName, string key)
        {
            return Call(() => new ObjectMetadata { ContentLength = store.Head(bucketName, key).Length });
        }

        public bool DoesObjectExist(string bucketName, string key)
        {
            return Call(() => store.Exists(bucketName, key));
        }

        public OssObject GetObject(GetObjectRequest request)
        {
            return Call(() =>
            {
                FileStream fs = store.OpenRange(request.BucketName, request.Key, request.RangeStart, request.RangeEnd, out long count);
                return new OssObject { Content = new RangeStream(fs, count) };
            });
        }

        public InitiateMultipartUploadResult InitiateMultipartUpload(InitiateMultipartUploadRequest request)
        {
            return Call(() => new InitiateMultipartUploadResult { UploadId = store.InitiateMultipart(request.BucketName, request.Key) });
        }

        /// <summary>
        /// Sends PartSize bytes (the rest of the stream when unset) from the stream's position,
        /// raising StreamTransferProgress with the bytes sent so far.
        /// </summary>
        public UploadPartResult UploadPart(UploadPartRequest request)
        {
            return Call(() =>
            {
                PartMeta part = store.UploadPart(request.UploadId, request.BucketName, request.Key, request.PartNumber ?? 0,
                    request.InputStream, request.PartSize ?? -1, request.Md5Digest,
                    done => request.StreamTransferProgress?.Invoke(this, new StreamTransferProgressArgs(done)));
                return new UploadPartResult
                {
                    PartETag = new PartETag(part.Number, part.ETag, part.Crc64, part.Size),
                    HttpStatusCode = HttpStatusCode.OK
                };
            });
        }

        public PartListing ListParts(ListPartsRequest request)
        {
            return Call(() =>
            {
                List<PartMeta> kept = store.ListParts(request.UploadId, request.BucketName, request.Key, request.PartNumberMarker, MaxPartsPerPage, out bool truncated);
                return new PartListing
                {
                    Parts = kept.Select(p => new Part { PartNumber = p.Number, ETag = p.ETag, Size = p.Size, PartETag = new PartETag(p.Number, p.ETag, p.Crc64, p.Size) }).ToList(),
                    NextPartNumberMarker = kept.Count > 0 ? kept[kept.Count - 1].Number : request.PartNumberMarker,
                    IsTruncated = truncated
                };
            });
        }

        public CompleteMultipartUploadResult CompleteMultipartUpload(CompleteMultipartUploadRequest request)
        {
            return Call(() =>
            {
                store.CompleteMultipart(request.UploadId, request.BucketName, request.Key,
                    request.PartETags.Select(p => new KeyValuePair<int, string>(p.PartNumber, p.ETag)).ToList());
                return new CompleteMultipartUploadResult { BucketName = request.BucketName, Key = request.Key, HttpStatusCode = HttpStatusCode.OK };
            });
        }

        public void AbortMultipartUpload(AbortMultipartUploadRequest request)
        {
            Call(() =>
            {
                store.AbortMultipart(request.UploadId, request.BucketName, request.Key);
                return true;
            });
        }
    }
}
