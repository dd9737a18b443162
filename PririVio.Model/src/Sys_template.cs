using PririVio.Dapper.Attributes;

namespace PririVio.Model
{
    /// <summary>
    /// Template row. The id defaults to 0 until one is assigned.
    /// </summary>
    public class Sys_template
    {
        /// <summary>
        /// id
        /// </summary>
        [Id]
        public int template_id { get; set; } = 0;

        /// <summary>
        /// 模板名称
        /// </summary>
        public string name { get; set; }
    }
}
