using GalviRia;
using GalviRia.Extend;
using GalviRia.Extend.CEF;
using GalviRia.Forms;
using GalviRia.Module.msginfo;
using PririVio.Model;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

namespace PririVio.Tests.Messages
{
    using Global = GalviRia.Common.Global;

    /// <summary>
    /// The chat, message and tray jobs of the main window, each started by the call its page makes
    /// (or the window event its users use) in GalviRia started against the server stand-in.
    /// </summary>
    [Collection("GalviRia statics")]
    public class MessagesTests : IClassFixture<GalviRiaSession>
    {
        private readonly GalviRiaSession s;

        public MessagesTests(GalviRiaSession session)
        {
            s = session;
        }

        private static T Until<T>(Func<T> read, int timeout = 10000) => GalviRiaSession.Until(read, timeout);

        [Fact]
        public void ChatWindow_OpensFromTheMainPageAndItsPageDrivesIt()
        {
            int mark = s.Mark();
            FrmChatMsg chat = FrmChatMsg.Instance.Value;
            s.Page(() => ChromeMain.Instance.Value.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.Show, "{\"width\":1200,\"height\":768}"));

            Assert.True(Until(() => s.UI(() => chat.Visible && chat.Width == 1200 && chat.Height == 768)));
            s.WaitFor(mark, "index.html", "PC.windowStatusListen('Show')");
            Assert.Equal(WindowStatusEnum.Show, s.Page(() => ChromeMain.Instance.Value.windowStatusQuery(WindowTypeEnum.chat, WindowTypeEnum.root)).result);

            // messages between the two pages
            s.Page(() => ChromeMain.Instance.Value.windowCommunicationDuct(WindowTypeEnum.root, WindowTypeEnum.chat, "{\"sessionId\":\"s1\"}"));
            s.WaitFor(mark, "chatFreeWindow.html", "PC.windowCommunicationListen('{\"sessionId\":\"s1\"}')");
            s.Page(() => MessageChat.Instance.Value.windowCommunicationDuct(WindowTypeEnum.chat, WindowTypeEnum.root, "{\"reply\":\"ok\"}"));
            s.WaitFor(mark, "index.html", "PC.windowCommunicationListen('{\"reply\":\"ok\"}')");
            s.Page(() => MessageChat.Instance.Value.sendMessage(new CEFMessage { targetWindow = "main", functionName = "openProject", payload = "{\"projectId\":\"2001\"}", isObject = true }));
            s.WaitFor(mark, "index.html", "PC.openProject({\"projectId\":\"2001\"});");

