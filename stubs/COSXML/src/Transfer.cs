// Stands in for the COSXML SDK (namespace COSXML.Transfer): the transfer manager and its tasks.
// An upload goes through CosXmlServer (a local folder): a file up to DivisionForUpload in one
// request, a larger one in parts of SliceSizeForUpload, then joined. A download reads the whole
// object and writes it to the local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using COSXML.Callback;
using COSXML.CosException;
using COSXML.Model.Object;

namespace COSXML.Transfer
{
    public class TransferConfig
    {
        public long DivisionForUpload { get; set; } = 10 * 1024 * 1024;

        public long SliceSizeForUpload { get; set; } = 5 * 1024 * 1024;
    }

    public class TransferManager
    {
        private readonly CosXmlServer cosXml;
        private readonly TransferConfig config;

        public TransferManager(CosXmlServer cosXml, TransferConfig config)
        {
            this.cosXml = cosXml;
            this.config = config;
        }

        public Task<COSXMLUploadTask.UploadTaskResult> UploadAsync(COSXMLUploadTask uploadTask)
        {
            return Task.Run(() => uploadTask.Run(cosXml, config));
        }

        public Task<COSXMLDownloadTask.DownloadTaskResult> DownloadAsync(COSXMLDownloadTask downloadTask)
        {
            return Task.Run(() => downloadTask.Run(cosXml));
        }
    }

    public abstract class COSXMLTask
    {
        protected const int Running = 0;
        protected const int Paused = 1;
        protected const int Cancelled = 2;

        internal readonly string bucket;
        internal readonly string key;
        protected volatile int state = Running;

        protected COSXMLTask(string bucket, string key)
        {
            this.bucket = bucket;
            this.key = key;
        }

        /// <summary>
        /// Stops the transfer; parts already sent stay on the server.
        /// </summary>
        public void Pause()
        {
            if (state == Running)
            {
                state = Paused;
            }
        }

        /// <summary>
        /// Stops the transfer and drops the parts already sent.
        /// </summary>
        public void Cancel()
        {
            state = Cancelled;
        }
    }

    public class COSXMLDownloadTask : COSXMLTask
    {
        private readonly string localDir;
        private readonly string localFileName;

        public OnProgressCallback progressCallback;

        public COSXMLDownloadTask(string bucket, string key, string localDir, string localFileName) : base(bucket, key)
        {
            this.localDir = localDir;
            this.localFileName = localFileName;
        }

        internal DownloadTaskResult Run(CosXmlServer cosXml)
        {
            GetObjectBytesResult result = cosXml.GetObject(new GetObjectBytesRequest(bucket, key));
            if (state != Running)
            {
                throw new CosClientException("任务已取消: " + key);
            }
            File.WriteAllBytes(Path.Combine(localDir, localFileName), result.content);
            progressCallback?.Invoke(result.content.Length, result.content.Length);
            return new DownloadTaskResult { eTag = result.eTag, httpCode = result.httpCode };
        }

        public class DownloadTaskResult : CosResult
        {
            public string eTag;

            public override string GetResultInfo()
            {
                return string.Format("{0} eTag = {1}", httpCode, eTag);
            }
        }
    }

    public class COSXMLUploadTask : COSXMLTask
    {
        private string srcPath;

        /// <summary>
        /// 如果取消任务，是否抛CosClientException异常
        /// </summary>
        public bool throwExceptionIfCancelled = true;

        public OnProgressCallback progressCallback;

        public COSXMLUploadTask(string bucket, string key) : base(bucket, key)
        {
        }

        public void SetSrcPath(string srcPath)
        {
            this.srcPath = srcPath;
        }

        private void Report(long completed, long total)
        {
            if (state != Running)
            {
                throw new OperationCanceledException();
            }
            progressCallback?.Invoke(completed, total);
        }

        internal UploadTaskResult Run(CosXmlServer cosXml, TransferConfig config)
        {
            if (!File.Exists(srcPath))
            {
                throw new CosClientException("源文件不存在: " + srcPath);
            }
            long total = new FileInfo(srcPath).Length;
            string uploadId = null;
            try
            {
                Report(0, total);
                if (total <= config.DivisionForUpload)
                {
                    return new UploadTaskResult { eTag = cosXml.PutObject(bucket, key, srcPath, done => Report(done, total)) };
                }
                uploadId = cosXml.InitMultiUpload(bucket, key);
                Dictionary<int, string> parts = new Dictionary<int, string>();
                for (long offset = 0; offset < total; offset += config.SliceSizeForUpload)
                {
                    long before = offset;
                    UploadPartRequest request = new UploadPartRequest(bucket, key, parts.Count + 1, uploadId, srcPath, offset, Math.Min(config.SliceSizeForUpload, total - offset));
                    request.SetCosProgressCallback((completed, length) => Report(before + completed, total));
                    parts[parts.Count + 1] = cosXml.UploadPart(request).eTag;
                }
                CompleteMultipartUploadRequest complete = new CompleteMultipartUploadRequest(bucket, key, uploadId);
                complete.SetPartNumberAndETag(parts);
                return new UploadTaskResult { eTag = cosXml.CompleteMultiUpload(complete).eTag };
            }
            catch (OperationCanceledException) when (state != Running)
            {
                if (state == Cancelled && uploadId != null)
                {
                    cosXml.AbortMultiUpload(new AbortMultipartUploadRequest(bucket, key, uploadId));
                }
                if (throwExceptionIfCancelled)
                {
                    throw new CosClientException("任务已取消: " + srcPath);
                }
                return null;
            }
        }

        public class UploadTaskResult : CosResult
        {
            public string eTag;

            public override string GetResultInfo()
            {
                return string.Format("{0} eTag = {1}", httpCode, eTag);
            }
        }
    }
}
