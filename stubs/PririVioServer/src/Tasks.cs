// Stand-in for the backend server (see Server.cs): the downloads of a project's tasks, of an exam's
// records and of the documents of an approval.
//
// Kept in the state beside the document tree (Documents.cs):
//   tasks[]      {id, projectId, type, taskName, executor (crmId), deadline, docIds[]}
//   exams[]      {id, examName, records[] {crmId, score, submitTime}}
//   approvals[]  {id, projectId, title, createBy, docIds[]}   the folders handed in for approval
// /rfs/task/getTaskDownInfo (data: projectId, userId, type): the tasks of that type the user carries
// out in the project, as a folder "<project>任务" holding a folder per task with its documents
// (docPath, in the old form of Downloads.cs: the top folder first, then paths with a leading "/"),
// and a sheet listing them (fileName, filePath: its address; it lies in the store under task/).
// /exam/export/exportExamRecord?examId= (also under /ext): the exam's records as a sheet, answered
// as an attachment named after the exam.
// /doc/queryFileOrDirPath (data: approvalId, docId): everything beneath a folder of the approval, in
// the V300 form.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PririVioServer
{
    internal static partial class Server
    {
        private static void RegisterTasks()
        {
            Route("/rfs/task/getTaskDownInfo", TaskDownInfo);
            Route("/exam/export/exportExamRecord", ExamRecords);
            Route("/ext/exam/export/exportExamRecord", ExamRecords);
            Route("/doc/queryFileOrDirPath", ApprovalPaths);
        }

        private static JToken TaskDownInfo(Call c)
        {
            string projectId = Str(c.Data, "projectId");
            JToken project = List("projects").FirstOrDefault(p => Str(p, "id") == projectId) ?? throw new Fail(NotFound, "项目不存在");
            string top = Str(project, "projectName") + "任务";
            JArray docPath = new JArray { TaskFolder(long.Parse(projectId), 0, top, "") };
            var rows = new List<string[]> { new[] { "任务", "截止日期", "文件" } };
            foreach (JObject task in List("tasks").OfType<JObject>().Where(t => Str(t, "projectId") == projectId
                && Str(t, "executor") == Str(c.Data, "userId") && Str(t, "type") == Str(c.Data, "type")))
            {
                docPath.Add(TaskFolder((long)task["id"], long.Parse(projectId), Str(task, "taskName"), "/" + top));
                foreach (JToken id in task["docIds"] as JArray ?? new JArray())
                {
                    JObject doc = OwnDoc(c, id.ToString());
                    JObject entry = PathEntry(doc, "/" + top + "/" + Str(task, "taskName"));
                    entry["parentId"] = task["id"];
                    docPath.Add(entry);
                    rows.Add(new[] { Str(task, "taskName"), Str(task, "deadline"), Str(doc, "docName") });
                }
            }
            string key = "task/" + Guid.NewGuid().ToString("N") + ".xlsx";
            Directory.CreateDirectory(Path.GetDirectoryName(ObjectFile(key)));
            File.WriteAllBytes(ObjectFile(key), Sheet(rows));
            return new JObject { ["fileName"] = "任务清单.xlsx", ["filePath"] = Abs(c, "/store/" + Uri.EscapeDataString(key)), ["docPath"] = docPath };
        }

        private static JObject TaskFolder(long id, long parentId, string name, string path) =>
            new JObject { ["id"] = id, ["docId"] = null, ["docType"] = 1, ["parentId"] = parentId, ["docName"] = name, ["source"] = "0", ["rfsId"] = "", ["path"] = path };

        private static JToken ExamRecords(Call c)
        {
            JObject exam = List("exams").OfType<JObject>().FirstOrDefault(e => Str(e, "id") == (c.Query["examId"] ?? "")) ?? throw new Fail(NotFound, "考试不存在");
            var rows = new List<string[]> { new[] { "姓名", "成绩", "交卷时间" } };
            rows.AddRange((exam["records"] as JArray ?? new JArray()).Select(r => new[] { Str(UserBy("crmId", Str(r, "crmId")), "name"), Str(r, "score"), Str(r, "submitTime") }));
            c.File = Sheet(rows);
            c.FileName = Str(exam, "examName") + ".xlsx";
            return null;
        }

        private static JToken ApprovalPaths(Call c)
        {
            JObject approval = List("approvals").OfType<JObject>().FirstOrDefault(a => Str(a, "id") == Str(c.Data, "approvalId")) ?? throw new Fail(NotFound, "审批不存在");
            string id = Str(c.Data, "docId");
            if (!(approval["docIds"] as JArray ?? new JArray()).Any(d => d.ToString() == id))
            {
                throw new Fail(NotFound, "文件夹不在审批中");
            }
            return FolderPaths(c, Str(Dir(id), "source"), id, false);
        }

        /// <summary>
        /// A workbook of one sheet (Office Open XML, cells as inline strings)
        /// </summary>
        private static byte[] Sheet(IEnumerable<string[]> rows)
        {
            const string rels = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>",
                ["_rels/.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + rels + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"" + rels + "\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"" + rels + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>",
                ["xl/worksheets/sheet1.xml"] = "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>"
                    + string.Concat(rows.Select(r => "<row>" + string.Concat(r.Select(v => "<c t=\"inlineStr\"><is><t>" + SecurityElement.Escape(v) + "</t></is></c>")) + "</row>")) + "</sheetData></worksheet>"
            };
            using (MemoryStream memory = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(memory, ZipArchiveMode.Create, true, Encoding.UTF8))
                {
                    foreach (var part in parts)
                    {
                        using (StreamWriter writer = new StreamWriter(zip.CreateEntry(part.Key).Open(), new UTF8Encoding(false)))
                        {
                            writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + part.Value);
                        }
                    }
                }
                return memory.ToArray();
            }
        }
    }
}
