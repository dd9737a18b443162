/*
 * Base for the steps that prepare a document for local editing. The constructor parses one JSON
 * message into the shared fields every step reads. setNext and getNext link the steps into a
 * singly linked chain, and each subclass supplies its own FileEditRequest. OpenDocument starts the
 * editor; for a .docx with xbType 1 and isXBPermissions 1 it goes through OpenXbrlDocument. That
 * method puts the plugin parameters in a named shared memory block and starts
 * ShareMemoryContentChanged, which releases the block once the read flag is set or time runs out.
 */
using System;
using System.Diagnostics;
using System.IO;
using Alphaleonis.Win32.Filesystem;
using System.IO.MemoryMappedFiles;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalviRia.Common;
using GalviRia.model.fileinfo;
using GalviRia.Util;
using PririVio.Common;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.Utils;

namespace GalviRia.ExceptionFileTable
{
    public abstract class FileEditBase
    {
        /// <summary>
        /// Shared memory block holding the plugin parameters; set by OpenXbrlDocument and disposed
        /// by the polling task in ShareMemoryContentChanged or by its catch block.
        /// </summary>
        private MemoryMappedFile _memoryMappedFile;
        /// <summary>
        /// Following step in the chain, null until setNext is called.
        /// </summary>
        private FileEditBase Next;
        /// <summary>
        /// Separator for modifyFileLifeId; the initializer runs before the constructor body, so the
        /// constructor always joins with "-".
        /// </summary>
        public string Symbol { get; set; } = "-";
        public LocalOnlineEditing localOnlineEditing = new LocalOnlineEditing();

        /// <summary>
        /// Runs this step's check or action and reports success in Result.result and a reason, or a
        /// value such as a path, in Result.Msg.
        /// </summary>
        public abstract Result FileEditRequest();

        public JObject FileJson { get; set; }
        public JObject joFileInfo { get; set; }
        public string docId { get; set; }
        public string fileName { get; set; }
        /// <summary>
        /// Holds the same "id" value as the id property.
        /// </summary>
        public string file_id { get; set; }
        public string rsfid { get; set; }
        public int xbType { get; set; }
        public int source { get; set; }
        public int isXBPermissions { get; set; }
        public string modifyFileLifeId { get; set; }
        public string rdflag { get; set; }
        public string id { get; set; }
        public string DocVersionNumber { get; set; }
        public string crmid { get; set; }
        public string crmType { get; set; }
        public string filePath { get; set; }
        public UserDataInfo userDataInfo { get; set; }

        /// <summary>
        /// docId, id, docName, rfsId, source and userdata are read as required keys. xbType and
        /// isXBPermissions default to 0 when the key is absent, and crmId and crmType stay null
        /// when absent. source goes through int.Parse, so a non-numeric value throws here.
        /// </summary>
        public FileEditBase(string FileMsg)
        {
            FileJson = ToolUtils.getJsonObj(FileMsg);
            docId = FileJson["docId"].ToString();
            id = FileJson["id"].ToString();
            fileName = FileJson["docName"].ToString();
            this.file_id = FileJson["id"].ToString();
            rsfid = FileJson["rfsId"].ToString();
            source = int.Parse(FileJson["source"].ToString());
            xbType = FileJson["xbType"] == null ? 0 : (int)FileJson["xbType"];
            isXBPermissions = FileJson["isXBPermissions"] == null ? 0 : (int)FileJson["isXBPermissions"];
            userDataInfo = JsonConvert.DeserializeObject<UserDataInfo>(FileJson["userdata"].ToString());
            // Joins orgId, projectId, file_id and docId with Symbol; for orgId "o1", projectId
            // "p2", id "f3" and docId "d4" this gives "o1-p2-f3-d4".
            modifyFileLifeId = userDataInfo.orgId + Symbol + userDataInfo.projectId + Symbol + file_id + Symbol + docId;
            if (FileJson["crmId"] != null)
            {
                crmid = FileJson["crmId"].ToString();
            }
            if (FileJson["crmType"] != null)
            {
                crmType = FileJson["crmType"].ToString();
            }
            // Path of this document's rdflag file, built from the logged-in user's crmId and the
            // user, org, project and document ids; RdflagExistence, VersionEquals and
            // FileEditLocaOpen all read it.
            this.rdflag = localOnlineEditing.RdflagPath(Global.loginout.data.userinfo.crmId, userDataInfo.userId, userDataInfo.orgId, userDataInfo.projectId, this.docId);
        }

        public void setNext(FileEditBase next)
        {
            this.Next = next;
        }

        public FileEditBase getNext()
        {
            return this.Next;
        }

