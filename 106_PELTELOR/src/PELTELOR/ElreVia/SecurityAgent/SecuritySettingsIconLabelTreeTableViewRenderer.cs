using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Name column renderer that draws a changed setting's name in bold.
    /// </summary>
    public class SecuritySettingsIconLabelTreeTableViewRenderer : IconLabelTreeTableViewRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecuritySettingsIconLabelTreeTableViewRenderer"/> class.
        /// </summary>
        public SecuritySettingsIconLabelTreeTableViewRenderer() : base(false) {}

        /// <summary>
        /// Gets the font style.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nColumnIndex">Index of the n column.</param>
        /// <returns></returns>
        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            TreeTableView view = node.View;
            if (view?.GetModelNode(node) is SecuritySettingsNode)
            {
                if ((view?.GetModelNode(node) as SecuritySettingsNode).ChangedInIDE)
                {
                    // Only the name column is made bold; other columns use the base style.
                    if (nColumnIndex == SecuritySettingsDialog.ColumnComponentKey)
                        return FontStyle.Bold;
                }
            }
            return base.GetFontStyle(node, nColumnIndex);
        }
    }
}
