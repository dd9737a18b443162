/*
 * Internal event arguments holding four strings: Datas, ParentId, DocSource and ProjectId.
 */
using System;

namespace GalviRia.Module.filetrans.Model
{
    internal class UpdateFrontEndPageEventArgs : EventArgs
    {
        public string Datas;
        public string ParentId;
        public string DocSource;
        public string ProjectId;


    }
}
