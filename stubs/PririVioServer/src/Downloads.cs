// Stand-in for the backend server (see Server.cs): where documents are downloaded from, the
// download log, and the files the server hands out itself.
//
// Object keys come from the document tree (Documents.cs): the newest version of a document, a
// version by its rfsId, a chat file by its rfsId. A folder download lists the folder's documents
// and sub-folders in one of two forms:
//   old  (getProjectOrPaperDocPath, getDiskDocPath): the folder itself {path ""}, then every folder
//        and document beneath it, path = "/" + the folders from the top one down to its parent;
//   V300 (getV300DocPath, getV300DiskDocPath): every folder and document beneath it, path = the
//        folders from the top one down to its parent (no leading "/"); an empty folder is the
//        folder alone with path null.
// docType 1 is a folder, 0 a document. Download logs are kept in the state as downloadLogs[].
// Files answered as bytes (attachment, file name in Content-Disposition): /rfs/download/<docId>,
// /rfs/downPreview/<docId>, /rfs/v300/downloadZip (a zip of the documents named), /store/<key>
// (an object by address, as a signed storage address would give it; the zips the global view
// makes lie in the store under zip/).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PririVioServer
{
    internal static partial class Server
    {
        private static void RegisterDownloads()
        {
            // 下载路径
            Route("/rfs/cos/getFileMetadata", Metadata);
            Route("/rfs/downloadHistoricalVersion", c => VersionPath(c, Doc(c.Query["docId"] ?? ""), c.Query["rfsId"] ?? ""));
            Route("/rfs/disk/download", DiskPath);
            Route("/im/chat/file/downloadChatFile", c => ObjectPath(c, ChatFile(Str(c.Data, "rfsId"))));
            // 文件夹下载
            Route("/doc/getProjectOrPaperDocPath", c => FolderPaths(c, Str(c.Data, "source"), Str(c.Data, "id"), true));
            Route("/disk/getDiskDocPath", c => FolderPaths(c, "8", Str(c.Body, "data"), true));
            Route("/doc/project/getV300DocPath", c => FolderPaths(c, "0", Str(c.Data, "id"), false));
            Route("/doc/paper/getV300DocPath", c => FolderPaths(c, "1", Str(c.Data, "id"), false));
            Route("/disk/getV300DiskDocPath", c => FolderPaths(c, "8", Str(c.Body, "data"), false));
            Route("/doc/log/addDocLog", AddDocLog);
            Route("/im/chat/message/downloadAllChatFile", AllChatFiles);
            // 导出与打包
            Route("/rfs/download/", c => Attach(c, OwnDoc(c, c.Tail)));
            Route("/rfs/downPreview/", c => Attach(c, OwnDoc(c, c.Tail)));
            Route("/rfs/v300/downloadZip", ZipDocs);
            Route("/doc/globalView/downloadZip", GlobalViewZip);
            Route("/store/", ObjectByAddress, true);
        }

        private static string Bucket => Str(State["storage"], "bucketName");

        internal static string ObjectFile(string key) => Path.Combine(StoreDir, Bucket, key);

        /// <summary>
        /// A document the caller may read: not deleted, on the caller's own disk for source "8"
        /// </summary>
        private static JObject OwnDoc(Call c, string id)
        {
            JObject doc = Doc(id);
            if (doc == null || Str(doc, "delFlag") == "1" || !Owned(doc, Str(doc, "source"), c))
            {
                throw new Fail(NotFound, "文件不存在");
            }
            return doc;
        }

        private static JObject ChatFile(string rfsId) =>
            List("chatFiles").OfType<JObject>().FirstOrDefault(f => rfsId != "" && Str(f, "rfsId") == rfsId) ?? throw new Fail(NotFound, "文件不存在");

        /// <summary>
        /// The object key of a document, version or chat file, and its address on this server
        /// </summary>
        private static JToken ObjectPath(Call c, JObject node)
        {
            string key = Str(node, "path");
            return new JObject { ["path"] = key, ["url"] = Abs(c, "/store/" + Uri.EscapeDataString(key)) };
        }

        /// <summary>
        /// The version of the document whose rfsId is given
        /// </summary>
        private static JToken VersionPath(Call c, JObject doc, string rfsId)
        {
            JObject version = doc?["versions"]?.OfType<JObject>().FirstOrDefault(v => Str(v, "rfsId") == rfsId);
            if (version == null || !Owned(doc, Str(doc, "source"), c))
            {
                throw new Fail(NotFound, "文件不存在");
            }
            return ObjectPath(c, version);
        }

        /// <summary>
        /// A personal-disk document by the rfsId of one of its versions (the newest or an older one)
        /// </summary>
        private static JToken DiskPath(Call c)
        {
            string rfsId = Str(c.Data, "rfsId");
            JObject doc = Docs("8").FirstOrDefault(d => Owned(d, "8", c) && d["versions"]?.Any(v => Str(v, "rfsId") == rfsId) == true)
                ?? throw new Fail(NotFound, "文件不存在");
            return VersionPath(c, doc, rfsId);
        }

        /// <summary>
        /// The size of a stored object, as the storage's metadata names it
        /// </summary>
        private static JToken Metadata(Call c)
        {
            string key = Str(c.Data, "path");
            FileInfo file = new FileInfo(ObjectFile(key));
            if (key == "" || key.Contains("..") || !file.Exists)
            {
                throw new Fail(NotFound, "文件不存在");
            }
            return new JObject { ["content-length"] = file.Length, ["last-modified"] = file.LastWriteTimeUtc.ToString("R") };
        }

        /// <summary>
        /// Everything beneath a folder, in the old form or the V300 form (see the top of this file)
        /// </summary>
        private static JToken FolderPaths(Call c, string source, string id, bool old)
        {
            JObject top = Dir(id);
            if (top == null || Str(top, "source") != source || Str(top, "delFlag") == "1" || !Owned(top, source, c))
            {
                throw new Fail(NotFound, "文件夹不存在");
            }
            JArray entries = new JArray();
            if (old)
            {
                entries.Add(PathEntry(top, ""));
            }
            var folders = new List<KeyValuePair<JObject, string>> { new KeyValuePair<JObject, string>(top, Str(top, "dirName")) };
            for (int i = 0; i < folders.Count; i++)
            {
                foreach (JObject node in Children(c, source, Str(folders[i].Key, "id")))
                {
                    entries.Add(PathEntry(node, old ? "/" + folders[i].Value : folders[i].Value));
                    if (node["dirName"] != null)
                    {
                        folders.Add(new KeyValuePair<JObject, string>(node, folders[i].Value + "/" + Str(node, "dirName")));
                    }
                }
            }
            if (!old && entries.Count == 0)
            {
                entries.Add(PathEntry(top, null));
            }
            return entries;
        }

        private static JObject PathEntry(JObject node, string path)
        {
            bool folder = node["dirName"] != null;
            return new JObject
            {
                ["id"] = (long)node["id"],
                ["docId"] = folder ? null : node["id"],
                ["docType"] = folder ? 1 : 0,
                ["parentId"] = (long?)node[folder ? "parentId" : "dirId"],
                ["docName"] = Str(node, folder ? "dirName" : "docName"),
                ["projectId"] = long.TryParse(Str(node, "projectId"), out long projectId) ? projectId : 0,
                ["source"] = Str(node, "source"),
                ["rfsId"] = Str(node, "rfsId"),
                ["path"] = path
            };
        }

        /// <summary>
        /// Download logs: who downloaded which documents of which source, and when
        /// </summary>
        private static JToken AddDocLog(Call c)
        {
            List("downloadLogs").Add(new JObject
            {
                ["crmId"] = Str(c.User, "crmId"),
                ["time"] = Now(),
                ["projectId"] = Str(c.Body, "projectId"),
                ["docSource"] = Str(c.Data, "docSource"),
                ["downLogList"] = c.Data?["downLogList"] ?? new JArray()
            });
            return true;
        }

        /// <summary>
        /// The files of a chat session, of the members named, whose names hold the keyword; none:
        /// a refusal that says so in data
        /// </summary>
        private static JToken AllChatFiles(Call c)
        {
            var members = (c.Data?["memberCrmIds"] as JArray)?.Select(t => t.ToString()).ToList();
            string keyword = Str(c.Data, "keyword");
            var files = List("chatFiles").OfType<JObject>().Where(f => Str(f, "sessionId") == Str(c.Data, "sessionId")
                && (members == null || members.Count == 0 || members.Contains(Str(f, "uploader")))
                && Str(f, "fileName").Contains(keyword)).ToList();
            if (files.Count == 0)
            {
                c.Extra["code"] = NotFound;
                return "无可下载文件";
            }
            return new JObject
            {
                ["folderName"] = "聊天文件" + Str(c.Data, "sessionId"),
                ["messageRecordFileList"] = new JArray(files.Select(f => new JObject
                {
                    ["rfsId"] = Str(f, "rfsId"),
                    ["fileName"] = Str(f, "fileName"),
                    ["seqId"] = Str(f, "id")
                }))
            };
        }

        /// <summary>
        /// The answer is the stored object of the document, as an attachment under its name
        /// </summary>
        private static JToken Attach(Call c, JObject doc)
        {
            string file = ObjectFile(Str(doc, "path"));
            if (!File.Exists(file))
            {
                throw new Fail(NotFound, "文件不存在");
            }
            c.File = File.ReadAllBytes(file);
            c.FileName = Str(doc, "docName");
            return null;
        }

        private static byte[] Zip(IEnumerable<KeyValuePair<string, string>> entries)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true, System.Text.Encoding.UTF8))
                {
                    foreach (var entry in entries)
                    {
                        using (Stream target = zip.CreateEntry(entry.Key).Open())
                        using (Stream source = File.OpenRead(ObjectFile(entry.Value)))
                        {
                            source.CopyTo(target);
                        }
                    }
                }
                return memory.ToArray();
            }
        }

        /// <summary>
        /// data.docIds (the page's export body): a zip of those documents, named data.fileName
        /// </summary>
        private static JToken ZipDocs(Call c)
        {
            var docs = (c.Data?["docIds"] as JArray ?? new JArray()).Select(t => OwnDoc(c, t.ToString())).ToList();
            if (docs.Count == 0)
            {
                throw new Fail(MissingArgs, "请选择文件");
            }
            c.File = Zip(docs.Select(d => new KeyValuePair<string, string>(Str(d, "docName"), Str(d, "path"))));
            c.FileName = (Str(c.Data, "fileName").Length > 0 ? Str(c.Data, "fileName") : "导出文件") + ".zip";
            return null;
        }

        /// <summary>
        /// The global view's zip: files[] {dirName, name, path (object key)} packed under
        /// dirName/name into zip/&lt;random&gt;.zip in the store; the answer is its address, the
        /// file name last in the query as a storage address gives it
        /// </summary>
        private static JToken GlobalViewZip(Call c)
        {
            var files = (c.Body["files"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            if (files.Count == 0 || files.Any(f => Str(f, "path").Contains("..") || !File.Exists(ObjectFile(Str(f, "path")))))
            {
                throw new Fail(NotFound, "文件不存在");
            }
            string key = "zip/" + (Str(c.Body, "random").Length > 0 ? Str(c.Body, "random") : Guid.NewGuid().ToString("N")) + ".zip";
            byte[] zip = Zip(files.Select(f => new KeyValuePair<string, string>(Str(f, "dirName").Trim('/') + "/" + Str(f, "name"), Str(f, "path"))));
            Directory.CreateDirectory(Path.GetDirectoryName(ObjectFile(key)));
            File.WriteAllBytes(ObjectFile(key), zip);
            string name = (Str(c.Body, "fileName").Length > 0 ? Str(c.Body, "fileName") : "打包下载") + ".zip";
            return Abs(c, "/store/" + Uri.EscapeDataString(key) + "?expires=" + (Now() / 1000 + 3600) + "&response-content-disposition=" + Uri.EscapeDataString("attachment;filename=" + name));
        }

        /// <summary>
        /// An object by its key (the address ObjectPath and GlobalViewZip give out)
        /// </summary>
        private static JToken ObjectByAddress(Call c)
        {
            string key = Uri.UnescapeDataString(c.Tail);
            string file = ObjectFile(key);
            if (key.Contains("..") || !File.Exists(file))
            {
                throw new Fail(NotFound, "文件不存在");
            }
            c.File = File.ReadAllBytes(file);
            c.FileName = Path.GetFileName(key);
            return null;
        }
    }
}
