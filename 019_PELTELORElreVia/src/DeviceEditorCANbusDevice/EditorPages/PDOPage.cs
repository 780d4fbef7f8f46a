/*
 * Hosts a transmit and a receive PDO editor for a CANbus local device and keeps them supplied with
 * the node ID, the device's PDO data and the PDO templates. Setting ConnectorEditorFrame
 * subscribes to its ParameterChanged event, and UpdateNodeID pushes the node ID into both editors.
 * Making the page visible through IsHidden runs Reload. Reload builds the PDO data and the padded
 * template lists from Editor.SlaveParameter, hands them to the editors, then reapplies the stored
 * position. EditorPagePosition packs the focused editor's selection into a position, and
 * UpdateEditorPosition unpacks a stored position back into a selection, so Editor must be set
 * before the page is shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages
{
	/// <summary>
	/// Adjusting PDOs
	/// </summary>
	public partial class PDOPage : EditorPageBase, IEditorPageAppearance3, IVisibleEditor
    {
        #region "Variables"
        // the frame in which this editorpage is placed
        private IConnectorEditorFrame _frame;

        /// <summary>
        /// Both editors come from the split view; the transmit editor works on indexes from 0x1800,
        /// the receive editor on indexes from 0x1400.
        /// </summary>
        private readonly PDOEditorControl _TPDOEditor;
        private readonly PDOEditorControl _RPDOEditor;

        private UInt32 _uiNodeID;
        private bool _isOnline = false;
        // Page is visible
        private bool _bIsVisible = false;

        //the desired editor position of this page
        private uint _desiredEditorPagePosition;

        #endregion

        #region constructor

        public PDOPage()
		{
            InitializeComponent();
            // Must follow InitializeComponent, because _pdoView is only created there.
            _TPDOEditor = _pdoView.TPDOEditor;
            _RPDOEditor = _pdoView.RPDOEditor;
		}

        #endregion

        #region properties
        public override string PageName
        {
            get { return Strings.PDOPageName; }
        }
        public string PageIdentifier
        {
            get { return "CANbusLocalDevicePDO"; }
        }
        public int ConnectorId { get; set; }

        /// <summary>
        /// the ConnectorEditorFrame of this page
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _frame; }
            set
            {
                // When cleared, only the handler is removed and the setter returns before
                // assigning or refreshing the node ID.
                if ((value == null) && (_frame != null))
                {
                    _frame.ParameterChanged -= new ParameterChangedEventHandler(OnParameterChanged);
                    return;
                }
                _frame = value;
                if (_frame != null)
                {
                    _frame.ParameterChanged += new ParameterChangedEventHandler(OnParameterChanged);
                }
                // Runs even when the new frame is null; the resulting exception is swallowed
                // inside UpdateNodeID.
                UpdateNodeID(null);
            }
        }

        private void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            // Only changes to the node ID parameter matter to this page; all other parameter
            // changes are ignored.
            if ((e.Parameter != null) && (e.Parameter.Id == CANConstants.CAN_DEVICE_NODEID))
            {
                UpdateNodeID(e.Parameter);
            }
        }

        private void UpdateNodeID(IParameter NodeIDParam)
        {
            try
            {
                if (NodeIDParam == null)
                {
                    // With no parameter given, it is looked up on the connector identified by
                    // Editor.ConnectorId. Any failure here or in the conversion is caught below,
                    // so the editors keep their previous node ID.
                    NodeIDParam = _frame.GetConnector(Editor.ConnectorId, false).HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID);
                }
                if (NodeIDParam != null)
                {
                    Object oValue;
                    TypeClass type;
                    // The parameter's IEC value is converted to an integer object first, then to
                    // UInt32.
                    APEnvironment.LanguageModelMgr.GetConverterFromIEC().GetInteger(NodeIDParam.Value, out oValue, out type);
                    _uiNodeID = Convert.ToUInt32(oValue);
                    _TPDOEditor.NodeID = this._uiNodeID;
                    _RPDOEditor.NodeID = this._uiNodeID;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// reference to the EditorControl which contain this page
        /// </summary>
        public CANBusLocalDeviceEditor Editor { get; set; }

        /// <summary>
        /// Reload the current EditorPage content: create the PDO editor controls, fill with descriptions from the RuntimeParameterSet
        /// and adjust the size
        /// </summary>
        public void Reload()
        {
            // load only if visible
            if (!_bIsVisible)
                return;
            
            // pdoInfo holds the device's actual object dictionary; the templates come from the
            // profile database, or from an empty dictionary when no device description exists.
            PDOInfo pdoInfo = new PDOInfo(Editor.SlaveParameter.OD);

            PDOInfo pdoTemplates;

            if (Editor.SlaveParameter.Database == null) {
                //if there is no device description, we are using the new CANopen Slave Runtime
                pdoTemplates = new PDOInfo(new CANObjectDictionary());
            } else {
                pdoTemplates = new PDOInfo(Editor.SlaveParameter.Database.ProfileDatabase);
            }
            //empty profilePDO mapping: create a fixed list of PDOs
            uint iFirstPDOIndex;
            // Pass 0 fills the receive templates, pass 1 the transmit templates.
            for (int i = 0; i < 2; i++)
            {
                SortedList<UInt32, PDOObject> pdos;
                if (i == 0)
                {
                    pdos = pdoTemplates.lRxPDOList;
                    iFirstPDOIndex = 0x1400; //0x200 max PDOs
                }
                else
                {
                    pdos = pdoTemplates.lTxPDOList;
                    iFirstPDOIndex = 0x1800; //0x200 max PDOs
                }
                // Adds a default PDOObject for every missing index, so each list covers 512
                // entries: 0x1400–0x15FF for receive and 0x1800–0x19FF for transmit. Entries that
                // already exist are left untouched.
                for (uint u = iFirstPDOIndex; u <= (iFirstPDOIndex+0x1FF); u++)
                {
                    if (!pdos.ContainsKey(u))
                    {
                        PDOObject newpdo = new PDOObject();
                        newpdo.uiIndex = u;
                        newpdo.SetDefaultSettings(null);
                        pdos.Add(u, newpdo);
                    }
                }
            }
                
            // Both editors share one pdoInfo, but each gets only its own direction's templates.
            _TPDOEditor.PDOInfo = pdoInfo;
            _TPDOEditor.PDOTemplates = pdoTemplates.lTxPDOList;
            _TPDOEditor.SlaveParameter = Editor.SlaveParameter;                   
            _TPDOEditor.Reload();
            _RPDOEditor.PDOInfo = pdoInfo;
            _RPDOEditor.PDOTemplates = pdoTemplates.lRxPDOList;
            _RPDOEditor.SlaveParameter = Editor.SlaveParameter;
            _RPDOEditor.Reload();

            // Reapplies the selection saved when the page was last hidden or positioned.
            UpdateEditorPosition();
        }

        public IList<Control> OnlineModeExcludeList
        {
            // A new list holding only the split view is built on each call.
            get { return new List<Control> { _pdoView }; }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                // Editing is blocked while online, and also whenever no device description is
                // available.
                _TPDOEditor.ReadOnly = value || !Editor.SlaveParameter.IsDevdescAvailable;
                _RPDOEditor.ReadOnly = value || !Editor.SlaveParameter.IsDevdescAvailable;
                _isOnline = value;
            }
        }
        public bool HasOnlineMode
        {
            get { return false; }
        }
        #region IEditorPageAppearance Members

        public bool IsHidden
        {
            get { return !_bIsVisible; }
            set
            {
                // Showing the page reloads it. Hiding it saves the current position so the next
                // Reload can restore the selection.
                _bIsVisible = !value;
                if (_bIsVisible)
                {
                    Reload();
                }
                else
                {
                    _desiredEditorPagePosition = base.EditorPagePosition;
                }
            }
        }
        #endregion

        public static long CalculatePagePosition(IODObject obj)
        {
            return CalculatePagePosition((int)obj.Index, obj.SubIndex);
        }
        public static long CalculatePagePosition(int iIndex, int iSubIndex)
        {
            int iInfo = 0;

            if (iIndex >= 0)
            {
                // The index fills the upper 16 bits and the subindex the lower 16; a negative
                // value leaves its half zero. Example: index 0x1A01, sub 1 gives 0x1A010001 before
                // encoding.
                iInfo = iIndex << 16;
            }
            if (iSubIndex >= 0)
            {
                iInfo += (ushort)iSubIndex;
            }
            return MessagePositionHelper.EncodePosition(0, (uint)iInfo);
        }

        public override byte EditorPageSelectionIdentifier
        {
            get { return 0; }
        }


        /// <summary>
        /// Apply the desired editor page position, if any.
        /// This method should be called whenever the page position
        /// and/or visibility is changed.
        /// </summary>
        public void UpdateEditorPosition()
        {
            // Reading EditorPagePosition computes the current position from the focused editor, so
            // nothing changes when the desired position is already shown.
            if (EditorPagePosition != _desiredEditorPagePosition)
            {
                // The upper 16 bits are read as the index and the lower 16 as the sub value.
                uint index = _desiredEditorPagePosition >> 16;
                short editor = (short)(_desiredEditorPagePosition);
                // 0x1400–0x15FF selects a receive PDO itself. 0x1600–0x17FF is the shifted mapping
                // range that the getter produces, so it is shifted back by 0x200 and sub − 1 gives
                // the mapping number. Example: 0x1602 with sub 3 selects PDO 0x1402, mapping 2.
                if (index >= 0x1400 && index <= 0x17FF)
                {
                    _RPDOEditor?.DeselectAll();
                    if (index <= 0x15FF)
                    {
                        _RPDOEditor?.Select(index);
                    }
                    else
                    {
                        _RPDOEditor?.Select(index-0x200, editor-1);
                    }
                }
                else if (index >= 0x1800 && index <= 0x1BFF)
                {
                    _TPDOEditor?.DeselectAll();
                    if (index <= 0x19FF)
                    {
                        _TPDOEditor?.Select(index);
                    }
                    else
                    {
                        _TPDOEditor?.Select(index-0x200, editor-1);
                    }
                }
            }
        }
        
        public override uint EditorPagePosition
        {
            get
            {
                PDOEditorControl activeEditor = null;

                // Focus decides which editor's selection is reported. With neither editor focused,
                // 0 is returned and the base position is left unchanged.
                if (_TPDOEditor.ContainsFocus)
                {
                    activeEditor = _TPDOEditor;
                }
                else if (_RPDOEditor.ContainsFocus)
                {
                    activeEditor = _RPDOEditor;
                }

                if (activeEditor != null)
                {
                    int pdoIx = activeEditor.SelectedPDOIndex;
                    int pdoSub = activeEditor.SelectedMappingNumber;

                    int iIndex = pdoIx;
                    int iSub = 0;

                    // When a mapping is selected, the index moves up by 0x200 and the sub becomes
                    // mapping + 1, so sub 0 means the PDO itself. Example: PDO 0x1801 with mapping
                    // 0 gives index 0x1A01, sub 1.
                    if((pdoSub >= 0) && (pdoIx >= 0))
                    {
                        iIndex = pdoIx + 0x200;
                        iSub = pdoSub + 1;
                    }

                    // Reading this property also stores the computed position in the base class.
                    base.EditorPagePosition = (uint)CalculatePagePosition(iIndex, iSub);

                    return base.EditorPagePosition;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // The desired position is stored first so that UpdateEditorPosition, and a later
                // Reload, can apply it.
                _desiredEditorPagePosition = value;
                // This ensures that the visiblecategories are set correctly,
                // otherwise things can go wrong when showing (not switching) from
                // another page to the editor control.
                base.EditorPagePosition = value;
                UpdateEditorPosition();
            }
        }

        #endregion

    }
}
