/*
 * An empty public class whose only member is a parameterless constructor.
 */
namespace GalviRia.Module
{
    using CefSharp;

    public class FileUploadDownloadBase
    {
        public FileUploadDownloadBase()
        {
        }
    }
}
