/*
 * Tree nodes for the table of configuration parameter groups. Each ConfigPgNode is a root row
 * wrapping a ConfigParameterGroup and owns one ConfigSignalNode child per entry of the group's
 * SignalList, in the same order. GetValue and SetValue map fixed column indices onto the wrapped
 * data. Every SetValue reports through the model's RaiseChanged, which in turn triggers
 * consistency checks. CheckConsistency validates a group against all groups in the model and
 * stores the first error tooltip in ErrorText on the group and on each affected signal. GetValue
 * turns that text into a warning icon, and GetToolTipText shows it on the name column.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors;
using PELTELOR.ElreVia.DeviceEditorJ1939.Util;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
    internal class ConfigPgNode : ITreeTableNode2 , IConfigPgSignalNode
    {
        public ConfigParameterGroup ItemData { get; }
        private readonly ConfigPgSelectModel _model;
        /// <summary>
        /// Kept index-aligned with ItemData.SignalList; UpdateChildNodes rebuilds it and
        /// SwapChildren swaps both lists together.
        /// </summary>
        private readonly List<ConfigSignalNode> _children = new List<ConfigSignalNode>();
        /// <summary>
        /// Column indices must match the order in which ConfigPgSelectModel adds its columns.
        /// </summary>
        public const int ColumnEnable = 0;
        public const int ColumnId = 1;
        public const int ColumnName = 2;
        public const int ColumnBitposition = 3;
        public const int ColumnLength = 4;
        public const int ColumnType = 5;

        public ConfigPgNode(ConfigParameterGroup item, ConfigPgSelectModel model)
        {
            ItemData = item;
            _model = model;
            // Also runs a first consistency check. When called from AddConfigPgNode, this node is
            // not yet a root, so its own group is missing from the list it is checked against; the
            // model checks again after adding it.
            UpdateChildNodes();
        }

        public string ErrorText { get; set; }

        public string GetToolTipText(int nColumnIndex)
        {
            if (nColumnIndex == ColumnName)
                return ErrorText;
            else
                return string.Empty;
        }

        /// <summary>
        /// Re-entry guard. RaiseChanged below makes the model check every group, including this
        /// one, and that nested call returns here at once.
        /// </summary>
        private bool _inCheckConsistency;

        public void CheckConsistency()
        {
            if (_inCheckConsistency)
                return;
            _inCheckConsistency = true;

            var allPgs = _model.GetAllNodes().Select(node => node.ItemData).ToList();

            // The result mixes group-level and signal-level errors, which are split by type below.
            var checkConsistencyList = ItemData.CheckConsistency(-1, System.Guid.Empty, false, allPgs, _model.LocalDevice);

            var pgErrors = checkConsistencyList.OfType<PgErrorBase>().ToList();

            // Signal errors are grouped by the signal they refer to, so each child row can look up
            // its own list.
            var pgSignalErrors = checkConsistencyList.OfType<SignalErrorBase>().GroupBy(item => item.Signal).ToDictionary(item => item.Key, item => item.ToList());

            bool raiseChanged = false;
            bool raiseStructureChanged = false;

            // Each child gets the tooltip of its signal's first error, or an empty string. Any
            // change to a child marks a structure change so that child rows are redrawn.
            foreach (var node in _children)
            {
                var tooltip = string.Empty;
                if (pgSignalErrors.TryGetValue(node.ItemData, out var errors) && errors.Count > 0)
                {
                    tooltip = errors[0].Tooltip;
                }

                if (tooltip != node.ErrorText)
                {
                    node.ErrorText = tooltip;
                    raiseStructureChanged = true;
                }
            }

            // The group's own tooltip comes from its first group error. If there is none but any
            // signal has errors, a generic tooltip is used. Otherwise it is empty, which also
            // removes the warning icon.
            var errorTooltip = string.Empty;
            if (pgErrors.Count > 0)
            {
                errorTooltip = pgErrors[0].Tooltip;
            }
            else if (pgSignalErrors.Count > 0)
            {
                errorTooltip = ErrorTexts.PgWithSignalErrorsTooltip;
            }

            if (errorTooltip != ErrorText)
            {
                ErrorText = errorTooltip;
                raiseChanged = true;
            }

            if (raiseChanged)
            {
                // Passes this node as the changed child with no parent, so the model treats it as
                // a group change.
                _model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
            }

            if (raiseStructureChanged)
            {
                // Passes this node as parent so the view refreshes its child rows.
                _model.RaiseStructureChanged(new TreeTableModelEventArgs(this, -1, null));
            }

            // Cleared only at the end, so the RaiseChanged calls above cannot start a nested check
            // of this node.
            _inCheckConsistency = false;
        }

        public void UpdateChildNodes()
        {
            // Matches nodes by object identity, so a signal keeps its existing node and that
            // node's ErrorText even if its values changed.
            var existingNodes = new Dictionary<ConfigSignal, ConfigSignalNode>(ReferenceComparer<ConfigSignal>.Instance);
            foreach (var signalNode in _children)
            {
                existingNodes.Add(signalNode.ItemData, signalNode);
            }

            // Nodes for signals no longer in SignalList are dropped, and new signals get fresh
            // nodes.
            _children.Clear();
            foreach (var signal in ItemData.SignalList)
            {
                if (!existingNodes.TryGetValue(signal, out var signalNode))
                {
                    signalNode = new ConfigSignalNode(this, signal, _model);
                }
                _children.Add(signalNode);
            }

            CheckConsistency();
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ColumnEnable:
                    // A read-only view gets the disabled variants. MySeveralCheckStatesEditor
                    // toggles only Checked and Unchecked, so these cannot be toggled.
                    if (_model.View.ReadOnly)
                    {
                        return ItemData.Enabled ? SeveralCheckedStates.CheckedDisabled : SeveralCheckedStates.UncheckedDisabled;
                    }
                    else
                    {
                        return ItemData.Enabled ? SeveralCheckedStates.Checked : SeveralCheckedStates.Unchecked;
                    }
                case ColumnId:
                    return ItemData.uiPGN;

                case ColumnName:
                    // The warning icon appears only while ErrorText is non-empty.
                    return new IconLabelTreeTableViewCellData(string.IsNullOrEmpty(ErrorText) ? null : ConfigPgSelectModel.WarningIcon, ItemData.sName);

                case ColumnBitposition:
                    return string.Empty;

                case ColumnLength:
                    return ItemData.usLength;

                case ColumnType:
                    // Any type other than BROADCAST is shown as peer-to-peer.
                    return ItemData.Type == DAOLayer.ParameterGroup.PGType.BROADCAST ? Strings.Broadcast : Strings.Peer2Peer;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public bool HasChildren => _children.Count > 0;

        public int ChildCount => _children.Count;

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case ColumnEnable:
                    // Only Checked enables the group; any other state disables it. A value that is
                    // not a SeveralCheckedStates throws on the cast.
                    ItemData.Enabled = (SeveralCheckedStates) value == SeveralCheckedStates.Checked;
                    break;
                case ColumnId:
                    ItemData.PropertyList[ConfigParameterGroup.PgnId].Value = value;
                    break;
                case ColumnName:
                    ItemData.PropertyList[ConfigParameterGroup.NameId].Value = (value as IconLabelTreeTableViewCellData)?.Label;
                    break;
                case ColumnLength:
                    ItemData.PropertyList[ConfigParameterGroup.BytesizeId].Value = value;
                    break;
            }
            // Raised after every call, even for columns with no case, so the model re-checks all
            // groups.
            _model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Non-signal nodes report -1.
            if (!(node is ConfigSignalNode child))
                return -1;
            return _children.IndexOf(child);
        }

        /// <summary>
        /// Swaps SignalList and _children together so they stay aligned. Both indices must be valid
        /// for both lists.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            var signalSwap = ItemData.SignalList[nIndex1];
            ItemData.SignalList[nIndex1] = ItemData.SignalList[nIndex2];
            ItemData.SignalList[nIndex2] = signalSwap;

            var nodeSwap = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = nodeSwap;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // An index at or past the count returns null; a negative index throws from the list
            // indexer.
            if (nIndex < _children.Count) return _children[nIndex];
            return null;
        }

        /// <summary>
        /// Bit position and type are not editable on group rows.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ColumnEnable:
                case ColumnId:
                case ColumnName:
                case ColumnLength:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Groups are root rows and have no parent node.
        /// </summary>
        public ITreeTableNode Parent => null;
        public string GetUnit(int nModelColumnIndex)
        {
            // Appended by ConfigPgLabelViewRenderer; a length of 8 is shown as "8 Bytes".
            if (nModelColumnIndex == ColumnLength)
                return "Bytes";
            return string.Empty;
        }

        public bool ShowAdditionalHexadecimalInfo(int nModelColumnIndex)
        {
            // Only the PGN column gets the hex suffix.
            if (nModelColumnIndex == ColumnId)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Leaf row for one signal of a group. It shares the column layout of ConfigPgNode, and each
    /// change re-checks only its parent group.
    /// </summary>
    internal class ConfigSignalNode : ITreeTableNode2 , IConfigPgSignalNode
    {
        private readonly ConfigPgNode _pg;
        private readonly ConfigPgSelectModel _model;

        public const int EnableId = 0;
        public const int ColumnId = 1;
        public const int ColumnName = 2;
        public const int ColumnBitposition = 3;
        public const int ColumnLength = 4;
        public const int ColumnType = 5;

        /// <summary>
        /// The columns of a signal row that give its place in the PG's memory.
        /// </summary>
        public enum Headline
        {
            /// <summary>
            /// Enum values equal the column indices of the start bit and size columns.
            /// </summary>
            Start = ColumnBitposition,
            Size = ColumnLength
        }

        public ConfigSignalNode(ConfigPgNode pg, ConfigSignal signal, ConfigPgSelectModel model)
        {
            _pg = pg;
            ItemData = signal;
            _model = model;
        }

        public ConfigSignal ItemData { get; }
        public int ChildCount => 0;
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public string ErrorText { get; set; }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case EnableId:
                    // Signal rows have no enable state; PgOnlyCheckboxTreeTableViewRenderer leaves
                    // this cell blank.
                    return false;
                case ColumnId:
                    return ItemData.uiSPN;
                case ColumnName:
                    return new IconLabelTreeTableViewCellData(string.IsNullOrEmpty(ErrorText) ? null : ConfigPgSelectModel.WarningIcon, ItemData.sName);
                case ColumnBitposition:
                    // Shown as one bit offset from the start of the group. If ONE_BYTE is 8, byte
                    // 2 and bit 3 give 19.
                    return ItemData.BytePosition*J1939Constants.ONE_BYTE+ItemData.BitPosition;
                case ColumnLength:
                    return ItemData.usBitSize;
                case ColumnType:
                    return string.Empty;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public bool HasChildren => false;

        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case ColumnId:
                case ColumnName:
                case ColumnBitposition:
                case ColumnLength:
                    return true;
                default:
                    return false;
            }
        }

        public ITreeTableNode Parent => _pg;
        public string GetToolTipText(int nColumnIndex)
        {
            if (nColumnIndex == ColumnName)
                return ErrorText;
            return string.Empty;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case ColumnId:
                    ItemData.PropertyList[ConfigSignal.SpnId].Value = value;
                    break;
                case ColumnName:
                    ItemData.PropertyList[ConfigSignal.NameId].Value = (value as IconLabelTreeTableViewCellData)?.Label;
                    break;
                case ColumnLength:
                    ItemData.PropertyList[ConfigSignal.BitsizeId].Value = value;
                    break;
                case ColumnBitposition:
                    // The editor must supply a boxed uint, or the cast throws. This is the inverse
                    // of GetValue: 19 splits into bit 3 and byte 2 when ONE_BYTE is 8.
                    var bitOffset = (uint) value;
                    ItemData.PropertyList[ConfigSignal.BitpositionId].Value = (byte) (bitOffset % J1939Constants.ONE_BYTE);
                    ItemData.PropertyList[ConfigSignal.BytepositionId].Value = bitOffset / J1939Constants.ONE_BYTE;
                    break;
            }
            // Parent is the group and child is this row, so the model re-checks only that group.
            _model.RaiseChanged(new TreeTableModelEventArgs(_pg, nColumnIndex, this));
        }

        /// <summary>
        /// Signal rows have no children, so there is nothing to swap.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        public string GetUnit(int nModelColumnIndex)
        {
            if (nModelColumnIndex == ColumnLength)
                return "Bits";
            return string.Empty;
        }

        public bool ShowAdditionalHexadecimalInfo(int nModelColumnIndex)
        {
            return false;
        }
    }
}
