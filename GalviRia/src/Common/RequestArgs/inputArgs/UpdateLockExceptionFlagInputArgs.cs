/*
 * Reports one document's lock exception state as three integers under data: docId, orgId and
 * exceptionFlag, each zero until assigned.
 */
namespace GalviRia.Common.RequestArgs.inputArgs
{
    /// <summary>
    /// UpdateLockExceptionFlagInputArgs上报异常状态
    /// </summary>
   public class UpdateLockExceptionFlagInputArgs:BaseInputArgs
    {
        public UpdateLockExceptionFlagInfo data { get; set; }
    }

    public class UpdateLockExceptionFlagInfo
    {
        public int docId { get; set; }

        public int orgId { get; set; }

        public int exceptionFlag { get; set; }
    }
}
