// Stand-in for the object-storage service that the Aliyun.OSS and COSXML SDKs talk to: it works
// on a local folder instead of a network service. This one file is compiled into both stand-in
// assemblies (Aliyun.OSS and COSXML), so both see the same store.
//
// Store folder: appSettings key "ObjectStoreFolder" of the running exe's config, else the
// environment variable PRIRIVIO_OBJECT_STORE, else "objectstore"; a relative folder is taken
// beside the exe.
// Layout:
//   <store>/<bucket>/<key>                   content ('/' in the key makes sub folders)
//   <store>/.meta/<bucket>/<key>.json        {"etag","length","modified"}; when it is
//                                            missing or does not fit the content it is made anew
//   <store>/.uploads/<uploadId>/upload.json  {"bucket","key"} of an open multipart upload
//   <store>/.uploads/<uploadId>/<n>.part     part n, with <n>.json {"number","etag","size","crc64"}
//   <store>/.tmp/                            files being written
// ETag: upper-case MD5 hex of the content, for a part and for an object (an object made from parts
// too: MD5 of the joined content). Completing joins the parts and deletes the upload folder.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;

namespace LocalObjectStorage
{
    /// <summary>
    /// A failure the storage service would answer with: error code and HTTP status.
    /// </summary>
    internal class StoreException : Exception
    {
        internal readonly string Code;
        internal readonly int Status;

        internal StoreException(string code, int status, string message) : base(message)
        {
            Code = code;
            Status = status;
        }
    }

    [DataContract]
    internal class ObjectMeta
    {
        [DataMember(Name = "etag")] internal string ETag;
        [DataMember(Name = "length")] internal long Length;
        [DataMember(Name = "modified")] internal long Modified;
    }

    [DataContract]
    internal class UploadMeta
    {
        [DataMember(Name = "bucket")] internal string Bucket;
        [DataMember(Name = "key")] internal string Key;
    }

    [DataContract]
    internal class PartMeta
    {
        [DataMember(Name = "number")] internal int Number;
        [DataMember(Name = "etag")] internal string ETag;
        [DataMember(Name = "size")] internal long Size;
        [DataMember(Name = "crc64")] internal string Crc64;
    }

    internal class LocalObjectStore
    {
        internal readonly string Root;

        internal LocalObjectStore()
        {
            string folder = ConfigurationManager.AppSettings["ObjectStoreFolder"];
            if (string.IsNullOrEmpty(folder))
            {
                folder = Environment.GetEnvironmentVariable("PRIRIVIO_OBJECT_STORE");
            }
            if (string.IsNullOrEmpty(folder))
            {
                folder = "objectstore";
            }
            Root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
        }

        private string ObjectPath(string bucket, string key)
        {
            return Path.Combine(Root, bucket, key.Replace('/', Path.DirectorySeparatorChar));
        }

        private string MetaPath(string bucket, string key)
        {
            return Path.Combine(Root, ".meta", bucket, key.Replace('/', Path.DirectorySeparatorChar) + ".json");
        }

        private string UploadDir(string uploadId)
        {
            return Path.Combine(Root, ".uploads", uploadId);
        }

        internal bool Exists(string bucket, string key)
        {
            return File.Exists(ObjectPath(bucket, key));
        }

        /// <summary>
        /// 对象元数据；对象不存在时 NoSuchKey
        /// </summary>
        internal ObjectMeta Head(string bucket, string key)
        {
            string path = ObjectPath(bucket, key);
            if (!File.Exists(path))
            {
                throw new StoreException("NoSuchKey", 404, "The specified key does not exist: " + bucket + "/" + key);
            }
            FileInfo info = new FileInfo(path);
            ObjectMeta meta = ReadJson<ObjectMeta>(MetaPath(bucket, key));
            if (meta == null || meta.Length != info.Length || meta.Modified != info.LastWriteTimeUtc.Ticks)
            {
                using (FileStream fs = File.OpenRead(path))
                {
                    meta = new ObjectMeta { ETag = Hex(MD5.Create().ComputeHash(fs)), Length = info.Length, Modified = info.LastWriteTimeUtc.Ticks };
                }
                WriteJson(MetaPath(bucket, key), meta);
            }
            return meta;
        }

