/*
 * Plain data holders for an operation log: a date with its entries, each entry holding a date,
 * time, name and content.
 */
using System.Collections.Generic;

namespace GalviRia
{
    public class OperateLog
    {
        public string Date { get; set; }

        private List<OperateLogContext> Contents { get; set; }
    }

    public class OperateLogContext
    {
        public string Date { get; set; }

        public string Time { get; set; }

        public string Name { get; set; }

        public string Content { get; set; }


    }
}
