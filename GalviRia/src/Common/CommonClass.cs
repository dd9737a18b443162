/*
 * Static helpers for a WinForms client. They fill a TreeView from a flat list linked by parent
 * ids, and pick a bundled icon for a file extension. They load a user avatar, paint merged
 * DataGridView headers, and build grid columns from DataTable column names. They also shorten
 * strings, check or create a flag file, resize bitmaps and apply shared grid styles. The methods
 * keep no state between calls except the public static extension arrays, which getFileShowImage
 * reads.
 */
using PririVio.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TreeNode = System.Windows.Forms.TreeNode;
using GalviRia.Util;
using Newtonsoft.Json;

namespace GalviRia.Common
{
    /// <summary>
    /// 公共类
    /// </summary>
    public class CommonClass
    {
        #region 绑定树形目录

        /// <summary>
        /// 绑定树形结构
        /// </summary>
        /// <param name="tv"></param>
        /// <param name="list"></param>
        public static void BindTreeView(TreeView tv, List<TreeViewTemplate> list)
        {

            // Clearing first means a second call rebuilds the tree instead of appending to the old
            // nodes.
            if (tv != null)
            {
                tv.Nodes.Clear(); //先清空树节点
            }
            // A null or empty list leaves the tree cleared and empty.
            if (list != null && list.Count > 0)
            {
                //先找根节点
                var rootList = list.Where(p => p.Parent_id == "root").ToList();

                // Only items whose Parent_id is exactly "root" become top-level nodes, and each
                // root's subtree is built before the next root is added. An item whose Parent_id
                // matches neither "root" nor any Template_id is never shown.
                foreach (var root in rootList)
                {
                    //声明根节点
                    TreeNode rootNode = new TreeNode();
                    // Template_id goes into Tag because BindChildNodes finds children by comparing
                    // their Parent_id with Tag.ToString().
                    rootNode.Tag = root.Template_id;
                    rootNode.Text = root.Name;

                    tv.Nodes.Add(rootNode);

                    // Depth-first build: with A (root), B (parent A) and C (parent B), A gets B,
                    // and B gets C in the nested call.
                    BindChildNodes(rootNode, list);
                }
            }
        }

        /// <summary>
        /// 绑定树子节点
        /// </summary>
        /// <param name="fNode"></param>
        /// <param name="list"></param>
        public static void BindChildNodes(TreeNode fNode, List<TreeViewTemplate> list)
        {
            // Each call scans the whole list for items whose Parent_id equals this node's Tag, so
            // every level costs a full pass over the list.
            if (list != null && list.Count > 0)
            {
                //找节点的子节点
                var childList = list.Where(p => p.Parent_id == fNode.Tag.ToString()).ToList();

                foreach (var child in childList)
                {
                    //声明子节点
                    TreeNode childNode = new TreeNode();
                    // The child's Template_id becomes its Tag, so the recursive call below can
                    // find the child's own children.
                    childNode.Tag = child.Template_id;
                    childNode.Text = child.Name;

                    fNode.Nodes.Add(childNode);

                    // Recursion ends on a node that no item names as its parent, because its
                    // childList is empty.
                    BindChildNodes(childNode, list);
                }
            }
        }
        #endregion 绑定树形目录

        #region 文件类型各文件显示的图片
        /// <summary>
        /// These extension lists are joined with commas and searched in getFileShowImage, so every
        /// entry should keep its leading dot and lowercase form.
        /// </summary>
        public static string[] DocType = { ".doc", ".docx", ".rtf" };//word文档
        public static string[] ExcelType = { ".xls", ".xlsx", ".excel" };//excel文档
        public static string[] PPtType = { ".ppt", ".pptx", ".pps", ".ppsx", ".ppsm"};//PPT文档
        public static string[] TxtType = { ".txt" };//文本文档
        public static string[] ZipType = { ".zip", ".rar" };//压缩文件
        public static string[] ImageType = { ".jpg", ".jpeg", ".gif", ".bmp", ".png" };//图像文件
        public static string[] VideoType = { ".wmv", ".avi", ".dat", ".asf", ".rm",".rmvb", ".mpg", ".mpeg",
            ".mkv", ".dvix", ".dv", ".flv", ".mov",".mp4", ".qt", ".smil",".swf", ".wmv", ".3gp" };//视频文件
        public static string[] Mp3Type = { ".mp3", ".wav", ".wma", ".mid" };//音乐文件
        public static string[] PdfType = { ".pdf" };//pdf文件
        public static string[] PsdType = { ".psd" };//psd文件
        public static string[] AiType = { ".ai" };//ai文件
        public static string[] InddType = { ".indd" };//indd文件
        public static string[] TiffType = { ".tif", ".tiff" };//tiff文件

