using System;
using System.Collections.Concurrent;
using System.Linq;
using GalviRia.Forms;
using GalviRia.Util;
using Newtonsoft.Json.Linq;

namespace GalviRia.Extend
{
    /// <summary>
    /// 文档知识库独立窗口，按 "机构Id-项目Id" 每个项目一个
    /// </summary>
    public class DocumentFormManage
    {
        private static readonly DocumentFormManage instance = new DocumentFormManage();

        private readonly ConcurrentDictionary<string, FrmDocument> windows = new ConcurrentDictionary<string, FrmDocument>();

        public static DocumentFormManage Instance()
        {
            return instance;
        }

        private static string Key(string json, out JObject jo)
        {
            jo = ToolUtils.getJsonObj(json);
            return $"{jo["orgId"]}-{jo["projectId"]}";
        }

        /// <summary>
        /// 打开（已打开则返回原窗口）；参数缺少机构或项目时返回 null
        /// </summary>
        public FrmDocument OpenWindow(string json)
        {
            string key = Key(json, out JObject jo);
            if (!int.TryParse(jo["orgId"]?.ToString(), out int orgId) || !int.TryParse(jo["projectId"]?.ToString(), out int projectId))
            {
                return null;
            }
            return windows.GetOrAdd(key, _ => new FrmDocument(orgId, projectId, jo["source"]?.ToString()));
        }

        public FrmDocument GetWindow(string json)
        {
            return windows.TryGetValue(Key(json, out _), out FrmDocument window) ? window : null;
        }

        public FrmDocument GetWindowByKey(string orgId, string projectId)
        {
            return windows.TryGetValue($"{orgId}-{projectId}", out FrmDocument window) ? window : null;
        }

        public string[] GetWindowsKeys()
        {
            return windows.Keys.ToArray();
        }

        public void CloseWindow(string json)
        {
            GetWindow(json)?.Close();
        }

        public void Remove(string key)
        {
            windows.TryRemove(key, out _);
        }

        public void CloseAll()
        {
            foreach (FrmDocument window in windows.Values.ToArray())
            {
                window.Close();
            }
            windows.Clear();
        }
    }

    /// <summary>
    /// 打开的文档窗口（告知页面）
    /// </summary>
    public class DocumentCommunication
    {
        public int orgId { get; set; }
        public int projectId { get; set; }
    }
}
