/*
 * Sends one nullable integer as data, and null serializes as JSON null.
 */
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Module.filetrans.FileDownload
{
    public class GetPersonNetDiskDocPathRequestArgs : BaseInputArgs
    {
        public int? data;
    }
}
