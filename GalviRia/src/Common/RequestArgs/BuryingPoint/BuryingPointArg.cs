/*
 * Holds a batch of event records: BuryingPointArg adds a list of BuryingPointData entries to the
 * inherited userdata, and each entry carries integer codes plus a timestamp string.
 */
using GalviRia.Common.RequestArgs.inputArgs;
using System;
using System.Collections.Generic;

namespace GalviRia.Common.RequestArgs.BuryingPoint
{
    /// <summary>
    /// With no access modifier, this class and BuryingPointData are internal to their assembly.
    /// </summary>
    class BuryingPointArg : BaseInputArgs
    {
        public List<BuryingPointData> data { get; set; }
    }

    class BuryingPointData
    {
        public int loginType { get; set; }

        public string crmId { get; set; }

        /// <summary>
        /// Filled from the local clock when the object is constructed, not when it is sent; HH
        /// gives a 24-hour hour.
        /// </summary>
        public string operateTime { get; set; } = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        public int menuBtnAddress { get; set; }

        public int menuBtn { get; set; }

        public int eventType { get; set; }

        public int orgid { get; set; }

        public int projectid { get; set; }

        public int saasVersion { get; set; }


    }
}
