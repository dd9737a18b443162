/*
 * Implements a TreeView that paints every node itself. Selected and hot rows get a stretched image
 * and other rows a flat fill, then an expand or collapse icon and the node text are drawn, with
 * horizontal offsets scaled by Factor. Mouse moves repaint the previous and current row under the
 * pointer by calling OnDrawNode directly, and a click anywhere on a node toggles its expansion.
 */
using PririVio.Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalviRia.UC
{
    /// <summary>
    /// 修改样式的TreeView
    /// </summary>
    public class ExTreeView : TreeView
    {
        /// <summary>
        /// Row last painted as hot by OnMouseMove; it is compared with the node under the pointer,
        /// so rows are repainted only when the pointer crosses into another row.
        /// </summary>
        private TreeNode currentNode = null;
        private readonly Color drawTextColor = Color.FromArgb(90, 99, 120);
        //高度系数
        private double _factor = 1;

        #region 属性
        /// <summary>
        /// Offsets scaled by this go through Convert.ToInt32, which rounds half to even, so 10 *
        /// 1.25 = 12.5 becomes 12.
        /// </summary>
        public double Factor
        {
            get { return _factor; }
            set { _factor = value; }
        }
        #endregion
        /// <summary>
        /// 初始化Exwin7treeview实例
        /// </summary>
        public ExTreeView()
        {
            // OwnerDrawAll sends all node painting, including lines and glyphs, to OnDrawNode.
            this.DrawMode = TreeViewDrawMode.OwnerDrawAll;
            this.FullRowSelect = true;
            this.ItemHeight = 23;
            this.HotTracking = true;
            this.ShowLines = true;
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            float nodeHeight = 20f;

            using (Font font = new Font("微软雅黑", 11f))
            {
                // The text height measured at 11pt centres the icon and the text in the 23-pixel
                // row: if the measure gives 21, both start (23 - 21) / 2 = 1 pixel below the node
                // top.
                nodeHeight = e.Graphics.MeasureString(e.Node.Text, font).Height;
                if (e.Node.IsSelected)
                {
                    e.Graphics.DrawImage(Properties.Resources.tree_Selected, e.Bounds);
                }
                else if ((e.State & TreeNodeStates.Hot) != 0)
                {
                    e.Graphics.DrawImage(Properties.Resources.tree_Hover, e.Bounds);
                }
                else
                {
                    using (Brush brush = new SolidBrush(Color.FromArgb(247, 249, 253)))
                    {
                        e.Graphics.FillRectangle(brush, e.Bounds);
                    }
                }

                // Collapsed nodes get the collapse icon only when they have children, so leaves
                // get no icon.
                if (e.Node.IsExpanded)
                {
                    e.Graphics.DrawImage(Properties.Resources.tree_NodeExpend, e.Node.Bounds.Left + Convert.ToInt32(10 * _factor), e.Node.Bounds.Y + (ItemHeight - nodeHeight) / 2f);
                }
                else if (!e.Node.IsExpanded && e.Node.Nodes.Count > 0)
                {
                    e.Graphics.DrawImage(Properties.Resources.tree_NodeCollaps, e.Node.Bounds.Left + Convert.ToInt32(10 * _factor), e.Node.Bounds.Y + (ItemHeight - nodeHeight) / 2f);
                }

                using (Brush drawTextBrush = new SolidBrush(drawTextColor))
                {
                    // Text starts 40 * Factor right of the node's left edge; child nodes move to
                    // 60 * Factor only when Factor is not 1, so with Factor 1.5 a child's text
                    // sits 90 pixels in, and with Factor 1 it stays at 40.
                    int line = e.Node.Bounds.Left + Convert.ToInt32(40 * _factor);
                    if (e.Node.Parent != null)
                    {
                        if (_factor != 1)
                            line = e.Node.Bounds.Left + Convert.ToInt32(60 * _factor);
                    }

                    e.Graphics.DrawString(e.Node.Text, font, drawTextBrush, line, e.Node.Bounds.Top + (ItemHeight - nodeHeight) / 2f);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            TreeNode node = GetNodeAt(e.Location);
            // Paints outside WM_PAINT on a Graphics from CreateGraphics, disposed at the end; the
            // rows span x = 0 to Width so the whole row background is redrawn.
            Graphics g = this.CreateGraphics();
            if (currentNode != node)
            {
                if (node != null)
                    OnDrawNode(new DrawTreeNodeEventArgs(g, node, new Rectangle(0, node.Bounds.Y, this.Width, node.Bounds.Height), TreeNodeStates.Hot));
                if (currentNode != null)
                    OnDrawNode(new DrawTreeNodeEventArgs(g, currentNode, new Rectangle(0, currentNode.Bounds.Y, this.Width, currentNode.Bounds.Height), TreeNodeStates.Default));
            }
            currentNode = node;
            g.Dispose();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (currentNode != null)
            {
                Graphics g = this.CreateGraphics();
                // Restores the last hovered row to its normal look when the pointer leaves;
                // currentNode itself is kept.
                OnDrawNode(new DrawTreeNodeEventArgs(g, currentNode, new Rectangle(0, currentNode.Bounds.Y, this.Width, currentNode.Bounds.Height), TreeNodeStates.Default));
                g.Dispose();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            TreeNode node = GetNodeAt(e.Location);
            if (node == null)
                return;
            // A click anywhere on the node row toggles it, not only a click on the icon.
            if (node.IsExpanded)
            {
                node.Collapse();
            }
            else
            {
                node.Expand();
            }
        }
    }
}
