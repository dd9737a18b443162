// Stands in for the COSXML SDK (namespace COSXML.Callback): the progress callback type.
namespace COSXML.Callback
{
    /// <summary>
    /// completed of total bytes have been sent or received.
    /// </summary>
    public delegate void OnProgressCallback(long completed, long total);
}
