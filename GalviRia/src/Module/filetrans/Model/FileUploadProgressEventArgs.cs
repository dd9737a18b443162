/*
 * Progress event arguments with completed and total counts held as long values.
 */
using System;

namespace GalviRia.Module.filetrans.Model
{
    public class FileUploadProgressEventArgs : EventArgs
    {
        public long Completed { get; set; }
        public long Total { get; set; }
    }
}
