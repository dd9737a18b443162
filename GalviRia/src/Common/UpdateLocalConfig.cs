/*
 * Moves older file-based settings into newer storage in two stages, each inside its own try so a
 * failure in the first still lets the second run. The first moves a single user config file into a
 * folder named after its decrypted login name and writes a fresh login list holding that name. The
 * second reads the sync XML, hands each syn node to synxmlTransfer for the common database and
 * each project's file list to projxmlTransfer for the personal database, then deletes the source
 * files.
 */
using Alphaleonis.Win32.Filesystem;
using Newtonsoft.Json.Linq;
using GalviRia.Util;
using PririVio.Dapper;
using PririVio.Model;
using PririVio.SeqNlog;
using PririVio.Utils;
using System;
using System.Text;
using System.Xml;

namespace GalviRia.Common
{
    class UpdateLocalConfig
    {
        public static void uplocalConfig(DbBase CommonDb,DbBase PersonalDB)
        {
            try
            {
                //用户配置文件迁移
                String configDir = Global.getPath(ConstOperation.config);
                String oldCfgPath = configDir + "\\" + ConstOperation.userconfig;
                // When the old file is absent this stage does nothing, so a run after migration
                // leaves everything as is.
                if (Doc.existPath(oldCfgPath))
                {
                    String _cfgxml = SysConfig.ReadValue(oldCfgPath, "System", "Config");
                    JObject cfgJobj = ToolUtils.getJsonObj(_cfgxml);
                    // A missing s_LoginName counts as empty, and the old file is then deleted
                    // without being migrated.
                    String s_LoginName = cfgJobj["s_LoginName"] == null ? "" : cfgJobj["s_LoginName"].ToString();
                    if (s_LoginName == null || s_LoginName == "")
                    {
                        File.Delete(oldCfgPath);//数据为空，直接删除旧文件
                    }
                    else
                    {
                        String loginName = JiaMi.DecryptDES(s_LoginName, JiaMi.KeyWin);
                        String newPath = $@"{Global.getPath(ConstOperation.config)}\userInfos\{loginName}\{ConstOperation.userconfig}";
                        //创建新文件夹
                        Doc.createDir(Global.getPath(ConstOperation.config) + "\\userInfos\\" + loginName);
                        File.Move(oldCfgPath, newPath);

                        //生成新的登陆账户列表
                        String _newPath = Global.getPath(ConstOperation.config) + "\\" + ConstOperation.loginConfig;
                        // File.Create opens a stream that the empty using closes at once, so
                        // WriteValue can open the file; an existing login list is truncated,
                        // leaving only this name under key "0".
                        using (File.Create(_newPath)) { }
                        JObject initConfig_loginStatus = new JObject();
                        initConfig_loginStatus.Add("0", JiaMi.DecryptDES(s_LoginName, JiaMi.KeyWin));
                        SysConfig.WriteValue(_newPath, initConfig_loginStatus.ToString(), "System", "Config");
                    }
                }


            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }


            try
            {
                //更新同步文件，Xml迁移数据
                String synDataFilePath = Global.getPath(ConstOperation.config) + "\\" + ConstOperation.synconfig;
                bool exist = Doc.existPath(synDataFilePath);
                if (exist)
                {
                    String xmlStr = File.ReadAllText(synDataFilePath, Encoding.UTF8);
                    XmlDocument doc = new XmlDocument();//创建一个文档对像
                    doc.LoadXml(xmlStr);

                    XmlNode root = doc.SelectSingleNode("syns");//查找根节点↓

                    XmlNodeList nodes = doc.SelectNodes("/syns/syn");//查找同步库下所有 “syn”节点
                    if (nodes.Count > 0)
                    {
                        for (int i = 0; i < nodes.Count; i++)
                        {
                            //xml同步文件数据迁移
                            XmlNode node = nodes[i];
                            // id names the per-project XML that projxmlTransfer reads, and
                            // syn_path is the prefix stripped from its stored file paths.
                            String id = node.SelectSingleNode("id").InnerText;
                            String syn_path = node.SelectSingleNode("syn_path").InnerText;
                            // Both helpers catch and log their own errors, so a bad node stops
                            // neither the loop nor the file deletion below.
                            synxmlTransfer(node, CommonDb);
                            //项目xml文件数据迁移
                            projxmlTransfer(id, syn_path, PersonalDB);
                        }
                    }

                    //删除同步配置文件
                    FileInfo fi = new FileInfo(synDataFilePath);
                    // Attributes are reset to Normal before deletion because deleting a read-only
                    // file fails.
                    fi.Attributes = System.IO.FileAttributes.Normal;
                    // The sync file is removed even when some rows failed to insert, so this
                    // migration is not repeated.
                    File.Delete(synDataFilePath);
                }


            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Copies the eight child elements of one syn node into a Sync_config_proj row and inserts
        /// it into CommonDb; a missing child element throws on InnerText, and the row is skipped
        /// with a log entry.
        /// </summary>
        public static void synxmlTransfer(XmlNode synConfigProj,DbBase CommonDb)
        {
            try
            {
                Sync_config_proj model = new Sync_config_proj();
                model.id = synConfigProj.SelectSingleNode("id").InnerText;
                model.is_syn = synConfigProj.SelectSingleNode("is_syn").InnerText;
                model.proj_name = synConfigProj.SelectSingleNode("proj_name").InnerText;
                model.user_id = synConfigProj.SelectSingleNode("user_id").InnerText;
                model.pi_id = synConfigProj.SelectSingleNode("pi_id").InnerText;
                model.proj_id = synConfigProj.SelectSingleNode("proj_id").InnerText;
                model.device_id = synConfigProj.SelectSingleNode("device_id").InnerText;
                model.syn_path = synConfigProj.SelectSingleNode("syn_path").InnerText;

                DapperEx.Insert(CommonDb, model);
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }

        }

        /// <summary>
        /// Reads config\&lt;key&gt;.xml and inserts one Sync_file_project per fileInfo into
        /// PersonalDB; an absent file inserts nothing, and an empty list also leaves the file
        /// undeleted.
        /// </summary>
        public static void projxmlTransfer(string key, string syn_path, DbBase PersonalDB)
        {
            try
            {
                String projXml = key + ".xml";
                String localData = "";
                string filePath = Global.getPath(ConstOperation.config + "\\" + projXml);
                if (File.Exists(filePath))
                {
                    XmlDocument doc = new XmlDocument();//创建一个文档对像
                    localData = File.ReadAllText(filePath, Encoding.UTF8);
                    doc.LoadXml(localData);
                    XmlNodeList fileInfosList = doc.SelectNodes("/fileInfos/fileInfo");
                    if (fileInfosList.Count > 0)
                    {
                        for (int j = 0; j < fileInfosList.Count; j++)
                        {
                            XmlNode fileInfo = fileInfosList[j];
                            Sync_file_project sfp = new Sync_file_project();
                            sfp.key = key;
                            sfp.pi_id = fileInfo.SelectSingleNode("pi_id").InnerText;
                            sfp.proj_id = fileInfo.SelectSingleNode("proj_id").InnerText;
                            sfp.file_id = fileInfo.SelectSingleNode("file_id").InnerText;
                            sfp.parent_id = fileInfo.SelectSingleNode("parent_id").InnerText;
                            sfp.type = fileInfo.SelectSingleNode("type").InnerText;
                            sfp.name = fileInfo.SelectSingleNode("name").InnerText;
                            sfp.len_path = fileInfo.SelectSingleNode("path").InnerText;
                            sfp.len_rev = fileInfo.SelectSingleNode("rev").InnerText;
                            sfp.size = fileInfo.SelectSingleNode("size").InnerText;
                            sfp.version = fileInfo.SelectSingleNode("version").InnerText;
                            sfp.modify_time = fileInfo.SelectSingleNode("modify_time").InnerText;
                            sfp.hashcode = fileInfo.SelectSingleNode("hashcode").InnerText;
                            string _filePath = fileInfo.SelectSingleNode("filePath").InnerText;
                            // Backslashes become forward slashes so the prefix matches
                            // slash-separated paths: syn_path "D:\sync" with filePath
                            // "D:/sync/a/b.txt" stores "a/b.txt".
                            syn_path = syn_path.Replace("\\", "/");
                            string filePath_ = _filePath.Replace(syn_path + "/", "");
                            sfp.filePath = filePath_;
                            sfp.parent_Ids = fileInfo.SelectSingleNode("parent_Ids").InnerText;
                            DapperEx.Insert(PersonalDB, sfp);
                        }
                        // Deletion follows only after every row is inserted; an exception midway
                        // leaves the XML in place with the earlier rows already in the database.
                        FileInfo fi = new FileInfo(filePath);
                        fi.Attributes = System.IO.FileAttributes.Normal;
                        File.Delete(filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }


    }
}
