/*
 * Fetches temporary credentials from a document server and uploads a local file to a bucket
 * through the COSXML SDK. GetCos calls the server's STS endpoint, reads the status and data fields
 * from the JSON reply, and builds a CosXmlServer over HTTPS in the region the server returns.
 * GetCos also stores bucketName, which UploadFile uses, so GetCos must run before UploadFile on
 * the same instance. UploadFile sets the transfer thresholds, awaits the upload, and records the
 * outcome both in its return value and in uploadComplete and uploadResult.
 */
using COSXML;
using COSXML.Auth;
using COSXML.CosException;
using COSXML.Transfer;
using GalviRia.Common;
using GalviRia.Common.RequestArgs;
using GalviRia.Module.filetrans;
using GalviRia.Util;
using System;
using System.Threading.Tasks;

namespace DataCompensate
{
    class CosTransmission
    {
        /// <summary>
        /// Set by GetCos from the server reply; it stays empty until then, and also stays empty
        /// when the status is not "0".
        /// </summary>
        private string bucketName = "";
        /// <summary>
        /// Read once, just before the upload starts; when it is true, UploadFile returns false and
        /// leaves uploadComplete and uploadResult unchanged.
        /// </summary>
        private bool cancel = false;
        /// <summary>
        /// Set true after every upload attempt that ends in success or an exception, but not on the
        /// cancel return; uploadResult is true only on success.
        /// </summary>
        internal bool uploadComplete = false;
        internal bool uploadResult = false;
        COSXMLUploadTask uploadTask = null;
        COSXMLDownloadTask downloadTask = null;
        internal CosXmlServer GetCos()
        {
            //获取腾讯云STS临时凭证
            //首先与文档服务器连接并传递相关参数，用于获取腾讯云的STS临时凭证，variable用于记录拿取返回的STS临时凭证，variable的类型为string型
            Request r = new Request();
            string para = "?token=" + ConstOperation.ParaTokenValue;
            string webapi = ConstOperation.DOC_URL + "/rfs/cos/uploadOuterNetSts" + para;
            string resultJson = r.submitRequest(webapi, null, null, null, 60000, true);

            //ToolUtil是工具类，方法getJson是返回一个KeyValue值，获取status值为0的表示成功，Data中返回文件信息
            string status = ToolUtils.getJson(resultJson, ConstOperation.KeyOfStatus);
            string accessKeyId = string.Empty;
            string accessKeySecret = string.Empty;
            string expirationTimeStamp = string.Empty;
            string securityToken = string.Empty;
            string region = string.Empty;
            //当Data中有数据时，拿出获得的STS临时凭证，传给客户端上传腾讯云的参数
            string datasArr = ToolUtils.getJson(resultJson, ConstOperation.KeyOfDatas);
            // On any status other than "0", every credential string stays empty, so the later
            // long.Parse of the expiration throws FormatException and no client is returned.
            if (status == "0")
            {
                accessKeyId = ToolUtils.getJson(datasArr, "accessKeyId");
                accessKeySecret = ToolUtils.getJson(datasArr, "accessKeySecret");
                expirationTimeStamp = ToolUtils.getJson(datasArr, "expirationTimeStamp");
                securityToken = ToolUtils.getJson(datasArr, "securityToken");
                bucketName = ToolUtils.getJson(datasArr, "bucketName");
                region = ToolUtils.getJson(datasArr, "region");
            }
            //创建CosXmlConfig对象，根据需要修改默认的配置参数
            CosXmlConfig config = new CosXmlConfig.Builder()
                .IsHttps(true)//设置default为HTTPS请求, 创建CosXmlConfig对象时可以替换
                .SetRegion(region)//source bucket所在的区域，由服务器返回
                .Build();//创建CosXmlConfig对象
            QCloudCredentialProvider credentialProvider = new CustomQCloudCredentialProvider(accessKeyId, accessKeySecret, long.Parse(expirationTimeStamp), securityToken);
            return new CosXmlServer(config, credentialProvider);
        }
        internal async Task<bool> UploadFile(CosXmlServer cosXml, string cosPath, string fileName) //上传文件
        {
            TransferConfig transferConfig = new TransferConfig();
            // A 12 MB file is over the 5 MB threshold and goes up in six 2 MB parts, while a 4 MB
            // file goes in one request.
            transferConfig.DivisionForUpload = 5 * 1024 * 1024L;      // 设置大于 5M 使用分块上传
            transferConfig.SliceSizeForUpload = 2 * 1024 * 1024L;     // 设置默认分块上传块的大小 2M
            TransferManager transferManager = new TransferManager(cosXml, transferConfig);
            //上传对象
            uploadTask = new COSXMLUploadTask(bucketName, cosPath);
            // A cancelled task then surfaces as an exception, which the handlers below record as a
            // failure.
            uploadTask.throwExceptionIfCancelled = true;
            uploadTask.SetSrcPath(fileName);
            uploadTask.progressCallback = delegate (long completed, long total)
            {
            };
            try
            {
                if (cancel)
                    return false;
                COSXMLUploadTask.UploadTaskResult result = await transferManager.UploadAsync(uploadTask);
                //成功，获取文件对应的Etag
                string eTag = result.eTag;
                uploadComplete = uploadResult = true;
                return true;
            }
            catch (COSXML.CosException.CosClientException)
            {
                uploadComplete = true; uploadResult = false;
                return false;
            }
            catch (COSXML.CosException.CosServerException)
            {
                uploadComplete = true; uploadResult = false;
                return false;
            }
            catch (Exception)
            {
                uploadComplete = true; uploadResult = false;
                return false;
            }
            finally
            {
                // Runs on every exit, including the cancel return, so uploadTask only refers to a
                // task while an upload is in flight.
                uploadTask = null;
            }
        }
    }
}
