/*
 * Describes a download request: an int random value, a target fileName and a list of items, each
 * giving a dirName, name and path string.
 */
using System.Collections.Generic;

namespace GalviRia.Common.RequestArgs.inputArgs
{
   public class GlobalDownInputArgs: BaseInputArgs
    {
        public int random { set; get; }
        public string fileName { get; set; }
        public List<FilesItem> files { get; set; }
    }

    public class FilesItem
    {
        public string dirName { get; set; }
        public string name { get; set; }
        public string path { get; set; }
    }

}
