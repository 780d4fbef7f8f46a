/*
 * Hosts two SRDO editor controls, one for receive and one for transmit, and binds both to a single
 * SRDOInfo built from the slave's object dictionary. Nothing is loaded while the page is hidden:
 * the hidden-to-visible change in IsHidden runs Reload and then any pending request to open an
 * SRDO's properties. Save writes the config-valid and CRC objects only on commit and only after
 * the page has been shown. UpdateControls relays toolbar refreshes from one editor to the other,
 * and IsOnline switches both editors to read-only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.EditorPages
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_cds_edt_canopen_local_device_srdo.htm")]
    public partial class SRDOPage : SafetyEditorPageBase, IEditorPageAppearance3, IUpdateControls, IVisibleEditor
    {
        /// <summary>
        /// Shared by both editors and used by Save; it stays null until the first Reload on a
        /// visible page.
        /// </summary>
        private SRDOInfo _srdoInfo;
        private Boolean _isOnline;

        public SRDOPage()
        {
            InitializeComponent();
        }

        public uint OpenSRDOComIndex { get; set; }

        public bool OpenSRDOProperties { get; set; }

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        /// <summary>
        /// The receive editor is asked first; the transmit editor is tried only when the receive
        /// editor returns false.
        /// </summary>
        public void TryOpenSRDOProperties(uint uiCommIndex)
        {
            if (!_RSRDOEditor.TryOpenSRDOProperties(uiCommIndex))
                _TSRDOEditor.TryOpenSRDOProperties(uiCommIndex);
        }

        public override Control Control
        {
            get { return this; }
        }

        public override Icon Icon
        {
            get { return IconHelper.sSafetyIconSmall; }
        }

        public override string PageName
        {
            get { return Strings.SRDOPageName; }
        }

        public CANopenSafetySlaveDeviceEditor Editor { get; set; }

        public override uint EditorPagePosition { get; set; }

        public override byte EditorPageSelectionIdentifier
        {
            get { return 2; }
        }

        /// <summary>
        /// Starts as true, so Reload and Save do nothing until IsHidden is first set to false.
        /// </summary>
        bool _bIsHidden = true;

        public void Reload()
        {
            if (!_bIsHidden)
            {
                SafetyCANSlaveParameter lParam = Editor.SlaveParameter;
                // A new SRDOInfo is built on every reload, so both editors always read the current
                // object dictionary.
                _srdoInfo = new SRDOInfo(lParam.OD);

                SRDOInfo lSRDOExample;

                // Without a database, the templates come from an empty CANObjectDictionary, so the
                // editors always get a non-null templates object.
                if (lParam.Database != null)
                {
                    lSRDOExample = new SRDOInfo(lParam.Database.ProfileDatabase);
                }
                else
                {
                    lSRDOExample = new SRDOInfo(new PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CANObjectDictionary());
                }

                // Both editors are given all their inputs before either one reloads.
                _RSRDOEditor.UpdateControlsEvent = this;
                _RSRDOEditor.SlaveParameter = Editor.SlaveParameter;
                _RSRDOEditor.SRDOInfo = _srdoInfo;
                _RSRDOEditor.SRDOTemplates = lSRDOExample;
                _TSRDOEditor.UpdateControlsEvent = this;
                _TSRDOEditor.SlaveParameter = Editor.SlaveParameter;
                _TSRDOEditor.SRDOInfo = _srdoInfo;
                _TSRDOEditor.SRDOTemplates = lSRDOExample;
                _TSRDOEditor.Reload();
                _RSRDOEditor.Reload();
            }
        }

        public bool Save(Boolean bCommit)
        {
            // Returns true in every case; with bCommit false, a hidden page, or no SRDOInfo yet,
            // nothing is written.
            if (bCommit && !_bIsHidden && _srdoInfo != null)
            {
                _srdoInfo.UpdateConfigValidObject(Editor.SlaveParameter.Database);
                _srdoInfo.UpdateCRCObject();
            }
            return true;
        }

        public string PageIdentifier
        {
            get { return "SRDOPage"; }
        }

        public Boolean IsOnline
        {
            get
            {
                return _isOnline;
            }
            set
            {
                _TSRDOEditor.ReadOnly = value;
                _RSRDOEditor.ReadOnly = value;
                _isOnline = value;
            }
        }

        public IList<System.Windows.Forms.Control> OnlineModeExcludeList
        {
            // A new list is built on each call, holding both editors.
            get { return new List<System.Windows.Forms.Control>() { _RSRDOEditor, _TSRDOEditor }; }
        }

        public Boolean HasOnlineMode
        {
            // Reports false even though IsOnline still sets both editors to read-only.
            get { return false; }
        }

        public new bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                // Only the change from hidden to visible reloads; setting false again while
                // visible reloads nothing.
                if (_bIsHidden && !value)
                {
                    _bIsHidden = value;

                    Reload();

                    if (OpenSRDOProperties)
                    {
                        // The flag is cleared before the open is tried, so a pending request is
                        // handled only once.
                        OpenSRDOProperties = false;
                        TryOpenSRDOProperties(OpenSRDOComIndex);
                    }
                }
                else
                {
                    _bIsHidden = value;
                }
            }
        }

        /// <summary>
        /// The sender is skipped so that only the other editor refreshes its toolbar; a null sender
        /// or any other control refreshes both.
        /// </summary>
        public void UpdateControls(Control sender)
        {
            if (sender != _TSRDOEditor)
                _TSRDOEditor.OnUpdateToolbarButtons();

            if (sender != _RSRDOEditor)
                _RSRDOEditor.OnUpdateToolbarButtons();
        }
    }
}
