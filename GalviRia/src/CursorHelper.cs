/*
 * Builds scaled copies of Windows Forms cursors by finding a matching .cur file on disk and
 * loading it through Win32 LoadImage at a multiple of the system cursor size. CursorNew maps the
 * cursor to a file name with CursorFileConvert, then GetCursorFile searches the startup "Cursors1"
 * folder before the system drive's Windows\Cursors folder. The loaded handle is written into a new
 * Cursor's "handle" field by reflection. When factor is exactly 1 or no file is found, the caller
 * gets back the cursor it passed in.
 */
using System;
using System.Windows.Forms;

namespace GalviRia
{
    public class CursorHelper
    {
        /// <summary>
        /// 从ico文件加载Cursor
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <returns>Cursor Handle</returns>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "LoadCursorFromFile")]
        public static extern IntPtr LoadCursorFromFile(string fileName);

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "LoadImage", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern IntPtr LoadImage(IntPtr hinst, string name, uint type, int cx, int cy, uint fuLoad);

        /// <summary>
        /// 根据 cursor 生成指定比例的光标对象
        /// </summary>
        /// <param name="cursor">光标对象</param>
        /// <param name="factor">改变比例</param>
        /// <returns>生成指定比例的光标对象</returns>
        public System.Windows.Forms.Cursor CursorNew(System.Windows.Forms.Cursor cursor, double factor = 1.0f)
        {
            // Exact comparison, so any other factor such as 1.5 goes through the file lookup.
            if (factor == 1.0f)
            {
                // 如果等于1 ，直接返回 
                return cursor;
            }
            else
            {
                // 创建新的光标
                System.Windows.Forms.Cursor newCursor = new System.Windows.Forms.Cursor(System.Windows.Forms.Cursor.Current.Handle);
                // 从光标对象中获取光标文件信息
                string cursorFile = GetCursorFile(cursor);
                if (string.IsNullOrEmpty(cursorFile))
                {
                    // No file found: the original cursor is returned and the Cursor built from
                    // Cursor.Current is simply dropped.
                    return cursor;
                }
                //光标文件信息转换为光标的句柄
                IntPtr hNewCursor = LoadImage(IntPtr.Zero, cursorFile, 2 /* IMAGE_CURSOR */, (int)(SystemInformation.CursorSize.Width * factor), (int)(SystemInformation.CursorSize.Height * factor), 0x10 /* LR_LOADFROMFILE */);  // 所有的光标都在目录: c:\windows\cursors\
                //修改新建的光标对象的句柄
                newCursor.GetType().InvokeMember("handle", System.Reflection.BindingFlags.SetField | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, newCursor, new object[] { hNewCursor });
                // The size is the system cursor size times factor, truncated to int; a 32x32
                // system size with factor 1.5 asks LoadImage for 48x48.
                return newCursor;
            }
        }

        /// <summary>
        /// 根据比例改变控件的Cursor对象
        /// </summary>
        /// <param name="control"></param>
        /// <param name="cursor"></param>
        /// <param name="factor"></param>
        public void CursorNew(Control control, System.Windows.Forms.Cursor cursor, double factor = 1.0f)
        {
            // Same rules as the other overload, so a factor of 1 leaves the control with exactly
            // the cursor passed in.
            control.Cursor = CursorNew(cursor, factor);
        }


        ///  <summary>
        ///  从光标对象中获取光标对应的光标文件
        ///  </summary>
        /// <param name="cursor">光标对象</param>
        ///  <returns>光标对象的文件名称</returns>
        private string GetCursorFile(System.Windows.Forms.Cursor cursor)
        {
            // The startup-folder copy is checked first, so a file there takes priority over the
            // system one with the same name.
            string fileName = CursorFileConvert(cursor);
            string fileFullName = string.Empty;

            //1 应用程序的启动目录下的光标文件夹
            fileFullName = Alphaleonis.Win32.Filesystem.Path.Combine(Application.StartupPath, "Cursors1", fileName);
            if (Alphaleonis.Win32.Filesystem.File.Exists(fileFullName))
            {
                return fileFullName;
            }

            //3 系统盘下目录"Windows\Cursors"文件夹
            string systemPath = GetSystmDrive();
            fileFullName = Alphaleonis.Win32.Filesystem.Path.Combine(systemPath, "Windows\\Cursors", fileName);
            if (Alphaleonis.Win32.Filesystem.File.Exists(fileFullName))
            {
                return fileFullName;
            }
            // An empty string marks "not found"; CursorNew checks it with IsNullOrEmpty.
            return "";
        }

        /// <summary>
        /// 通过光标对象根据获取对应的默认光标文件名 
        /// </summary>  
        /// <param name="cursor">光标对象</param>
        /// <returns>默认光标的文件名</returns>
        private string CursorFileConvert(System.Windows.Forms.Cursor cursor)
        {
            // Cursors other than Default, Arrow and Hand keep this arrow file name, so an IBeam
            // cursor is scaled from the arrow image.
            string fileName = "aero_arrow.cur";
            if (cursor == System.Windows.Forms.Cursors.Default || cursor == System.Windows.Forms.Cursors.Arrow)
            {
                fileName = "aero_arrow.cur";
            }
            else if (cursor == System.Windows.Forms.Cursors.Hand)
            {
                fileName = "aero_link.cur";
            }
            return fileName;
        }

        /// <summary>
        /// 获取系统盘
        /// </summary>
        /// <returns></returns>
        private string GetSystmDrive()
        {
            string systmDrive;
            String str = Environment.NewLine; //回车（换行）
            String varStringDirect = "%SystemDrive%";
            // If SystemDrive is undefined, ExpandEnvironmentVariables leaves the text unchanged.
            systmDrive = Environment.ExpandEnvironmentVariables(varStringDirect);
            return systmDrive;
        }
    }
}