        /// <summary>
        /// 打开文件，xbrl文档且具有XB权限时通过word插件打开
        /// </summary>
        protected void OpenDocument(Alphaleonis.Win32.Filesystem.FileInfo fi, int xbType, int isXBPermissions, UserDataInfo userData, LocalOnlineEditing localOnlineEditing, JObject fileJson, string filePath)
        {
            // Stays null only when OpenXbrlDocument fails and returns null, in which case no
            // process is started.
            ProcessStartInfo psInfo = null;
            //校验是否是docx后缀文件，是否xbrl文档，且是否具有XB权限
            if (fi.Extension.ToUpper().Equals(".DOCX") && xbType == 1 && isXBPermissions == 1)
            {
                PririVio.SeqNlog.Logger.Default.Debug($"当前组织id：{userData.orgId}，当前项目id：{userData.projectId}，该组织XBRL具有XB权限，将打开荣大xbrl文档，并通过共享内存传递参数给word插件，文档路径：{filePath}");
                psInfo = OpenXbrlDocument(userData, localOnlineEditing, fileJson, filePath);
            }
            else if (fi.Extension.ToUpper().Equals(".DOCX") && xbType == 1 && isXBPermissions == 0)
            {
                // The dialog is modal, so the document opens only after the user dismisses it, and
                // in this branch nothing is written to shared memory for the plugin.
                MessageBox.Show("您好，您的XBRL已到期。请注意数据中心词条数据将不会同步至XB文档，请及时联系对应商务续费谢谢！", "提示", MessageBoxButtons.OK,
                                      MessageBoxIcon.Warning);
                PririVio.SeqNlog.Logger.Default.Debug($"当前组织id：{userData.orgId}，当前项目id:{userData.projectId}，该组织XBRL已到期，本次打开荣大xbrl文档，将不会传递xb参数给word，文档路径:{filePath}");
                psInfo = new System.Diagnostics.ProcessStartInfo { FileName = fi.FullName };
            }
            else
            {
                // Opens the file by its full path with no arguments.
                psInfo = new System.Diagnostics.ProcessStartInfo { FileName = fi.FullName };
            }
            //开始打开文档
            try
            {
                if (psInfo != null)
                {
                    ///启动一个新的进程
                    System.Diagnostics.Process pProcess = new System.Diagnostics.Process
                    {
                        StartInfo = psInfo
                    };
                    pProcess.Start();
                }
            }
            catch (System.Exception error)
            {
                PririVio.SeqNlog.Logger.Default.Error(error.Message, error);
            }


        }

