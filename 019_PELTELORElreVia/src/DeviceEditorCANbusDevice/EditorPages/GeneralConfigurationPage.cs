/*
 * Displays and edits the general settings of a CANbus local device in a WinForms page: node id,
 * product and vendor names, the vendor, product and revision numbers of the identity object, and
 * the low 16 bits of object 0x1000. Reload copies values from Editor.SlaveParameter into the
 * controls while _bReloadActive is set, so the change handlers wired in InitializeComponent do not
 * write those values straight back. Once loaded, each user edit goes through SetProjectChange,
 * which gets the connector from the frame and copies every field back into SlaveParameter and its
 * object dictionary. A ParameterChanged event from the frame only marks the page stale, and the
 * reload runs when IsHidden becomes false. The buttons open range dialogs or export the device
 * description, and each saves the editor first or after applying changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.CanEdsFile;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.EditorPages
{
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_general.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/general_configuration.htm")]
    public class GeneralConfigurationPage : UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance, IVisibleEditor
    {
        public GeneralConfigurationPage()
        {
            InitializeComponent();
        }

        #region IEditorPage Members

        public string PageName
        {
            get { return ElreVia.DeviceEditorCANbusDevice.Strings.GeneralConfigPage; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public string PageIdentifier
        {
            get {
                return "CANbusLocalDeviceConfigPage";
            }
        }

        public int ConnectorId { get; set; }

        /// <summary>
        /// Assigning null detaches the handler from the frame held so far but keeps the field.
        /// Assigning a frame stores it and attaches frame_ParameterChanged, so that later parameter
        /// changes mark this page for reload.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return frame; }
            set
            {
                if (value == null)
                {
                    frame.ParameterChanged -= frame_ParameterChanged;
                }
                else
                {
                    frame = value;
                    frame.ParameterChanged += frame_ParameterChanged;
                }
            }
        }

        public CANBusLocalDeviceEditor Editor { get; set; }
        private IConnectorEditorFrame frame;

        /// <summary>
        /// Set by frame_ParameterChanged and cleared by the IsHidden setter, which then calls
        /// Reload.
        /// </summary>
        private bool _bReload;

        /// <summary>
        /// True only while Reload writes the controls. SetProjectChange and
        /// _numProfile_ValueChanged return early while it is set, so programmatic value changes are
        /// not written back into SlaveParameter.
        /// </summary>
        private bool _bReloadActive;

        public void Reload()
        {
            try
            {
                _bReloadActive = true;
                // The limits are set before any Value is assigned, because NumericUpDown rejects
                // values outside Minimum..Maximum. The identity numbers get the full 32-bit
                // unsigned range.
                _numNodeId.Minimum = 1;
                _numNodeId.Maximum = 127;
                _numProductNumber.Minimum = 0;
                _numProductNumber.Maximum = uint.MaxValue;
                _numVendorNumber.Minimum = 0;
                _numVendorNumber.Maximum = uint.MaxValue;
                _numRevisionNumber.Minimum = 0;
                _numRevisionNumber.Maximum = uint.MaxValue;
                _btEditSafetyIo.Visible = false;

                if (Editor != null)
                {
                    // Both groups are disabled when no device description is available or the page
                    // is online.
                    _grpGeneral.Enabled = Editor.SlaveParameter.IsDevdescAvailable && !IsOnline;
                    _tblEdsIdentification.Enabled = Editor.SlaveParameter.IsDevdescAvailable && !IsOnline;

                    if (Editor.SlaveParameter.IsSafety)
                    {
                        // The safety button stays hidden unless the slave is a safety device and
                        // its safety config version is at least 3.5.11.0. A null version also
                        // keeps it hidden.
                        var safetyVersion = ConfigVersionManager.GetSafetyConfigVersion(Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false));
                        _btEditSafetyIo.Visible = safetyVersion != null && safetyVersion >= new Version(3, 5, 11, 0);
                    }

                    // load node id value into gui
                    if (Editor.SlaveParameter.uiNodeID < _numNodeId.Minimum)
                        _numNodeId.Value = _numNodeId.Minimum;
                    else if (Editor.SlaveParameter.uiNodeID > _numNodeId.Maximum)
                        _numNodeId.Value = _numNodeId.Maximum;
                    else
                        _numNodeId.Value = Editor.SlaveParameter.uiNodeID;
                    // The stored node id was clamped above into 1..127, so 0 shows as 1 and 200
                    // shows as 127. The field is editable only when nodeIdAccess is ReadWrite.
                    _numNodeId.Enabled = Editor.SlaveParameter.nodeIdAccess == AccessRight.ReadWrite;

                    // load product name value into gui
                    _tbProductName.Text = Editor.SlaveParameter.stProductName;
                    _tbProductName.Enabled = Editor.SlaveParameter.ProductNameAccess == AccessRight.ReadWrite;

                    // load vendor name value into gui
                    _tbVendorName.Text = Editor.SlaveParameter.stVendorName;
                    _tbVendorName.Enabled = Editor.SlaveParameter.vendorNameAccess == AccessRight.ReadWrite;

                    // Reads vendor id, product code and revision from the object dictionary, and
                    // exposes the underlying sub-objects, which may be null.
                    IdentityObject idObj = new IdentityObject(Editor.SlaveParameter.OD);

                    // load vendor id into gui
                    _numVendorNumber.Value = idObj.uiVendorID;
                    // The number is shown even without its sub-object, but it is editable only
                    // when the sub-object exists and access is ReadWrite. The same rule applies to
                    // product and revision below.
                    if (idObj.VendorObj != null)
                    {
                        _numVendorNumber.Enabled = Editor.SlaveParameter.VendorNumberAccess == AccessRight.ReadWrite;
                    }
                    else
                    {
                        _numVendorNumber.Enabled = false;
                    }

                    _numProductNumber.Value = idObj.uiProductCode;
                    if (idObj.ProductObj != null)
                    {
                        _numProductNumber.Enabled = Editor.SlaveParameter.ProductNumberAccess == AccessRight.ReadWrite;
                    }
                    else
                    {
                        _numProductNumber.Enabled = false;
                    }

                    _numRevisionNumber.Value = idObj.uiRevision;
                    if (idObj.RevisionObj != null)
                    {
                        _numRevisionNumber.Enabled = Editor.SlaveParameter.RevisionNumberAccess == AccessRight.ReadWrite;
                    }
                    else
                    {
                        _numRevisionNumber.Enabled = false;
                    }
                    // Shows only the low 16 bits of object 0x1000. For example, a stored
                    // 0x000F0191 appears as 0x0191, which is 401. Without the object, the control
                    // is disabled and keeps its previous value.
                    ISimpleObject o = Editor.SlaveParameter.OD.GetObject(0x1000u) as ISimpleObject;
                    if (o == null)
                    {
                        _numProfile.Enabled = false;
                    }
                    else
                    {
                        _numProfile.Value = ODValueConverter.GetUIntValue(o, 0u) & 0xFFFF;
                    }     
                }
                return ;
            }
            catch
            {
                // Any exception ends the reload silently, so the controls may be only partly
                // updated.
                return;
            }
            finally
            {
                // Runs on both paths, so the change handlers work again after a failed reload.
                _bReloadActive = false;
            }
        }

        /// <summary>
        /// Only marks the page stale; the actual reload waits until the page is shown again.
        /// </summary>
        private void frame_ParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        /// <summary>
        /// The new IO ranges are applied only when the dialog returns OK and reports a change.
        /// </summary>
        private void _btEditIO_Click(object sender, EventArgs e)
        {
            using (var frmEdIo = new FormEditIORange(Editor.SlaveParameter))
            {
                if (frmEdIo.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    if (frmEdIo.bConfigChanged)
                    {
                        // if can not set to project then do not update editing data
                        if (SetProjectChange() == null)
                            return;

                        // SetProjectChange has already copied the page's own fields into
                        // SlaveParameter before the ranges are replaced here.
                        Editor.SlaveParameter.IoRangeMgr.IoRanges = frmEdIo.IoRangeList;

                        // Persists the updated slave parameters.
                        Editor.Save(true);
                    }
                }
            }
        }

        private void _btEditSDOParam_Click(object sender, EventArgs e)
        {
            using (var dlg = new FormEditSDORange(Editor.SlaveParameter))
            {
                // The dialog edits clones, so cancelling leaves the stored SDO ranges untouched.
                List<SDOParameter> list = new List<SDOParameter>();
                foreach (SDOParameter param in Editor.SlaveParameter.SdoRangeMgr.SDORanges)
                {
                    list.Add(param.Clone() as SDOParameter);
                }
                dlg.SdoRangeList = list;

                if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                {
                    if (dlg.bConfigChanged)
                    {
                        // if can not set to project then do not update editing data
                        if (SetProjectChange() == null)
                            return;

                        Editor.SlaveParameter.SdoRangeMgr.SDORanges = dlg.SdoRangeList;

                        Editor.Save(true);
                    }
                }
            }
        }

        /// <summary>
        /// execute when any UI content has changed
        /// </summary>
        private void SetProjectChangeEventHandler(object sender, EventArgs e)
        {
            // Shared by the ValueChanged and TextChanged events of the node id, the identity
            // numbers and both name boxes.
            SetProjectChange();
        }


        /// <summary>
        /// Returns the connector when the edit was applied, or null when it was not. The button
        /// handlers use null to skip applying their dialog results.
        /// </summary>
        private IConnector SetProjectChange()
        {
            // Values set during Reload must not be treated as user edits.
            if (_bReloadActive)
                return null;

            IConnector connector = Editor?.ConnectorEditorFrame?.GetConnector(Editor.ConnectorId, true);
            if (connector == null)
            {
                // When no connector is available, the frame's editor is asked to reload instead of
                // storing the edit.
                Editor?.ConnectorEditorFrame?.Editor.Reload();
                return connector;
            }

            // Marks the slave parameters as modified before all page fields are copied back,
            // whichever control triggered the call.
            Editor.SlaveParameter.bChanged = true;

            Editor.SlaveParameter.uiNodeID = (uint)_numNodeId.Value;
            Editor.SlaveParameter.stProductName = _tbProductName.Text;
            Editor.SlaveParameter.stVendorName = _tbVendorName.Text;
            IdentityObject idObj = new IdentityObject(Editor.SlaveParameter.OD);
            // Decimal values are written as decimal strings; for example, 4660 becomes "4660".
            if (idObj.VendorObj != null)
                idObj.VendorObj.DefaultValue = _numVendorNumber.Value.ToString();
            if (idObj.ProductObj != null)
                idObj.ProductObj.DefaultValue = _numProductNumber.Value.ToString();
            if (idObj.RevisionObj != null)
                idObj.RevisionObj.DefaultValue = _numRevisionNumber.Value.ToString();
            // The product name is also written to object 0x1008 when that object exists, so it is
            // stored in both places.
            ISimpleObject productName = Editor.SlaveParameter.OD.GetObject(0x1008u) as ISimpleObject;
            if (productName != null)
                productName.DefaultValue = _tbProductName.Text;
            return connector;
        }

        #endregion IEditorPage Members

        #region IVisibleEditor Members

        public bool IsHidden
        {
            get { return _bIsHidden; }
            set
            {
                _bIsHidden = value;
                // Becoming visible with a pending ParameterChanged clears the flag first, then
                // reloads.
                if (!_bIsHidden && _bReload)
                {
                    _bReload = false;
                    Reload();
                }
            }
        }

        #endregion IVisibleEditor Members

        #region IEditorPageAppearance Members

        private bool _bIsHidden;

        public IList<Control> OnlineModeExcludeList
        {
            // Returns a new list on each call, naming the two export buttons.
            get { return new List<Control>() { _btInstallToRepo, _btSaveEDS }; }
        }

        #endregion IEditorPageAppearance Members

        #region IEditorPageAppearance2 Members

        public bool IsOnline { get; set; }

        #endregion IEditorPageAppearance2 Members

        #region IEditorPageAppearance3 Members

        /// <summary>
        /// Reports that this page has no online mode of its own.
        /// </summary>
        public bool HasOnlineMode => false;

        #endregion IEditorPageAppearance3 Members

        /// <summary>
        /// Replaces only the low 16 bits of object 0x1000 and keeps the high 16. For example, a
        /// stored 0x000F0000 combined with profile 401 gives 0x000F0191, written as "0xF0191".
        /// </summary>
        private void _numProfile_ValueChanged(object sender, EventArgs e)
        {
            if (!_bReloadActive)
            {
                ISimpleObject o = Editor.SlaveParameter.OD.GetObject(0x1000u) as ISimpleObject;
                if (o != null)
                {
                    uint value = ODValueConverter.GetUIntValue(o, 0u);
                    value = value & 0xFFFF0000;
                    value = value | (uint)_numProfile.Value;
                    o.DefaultValue = "0x" + value.ToString("X");
                }
            }
        }

        /// <summary>
        /// Uses the safety editor's slave parameters. Nothing happens when Editor.SafetyEditor is
        /// null.
        /// </summary>
        private void EditSafetyIo_Click(object sender, EventArgs e)
        {
            // ElreVia 3.5.11.0 and newer
            if (Editor.SafetyEditor != null)
            {
                using (var frmEdIo = new PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms.FormEditSafetyIORange(Editor.SafetyEditor.SlaveParameter))
                {
                    if (frmEdIo.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
                    {
                        if (frmEdIo.bConfigChanged)
                        {
                            // if can not set to project then do not update editing data
                            if (SetProjectChange() == null)
                                return;

                            // Replaces the safety IO ranges only after SetProjectChange succeeded;
                            // the main editor is saved afterwards.
                            Editor.SafetyEditor.SlaveParameter.SafetyIoRangeMgr.IoRanges = frmEdIo.IoRangeList;

                            Editor.Save(true);
                        }
                    }
                }
            }
        }

        private void _btSaveEDS_Click(object sender, EventArgs e)
        {
            // The export reads SlaveParameter, so the editor is saved first. The exported file is
            // named after the stored product name.
            Editor.Save(true);
            EDSExport edsExport = new EDSExport(Editor.SlaveParameter);
            edsExport.ExportEDSFile(Editor.SlaveParameter.stProductName);
        }

        private void _btInstallToRepo_Click(object sender, EventArgs e)
        {
            // Saves first so that the installed device description reflects the current values.
            Editor.Save(true);
            EDSExport edsExport = new EDSExport(Editor.SlaveParameter);
            edsExport.InstallDevice();
        }

        #region Component Designer generated code

        /// <summary>
        /// Container for components created by the designer; disposed together with the page.
        /// </summary>
        private IContainer components;
        private ExpandableGroupBox _grpGeneral;
        private NumericUpDown _numNodeId;
        private Label label1;
        private HighQualitySmoothPictureBox pictureBox1;
        private Button _btEditSDOParam;
        private Button _btEditIO;
        private ExpandableGroupBox _grpEDSFile;
        private TextBox _tbVendorName;
        private Label label2;
        private Label label6;
        private Label label5;
        private TextBox _tbProductName;
        private Label label4;
        private Label label3;
        private Button _btInstallToRepo;
        private NumericUpDown _numRevisionNumber;
        private NumericUpDown _numProductNumber;
        private NumericUpDown _numVendorNumber;
        private OpenFileDialog _openFileDialog;
        private Label label7;
        private NumericUpDown _numProfile;
        private Button _btEditSafetyIo;
        private Button _btSaveEDS;
        private SaveFileDialog saveFileDialog1;
        private TableLayoutPanel _tblEdsIdentification;

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls and applies layout and text from resources. It connects the node
        /// id, identity numbers and name boxes to SetProjectChangeEventHandler, connects the
        /// profile to its own handler, and sets designer limits of 1..127 for the node id and
        /// 0..65535 for the profile.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GeneralConfigurationPage));
            this._openFileDialog = new OpenFileDialog();
            this._grpEDSFile = new ExpandableGroupBox();
            this._btSaveEDS = new Button();
            this._numRevisionNumber = new NumericUpDown();
            this._numProductNumber = new NumericUpDown();
            this._numVendorNumber = new NumericUpDown();
            this.label6 = new Label();
            this.label5 = new Label();
            this._tbProductName = new TextBox();
            this.label4 = new Label();
            this.label3 = new Label();
            this._btInstallToRepo = new Button();
            this._tbVendorName = new TextBox();
            this.label2 = new Label();
            this._grpGeneral = new ExpandableGroupBox();
            this._btEditSafetyIo = new Button();
            this.label7 = new Label();
            this._numProfile = new NumericUpDown();
            this.pictureBox1 = new HighQualitySmoothPictureBox();
            this._btEditSDOParam = new Button();
            this._btEditIO = new Button();
            this._numNodeId = new NumericUpDown();
            this.label1 = new Label();
            this.saveFileDialog1 = new SaveFileDialog();
            this._tblEdsIdentification = new TableLayoutPanel();
            this._grpEDSFile.SuspendLayout();
            ((ISupportInitialize)(this._numRevisionNumber)).BeginInit();
            ((ISupportInitialize)(this._numProductNumber)).BeginInit();
            ((ISupportInitialize)(this._numVendorNumber)).BeginInit();
            this._grpGeneral.SuspendLayout();
            ((ISupportInitialize)(this._numProfile)).BeginInit();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((ISupportInitialize)(this._numNodeId)).BeginInit();
            this._tblEdsIdentification.SuspendLayout();
            this.SuspendLayout();
            // 
            // _openFileDialog
            // 
            resources.ApplyResources(this._openFileDialog, "_openFileDialog");
            // 
            // _grpEDSFile
            // 
            this._grpEDSFile.BackColor = Color.Transparent;
            this._grpEDSFile.Collapsible = true;
            this._grpEDSFile.Controls.Add(this._tblEdsIdentification);
            this._grpEDSFile.Controls.Add(this._btSaveEDS);
            this._grpEDSFile.Controls.Add(this._btInstallToRepo);
            this._grpEDSFile.ExpandedHeight = 201;
            resources.ApplyResources(this._grpEDSFile, "_grpEDSFile");
            this._grpEDSFile.HeaderFont = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._grpEDSFile.HeaderTooltip = null;
            this._grpEDSFile.Name = "_grpEDSFile";
            // 
            // _btSaveEDS
            // 
            resources.ApplyResources(this._btSaveEDS, "_btSaveEDS");
            this._btSaveEDS.Name = "_btSaveEDS";
            this._btSaveEDS.UseVisualStyleBackColor = true;
            this._btSaveEDS.Click += new EventHandler(this._btSaveEDS_Click);
            // 
            // _numRevisionNumber
            // 
            resources.ApplyResources(this._numRevisionNumber, "_numRevisionNumber");
            this._numRevisionNumber.Name = "_numRevisionNumber";
            this._numRevisionNumber.ValueChanged += new EventHandler(this.SetProjectChangeEventHandler);
            // 
            // _numProductNumber
            // 
            resources.ApplyResources(this._numProductNumber, "_numProductNumber");
            this._numProductNumber.Name = "_numProductNumber";
            this._numProductNumber.ValueChanged += new EventHandler(this.SetProjectChangeEventHandler);
            // 
            // _numVendorNumber
            // 
            resources.ApplyResources(this._numVendorNumber, "_numVendorNumber");
            this._numVendorNumber.Name = "_numVendorNumber";
            this._numVendorNumber.ValueChanged += new EventHandler(this.SetProjectChangeEventHandler);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _tbProductName
            // 
            resources.ApplyResources(this._tbProductName, "_tbProductName");
            this._tbProductName.Name = "_tbProductName";
            this._tbProductName.TextChanged += new EventHandler(this.SetProjectChangeEventHandler);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _btInstallToRepo
            // 
            resources.ApplyResources(this._btInstallToRepo, "_btInstallToRepo");
            this._btInstallToRepo.Name = "_btInstallToRepo";
            this._btInstallToRepo.UseVisualStyleBackColor = true;
            this._btInstallToRepo.Click += new EventHandler(this._btInstallToRepo_Click);
            // 
            // _tbVendorName
            // 
            resources.ApplyResources(this._tbVendorName, "_tbVendorName");
            this._tbVendorName.Name = "_tbVendorName";
            this._tbVendorName.TextChanged += new EventHandler(this.SetProjectChangeEventHandler);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _grpGeneral
            // 
            this._grpGeneral.BackColor = Color.Transparent;
            this._grpGeneral.Controls.Add(this._btEditSafetyIo);
            this._grpGeneral.Controls.Add(this.label7);
            this._grpGeneral.Controls.Add(this._numProfile);
            this._grpGeneral.Controls.Add(this.pictureBox1);
            this._grpGeneral.Controls.Add(this._btEditSDOParam);
            this._grpGeneral.Controls.Add(this._btEditIO);
            this._grpGeneral.Controls.Add(this._numNodeId);
            this._grpGeneral.Controls.Add(this.label1);
            this._grpGeneral.ExpandedHeight = 134;
            resources.ApplyResources(this._grpGeneral, "_grpGeneral");
            this._grpGeneral.HeaderFont = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._grpGeneral.HeaderTooltip = null;
            this._grpGeneral.Name = "_grpGeneral";
            // 
            // _btEditSafetyIo
            // 
            this._btEditSafetyIo.BackColor = Color.Transparent;
            this._btEditSafetyIo.Image = Icons.safety;
            resources.ApplyResources(this._btEditSafetyIo, "_btEditSafetyIo");
            this._btEditSafetyIo.Name = "_btEditSafetyIo";
            this._btEditSafetyIo.UseVisualStyleBackColor = false;
            this._btEditSafetyIo.Click += new EventHandler(this.EditSafetyIo_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _numProfile
            // 
            resources.ApplyResources(this._numProfile, "_numProfile");
            this._numProfile.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this._numProfile.Name = "_numProfile";
            this._numProfile.Value = new decimal(new int[] { 401, 0, 0, 0 });
            this._numProfile.ValueChanged += new EventHandler(this._numProfile_ValueChanged);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _btEditSDOParam
            // 
            resources.ApplyResources(this._btEditSDOParam, "_btEditSDOParam");
            this._btEditSDOParam.Name = "_btEditSDOParam";
            this._btEditSDOParam.UseVisualStyleBackColor = true;
            this._btEditSDOParam.Click += new EventHandler(this._btEditSDOParam_Click);
            // 
            // _btEditIO
            // 
            resources.ApplyResources(this._btEditIO, "_btEditIO");
            this._btEditIO.Name = "_btEditIO";
            this._btEditIO.UseVisualStyleBackColor = true;
            this._btEditIO.Click += new EventHandler(this._btEditIO_Click);
            // 
            // _numNodeId
            // 
            resources.ApplyResources(this._numNodeId, "_numNodeId");
            this._numNodeId.Maximum = new decimal(new int[] { 127, 0, 0, 0 });
            this._numNodeId.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._numNodeId.Name = "_numNodeId";
            this._numNodeId.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this._numNodeId.ValueChanged += new EventHandler(this.SetProjectChangeEventHandler);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "eds";
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            // 
            // _tblEdsIdentification
            // 
            resources.ApplyResources(this._tblEdsIdentification, "_tblEdsIdentification");
            this._tblEdsIdentification.Controls.Add(this._tbVendorName, 1, 0);
            this._tblEdsIdentification.Controls.Add(this._numVendorNumber, 1, 1);
            this._tblEdsIdentification.Controls.Add(this.label6, 0, 4);
            this._tblEdsIdentification.Controls.Add(this._numRevisionNumber, 1, 4);
            this._tblEdsIdentification.Controls.Add(this.label3, 0, 1);
            this._tblEdsIdentification.Controls.Add(this._numProductNumber, 1, 3);
            this._tblEdsIdentification.Controls.Add(this.label5, 0, 3);
            this._tblEdsIdentification.Controls.Add(this._tbProductName, 1, 2);
            this._tblEdsIdentification.Controls.Add(this.label4, 0, 2);
            this._tblEdsIdentification.Controls.Add(this.label2, 0, 0);
            this._tblEdsIdentification.Name = "_tblEdsIdentification";
            // 
            // GeneralConfigurationPage
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._grpEDSFile);
            this.Controls.Add(this._grpGeneral);
            this.Name = "GeneralConfigurationPage";
            this._grpEDSFile.ResumeLayout(false);
            ((ISupportInitialize)(this._numRevisionNumber)).EndInit();
            ((ISupportInitialize)(this._numProductNumber)).EndInit();
            ((ISupportInitialize)(this._numVendorNumber)).EndInit();
            this._grpGeneral.ResumeLayout(false);
            this._grpGeneral.PerformLayout();
            ((ISupportInitialize)(this._numProfile)).EndInit();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            ((ISupportInitialize)(this._numNodeId)).EndInit();
            this._tblEdsIdentification.ResumeLayout(false);
            this._tblEdsIdentification.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
