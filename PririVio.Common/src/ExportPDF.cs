/*
 * Export always throws NotImplementedException, whatever the input.
 */
using System;

namespace PririVio.Common
{
    public class ExportPDF
    {
        public static void Export(string fileFullPath)
        {
            throw new NotImplementedException("暂未实现");
        }
    }
}
