/*
 * Keyboard handler for a CefSharp browser that opens the developer tools on one key when enabled.
 * The constructor reads a mapped config file in the app's config folder to set the OpenDevToos
 * flag, and OnPreKeyEvent checks that flag on each key press; neither handler consumes any key.
 */
namespace GalviRia.Module
{
    using CefSharp;
    using System;
    using System.Configuration;

    /// <summary>
    /// Handles shortcut keys.
    /// </summary>
    /// <seealso cref="CefSharp.IKeyboardHandler" />
    internal class KeyBoardHander : IKeyboardHandler
    {
        public KeyBoardHander()
        {
            var path = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "config");
            path = System.IO.Path.Combine(path, "UserConfigSettings.config");
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            fileMap.ExeConfigFilename = path;
            Configuration con = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            // OpenDevToos starts true and changes only when IsOpenDevToos is "1". In that case it
            // is true only if sys_url contains one of the two host substrings, so a sys_url with
            // neither gives false. A missing or different IsOpenDevToos value keeps it true.
            if (con.AppSettings.Settings["IsOpenDevToos"] != null && con.AppSettings.Settings["IsOpenDevToos"].Value.Equals("1"))
            {
                if (con.AppSettings.Settings["sys_url"] != null && (con.AppSettings.Settings["sys_url"].Value.Contains("app.example") || con.AppSettings.Settings["sys_url"].Value.Contains("app-pre.example")))
                {
                    OpenDevToos = true;
                }
                else
                {
                    OpenDevToos = false;
                }
            }
        }

        public bool OpenDevToos { get; set; } = true;

        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            return false;
        }

        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            if (this.OpenDevToos)
            {
                // Only windowsKeyCode 123 opens DevTools; returning false lets every key go on to
                // normal handling.
                if (windowsKeyCode == 123)
                {
                    browser.ShowDevTools();
                }
            }

            return false;
        }
    }
}
