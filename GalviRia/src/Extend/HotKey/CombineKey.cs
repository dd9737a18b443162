/*
 * Simulates Ctrl+V, Ctrl+X and Ctrl+C through the Win32 keybd_event function. The keystrokes go to
 * whichever window currently has keyboard focus, not to a chosen target.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GalviRia.Extend.HotKey
{
    /// <summary>
    /// 系统组合键
    /// </summary>
    public static class CombineKey
    {
        //用API模拟组合键的操作，可以模拟指定按键
        public const int KEYEVENTF_KEYUP = 2;//定义了辅助键的名称（将此常数设为0则可以换为按下此键）
        /// <summary>
        /// bVk is typed as Keys so that the enum's virtual-key values pass straight through without
        /// casts.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "keybd_event", SetLastError = true)]
        public static extern void keybd_event(
        Keys bVk,    //虚似键值
        byte bScan,// 一般为0
        uint dwFlags, //选项标志：
                    //0：表示按下
                    //2：表示释放
        uint dwExtraInfo//一般为0
        );

        #region 定义其它组合操作
        //Ctrl + V 组合键
        public static void CtrlV()
        {
            // Order matters: Ctrl down, letter down, letter up, Ctrl up. Pressing the letter after
            // Ctrl is released would type a plain letter, and skipping a key-up event leaves that
            // key held down system-wide.
            keybd_event(Keys.ControlKey, 0, 0, 0);//Ctrl键位码是17
            keybd_event(Keys.V, 0, 0, 0);
            keybd_event(Keys.V, 0, KEYEVENTF_KEYUP, 0);
            //左边的是键的虚拟代码，右边的是辅助键名称
            keybd_event(Keys.ControlKey, 0, KEYEVENTF_KEYUP, 0);
        }
        internal static void CtrlX()
        {
            // Same press and release order as CtrlV, with X.
            keybd_event(Keys.ControlKey, 0, 0, 0);//Ctrl键位码是17
            keybd_event(Keys.X, 0, 0, 0);
            keybd_event(Keys.X, 0, KEYEVENTF_KEYUP, 0);
            //左边的是键的虚拟代码，右边的是辅助键名称
            keybd_event(Keys.ControlKey, 0, KEYEVENTF_KEYUP, 0);
        }
        internal static void CtrlC()
        {
            // Same press and release order as CtrlV, with C.
            keybd_event(Keys.ControlKey, 0, 0, 0);//Ctrl键位码是17
            keybd_event(Keys.C, 0, 0, 0);
            keybd_event(Keys.C, 0, KEYEVENTF_KEYUP, 0);
            //左边的是键的虚拟代码，右边的是辅助键名称
            keybd_event(Keys.ControlKey, 0, KEYEVENTF_KEYUP, 0);
        }
        #endregion


    }
}
