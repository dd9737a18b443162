// Stands in for NetOffice's Word add-in base class (NetOffice.WordApi.Tools.COMAddin, assembly
// WordApi), written from this repository's callers only: PririVio.Common and PririVio.XbrlUpdate AddinHelper look for the
// classes derived from it (typeof(COMAddin), IsSubclassOf) in an add-in DLL to clear its registry keys.
namespace NetOffice.WordApi.Tools
{
    public abstract class COMAddin
    {
    }
}