        /// <summary>
        /// Maps an extension to an icon bitmap. Each list is joined into one comma-separated string
        /// and searched for doctype as a substring, so the match is not exact. The lists are tried
        /// in the order below and the first hit wins.
        /// </summary>
        public static System.Drawing.Bitmap getFileShowImage(string doctype)
        {
            // Null or empty input becomes "other", which appears in none of the lists, so it falls
            // through to the generic icon.
            if (doctype == "" || doctype == null) { doctype = "other"; }
            // Lowercasing lets ".DOCX" match ".docx", since the lists are all lowercase.
            doctype = doctype.ToLower();
            // Substring matching means input need not be a whole extension: "x" returns the word
            // icon, because the joined ".doc,.docx,.rtf" contains it.
            if (String.Join(",", DocType).IndexOf(doctype) >= 0) { return Properties.Resources.file_word; }//word
            if (String.Join(",", ExcelType).IndexOf(doctype) >= 0) { return Properties.Resources.file_excel; }//excel
            if (String.Join(",", PPtType).IndexOf(doctype) >= 0) { return Properties.Resources.file_ppt; }//ppt
            if (String.Join(",", TxtType).IndexOf(doctype) >= 0) { return Properties.Resources.file_txt; }//txt
            if (String.Join(",", ZipType).IndexOf(doctype) >= 0) { return Properties.Resources.file_rar; }//rar， zip
            if (String.Join(",", ImageType).IndexOf(doctype) >= 0) { return Properties.Resources.file_picture; }//图片
            if (String.Join(",", VideoType).IndexOf(doctype) >= 0) { return Properties.Resources.file_video; }//视频
            if (String.Join(",", Mp3Type).IndexOf(doctype) >= 0) { return Properties.Resources.file_music; }//音乐
            if (String.Join(",", PdfType).IndexOf(doctype) >= 0) { return Properties.Resources.file_pdf; }//pdf
            if (String.Join(",", PsdType).IndexOf(doctype) >= 0) { return Properties.Resources.psd; }//psd图片
            if (String.Join(",", AiType).IndexOf(doctype) >= 0) { return Properties.Resources.ai; }//ai图片
            if (String.Join(",", InddType).IndexOf(doctype) >= 0) { return Properties.Resources.indd; }//indd图片
            if (String.Join(",", TiffType).IndexOf(doctype) >= 0) { return Properties.Resources.tiff; }//tiff图片
            // Reached only when no list string contains doctype.
            return Properties.Resources.file_others; //其他图片
        }
        #endregion 文件类型各文件显示的图片
        #region 用户头像
        /// <summary>
        /// Returns an avatar bitmap, or null. A non-empty userImg is loaded from disk only if it
        /// contains ConstOperation.userimg; otherwise the result stays null. An empty or null
        /// userImg gives a bundled image chosen by ToolUtils.IsWoman(Sex).
        /// </summary>
        public static System.Drawing.Bitmap GetUserImg(string userImg, string Sex)
        {
            System.Drawing.Bitmap result = null;
            try
            {
                //1、先判断本地是否有已经下载好的图片
                if (!string.IsNullOrEmpty(userImg))
                {
                    // A non-empty value without the marker returns null instead of falling back to
                    // the gender image.
                    if (userImg.IndexOf(ConstOperation.userimg) >= 0)//本地存在
                    {
                        // Everything before the first occurrence of ConstOperation.userimg is
                        // dropped, so the path used starts at that marker.
                        var tempUserImg = userImg.Substring(userImg.IndexOf(ConstOperation.userimg));
                        // A Bitmap built from a file keeps that file open while the bitmap lives,
                        // and a missing or unreadable file throws into the catch below.
                        result = new System.Drawing.Bitmap(tempUserImg);
                    }

                }
                else
                {
                    //根据性别确定
                    if (Util.ToolUtils.IsWoman(Sex))
                        result = Properties.Resources.woman38;
                    else
                        result = Properties.Resources.man38;

                }
            }
            catch (Exception)
            {
                // Only the serialized login user info is logged, not the exception itself, and the
                // caller gets null.
                PririVio.SeqNlog.Logger.Default.Error(JsonConvert.SerializeObject(Global.loginout.data.userinfo), new object[0]);
                result = null;
            }
            return result;
        }
        #endregion 用户头像

