/*
 * Carries the parent, group, project and user ids that calls pass together.
 */
namespace PririVio.Model
{
    public class CommonDto
    {
        public string ParentId { get; set; }
        public string PiId { get; set; }
        public string ProjId { get; set; }
        public string UserId { get; set; }
    }
}
