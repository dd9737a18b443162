/*
 * Links a file hashcode to its object storage name and an upload id; id carries the Id attribute.
 */
using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    public class File_upload
    {
        [Id]
        public string id { get; set; }

        public string hashcode { get; set; }

        public string objectName { get; set; }

        public string uploadId { get; set; }
    }
}
