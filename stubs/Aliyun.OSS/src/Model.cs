// Stands in for the Aliyun.OSS SDK (namespace Aliyun.OSS): the requests and results the callers
// use with OssClient. The stand-in client works on a local folder (see LocalObjectStore.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace Aliyun.OSS
{
    public class ObjectMetadata
    {
        public long ContentLength { get; internal set; }
    }

    public class GetObjectRequest
    {
        internal readonly string BucketName;
        internal readonly string Key;
        internal long RangeStart = -1;
        internal long RangeEnd = -1;

        public GetObjectRequest(string bucketName, string key)
        {
            BucketName = bucketName;
            Key = key;
        }

        /// <summary>
        /// Both ends are byte offsets and both are included.
        /// </summary>
        public void SetRange(long start, long end)
        {
            RangeStart = start;
            RangeEnd = end;
        }
    }

    public class OssObject
    {
        /// <summary>
        /// The bytes of the requested range; read timeouts can be set on it.
        /// </summary>
        public Stream Content { get; internal set; }
    }

    /// <summary>
    /// Reads a range of an object file: stops after the range and takes read/write timeouts, as a
    /// network stream would (a local file needs no timeout, so they are only kept).
    /// </summary>
    internal class RangeStream : Stream
    {
        private readonly Stream inner;
        private long left;

        internal RangeStream(Stream inner, long count)
        {
            this.inner = inner;
            left = count;
        }

        public override bool CanTimeout => true;
        public override int ReadTimeout { get; set; }
        public override int WriteTimeout { get; set; }
        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = left <= 0 ? 0 : inner.Read(buffer, offset, (int)Math.Min(count, left));
            left -= read;
            return read;
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class InitiateMultipartUploadRequest
    {
        internal readonly string BucketName;
        internal readonly string Key;

        public InitiateMultipartUploadRequest(string bucketName, string key)
        {
            BucketName = bucketName;
            Key = key;
        }
    }

    public class InitiateMultipartUploadResult
    {
        public string UploadId { get; internal set; }
    }

    public class StreamTransferProgressArgs : EventArgs
    {
        /// <summary>
        /// Bytes of this request sent so far.
        /// </summary>
        public long TransferredBytes { get; private set; }

        public StreamTransferProgressArgs(long transferredBytes)
        {
            TransferredBytes = transferredBytes;
        }
    }

    public class UploadPartRequest
    {
        internal readonly string BucketName;
        internal readonly string Key;
        internal readonly string UploadId;

        public UploadPartRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        /// <summary>
        /// The part is read from the stream's current position.
        /// </summary>
        public Stream InputStream { get; set; }

        public long? PartSize { get; set; }

        public int? PartNumber { get; set; }

        /// <summary>
        /// Base64 MD5 of the part; when set, a part whose bytes differ is refused (InvalidDigest).
        /// </summary>
        public string Md5Digest { get; set; }

        public EventHandler<StreamTransferProgressArgs> StreamTransferProgress { get; set; }
    }

    public class PartETag
    {
        public int PartNumber { get; private set; }

        public string ETag { get; private set; }

        public string Crc64 { get; private set; }

        public long Length { get; private set; }

        public PartETag(int partNumber, string eTag, string crc64, long length)
        {
            PartNumber = partNumber;
            ETag = eTag;
            Crc64 = crc64;
            Length = length;
        }
    }

    public class UploadPartResult
    {
        public PartETag PartETag { get; internal set; }

        public HttpStatusCode HttpStatusCode { get; internal set; }
    }

    public class ListPartsRequest
    {
        internal readonly string BucketName;
        internal readonly string Key;
        internal readonly string UploadId;

        public ListPartsRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        /// <summary>
        /// Only parts numbered above this are listed.
        /// </summary>
        public int PartNumberMarker { get; set; }
    }

    public class Part
    {
        public int PartNumber { get; internal set; }

        public string ETag { get; internal set; }

        public long Size { get; internal set; }

        public PartETag PartETag { get; internal set; }
    }

    public class PartListing
    {
        public IEnumerable<Part> Parts { get; internal set; }

        public int NextPartNumberMarker { get; internal set; }

        public bool IsTruncated { get; internal set; }
    }

    public class CompleteMultipartUploadRequest
    {
        internal readonly string BucketName;
        internal readonly string Key;
        internal readonly string UploadId;

        public CompleteMultipartUploadRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }

        /// <summary>
        /// The parts to join, in rising part number order.
        /// </summary>
        public List<PartETag> PartETags { get; } = new List<PartETag>();
    }

    public class CompleteMultipartUploadResult
    {
        public string BucketName { get; internal set; }

        public string Key { get; internal set; }

        public HttpStatusCode HttpStatusCode { get; internal set; }
    }

    public class AbortMultipartUploadRequest
    {
        internal readonly string BucketName;
        internal readonly string Key;
        internal readonly string UploadId;

        public AbortMultipartUploadRequest(string bucketName, string key, string uploadId)
        {
            BucketName = bucketName;
            Key = key;
            UploadId = uploadId;
        }
    }
}
