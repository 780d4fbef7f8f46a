using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Supplies the in-place editor for the value column: a combo box for list settings, a text box
    /// for all others.
    /// </summary>
    public class SecuritySettingsDropDownAndTextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        #region ITreeTableViewEditor Members
        /// <summary>
        /// A combo box with a KeyValuePair selected returns that pair, which
        /// SetListTypeSettingValue needs; every other case returns the control text.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Get listTypeValue in case setting has ListType
            if (control is ComboBox)
            {
                ComboBox comboBoxValues = (ComboBox)control;

                if (comboBoxValues.SelectedItem is KeyValuePair<string, string>)
                    return (KeyValuePair<string, string>)comboBoxValues.SelectedItem;
            }

            // Otherwise just return the text which is selected
            return control.Text;
        }

        /// <summary>
        /// Gets the view model for editing in place
        /// </summary>
        /// <param name="node">Node of the view model to be displayed</param>
        /// <param name="nColumnIndex">Index of the column to be displayed</param>
        /// <param name="cImmediate">1st character of edit</param>
        /// <param name="bEditComplete">true if edit is complete</param>
        /// <returns>Returns the created view model</returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            TreeTableView view = node.View;
            if (view == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            Rectangle nodeBounds = node.GetBounds(
                nColumnIndex: nColumnIndex, enumBoundsPortion: CellBoundsPortion.Value);

            // The cast gives null if the model node is not a SecuritySettingsNode, and the next
            // line then throws.
            var sec = (view.GetModelNode(node) as SecuritySettingsNode);

            if (sec.SettingType == SecuritySettingType.ListType)
            {
                // Create and arrange editor control
                object value = node.CellValues[nColumnIndex];

                ComboBox comboBoxValues = new ComboBox();
                // DropDownList permits only listed entries, so the value always matches a known
                // key.
                comboBoxValues.DropDownStyle = ComboBoxStyle.DropDownList;
                // Bounds height six times the row height, so the drop-down area has room for
                // several entries.
                nodeBounds.Height *= 6;
                comboBoxValues.Bounds = nodeBounds;
                comboBoxValues.Font = view.Font;
                comboBoxValues.BackColor = view.BackColor;
                comboBoxValues.ForeColor = view.ForeColor;
                comboBoxValues.Tag = value != null ? (object)value.GetType() : null;
                // Items are KeyValuePair entries: the key is the setting value and the "name:
                // description" text is shown.
                comboBoxValues.ValueMember = "Key";
                comboBoxValues.DisplayMember = "Value";

                int maxWidth = nodeBounds.Width;
                using (Graphics graphics = comboBoxValues.CreateGraphics())
                {
                    // The list is filled only when the current value is a known key; otherwise the
                    // combo box stays empty and nothing can be picked.
                    if (sec.Setting.SelectableItemValue != null && sec.DictDisplayItems.ContainsKey(sec.Setting.SelectableItemValue))
                    {
                        foreach (var item in sec.DictDisplayItems)
                        {
                            SizeF sizeF = graphics.MeasureString(item.Value, view.Font);

                            comboBoxValues.Items.Add(item);

                            if (item.Key == sec.Setting.SelectableItemValue)
                                comboBoxValues.SelectedItem = item;

                            // The drop-down widens to the longest display text but never below the
                            // cell width.
                            if (maxWidth < (int)sizeF.Width)
                                maxWidth = (int)sizeF.Width;
                        }
                    }
                    comboBoxValues.DropDownWidth = maxWidth;
                }

                // Return editor control to display    
                return comboBoxValues;
            }
            else
            {
                // Create and arrange editor control
                TextBox textBoxValued = new TextBox();

                textBoxValued.Bounds = nodeBounds;
                textBoxValued.Font = view.Font;
                textBoxValued.BackColor = view.BackColor;
                textBoxValued.ForeColor = view.ForeColor;

                if (sec.SettingType == SecuritySettingType.IntegerType)
                {
                    // The text box starts from the stored value, not the cell text, so edits begin
                    // from the setting.
                    textBoxValued.Text = sec.Setting.EditableItem.IntegerValue.ToString();
                }
                else
                    textBoxValued.Text = sec.Setting.EditableItem.Value ?? string.Empty;


                // Return editor control to display    
                return textBoxValued;
            }
        }


        /// <summary>
        /// Determines whether or not 1-Click editing is supported for the given cell.
        /// </summary>
        /// <param name="node">The node containing the cell</param>
        /// <param name="nColumnIndex">The column index in node</param>
        /// <returns>
        /// <b>true</b> if 1-Click Edit permitted otherwise <b>false</b>.
        /// </returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            // No editing for certain fields
            if (nColumnIndex == SecuritySettingsDialog.ColumnValue && node.Parent != null)
                return true;

            return false;
        }
        #endregion
    }
}
