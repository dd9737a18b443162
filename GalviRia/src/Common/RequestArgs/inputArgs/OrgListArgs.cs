/*
 * Sends an empty data object created by the initializer, so data is not null by default.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
    public class OrgListArgs : BaseInputArgs
    {
        public DataInfo data { get; set; } = new DataInfo();
    }
    public class DataInfo
    {

    }
}
