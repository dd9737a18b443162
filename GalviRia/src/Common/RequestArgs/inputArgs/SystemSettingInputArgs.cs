/*
 * Wraps a SystemSettingModel from GalviRia.SystemSet as data, alongside the inherited userdata.
 */
using GalviRia.SystemSet;

namespace GalviRia.Common.RequestArgs.inputArgs
{
    public class SystemSettingInputArgs : BaseInputArgs
    {
        public SystemSettingModel data { get; set; }
        
    }
}
