/*
 * Produces a stripped copy of a Word document next to the original. Export picks an unused file
 * name and copies the source there. It then opens the copy with the Open XML SDK, removes data
 * bindings, matching custom XML parts and content controls, and shows the copy selected in
 * Explorer. The shown code writes only to the copy, never to the original. Removal runs in a fixed
 * order within one open package: bindings, then custom XML parts, then content controls in the
 * body, headers and footers, keeping each control's content in its place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace PririVio.Common
{
    public class ExportCleanDoc
    {
        public static void Export(string fileFullPath)
        {
            // These checks throw before any file is created, so an empty path or a missing file
            // leaves the folder untouched.
            if (String.IsNullOrWhiteSpace(fileFullPath))
                throw new ArgumentNullException("fileFullPath is null or empty");
            if (!File.Exists(fileFullPath))
                throw new FileNotFoundException("file is not found");

            #region 生成清洁版名称
            string fileName = Path.GetFileNameWithoutExtension(fileFullPath);
            string fileExtension = Path.GetExtension(fileFullPath);
            string directoryName = Path.GetDirectoryName(fileFullPath);

            // The copy is named <name>_清洁版<ext>. While that name exists, a full-width bracketed
            // counter is appended to the name built so far, so counters accumulate: report.docx
            // gives report_清洁版.docx, then report（1）_清洁版.docx, then report（1）（2）_清洁版.docx.
            string cleanFilePath = Path.Combine(directoryName, string.Format("{0}_清洁版{1}", fileName, fileExtension));
            int i = 1;
            for (; ; )
            {
                if (File.Exists(cleanFilePath))
                {
                    fileName = string.Format("{0}（{1}）", fileName, i);
                    cleanFilePath = Path.Combine(directoryName, string.Format("{0}_清洁版{1}", fileName, fileExtension));
                    i++;
                }
                else
                {
                    break;
                }
            } 
            #endregion

            #region 文件操作IO
            // Creates the target as an empty file and closes it at once; SaveCopy then overwrites
            // it, because File.Copy is called with overwrite set to true.
            using (File.Create(cleanFilePath))
            {
            }

            //A文件拷贝操作
            SaveCopy(fileFullPath, cleanFilePath);
            #endregion

            #region 清洁版操作
            bool allCCDeleted = false;

            // An exception from the Open XML step propagates out of Export, which leaves the
            // copied file in place and Explorer not opened.
            ClearCCsAndCustomXmls_OpenXml(cleanFilePath, out allCCDeleted);
            #endregion

            #region 生成清洁版成功后打开清洁版所在目录
            ExplorerFileExtensions.ExplorerFile(cleanFilePath);
            #endregion
        }

        /// <summary>
        /// A文件拷贝操作
        /// </summary>
        /// <param name="sourceFileName">需要拷贝的源文件</param>
        /// <param name="fileName">拷贝到</param>
        private static bool SaveCopy(string sourceFileName, string fileName)
        {
            // Any copy failure is swallowed and reported as false.
            try
            {
                File.Copy(sourceFileName, fileName, true);
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        #region OpenXml2.0.5(快，没有打开视图，不影响原文件，只是拷贝一个文档处理，OpenXml1.5文件格式不支持)
        /// <summary>
        /// OpenXml2.0.5(快，没有打开视图，不影响原文件，只是拷贝一个文档处理，OpenXml1.5文件格式不支持)
        /// </summary>
        /// <param name="file"></param>
        /// <param name="allCCDeleted"></param>
        private static void ClearCCsAndCustomXmls_OpenXml(string file, out bool allCCDeleted)
        {
            // FileShare.Read lets other readers open the file while it is held for writing, but no
            // other writer.
            using (FileStream fsTemp = new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
            {
                try
                {
                    using (WordprocessingDocument doc = WordprocessingDocument.Open(fsTemp, true))
                    {
                        // Bindings are removed from the body before the custom XML parts are
                        // deleted, and content controls are unwrapped last.
                        DeleteBindings(doc);
                        DeleteCustomXmls(doc);
                        DeleteContentControls(doc, out allCCDeleted);

                        // The package is flushed and the main document saved before Close; header
                        // and footer parts were already saved one by one in DeleteContentControls.
                        doc.Package.Flush();
                        doc.MainDocumentPart.Document.Save();
                        doc.Close();
                    }
                }
                catch (Exception ex)
                {
                    // allCCDeleted is set before rethrowing, and the original error is kept as the
                    // inner exception.
                    allCCDeleted = false;
                    throw new Exception("ClearCCsAndCustomXmls_OpenXml方法执行报错", ex);
                }
            }
        }
        #endregion
        #region OpenXml 操作
        /// <summary>
        /// 移除所有的绑定
        /// </summary>
        /// <param name="doc">文档</param>
        /// <remarks>删掉绑定之后,控件(ContentControls)与XmlPart之间只有ID相对应而没有联系。
        /// 这的本质是一种防止恢复的机制</remarks>
        private static void DeleteBindings(WordprocessingDocument doc)
        {
            // Descendants is copied to a list first because removing elements while enumerating
            // the live tree would change it mid-walk. Only the main document part is searched;
            // headers and footers are not.
            var bindings = doc.MainDocumentPart.RootElement.Descendants<DataBinding>().ToList();

            foreach (DataBinding db in bindings)
                db.Remove();
        }

        /// <summary>
        /// 移除所有的内容控件(保留原文档的内容)
        /// </summary>
        /// <param name="doc">文档</param>
        /// <param name="allCCDeleted">bool值用于判定是否仍有控件未移除</param>
        private static void DeleteContentControls(WordprocessingDocument doc, out bool allCCDeleted)
        {
            #region 删除主文档和Header, Footer中的ContentControl
            //删除主文档中所有控件
            DeleteContentControls(doc.MainDocumentPart.Document.Body);

            //用于判断是否仍有控件
            bool allDeleted = false;

            //判定主文档是否还有控件
            allDeleted = HasAnyContentControls(doc.MainDocumentPart.Document.Body);

            // Each header and footer is stripped and then saved through its own part.
            foreach (var hPart in doc.MainDocumentPart.HeaderParts)
            {
                DeleteContentControls(hPart.Header);
                hPart.Header.Save();

                // allDeleted is true when controls remain. The header and footer checks run only
                // when it is already true, so they cannot change it; allCCDeleted therefore comes
                // out true exactly when the body has no SdtElement left.
                if (allDeleted)
                    allDeleted = allDeleted || HasAnyContentControls(hPart.Header);
            }
            foreach (var fPart in doc.MainDocumentPart.FooterParts)
            {
                DeleteContentControls(fPart.Footer);
                fPart.Footer.Save();

                if (allDeleted)
                    allDeleted = allDeleted || HasAnyContentControls(fPart.Footer);
            }
            allCCDeleted = !allDeleted;

            #endregion
        }

        /// <summary>
        /// 移除对应表中所有的内容控件(保留原文档的内容)
        /// </summary>
        /// <param name="openXmlEle">各表的元素 如MainDocumentPart, HearderPart等</param>
        private static void DeleteContentControls(OpenXmlElement openXmlEle)
        {
            // The outer loop repeats while any content container remains. An unwrapped control's
            // children are cloned, so controls nested inside it come back as new copies that are
            // not in this pass's snapshot; the next pass handles them.
            while (openXmlEle.Descendants<SdtContentRun>().Any() ||
                openXmlEle.Descendants<SdtContentBlock>().Any() ||
                openXmlEle.Descendants<SdtCell>().Any() ||
                openXmlEle.Descendants<SdtRow>().Any())
            {
                //保留原文的东西，把更格内的东西放到外面并删掉该格
                var contentControls = openXmlEle.Descendants<SdtElement>().ToList();
                foreach (var element in contentControls)
                {
                    // A control whose properties contain a Vanish element is treated as hidden and
                    // removed together with its content.
                    var properties = element.Elements<SdtProperties>().FirstOrDefault();
                    var vanish = properties?.Descendants<Vanish>().FirstOrDefault();
                    bool hidden = vanish != null;

                    if (hidden)
                    {
                        element.Remove();
                    }
                    else if (element is SdtRun)
                    {
                        var contentRun = element.Elements<SdtContentRun>().FirstOrDefault();
                        var elements = contentRun.Elements().ToList();
                        // Children are cloned in reverse and each is inserted directly after the
                        // control, which keeps their order. For children A, B, C the parent reads
                        // control, C, then control, B, C, then control, A, B, C; removing the
                        // control leaves A, B, C.
                        for (int i = elements.Count - 1; i >= 0; i--)
                        {
                            var newElement = elements[i].CloneNode(true);
                            element.Parent.InsertAfter(newElement, element);
                        }
                        element.Remove();
                    }
                    else if (element is SdtBlock)
                    {
                        // Block, cell and row controls are unwrapped the same way, each through
                        // its own content element.
                        var contentBlock = element.Elements<SdtContentBlock>().FirstOrDefault();
                        var elements = contentBlock.Elements().ToList();
                        for (int i = elements.Count - 1; i >= 0; i--)
                        {
                            var newElement = elements[i].CloneNode(true);
                            ((OpenXmlElement)element).Parent.InsertAfter(newElement, element);
                        }
                        element.Remove();
                    }
                    else if (element is SdtCell)
                    {
                        var contentCell = element.Elements<SdtContentCell>().FirstOrDefault();
                        var elements = contentCell.Elements().ToList();
                        for (int i = elements.Count - 1; i >= 0; i--)
                        {
                            var newElement = elements[i].CloneNode(true);
                            ((OpenXmlElement)element).Parent.InsertAfter(newElement, element);
                        }
                        element.Remove();
                    }
                    else if (element is SdtRow)
                    {
                        var contentRow = element.Elements<SdtContentRow>().FirstOrDefault();
                        var elements = contentRow.Elements().ToList();
                        for (int i = elements.Count - 1; i >= 0; i--)
                        {
                            var newElement = elements[i].CloneNode(true);
                            ((OpenXmlElement)element).Parent.InsertAfter(newElement, element);
                        }
                        element.Remove();
                    }
                    else
                    {
                        //其他类型的控件不处理
                    }
                }
            }
        }
        /// <summary>
        /// 是否拥有内容控件
        /// </summary>
        /// <param name="openXmlEle"></param>
        /// <returns></returns>
        private static bool HasAnyContentControls(OpenXmlElement openXmlEle)
        {
            // Any SdtElement counts, including types the unwrap loop skips.
            return openXmlEle.Descendants<SdtElement>().Any();
        }

        /// <summary>
        /// 移除Word中的CustomXml
        /// </summary>
        /// <param name="doc">文档信息</param>
        private static void DeleteCustomXmls(WordprocessingDocument doc)
        {

            // The part list is copied first because DeletePart changes the collection being
            // walked.
            var parts = doc.MainDocumentPart.CustomXmlParts.ToList();
            foreach (var part in parts)
            {
                bool contains = false;
                // A part without a properties part has no schema references to test and is kept.
                if (part.CustomXmlPropertiesPart == null)
                    continue;
                foreach (var reference in part.CustomXmlPropertiesPart.DataStoreItem.SchemaReferences)
                {
                    if (reference.HasAttributes)
                    {
                        foreach (var attribute in reference.GetAttributes())
                        {
                            // A part is deleted when any schema reference has a uri attribute
                            // equal to a namespaces entry or starting with the mappingfragment
                            // prefix tested here. break leaves only the attribute loop; the
                            // reference loop keeps running, but that no longer changes the
                            // outcome.
                            if (attribute.LocalName == "uri" && (namespaces.Contains(attribute.Value) || attribute.Value.StartsWith("http://alridor.com/rddms/mappingfragment/")))
                            {
                                contains = true;
                                break;
                            }
                        }
                    }
                }

                if (contains)
                {
                    doc.MainDocumentPart.DeletePart(part);
                }

            }
        }
        #endregion

        /// <summary>
        /// 新的命名空间中存有一个或多个相关的URN
        /// </summary>
        private static List<string> namespaces = new List<string>() {  
            "http://alridor.com/rddms/mapping",
            "http://alridor.com/rddms/mapping/bak",
            "http://alridor.com/rddms/mapping/consistence",
        };

    }
}
