using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.Common
{
    /// <summary>
    /// Provides a base implementation of a LinkLabel node for all editable nodes, which contain a description as special attribute.
    /// </summary>
    abstract class AbstractExportableLinkLabelNode : AbstractExportableNode
    {
        /// <summary>
        /// Columns handled as link labels. These refuse SetValue but report themselves as editable.
        /// </summary>
        private int[] _iColumns;

        /// <summary>
        /// Returns the LinkLabelControlContentProvider for LinkLabel rendering and editing.
        /// </summary>
        internal abstract ILinkLabelControlContentProvider Description
        {
            get;
        }

        /// <summary>
        /// Prepares an instance containing LinkLabel capabilities at the given column.
        /// </summary>
        /// <param name="iColumns">columns containin LinkLabel capability</param>
        internal AbstractExportableLinkLabelNode(params int[] iColumns)
        {
            _iColumns = iColumns;
        }

        /// <summary>
        /// Sets this value at the given column.
        /// </summary>
        public override void SetValue(int nColumnIndex, object value)
        {
            // Writes to the listed columns are silently dropped. When the column array is null,
            // every write is dropped as well.
            if (_iColumns != null && !_iColumns.Contains(nColumnIndex))
            {
                base.SetValue(nColumnIndex, value);
            }
        }

        /// <summary>
        /// Indicates whether this node is editable for the given column.
        /// </summary>
        /// <returns>true, if editable else false</returns>
        public override bool IsEditable(int nColumnIndex)
        {
            // Only the listed columns are editable. All others, and every column when the array is
            // null, are not.
            if (_iColumns != null && _iColumns.Contains(nColumnIndex))
            {
                return true;
            }
            return false;
        }
    }
}
