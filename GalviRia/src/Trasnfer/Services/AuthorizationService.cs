/*
 * Fetches OSS upload credentials and storage settings from the document service. GetAuthorization
 * builds the request URL from the service base address, the endpoint path and the current token.
 * It reads the status and data fields from the JSON reply. A status of "0" has its data mapped
 * into an OssAuthorization. Any other status, or any exception on the way, surfaces as a
 * RetryFromStartException, which OssUploadTask's retry policy catches to start the upload again
 * with fresh credentials.
 */
using Newtonsoft.Json;
using GalviRia.Common;
using GalviRia.Trasnfer.Args;
using GalviRia.Trasnfer.Exceptions;
using GalviRia.Util;
using System;
using System.Collections.Generic;

namespace GalviRia.Trasnfer.Services
{
	class AuthorizationService
	{
		const string authorizationArgsPartUrl = "/rfs/uploadOuterNetSts";

		public OssAuthorization GetAuthorization()
		{
			try
			{
				Request request = new Request();
				Dictionary<string, object> params1 = new Dictionary<string, object>();
				String urlparams = "?token=" + ConstOperation.ParaTokenValue;
				string urlString = ConstOperation.DOC_URL + authorizationArgsPartUrl + urlparams;
				string responseResult = request.submitRequestHttpclient(urlString, null, null, null, 1, false);
				string statusString = ToolUtils.getJson(responseResult, ConstOperation.KeyOfStatus);
				string dataString = ToolUtils.getJson(responseResult, ConstOperation.KeyOfDatas);
				if (statusString == "0")   //请求成功
				{
					string accessKeyId = ToolUtils.getJson(dataString, "accessKeyId");
					string accessKeySecret = ToolUtils.getJson(dataString, "accessKeySecret");
					string expiration = ToolUtils.getJson(dataString, "expiration");
					string securityToken = ToolUtils.getJson(dataString, "securityToken");
					string now = ToolUtils.getJson(dataString, "now");
					string BucketName = ToolUtils.getJson(dataString, "bucketName");
					// Endpoint is the configured protocol prefix joined to the endPoint value from
					// the reply.
					string Endpoint = string.Format(ConstOperation.protocol+ToolUtils.getJson(dataString, "endPoint"));
					string PreviewPath = ToolUtils.getJson(dataString, "previewPath");
					return new OssAuthorization()
					{
						AccessKeyId = accessKeyId,
						AccessKeySecret = accessKeySecret,
						Expriation = expiration,
						SecurityToken = securityToken,
						BucketName= BucketName,
						Endpoint= Endpoint,
						PreviewPath= PreviewPath
					};
				}
				else
				{
					// This throw sits inside the try, so the catch below catches it and wraps it
					// again; the caller sees the outer message, with this one, which carries the
					// raw reply, as InnerException.
					throw new RetryFromStartException("获取授权失败,返回结果 "+ responseResult);
				}
			  
			}
			catch (Exception ex)
			{
				// Network, parsing and status failures all leave as this one exception type, so
				// the caller's retry policy handles them the same way.
				throw new RetryFromStartException("获取授权失败", ex);
			}
		}
	}
}
