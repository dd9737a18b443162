/*
 * Manages the list of finished transfers as one shared instance backed by FinishedItem rows.
 * Deleting and loading run on pool threads. A single delete also publishes
 * DeleteFinishedItemEvent, while deleting everything only clears the table. Loading publishes the
 * 500 newest rows as view models through a Prism PubSubEvent. Locate either opens a finished
 * download in the file system, falling back to the nearest existing parent folder, or asks the
 * main window's page to jump to an uploaded file.
 */
using Newtonsoft.Json;
using GalviRia.Extend.CEF;
using GalviRia.Trasnfer.Tasks;
using GalviRia.Util;
using PririVio.Model.DBModels;
using PririVio.Model.Emun;
using PririVio.Model.EventModels.Transfer;
using PririVio.Repository;
using PririVio.SeqNlog;
using PririVio.Utils;
using PririVio.Utils.Events;
using PririVio.WPF.Common;
using PririVio.WPF.ViewModels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Alphaleonis.Win32.Filesystem;
using Prism.Events;
namespace GalviRia.Trasnfer.Controllers
{
    public class FinishedController:IFinishedCmdExecutor
    {
        /// <summary>
        /// Created once, on first use of Instance, even under concurrent access; the private
        /// constructor leaves Instance as the only way to get it.
        /// </summary>
        static Lazy<FinishedController> instance =
            new Lazy<FinishedController>(() => new FinishedController(), LazyThreadSafetyMode.ExecutionAndPublication);


        private FinishedController()
        { }

        public static FinishedController Instance => instance.Value;

        public void Del(Guid p)
        {
            Task.Factory.StartNew(() =>
            {
                // The row is deleted before the event, so listeners act after the store is
                // updated.
                TransfeFileDBExtension.GetRepository<FinishedItem>().Delete(x => x.TaskId == p);
                EventHelper.GetEvent<DeleteFinishedItemEvent>().Publish(p);
            });
        }

        public void DelAll()
        {

            // No event is published here, unlike in Del.
            Task.Factory.StartNew(() => TransfeFileDBExtension.GetRepository<FinishedItem>().Delete(x => true));

        }

        public void LoadFinishedTask()
        {
            Task.Run(() =>
            {
                // Newest first by CreateTime, capped at 500 rows.
                var result = TransfeFileDBExtension.GetRepository<FinishedItem>().Select
                .OrderByDescending(x=>x.CreateTime)
                .Take(500)
                .ToList(false);
                var items = AutoMapper.Mapper.Map<List<FinishedItemViewModel>>(result);
                // Published on the generic PubSubEvent for exactly this list type, so only
                // subscribers to that type receive it.
                EventHelper.GetEvent<PubSubEvent<List<FinishedItemViewModel>>>().Publish(items);

            });

        }

        public void Locate(Guid Id,TaskType type)
        {
            var model = TransfeFileDBExtension.GetRepository<FinishedItem>().Where(x => x.TaskId== Id).First();
            if (model == null) return;

            // The branch follows the Type stored on the row.
            switch (model.Type)
            {
                case TaskType.Download:
                    var path = model.Path; 

                    try
                    {
                        // ExplorerFile is tried first; any exception switches to the folder
                        // fallback below.
                        path.ExplorerFile();
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            int tryCount = 0;
                            var dir = new FileInfo(path).Directory;
                            // Climbs from the file's folder up to 50 levels until a folder exists,
                            // so for a deleted a\b\f.txt where only a remains, a is opened;
                            // Process.Start on a folder path opens it in the shell.
                            while (!dir.Exists && tryCount++ < 50)
                            {
                                dir = dir.Parent;
                            }

                            Process.Start(dir.FullName);
                        }
                        catch (Exception ex)
                        {
                            // A failure of the fallback is only logged.
                            Logger.Default.Error($"{model.FileName}定位文件打开失败！", ex);
                        }

                    }
                    break;
                case TaskType.Upload:
                    // Uploads are located in the main window, which is restored and brought to
                    // front first.
                    var main = FrmMain.GetInstance();
                    if (main.MinimizeBox)
                    {
                        main.WindowState = System.Windows.Forms.FormWindowState.Normal;
                        main.Activate();
                        main.Show();
                    }
                    main.BringToFront();
                    // Folders cannot be located; the page shows an error message.
                    if (model.fileType == PririVio.Model.Emun.FileType.Folder)
                    {
                        main.cw.getWebBrowser().ExecuteJavaScriptAsync($@"PC.$message.error('该类型文件不支持定位')");
                    }
                    else
                    {
                        // The stored path is parsed by Doc.parseStr, turned into a string and sent
                        // to fixPosition as a JSON string literal.
                        var args = Doc.parseStr(model.Path);
                        main.cw.getWebBrowser().ExecuteJavaScriptAsync($@"PC.fixPosition({JsonConvert.SerializeObject($"{args}")})");
                    }
                    break;
                default:break;
            }
         
        }

    }


}
