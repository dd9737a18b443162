namespace PririVio.Model.DataModels
{
    /// <summary>
    /// Log reminder. Times and ids are kept as strings.
    /// </summary>
    public class LogNotification
    {
        public string UserName { get; set; }

        public string StartTime { get; set; }

        public string ProjectId { get; set; }

        public string ProjectName { get; set; }

        /// <summary>
        /// Kept as a single string. Nothing here splits it.
        /// </summary>
        public string RelationIds { get; set; }

        public string LogUserNames { get; set; }

        public string OrgId { get; set; }
    }
}
