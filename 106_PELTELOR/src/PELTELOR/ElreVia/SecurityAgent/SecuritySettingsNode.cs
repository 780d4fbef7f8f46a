using Resources = PELTELOR.ElreVia.SecurityAgent.Resources;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.SecurityAgent
{
    /// <summary>
    /// Tree-table model node for one security setting; a node with no parent acts as the root of a
    /// component group and shows only the component name.
    /// </summary>
    class SecuritySettingsNode : ITreeTableNode
    {
        #region members

        /// <summary>
        /// all child nodes
        /// </summary>
        private readonly List<ITreeTableNode> _children = new List<ITreeTableNode>();

        /// <summary>
        /// view model
        /// </summary>
        private readonly SecuritySettingsModel _model;

        /// <summary>
        /// the security setting based on this node
        /// </summary>
        private readonly ISecuritySetting _setting;

        /// <summary>
        /// parent tree node
        /// </summary>
        private readonly ITreeTableNode _parent;

        /// <summary>
        /// type of this securiy setting
        /// </summary>
        private readonly SecuritySettingType _settingType;

        /// <summary>
        /// Progress image
        /// </summary>
        internal Bitmap _progressImage;

        /// <summary>
        /// Dictionary of securitySetting settings. This is containing key and related value with user friendly display strings 
        /// </summary>
        private readonly Dictionary<string, string> _dictListEntries = new Dictionary<string, string>();
        #endregion


        /// <summary>
        /// The setting type is fixed once here: an editable item wins over selectable items, and a
        /// setting with neither keeps the enum's default type.
        /// </summary>
        public SecuritySettingsNode(SecuritySettingsModel model, ISecuritySetting setting, ITreeTableNode parent)
        {
            _model = model;
            _setting = setting;
            _parent = parent;

            if (setting.EditableItem != null)
            {
                if (setting.EditableItem.IsIntegerValue)
                    _settingType = SecuritySettingType.IntegerType;
                else
                    _settingType = SecuritySettingType.StringType;
            }
            else if (setting.SelectableItems != null)
            {
                // List entries missing a name or a description are skipped, so they never appear
                // in the drop-down or as a description; a duplicate name makes Add throw.
                _settingType = SecuritySettingType.ListType;

                for (int i = 0; i < _setting.SelectableItems.Count; i++)
                {
                    if (!string.IsNullOrEmpty(_setting.SelectableItems[i].Description) && !string.IsNullOrEmpty(_setting.SelectableItems[i].Name))
                        _dictListEntries.Add(_setting.SelectableItems[i].Name, _setting.SelectableItems[i].Description);
                }

                // Display text is "name: description", e.g. key "On" with description "Enabled"
                // shows "On: Enabled". DictDisplayItems stays null for non-list settings.
                DictDisplayItems = new Dictionary<string, string>();
                foreach (string key in _dictListEntries.Keys)
                {
                    DictDisplayItems.Add(key, key + @": " + _dictListEntries[key]);
                }
            }
        }

        #region internal attribute

        /// <summary>
        /// Gets or sets the velue which indicates the value has changed in ide.
        /// true: the value has been changed
        /// false: the value has not been changed
        /// </summary>
        internal bool ChangedInIDE { get; set; }

        /// <summary>
        /// Gets the security setting
        /// </summary>
        internal ISecuritySetting Setting { get { return _setting; } }

        /// <summary>
        /// Gets the security settings type
        /// </summary>
        internal SecuritySettingType SettingType { get { return _settingType; } }

        /// <summary>
        /// Gets the dictionry of Displayed items.
        /// </summary>
        internal Dictionary<string, string> DictDisplayItems { get; private set; }

        #endregion

        #region internal methods

        /// <summary>
        /// Adds node under this node
        /// </summary>
        /// <param name="node"></param>
        internal void AddChild(ITreeTableNode node)
        {
            // Only a node without a parent accepts children, so the tree is at most two levels
            // deep; null is ignored.
            if (node != null && _parent == null) // add node only under root node and exists new node 
                _children.Add(node);
        }

        #endregion

        #region ITreeTableNode Members

        /// <summary>
        /// Get if child available
        /// </summary>
        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        /// <summary>
        /// Get child nodes count of this node.
        /// </summary>
        public int ChildCount
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// Get parent node of this node.
        /// </summary>
        public ITreeTableNode Parent { get { return _parent; } }

        /// <summary>
        /// Get child node at a specified index in this node.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <returns>child node</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0 to ChildCount - 1.
            return _children[nIndex];
        }

        /// <summary>
        /// Get the index of a child node in this node.
        /// </summary>
        /// <param name="node">a child node</param>
        /// <returns>index of the child node, or -1 if node is not found in this node. </returns>
        public int GetIndex(ITreeTableNode node)
        {
            for (int i = 0; i < _children.Count; i++)
            {
                // Compares by reference, so an equal but distinct node is not found.
                if (node == _children[i])
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Get display value of a column in this node.
        /// </summary>
        /// <param name="nColumnIndex"></param>
        /// <returns>the display value</returns>
        public object GetValue(int nColumnIndex)
        {
            // if parent is null, this is root node
            if (_parent == null)
            {
                // A root node has only a name cell: a folder icon with the component name.
                if (nColumnIndex == SecuritySettingsDialog.ColumnComponentKey)
                    return new IconLabelTreeTableViewCellData(Resources.IconFolder.ToBitmap(), _setting.Component);

                return string.Empty;    // not display the value of other columns, therefore empty string
           }

            switch (nColumnIndex)
            {
                case SecuritySettingsDialog.ColumnComponentKey: // 0 for "object/setting name"
                    // Removes every "SECURITY." occurrence from the key, not only a leading one,
                    // to shorten the name shown.
                    string settingName = _setting.Key.Replace("SECURITY.", "");
                    return new IconLabelTreeTableViewCellData(Resources.IconSetting.ToBitmap(), settingName);

                case SecuritySettingsDialog.ColumnValue: // 1 for "value"
                    switch (_settingType)
                    {
                        case SecuritySettingType.IntegerType:
                            return _setting.EditableItem.IntegerValue.ToString();
                        case SecuritySettingType.StringType:
                            return _setting.EditableItem.Value ?? string.Empty;
                        case SecuritySettingType.ListType:
                            // Shows the raw selected key; the readable text is in the description
                            // column.
                            return _setting.SelectableItemValue ?? string.Empty;
                        default:
                            return "<invalid data>";
                    }

                case SecuritySettingsDialog.ColumnDescription: // 2 for "description"

                    // For list values return tooltip
                    if (_settingType == SecuritySettingType.ListType)
                    {
                        // A selected key not in the list, or a null one, falls back to the raw
                        // key, which may be null.
                        if (_setting.SelectableItemValue != null && _dictListEntries.ContainsKey(_setting.SelectableItemValue))
                            return _dictListEntries[_setting.SelectableItemValue];

                        return _setting.SelectableItemValue;
                    }

                    // Otherwise return the description
                    return _setting.Description;
            }

            // Reached for any column index other than 0, 1 or 2 on a child node.
            return @"unknown column";
        }

        /// <summary>
        /// Get if a column cell in this node is editable.
        /// </summary>
        /// <param name="nColumnIndex">column in the node</param>
        /// <returns>true when cell is editable</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // No editing for certain fields
            if (nColumnIndex == SecuritySettingsDialog.ColumnValue && Parent != null)
                return true;

            // Only the value column of child nodes can be edited; this matches OneClickEdit in the
            // editor.
            return false;
        }

        /// <summary>
        /// Set display value to a column in this node.
        /// </summary>
        /// <param name="nColumnIndex">column in the node</param>
        /// <param name="value">display value</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // root node?
            if (Parent != null)
            {
                // Edits on a root node are dropped because it has no value of its own.
                switch (_settingType)
                {
                    case SecuritySettingType.StringType:
                        SetStringSettingValue(value);
                        break;

                    case SecuritySettingType.IntegerType:
                        SetIntegerSettingValue(value);
                        break;

                    case SecuritySettingType.ListType:
                        SetListTypeSettingValue(value);
                        break;
                }                
            }
        }

        /// <summary>
        /// Swapping of child nodes is not supported.
        /// </summary>
        /// <param name="nIndex1"></param>
        /// <param name="nIndex2"></param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// Checks whether the new value lies within the limits of the setting
        /// </summary>
        /// <param name="settingNode"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        private bool ValidateSettingValue(SecuritySettingsNode settingNode, int newValue)
        {
            bool bValidated = true;

            // Only the password expiry setting is range-checked; every other integer value passes.
            if (settingNode.Setting.Key == "SECURITY.Password.Expiration.TimeoutDays")
            {
                // Check expiration limits for value alignment
                var expirationLimits = ParseExpirationLimits(settingNode.Setting.Description);
                // Both limits are inclusive, e.g. with limits 1 and 1000, 0 and 1001 fail while 1
                // and 1000 pass.
                bValidated = (newValue >= expirationLimits.Item1) && (newValue <= expirationLimits.Item2);
            }

            return bValidated;
        }

        /// <summary>
        /// Marks this node and its setting as changed, and marks the parent node once so its row is
        /// refreshed in bold.
        /// </summary>
        private void SetParentNodeValueChanged()
        {
            _setting.IsChangedInIDE = true;
            ChangedInIDE = true;


            var parent = Parent as SecuritySettingsNode;
            // The parent is only reported while its setting is not flagged changed, which avoids
            // repeat notifications.
            if (parent != null && parent.Setting.IsChangedInIDE == false)
            {
                ((SecuritySettingsNode)Parent).ChangedInIDE = true;
                _model.ValueChanged((SecuritySettingsNode)Parent);
            }
        }

        private void SetStringSettingValue(object value)
        {
            // Only a string counts; any other object is compared as null and would be stored as
            // null.
            if ((value as string) != _setting.EditableItem.Value)
            {
                SetParentNodeValueChanged();
                    _setting.EditableItem.Value = value as string;
                    _model.ValueChanged(this);
            }
        }

        private void SetIntegerSettingValue(object value)
        {
            int intValue;
            // Text that is not an integer is ignored with no message.
            if (int.TryParse(value as string, out intValue))
            {
                if (intValue != _setting.EditableItem.IntegerValue)
                {
                    // The node is flagged changed before validation, so a rejected value still
                    // shows bold while the old value is kept.
                    SetParentNodeValueChanged();

                    if (ValidateSettingValue(this, intValue))
                    {
                        _setting.EditableItem.IntegerValue = intValue;
                        _model.ValueChanged(this);
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(Resources.Error_PleaseCorrectValue, "Error_PleaseCorrectValue");
                    }
                }
            }
        }

        private void SetListTypeSettingValue(object value)
        {
            // Only a KeyValuePair from the combo box is accepted; plain text from a list edit is
            // ignored.
            if (value is KeyValuePair<string, string>)
            {
                KeyValuePair<string, string> kvpItem = (KeyValuePair<string, string>)value;

                if (kvpItem.Key != _setting.SelectableItemValue)
                {
                    SetParentNodeValueChanged();
                    _setting.SelectableItemValue = kvpItem.Key;
                    _model.ValueChanged(this);
                }
            }
        }
        #endregion

        /// <summary>
        /// Get lockout expiration min and max value
        /// </summary>
        /// <param name="description">description</param>
        /// <returns>Value</returns>
        private Tuple<int, int> ParseExpirationLimits(string description)
        {
            // Default Values
            int min = 1;
            int max = 1000;
            // Takes the runs of digits in the description. Limits are taken only when there are
            // exactly two, e.g. "range 7 to 90" gives 7 and 90; any other count keeps 1 and 1000.
            var numbArray = Regex.Split(description, @"\D+").Where(s => !string.IsNullOrEmpty(s)).ToArray();
            if (numbArray.Length == 2)
            {
                // A digit run too large for Int32 makes Parse throw OverflowException.
                min = Int32.Parse(numbArray[0]);
                max = Int32.Parse(numbArray[1]);
            }

            return new Tuple<int, int>(min, max);
        }
    }
}