        /// <summary>
        /// Opens the object at the first byte of the range. start and end are both included, as in
        /// an HTTP Range header; end past the last byte stops at the last byte; start below 0 or
        /// after end means the whole object. count gets the number of bytes in the range.
        /// </summary>
        internal FileStream OpenRange(string bucket, string key, long start, long end, out long count)
        {
            ObjectMeta meta = Head(bucket, key);
            if (start < 0 || end < start)
            {
                start = 0;
                end = meta.Length - 1;
            }
            if (start >= meta.Length && meta.Length > 0)
            {
                throw new StoreException("InvalidRange", 416, "The requested range is not satisfiable.");
            }
            end = Math.Min(end, meta.Length - 1);
            count = Math.Max(0, end - start + 1);
            FileStream fs = new FileStream(ObjectPath(bucket, key), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            fs.Seek(start, SeekOrigin.Begin);
            return fs;
        }

        /// <summary>
        /// 整个对象一次写入（length 小于 0 时读到流尾）
        /// </summary>
        internal ObjectMeta Put(string bucket, string key, Stream source, long length, Action<long> progress)
        {
            string tmp = TempPath();
            try
            {
                Copy(source, length, tmp, progress, out string etag, out string crc);
                return Publish(bucket, key, tmp, etag);
            }
            finally
            {
                File.Delete(tmp);
            }
        }

        internal string InitiateMultipart(string bucket, string key)
        {
            string uploadId = Guid.NewGuid().ToString("N").ToUpperInvariant();
            string dir = UploadDir(uploadId);
            Directory.CreateDirectory(dir);
            WriteJson(Path.Combine(dir, "upload.json"), new UploadMeta { Bucket = bucket, Key = key });
            return uploadId;
        }

        private string OpenUpload(string uploadId, string bucket, string key)
        {
            string dir = UploadDir(uploadId ?? "");
            UploadMeta upload = string.IsNullOrEmpty(uploadId) ? null : ReadJson<UploadMeta>(Path.Combine(dir, "upload.json"));
            if (upload == null || upload.Bucket != bucket || upload.Key != key)
            {
                throw new StoreException("NoSuchUpload", 404, "The specified upload does not exist: " + uploadId);
            }
            return dir;
        }

        /// <summary>
        /// Keeps part partNumber of an open upload: length bytes from source (to its end when
        /// length is below 0). A given base64 MD5 that does not match the bytes fails with
        /// InvalidDigest and nothing is kept. progress gets the bytes read so far.
        /// </summary>
        internal PartMeta UploadPart(string uploadId, string bucket, string key, int partNumber, Stream source, long length, string md5Base64, Action<long> progress)
        {
            string dir = OpenUpload(uploadId, bucket, key);
            if (partNumber < 1 || partNumber > 10000)
            {
                throw new StoreException("InvalidArgument", 400, "Part number must be between 1 and 10000.");
            }
            string tmp = TempPath();
            try
            {
                long size = Copy(source, length, tmp, progress, out string etag, out string crc);
                if (!string.IsNullOrEmpty(md5Base64) && Convert.ToBase64String(FromHex(etag)) != md5Base64)
                {
                    throw new StoreException("InvalidDigest", 400, "The Content-MD5 you specified did not match what was received.");
                }
                string partPath = Path.Combine(dir, partNumber + ".part");
                File.Delete(partPath);
                File.Move(tmp, partPath);
                PartMeta part = new PartMeta { Number = partNumber, ETag = etag, Size = size, Crc64 = crc };
                WriteJson(Path.Combine(dir, partNumber + ".json"), part);
                return part;
            }
            finally
            {
                File.Delete(tmp);
            }
        }

        /// <summary>
        /// The kept parts with a number above marker, in order, at most max of them.
        /// </summary>
        internal List<PartMeta> ListParts(string uploadId, string bucket, string key, int marker, int max, out bool truncated)
        {
            string dir = OpenUpload(uploadId, bucket, key);
            List<PartMeta> parts = Directory.GetFiles(dir, "*.part")
                .Select(p => ReadJson<PartMeta>(Path.ChangeExtension(p, ".json")))
                .Where(p => p != null && p.Number > marker)
                .OrderBy(p => p.Number)
                .ToList();
            truncated = parts.Count > max;
            return parts.Take(max).ToList();
        }

        /// <summary>
        /// Joins the named parts, in the given order, into the object. The numbers must rise and
        /// every part must be kept with that ETag (InvalidPartOrder / InvalidPart otherwise).
        /// </summary>
        internal ObjectMeta CompleteMultipart(string uploadId, string bucket, string key, IList<KeyValuePair<int, string>> parts)
        {
            string dir = OpenUpload(uploadId, bucket, key);
            for (int i = 1; i < parts.Count; i++)
            {
                if (parts[i].Key <= parts[i - 1].Key)
                {
                    throw new StoreException("InvalidPartOrder", 400, "The list of parts was not in ascending order.");
                }
            }
            foreach (KeyValuePair<int, string> part in parts)
            {
                PartMeta kept = ReadJson<PartMeta>(Path.Combine(dir, part.Key + ".json"));
                if (kept == null || !string.Equals(kept.ETag, (part.Value ?? "").Trim('"'), StringComparison.OrdinalIgnoreCase))
                {
                    throw new StoreException("InvalidPart", 400, "One or more of the specified parts could not be found: " + part.Key);
                }
            }
            string tmp = TempPath();
            try
            {
                MD5 md5 = MD5.Create();
                using (FileStream output = new FileStream(tmp, FileMode.CreateNew, FileAccess.Write))
                {
                    byte[] buffer = new byte[81920];
                    foreach (KeyValuePair<int, string> part in parts)
                    {
                        using (FileStream input = File.OpenRead(Path.Combine(dir, part.Key + ".part")))
                        {
                            int read;
                            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                md5.TransformBlock(buffer, 0, read, null, 0);
                                output.Write(buffer, 0, read);
                            }
                        }
                    }
                }
                md5.TransformFinalBlock(new byte[0], 0, 0);
                ObjectMeta meta = Publish(bucket, key, tmp, Hex(md5.Hash));
                Directory.Delete(dir, true);
                return meta;
            }
            finally
            {
                File.Delete(tmp);
            }
        }

