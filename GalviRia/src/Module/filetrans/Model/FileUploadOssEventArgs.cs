/*
 * Event arguments that carry one FileUploadInfo to event handlers.
 */
using System;

namespace GalviRia.Module.filetrans.Model
{
    public class FileUploadOssEventArgs : EventArgs
    {
        public FileUploadInfo FileUploadInfo;
    }
}
