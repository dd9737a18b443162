/*
 * Carries one document operation record together with token, userId and projectId strings; the
 * operation codes sit in OperationData as integers, with docVersion and createTime as strings.
 */
using GalviRia.Common.RequestArgs.inputArgs;

namespace GalviRia.Common.RequestArgs.LogServerArgs
{
    class LogServerModel:BaseInputArgs
    {
        public string token { get; set; }

        public string userId { get; set; }

        public string projectId { get; set; }

        /// <summary>
        /// This is a public field with an initializer rather than a property, so code that reads
        /// only properties will not see it.
        /// </summary>
        public string loginType="pc";

        public OperationData data { get; set; }
    }

    public class OperationData
    {
        public int docId { get; set; }
        public int content { get; set; }
        public int docOperation { get; set; }
        public string docVersion { get; set; }
        public int docSource { get; set; }
        public string createTime { get; set; }
    }
}
