// Stands in for the screenshot tool tools\CatchScreen.exe, which GalviRia's ScreenCatcher starts and
// waits for, then reads the picture from the clipboard as a Bitmap. No area is chosen here: the
// tool captures the whole screen (under Xvfb the X display), puts the picture on the clipboard as
// a Bitmap and ends. Each start is recorded in CatchScreen.log in the working folder (time,
// arguments, size captured).
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CatchScreen
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            Rectangle screen = Screen.PrimaryScreen.Bounds;
            using (Bitmap picture = new Bitmap(screen.Width, screen.Height))
            {
                using (Graphics graphics = Graphics.FromImage(picture))
                {
                    graphics.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
                }
                Clipboard.SetImage(picture);
            }
            File.AppendAllText("CatchScreen.log",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + string.Join(" ", args) + "\t" + screen.Width + "x" + screen.Height + Environment.NewLine);
        }
    }
}
