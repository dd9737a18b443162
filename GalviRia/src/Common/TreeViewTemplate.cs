namespace GalviRia.Common
{
    /// <summary>
    /// 树形目录的一个节点：根节点的 Parent_id 为 "root"
    /// </summary>
    public class TreeViewTemplate
    {
        public string Template_id { get; set; }
        public string Parent_id { get; set; }
        public string Name { get; set; }
    }
}
