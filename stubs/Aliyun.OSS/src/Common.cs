// Stands in for the Aliyun.OSS SDK (namespace Aliyun.OSS.Common): error type, error codes and the
// client settings. The stand-in client works on a local folder (see LocalObjectStore.cs).
using System;

namespace Aliyun.OSS.Common
{
    /// <summary>
    /// A request the storage refused; ErrorCode is one of the OssErrorCode values.
    /// </summary>
    public class OssException : Exception
    {
        public string ErrorCode { get; private set; }

        public string RequestId { get; private set; }

        public string HostId { get; private set; }

        public OssException(string errorCode, string message, string requestId, string hostId) : base(message)
        {
            ErrorCode = errorCode;
            RequestId = requestId;
            HostId = hostId;
        }
    }

    /// <summary>
    /// Settings of the client. The proxy fields are kept; the local store has no network to use them.
    /// </summary>
    public class ClientConfiguration
    {
        public string ProxyHost { get; set; }

        public int ProxyPort { get; set; }

        public string ProxyUserName { get; set; }

        public string ProxyPassword { get; set; }
    }

    /// <summary>
    /// Error codes that OssException.ErrorCode carries.
    /// </summary>
    public static class OssErrorCode
    {
        public const string AccessDenied = "AccessDenied";
        public const string BucketAlreadyExists = "BucketAlreadyExists";
        public const string BucketNotEmtpy = "BucketNotEmtpy";
        public const string EntityTooLarge = "EntityTooLarge";
        public const string EntityTooSmall = "EntityTooSmall";
        public const string FieldItemTooLong = "FieldItemTooLong";
        public const string FileGroupTooLarge = "FileGroupTooLarge";
        public const string FilePartInterity = "FilePartInterity";
        public const string FilePartNotExist = "FilePartNotExist";
        public const string FilePartStale = "FilePartStale";
        public const string IncorrectNumberOfFilesInPOSTRequest = "IncorrectNumberOfFilesInPOSTRequest";
        public const string InternalError = "InternalError";
        public const string InvalidAccessKeyId = "InvalidAccessKeyId";
        public const string InvalidArgument = "InvalidArgument";
        public const string InvalidBucketName = "InvalidBucketName";
        public const string InvalidDigest = "InvalidDigest";
        public const string InvalidEncryptionAlgorithmError = "InvalidEncryptionAlgorithmError";
        public const string InvalidLinkName = "InvalidLinkName";
        public const string InvalidObjectName = "InvalidObjectName";
        public const string InvalidPart = "InvalidPart";
        public const string InvalidPartOrder = "InvalidPartOrder";
        public const string InvalidPolicyDocument = "InvalidPolicyDocument";
        public const string InvalidTargetBucketForLogging = "InvalidTargetBucketForLogging";
        public const string LinkPartNotExist = "LinkPartNotExist";
        public const string MalformedPOSTRequest = "MalformedPOSTRequest";
        public const string MalformedXML = "MalformedXML";
        public const string MaxPOSTPreDataLengthExceededError = "MaxPOSTPreDataLengthExceededError";
        public const string MethodNotAllowed = "MethodNotAllowed";
        public const string MissingArgument = "MissingArgument";
        public const string MissingContentLength = "MissingContentLength";
        public const string NoSuchBucket = "NoSuchBucket";
        public const string NoSuchCORSConfiguration = "NoSuchCORSConfiguration";
        public const string NoSuchKey = "NoSuchKey";
        public const string NoSuchUpload = "NoSuchUpload";
        public const string NoSuchWebsiteConfiguration = "NoSuchWebsiteConfiguration";
        public const string NotImplemented = "NotImplemented";
        public const string NotModified = "NotModified";
        public const string ObjectLinkTooLarge = "ObjectLinkTooLarge";
        public const string PreconditionFailed = "PreconditionFailed";
        public const string RequestIsNotMultiPartContent = "RequestIsNotMultiPartContent";
        public const string RequestTimeTooSkewed = "RequestTimeTooSkewed";
        public const string RequestTimeout = "RequestTimeout";
        public const string SignatureDoesNotMatch = "SignatureDoesNotMatch";
        public const string TooManyBuckets = "TooManyBuckets";
    }
}
