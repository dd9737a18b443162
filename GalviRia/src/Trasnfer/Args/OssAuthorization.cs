/*
 * Carries object-storage access credentials (key id, secret, security token and an Expriation
 * string), the target bucket and endpoint, a PreviewPath settable only inside the assembly, and a
 * CreateTime fixed to local time at construction.
 */
using System;

namespace GalviRia.Trasnfer.Args
{
    public class OssAuthorization
    {
        public string AccessKeyId { get; set; }
        public string AccessKeySecret { get; set; }
        public string Expriation { get; set; }
        public string SecurityToken { get; set; }
        public string BucketName { get; set; }
        public string Endpoint { get; set; }
        public string PreviewPath { get; internal set; }
        public DateTime CreateTime { get; } = DateTime.Now;


    }
}
