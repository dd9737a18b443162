/*
 * Walks a control tree depth-first and runs an optional callback on each descendant that passes an
 * optional filter. An optional stop predicate can end the descent.
 */
using System;
using System.Windows.Forms;

namespace GalviRia.Util
{
    public class ControlHelper
    {
        /// <summary>
        /// 递归控件
        /// </summary>
        /// <param name="control">需要遍历控件</param>
        /// <param name="predicate">过滤控件</param>
        /// <param name="behivor">回调行为</param>
        public static void RecursionControls(Control control, Predicate<Control> predicate = null, Action<Control> behivor = null, Predicate<Control> breakPredicate = null)
        {
            // The stop test applies to the control passed into each call. A child that matches it
            // still gets the callback, but its own children are skipped. The root itself never
            // gets the callback.
            if (breakPredicate != null && breakPredicate(control))
            {
                return;
            }
            foreach (Control c in control.Controls)
            {
                // When no filter is given, every child gets the callback.
                if (c == null || predicate == null || predicate(c))
                {
                    behivor?.Invoke(c);
                }

                if (c.Controls.Count > 0)
                {
                    RecursionControls(c, predicate, behivor, breakPredicate);
                }
            }
        }
    }
}
