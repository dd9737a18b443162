/*
 * Extends BaseInputArgs with three string properties, orgId, projectId and hashcode, which are
 * sent along with the base arguments.
 */
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia
{
    /// <summary>
    /// 临时的反射dll用
    /// </summary>
    public class TempBaseInputArgs : BaseInputArgs
    {
        public string orgId { get; set; }

        public string projectId { get; set; }

        public string hashcode { get; set; }
    }
}
