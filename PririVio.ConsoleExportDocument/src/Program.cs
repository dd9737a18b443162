/*
 * Runs the clean-export tool from the command line: a file path, then an export type of 0 for Docx
 * or 1 for PDF. Main validates the arguments into a shared static input model, then calls Export,
 * which reads that model, so the two steps must run in this order. Docx export delegates to
 * ExportCleanDoc; PDF only logs a message. Any exception is logged and the process ends.
 */
using PririVio.ConsoleExportDocument.Common;
using PririVio.ConsoleExportDocument.Common.Log;
using PririVio.ConsoleExportDocument.XBRLModel;
using System;

namespace PririVio.ConsoleExportDocument
{
    class Program
    {
        #region 公开属性
        /// <summary>
        /// 入参
        /// </summary>
        public static ExportDocumentInputModel _inputModel = null;
        #endregion
        static void Main(string[] args)
        {
            try
            {
                // The raw arguments are logged as a JSON array.
                Logger.Log(Level.Debug, $"获取输入方的入参，入参内容：{Newtonsoft.Json.JsonConvert.SerializeObject(args)}");
                //Step 1.校验入参
                if (!CheckInputArgs(args))
                {
                    Logger.Log(Level.Debug, $"检查调用方提供的输入参数不通过，请核实，程序将终止本次导出操作。入参内容：{Newtonsoft.Json.JsonConvert.SerializeObject(args)}");
                    return;
                }
                //Step 2.导出文件
                if (!Export())
                {
                    Logger.Log(Level.Debug, $"执行本次导出操作失败，程序将终止本次导出操作，请核实输入信息，入参内容：{Newtonsoft.Json.JsonConvert.SerializeObject(args)}");
                    return;
                }
                else
                {
                    Logger.Log(Level.Debug, $"本次导出操作成功，入参内容：{Newtonsoft.Json.JsonConvert.SerializeObject(args)}");
                }

                // The wait for a key is reached only after a successful export; failed checks and
                // failed exports return without waiting.
                Console.WriteLine("本轮操作完成，详细信息见输出及操作日志，按任意键以结束本轮次操作...");
                Console.ReadKey();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
        #region Private Methods 
        /// <summary>
        /// 校验输入参数
        /// </summary>
        /// <returns></returns>
        private static bool CheckInputArgs(string[] args)
        {
            try
            {
                // Arguments beyond the second are ignored.
                if (args.Length < 2) return false;
                _inputModel = new ExportDocumentInputModel()
                {
                    FileFullPath = args[0],
                    ExportCleanDocumentType = int.Parse(args[1])
                };
                if (!System.IO.File.Exists(_inputModel.FileFullPath)) return false;
                // For example, ["C:\\a.docx", "0"] passes when that file exists, while
                // ["C:\\a.docx", "2"] is rejected.
                if (_inputModel.ExportCleanDocumentType != 0 && _inputModel.ExportCleanDocumentType != 1) return false;
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
        }
        /// <summary>
        /// 导出清洁版文档
        /// </summary>
        /// <returns></returns>
        private static bool Export()
        {
            try
            {
                if (_inputModel == null) return false;
                #region 导出清洁版Docx
                // ExportCleanDoc.Export throws on a missing file, a failed copy or a failed
                // cleaning; that exception is caught below and reported as false.
                if (_inputModel.ExportCleanDocumentType == 0)
                    ExportCleanDoc.Export(_inputModel.FileFullPath);
                #endregion

                #region 导出清洁版PDF
                // Type 1 only logs a message, and Export still returns true.
                if (_inputModel.ExportCleanDocumentType == 1)
                {
                    Logger.Log(Level.Debug, $"导出PDF功能暂未实现，请确认，入参内容：{Newtonsoft.Json.JsonConvert.SerializeObject(_inputModel)}");
                }
                #endregion
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
        }
        #endregion
    }
}
