// Stands in for the COSXML SDK (namespaces COSXML.Model.Object and COSXML.Model.Tag.ListParts): the
// requests and results the callers use with CosXmlServer, which works on a local folder.
using System.Collections.Generic;
using System.Linq;
using COSXML.Callback;
using COSXML.Model.Tag.ListParts;

namespace COSXML.Model.Object
{
    public abstract class ObjectRequest
    {
        internal readonly string bucket;
        internal readonly string key;

        protected ObjectRequest(string bucket, string key)
        {
            this.bucket = bucket;
            this.key = key;
        }
    }

    public abstract class CosResult
    {
        public int httpCode = 200;

        /// <summary>
        /// 结果的文字说明
        /// </summary>
        public virtual string GetResultInfo()
        {
            return string.Format("{0} {1}", httpCode, GetType().Name);
        }
    }

    public class GetObjectBytesRequest : ObjectRequest
    {
        internal long rangeStart = -1;
        internal long rangeEnd = -1;

        public GetObjectBytesRequest(string bucket, string key) : base(bucket, key)
        {
        }

        /// <summary>
        /// Both ends are byte offsets and both are included.
        /// </summary>
        public void SetRange(long start, long end)
        {
            rangeStart = start;
            rangeEnd = end;
        }
    }

    public class GetObjectBytesResult : CosResult
    {
        public byte[] content;
        public string eTag;

        public override string GetResultInfo()
        {
            return string.Format("{0} eTag = {1}, {2} bytes", httpCode, eTag, content?.Length);
        }
    }

    public class HeadObjectRequest : ObjectRequest
    {
        public HeadObjectRequest(string bucket, string key) : base(bucket, key)
        {
        }
    }

    public class HeadObjectResult : CosResult
    {
        public long size;
    }

    public class UploadPartRequest : ObjectRequest
    {
        internal readonly int partNumber;
        internal readonly string uploadId;
        internal readonly string srcPath;
        internal readonly long fileOffset;
        internal readonly long sendLength;
        internal OnProgressCallback progressCallback;

        /// <summary>
        /// The part is sendLength bytes of srcPath from fileOffset; -1 sends the rest of the file.
        /// </summary>
        public UploadPartRequest(string bucket, string key, int partNumber, string uploadId, string srcPath, long fileOffset, long sendLength) : base(bucket, key)
        {
            this.partNumber = partNumber;
            this.uploadId = uploadId;
            this.srcPath = srcPath;
            this.fileOffset = fileOffset;
            this.sendLength = sendLength;
        }

        public void SetCosProgressCallback(OnProgressCallback progressCallback)
        {
            this.progressCallback = progressCallback;
        }
    }

    public class UploadPartResult : CosResult
    {
        public string eTag;

        public override string GetResultInfo()
        {
            return string.Format("{0} eTag = {1}", httpCode, eTag);
        }
    }

    public class ListPartsRequest : ObjectRequest
    {
        internal readonly string uploadId;

        public ListPartsRequest(string bucket, string key, string uploadId) : base(bucket, key)
        {
            this.uploadId = uploadId;
        }
    }

    public class ListPartsResult : CosResult
    {
        public ListPartsInfo listParts;

        public override string GetResultInfo()
        {
            return string.Format("{0} parts = {1}", httpCode, string.Join(",", listParts.parts.Select(p => p.partNumber + ":" + p.size)));
        }
    }

    public class CompleteMultipartUploadRequest : ObjectRequest
    {
        internal readonly string uploadId;
        internal readonly SortedDictionary<int, string> parts = new SortedDictionary<int, string>();

        public CompleteMultipartUploadRequest(string bucket, string key, string uploadId) : base(bucket, key)
        {
            this.uploadId = uploadId;
        }

        /// <summary>
        /// The parts to join (part number → eTag), joined in part number order.
        /// </summary>
        public void SetPartNumberAndETag(Dictionary<int, string> partNumberAndETags)
        {
            foreach (KeyValuePair<int, string> part in partNumberAndETags)
            {
                parts[part.Key] = part.Value;
            }
        }
    }

    public class CompleteMultipartUploadResult : CosResult
    {
        public string eTag;

        public override string GetResultInfo()
        {
            return string.Format("{0} eTag = {1}", httpCode, eTag);
        }
    }

    public class AbortMultipartUploadRequest : ObjectRequest
    {
        internal readonly string uploadId;

        public AbortMultipartUploadRequest(string bucket, string key, string uploadId) : base(bucket, key)
        {
            this.uploadId = uploadId;
        }
    }

    public class AbortMultipartUploadResult : CosResult
    {
    }
}

namespace COSXML.Model.Tag.ListParts
{
    public class ListPartsInfo
    {
        public List<Part> parts = new List<Part>();
    }

    public class Part
    {
        public string partNumber;
        public string eTag;
        public string size;
    }
}