        internal void AbortMultipart(string uploadId, string bucket, string key)
        {
            Directory.Delete(OpenUpload(uploadId, bucket, key), true);
        }

        private string TempPath()
        {
            string dir = Path.Combine(Root, ".tmp");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Moves a written file into place as the object and records its metadata.
        /// </summary>
        private ObjectMeta Publish(string bucket, string key, string tmp, string etag)
        {
            string path = ObjectPath(bucket, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
            File.Move(tmp, path);
            FileInfo info = new FileInfo(path);
            ObjectMeta meta = new ObjectMeta { ETag = etag, Length = info.Length, Modified = info.LastWriteTimeUtc.Ticks };
            WriteJson(MetaPath(bucket, key), meta);
            return meta;
        }

        /// <summary>
        /// Copies length bytes (all when below 0) into a new file, hashing them on the way.
        /// </summary>
        private static long Copy(Stream source, long length, string target, Action<long> progress, out string etag, out string crc64)
        {
            MD5 md5 = MD5.Create();
            ulong crc = ulong.MaxValue;
            long done = 0;
            byte[] buffer = new byte[65536];
            using (FileStream output = new FileStream(target, FileMode.CreateNew, FileAccess.Write))
            {
                while (length < 0 || done < length)
                {
                    int want = length < 0 ? buffer.Length : (int)Math.Min(buffer.Length, length - done);
                    int read = source.Read(buffer, 0, want);
                    if (read <= 0)
                    {
                        break;
                    }
                    md5.TransformBlock(buffer, 0, read, null, 0);
                    for (int i = 0; i < read; i++)
                    {
                        crc = Crc64Table[(byte)(crc ^ buffer[i])] ^ (crc >> 8);
                    }
                    output.Write(buffer, 0, read);
                    done += read;
                    progress?.Invoke(done);
                }
            }
            md5.TransformFinalBlock(new byte[0], 0, 0);
            etag = Hex(md5.Hash);
            crc64 = (crc ^ ulong.MaxValue).ToString();
            return done;
        }

        // CRC-64 (ECMA-182 polynomial, reflected) kept with each part
        private static readonly ulong[] Crc64Table = Enumerable.Range(0, 256).Select(n =>
        {
            ulong c = (ulong)n;
            for (int k = 0; k < 8; k++)
            {
                c = (c & 1) != 0 ? (c >> 1) ^ 0xC96C5795D7870F42UL : c >> 1;
            }
            return c;
        }).ToArray();

        private static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        private static byte[] FromHex(string hex)
        {
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        private static T ReadJson<T>(string path) where T : class
        {
            if (!File.Exists(path))
            {
                return null;
            }
            using (FileStream fs = File.OpenRead(path))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(fs);
            }
        }

        private static void WriteJson<T>(string path, T value)
        {
            // written beside and then moved in, so a reader never sees half a file
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string tmp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            using (FileStream fs = new FileStream(tmp, FileMode.CreateNew, FileAccess.Write))
            {
                new DataContractJsonSerializer(typeof(T)).WriteObject(fs, value);
            }
            File.Delete(path);
            File.Move(tmp, path);
        }
    }
}
