using System;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Value column renderer that draws a changed setting's value in bold.
    /// </summary>
    public class SecuritySettingsLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SecuritySettingsLabelTreeTableViewRenderer"/> class.
        /// </summary>
        public SecuritySettingsLabelTreeTableViewRenderer() : base(false) { }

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
                    if (nColumnIndex == SecuritySettingsDialog.ColumnValue)
                        return FontStyle.Bold;
                }
            }
            // Unlike the name renderer, every other case uses Regular directly instead of the base
            // style.
            return FontStyle.Regular;
        }
    }
}
