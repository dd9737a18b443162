/*
 * Classifies a document by opening it as a zip package and searching the text of its customXml
 * parts for a marker. CheckBseXbDocument scans customXml/item*.xml entries for "NEEQ:" and returns
 * BSE on the first hit. CheckEldeToXbDocument scans customXml/itemProps*.xml for a quoted mapping
 * namespace. If there is no match, or the file can't be read as a zip, each method logs any
 * exception and returns its default value.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Ionic.Zip;
using PririVio.SeqNlog;
using PririVio.Enums;

namespace PririVio.Common
{
    public class XbrlDocumentValidate
    {
        /// <summary>
        /// 检查是否是北交所上传的xbrk文档
        /// </summary>
        /// <param name="fileFullPath"></param>
        /// <returns></returns>
        public static XbrlType CheckBseXbDocument(string fileFullPath)
        {
            // Stays the default 交易所 unless a matching part is found.
            XbrlType flag = XbrlType.交易所;// 默认检查的是交易所
            try
            {
                using (var file = ZipFile.Read(fileFullPath))
                {
                    var entries = file.SelectEntries("customXml/item*.xml");
                    foreach (var fileNode in entries)
                    {
                        if (!fileNode.IsDirectory)
                        {
                            using (var resourceStream = new MemoryStream())
                            {
                                fileNode.Extract(resourceStream);
                                // GetBuffer returns the whole backing array, which can extend past
                                // Length with zero bytes. These decode to \0 characters and don't
                                // change the Contains result.
                                byte[] fileBytes = resourceStream.GetBuffer();
                                var contentsAsText = Encoding.UTF8.GetString(fileBytes);
                                // Upper-casing the text makes the match case-insensitive, so
                                // "neeq:" also counts.
                                if (contentsAsText.ToUpper().Contains("NEEQ:"))
                                {
                                    flag = XbrlType.BSE;
                                    break;
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception e)
            {
                // A missing file or a non-zip file lands here and the default is returned.
                Logger.Default.Error(string.Format("将{0}识别为北交所XB文件的过程中发生了异常错误，{1}", fileFullPath, e.Message), e);
            }

            return flag;
        }

        /// <summary>
        /// 检查是否是自有格式的xb文档
        /// </summary>
        /// <param name="fileFullPath"></param>
        /// <returns></returns>
        public static EldeToXbrlDocumentType CheckEldeToXbDocument(string fileFullPath)
        {
            // Stays 其他类型 unless a part contains the mapping namespace.
            EldeToXbrlDocumentType strReturn = EldeToXbrlDocumentType.其他类型;
            try
            {
                using (var file = ZipFile.Read(fileFullPath))
                {
                    // The URI is wrapped in double quotes so it matches only as a quoted value,
                    // such as an attribute, and not as a prefix of a longer URI.
                    string nam = string.Format("\"{0}\"", "http://alridor.com/torrelor/mapping");
                    var entries = file.SelectEntries("customXml/itemProps*.xml");
                    foreach (var fileNode in entries)
                    {
                        if (!fileNode.IsDirectory)
                        {
                            using (var resourceStream = new MemoryStream())
                            {
                                fileNode.Extract(resourceStream);
                                byte[] fileBytes = resourceStream.GetBuffer();
                                var contentsAsText = Encoding.UTF8.GetString(fileBytes);
                                if (contentsAsText.Contains(nam))
                                {
                                    strReturn = EldeToXbrlDocumentType.生产披露报告;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Default.Error(string.Format("将{0}识别为星河XB文件的过程中发生了异常错误，{1}", fileFullPath, e.Message), e);
            }

            return strReturn;
        }
    }
}
