/*
 * Payload for opening an XBRL project: integer project, org and user ids plus one Data node. That
 * node's children holds child ids as strings, not nested Data objects.
 */
using System.Collections.Generic;

namespace PririVio.Model.XBRLModel
{
    public class OpenXBRLModel
    {

        public int projectId { get; set; }
        public string projectName { get; set; }
        public int orgId { get; set; }
        public Data data { get; set; }
        public int userId { get; set; }
    }
    public class Data
    {
        public string dbtId { get; set; }

        public string dbtParentId { get; set; }
        public string dbtName { get; set; }
        public int dbtOrder { get; set; }
        public string id { get; set; }
        public List<string> children { get; set; }
        public string label { get; set; }

    }
}
