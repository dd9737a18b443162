/*
 * Creates and updates the client's local SQLite schema, makes one backup of the database per day,
 * and tests whether a connection can run a query. Each Init method sends CREATE TABLE IF NOT
 * EXISTS statements through Dapper's SqlMapper on the connection held by the DbBase it is given,
 * so running it again leaves existing tables and their rows alone. Where a stored table definition
 * lacks an expected column, GetHasField returns a DROP statement that the caller puts in front of
 * the CREATE, which rebuilds that table empty with the current layout. HasField serves the other
 * path, where the caller adds missing columns with ALTER TABLE and keeps the rows. Errors are
 * either logged through Logger.Default or swallowed, so none of the public methods passes an
 * exception back to its caller.
 */
using PririVio.Common;
using PririVio.Dapper;
using PririVio.SeqNlog;
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Alphaleonis.Win32.Filesystem;
namespace GalviRia.Common
{
    /// <summary>
    /// 数据库操作
    /// </summary>
    public class DataOperation
    {
        /// <summary>
        /// The whole text after Data Source goes in as one format argument, so the result is the
        /// same as writing it out as a literal. The provider expands the |DataDirectory| token to
        /// the application's data directory, which places DmsDataBase.db there; Max Pool Size caps
        /// pooled connections at 10. The backup methods below do not read this field. They build
        /// their own strings with the same options, pointed at the backup file.
        /// </summary>
        public static readonly string ConnectionString = string.Format("Data Source={0}", "|DataDirectory|DmsDataBase.db;Initial Catalog=main;Integrated Security=True;Max Pool Size=10");

