/*
 * Property bag filled by LocalOnlineEditing.GetXbrlOpenFileParams, which stores its onlyId
 * argument as ProjectId and takes CrmId from the logged-in user, or null.
 */
namespace GalviRia.ExceptionFileTable
{
    public class ProjectInfo
    {
        public string ProjectName { get; set; }
        public string ProjectId { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string ProjTempType { get; set; }
        public string FilePath { get; set; }
        public string CrmId { get; set; }
        public string ParentId { get; set; }
        public string OrgName { get; set; }
        public string DocId { get; set; }
        public string Id { get; set; }
    }
}
