/*
 * Makes a cleaned copy of a Word document next to the original, then shows that copy in Explorer.
 * Export picks a free file name, creates the target, copies the source over it, and opens the copy
 * once through the Open XML SDK. In that one session it removes data bindings, then matching
 * custom XML parts, then content controls, and saves. The namespace list and the mapping-fragment
 * prefix decide which custom XML parts are removed. Any failure while cleaning is logged and
 * rethrown to the caller.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using PririVio.ConsoleExportDocument.Common.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using Level = PririVio.ConsoleExportDocument.Common.Log.Level;

namespace PririVio.ConsoleExportDocument.Common
{
    public class ExportCleanDoc
    {
        /// <summary>
        /// 导出清洁版文档
        /// </summary>
        /// <param name="fileFullPath"></param>
        public static void Export(string fileFullPath)
        {
            #region 简单校验
            if (string.IsNullOrWhiteSpace(fileFullPath)) throw new ArgumentNullException("fileFullPath is null or empty");
            // Both checks throw rather than return, so Program.Export's catch turns a bad path
            // into a false result.
            if (!System.IO.File.Exists(fileFullPath)) throw new System.IO.FileNotFoundException($"file is not found");
            #endregion
            var fileName = System.IO.Path.GetFileNameWithoutExtension(fileFullPath);
            var fileExtension = System.IO.Path.GetExtension(fileFullPath);
            //获取所在目录
            var directoryName = System.IO.Path.GetDirectoryName(fileFullPath);
            //开始查询该文件是否已存在
            var cleanDocFileFullPath = System.IO.Path.Combine(directoryName, string.Format("{0}_{1}{2}", fileName, "清洁版", fileExtension));
            int i = 1;
            while (true)
            {
                if (System.IO.File.Exists(cleanDocFileFullPath))
                {
                    // The suffix is added to the already-suffixed name each pass. For report, the
                    // candidates are report_清洁版.docx, then report（1）_清洁版.docx, then
                    // report（1）（2）_清洁版.docx, until one does not exist.
                    fileName = string.Format("{0}（{1}）", fileName, i);
                    cleanDocFileFullPath = System.IO.Path.Combine(directoryName, string.Format("{0}_{1}{2}", fileName, "清洁版", fileExtension));
                    i++;
                }
                else
                {
                    break;
                }
            }
            //Step 1.先创建一个空文件
            using (System.IO.File.Create(cleanDocFileFullPath))
            {

            }
            //Step 2.然后将原始文件拷贝到创建的这个空文件
            if (!SaveCopy(fileFullPath, cleanDocFileFullPath)) throw new System.IO.IOException($"copy file failed");
            //Step 3.清除新文件中掺杂的Mapping内容
            ClearCCsAndCustomXmls_OpenXml(cleanDocFileFullPath, out bool allCCDeleted);
            //Step 4.打开该文件夹路径
            ExplorerFileExtensions.ExplorerFile(cleanDocFileFullPath);
        }

        #region 拷贝文档
        /// <summary>
        /// 拷贝文档
        /// </summary>
        /// <param name="sourceFileName">原始文档地址</param>
        /// <param name="fileName">将要生成的地址</param>
        /// <returns></returns>
        private static bool SaveCopy(string sourceFileName, string fileName)
        {
            try
            {
                // Overwrite must be true because Export has already created an empty file at the
                // target; otherwise the copy would fail on the existing destination.
                System.IO.File.Copy(sourceFileName, fileName, true);
                return true;
            }
            catch (Exception ex)
            {
                // The error is logged twice, as text and as an exception. The false result makes
                // Export throw an IOException.
                Logger.Log(Level.Error, $"SaveCopy方法执行报错，错误信息：{ex}");
                Logger.LogException(ex);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 清理所有CC和单元格（六大类容器）的自定义绑定信息
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private static void ClearCCsAndCustomXmls_OpenXml(string file, out bool allCCDeleted)
        {
            // The copy is opened for read and write, and other openers may only read it while
            // cleaning runs.
            using (var fs = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read))
            {
                try
                {
                    using (var doc = WordprocessingDocument.Open(fs, true))
                    {
                        // Bindings and custom XML parts go before the controls are unwrapped. All
                        // three steps change the same open package, which is saved only once at
                        // the end.
                        DeleteBindings(doc);
                        DeleteCustomXmls(doc);
                        DeleteContentControls(doc, out allCCDeleted);

                        // The package is flushed, the main document is saved, and the document is
                        // closed, all before the using block disposes it.
                        doc.Package.Flush();
                        doc.MainDocumentPart.Document.Save();
                        doc.Close();
                    }
                }
                catch (Exception ex)
                {
                    // The flag is set to false before the exception is logged and rethrown to
                    // Export's caller.
                    allCCDeleted = false;
                    Logger.Log(Level.Error, $"ClearCCsAndCustomXmls_OpenXml方法执行报错,错误信息：{ex}");
                    Logger.LogException(ex);
                    throw;
                }
            }
        }

        private static void DeleteBindings(WordprocessingDocument doc)
        {
            // Only descendants of the main document part's root element are searched for
            // w:dataBinding elements.
            IEnumerable<OpenXmlElement> bindings = doc.MainDocumentPart.RootElement.Descendants<DataBinding>();

            foreach (OpenXmlElement binding in bindings)
                binding.Remove();
        }

        private static void DeleteContentControls(WordprocessingDocument doc, out bool allCCDeleted)
        {
            // The body is cleaned first. Each header and footer part is then cleaned and saved on
            // its own.
            DeleteContentControls(doc.MainDocumentPart.Document.Body);
            var hasCC = false;
            hasCC = HasAnyContentControls(doc.MainDocumentPart.Document.Body);

            foreach (var headerPart in doc.MainDocumentPart.HeaderParts)
            {
                DeleteContentControls(headerPart.Header);
                headerPart.Header.Save();
                if (hasCC)
                    hasCC = hasCC || HasAnyContentControls(headerPart.Header);
            }

            foreach (var footerPart in doc.MainDocumentPart.FooterParts)
            {
                DeleteContentControls(footerPart.Footer);
                footerPart.Footer.Save();
                if (hasCC)
                    hasCC = hasCC || HasAnyContentControls(footerPart.Footer);
            }

            // The flag comes from the HasAnyContentControls checks above, taken after deletion.
            allCCDeleted = !hasCC;
        }

        private static void DeleteContentControls(OpenXmlElement openXmlEle)
        {
            // Each pass unwraps controls from a snapshot. Inner controls copied out of an outer
            // one are new nodes that are not in that snapshot, so passes repeat until none of the
            // four content types remain anywhere below the element.
            while (openXmlEle.Descendants<SdtContentRun>().Any() ||
                openXmlEle.Descendants<SdtContentBlock>().Any() ||
                openXmlEle.Descendants<SdtCell>().Any() ||
                openXmlEle.Descendants<SdtRow>().Any())
            {
                // The snapshot is taken in document order, so outer controls come before the
                // controls nested in them.
                var ccs = openXmlEle.Descendants<SdtElement>().ToList();
                foreach (var cc in ccs)
                {
                    var cc_Properties = cc.Elements<SdtProperties>().FirstOrDefault();
                    // A w:vanish anywhere in the control's own properties means the whole control
                    // is dropped, content included, instead of being unwrapped.
                    var sdtProperties = cc_Properties?.Descendants<Vanish>().FirstOrDefault();
                    var isRowDeleted = sdtProperties != null;
                    if (isRowDeleted)
                    {
                        cc.Remove();
                        continue;
                    }
                    if (cc is SdtRun)
                    {
                        var sdtContentRun = cc.Elements<SdtContentRun>().FirstOrDefault();
                        var list = sdtContentRun.Elements().ToList();
                        // Children are inserted right after the control in reverse, so they keep
                        // their order. For content A, B, C, inserting C, then B, then A gives
                        // control, A, B, C, and removing the control leaves A, B, C.
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            var ele = list[i].CloneNode(true);
                            cc.Parent.InsertAfter(ele, cc);
                        }
                        cc.Remove();
                    }
                    else if (cc is SdtBlock)
                    {
                        var sdtContentBlock = cc.Elements<SdtContentBlock>().FirstOrDefault();
                        var list = sdtContentBlock.Elements().ToList();
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            var ele = list[i].CloneNode(true);
                            cc.Parent.InsertAfter(ele, cc);
                        }
                        cc.Remove();
                    }
                    else if (cc is SdtCell)
                    {
                        var sdtContentCell = cc.Elements<SdtContentCell>().FirstOrDefault();
                        var list = sdtContentCell.Elements().ToList();
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            var ele = list[i].CloneNode(true);
                            cc.Parent.InsertAfter(ele, cc);
                        }
                        cc.Remove();
                    }
                    else if (cc is SdtRow)
                    {
                        var sdtContentRow = cc.Elements<SdtContentRow>().FirstOrDefault();
                        var list = sdtContentRow.Elements().ToList();
                        for (int i = list.Count - 1; i >= 0; i--)
                        {
                            var ele = list[i].CloneNode(true);
                            cc.Parent.InsertAfter(ele, cc);
                        }
                        cc.Remove();
                    }
                    else
                    {
                        // Any other SdtElement type is logged and left in place.
                        Logger.Log(Level.Error, $"未处理的SdtElement:{cc.GetType().FullName}");
                    }
                }
            }
        }

        private static bool HasAnyContentControls(OpenXmlElement openXmlEle)
        {
            // True when any content control of any kind remains below the element.
            return openXmlEle.Descendants<SdtElement>().Any();
        }

        /// <summary>
        /// These are the same three URIs as the NAMESPACE, NAMESPACE_BAK and CONSISTENCE_NAMESPACE
        /// constants in XBRLMapping. A part matches when its schema reference uri equals one of
        /// them exactly.
        /// </summary>
        private static List<string> namespaces = new List<string>()
        {
            "http://docvendor.example/dms/mapping",
            "http://docvendor.example/dms/mapping/bak",
            "http://docvendor.example/dms/mapping/consistence"
        };
        private static void DeleteCustomXmls(WordprocessingDocument doc)
        {
            // The parts are copied to a list first because DeletePart changes the part collection
            // while the loop runs.
            List<CustomXmlPart> customXmlParts = doc.MainDocumentPart.CustomXmlParts.ToList();

            foreach (var customXmlPart in customXmlParts)
            {
                bool needDeleted = false;
                // A part without a properties part has no schema references and is kept.
                if (customXmlPart.CustomXmlPropertiesPart == null) continue;
                foreach (var reference in customXmlPart.CustomXmlPropertiesPart.DataStoreItem.SchemaReferences)
                {
                    if (reference.HasAttributes)
                    {
                        foreach (var attribute in reference.GetAttributes())
                        {
                            // A schema reference matches on a uri attribute that equals a listed
                            // namespace or starts with the mapping-fragment prefix.
                            if (attribute.LocalName == "uri" &&
                                (namespaces.Contains(attribute.Value)
                                || attribute.Value.StartsWith(XBRLModel.XBRLMapping.MAPPINGFRAGMENT_NAMESPACE)))
                            {
                                needDeleted = true;
                                // This break leaves only the attribute loop. Later references are
                                // still read, but the flag stays true.
                                break;
                            }
                        }
                    }
                }
                if (needDeleted)
                {
                    doc.MainDocumentPart.DeletePart(customXmlPart);
                }
            }
        }
    }
}
