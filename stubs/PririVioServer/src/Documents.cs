// Stand-in for the backend server (see Server.cs): the document tree and its listings.
//
// The tree, kept in the state (state.json, first from seed.json):
//   orgs[]        {id, ...}                      users[].orgs names the orgs a user belongs to
//   projects[]    {id, orgId, projectName}       project documents (source "0") and papers
//                                                (source "1") hang under a project
//   crmRecords[]  {id, orgId, crmType, name}     CRM records: documents of source "2" (crmId)
//   users[]       {crmId, ..., diskSpace, newTransform}
//                 the personal disk is source "8" of that user (crmId); newTransform is the
//                 transfer-engine switch /global/pc/newtransform answers (off in the seed)
//   dirs[]        {id, source, projectId, crmId, parentId, dirName, createBy, createTime}
//                 folders; parentId 0 = top level of the project / CRM record / disk
//   docs[]        {id, source, projectId, crmId, dirId, docName, docSize, hash, rfsId, path,
//                  version, createBy, createTime, updateTime, lockBy, lockTime, delFlag,
//                  versions[]}
//                 documents; dirId = the folder (0 = top level; null = stored but not yet placed
//                 by insertDir); docSize/hash/rfsId/path/version are those of the newest version
//   docs[].versions[] {version, rfsId, docSize, hash, path, uploader, time}
//                 every version; path is the object key in the store, uploader a crmId
//   chatFiles[]   {id, sessionId, fileName, fileSize, hash, rfsId, path, uploader, time}
//   nextId        the next id for a folder, document or stored object (rfsId)
// dirs and docs share one id space; a listing shows both as nodes {id, docId, docType (1 folder,
// 0 document), parentId, docName, ...} (NodeView).
// Objects lie in the object store the Aliyun.OSS and COSXML stand-ins share:
// <store>/<bucket>/<path>, store = PRIRIVIO_OBJECT_STORE, else "objectstore" beside the exe; the
// seed's objects are copied there from PririVioServer.store/ beside the exe when missing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PririVioServer
{
    internal static partial class Server
    {
        internal static string StoreDir;

        private static void RegisterDocuments()
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            StoreDir = Path.Combine(exeDir, Environment.GetEnvironmentVariable("PRIRIVIO_OBJECT_STORE") ?? "objectstore");
            CopyMissing(Path.Combine(exeDir, "PririVioServer.store"), StoreDir);

            Route("/global/pc/newtransform", c => new JObject { ["enable"] = (bool?)c.User["newTransform"] == true });
            // 文件夹列表、锁定文件、重名校验、空间
            Route("/doc/project/getParentList", c => Listing(c, "0", Str(c.Data, "parentId")));
            Route("/doc/paper/getParentList", c => Listing(c, "1", Str(c.Data, "parentId")));
            Route("/disk/getParentList", c => Listing(c, "8", Str(c.Data, "id")));
            Route("/doc/project/getLockList", c => LockList(c, "0"));
            Route("/doc/paper/getLockList", c => LockList(c, "1"));
            Route("/doc/project/checkSameNameDoc", c => SameNames(c, "0"));
            Route("/doc/paper/checkSameNameDoc", c => SameNames(c, "1"));
            Route("/disk/verifyFileNames", c => SameNames(c, "8"));
            Route("/doc/project/queryFolderIsExist", c => FolderExists(c, "0"));
            Route("/doc/paper/queryFolderIsExist", c => FolderExists(c, "1"));
            Route("/doc/crm/queryFolderIsExist", c => FolderExists(c, "2"));
            Route("/disk/queryFolderIsExist", c => FolderExists(c, "8"));
            Route("/doc/getSpaceSize", SpaceLeft);
            Route("/disk/queryDiskFileByCondition", DiskSpace);
        }

        private static void CopyMissing(string from, string to)
        {
            if (!Directory.Exists(from))
            {
                return;
            }
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                if (!File.Exists(target))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            }
        }

        #region 树的读取
        internal static long NextId()
        {
            long id = State["nextId"] == null ? 6000 : (long)State["nextId"];
            State["nextId"] = id + 1;
            return id;
        }

        internal static IEnumerable<JObject> Dirs(string source) => List("dirs").OfType<JObject>().Where(d => Str(d, "source") == source && Str(d, "delFlag") != "1");

        internal static IEnumerable<JObject> Docs(string source) => List("docs").OfType<JObject>().Where(d => Str(d, "source") == source && d["dirId"]?.Type == JTokenType.Integer && Str(d, "delFlag") != "1");

        internal static JObject Doc(string id) => List("docs").OfType<JObject>().FirstOrDefault(d => Str(d, "id") == id);

        internal static JObject Dir(string id) => List("dirs").OfType<JObject>().FirstOrDefault(d => Str(d, "id") == id);

        /// <summary>
        /// Whether a folder or document belongs to the place the call is about: the project of a
        /// project/paper call, the CRM record, the caller's own disk
        /// </summary>
        internal static bool Owned(JObject node, string source, Call c)
        {
            return source == "8" ? Str(node, "crmId") == Str(c.User, "crmId") : true;
        }

        /// <summary>
        /// The children of a folder (0 = top level, then of the project named in the body or the
        /// header, the CRM record, the caller's disk)
        /// </summary>
        internal static List<JObject> Children(Call c, string source, string parentId)
        {
            bool top = parentId == "0" || parentId == "";
            string scope = source == "2" ? Str(c.Data, "crmId") : Scope(c);
            Func<JObject, bool> place = n => !top || source == "8" || (source == "2" ? Str(n, "crmId") == scope : scope == "" || Str(n, "projectId") == scope);
            var dirs = Dirs(source).Where(d => Str(d, "parentId") == (top ? "0" : parentId) && Owned(d, source, c) && place(d));
            var docs = Docs(source).Where(d => Str(d, "dirId") == (top ? "0" : parentId) && Owned(d, source, c) && place(d));
            return dirs.Concat(docs).ToList();
        }

        /// <summary>
        /// The project a call is about: data.projectId, projectId, projId, else the header the
        /// client puts userdata.projectId in
        /// </summary>
        internal static string Scope(Call c)
        {
            foreach (string value in new[] { Str(c.Data, "projectId"), Str(c.Body, "projectId"), Str(c.Data, "projId"), c.Header("projectId") })
            {
                if (value != "" && value != "0")
                {
                    return value;
                }
            }
            return "";
        }

        /// <summary>
        /// A folder or document as the listings show it
        /// </summary>
        internal static JObject NodeView(JObject node)
        {
            bool folder = node["dirName"] != null;
            JObject view = new JObject
            {
                ["id"] = node["id"],
                ["docId"] = folder ? null : node["id"],
                ["docType"] = folder ? "1" : "0",
                ["parentId"] = folder ? node["parentId"] : node["dirId"],
                ["docName"] = Str(node, folder ? "dirName" : "docName"),
                ["projectId"] = Str(node, "projectId"),
                ["crmId"] = Str(node, "crmId"),
                ["createBy"] = Str(node, "createBy"),
                ["createTime"] = Str(node, "createTime"),
                ["updateTime"] = Str(node, folder ? "createTime" : "updateTime"),
                ["delFlag"] = "0"
            };
            if (!folder)
            {
                view["docSize"] = node["docSize"];
                view["docPath"] = Str(node, "path");
                view["rfsId"] = Str(node, "rfsId");
                view["hashcode"] = Str(node, "hash");
                view["docVersionNumber"] = Str(node, "version");
                view["lock"] = Str(node, "lockBy") == "" ? "0" : "1";
                view["lockBy"] = Str(node, "lockBy");
            }
            return view;
        }

        /// <summary>
        /// The named entries of a folder (data.docNames / dirNames; none named: all), and with
        /// docType "1" everything beneath the folders among them
        /// </summary>
        private static JToken Listing(Call c, string source, string parentId)
        {
            var docNames = (c.Data?["docNames"] as JArray)?.Select(t => t.ToString()).ToList();
            var dirNames = (c.Data?["dirNames"] as JArray)?.Select(t => t.ToString()).ToList();
            bool deep = source == "8" || Str(c.Data, "docType") == "1";
            var found = new List<JObject>();
            foreach (JObject node in Children(c, source, parentId))
            {
                bool folder = node["dirName"] != null;
                var names = folder ? dirNames : docNames;
                if (docNames == null && dirNames == null || names != null && names.Contains(Str(node, folder ? "dirName" : "docName")))
                {
                    found.Add(node);
                }
            }
            for (int i = 0; deep && i < found.Count; i++)
            {
                if (found[i]["dirName"] != null)
                {
                    found.AddRange(Children(c, source, Str(found[i], "id")));
                }
            }
            return new JArray(found.Select(NodeView));
        }

        /// <summary>
        /// The locked documents among a folder's entries (data.id the folder), as Listing names them
        /// </summary>
        private static JToken LockList(Call c, string source)
        {
            JObject data = (JObject)(c.Data ?? new JObject()).DeepClone();
            data["parentId"] = Str(c.Data, "id");
            Call listing = new Call { Body = new JObject { ["data"] = data }, User = c.User, Headers = c.Headers };
            return new JArray(((JArray)Listing(listing, source, Str(c.Data, "id"))).Where(v => Str(v, "lock") == "1"));
        }

        /// <summary>
        /// The names that clash with an entry of the folder (data.parentId): a document with a
        /// document (checkNameType 3, docType 2), a folder with a folder (4, docType 1); the disk's
        /// call names them in docNames/dirNames, the others in docInfos {docName, docType 1 folder}
        /// </summary>
        private static JToken SameNames(Call c, string source)
        {
            var asked = new List<KeyValuePair<string, bool>>();
            foreach (JToken info in c.Data?["docInfos"] as JArray ?? new JArray())
            {
                asked.Add(new KeyValuePair<string, bool>(Str(info, "docName"), Str(info, "docType") == "1"));
            }
            asked.AddRange((c.Data?["docNames"] as JArray ?? new JArray()).Select(t => new KeyValuePair<string, bool>(t.ToString(), false)));
            asked.AddRange((c.Data?["dirNames"] as JArray ?? new JArray()).Select(t => new KeyValuePair<string, bool>(t.ToString(), true)));
            var children = Children(c, source, Str(c.Data, "parentId"));
            return new JArray(asked.Where(a => children.Any(n => (n["dirName"] != null) == a.Value && Str(n, a.Value ? "dirName" : "docName") == a.Key))
                .Select(a => new JObject { ["docName"] = a.Key, ["docType"] = a.Value ? 1 : 2, ["checkNameType"] = a.Value ? 4 : 3, ["showType"] = false }));
        }

        /// <summary>
        /// data.id a folder that is still there (0: the top level); the answer's "enable" says it
        /// </summary>
        private static JToken FolderExists(Call c, string source)
        {
            string id = Str(c.Data, "id");
            JObject dir = Dir(id);
            bool exists = id == "0" || dir != null && Str(dir, "source") == source && Str(dir, "delFlag") != "1" && Owned(dir, source, c);
            c.Extra["enable"] = exists ? "true" : "false";
            return exists;
        }

        /// <summary>
        /// Bytes left to the org of the project: totalSpace less the newest versions of its
        /// project and paper documents
        /// </summary>
        private static JToken SpaceLeft(Call c)
        {
            string projectId = Scope(c);
            JToken project = List("projects").FirstOrDefault(p => Str(p, "id") == projectId) ?? throw new Fail(NotFound, "项目不存在");
            JToken org = List("orgs").First(o => Str(o, "id") == Str(project, "orgId"));
            var projects = List("projects").Where(p => Str(p, "orgId") == Str(org, "id")).Select(p => Str(p, "id")).ToList();
            long used = Docs("0").Concat(Docs("1")).Where(d => projects.Contains(Str(d, "projectId"))).Sum(d => (long)d["docSize"]);
            return long.Parse(Str(org, "totalSpace")) - used;
        }

        /// <summary>
        /// The caller's disk: totalSpace and the bytes its documents take (nowSpace)
        /// </summary>
        private static JToken DiskSpace(Call c)
        {
            long used = Docs("8").Where(d => Owned(d, "8", c)).Sum(d => (long)d["docSize"]);
            return new JObject { ["totalSpace"] = (long?)c.User["diskSpace"] ?? 0, ["nowSpace"] = used };
        }
        #endregion
    }
}