        //使用word+XBrl插件 打开xbrl文档时的处理方式
        public ProcessStartInfo OpenXbrlDocument(UserDataInfo userData, LocalOnlineEditing localOnlineEditing, JObject fileJson, string filePath)
        {
            ProcessStartInfo psInfo = null;
            try
            {
                //构造要传递给xb插件使用的各种参数
                string orgProId = userData.orgId + "_" + userData.projectId;
                // Empty strings fill the parameters this call does not use; projectName must be
                // present in fileJson, or this throws and the method returns null.
                ProjectInfo projectInfo = localOnlineEditing.GetXbrlOpenFileParams(orgProId, userData.userId, "", fileJson["projectName"].ToString(), Global.loginout.data.userinfo.name, filePath, "", "", "", "");
                //将要传递给xb插件使用的参数由model转为Json字符串，后续在使用共享内存传递时，其内部还会调整为byte[]格式
                string projectInfoJsonStr = JsonConvert.SerializeObject(projectInfo);
                //将本次操作构造的参数的json数据转为UTF8编码的byte[]
                byte[] projectInfoJsonStr_byte = Encoding.UTF8.GetBytes(projectInfoJsonStr);
                //获取不包含共享内存部分的参数
                string cmdParamStrOfWord = localOnlineEditing.GetXbrlOpenFileParamPartial(filePath);
                //记录一下即将调整为byte[]的参数包含哪些内容
                Logger.Default.Debug($"FileEditOperation类 OpenXbrlDocument方法 本次操作将写入共享内存的参数数据(未转byte码前)提供给xb插件使用:{projectInfoJsonStr}");
                //将用于创建打开word文档时使用的共享内存名称做md5处理。md5后本次文档的打开行为拥有唯一性了，同一文档没有关闭时会多次请求打开，共享内存也不会重复创建了
                string shareMemoryName = HashUtils.GetStrMd5(filePath);
                //使用构造的参数创建共享内存，最后一个字节留作xb插件已读取的标记
                this._memoryMappedFile = MemoryMappedFile.CreateOrOpen(shareMemoryName, projectInfoJsonStr_byte.Length + 1);
                using (MemoryMappedViewStream stream = this._memoryMappedFile.CreateViewStream())
                {
                    // Writes from offset 0. The view stream is disposed at the end of the using
                    // block, while the mapping itself stays open in _memoryMappedFile for the
                    // plugin and the poller.
                    stream.Write(projectInfoJsonStr_byte, 0, projectInfoJsonStr_byte.Length);
                }
                //开始检测word是否安装，以及其安装的最新的word安装程序在计算机存放的绝对路径信息，并打开
                string newWordInstallPath = WordInstallInfoHelper.GetNewWordInstallPath();
                if (!String.IsNullOrWhiteSpace(newWordInstallPath))//存在word
                {
                    Logger.Default.Debug($"FileEditOperation类 OpenXbrlDocument方法 检测到了word安装信息，组装打开文档。参数：FileName(本机安装的word最新版本的安装全路径)：{newWordInstallPath},filePath(是本次打开xb文档的全路径):{filePath}，Arguments(命令行传递的部分参数，其余绝大多数通过共享内存传递):{cmdParamStrOfWord}");
                    psInfo = new System.Diagnostics.ProcessStartInfo { FileName = newWordInstallPath, Arguments = cmdParamStrOfWord };
                }
                else//不存在word，提供兜底方案
                {
                    //直接以文档的filepath启动，使用默认指定程序尝试打开文档
                    Logger.Default.Debug($"FileEditOperation类 OpenXbrlDocument方法 检测word安装情况时，没有发现word安装程序，将使用默认指定程序打开文档，参数：FileName(是要被打开的文档的全路径):{filePath}，Arguments:{cmdParamStrOfWord}");
                    psInfo = new System.Diagnostics.ProcessStartInfo { FileName = filePath, Arguments = cmdParamStrOfWord };
                }

                //判断共享内存内容是否已经发生变化（内容发生变化，说明已经被xb插件读取了）
                ShareMemoryContentChanged();
            }
            catch (Exception error)
            {
                Logger.Default.Error("FileEditOperation类 OpenXbrlDocument方法  执行出现异常" + error.Message, error);
                return psInfo;
            }
            return psInfo;
        }

        /// <summary>
        /// 判断当前共享内存内容是否已经发生变化，即xb插件是已经读取了
        /// 注意：请不要使用该方法监听除了客户端运行期间xb插件读取的情况
        /// </summary>
        protected void ShareMemoryContentChanged()
        {
            try
            {
                Task.Run(async () =>
                {
                    int timeCount = 1;
                    while (true)
                    {
                        /*限制循环最大次数200次，每次的停止时间3s.意味着最多将循环200次（大约10分钟）*/
                        if (timeCount == 200)
                        {
                            //共享内存内容一直没有变化，退出循环并释放资源
                            Logger.Default.Debug("FileEditOperation类 ShareMemoryContentChanged方法 10分钟时间已到，智慧云pc端将自动销毁本次操作打开xb文档时使用的共享内存资源。");
                            if (_memoryMappedFile == null) break;
                            _memoryMappedFile.Dispose();
                            break;
                        }
                        //延迟3000ms后再检测
                        await Task.Delay(3000);
                        //监听共享内存中的值是否发生变化
                        using (MemoryMappedViewStream stream = this._memoryMappedFile.CreateViewStream())
                        {
                            //获取共享内存中，表示xb插件是否读取了共享内存内容的那个位置（即数组最后一个空位）
                            //指定内存的位置
                            stream.Position = stream.Length - 1;
                            //读取这个位置的值
                            BinaryReader reader = new BinaryReader(stream, Encoding.UTF8);
                            byte rtn = reader.ReadByte();
                            if (rtn == 1)
                            {
                                Logger.Default.Debug("FileEditOperation类 ShareMemoryContentChanged方法 智慧云pc端已检测到xb插件已经读取了共享内存内容，现在将自动销毁本次操作打开xb文档时使用的共享内存资源。");
                                _memoryMappedFile.Dispose();
                                break;
                            }
                        }
                        timeCount++;
                    }

                });
            }
            catch (System.Exception error)
            {
                Logger.Default.Error("FileEditOperation类 ShareMemoryContentChange方法  执行出现异常" + error.Message, error);
                // If the mapping exists it is disposed here as well, so the named block is not
                // kept alive after a failure.
                if (_memoryMappedFile != null)
                {
                    _memoryMappedFile.Dispose();
                    //垃圾回收一次，触发共享内存资源的真正释放
                    GC.Collect();
                }
            }
        }
    }
}
