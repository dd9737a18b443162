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
//   xbrlValidate  whether uploads check .docx files for XBRL documents (unset: yes)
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
            // the stand-in's own call (tests): the switch turned for a user as an administrator would
            Route("/_stub/newTransform", c => (UserBy("loginName", Str(c.Body, "loginName")) ?? throw new Fail(NotFound, "用户不存在"))["newTransform"] = (bool)c.Body["enable"], true);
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
            // 上传：秒传校验、存储路径、文件记录与放入文件夹、新版本、空文件夹、个人文件、聊天文件
            // 上传前.docx的XBRL校验开关：state.xbrlValidate，未设时开
            Route("/doc/xbrl/validatePriviledge", c => (bool?)State["xbrlValidate"] != false);
            Route("/rfs/isExistByHash/", c => StoredKey(c.Tail));
            Route("/rfs/getStsUploadPath", UploadPath);
            Route("/im/chat/file/queryChatFileByHash", ChatFileByHash);
            Route("/doc/project/insertFileInfo", c => Stored(c, "0"));
            Route("/doc/paper/insertFileInfo", c => Stored(c, "1"));
            Route("/doc/project/insertDir", c => Place(c, "0"));
            Route("/doc/paper/insertDir", c => Place(c, "1"));
            Route("/doc/crm/insertFileInfo", c => Place(c, "2"));
            Route("/doc/project/batchInsert", c => NewFolders(c, "0"));
            Route("/doc/paper/batchInsert", c => NewFolders(c, "1"));
            Route("/disk/batchUpload", c => NewFolders(c, "8"));
            Route("/disk/upload", DiskUpload);
            Route("/disk/addVersion", c => NewVersion(c, Doc(Str(c.Data, "id")), Str(c.Data, "docPath"), false));
            foreach (string place in new[] { "project", "paper", "crm" })
            {
                Route("/doc/" + place + "/addVersion", c => NewVersion(c, Doc(Str(c.Data, "docId")), Str(c.Data, "docRfs"), false));
                Route("/doc/" + place + "/addVersionAndUnlock", c => NewVersion(c, Doc(Str(c.Data, "docId")), Str(c.Data, "docRfs"), true));
            }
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

        #region 上传
        /// <summary>
        /// Where an object lies in the store; its size, -1 when it is not there
        /// </summary>
        internal static long ObjectSize(string key)
        {
            string file = Path.Combine(StoreDir, Str(State["storage"], "bucketName"), key.Replace('/', Path.DirectorySeparatorChar));
            return key != "" && File.Exists(file) ? new FileInfo(file).Length : -1;
        }

        /// <summary>
        /// Every stored object the tree knows: the documents' versions and the chat files
        /// </summary>
        internal static IEnumerable<JObject> StoredObjects()
        {
            return List("docs").SelectMany(d => d["versions"] as JArray ?? new JArray()).Concat(List("chatFiles")).OfType<JObject>();
        }

        /// <summary>
        /// The object key of a stored object with this MD5 that is still in the store, else ""
        /// (then the client sends the bytes)
        /// </summary>
        private static JToken StoredKey(string hash)
        {
            JObject known = StoredObjects().FirstOrDefault(o => string.Equals(Str(o, "hash"), hash, StringComparison.OrdinalIgnoreCase) && ObjectSize(Str(o, "path")) >= 0);
            return known == null ? "" : Str(known, "path");
        }

        /// <summary>
        /// A new object key for an upload of the file type asked (?fileType=): the caller's prefix,
        /// the date and a new name
        /// </summary>
        private static JToken UploadPath(Call c)
        {
            string type = c.Query["fileType"] ?? "";
            return new JObject { ["path"] = KeyPrefix(c) + DateTime.Now.ToString("yyyy-MM/dd/") + Guid.NewGuid().ToString("N") + (type == "" ? "" : "." + type) };
        }

        internal static string KeyPrefix(Call c) => "rfs/" + Str(c.User, "crmId") + "/";

        private static JToken ChatFileByHash(Call c)
        {
            string key = StoredKey(Str(c.Data, "hashCode")).ToString();
            return key == "" ? null : new JObject { ["ossUrl"] = key };
        }

        /// <summary>
        /// An object's record: the key must lie in the store with the size given
        /// </summary>
        private static JObject NewObject(Call c, string key, string size, string hash)
        {
            long stored = ObjectSize(key);
            if (stored < 0 || size != "" && long.Parse(size) != stored)
            {
                throw new Fail("-515", "文件尚未上传到对象存储服务器");
            }
            return new JObject
            {
                ["rfsId"] = NextId(),
                ["docSize"] = stored,
                ["hash"] = hash != "" ? hash.ToLower() : StoredObjects().Select(o => Str(o, "path") == key ? Str(o, "hash") : null).FirstOrDefault(h => h != null) ?? "",
                ["path"] = key,
                ["uploader"] = Str(c.User, "crmId"),
                ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
        }

        /// <summary>
        /// insertFileInfo: the uploaded object becomes a document not yet in a folder (dirId null);
        /// insertDir (Place) or addVersion takes it on. Gives docId and rfsId.
        /// </summary>
        private static JToken Stored(Call c, string source)
        {
            JObject version = NewObject(c, Str(c.Data, "docPath"), Str(c.Data, "docSize"), Str(c.Data, "docHashcode"));
            JObject doc = NewDoc(c, source == "8" ? Str(c.Data, "docSource") : source, Str(c.Data, "docName"), version);
            doc["projectId"] = Str(c.Data, "projId");
            doc["dirId"] = null;
            List("docs").Add(doc);
            return new JObject { ["docId"] = doc["id"], ["rfsId"] = version["rfsId"], ["docName"] = doc["docName"], ["suffix"] = Path.GetExtension(Str(doc, "docName")).TrimStart('.'), ["validateName"] = false };
        }

        private static JObject NewDoc(Call c, string source, string name, JObject version)
        {
            version["version"] = 1;
            string now = Str(version, "time");
            return new JObject
            {
                ["id"] = NextId(), ["source"] = source, ["projectId"] = "0", ["dirId"] = null, ["docName"] = name,
                ["docSize"] = version["docSize"], ["path"] = version["path"], ["hash"] = version["hash"], ["rfsId"] = version["rfsId"], ["version"] = 1,
                ["createBy"] = Str(c.User, "crmId"), ["createTime"] = now, ["updateTime"] = now, ["lockBy"] = "", ["lockTime"] = "",
                ["versions"] = new JArray(version)
            };
        }

        /// <summary>
        /// The folder at the relative path ("a/b") under a folder, made where missing; created
        /// gives the first folder made
        /// </summary>
        private static string FolderAt(Call c, string source, string scope, string parentId, string path, ref JObject created)
        {
            foreach (string name in (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                JObject dir = Children(c, source, parentId).FirstOrDefault(n => Str(n, "dirName") == name);
                if (dir == null)
                {
                    dir = new JObject
                    {
                        ["id"] = NextId(), ["source"] = source, ["projectId"] = source == "0" || source == "1" ? scope : "0",
                        ["parentId"] = long.Parse(parentId == "" ? "0" : parentId), ["dirName"] = name,
                        ["createBy"] = Str(c.User, "crmId"), ["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                    };
                    if (source == "2" || source == "8")
                    {
                        dir["crmId"] = source == "8" ? Str(c.User, "crmId") : scope;
                    }
                    List("dirs").Add(dir);
                    created = created ?? dir;
                }
                parentId = Str(dir, "id");
            }
            return parentId == "" ? "0" : parentId;
        }

        /// <summary>
        /// A new version of a document from an object's record (its size, hash, key); the
        /// document's newest fields follow it
        /// </summary>
        private static void AddVersion(JObject doc, JObject version)
        {
            version["version"] = (int)doc["version"] + 1;
            ((JArray)doc["versions"]).Add(version);
            foreach (string field in new[] { "docSize", "hash", "rfsId", "path", "version" })
            {
                doc[field] = version[field];
            }
            doc["updateTime"] = version["time"];
        }

        /// <summary>
        /// The answer after a document was placed or got a version: its node, the upload way
        /// taken, whether nothing had to be stored (uploadWayIsSuccess: skipped), the lock refusal,
        /// and the first folder made on the way (uploadDirYes, parentInfo)
        /// </summary>
        private static JObject Placed(JObject doc, string way, bool skipped, bool locked, JObject created, string orgId)
        {
            JObject view = NodeView(doc);
            view["uploadWay"] = way;
            view["uploadWayIsSuccess"] = skipped ? "true" : "false";
            view["insertVersionIsLock"] = locked ? "true" : "false";
            view["uploadDirYes"] = created != null ? "true" : "false";
            view["parentInfo"] = created == null ? null : NodeView(created).ToString(Newtonsoft.Json.Formatting.None);
            view["orgId"] = orgId;
            return view;
        }

        /// <summary>
        /// insertDir (project, paper) and crm/insertFileInfo: the stored document (data.docId) goes
        /// into the folder data.parentId, below it at data.filePath ("a/b", folders made where
        /// missing). Where the folder holds a document of that name: uploadWay "2" (or none) makes
        /// it a new version of that document (refused while another user holds its lock), "3"
        /// skips, "1" keeps both under "name(n).ext".
        /// </summary>
        private static JToken Place(Call c, string source)
        {
            JObject doc = Doc(Str(c.Data, "docId")) ?? throw new Fail(NotFound, "文件不存在");
            if (doc["dirId"]?.Type == JTokenType.Integer)
            {
                throw new Fail("-50000", "文件已放入文件夹");
            }
            string parentId = Str(c.Data, "parentId");
            string scope = source == "2" ? Str(c.Data, "crmId") : Scope(c);
            if (parentId != "0" && parentId != "" && Dir(parentId) == null)
            {
                throw new Fail("-50020", "目标文件夹已经被删除");
            }
            JObject created = null;
            string folder = FolderAt(c, source, scope, parentId, Str(c.Data, "filePath"), ref created);
            string name = Str(c.Data, "docName") != "" ? Str(c.Data, "docName") : Str(doc, "docName");
            string way = Str(c.Data, "uploadWay");
            string orgId = source == "2" ? Str(List("crmRecords").FirstOrDefault(r => Str(r, "id") == scope), "orgId")
                : Str(List("projects").FirstOrDefault(p => Str(p, "id") == scope), "orgId");
            JObject same = Children(c, source, folder).FirstOrDefault(n => n["dirName"] == null && Str(n, "docName") == name);
            if (same != null && (way == "2" || way == "" || way == "3"))
            {
                List("docs").Remove(doc);
                if (way == "3")
                {
                    return Placed(same, way, true, false, created, orgId);
                }
                bool locked = Str(same, "lockBy") != "" && Str(same, "lockBy") != Str(c.User, "crmId");
                if (!locked)
                {
                    AddVersion(same, (JObject)doc["versions"][0]);
                }
                return Placed(same, "2", false, locked, created, orgId);
            }
            string stem = Path.GetFileNameWithoutExtension(name), ext = Path.GetExtension(name);
            for (int i = 1; same != null; i++)
            {
                name = stem + "(" + i + ")" + ext;
                same = Children(c, source, folder).FirstOrDefault(n => n["dirName"] == null && Str(n, "docName") == name);
            }
            doc["docName"] = name;
            doc["source"] = source;
            doc["dirId"] = long.Parse(folder);
            doc["projectId"] = source == "2" ? "0" : scope;
            if (source == "2")
            {
                doc["crmId"] = scope;
            }
            return Placed(doc, way == "" ? "1" : way, false, false, created, orgId);
        }

        /// <summary>
        /// Empty folders of a folder upload: each {docName, filePath, parentId}; for the disk
        /// filePath ends in the folder's own name, else it is the path of its parent
        /// </summary>
        private static JToken NewFolders(Call c, string source)
        {
            var made = new JArray();
            foreach (JToken item in c.Data as JArray ?? new JArray())
            {
                string path = Str(item, "filePath");
                if (source != "8")
                {
                    path = path + "/" + Str(item, "docName");
                }
                JObject created = null;
                string id = FolderAt(c, source, source == "8" ? "" : Str(item, "projectId") != "" ? Str(item, "projectId") : Scope(c), Str(item, "parentId"), path, ref created);
                made.Add(NodeView(created ?? Dir(id)));
            }
            return made;
        }

        /// <summary>
        /// A personal-disk upload (data: docName, parentId, filePath "a/b/name", docPath, docSize,
        /// hashcode, uploadWay); the disk's space is checked. The one-step insert some callers make
        /// for other sources (data.docSource) is an insertFileInfo.
        /// </summary>
        private static JToken DiskUpload(Call c)
        {
            if (c.Data?["docSource"] != null)
            {
                return Stored(c, "8");
            }
            JObject version = NewObject(c, Str(c.Data, "docPath"), Str(c.Data, "docSize"), Str(c.Data, "hashcode"));
            JObject space = (JObject)DiskSpace(c);
            if ((long)space["nowSpace"] + (long)version["docSize"] > (long)space["totalSpace"])
            {
                throw new Fail("-21022", "可用空间不足");
            }
            JObject doc = NewDoc(c, "8", Str(c.Data, "docName"), version);
            doc["crmId"] = Str(c.User, "crmId");
            List("docs").Add(doc);
            string path = Str(c.Data, "filePath");
            int cut = path.LastIndexOf('/');
            JObject place = new JObject
            {
                ["docId"] = doc["id"], ["docName"] = doc["docName"], ["parentId"] = Str(c.Data, "parentId"),
                ["filePath"] = cut < 0 ? "" : path.Substring(0, cut), ["uploadWay"] = Str(c.Data, "uploadWay")
            };
            JObject placed = (JObject)Place(new Call { Body = new JObject { ["data"] = place }, User = c.User, Headers = c.Headers, Extra = c.Extra }, "8");
            placed["docId"] = placed["id"];
            return placed;
        }

        /// <summary>
        /// addVersion: the document gets the object (data.docRfs the rfsId an insertFileInfo gave,
        /// or, for the disk, data.docPath) as its newest version; refused while another user
        /// holds the lock. AndUnlock releases the caller's lock after it.
        /// </summary>
        private static JToken NewVersion(Call c, JObject doc, string from, bool unlock)
        {
            if (doc == null)
            {
                throw new Fail(NotFound, "文件不存在");
            }
            if (Str(doc, "lockBy") != "" && Str(doc, "lockBy") != Str(c.User, "crmId"))
            {
                throw new Fail("-50019", "文件已被他人锁定");
            }
            JObject stored = List("docs").OfType<JObject>().FirstOrDefault(d => d["dirId"]?.Type != JTokenType.Integer && Str(d, "rfsId") == from);
            JObject version;
            if (stored != null)
            {
                List("docs").Remove(stored);
                version = (JObject)stored["versions"][0];
            }
            else
            {
                version = NewObject(c, from, Str(c.Data, "docSize"), Str(c.Data, "hashcode"));
            }
            AddVersion(doc, version);
            if (unlock)
            {
                doc["lockBy"] = "";
                doc["lockTime"] = "";
            }
            return NodeView(doc);
        }
        #endregion
    }
}
