/*
 * Plain container grouping user data, a URL, an object name and a file name, with no behavior.
 */
using PririVio.Model;

namespace GalviRia.Module.filetrans.FileDowload
{
   public class ExportFileClass
    {
        public UserDataInfo userdata { get; set; }
        public string url { get; set; }

        public string obj { get; set; }

        public string fileName { get; set; }
    }
}
