/*
 * Decides which object dictionary entries may be mapped into an SRDO, and runs the dialog that
 * picks one. For RX SRDOs an entry must be writable, and for TX SRDOs it must be readable. Both
 * require a safety-compatible data type other than BOOLEAN, an index outside a set of fixed
 * ranges, and a user or zero owner. AddSRDOMappingForm reuses the PDO mapping dialog, choosing the
 * filter from the SRDO's allowed direction and enabling OK only when the selection fits the SRDO's
 * remaining size. SetFormData must run before the selection handler, because it sets _SRDO and
 * _uiEditMappingByteSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms
{
    public static class SRDOObjectMappingFilter
    {
        /// <summary>
        /// Predicate for RX SRDOs. Indices 0x1400–0x1BFF, 0x1301–0x1340, 0x1381–0x13C0 and 0x13FF
        /// are always rejected. A simple object passes if it is writable and of a safety-compatible
        /// type other than BOOLEAN, and a structured object passes if at least one of its
        /// sub-objects passes this same check.
        /// </summary>
        public static bool RSRDDOMappingFilter(IODObject obj)
        {

            if ((obj.Index >= 0x1400 && obj.Index <= 0x1BFF) || 
                (obj.Index >= 0x1301 && obj.Index <= 0x1340) || 
                (obj.Index >= 0x1381 && obj.Index <= 0x13C0) || 
                obj.Index == 0x13FF)
            {
                return false;
            }

            //
            // We don't want to expose predefined objects to the user.
            // So we only accept objects if the owner is the user or virtually empty.
            //
            if (obj.Owner == ObjectOwner.User || (int) obj.Owner == 0)
            {
                if (obj is IStructuredObject)
                {
                    var structObjects =
                        new List<ISimpleObject>(((IStructuredObject)obj).SubObjectList.Where(RSRDDOMappingFilter));

                    return (structObjects.Count > 0);
                }
                else if (obj is ISimpleObject)
                {
                    ISimpleObject simple = obj as ISimpleObject;
                    return simple.AccessType.IsWriteable() 
                        && simple.DataType.IsSafetyCompatible()
                        && simple.DataType != DataTypes.BOOLEAN;
                }
            }

            return false;
        }

        /// <summary>
        /// Mirror of RSRDDOMappingFilter for TX SRDOs, differing only in requiring readable rather
        /// than writable access.
        /// </summary>
        public static bool TSRDDOMappingFilter(IODObject obj)
        {

            if ((obj.Index >= 0x1400 && obj.Index <= 0x1BFF) ||
                (obj.Index >= 0x1301 && obj.Index <= 0x1340) ||
                (obj.Index >= 0x1381 && obj.Index <= 0x13C0) || 
                obj.Index == 0x13FF)
                
            {
                return false;
            }

            //
            // We don't want to expose predefined objects to the user.
            // So we only accept objects if the owner is the user or virtually empty.
            //
            if (obj.Owner == ObjectOwner.User || (int)obj.Owner == 0)
            {
                if (obj is IStructuredObject)
                {
                    var structObjects =
                        new List<ISimpleObject>(((IStructuredObject)obj).SubObjectList.Where(TSRDDOMappingFilter));

                    return (structObjects.Count > 0);
                }
                else if (obj is ISimpleObject)
                {
                    ISimpleObject simple = obj as ISimpleObject;
                    return simple.AccessType.IsReadable()
                        && simple.DataType.IsSafetyCompatible()
                        && simple.DataType != DataTypes.BOOLEAN;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Reuses the PDO mapping dialog, replacing its object filter and its fit check with SRDO
    /// rules.
    /// </summary>
    sealed class AddSRDOMappingForm : AddPDOMappingForm
    {
        private SRDOObject _SRDO;
     
        #region Constructor

        public AddSRDOMappingForm()
        {
            Text = Strings.SelectSRDOMappingDialogName;
        }

        #endregion

        #region Data transfer

        /// <summary>
        /// Shows the object dictionary filtered by the SRDO's allowed direction; for any other
        /// direction the filter passed to ODModel stays null. When editing an existing mapping,
        /// that entry's object is preselected and its size is credited back before the OK check
        /// runs; for a new mapping the credit is 0.
        /// </summary>
        public void SetFormData(SRDOObject SRDO, PDOMappingEntry mapping, CANObjectDictionary OD)
        {
            try
            {
                PDOMappingEntry mappingEntry = null;
                _ODView.BeginUpdate();

                _ODView.MultiSelect = false;

                _OD = OD;
                _SRDO = SRDO;

                Predicate<IODObject> objectFilter = null;

                if (SRDO.AllowedInformationDirection == InformationDirection.RX)
                {
                    objectFilter = SRDOObjectMappingFilter.RSRDDOMappingFilter;
                }
                else if (SRDO.AllowedInformationDirection == InformationDirection.TX)
                {
                    objectFilter = SRDOObjectMappingFilter.TSRDDOMappingFilter;
                }

                _model = new ODModel(null, _ODView, _OD, objectFilter, false, true, false, null, null);

                _ODView.Model = _model;
                _ODView.Refresh();

                if (mapping != null)
                {
                    mappingEntry = mapping;
                    // Converts bits to bytes by integer division; for example, a 16-bit entry
                    // frees 2 bytes.
                    _uiEditMappingByteSize = (uint) (mappingEntry.byBitSize/8);
                    SelectObjects(new List<IODObject> {(IODObject) mappingEntry.MappedObj});
                    _PDOView_SelectionChanged(this, System.EventArgs.Empty);
                }

                if (mappingEntry == null) _uiEditMappingByteSize = 0;
            }
            finally
            {
                // EndUpdate runs even if building the model throws, so the view is not left in
                // update mode.
                _ODView.EndUpdate();
            }
        }
        #endregion
        #region EventHandler

        /// <summary>
        /// Starts from a budget of 8 plus the bytes of the entry being edited, minus the SRDO's
        /// current uiByteSize, then subtracts each selected simple object's data type size. OK is
        /// enabled only if some simple object was selected and the budget never went below zero.
        /// For example, uiByteSize 6 while editing a 2-byte entry gives 4; a type of size 4 leaves
        /// 0 and enables OK, while a size of 5 gives -1 and disables it.
        /// </summary>
        protected override void _PDOView_SelectionChanged(object sender, System.EventArgs e)
        {
            var iMappingSize = (8 + (int) _uiEditMappingByteSize) - (int) _SRDO.uiByteSize;

            var bOk = false;
            if (_ODView.SelectedNodes.Count > 0)
            {
                foreach (var treeTableViewNode in _ODView.SelectedNodes)
                {
                    var pNode = _ODView.GetModelNode(treeTableViewNode) as ODNode;
                    // Structured objects and other nodes are skipped, so they neither use budget
                    // nor enable OK.
                    if ((pNode != null) && (pNode.ItemData is ISimpleObject))
                    {
                        var uiDatatypeSize = ((ISimpleObject) pNode.ItemData).DataType.GetDataTypeSize();
                        iMappingSize -= (int) uiDatatypeSize;
                        if (iMappingSize >= 0)
                        {
                            bOk = true;
                        }
                        else
                        {
                            bOk = false;
                            break;
                        }
                    }
                }
            }

            if (bOk)
            {
                _btOK.Enabled = true;
            }
            else
            {
                _btOK.Enabled = false;
            }
        }
        #endregion
    }
}
