using DocumentFormat.OpenXml.CustomXmlDataProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using ICSharpCode.SharpZipLib.Zip;
using PririVio.Common;
using PririVio.Enums;
using System;
using System.IO;
using System.Text;
using Xunit;

namespace PririVio.Tests.Common
{
    public class CommonTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "common-" + Guid.NewGuid().ToString("N"));

        public CommonTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ZipHelper_UnzipsAZippedFolderWithItsSubfolders()
        {
            // the add-in package (xbrl.zip) is a zipped folder that XbrlInstall unpacks into WordAddin
            string source = Path.Combine(dir, "src");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "a.txt"), "第一个文件");
            File.WriteAllBytes(Path.Combine(source, "sub", "b.bin"), new byte[] { 1, 2, 3, 4, 5 });
            string zip = Path.Combine(dir, "xbrl.zip");
            new FastZip().CreateZip(zip, source, true, null);

            string target = Path.Combine(dir, "WordAddin");
            Assert.True(new ZipHelper().UnZipFile(zip, target));

            Assert.Equal("第一个文件", File.ReadAllText(Path.Combine(target, "a.txt")));
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes(Path.Combine(target, "sub", "b.bin")));
        }

        [Fact]
        public void XbrlDocumentValidate_ReadsTheXbTypeOfADocx()
        {
            string plain = MakeDocx("plain.docx", null, null);
            string own = MakeDocx("own.docx", "<m:data xmlns:m=\"http://alridor.com/torrelor/mapping\"/>", "http://alridor.com/torrelor/mapping");
            string bse = MakeDocx("bse.docx", "<x:data xmlns:x=\"urn:x\"><x:v>neeq:Revenue</x:v></x:data>", "urn:x");

            Assert.Equal(EldeToXbrlDocumentType.生产披露报告, XbrlDocumentValidate.CheckEldeToXbDocument(own));
            Assert.Equal(EldeToXbrlDocumentType.其他类型, XbrlDocumentValidate.CheckEldeToXbDocument(plain));
            Assert.Equal(EldeToXbrlDocumentType.其他类型, XbrlDocumentValidate.CheckEldeToXbDocument(bse));

            Assert.Equal(XbrlType.BSE, XbrlDocumentValidate.CheckBseXbDocument(bse));
            Assert.Equal(XbrlType.交易所, XbrlDocumentValidate.CheckBseXbDocument(plain));
            Assert.Equal(XbrlType.交易所, XbrlDocumentValidate.CheckBseXbDocument(own));
        }

        private string MakeDocx(string name, string customXml, string schemaUri)
        {
            string path = Path.Combine(dir, name);
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = doc.AddMainDocumentPart();
                main.Document = new Document(new Body(new Paragraph(new Run(new Text("正文")))));
                if (customXml != null)
                {
                    var part = main.AddCustomXmlPart(CustomXmlPartType.CustomXml);
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(customXml)))
                    {
                        part.FeedData(stream);
                    }
                    var props = part.AddNewPart<CustomXmlPropertiesPart>();
                    props.DataStoreItem = new DataStoreItem(new SchemaReferences(new SchemaReference { Uri = schemaUri })) { ItemId = "{" + Guid.NewGuid().ToString().ToUpper() + "}" };
                }
            }
            return path;
        }
    }
}