        #region Datagridview公共类方法

        /// <summary>
        ///  覆盖单元格背景色
        /// </summary>
        /// <param name="dgv"></param>
        public static void MeragHeader(DataGridView dgv, int begin, int end, PaintEventArgs e, string name = "", StringAlignment alignment = StringAlignment.Center)
        {
            // Meant to be called from a header Paint handler with its PaintEventArgs. It paints
            // columns begin through end of the header row as one block, then draws name over it if
            // given. Any exception is swallowed, so a bad column index just paints nothing.
            try
            {
                //取出当前开始列的rectangle
                Rectangle rect = dgv.GetCellDisplayRectangle(begin, -1, true);
                //计算所有需要合并列的宽度和
                int width = 0;
                // Row index -1 addresses the column header row. Widths of columns begin+1..end are
                // added to the begin cell's width; if end <= begin, the loop does not run and only
                // the begin cell is covered. Example: widths 100, 80, 60 for begin=2, end=4 give
                // width 100 + 140 - 2 = 238.
                for (int i = begin + 1; i <= end; i++)
                {
                    width += dgv.GetCellDisplayRectangle(i, -1, true).Width;
                }
                //微调坐标值
                rect.X += 1;
                // The 1-pixel inset on each side keeps the header's outer borders visible around
                // the filled block.
                rect.Y += 1;
                //求出需要合并的宽度
                rect.Width = rect.Width + width - 2;
                rect.Height = rect.Height - 2;

                //填充单元格背景时，不要直接用Column.HeaderCell.Style.BackColor，这时不能设置透明色。
                //所以有时会不成功。使用DataGridView.ColumnHeaderDefaultCellStyle。这样做更规范化。
                e.Graphics.FillRectangle(new SolidBrush(dgv.ColumnHeadersDefaultCellStyle.BackColor), rect);
                // Text is drawn only for a non-empty name. Horizontal placement comes from
                // alignment, while the vertical placement is always centered.
                if (!string.IsNullOrEmpty(name))
                {//绘制文字
                    System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
                    sf.Alignment = alignment;
                    sf.LineAlignment = StringAlignment.Center;//设置同一默认垂直居中
                    e.Graphics.DrawString(name, dgv.ColumnHeadersDefaultCellStyle.Font, new SolidBrush(dgv.ColumnHeadersDefaultCellStyle.ForeColor), rect, sf);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Datagridview公共类方法
        #region 群人员
        /// <summary>
        /// 群人员datagridview中的列集
        /// </summary>
        /// <param name="dataGridView"></param>
        /// <param name="dt"></param>
        /// <param name="roles"></param> 
        public static void SetGridView(DataGridView dataGridView, DataTable dt, List<Role_info> roles)
        {
            // Columns are built only when auto-generation is off and the grid has none yet, so
            // repeated calls only re-hide user_id and reset the style. Each dt column must start
            // with one of the prefixes checked below, because column1 is set only inside those
            // branches. StartsWith means "name_x" is treated like "name".
            if (!dataGridView.AutoGenerateColumns && dataGridView.Columns.Count == 0)
                foreach (DataColumn column in dt.Columns)
                {
                    string cName = column.ColumnName;
                    DataGridViewColumn column1 = null;
                    // The user_id column keeps the default width because it is hidden after the
                    // loop.
                    if (cName.StartsWith("user_id"))
                    {
                        column1 = new DataGridViewTextBoxColumn();
                    }
                    else if (cName.StartsWith("name"))
                    {
                        column1 = new DataGridViewTextBoxColumn();
                        column1.Width = 197;
                        column1.DefaultCellStyle.Padding = new Padding(8, 0, 0, 0);
                    }

                    else if (cName.StartsWith("role_name"))
                    {
                        // The role cell value is a role_name string, matched against the role_name
                        // property of the items in roles for both display and value.
                        // DisplayStyle.Nothing hides the drop-down button, and ReadOnly below
                        // makes the column display-only.
                        column1 = new DataGridViewComboBoxColumn();
                        column1.Width = 120;
                        BindingSource cboBindingSource = new BindingSource();//绑定对象
                        cboBindingSource.DataSource = roles;
                        column1.ValueType = typeof(string); //设置对应的值类型

                        //下拉数据源
                        ((DataGridViewComboBoxColumn)column1).DisplayMember = "role_name";
                        ((DataGridViewComboBoxColumn)column1).ValueMember = "role_name";
                        ((DataGridViewComboBoxColumn)column1).DataSource = cboBindingSource;
                        ((DataGridViewComboBoxColumn)column1).DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                        ((DataGridViewComboBoxColumn)column1).FlatStyle = FlatStyle.Popup;
                        ((DataGridViewComboBoxColumn)column1).DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        ((DataGridViewComboBoxColumn)column1).DefaultCellStyle.Padding = new Padding(0, 0, 0, 0);

                    }
                    else if (cName.StartsWith("status"))
                    {
                        column1 = new DataGridViewTextBoxColumn();
                        column1.Width = 80;
                        column1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    }
                    else if (cName.StartsWith("img"))
                    {
                        column1 = new DataGridViewImageColumn();
                        column1.Width = 35;
                        column1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        // A null NullValue makes empty image cells draw nothing instead of the
                        // image column's default error image.
                        column1.DefaultCellStyle.NullValue = null;//设置单元格的主体内容
                    }

                    // Every built column is read-only, whatever its type.
                    column1.ReadOnly = true;
                    column1.Name = cName;
                    column1.DataPropertyName = cName;
                    dataGridView.Columns.Add(column1);
                }
            // The grid must hold a column named exactly "user_id", or this indexer yields no
            // column and the call fails.
            dataGridView.Columns["user_id"].Visible = false;
            // Replaces the whole default style: only the text and selection colors are set, and
            // all other style properties fall back to defaults.
            dataGridView.DefaultCellStyle = new DataGridViewCellStyle(new DataGridViewCellStyle() { ForeColor = Color.FromArgb(90, 99, 120), SelectionBackColor = Color.FromArgb(234, 245, 255), SelectionForeColor = Color.FromArgb(90, 99, 120) });

        }
        /// <summary>
        /// 群人员datagridview中的列集
        /// </summary>
        /// <param name="dataGridView"></param>
        /// <param name="dt"></param>
        public static void SetGridView(DataGridView dataGridView, DataTable dt)
        {
            // Same build-once rule and prefix precondition as the overload above, but for a grid
            // with a checkbox column and no role column.
            if (!dataGridView.AutoGenerateColumns && dataGridView.Columns.Count == 0)
                foreach (DataColumn column in dt.Columns)
                {
                    string cName = column.ColumnName;
                    DataGridViewColumn column1 = null;
                    if (cName.StartsWith("user_id"))
                    {
                        column1 = new DataGridViewTextBoxColumn();
                    }

                    else if (cName.StartsWith("checkbox"))
                    {
                        // The checkbox column is also set read-only below, so its cells cannot be
                        // toggled by clicking in the grid.
                        column1 = new DataGridViewCheckBoxColumn();
                        column1.Width = 25;
                        column1.DefaultCellStyle.NullValue = null;
                    }


                    else if (cName.StartsWith("name"))
                    {
                        column1 = new DataGridViewTextBoxColumn();
                        column1.Width = 146;
                    }
                    else if (cName.StartsWith("img"))
                    {
                        column1 = new DataGridViewImageColumn();
                        column1.Width = 35;
                        column1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                        column1.DefaultCellStyle.NullValue = null;//设置单元格的主体内容
                    }
                    else if (cName.StartsWith("pi_id"))
                    {
                        // The pi_id column is hidden here when it is built, while user_id is
                        // hidden after the loop.
                        column1 = new DataGridViewTextBoxColumn();
                        column1.Width = 35;
                        column1.Visible = false;
                    }
                    column1.ReadOnly = true;
                    column1.Name = cName;
                    column1.DataPropertyName = cName;
                    dataGridView.Columns.Add(column1);
                }
            // As above, a column named "user_id" must exist in the grid.
            dataGridView.Columns["user_id"].Visible = false;
            dataGridView.DefaultCellStyle = new DataGridViewCellStyle(new DataGridViewCellStyle() { ForeColor = Color.FromArgb(90, 99, 120), SelectionBackColor = Color.FromArgb(234, 245, 255), SelectionForeColor = Color.FromArgb(90, 99, 120) });
        }
        #endregion 群人员
        /// <summary>
        /// 邮箱截取
        /// </summary>
        /// <param name="Email"></param>
        /// <returns></returns>
        public static string GetEmail(string Email)
        {
            // Shortens an email to at most 32 characters with "...". Null or empty gives "", and
            // 32 characters or fewer is returned unchanged.
            string result = string.Empty;
            if (!string.IsNullOrEmpty(Email))
            {
                if (Email.Length > 32)
                {
                    int at = Email.IndexOf("@");
                    // Without "@", or when the part from "@" on is longer than 29, the first 29
                    // characters plus "..." are kept, for 32 in total.
                    if (at < 0 || Email.Length - at > 32 - 3)
                    {
                        result = Email.Substring(0, 32 - 3) + "...";
                    }
                    else
                    {
                        // Otherwise the part from "@" is kept whole and the part before it is cut.
                        // Example: a 42-character address whose "@" part has 12 characters keeps
                        // 32 - 12 - 3 = 17 leading characters, then "...", then those 12.
                        var result2 = Email.Substring(at);
                        var result3 = Email.Substring(0, 32 - result2.Length - 3);
                        result = result3 + "..." + result2;
                    }
                }
                else
                    result = Email;
            }
            return result;
        }

        /// <summary>
        /// 长度截取
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetSubstring(string value, int Length)
        {
            // Cuts value to at most Length characters, without an ellipsis: ("abcdef", 4) gives
            // "abcd". Null or empty gives "".
            string result = string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length > Length)
                    result = value.Substring(0, Length);
                else
                    result = value;
            }
            return result;

        }

        /// <summary>
        /// Reports whether the elangshen.ad file exists at the path built by Global.getPath.
        /// createElangshenFlag makes this return true afterwards.
        /// </summary>
        public static bool IsExistElangshenAd()
        {
            var filepath = Global.getPath("elangshen.ad");
            var exists = Alphaleonis.Win32.Filesystem.File.Exists(filepath);
            return exists;
        }

        public static void createElangshenFlag()
        {
            // Uses the same Global.getPath("elangshen.ad") path that IsExistElangshenAd checks.
            var filepath = Global.getPath("elangshen.ad");
            var exists = Alphaleonis.Win32.Filesystem.File.Exists(filepath);
            if (!exists)
            {
                // AppendAllText creates the file, and the existence check above keeps the text
                // from being appended again on later calls.
                Alphaleonis.Win32.Filesystem.File.AppendAllText(filepath, "elangshen.ad");
            }
        }

        /// <summary>
        /// 按比例获取缩略图
        /// </summary>
        /// <param name="bmp"></param>
        /// <param name="factory"></param>
        /// <param name="showBorder"></param>
        /// <returns></returns>
        public static Bitmap KiResizeImage(Bitmap bmp, double factory, bool showBorder = false)
        {
            // Scales both sides by factory; null input gives null.
            if (bmp == null)
                return null;

            if (factory == 1)
            {
                // A factor of exactly 1 returns the same Bitmap object, not a copy, so disposing
                // the result disposes the input too.
                return bmp;
            }
            else
            {
                // Convert.ToInt32 rounds halves to even: a 101-pixel width at 0.5 gives 50.5,
                // which becomes 50. A factor of 0 gives a 0-size bitmap, which fails in the
                // overload below and returns null.
                int newW = Convert.ToInt32(bmp.Width * factory);
                int newH = Convert.ToInt32(bmp.Height * factory);
                return KiResizeImage(bmp, newW, newH);
            }
        }

        /// <summary>
        /// 按 大小生成缩略图
        /// </summary>
        /// <param name="bmp">原始 Bitmap</param>
        /// <param name="newW">新的宽度</param>
        /// <param name="newH">新的高度</param>
        /// <returns></returns>
        public static Bitmap KiResizeImage(Bitmap bmp, int newW, int newH)
        {
            // Stretches the whole source to exactly newW by newH, so the aspect ratio is kept only
            // if the caller keeps it. Null input or any failure, such as a size of zero, returns
            // null.
            if (bmp == null)
                return null;
            try
            {
                Bitmap b = new Bitmap(newW, newH);
                Graphics g = Graphics.FromImage(b);
                // 插值算法的质量
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // The source rectangle covers the full bitmap in pixels, so nothing is cropped.
                g.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                g.Dispose();
                return b;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Rescales a grid with at least eight columns and leaves column 0 untouched. Columns 1, 2
        /// and 4-7 get fixed widths times scale, and column 3 gets the rest of the grid width.
        /// </summary>
        public static void SetWidth(DataGridView dgv, double scale)
        {
            int width = dgv.Width;

            int n1, n2, n3, n4, n5, n6, n7, n8;
            dgv.Columns[1].Width = n1 = Convert.ToInt32(35 * scale);
            dgv.Columns[2].Width = n2 = Convert.ToInt32(35 * scale);
            dgv.Columns[4].Width = n4 = Convert.ToInt32(120 * scale);
            dgv.Columns[5].Width = n5 = Convert.ToInt32(80 * scale);
            dgv.Columns[6].Width = n6 = Convert.ToInt32(50 * scale);
            dgv.Columns[7].Width = n7 = Convert.ToInt32(50 * scale);
            // 16 pixels are held back when not every row is fully displayed. Example at scale 1
            // with a 700-pixel grid: fixed widths sum to 35+35+120+80+50+50 = 370, so column 3
            // gets 330, or 314 when rows are hidden.
            n8 = (dgv.DisplayedRowCount(false) == dgv.RowCount) ? 0 : 16;
            dgv.Columns[3].Width = width - (n1 + n2 + n4 + n5 + n6 + n7) - n8;
            // This overrides any fixed header height set earlier, such as the 46 from
            // SetDataGridViewStyle.
            dgv.ColumnHeadersHeight = Convert.ToInt32(46 * scale);
        }
        public static void SetGridViewEx(DataGridView dataGridView, DataTable dt, List<Role_info> roles)
        {
            // Builds columns only once, on a grid with auto-generation off and no columns. W adds
            // up the fixed widths so the name column can take what remains after the loop.
            if (dataGridView.AutoGenerateColumns || dataGridView.Columns.Count > 0)
                return;
            int W = 0;
            foreach (DataColumn column in dt.Columns)
            {
                string cName = column.ColumnName;
                DataGridViewColumn column1 = null;
                if (cName.StartsWith("user_id"))
                {
                    column1 = new DataGridViewTextBoxColumn();
                }
                else if (cName.Equals("imgServer"))
                {
                    column1 = new DataGridViewImageColumn();
                    column1.HeaderText = "";
                    column1.SortMode = DataGridViewColumnSortMode.NotSortable;
                    column1.Width = 35;
                    W += 35;
                    column1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    column1.DefaultCellStyle.NullValue = null;//设置单元格的主体内容
                }
                else if (cName.StartsWith("imgSex"))
                {
                    column1 = new DataGridViewImageColumn();
                    column1.HeaderText = "";
                    column1.SortMode = DataGridViewColumnSortMode.NotSortable;
                    column1.Width = 35;
                    W += 35;
                    column1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    column1.DefaultCellStyle.NullValue = null;//设置单元格的主体内容
                }
                else if (cName.StartsWith("name"))
                {
                    column1 = new DataGridViewTextBoxColumn();
                    column1.HeaderText = "姓名";
                    column1.SortMode = DataGridViewColumnSortMode.NotSortable;
                    // This width and FillWeight are overridden at the end, where name gets the
                    // grid width minus W.
                    column1.Width = 220;
                    column1.FillWeight = 100f;
                    column1.DefaultCellStyle.Padding = new Padding(8, 0, 0, 0);
                }
                else if (cName.StartsWith("role_name"))
                {
                    column1 = new DataGridViewComboBoxColumn();
                    column1.HeaderText = "角色";
                    column1.Width = 120;
                    W += 120;
                    column1.SortMode = DataGridViewColumnSortMode.NotSortable;
                    column1.ReadOnly = true;
                    BindingSource cboBindingSource = new BindingSource();//绑定对象
                    cboBindingSource.DataSource = roles;
                    column1.ValueType = typeof(string); //设置对应的值类型

                    //下拉数据源
                    ((DataGridViewComboBoxColumn)column1).DisplayMember = "role_name";
                    ((DataGridViewComboBoxColumn)column1).ValueMember = "role_name";
                    ((DataGridViewComboBoxColumn)column1).DataSource = cboBindingSource;
                    ((DataGridViewComboBoxColumn)column1).DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                    ((DataGridViewComboBoxColumn)column1).FlatStyle = FlatStyle.Popup;
                    ((DataGridViewComboBoxColumn)column1).DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    ((DataGridViewComboBoxColumn)column1).DefaultCellStyle.Padding = new Padding(0, 0, 0, 0);
                }
                else if (cName.StartsWith("status"))
                {
                    column1 = new DataGridViewTextBoxColumn();
                    column1.SortMode = DataGridViewColumnSortMode.NotSortable;
                    column1.HeaderText = "邀请状态";
                    column1.Width = 80;
                    W += 80;
                    column1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                }
                else if (cName.Equals("imgEdit"))
                {
                    column1 = new DataGridViewImageColumn();
                    column1.SortMode = DataGridViewColumnSortMode.NotSortable;
                    column1.HeaderText = "";
                    column1.Width = 50;
                    W += 50;
                    column1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    column1.DefaultCellStyle.NullValue = null;//设置单元格的主体内容
                }
                else if (cName.Equals("imgDelete"))
                {
                    column1 = new DataGridViewImageColumn();
                    column1.SortMode = DataGridViewColumnSortMode.NotSortable;
                    column1.HeaderText = "";
                    column1.Width = 50;
                    W += 50;
                    column1.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    column1.DefaultCellStyle.NullValue = null;//设置单元格的主体内容
                }
                else if (cName.Equals("flag"))
                {
                    column1 = new DataGridViewTextBoxColumn();
                }
                column1.ReadOnly = true;
                column1.Name = cName;
                column1.DataPropertyName = cName;
                dataGridView.Columns.Add(column1);
            }
            // The grid must contain columns named exactly "user_id", "flag" and "name", or these
            // indexers fail. Hidden columns are left out of W.
            dataGridView.Columns["user_id"].Visible = false;
            dataGridView.Columns["flag"].Visible = false;
            dataGridView.DefaultCellStyle = new DataGridViewCellStyle(new DataGridViewCellStyle() { ForeColor = Color.FromArgb(90, 99, 120), SelectionBackColor = Color.FromArgb(234, 245, 255), SelectionForeColor = Color.FromArgb(90, 99, 120) });
            // Example: with all six fixed-width columns, W = 35+35+120+80+50+50 = 370, so a
            // 600-pixel grid gives name 230. The result can be negative if the grid is narrower
            // than W.
            dataGridView.Columns["name"].Width = dataGridView.Width - W;
        }

        #region Datagridview公共类方法
        /// <summary>
        /// 通知公共 样式
        /// </summary>
        public static DataGridViewCellStyle RowsDefaultCellStyle()
        {
            // Each call returns a new style and a new Font, so grids styled with it share no style
            // instance.
            DataGridViewCellStyle RowsDefaultCellStyle_dg = new DataGridViewCellStyle();
            RowsDefaultCellStyle_dg.BackColor = System.Drawing.Color.FromArgb(247, 249, 253);
            RowsDefaultCellStyle_dg.Font = new System.Drawing.Font("微软雅黑", 11F);
            return RowsDefaultCellStyle_dg;

        }

        /// <summary>
        /// 通知公共 默认 样式
        /// </summary>
        public static DataGridViewCellStyle DefaultCellStyle()
        {
            // Text and selection colors match the inline styles set by the SetGridView methods,
            // and WrapMode False keeps each cell on one line.
            DataGridViewCellStyle DefaultCellStyle_dg = new DataGridViewCellStyle();
            DefaultCellStyle_dg.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DefaultCellStyle_dg.BackColor = System.Drawing.Color.FromArgb(247, 249, 253);
            DefaultCellStyle_dg.Font = new System.Drawing.Font("微软雅黑", 11F);
            DefaultCellStyle_dg.ForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            DefaultCellStyle_dg.SelectionBackColor = System.Drawing.Color.FromArgb(234, 245, 255);
            DefaultCellStyle_dg.SelectionForeColor = System.Drawing.Color.FromArgb(90, 99, 120);
            DefaultCellStyle_dg.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            return DefaultCellStyle_dg;

        }

        /// <summary>
        /// 通知公共 样式
        /// </summary>
        public static DataGridViewCellStyle ColumnHeadersDefaultCellStyle()
        {
            // Unlike the row styles, header text may wrap and selection uses system highlight
            // colors.
            DataGridViewCellStyle ColumnHeadersDefaultCellStyle_dg = new DataGridViewCellStyle();
            ColumnHeadersDefaultCellStyle_dg.Alignment = DataGridViewContentAlignment.MiddleLeft;
            ColumnHeadersDefaultCellStyle_dg.BackColor = System.Drawing.Color.FromArgb(247, 249, 253);
            ColumnHeadersDefaultCellStyle_dg.Font = new System.Drawing.Font("微软雅黑", 11F);
            ColumnHeadersDefaultCellStyle_dg.ForeColor = System.Drawing.SystemColors.WindowText;
            ColumnHeadersDefaultCellStyle_dg.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            ColumnHeadersDefaultCellStyle_dg.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            ColumnHeadersDefaultCellStyle_dg.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            return ColumnHeadersDefaultCellStyle_dg;

        }

        /// <summary>
        /// 通知公共 样式
        /// </summary>
        /// <param name="dgv"></param>
        public static void SetDataGridViewStyle(DataGridView dgv)
        {
            // Header colors take effect only because EnableHeadersVisualStyles is set false below,
            // since visual styles otherwise draw the headers. The header height stays at 46
            // because resizing is disabled, until SetWidth changes it.
            dgv.ColumnHeadersDefaultCellStyle = CommonClass.ColumnHeadersDefaultCellStyle();
            dgv.DefaultCellStyle = CommonClass.DefaultCellStyle();
            dgv.RowsDefaultCellStyle = CommonClass.RowsDefaultCellStyle();
            dgv.ColumnHeadersHeight = 46;
            dgv.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.EnableHeadersVisualStyles = false;
            // The row template affects only rows added after this call, so it must run before the
            // grid is filled.
            dgv.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(247, 249, 253);
            dgv.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("微软雅黑", 11F);
            dgv.RowTemplate.Height = 30;
            dgv.GridColor = System.Drawing.Color.FromArgb(228, 228, 228);
        }
        #endregion Datagridview公共类方法
    }
}
