// Stand-in for the backend server (see Server.cs): opening and editing documents of the tree that
// Documents.cs keeps: project details for the document windows, a document's details with its
// lock, locking and unlocking, the lock-exception flag, file logs, the editable PDF programs.
//
// Beside Documents.cs's lock fields (docs[].lockBy: the holder's crmId, lockTime) a lock has
//   docs[].lockType       "0" the editor's own lock, "2" locked by the system (preview only)
//   docs[].exceptionFlag  "1" when the lock was marked abnormal (an edit that lost it)
// docLogs[] keeps the file logs as sent; editableSoftware[] the programs that may edit a PDF.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PririVioServer
{
    internal static partial class Server
    {
        private static void RegisterEditing()
        {
            Route("/doc/project/getProjectById", ProjectById);
            Route("/doc/org/getOrgParticularInfo", OrgById);
            string[] places = { "project", "paper", "crm" };
            for (int i = 0; i < places.Length; i++)
            {
                string source = i.ToString();
                Route("/doc/" + places[i] + "/getFileInfo", c => FileInfo(c, source));
                Route("/doc/" + places[i] + "/lock", c => Lock(c, source));
                Route("/doc/" + places[i] + "/unlock", c => Unlock(c, source));
            }
            Route("/doc/lock/updateLockExceptionFlag", LockExceptionFlag);
            Route("/doc/log/recordDocLog", c => Store(c, "docLogs", c.Data));
            Route("/doc/getEditableSoftware", c => new JObject { ["editableSoftware"] = State["editableSoftware"] ?? new JArray() });
            // the stand-in's own call (tests): another user takes a lock, as from another client
            Route("/_stub/takeLock", TakeLock, true);
        }

        /// <summary>
        /// A project of one of the caller's orgs (data.id): its name and org
        /// </summary>
        private static JToken ProjectById(Call c)
        {
            JToken project = List("projects").FirstOrDefault(p => Str(p, "id") == Str(c.Data, "id"));
            var orgs = (c.User["orgs"] ?? new JArray()).Select(t => t.ToString());
            if (project == null || !orgs.Contains(Str(project, "orgId")))
            {
                throw new Fail(NotFound, "项目不存在");
            }
            return new JObject { ["id"] = Str(project, "id"), ["orgId"] = Str(project, "orgId"), ["name"] = Str(project, "projectName") };
        }

        /// <summary>
        /// One of the caller's orgs (data.id): its name
        /// </summary>
        private static JToken OrgById(Call c)
        {
            JToken org = List("orgs").FirstOrDefault(o => Str(o, "id") == Str(c.Data, "id"));
            if (org == null || !(c.User["orgs"] ?? new JArray()).Any(t => t.ToString() == Str(org, "id")))
            {
                throw new Fail(NotFound, "机构不存在");
            }
            return new JObject { ["id"] = Str(org, "id"), ["orgName"] = Str(org, "orgName"), ["orgCode"] = Str(org, "orgCode") };
        }

        /// <summary>
        /// The document of a project, paper or CRM call (data.docId)
        /// </summary>
        private static JObject EditedDoc(Call c, string source)
        {
            JObject doc = Doc(Str(c.Data, "docId"));
            if (doc == null || Str(doc, "source") != source)
            {
                throw new Fail(NotFound, "文件不存在");
            }
            return doc;
        }

        /// <summary>
        /// A document as FileInfoCheck reads it: the listing's fields, its type and source, whether
        /// it is deleted, and its lock (null when unlocked) with the holder's user id and name
        /// </summary>
        private static JToken FileInfo(Call c, string source)
        {
            JObject doc = EditedDoc(c, source);
            JObject view = NodeView(doc);
            view["delFlag"] = Str(doc, "delFlag") == "1" ? "1" : "0";
            view["docSource"] = source;
            view["type"] = System.IO.Path.GetExtension(Str(doc, "docName")).TrimStart('.').ToLower();
            view["xbType"] = doc["xbType"] ?? 0;
            view["lock"] = null;
            string holder = Str(doc, "lockBy");
            if (holder != "")
            {
                JObject user = UserBy("crmId", holder);
                view["lock"] = new JObject
                {
                    ["userId"] = user == null ? holder : Str(user, "id"),
                    ["crmId"] = holder,
                    ["lockType"] = Str(doc, "lockType") == "" ? "0" : Str(doc, "lockType"),
                    ["exceptionFlag"] = Str(doc, "exceptionFlag") == "1" ? "1" : "0",
                    ["lockTime"] = Str(doc, "lockTime")
                };
                view["lockUserName"] = user == null ? holder : Str(user, "name");
            }
            return view;
        }

        private static void SetLock(JObject doc, string crmId, string lockType)
        {
            doc["lockBy"] = crmId;
            doc["lockTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            doc["lockType"] = lockType;
            doc["exceptionFlag"] = "0";
        }

        /// <summary>
        /// The caller locks a document no one else holds
        /// </summary>
        private static JToken Lock(Call c, string source)
        {
            JObject doc = EditedDoc(c, source);
            string holder = Str(doc, "lockBy");
            if (holder != "" && holder != Str(c.User, "crmId"))
            {
                throw new Fail("-50019", "文件已被他人锁定");
            }
            SetLock(doc, Str(c.User, "crmId"), Str(c.Data, "lockType") == "" ? "0" : Str(c.Data, "lockType"));
            return true;
        }

        /// <summary>
        /// The holder unlocks; a document unlocked already stays so
        /// </summary>
        private static JToken Unlock(Call c, string source)
        {
            JObject doc = EditedDoc(c, source);
            string holder = Str(doc, "lockBy");
            if (holder != "" && holder != Str(c.User, "crmId"))
            {
                throw new Fail("-50019", "文件已被他人锁定");
            }
            doc["lockBy"] = "";
            doc["lockTime"] = "";
            return true;
        }

        /// <summary>
        /// Marks (1) or clears (0) the abnormal state of a locked document's lock (data.docId)
        /// </summary>
        private static JToken LockExceptionFlag(Call c)
        {
            JObject doc = Doc(Str(c.Data, "docId")) ?? throw new Fail(NotFound, "文件不存在");
            doc["exceptionFlag"] = Str(c.Data, "exceptionFlag") == "1" ? "1" : "0";
            return true;
        }

        /// <summary>
        /// A lock taken from the caller as another client would: the document (docId) held by the
        /// user crmId (lockType "2": the system's), its abnormal flag set
        /// </summary>
        private static JToken TakeLock(Call c)
        {
            JObject doc = Doc(Str(c.Body, "docId")) ?? throw new Fail(NotFound, "文件不存在");
            SetLock(doc, Str(c.Body, "crmId"), Str(c.Body, "lockType") == "" ? "0" : Str(c.Body, "lockType"));
            doc["exceptionFlag"] = "1";
            return FileInfo(new Call { Body = new JObject { ["data"] = new JObject { ["docId"] = Str(doc, "id") } } }, Str(doc, "source"));
        }
    }
}
