/*
 * Leaf row under an SRDOMappingLabelNode that shows the label's plain or inverse mapping entry in
 * the four columns defined by SRDOMappingNodeModel. The constructor looks up the data type name in
 * the slave's object dictionary and caches it. SelectNewMappingObject, called from the mapping
 * editor's BeginEdit, opens a dialog, writes the chosen entry back into the label's SRDOMapping
 * and recomputes the cached type. The node never has children, and SetValue only raises a change
 * notification.
 */
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;

using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms
{
    internal class SRDOMappingNode : ITreeTableNode
    {
        readonly SRDOMappingLabelNode _LabelNode;

        /// <summary>
        /// Cached upper-case type name; it stays empty when there is no mapping or the object
        /// lookup finds nothing.
        /// </summary>
        private String _sDatatype = String.Empty;

        public SRDOMappingNode(SRDOMappingLabelNode LabelNode)
        {
            _LabelNode = LabelNode;

            CANObjectDictionary lOd = _LabelNode.Model.SlaveParameter.OD;
            if (lOd != null && _LabelNode.Mapping != null)
            {
                // Looks up the exact sub-index first, then retries with -1 as the sub-index if
                // that fails.
                ISimpleObject lSObj = lOd.GetObject(_LabelNode.Mapping.uiMappedIndex, _LabelNode.Mapping.byMappedSubIdx) as ISimpleObject;
                if (lSObj == null)
                {
                    lSObj = lOd.GetObject(_LabelNode.Mapping.uiMappedIndex, -1) as ISimpleObject;
                }
                if (lSObj != null)
                {
                    // If the safety check succeeds, its out value is used unchanged; otherwise the
                    // raw type class name is used in upper case.
                    if (!SafetyHelper.CheckSafetyDataType(lSObj.DataType.GetTypeClass().ToString().ToUpperInvariant(), out _sDatatype))
                    {
                        _sDatatype = lSObj.DataType.GetTypeClass().ToString().ToUpperInvariant();
                    }
                }
            }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return _LabelNode; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            // With no mapping, the name column shows the not-set text and every other column is
            // empty.
            if (_LabelNode.Mapping == null)
            {
                if (nColumnIndex == SRDOMappingNodeModel.COLUMN_NAME)
                {
                    return Strings.DataObjectNotSet;
                }

                return String.Empty;
            }

            switch (nColumnIndex)
            {
                case SRDOMappingNodeModel.COLUMN_NAME:
                    return _LabelNode.Mapping.stMappingName;
                case SRDOMappingNodeModel.COLUMN_OBJECT:
                    // Index 0x6000 with sub-index 1 gives "16#6000sub01": the index is written in
                    // hex without padding, and the sub-index is padded to two digits.
                    return "16#" + _LabelNode.Mapping.uiMappedIndex.ToString("X") + "sub" + _LabelNode.Mapping.byMappedSubIdx.ToString("X2");
                case SRDOMappingNodeModel.COLUMN_DATATYPE:
                    return  _sDatatype;
                case SRDOMappingNodeModel.COLUMN_BITLENGTH:
                    // Returns the byte value itself, not a string.
                    return _LabelNode.Mapping.byBitSize;
                default:
                    return String.Empty;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Every column reports as editable, so a click in any cell reaches the mapping editor.
            return true;
        }

        /// <summary>
        /// Returns true only when the dialog closes with OK and returns exactly one entry;
        /// otherwise the mapping is left unchanged.
        /// </summary>
        public bool SelectNewMappingObject()
        {
            CANObjectDictionary lOd = _LabelNode.Model.SlaveParameter.OD;
            SRDOObject lObj = _LabelNode.SRDOMapping.SRDO;
            
            using (AddSRDOMappingForm add = new AddSRDOMappingForm())
            {
                PDOMappingEntry lInit = _LabelNode.Mapping;
                // When the entry is unset, the dialog starts from the same kind of entry on the
                // SRDO's last mapping, and failing that from the opposite kind on this node's own
                // mapping.
                if (lInit == null)
                {
                    if(lObj != null && lObj.lMappings.Count > 0)
                    {
                        SRDOMapping lMap = lObj.lMappings[lObj.lMappings.Count - 1];
                        if(_LabelNode.IsPlainObject)
                        {
                            lInit = lMap.MappingPlainObject;
                        }
                        else
                        {
                            lInit = lMap.MappingInverseObject;
                        }
                    }

                    if(lInit == null)
                    {
                        if (_LabelNode.IsPlainObject)
                        {
                            lInit = _LabelNode.SRDOMapping.MappingInverseObject;
                        }
                        else
                        {
                            lInit = _LabelNode.SRDOMapping.MappingPlainObject;
                        }
                    }
                }

                add.SetFormData(lObj, lInit, lOd);

                // Shown modally, with the model's view as its owner.
                if (add.ShowDialog(_LabelNode.Model.View) == System.Windows.Forms.DialogResult.OK)
                {
                    var lParameter = add.GetFormData();

                    if (lParameter != null && lParameter.Count == 1)
                    {
                        if (_LabelNode.IsPlainObject)
                        {
                            _LabelNode.SRDOMapping.MappingPlainObject = lParameter[0];
                        }
                        else
                        {
                            _LabelNode.SRDOMapping.MappingInverseObject = lParameter[0];
                        }

                        // Here the unconverted type name is checked and the result is upper-cased
                        // afterwards, so either branch gives an upper-case name.
                        if (SafetyHelper.CheckSafetyDataType(lParameter[0].MappedObj.DataType.GetTypeClass().ToString(), out _sDatatype))
                            _sDatatype = _sDatatype.ToUpperInvariant();
                        else
                            _sDatatype = lParameter[0].MappedObj.DataType.GetTypeClass().ToString().ToUpperInvariant();
                        return true;
                    }
                }
            }

            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Ignores the column and the value; it only raises the model's change notification for
            // this node.
            _LabelNode.Model.RaiseChanged(new TreeTableModelEventArgs(_LabelNode, 0, this));
        }

        /// <summary>
        /// A leaf node has no children, so there is nothing to swap.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
    }
}
