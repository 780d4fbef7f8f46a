/*
 * Object row under a label row, showing name, object, data type and bit length of the half its
 * label selects. The data type is taken once, at construction, from the object dictionary. It is
 * replaced when the user picks a new object through SelectNewMappingObject, which the tree editor
 * calls to open the object selection dialog. The other values are read live from the label's
 * mapping, so clearing an object there shows the not-set text without rebuilding the row.
 */
using System;


using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbus;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    class SRDOMappingNode : ITreeTableNode
    {
        SRDOMappingLabelNode _LabelNode = null;
        /// <summary>
        /// Holds the safety type name from the check, or the raw dictionary type if the check
        /// fails; it stays empty when no object is found.
        /// </summary>
        string _sDatatype = string.Empty;

        public SRDOMappingNode(SRDOMappingLabelNode LabelNode)
        {
            this._LabelNode = LabelNode;
            // Without an object dictionary or a set object, the type stays empty.
            if (this._LabelNode.Model.Editor.OD != null && this._LabelNode.Mapping != null)
            {
                ODObject odobject = this._LabelNode.Model.Editor.OD.GetObject((int)this._LabelNode.Mapping.uiIndex, (byte)this._LabelNode.Mapping.usSubIndex);
                if (odobject != null)
                {
                    // The out parameter is written by the check either way; on failure it is
                    // overwritten with the dictionary's own type name.
                    if (!PELTELOR.ElreVia.DeviceEditorCANbus.Safety.SRDOHelper.CheckSafetyDataType(odobject.sDataType, out this._sDatatype))
                    {
                        this._sDatatype = odobject.sDataType;
                    }
                }
            }
        }

        #region ITreeTableNode Members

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
            get
            {
                return this._LabelNode;
            }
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
            // With no object set, only the name column shows a text.
            if (this._LabelNode.Mapping == null)
            {
                switch (nColumnIndex)
                {
                    case SRDOMappingNodeModel.COLUMN_NAME:
                        return Strings.DataObjectNotSet;
                    case SRDOMappingNodeModel.COLUMN_OBJECT:
                        return string.Empty;
                    case SRDOMappingNodeModel.COLUMN_DATATYPE:
                        return string.Empty;
                    case SRDOMappingNodeModel.COLUMN_BITLENGTH:
                        return string.Empty;
                    default:
                        return string.Empty;
                }
            }

            switch (nColumnIndex)
            {
                case SRDOMappingNodeModel.COLUMN_NAME:
                    return this._LabelNode.Mapping.stName;
                case SRDOMappingNodeModel.COLUMN_OBJECT:
                    return this._LabelNode.Mapping.DisplayString;
                case SRDOMappingNodeModel.COLUMN_DATATYPE:
                    return this._sDatatype;
                case SRDOMappingNodeModel.COLUMN_BITLENGTH:
                    // The bit length is returned as a number, unlike the string values of the
                    // other columns.
                    return this._LabelNode.Mapping.uiLength;
                default:
                    return string.Empty;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            // Every column follows only the SRDO's read-only flag.
            return !this._LabelNode.SRDOMapping.Parent.IsMappingReadOnly;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // No value is stored here; the object itself is replaced in SelectNewMappingObject, so
            // the model is only told that the row changed.
            this._LabelNode.Model.RaiseChanged(new TreeTableModelEventArgs(this._LabelNode, 0, this));
        }

        public bool SelectNewMappingObject()
        {
            ObjectDictionary od = this._LabelNode.Model.Editor.OD;
            using (RemoteDeviceSDOSelect frmRemoteDeviceSDOSelect = new RemoteDeviceSDOSelect())
            {
                // The dialog preselects the current object. If none is set, it tries the same half
                // of the last mapping in the SRDO's list, then the other half of this mapping.
                PDOMapping setsel = this._LabelNode.Mapping;
                if (setsel == null)
                {
                    if((this._LabelNode.SRDOMapping.Parent != null) && (this._LabelNode.SRDOMapping.Parent.MappingList.Count > 0))
                    {
                        SRDOMapping sibling = this._LabelNode.SRDOMapping.Parent.MappingList[this._LabelNode.SRDOMapping.Parent.MappingList.Count - 1];
                        setsel = this._LabelNode.IsPlainObject ? sibling.PlainObject : sibling.InverseObject;
                    }
                    if (setsel == null)
                    {
                        setsel = this._LabelNode.IsPlainObject ? this._LabelNode.SRDOMapping.InverseObject : this._LabelNode.SRDOMapping.PlainObject;
                    }
                }
                frmRemoteDeviceSDOSelect.SetSRDOMappingMode(od, 1, setsel);
                if (frmRemoteDeviceSDOSelect.ShowDialog(this._LabelNode.Model.View) == System.Windows.Forms.DialogResult.OK)
                {
                    // Selecting more than one object leaves the mapping unchanged and reports no
                    // change.
                    if(frmRemoteDeviceSDOSelect.GetNumberSelected() > 1)
                    {
                        return false;
                    }

                    // A fresh PDOMapping is stored first, so the Mapping property returns it and
                    // GetFormData can fill it in place.
                    if (this._LabelNode.IsPlainObject)
                    {
                        this._LabelNode.SRDOMapping.PlainObject = new PDOMapping();
                    }
                    else
                    {
                        this._LabelNode.SRDOMapping.InverseObject = new PDOMapping();
                    }
                    frmRemoteDeviceSDOSelect.GetFormData(this._LabelNode.Mapping);
                    ODObject odo = new ODObject();
                    // A separate ODObject receives the selected entry's dictionary data and is
                    // used only for its data type.
                    frmRemoteDeviceSDOSelect.GetFormData(odo);

                    string sND;
                    // A safety type updates this row's type and, for the plain half only, the
                    // mapping's Datatype; the inverse half never changes it.
                    if (PELTELOR.ElreVia.DeviceEditorCANbus.Safety.SRDOHelper.CheckSafetyDataType(odo.sDataType, out sND))
                    {
                        if (this._LabelNode.IsPlainObject)
                        {
                            this._LabelNode.SRDOMapping.Datatype = sND;
                        }
                        this._sDatatype = sND;
                    }
                    else
                    {
                        this._sDatatype = odo.sDataType;
                    }
                    
                    // Returning true makes the editor create its placeholder control.
                    return true;
                }
            }
            return false;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
