/*
 * Applies a JSON hot-update message to static state that the rest of the client reads: the page
 * paths in hotHostHtml and the IsHotUpdate flag. Each call rebuilds the index page as packagePath
 * + "/index.html#" + pathTo, so packagePath "pkg" with pathTo "home" gives "pkg/index.html#home".
 */
using Newtonsoft.Json;
using PririVio.Model.UpdateModel;
using PririVio.SeqNlog;

namespace GalviRia.Hotupdate
{
    public class HotupdateManger
    {
        public static bool IsHotUpdate { get; set; }
        public static HotHostHtml hotHostHtml { get; set; } = new HotHostHtml();
        public static bool IsHotUpdateFiest { get; set; } = true;
        public static void HotupdateMessage(string hotmessage)
        {
            HotUpdateMessageModel hotUpdateMessageModel = JsonConvert.DeserializeObject<HotUpdateMessageModel>(hotmessage);
            hotHostHtml.IndexHtml = hotUpdateMessageModel.packagePath + "/index.html#" + hotUpdateMessageModel.pathTo;

            // Sets the hot-update flag only for clientType 0, updateMode 1 and a non-zero
            // updateType. Any other combination leaves the flag as it was.
            if (hotUpdateMessageModel.clientType.Equals(0) && hotUpdateMessageModel.updateMode.Equals(1) && !hotUpdateMessageModel.updateType.Equals(0))
            {
                IsHotUpdate = true;
            }

            // updateType 0 cannot pass the check above, so the two branches never both run. In
            // this branch the remaining pages are pointed at the package and the main window's
            // browser is reloaded.
            if (hotUpdateMessageModel.updateType.Equals(0))
            {
                IsHotUpdate = false;
                hotHostHtml.ImChatPhotoPreviewHtml = hotUpdateMessageModel.packagePath + "/imChatPhotoPreview.html";
                hotHostHtml.InternalMsgHtml = hotUpdateMessageModel.packagePath + "/internalMsg.html";
                hotHostHtml.ChatFreeWindowHtml = hotUpdateMessageModel.packagePath + "/chatFreeWindow.html";
                hotHostHtml.DocFreeWindowHtml = hotUpdateMessageModel.packagePath + "/docFreeWindow.html";
                FrmMain.Instance.Value.LoadChrome(reLagion: false);
            }
        }

    }
}