            // the chat page's window calls (without a window manager X keeps no maximized or
            // minimized state: the state the program records and tells the main page is read)
            MessageChat page = MessageChat.Instance.Value;
            Func<WindowStatusEnum> status = () => s.Page(() => ChromeMain.Instance.Value.windowStatusQuery(WindowTypeEnum.chat, WindowTypeEnum.root)).result;
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.FULL_SCREEN, ""));
            Assert.Equal(WindowStatusEnum.Maximum, status());
            s.WaitFor(mark, "index.html", "PC.windowStatusListen('Maximum')");
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.EXIT_FULL_SCREEN, ""));
            Assert.Equal(WindowStatusEnum.Normal, status());
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.MIN, ""));
            Assert.Equal(WindowStatusEnum.Mini, status());
            s.WaitFor(mark, "index.html", "PC.windowStatusListen('Mini')");
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.TOP, ""));
            Assert.Equal(WindowStatusEnum.Top, status());
            s.Page(() => page.noTop());
            Assert.False(s.UI(() => chat.TopMost));
            s.Page(() => page.windowPupo());
            Assert.True(Until(() => X11.Urgent(s.UI(() => chat.Handle))));
            s.UI(() => s.Main.Hide());
            s.Page(() => page.FrmMainTop());
            Assert.True(s.UI(() => s.Main.Visible));

            // SHOW from the chat page closes it (the page sends the state it leaves)
            s.Page(() => page.windowStatusModify(WindowTypeEnum.chat, WindowTypeEnum.root, WindowStatusEnum.SHOW, ""));
            Assert.True(Until(() => !s.UI(() => chat.Visible)));
            Assert.Equal(WindowStatusEnum.close, status());
        }

        [Fact]
        public void TrayMessages_UnreadSessionsBlinkTheTrayAndFlashTheWindowUntilRead()
        {
            FrmMain main = s.Main;
            // the tray icon stands without its WPF popup and menu
            Assert.NotNull(main.icon);
            string unread = "[{\"sessionId\":\"a\",\"sessionType\":\"1\",\"sessionName\":\"项目群\",\"unreadNum\":\"2\"},{\"sessionId\":\"b\",\"sessionType\":\"2\",\"unreadNum\":\"0\"}]";
            s.Page(() => ChromeMain.Instance.Value.CS_Main_TrayCommunicationDuct("{\"type\":\"0\",\"msgs\":" + unread + "}"));
            Assert.Equal(new[] { "a", "b" }, CachMessage.Instance.MessageList.Select(m => m.sessionId));
            Assert.True(Until(() => main.icon.TrayPopupCanShow));

            // a new message while the main window is not active flashes it
            X11.SetUrgent(s.UI(() => main.Handle), false);
            main.IsActivated = false;
            s.Page(() => ChromeMain.Instance.Value.CS_Main_TrayCommunicationDuct("{\"type\":\"1\",\"originWindow\":\"0\",\"hasAtSelf\":\"1\",\"msgs\":[{\"sessionId\":\"b\",\"sessionType\":\"2\",\"unreadNum\":\"1\"}]}"));
            Assert.Equal("1", CachMessage.Instance.MessageList.Single(m => m.sessionId == "b").unreadNum);
            Assert.True(Until(() => X11.Urgent(s.UI(() => main.Handle))));
            X11.SetUrgent(s.UI(() => main.Handle), false);
            s.Page(() => ChromeMain.Instance.Value.CS_Main_FlashWin("0"));
            Assert.True(Until(() => X11.Urgent(s.UI(() => main.Handle))));

            // the page takes the notice over, then gives it back
            s.Page(() => ChromeMain.Instance.Value.CS_Main_DisableNotify("true"));
            Assert.True(Until(() => !main.icon.TrayPopupCanShow));
            s.Page(() => ChromeMain.Instance.Value.CS_Main_DisableNotify("false"));
            Assert.True(Until(() => main.icon.TrayPopupCanShow));

            s.Page(() => ChromeMain.Instance.Value.UpdateIgnoreList("{\"data\":[\"b\"]}"));
            Assert.Equal(new[] { "b" }, Global.MessageConfig.IgnoreSessionIdList);

            // read: removed, the blinking stops
            s.Page(() => ChromeMain.Instance.Value.CS_Main_TrayCommunicationDuct("{\"type\":\"2\",\"removeSessionIds\":[\"a\",\"b\"]}"));
            Assert.Empty(CachMessage.Instance.MessageList);
            Assert.True(Until(() => !main.icon.TrayPopupCanShow));
            main.IsActivated = true;
        }
    }

    /// <summary>
    /// Window manager hints as X keeps them (the Windows API stand-in flashes a window by its
    /// urgency hint).
    /// </summary>
    internal static class X11
    {
        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")] private static extern IntPtr XGetWMHints(IntPtr display, IntPtr window);
        [DllImport("libX11.so.6")] private static extern int XFree(IntPtr data);
        [DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count);

        /// <summary>Whether the top-level window of a Mono window handle has the urgency hint.</summary>
        public static bool Urgent(IntPtr handle)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            try
            {
                IntPtr window = handle;
                while (XQueryTree(display, window, out IntPtr root, out IntPtr parent, out IntPtr children, out uint count) != 0)
                {
                    if (children != IntPtr.Zero) XFree(children);
                    if (parent == IntPtr.Zero || parent == root) break;
                    window = parent;
                }
                IntPtr hints = XGetWMHints(display, window);
                bool urgent = hints != IntPtr.Zero && (Marshal.ReadInt64(hints) & (1L << 8)) != 0;
                if (hints != IntPtr.Zero) XFree(hints);
                return urgent;
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct FLASHWINFO { public uint cbSize; public IntPtr hwnd; public uint dwFlags; public uint uCount; public uint dwTimeout; }

        [DllImport("user32.dll")] private static extern bool FlashWindowEx(ref FLASHWINFO info);

        /// <summary>Flashes the window (or stops it) through the Windows API stand-in.</summary>
        public static void SetUrgent(IntPtr handle, bool urgent)
        {
            var info = new FLASHWINFO { hwnd = handle, dwFlags = urgent ? 3u : 0u };
            info.cbSize = (uint)Marshal.SizeOf(info);
            FlashWindowEx(ref info);
        }
    }
}
