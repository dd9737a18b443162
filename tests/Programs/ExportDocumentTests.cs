using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomXmlDataProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace PririVio.Tests.Programs
{
    /// <summary>
    /// Runs PririVio.ConsoleExportDocument.exe as its callers do and checks the document and the log it writes.
    /// </summary>
    public class ExportDocumentTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));

        public ExportDocumentTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static string Exe => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PririVio.ConsoleExportDocument.exe");

        /// <summary>Runs the tool, answers its closing key prompt and returns the log lines it wrote for this run.</summary>
        private static string Run(params string[] args)
        {
            var logDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs", "ConsoleExportDocument");
            var before = Directory.Exists(logDir) ? Directory.GetFiles(logDir).ToDictionary(f => f, f => new FileInfo(f).Length) : new System.Collections.Generic.Dictionary<string, long>();
            var info = new ProcessStartInfo(Exe, string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(info))
            {
                process.StandardInput.WriteLine();
                process.StandardInput.Close();
                process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
            }
            var log = "";
            foreach (var file in Directory.GetFiles(logDir))
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    before.TryGetValue(file, out long skip);
                    stream.Seek(skip, SeekOrigin.Begin);
                    log += new StreamReader(stream).ReadToEnd();
                }
            }
            return log;
        }

        private string MakeDocx()
        {
            var path = Path.Combine(dir, "report.docx");
            using (var doc = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                var xmlPart = main.AddCustomXmlPart(CustomXmlPartType.CustomXml);
                using (var writer = new StreamWriter(xmlPart.GetStream(FileMode.Create)))
                {
                    writer.Write("<m:mapping xmlns:m=\"http://docvendor.example/dms/mapping\"><m:item>42</m:item></m:mapping>");
                }
                var props = xmlPart.AddNewPart<CustomXmlPropertiesPart>();
                props.DataStoreItem = new DataStoreItem(new SchemaReferences(new SchemaReference { Uri = "http://docvendor.example/dms/mapping" })) { ItemId = "{6C2F0B4E-0000-4000-8000-000000000001}" };
                props.DataStoreItem.Save();

                var binding = new DataBinding { XPath = "/m:mapping/m:item", StoreItemId = "{6C2F0B4E-0000-4000-8000-000000000001}" };
                var block = new SdtBlock(new SdtProperties(new Tag { Val = "amount" }, binding),
                    new SdtContentBlock(new Paragraph(new Run(new Text("金额 42")))));
                var inline = new Paragraph(new Run(new Text("前 ")),
                    new SdtRun(new SdtProperties(new Tag { Val = "name" }), new SdtContentRun(new Run(new Text("名称")))));
                main.Document = new Document(new Body(block, inline));
                main.Document.Save();
            }
            return path;
        }

        [Fact]
        public void Type0_WritesCleanCopyWithoutBindingsCustomXmlOrContentControls()
        {
            var source = MakeDocx();

            var log = Run(source, "0");

            var clean = Path.Combine(dir, "report_清洁版.docx");
            Assert.True(File.Exists(clean));
            using (var doc = WordprocessingDocument.Open(clean, false))
            {
                var body = doc.MainDocumentPart.Document.Body;
                Assert.Empty(body.Descendants<DataBinding>());
                Assert.Empty(body.Descendants<SdtElement>());
                Assert.Empty(doc.MainDocumentPart.CustomXmlParts);
                Assert.Equal("金额 42前 名称", body.InnerText);
            }
            // the original stays as it was
            using (var doc = WordprocessingDocument.Open(source, false))
            {
                Assert.Single(doc.MainDocumentPart.CustomXmlParts);
            }
            Assert.Contains("本次导出操作成功", log);
        }

        [Fact]
        public void Type0_AlsoCleansAControlWithoutPropertiesAndKeepsACustomXmlPartWithoutProperties()
        {
            var source = MakeDocx();
            using (var doc = WordprocessingDocument.Open(source, true))
            {
                var main = doc.MainDocumentPart;
                using (var writer = new StreamWriter(main.AddCustomXmlPart(CustomXmlPartType.CustomXml).GetStream(FileMode.Create)))
                {
                    writer.Write("<other/>");
                }
                main.Document.Body.Append(new Paragraph(new SdtRun(new SdtContentRun(new Run(new Text("无属性"))))));
                main.Document.Save();
            }

            var log = Run(source, "0");

            using (var doc = WordprocessingDocument.Open(Path.Combine(dir, "report_清洁版.docx"), false))
            {
                var body = doc.MainDocumentPart.Document.Body;
                Assert.Empty(body.Descendants<DataBinding>());
                Assert.Empty(body.Descendants<SdtElement>());
                Assert.Equal("金额 42前 名称无属性", body.InnerText);
                Assert.Single(doc.MainDocumentPart.CustomXmlParts);
            }
            Assert.Contains("本次导出操作成功", log);
        }

        [Fact]
        public void Type0_AFileThatIsNoWordDocumentIsReportedAsFailed()
        {
            var source = Path.Combine(dir, "report.docx");
            File.WriteAllText(source, "文本");

            var log = Run(source, "0");

            Assert.Contains("执行本次导出操作失败", log);
            Assert.DoesNotContain("本次导出操作成功", log);
        }

        [Fact]
        public void Type1_OnlyLogs()
        {
            var source = MakeDocx();

            var log = Run(source, "1");

            Assert.Contains("导出PDF功能暂未实现", log);
            Assert.Equal(new[] { source }, Directory.GetFiles(dir));
        }

        [Theory]
        [InlineData("missing")]
        [InlineData("2")]
        [InlineData("x")]
        [InlineData(null)]
        public void BadInput_IsLoggedAndEndsTheRun(string kind)
        {
            var source = MakeDocx();
            var args = kind == null ? new[] { source }
                : kind == "missing" ? new[] { Path.Combine(dir, "none.docx"), "0" }
                : new[] { source, kind };

            var log = Run(args);

            Assert.Contains("检查调用方提供的输入参数不通过", log);
            Assert.DoesNotContain("本次导出操作成功", log);
            Assert.Equal(new[] { source }, Directory.GetFiles(dir));
        }
    }
}