        /// <summary>
        /// 创建sqlite表
        /// </summary>
        public static void InitCommonDataTable(DbBase db)
        {
            // One try covers all four tables. If any statement fails, its message is logged and
            // the tables after it in this method are not created. The method never rethrows, so
            // the caller cannot tell from the call whether every table exists.
            try
            {
                StringBuilder strSql = new StringBuilder();

                strSql = new StringBuilder();

                //智慧云盘工作空间同步文件信息
                strSql.Append("CREATE TABLE IF NOT EXISTS `sync_config_proj` ( ");
                strSql.Append("  `id` varchar(32) NOT NULL, ");
                strSql.Append("  `is_syn` varchar(1) NOT NULL, ");
                strSql.Append("   `proj_name` char(255) DEFAULT NULL , ");
                strSql.Append("   `user_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `pi_id` varchar(32) DEFAULT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `device_id` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `syn_path` varchar(500) DEFAULT NULL ) ");
                // IF NOT EXISTS means an existing sync_config_proj keeps its old columns and rows.
                // A change to the column list here reaches only databases that do not have the
                // table yet, because no field check or ALTER is done for these common tables.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                strSql = new StringBuilder();

                //智慧云盘工作空间同步文件夹信息
                strSql.Append("CREATE TABLE IF NOT EXISTS `sync_config_folder` ( ");
                strSql.Append("  `id` varchar(32) NOT NULL, ");
                strSql.Append("  `is_syn` varchar(1) NOT NULL, ");
                strSql.Append("   `folder_name` char(500) DEFAULT NULL , ");
                strSql.Append("   `user_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `pi_id` varchar(32) DEFAULT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `parent_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `folder_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `all_parent_ids` varchar(500) DEFAULT NULL , ");
                strSql.Append("  `device_id` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `syn_path` varchar(500) DEFAULT NULL ) ");
                // Folder sync settings use the same pattern. The varchar lengths are not enforced
                // by SQLite, so all_parent_ids or syn_path longer than 500 characters are still
                // stored whole.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //文件正在下载记录表
                strSql = new StringBuilder();
                // Neither file_downing nor sys_config declares a key or a unique constraint.
                // Inserting the same key twice stores two rows, and code that reads these tables
                // has to decide which row counts.
                strSql.Append("  CREATE TABLE IF NOT EXISTS file_downing(");
                strSql.Append("  `key` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `file_path` varchar(255) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //本地配置文件
                strSql = new StringBuilder();
                strSql.Append("  CREATE TABLE IF NOT EXISTS sys_config(");
                strSql.Append("  `key` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `value` varchar(255) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
            }
            catch (Exception ex)
            {
                // Only the message and the exception are logged. Tables created before the failing
                // statement stay in place and tables after it are missing until a later call
                // succeeds.
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 创建检查器sqlite表
        /// </summary>
        public static void InitPersonalMsgDataTable(DbBase db)
        {
            // The only statement is the MessageBody CREATE. If it fails, the message is logged and
            // the method returns normally with the table absent.
            try
            {
                StringBuilder strSql = new StringBuilder();
                int ret = 0;
                #region 检查器通知
                //消息通知

                strSql = new StringBuilder();

                //个人检查器消息
                strSql.Append("  CREATE TABLE IF NOT EXISTS `MessageBody` ( ");
                // Mid is declared INTEGER PRIMARY KEY AUTOINCREMENT, so SQLite hands out rising
                // row ids and does not reuse them after deletes. ID is a separate nullable text
                // column with no unique constraint, so several rows may share one ID.
                strSql.Append("  `Mid`INTEGER PRIMARY KEY AUTOINCREMENT, ");
                strSql.Append("  `ID` varchar(50) NULL, ");
                strSql.Append("  `Title` varchar(50) DEFAULT NULL, ");
                strSql.Append("  `ImagePath` text DEFAULT NULL,");
                strSql.Append("  `MessageType` text DEFAULT NULL,");
                strSql.Append("  `BusinessType` text DEFAULT NULL,");
                strSql.Append("  `Number` varchar(10) DEFAULT NULL, ");
                strSql.Append("  `Num` varchar(10) DEFAULT NULL, ");
                strSql.Append("  `Status` char(1) DEFAULT NULL, ");
                strSql.Append("  `QState` char(1) DEFAULT NULL,");
                strSql.Append("  `PIID` text DEFAULT NULL,");
                strSql.Append("  `PID` varchar(50) NULL,");
                strSql.Append("  `OrgID` varchar(50) NULL,");
                strSql.Append("  `jsonstr` text DEFAULT NULL,");
                strSql.Append("  `createtime` varchar(50) DEFAULT NULL ");
                strSql.Append(")");

                // Because of IF NOT EXISTS, an existing MessageBody is never changed here. Columns
                // added to this list later only appear in databases created after the change.
                ret = SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                #endregion
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 创建文件异常表
        /// </summary>
        public static void InitPersonalFileExceptionataTable(DbBase db)
        {
            // Same single-statement pattern as the message table. A failure is logged and the
            // method returns without FileExceptionMsg.
            try
            {
                StringBuilder strSql = new StringBuilder();
                int ret = 0;
                #region 自定义通知
                //消息通知

                strSql = new StringBuilder();
                strSql.Append("  CREATE TABLE IF NOT EXISTS `FileExceptionMsg` ( ");
                // ID is the autoincrement key. UploadFail, IsDel and IsTwinkle are int columns
                // with no default, so a row inserted without them holds NULL rather than 0, and
                // code that filters on these flags has to allow for that.
                strSql.Append("  `ID`INTEGER PRIMARY KEY AUTOINCREMENT, ");
                strSql.Append("  `FileName` varchar(300) DEFAULT NULL, ");
                strSql.Append("  `OrgName` varchar(300) DEFAULT NULL,");
                strSql.Append("  `ProjectName` varchar(300) DEFAULT NULL,");
                strSql.Append("  `UploadFail` int DEFAULT NULL,");
                strSql.Append("  `FileVersion` varchar(300) DEFAULT NULL,");
                strSql.Append("  `Json` text DEFAULT NULL, ");
                strSql.Append("  `DateTimes` varchar(50) DEFAULT NULL,");
                strSql.Append("  `Path` text DEFAULT NULL, ");
                strSql.Append("  `IsDel` int DEFAULT NULL,");
                strSql.Append("  `IsTwinkle` int DEFAULT NULL");
                strSql.Append(")");
                ret = SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                #endregion
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }



        /// <summary>
        /// 创建sqlite表
        /// </summary>
        public static void InitPersonalDataTable(DbBase db)
        {
            // The whole method sits in one outer try. Only the probing selects, the file_trans_log
            // ALTER blocks and the index statements have their own catch blocks. Every other
            // Execute is unguarded, so the first CREATE or DROP that fails logs its message and
            // skips every table, column and index after it.
            try
            {
                #region 基础表

                StringBuilder strSql = new StringBuilder();

                //创建projitem_member表
                strSql.Append("  CREATE TABLE IF NOT EXISTS `projitem_member` ( ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL, ");
                strSql.Append("  `user_id` varchar(32) NOT NULL,");
                strSql.Append("  `status` char(1) DEFAULT NULL, ");
                strSql.Append("  `role_id` varchar(32) DEFAULT NULL,");
                strSql.Append("  `call_time` varchar(50) DEFAULT NULL, ");
                strSql.Append("  `join_time` varchar(50) DEFAULT NULL ");
                strSql.Append(")");
                // projitem_member declares no primary key, so the same pi_id and user_id pair can
                // be stored more than once.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建project_info表
                strSql = new StringBuilder();
                // GetHasField returns a DROP statement when project_info lacks proj_number or does
                // not exist yet, and an empty string otherwise. Putting that text in front of the
                // CREATE drops the old table and creates the current layout in a single Execute,
                // which relies on the provider running both semicolon-separated statements in
                // turn. Every row in the old table is lost when this happens. On a new database
                // the DROP IF EXISTS does nothing and the CREATE runs as usual.
                var ret = GetHasField(db, "project_info", "proj_number");
                if (!string.IsNullOrEmpty(ret))
                {
                    strSql.Append(ret);
                }
                strSql.Append("  CREATE TABLE IF NOT EXISTS project_info (  ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL ,");
                strSql.Append("  `proj_number` varchar(32) NOT NULL ,");
                strSql.Append("  `proj_name` varchar(20) DEFAULT NULL , ");
                strSql.Append("  `user_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `logo` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `create_time` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `proj_info` varchar(650) DEFAULT NULL , ");
                strSql.Append("  `status` char(1) DEFAULT NULL , ");
                strSql.Append("  `create_by` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `create_date` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `update_by` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `update_date` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `remarks` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `del_flag` char(1) DEFAULT '0',  ");
                strSql.Append("  `project_type` char(1) DEFAULT '2',  ");
                strSql.Append("  `proj_temp_type` varchar(10) DEFAULT NULL,  ");
                // proj_id alone is the primary key, so two rows that share a proj_id conflict even
                // when their pi_id values differ.
                strSql.Append("  PRIMARY KEY (`proj_id`) )");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());


                strSql = new StringBuilder();
                //删除projitem_info表
                strSql.Append("Drop table IF EXISTS `projitem_info`;");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //如果有exprojiteminfo表旧表名并从中已无可用字段
                var useFlag = true;
                // The probe select throws when exprojiteminfo is missing or has no use_flag
                // column. In both cases useFlag becomes false and the table is dropped, which is
                // harmless when it does not exist because of IF EXISTS. When the probe succeeds,
                // the table is kept and goes on to the remark_name check below.
                try
                {
                    strSql = new StringBuilder();
                    strSql.Append("select use_flag from exprojiteminfo");
                    SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                }
                catch (Exception)
                {
                    useFlag = false;
                }
                if (!useFlag)
                {
                    strSql = new StringBuilder();
                    strSql.Append("Drop table IF EXISTS `exprojiteminfo`;");
                    SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                }

                strSql = new StringBuilder();
                // This is a second check on the same table. A table that has use_flag but no
                // remark_name is still dropped and rebuilt here, so after this block
                // exprojiteminfo either has both columns or is new and empty.
                ret = GetHasField(db, "exprojiteminfo", "remark_name");
                if (!string.IsNullOrEmpty(ret))
                {
                    strSql.Append(ret);
                }
                strSql.Append("CREATE TABLE IF NOT EXISTS `exprojiteminfo` ( ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL, ");
                strSql.Append("  `pi_number` varchar(32) NOT NULL ,  ");
                strSql.Append("  `pi_name` varchar(40) NOT NULL , ");
                strSql.Append("  `remark_name` varchar(40) DEFAULT NULL , ");
                strSql.Append("  `topdatetime` varchar(32) DEFAULT NULL , ");//置顶时间，null代表没有置顶
                strSql.Append("  `pi_company` varchar(60) NOT NULL , ");
                strSql.Append("   `user_id` varchar(32) NOT NULL , ");
                strSql.Append("   `logo` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `create_time` varchar(50) DEFAULT NULL ,  ");
                strSql.Append("  `pi_info` varchar(650) DEFAULT NULL , ");
                strSql.Append("  `create_by` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `create_date` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `update_by` varchar(64) DEFAULT NULL ,");
                strSql.Append("  `update_date` varchar(50) DEFAULT NULL ,  ");
                strSql.Append("  `remarks` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `tip_flag` char(1) DEFAULT '0' , ");
                strSql.Append("  `del_flag` char(1) DEFAULT '0' , ");
                strSql.Append("  `store_type` varchar(32) DEFAULT 'oss' , ");
                strSql.Append("  `use_flag` char(1) DEFAULT '0' , ");
                strSql.Append("  `pay_flag` char(1) DEFAULT '0' , ");
                strSql.Append("  `start_date` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `end_date` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `now_date` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `old_start_date` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `old_end_date` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `old_user_space` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `old_user_number` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `pre_start_date` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `pre_end_date` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `pre_user_space` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `pre_user_number` varchar(64) DEFAULT NULL , ");
                strSql.Append("   PRIMARY KEY(`pi_id`))  ");
                // pi_id is the primary key, so each pi_id has exactly one row. The old_, pre_ and
                // now_ date and quota columns are plain text with NULL defaults, so any date
                // comparison has to be done on the stored strings or after parsing them.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建file_info表
                strSql = new StringBuilder();
                // The field list is split on commas into two patterns, %id integer% and
                // %filePath%, and each one is matched as a substring of the stored CREATE text.
                // The first pattern matches only a definition that spells the key column exactly
                // as id integer. A table that lacks either pattern is dropped together with its
                // indexes, and the index section at the end of this method creates those indexes
                // again.
                ret = GetHasField(db, "file_info", "id integer,filePath");
                if (!string.IsNullOrEmpty(ret))
                {
                    strSql.Append(ret);
                }
                strSql.Append("CREATE TABLE IF NOT EXISTS `file_info` ( ");
                //自增长id
                strSql.Append("  id integer primary key autoincrement not null,  ");
                strSql.Append("  `file_id` varchar(32) NOT NULL, ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL , ");
                strSql.Append("  `parent_id` varchar(32) NOT NULL , ");
                strSql.Append("   `name` varchar(255) NOT NULL , ");
                strSql.Append("   `size` INTEGER DEFAULT NULL , ");
                strSql.Append("  `create_user` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `create_time` varchar(50) DEFAULT NULL ,  ");
                strSql.Append("  `modify_user` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `modify_time` varchar(50) DEFAULT NULL, ");
                strSql.Append("  `doc_type` varchar(10) DEFAULT NULL , ");
                strSql.Append("  `type` char(1) NOT NULL ,");
                strSql.Append("  `del_flag` char(1) DEFAULT NULL ,  ");
                strSql.Append("  `path` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `filePath` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `version` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `rev` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `remark1` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `remark2` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `hashcode` varchar(40) DEFAULT NULL ");
                strSql.Append(")  ");
                // type is NOT NULL without a default, so every insert into file_info has to supply
                // it, as well as file_id, pi_id, proj_id, parent_id and name.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建file_ver_temp表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `file_ver_temp` ( ");
                strSql.Append("  `file_id` varchar(32) NOT NULL, ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL , ");
                strSql.Append("  `parent_id` varchar(32) NOT NULL , ");
                strSql.Append("  `modify_time` varchar(50) DEFAULT NULL, ");
                strSql.Append("  `version` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `rev` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `hashcode` varchar(40) DEFAULT NULL ,  ");
                strSql.Append("  `remark1` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `remark2` varchar(32) DEFAULT NULL , ");
                // file_id is the key here, so the table holds one pending version row per file,
                // and a second insert with the same file_id violates the key.
                strSql.Append("   PRIMARY KEY(`file_id`))  ");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建cus_template表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `cus_template` ( ");
                strSql.Append("  `template_id` varchar(32) NOT NULL, ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL , ");
                strSql.Append("  `parent_id` varchar(32) NOT NULL , ");
                strSql.Append("   `name` varchar(255) NOT NULL , ");
                strSql.Append("  `user_id` varchar(32) NOT NULL, ");
                strSql.Append("   `size` INTEGER DEFAULT NULL , ");
                strSql.Append("  `upload_time` varchar(50) DEFAULT NULL ,  ");
                strSql.Append("  `type` char(1) NOT NULL ,");
                strSql.Append("  `path` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `rev` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `hashcode` varchar(40) DEFAULT NULL ,  ");
                // template_id is the key. The other NOT NULL columns, apart from size,
                // upload_time, path, rev and hashcode, must be given on insert because they have
                // no default.
                strSql.Append("   PRIMARY KEY(`template_id`))  ");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建file_audit表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `file_audit` ( ");
                strSql.Append("  `audit_id` varchar(32) NOT NULL, ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL , ");
                strSql.Append("  `file_id` varchar(32) NOT NULL , ");
                strSql.Append("   `apper` varchar(32) NOT NULL , ");
                strSql.Append("   `auditor` varchar(32) NOT NULL, ");
                strSql.Append("   `joiners` varchar(512) DEFAULT NULL , ");
                strSql.Append("  `status` char(1) NOT NULL  ,  ");
                strSql.Append("  `app_time` varchar(50) DEFAULT NULL ,");
                strSql.Append("  `audit_time` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `audit_opinion` varchar(400) DEFAULT NULL, ");
                strSql.Append("  `descript` varchar(128) DEFAULT NULL ,  ");
                strSql.Append("   PRIMARY KEY(`audit_id`))  ");
                // apper, auditor and status are NOT NULL without defaults. joiners is a single
                // text value of up to the declared size and is not split into rows by the schema.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());


                //创建file_conn表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `file_conn` ( ");
                strSql.Append("  `conn_id` varchar(32) NOT NULL, ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL , ");
                strSql.Append("  `file_id` varchar(32) NOT NULL , ");
                strSql.Append("   `name` varchar(255) NOT NULL , ");
                strSql.Append("   `size` INTEGER NOT NULL , ");
                strSql.Append("   `conn_time` varchar(50) NOT NULL ,");
                strSql.Append("  `path` varchar(255) NOT NULL  , ");
                strSql.Append("  `version` varchar(32) DEFAULT NULL, ");
                strSql.Append("   PRIMARY KEY(`conn_id`))  ");
                // In file_conn, size, conn_time and path are NOT NULL, unlike the similar columns
                // in file_info, so an insert that leaves any of them out fails.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());


                //创建file_perms表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `file_perms` ( ");
                strSql.Append("  `perms_id` varchar(32) NOT NULL, ");
                strSql.Append("  `file_id` varchar(32) NOT NULL , ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `user_id` varchar(32) NOT NULL , ");
                strSql.Append("   `perms_type` varchar(255) DEFAULT NULL , ");
                strSql.Append("   PRIMARY KEY(`perms_id`))  ");
                // perms_type is stored as free text per user and file. The key is perms_id, so
                // several permission rows for one file and user pair are allowed.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建role_info表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `role_info` ( ");
                strSql.Append("  `role_id` varchar(32) NOT NULL, ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL , ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `role_name` varchar(32) NOT NULL , ");
                strSql.Append("   `perm_type` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `type` varchar(32) NOT NULL , ");
                strSql.Append("   PRIMARY KEY(`role_id`))  ");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建user_info表
                strSql = new StringBuilder();
                // Unlike most tables here, user_info is dropped at the start of this command on
                // every call. The CREATE IF NOT EXISTS that follows therefore always builds it
                // new, and any rows stored earlier are gone, so data for this table has to be
                // written after this method runs.
                strSql.Append("Drop table IF EXISTS `user_info`;");
                strSql.Append("CREATE TABLE IF NOT EXISTS `user_info` ( ");
                strSql.Append("  `user_id` varchar(32) NOT NULL, ");
                strSql.Append("  `account_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `email` varchar(64)  ,  ");
                // password and sex are NOT NULL without defaults. email has no type constraint or
                // default and accepts NULL.
                strSql.Append("  `password` varchar(64) NOT NULL , ");
                strSql.Append("   `name` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `sex` char(1) NOT NULL , ");
                strSql.Append("   `phone` varchar(20) DEFAULT NULL , ");
                strSql.Append("   `company` varchar(60) DEFAULT NULL , ");
                strSql.Append("   `dept` varchar(20) DEFAULT NULL , ");
                strSql.Append("   `job` varchar(20) DEFAULT NULL , ");
                strSql.Append("   `valid_flag` char(1) DEFAULT '0' , ");
                strSql.Append("   `md5` char(64) DEFAULT NULL  , ");
                strSql.Append("   `user_img` varchar(64) DEFAULT NULL , ");
                strSql.Append("   `create_by` varchar(64) DEFAULT NULL , ");
                strSql.Append("   `create_date` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `update_by` varchar(64) DEFAULT NULL , ");
                strSql.Append("   `remarks` varchar(255) DEFAULT NULL , ");
                strSql.Append("   `del_flag` char(1) DEFAULT '0' , ");
                strSql.Append("   `user_flag` char(1) DEFAULT '0' , ");
                strSql.Append("   `pi_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `start_date` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `end_date` varchar(32) DEFAULT NULL , ");
                strSql.Append("   PRIMARY KEY(`user_id`))  ");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建file_lock表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `file_lock` ( ");
                strSql.Append("  `lock_id` varchar(32) NOT NULL, ");
                strSql.Append("  `file_id` varchar(32) NOT NULL , ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `user_id` varchar(32) NOT NULL , ");
                strSql.Append("   `lock_time` varchar(50) DEFAULT NULL , ");
                strSql.Append("   PRIMARY KEY(`lock_id`))  ");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建file_recycled表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `file_recycled` ( ");
                strSql.Append("  `recycled_id` varchar(32) NOT NULL, ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `file_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `file_name` varchar(255) DEFAULT NULL , ");
                strSql.Append("   `del_time` varchar(50) DEFAULT NULL , ");
                strSql.Append("   `confirm_time` varchar(50) DEFAULT NULL , ");
                strSql.Append("   `size` INTEGER DEFAULT NULL  , ");
                strSql.Append("   `user_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `type` char(1) DEFAULT NULL , ");
                strSql.Append("   `status` char(1) DEFAULT NULL  , ");
                strSql.Append("   PRIMARY KEY(`recycled_id`))  ");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建file_url表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `file_url` ( ");
                strSql.Append("  `url_id` varchar(32) NOT NULL, ");
                strSql.Append("  `file_id` varchar(32) NOT NULL , ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `url` varchar(256) DEFAULT NULL , ");
                strSql.Append("   `status` char(1) NOT NULL , ");
                strSql.Append("   `user_id` varchar(32) NOT NULL , ");
                strSql.Append("   `start_time` varchar(50) DEFAULT NULL , ");
                strSql.Append("   `end_time` varchar(50) DEFAULT NULL  , ");
                strSql.Append("   `code` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `url_number` varchar(8) DEFAULT NULL , ");
                strSql.Append("   PRIMARY KEY(`url_id`))  ");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建msg_cache表
                strSql = new StringBuilder();
                ret = GetHasField(db, "msg_cache", "id integer"); //采用id做自增长唯一依赖
                if (!string.IsNullOrEmpty(ret))
                {
                    strSql.Append(ret);
                }
                // When the stored definition had no id integer, the DROP prefix rebuilds msg_cache
                // empty, and the two msg_cache indexes at the end of the method are created again
                // on the new table.
                strSql.Append("CREATE TABLE IF NOT EXISTS `msg_cache` ( ");
                strSql.Append("  id integer primary key autoincrement not null,  ");
                strSql.Append("  `msg_id` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `msg_pid` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `pi_id` varchar(32) DEFAULT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `send_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `accept_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `send_time` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `type` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `content` varchar(1000) DEFAULT NULL  , ");
                strSql.Append("  `scontent` varchar(1000) DEFAULT NULL  , ");
                strSql.Append("  `opera_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `status` char(1) DEFAULT NULL  , ");
                strSql.Append("  `is_multi` char(1) DEFAULT NULL , ");
                strSql.Append("  `is_pub` char(1) DEFAULT NULL , ");
                strSql.Append("  `file_name` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `remark` varchar(200) DEFAULT NULL , ");
                strSql.Append("  `data_type` char(1) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建msg_info表   
                strSql = new StringBuilder();
                // msg_info is rebuilt only when its stored definition lacks image_data. A table
                // that already has image_data keeps its rows even if other columns in this list
                // differ from the stored ones.
                ret = GetHasField(db, "msg_info", "image_data");
                if (!string.IsNullOrEmpty(ret))
                {
                    strSql.Append(ret);
                }
                strSql.Append("CREATE TABLE IF NOT EXISTS `msg_info` ( ");
                strSql.Append("  id integer primary key autoincrement not null,  ");
                strSql.Append("  `file_name` varchar(255) DEFAULT NULL, ");
                strSql.Append("  `msg_pid` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `pi_id` varchar(32) DEFAULT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `send_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `accept_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `send_time` varchar(50) DEFAULT NULL , ");
                strSql.Append("   `type` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `content` varchar(1000) DEFAULT NULL  , ");
                strSql.Append("   `opera_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `status` char(1) DEFAULT NULL  , ");
                strSql.Append("   `is_multi` char(1) DEFAULT NULL , ");
                strSql.Append("   `is_pub` char(1) DEFAULT NULL , ");
                strSql.Append("   `image_data` TEXT)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建quick_answer表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `quick_answer` ( ");
                strSql.Append("  id integer primary key autoincrement not null,  ");
                strSql.Append("  `content` varchar(255) DEFAULT NULL, ");
                // group is an SQL keyword, so the backticks are needed for SQLite to read it as a
                // column name. Any query against this column has to quote it the same way.
                strSql.Append("  `group` varchar(32) DEFAULT NULL, ");
                strSql.Append("  `group_level` varchar(32) DEFAULT NULL ,  ");
                strSql.Append("  `level` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `create_time` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `update_time` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `remark1` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `remark2` varchar(32) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建syn_operate表
                strSql = new StringBuilder();
                strSql.Append("CREATE TABLE IF NOT EXISTS `syn_operate` ( ");
                strSql.Append("  `operate_id` varchar(32) NOT NULL, ");
                strSql.Append("  `syn_configure_id` varchar(32) NOT NULL, ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL , ");
                strSql.Append("  `file_id` varchar(32) NOT NULL , ");
                strSql.Append("   `file_type` char(1) NOT NULL , ");
                strSql.Append("   `operate_type` varchar(32) NOT NULL , ");
                strSql.Append("   `lenovo_path` varchar(32) DEFAULT NULL , ");
                strSql.Append("   `file_path` varchar(32) DEFAULT NULL  , ");
                strSql.Append("   `rev` varchar(32) NOT NULL , ");
                strSql.Append("   `version` varchar(32) DEFAULT NULL  , ");
                strSql.Append("   `operate_num` varchar(32) NOT NULL , ");
                // operate_id is the key. rev and operate_num are NOT NULL, so each queued sync
                // operation row must carry both.
                strSql.Append("   PRIMARY KEY(`operate_id`))  ");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());


                //创建search_record表
                strSql = new StringBuilder();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `search_record` (");
                // se_id autoincrements, and se_text and se_type are required. Nothing limits how
                // many search records accumulate.
                strSql.Append("   `se_id`  INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,");
                strSql.Append("   `se_text` varchar(100) NOT NULL,");
                strSql.Append("   `se_type` varchar(100) NOT NULL,");
                strSql.Append("   `se_time` varchar(32) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                strSql = new StringBuilder();
                // discard_project is dropped on every call, like user_info, so the CREATE that
                // follows in the same command always starts it empty.
                strSql.Append("Drop table IF EXISTS `discard_project`;");
                //创建discard_project表
                strSql.Append("  CREATE TABLE IF NOT EXISTS discard_project (  ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL ,");
                strSql.Append("  `proj_number` varchar(32) NOT NULL ,");
                strSql.Append("  `proj_name` varchar(20) DEFAULT NULL , ");
                strSql.Append("  `user_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `logo` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `create_time` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `proj_info` varchar(650) DEFAULT NULL , ");
                strSql.Append("  `status` char(1) DEFAULT NULL , ");
                strSql.Append("  `del_flag` char(1) DEFAULT '0',  ");
                strSql.Append("  `project_type` char(1) DEFAULT '2',  ");
                strSql.Append("  `proj_temp_type` varchar(10) DEFAULT NULL,  ");
                strSql.Append("  PRIMARY KEY (`proj_id`) )");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建search_tab表
                strSql = new StringBuilder();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `search_tab` (");
                // search_tab follows the search_record layout without the text column. ta_type is
                // required and ta_id is assigned by SQLite.
                strSql.Append("   `ta_id`  INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,");
                strSql.Append("   `ta_type` varchar(100) NOT NULL,");
                strSql.Append("   `ta_time` varchar(32) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                #region  //创建 sys_template表
                // The select only succeeds against an older sys_template that still has an
                // operate_num column. That table is dropped and the CREATE text is prepared. If
                // the select throws, because the table is missing or already lacks operate_num,
                // the catch prepares the same CREATE text. Either way the shared Execute below
                // runs it, and IF NOT EXISTS leaves a current table untouched.
                try
                {
                    strSql = new StringBuilder();
                    strSql.Append("select operate_num from sys_template");
                    SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                    //删除旧的sys_template表
                    strSql = new StringBuilder();
                    strSql.Append("Drop table IF EXISTS `sys_template`;");
                    SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                    strSql = new StringBuilder();
                    strSql.Append("CREATE TABLE IF NOT EXISTS `sys_template` ( ");
                    strSql.Append("  `template_id` INTEGER NOT NULL, ");
                    strSql.Append("  `name` varchar(255) NOT NULL ,  ");
                    strSql.Append("   PRIMARY KEY(`template_id`))  ");
                }
                catch (Exception)
                {
                    strSql = new StringBuilder();
                    strSql.Append("CREATE TABLE IF NOT EXISTS `sys_template` ( ");
                    strSql.Append("  `template_id` INTEGER NOT NULL, ");
                    strSql.Append("  `name` varchar(255) NOT NULL ,  ");
                    strSql.Append("   PRIMARY KEY(`template_id`))  ");
                }
                // This runs outside both branches and has no catch of its own. A failure here ends
                // the method through the outer catch, before the sync and log tables are created.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                #endregion

                #endregion

                #region 文件目录表

                //创建sync_file_folder第一环境数据
                strSql = new StringBuilder();
                // sync_file_folder and sync_file_project have identical columns. parent_Ids
                // defaults to the text '0' rather than NULL, so rows inserted without it still
                // hold a value.
                strSql.Append("  CREATE TABLE IF NOT EXISTS sync_file_folder(");
                strSql.Append(" id integer primary key autoincrement not null, ");
                strSql.Append("  `key` varchar(32) NOT NULL , ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL ,");
                strSql.Append("  `file_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `parent_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `type` char(1) DEFAULT NULL , ");
                strSql.Append("  `name` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `len_path` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `len_rev` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `size` varchar(20) DEFAULT NULL , ");
                strSql.Append("  `version` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `modify_time` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `hashcode` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `filePath` varchar(500) DEFAULT NULL , ");
                strSql.Append("  `parent_Ids` varchar(500) DEFAULT '0')");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建sync_file_project第一环境数据
                strSql = new StringBuilder();
                strSql.Append("  CREATE TABLE IF NOT EXISTS sync_file_project(");
                strSql.Append(" id integer primary key autoincrement not null, ");
                strSql.Append("  `key` varchar(32) NOT NULL , ");
                strSql.Append("  `pi_id` varchar(32) NOT NULL ,  ");
                strSql.Append("  `proj_id` varchar(32) NOT NULL ,");
                strSql.Append("  `file_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `parent_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `type` char(1) DEFAULT NULL , ");
                strSql.Append("  `name` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `len_path` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `len_rev` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `size` varchar(20) DEFAULT NULL , ");
                strSql.Append("  `version` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `modify_time` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `hashcode` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `filePath` varchar(500) DEFAULT NULL , ");
                strSql.Append("  `parent_Ids` varchar(500) DEFAULT '0')");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                // file_trans_log is created here without pi_id, proj_id, file_id, orgId, orgName,
                // userId or IsAddToRecordList. The ALTER blocks below add those columns, so this
                // CREATE must run before them for a new table to end up with the full set.
                strSql = new StringBuilder();
                strSql.Append("  CREATE TABLE IF NOT EXISTS file_trans_log(");
                strSql.Append("  `id` varchar(32) primary key NOT NULL, ");
                strSql.Append("  `pi_name` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `proj_name` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `parentname` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `filename` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `parentpath` varchar(255) DEFAULT NULL ,  ");
                strSql.Append("  `create_date` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `type` varchar(32) NOT NULL ,");
                strSql.Append("  `remark1` varchar(32) DEFAULT NULL ,");
                strSql.Append("  `remark2` varchar(32) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                #endregion             

                #region 上传日志

                strSql = new StringBuilder();

                strSql = new StringBuilder();
                // HasCompleted is declared tinyint(1), which SQLite treats as integer affinity.
                // Because it is NOT NULL with DEFAULT 0, a new upload row starts as not completed
                // unless a value is given.
                strSql.Append("  CREATE TABLE IF NOT EXISTS FileUploadInfo(");
                strSql.Append("  Id integer primary key autoincrement not null, ");
                strSql.Append("  `Md5` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `UploadId` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `UploadedFileSize` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `FilePath` varchar(128) DEFAULT NULL , ");
                strSql.Append("  `HasCompleted` tinyint(1) not null DEFAULT 0 , ");
                strSql.Append("  `CreateTime` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `UpdateTime` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `ObjectName` varchar(64)  DEFAULT NULL )");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //如果不存在proj_id和pi_id两个字段则添加
                try
                {
                    // Only pi_id is probed. If it is absent, the three ALTER statements run in one
                    // command. HasField also returns false when its own query throws. If any ALTER
                    // fails, for example because proj_id already exists, the empty catch absorbs
                    // the error and the method moves on to the next column group.
                    var hasField = HasField(db, "file_trans_log", "pi_id");
                    if (!hasField)
                    {
                        strSql = new StringBuilder();
                        strSql.Append("ALTER TABLE file_trans_log ADD COLUMN pi_id varchar(32) DEFAULT NULL;");
                        strSql.Append("ALTER TABLE file_trans_log ADD COLUMN proj_id varchar(32) DEFAULT NULL;");
                        strSql.Append("ALTER TABLE file_trans_log ADD COLUMN file_id varchar(32) DEFAULT NULL;");
                        SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                        strSql.Clear();
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    // Same pattern for the second group. orgId alone decides whether orgName and
                    // userId are added as well.
                    var hasField = HasField(db, "file_trans_log", "orgId");
                    if (!hasField)
                    {
                        strSql = new StringBuilder();
                        strSql.Append("ALTER TABLE file_trans_log ADD COLUMN orgId varchar(32) DEFAULT NULL;");
                        strSql.Append("ALTER TABLE file_trans_log ADD COLUMN orgName varchar(32) DEFAULT NULL;");
                        strSql.Append("ALTER TABLE file_trans_log ADD COLUMN userId varchar(32) DEFAULT NULL;");
                        SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                        strSql.Clear();
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    // This adds one column. IsAddToRecordList is text with a NULL default, so
                    // existing rows read as NULL after the ALTER.
                    var hasField = HasField(db, "file_trans_log", "IsAddToRecordList");
                    if (!hasField)
                    {
                        strSql = new StringBuilder();
                        strSql.Append("ALTER TABLE file_trans_log ADD COLUMN IsAddToRecordList varchar(32) DEFAULT NULL;");
                        SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                        strSql.Clear();
                    }
                }
                catch (Exception)
                {
                }

                //创建文件上传日志表 file_upload
                strSql = new StringBuilder();
                strSql.Append("  CREATE TABLE IF NOT EXISTS file_upload(");
                strSql.Append("  id integer primary key autoincrement not null, ");
                strSql.Append("  `hashcode` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `objectName` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `uploadId` varchar(64) DEFAULT NULL , ");
                strSql.Append("  `remark1` varchar(32) DEFAULT NULL ,");
                strSql.Append("  `remark2` varchar(32) DEFAULT NULL)");
                // file_upload has no unique constraint on hashcode or uploadId, so repeated
                // records for the same upload can coexist.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                #endregion

                //智慧云盘员工信息表
                strSql = new StringBuilder();
                // StaffInfo is rebuilt empty whenever its definition lacks phone. A table created
                // before that column existed therefore loses its stored staff rows.
                ret = GetHasField(db, "StaffInfo", "phone");
                if (!string.IsNullOrEmpty(ret))
                {
                    strSql.Append(ret);
                }
                strSql.Append("  CREATE TABLE IF NOT EXISTS StaffInfo(");
                strSql.Append("  `id` varchar(32) primary key NOT NULL , ");
                strSql.Append("  `acct_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `name` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `username` varchar(255) DEFAULT NULL , ");
                strSql.Append("  `company` varchar(500) DEFAULT NULL ,");
                strSql.Append("  `sex` varchar(10) DEFAULT NULL ,");
                strSql.Append("  `user_img` varchar(64) DEFAULT NULL ,");
                strSql.Append("  `area_id` varchar(64) DEFAULT NULL ,");
                strSql.Append("  `status` varchar(1) DEFAULT NULL ,");
                strSql.Append("  `offline_status` varchar(1) DEFAULT NULL ,");
                strSql.Append("  `del_flag` varchar(1) DEFAULT NULL ,");
                strSql.Append("  `nodeId` varchar(11) DEFAULT NULL ,");
                strSql.Append("  `nodeName` varchar(64) DEFAULT NULL,");
                strSql.Append("  `phone` varchar(32) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //邀请消息记录
                strSql = new StringBuilder();
                // msg_id is the key. type defaults to the literal given in the statement and
                // opera_status to '0', so a row saved without those fields still gets those
                // values.
                strSql.Append("  CREATE TABLE IF NOT EXISTS ProjInviteMsgInfo(");
                strSql.Append("  `msg_id` varchar(32) primary key NOT NULL , ");
                strSql.Append("  `pi_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `pi_name` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `proj_id` varchar(32) DEFAULT NULL , ");
                strSql.Append("  `proj_name` varchar(50) DEFAULT NULL , ");
                strSql.Append("  `send_id` varchar(32) DEFAULT NULL ,");
                strSql.Append("  `send_name` varchar(50) DEFAULT NULL ,");
                strSql.Append("  `accept_id` varchar(32) DEFAULT NULL ,");
                strSql.Append("  `type` varchar(32) DEFAULT 'inv_jion' ,");
                strSql.Append("  `send_time` varchar(50) DEFAULT NULL ,");
                strSql.Append("  `opera_status` varchar(1) DEFAULT '0')");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                #region 初始化新创建的表

                //创建project_member表
                strSql.Clear();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `project_member` (");
                strSql.Append("   `id`  INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,");
                strSql.Append("   `pi_id` varchar(32) NOT NULL,");
                strSql.Append("   `proj_id` varchar(32) DEFAULT NULL,");
                strSql.Append("   `user_id` varchar(32) DEFAULT NULL,");
                strSql.Append("   `role_id` varchar(32) DEFAULT NULL,");
                strSql.Append("   `status` char(1) DEFAULT NULL,");
                strSql.Append("   `call_time` varchar(32) DEFAULT NULL,");
                strSql.Append("   `join_time` varchar(32) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                //创建file_tran_continue表 文件操作继续
                strSql.Clear();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `file_tran_continue` (");
                strSql.Append("   `id`  INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,");
                strSql.Append("   `opertype` varchar(10) DEFAULT NULL,");
                strSql.Append("   `fileinfo` TEXT DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //检查ad_tip表是否存在pi_id和proj_id字段,没有则先删除
                strSql.Clear();
                // This probe selects both columns. If ad_tip is missing or lacks either one, the
                // select throws and the catch drops the table, so the CREATE below builds the
                // current layout. The drop inside the catch has no catch of its own.
                strSql.Append("select pi_id,proj_id from `ad_tip`");
                try
                {
                    SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                }
                catch (Exception)
                {
                    strSql.Clear();
                    strSql.Append("drop table IF EXISTS ad_tip");
                    SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                }

                //创建ad_tip表 活动提醒
                strSql.Clear();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `ad_tip` (");
                strSql.Append("   `key` varchar(20) DEFAULT NULL,");
                // pi_id and proj_id are declared varchar(10), but SQLite does not enforce the
                // length, so 32-character ids like those in other tables still fit.
                strSql.Append("   `pi_id` varchar(10) DEFAULT NULL,");
                strSql.Append("   `proj_id` varchar(10) DEFAULT NULL,");
                strSql.Append("   `status` char(1) DEFAULT NULL,");
                strSql.Append("   `tip_time` varchar(20) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());
                #endregion

                //创建user_disturb表
                strSql.Clear();

                strSql.Append("    CREATE TABLE IF NOT EXISTS `user_disturb` (");
                strSql.Append("   id integer primary key autoincrement not null, ");
                strSql.Append("   `user_id` varchar(32) DEFAULT NULL,");
                strSql.Append("   `disturb` char(1) DEFAULT NULL)");
                // user_disturb has no unique constraint on user_id, so one user can have several
                // disturb rows.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建login_record表
                strSql.Clear();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `login_record` (");
                strSql.Append("   `user_id` varchar(32) DEFAULT NULL,");
                strSql.Append("   `login_time` varchar(20) DEFAULT NULL)");
                // login_record has no key at all, so every login stored is a new row.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建person_statis_like表
                strSql.Clear();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `pers_statis_like` (");
                strSql.Append("    id integer primary key autoincrement not null,");
                strSql.Append("   `user_id` varchar(32) DEFAULT NULL,");
                strSql.Append("   `collect_date` varchar(20) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建skills_prompt表
                strSql.Clear();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `skills_prompt` (");
                strSql.Append("    `skills_id` INTEGER NOT NULL,");
                strSql.Append("    `skills_content` varchar(100) DEFAULT NULL)");
                // skills_id is NOT NULL but not a key, so duplicate ids are accepted.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建recent_enter_proj表
                strSql.Clear();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `recent_enter_proj` (");
                strSql.Append("    id integer primary key autoincrement not null,");
                strSql.Append("    `pi_id` varchar(32) DEFAULT NULL,");
                strSql.Append("    `proj_id` varchar(32) DEFAULT NULL,");
                strSql.Append("    `recent_time` varchar(20) DEFAULT NULL)");
                // recent_enter_proj keeps one row per insert. Nothing here removes older rows or
                // merges repeats of the same project.
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                //创建help_problem表
                strSql.Clear();
                strSql.Append("    CREATE TABLE IF NOT EXISTS `help_problem` (");
                // In SQLite only a column declared exactly INTEGER PRIMARY KEY becomes the rowid
                // alias. int(11) primary key is an ordinary unique key, so prob_id must always be
                // supplied.
                strSql.Append("    `prob_id` int(11) primary key NOT NULL,");
                strSql.Append("    `prob_title` varchar(1000) DEFAULT NULL,");
                strSql.Append("    `prob_reply` varchar(1000) DEFAULT NULL,");
                strSql.Append("    `prob_type` char(1) DEFAULT NULL,");
                strSql.Append("    `del_flag` char(1) DEFAULT NULL)");
                SqlMapper.Execute(db.DbConnecttion, strSql.ToString());

                #region 创建数据库索引

                //创建数据库索引

                //file_info表

                //注意以下索引如果增加表的字段数目，且无对应索引字段，
                //存在查询使用该索引字段的sql语句，会降低效率

                #region file_info表索引

                try
                {
                    // The index statements omit IF NOT EXISTS, so from the second run on SQLite
                    // reports that the index already exists. Each statement has its own empty
                    // catch, so one existing index does not stop the others. After file_info is
                    // rebuilt by the GetHasField path, these statements create the indexes again.
                    string index1 = "create index filepiid on file_info(pi_id);";
                    SqlMapper.Execute(db.DbConnecttion, index1);
                }
                catch (Exception)
                {
                }
                try
                {
                    // Queries that filter on pi_id and proj_id together can use this index.
                    // Because pi_id is its leftmost column, it can also serve lookups on pi_id
                    // alone.
                    string index2 = "create index piidprojidindex on file_info(pi_id,proj_id);";
                    SqlMapper.Execute(db.DbConnecttion, index2);
                }
                catch (Exception)
                {
                }

                try
                {
                    string index2 = "create index piidfidindex on file_info(pi_id,file_id);";
                    SqlMapper.Execute(db.DbConnecttion, index2);
                }
                catch (Exception)
                {
                }


                #endregion

                #region msg_cache表相关索引

                try
                {
                    // Index names share one namespace per database file. The msg_cache index on
                    // pi_id and proj_id below therefore needs a name distinct from the file_info
                    // one.
                    string index3 = "create index piiddatatypeindex on msg_cache(pi_id,data_type);";
                    SqlMapper.Execute(db.DbConnecttion, index3);
                }
                catch (Exception)
                {
                }
                try
                {
                    string index4 = "create index piidmsgidindex on msg_cache(pi_id,msg_id);";
                    SqlMapper.Execute(db.DbConnecttion, index4);
                }
                catch (Exception)
                {
                }
                try
                {
                    string index4 = "create index msgpiidprojidindex on msg_cache(pi_id,proj_id);";
                    SqlMapper.Execute(db.DbConnecttion, index4);
                }
                catch (Exception)
                {
                }
                #endregion

                #endregion

            }
            catch (Exception ex)
            {
                // Reached only from unguarded steps. Tables and indexes after the failing
                // statement are left for the next call to create.
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <param name="db"></param>
        public static void BackupCommonDataBase(DbBase db)
        {
            try
            {
                // Backups go to a BackUp folder under the application's startup directory, which
                // is created the first time it is needed.
                var bakPath = Alphaleonis.Win32.Filesystem.Path.Combine(Application.StartupPath, "BackUp");
                if (!Alphaleonis.Win32.Filesystem.Directory.Exists(bakPath))
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(bakPath);
                }
                //备份名称，每天一份
                var file = string.Format("DmsDataBase_{0}bak.db", DateTime.Now.ToString("yyyyMMdd"));
                // The file name carries the current date in yyyyMMdd form. At most one common
                // backup is made per calendar day, and later calls on the same day find the file
                // and do nothing.
                var path = Alphaleonis.Win32.Filesystem.Path.Combine(bakPath, file);
                //判断备份文件是否存在，不存在则新建
                if (!Alphaleonis.Win32.Filesystem.File.Exists(path))
                {
                    //备份表
                    var connectString = string.Format("Data Source={0};Initial Catalog=main;Integrated Security=True;Max Pool Size=10", path);
                    // The as cast yields null for a connection that is not a SQLiteConnection. The
                    // BackupDatabase call then throws into the catch, which logs it.
                    var connOld = db.DbConnecttion as System.Data.SQLite.SQLiteConnection;
                    var connNew = new System.Data.SQLite.SQLiteConnection(connectString);
                    // Opening the new connection creates the target database file at path before
                    // any page is copied.
                    connNew.Open();
                    // Copies the source's main schema into the target's main schema. -1 asks for
                    // all pages in one step, null means no progress callback, and 0 is the wait
                    // between retries.
                    connOld.BackupDatabase(connNew, "main", "main", -1, null, 0);
                    connNew.Close();
                    //删除备份文件夹中的其他文件，仅保留最新一个备份文件
                    var files = Alphaleonis.Win32.Filesystem.Directory.GetFiles(bakPath);
                    // Pruning only runs after a new backup has been written. It deletes every file
                    // in the folder whose path differs from today's, which leaves just today's
                    // copy. GetFiles lists files, so the userInfos subfolder used by the personal
                    // backup is not touched by this loop.
                    foreach (var str in files)
                    {
                        if (str != path)
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(str);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in creating the folder, copying or pruning is logged, and the caller
                // continues without a backup.
                Logger.Default.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// 备份数据库
        /// </summary>
        /// <param name="db"></param>
        public static void BackupPersonalDataBase(DbBase db)
        {
            try
            {
                var bakPath = Alphaleonis.Win32.Filesystem.Path.Combine(Application.StartupPath, "BackUp", "userInfos", FrmMain.GetInstance().main_loginName);
                if (!Alphaleonis.Win32.Filesystem.Directory.Exists(bakPath))
                {
                    Alphaleonis.Win32.Filesystem.Directory.CreateDirectory(bakPath);
                }
                //备份名称，每天一份
                var file = string.Format("{0}_{1}bak.db", FrmMain.GetInstance().main_userId, DateTime.Now.ToString("yyyyMMdd"));
                // The file name is the user id followed by the yyyyMMdd stamp. Each user folder
                // gets at most one backup per day, and a second call on the same day skips the
                // copy.
                var path = Alphaleonis.Win32.Filesystem.Path.Combine(bakPath, file);
                //判断备份文件是否存在，不存在则新建
                if (!Alphaleonis.Win32.Filesystem.File.Exists(path))
                {
                    //备份表
                    var connectString = string.Format("Data Source={0};Initial Catalog=main;Integrated Security=True;Max Pool Size=10", path);
                    var connOld = db.DbConnecttion as System.Data.SQLite.SQLiteConnection;
                    var connNew = new System.Data.SQLite.SQLiteConnection(connectString);
                    connNew.Open();
                    connOld.BackupDatabase(connNew, "main", "main", -1, null, 0);
                    connNew.Close();
                    //删除备份文件夹中的其他文件
                    var files = Alphaleonis.Win32.Filesystem.Directory.GetFiles(bakPath);
                    // Cleanup is limited to this user's folder. Backups of other users, and the
                    // common backups one level up, stay in place.
                    foreach (var str in files)
                    {
                        if (str != path)
                        {
                            Alphaleonis.Win32.Filesystem.File.Delete(str);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
            }
        }


        /// <summary>
        /// 数据库可用
        /// </summary>
        /// <param name="db"></param>
        public static bool DataBaseIsOK(DbBase db)
        {
            try
            {
                // The method returns true whenever this statement runs without throwing, whatever
                // it counts. A database that holds no tables still passes, and the check only
                // proves that the connection accepts queries.
                int result = SqlMapper.Execute(db.DbConnecttion, "SELECT count(name) FROM sqlite_master WHERE type='table' ORDER BY name", null);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Default.Error(ex.Message, ex);
                // The error is logged before false is returned, so every failed check leaves a log
                // entry.
                return false;
            }
        }

        /// <summary>
        /// 查看是否字段是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        private static string GetHasField(DbBase db, string tableName, string fields)
        {
            try
            {
                // With "id integer,filePath" the split gives two patterns. A single name gives
                // one, and each pattern must be found for the table to be kept.
                var fieldArray = fields.Split(',');
                bool hasField = true;
                foreach (var field in fieldArray)
                {
                    // Empty pieces, such as the one a trailing comma leaves, are skipped. Matched
                    // as %%, they would match any table.
                    if (field == null || field.Length <= 0)
                    {
                        continue;
                    }
                    //查询表是否有该字段
                    string sql = "select * from sqlite_master where type='table' and name=@tableName and [sql] like @field";
                    // The query looks for the table's row in sqlite_master whose stored CREATE
                    // text contains the field as a substring. SQLite's LIKE ignores case for ASCII
                    // letters, so phone and Phone count as the same. A missing table returns no
                    // row, which is treated the same as a missing field.
                    var result = SqlMapper.Query(db.DbConnecttion, sql, new { tableName = tableName, field = "%" + field + "%" });
                    if (result == null || result.Count() <= 0)
                    {
                        // The first missing pattern decides the result, so the remaining patterns
                        // are not queried.
                        hasField = false;
                        break;
                    }
                }
                // The table name is put into the text directly rather than bound, because SQL
                // identifiers cannot be parameters. Every caller here passes a fixed literal.
                if (!hasField)
                {
                    //删除表
                    return "Drop table IF EXISTS " + tableName + ";";
                }
            }
            catch (Exception)
            {
            }
            // Reached when all fields were found or when the lookup threw. Either way the caller
            // adds nothing, and CREATE IF NOT EXISTS leaves the table as it is.
            return "";
        }

        /// <summary>
        /// 查看是否字段是否存在
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private static bool HasField(DbBase db, string tableName, string field)
        {
            try
            {
                StringBuilder strSql = new StringBuilder();
                //查询表是否有该字段
                strSql.Append("select * from sqlite_master where type='table' and name=@tableName and [sql] like @field");
                // This is the same sqlite_master substring match as GetHasField, for one field,
                // with the same case-insensitive LIKE.
                var result = SqlMapper.Query(db.DbConnecttion, strSql.ToString(), new { tableName = tableName, field = "%" + field + "%" });

                // True means the stored CREATE text mentions the field. A column added later by
                // ALTER TABLE also counts, because SQLite updates the stored text when it adds the
                // column.
                return result != null && result.Count() > 0;
            }
            catch (Exception)
            {
                // A failed lookup reports the field as missing. The caller then tries its ALTER
                // and relies on its own catch if that fails.
                return false;
            }
        }

    }
}
