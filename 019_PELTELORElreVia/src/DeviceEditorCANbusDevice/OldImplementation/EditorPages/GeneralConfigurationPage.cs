/*
 * Shows and edits the general settings of a CANbus local device: its node id, product and vendor
 * names, and the vendor, product and revision values held in the device's object dictionary
 * through IdentityObject. Reload copies Editor.SlaveParameter into the controls. Every numeric and
 * text control's change event calls SetProjectChange, which writes all control values back. The
 * _bReloadActive flag keeps Reload's own control updates from being written back as edits. The IO
 * and SDO buttons edit cloned lists in dialogs, and the frame's ParameterChanged event defers a
 * Reload until IsHidden next becomes false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation.EditorPages
{
	#region General Summary Page Class

    /// <summary>
    /// The host identifies the page by PageIdentifier and PageName; Control returns the page itself
    /// and Icon is null.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_general.htm")]
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/general_configuration.htm")]
    public class GeneralConfigurationPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance, IVisibleEditor
	{
        #region Public properties
		public GeneralConfigurationPage()
		{
			InitializeComponent();
		}

        public string PageName
        {
            get { return Strings.GeneralConfigPage; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public string PageIdentifier
        {
            get { return "CANbusLocalDeviceConfigPage"; }
        }

        public int ConnectorId { get; set; }

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return frame; }
            // A null value detaches frame_ParameterChanged from the stored frame but keeps the
            // reference; a non-null value is stored and subscribed.
            set
            {
                if (value == null)
                {
                    frame.ParameterChanged -= new ParameterChangedEventHandler(frame_ParameterChanged);
                    return;
                }
                frame = value;
                frame.ParameterChanged += new ParameterChangedEventHandler(frame_ParameterChanged);
            }
        }

        /// <summary>
        /// Supplies SlaveParameter, the data that Reload reads and SetProjectChange writes; while
        /// it is null, Reload only sets the control limits.
        /// </summary>
        public CANBusLocalDeviceEditor Editor { get; set; }

        #endregion
		#region IEditorPage Member

		public void Reload()
		{
			try
			{
                // Assigning control values below raises ValueChanged and TextChanged, which call
                // SetProjectChange; with this flag set it returns null at once, so loading is not
                // recorded as an edit.
                _bReloadActive = true;

                // set all limitations and initial values
                _numNodeId.Minimum = (decimal)1;
                // Limits are set before any Value, since NumericUpDown rejects a Value outside
                // Minimum..Maximum; the numbers get the full UInt32 range.
                _numNodeId.Maximum = (decimal)127;
                _numProductNumber.Minimum = (decimal)0;
                _numProductNumber.Maximum = System.UInt32.MaxValue;
                _numVendorNumber.Minimum = (decimal)0;
                _numVendorNumber.Maximum = System.UInt32.MaxValue;
                _numRevisionNumber.Minimum = (decimal)0;
                _numRevisionNumber.Maximum = System.UInt32.MaxValue;

                // The stored node id is clamped for display only: 0 shows as 1 and 200 shows as
                // 127, and SlaveParameter keeps its value until an edit writes the control back.
                if (Editor == null)
                    return;

                // node id
                if( (decimal)Editor.SlaveParameter.uiNodeID < _numNodeId.Minimum)
                    _numNodeId.Value = _numNodeId.Minimum;
                else if( (decimal)Editor.SlaveParameter.uiNodeID > _numNodeId.Maximum)
                    _numNodeId.Value = _numNodeId.Maximum;
                else
                    _numNodeId.Value = (decimal)Editor.SlaveParameter.uiNodeID;
                // Each field is editable only when its access right is ReadWrite.
                _numNodeId.Enabled = Editor.SlaveParameter.nodeIdAccess == AccessRight.ReadWrite;

                // product name
                _tbProductName.Text = Editor.SlaveParameter.stProductName;
                _tbProductName.Enabled = Editor.SlaveParameter.ProductNameAccess == AccessRight.ReadWrite;

                // vendor name
                _tbVendorName.Text = Editor.SlaveParameter.stVendorName;
                _tbVendorName.Enabled = Editor.SlaveParameter.vendorNameAccess == AccessRight.ReadWrite;

                // identity object
                IdentityObject idObj = new IdentityObject(Editor.SlaveParameter.OD);

                // vendor number
                _numVendorNumber.Value = (decimal)idObj.uiVendorID;
                // The identity value is always shown, but it stays disabled when its dictionary
                // entry is absent, whatever the access right; product and revision below follow
                // the same rule.
                if (idObj.VendorObj != null)
                {
                    _numVendorNumber.Enabled = Editor.SlaveParameter.VendorNumberAccess == AccessRight.ReadWrite;
                }
                else
                {
                    _numVendorNumber.Enabled = false;
                }

                // product number
                _numProductNumber.Value = (decimal)idObj.uiProductCode;
                if (idObj.ProductObj != null)
                {
                    _numProductNumber.Enabled = Editor.SlaveParameter.ProductNumberAccess == AccessRight.ReadWrite;
                }
                else
                {
                    _numProductNumber.Enabled = false;
                }

                // revision number
                _numRevisionNumber.Value = (decimal)idObj.uiRevision;
                if (idObj.RevisionObj != null)
                {
                    _numRevisionNumber.Enabled = Editor.SlaveParameter.RevisionNumberAccess == AccessRight.ReadWrite;
                }
                else
                {
                    _numRevisionNumber.Enabled = false;
                }
            }
            catch { }
            finally
            {
                // Cleared in finally so later user edits are written back even if loading threw;
                // the empty catch swallows the exception and leaves the controls partly filled.
                _bReloadActive = false;
            }
		}
		#endregion

        #region Event Handler
        /// <summary>
        /// Only marks the page stale; the actual Reload runs when IsHidden is next set to false.
        /// </summary>
        private void frame_ParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            _bReload = true;
        }

        private void _btEditIO_Click(object sender, EventArgs e)
        {
            FormEditIORange frmEditIoRange = new FormEditIORange();

            // 使用副本处理，如果取消则不产生影响；
            List<PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRange> ranges = new List<PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRange>();
            // The dialog gets clones, so cancelling or editing in the dialog leaves the stored
            // ranges untouched.
            foreach (PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRange range in Editor.SlaveParameter.IoRangeMgr.IoRanges)
            {
                ranges.Add(range.Clone() as PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges.IoRange);
            }

            frmEditIoRange.IoRangeList = ranges;
            if (frmEditIoRange.ShowDialog(this) != DialogResult.OK)
                return;

            // 有效值才进行变更
            bool bChanged = true;
            // A different count counts as a change. With equal counts, each stored range is
            // compared with every new one, and any unequal pair sets bChanged. For one stored
            // range and one equal new range, bChanged stays false and nothing is written.
            if(Editor.SlaveParameter.IoRangeMgr.IoRanges.Count == frmEditIoRange.IoRangeList.Count)
            {
                bChanged = false;
                foreach (DeviceEditorCANbusDevice.IoRanges.IoRange ioRange in Editor.SlaveParameter.IoRangeMgr.IoRanges)
                {
                    foreach (DeviceEditorCANbusDevice.IoRanges.IoRange ioRangeNew in frmEditIoRange.IoRangeList)
                    {
                        if (!ioRangeNew.Equals(ioRange))
                        {
                            bChanged = true;
                        }
                    }
                }
            }

            // SetProjectChange runs first and returns null during reload or without a connector,
            // and in either case the stored list is not replaced.
            if (bChanged && SetProjectChange() != null)
            {
                Editor.SlaveParameter.IoRangeMgr.IoRanges = frmEditIoRange.IoRangeList;
            }
        }

        /// <summary>
        /// Same clone, compare and replace steps as the IO range button, applied to the SDO
        /// parameter list.
        /// </summary>
        private void _btEditSDOParam_Click(object sender, EventArgs e)
        {
            FormEditSDORange frmEditSdoRange = new FormEditSDORange();

            // 使用副本处理，如果取消则不产生影响；
            List<SDOParameter> sdos = new List<SDOParameter>();
            foreach (SDOParameter sdo in Editor.SlaveParameter.SdoRangeMgr.SDORanges)
            {
                sdos.Add(sdo.Clone() as SDOParameter);
            }

            frmEditSdoRange.SdoRangeList = sdos;

            if (frmEditSdoRange.ShowDialog(this) != DialogResult.OK)
                return;

            // 有效值才进行变更
            bool bChanged = true;
            if (Editor.SlaveParameter.SdoRangeMgr.SDORanges.Count == frmEditSdoRange.SdoRangeList.Count)
            {
                bChanged = false;
                foreach (DeviceEditorCANbusDevice.SDOParameter sdoPar in Editor.SlaveParameter.SdoRangeMgr.SDORanges)
                {
                    foreach (DeviceEditorCANbusDevice.SDOParameter sdoParNew in frmEditSdoRange.SdoRangeList)
                    {
                        if (!sdoParNew.Equals(sdoPar))
                        {
                            bChanged = true;
                        }
                    }
                }
            }

            if (bChanged && SetProjectChange() != null)
            {
                Editor.SlaveParameter.SdoRangeMgr.SDORanges = frmEditSdoRange.SdoRangeList;
            }
        }

        /// <summary>
        /// Saves and reloads the editor before exporting, so EDSExport is built from the state
        /// after the save; the product name is passed to ExportEDSFile.
        /// </summary>
        private void _btGenEDSFile_Click(object sender, EventArgs e)
        {
            Editor.Save(true);
            Editor.Reload();
            EDSExport edsExport = new EDSExport(Editor.SlaveParameter);
            edsExport.ExportEDSFile(Editor.SlaveParameter.stProductName);
        }

        /// <summary>
        /// Shared by the node id, product, vendor and revision number controls and both text boxes,
        /// as wired in InitializeComponent.
        /// </summary>
        private void SetProjectChangeEventHandler(object sender, EventArgs e)
        {
            SetProjectChange();
        }

        /// <summary>
        /// Returns the connector when the edit was applied, or null when it was skipped, which
        /// callers use to decide whether to commit further changes.
        /// </summary>
        private IConnector SetProjectChange()
        {
            // event wird aus Reload() ausgelost
            if (_bReloadActive == true)
                return null;

            // Without a connector, the frame's editor is reloaded and null is returned, so nothing
            // is written back.
            IConnector connector = Editor?.ConnectorEditorFrame?.GetConnector(Editor.ConnectorId, true);
            if (connector == null)
            {
                Editor?.ConnectorEditorFrame?.Editor.Reload();
                return connector;
            }

            // Flags the parameters as changed, then copies every field from the controls, not only
            // the one that raised the event.
            Editor.SlaveParameter.bChanged = true;

            // Safe to cast because the control's range is 1..127.
            Editor.SlaveParameter.uiNodeID = (uint)_numNodeId.Value;

            Editor.SlaveParameter.stProductName = _tbProductName.Text;

            Editor.SlaveParameter.stVendorName = _tbVendorName.Text;

            // identity object
            IdentityObject idObj = new IdentityObject(Editor.SlaveParameter.OD);

            // Identity values go into the dictionary entries' DefaultValue as decimal strings, for
            // example 4660 becomes "4660", and only for entries that exist.
            if (idObj.VendorObj != null)
                idObj.VendorObj.DefaultValue = _numVendorNumber.Value.ToString();

            if (idObj.ProductObj != null)
                idObj.ProductObj.DefaultValue = _numProductNumber.Value.ToString();

            if (idObj.RevisionObj != null)
                idObj.RevisionObj.DefaultValue = _numRevisionNumber.Value.ToString();

            return connector;
        }
        #endregion

        #region IVisibleEditor Members

        /// <summary>
        /// Setting false while a reload is pending clears the flag and reloads once; setting true
        /// or showing an unchanged page does nothing more.
        /// </summary>
        public bool IsHidden
        {
            get
            {
                return _bIsHidden;
            }
            set
            {
                _bIsHidden = value;
                if (!_bIsHidden && _bReload)
                {
                    _bReload = false;
                    Reload();
                }
            }
        }

        #endregion

        #region Local variable

        /// <summary>
        /// Kept for unsubscribing when the property is set to null.
        /// </summary>
        private IConnectorEditorFrame frame;

        /// <summary>
        /// Set by frame_ParameterChanged and consumed by IsHidden.
        /// </summary>
        private bool _bReload;
        /// <summary>
        /// True only while Reload runs; SetProjectChange checks it.
        /// </summary>
        private bool _bReloadActive;
        private bool _bIsHidden;
        #endregion

        #region Dispose, InitializeComponent ...
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the components container is disposed here; the child controls are disposed by
			// the base class.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralConfigurationPage));
            this._grpGeneral = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._btEditSDOParam = new System.Windows.Forms.Button();
            this._btEditIO = new System.Windows.Forms.Button();
            this._numNodeId = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this._grpEDSFile = new System.Windows.Forms.GroupBox();
            this._numRevisionNumber = new System.Windows.Forms.NumericUpDown();
            this._numProductNumber = new System.Windows.Forms.NumericUpDown();
            this._numVendorNumber = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._tbProductName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this._btGenEDSFile = new System.Windows.Forms.Button();
            this._tbVendorName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._grpGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numNodeId)).BeginInit();
            this._grpEDSFile.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numRevisionNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numProductNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVendorNumber)).BeginInit();
            this.SuspendLayout();
            // 
            // _grpGeneral
            // 
            resources.ApplyResources(this._grpGeneral, "_grpGeneral");
            this._grpGeneral.Controls.Add(this.pictureBox1);
            this._grpGeneral.Controls.Add(this._btEditSDOParam);
            this._grpGeneral.Controls.Add(this._btEditIO);
            this._grpGeneral.Controls.Add(this._numNodeId);
            this._grpGeneral.Controls.Add(this.label1);
            this._grpGeneral.Name = "_grpGeneral";
            this._grpGeneral.TabStop = false;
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
            this._btEditSDOParam.Click += new System.EventHandler(this._btEditSDOParam_Click);
            // 
            // _btEditIO
            // 
            resources.ApplyResources(this._btEditIO, "_btEditIO");
            this._btEditIO.Name = "_btEditIO";
            this._btEditIO.UseVisualStyleBackColor = true;
            this._btEditIO.Click += new System.EventHandler(this._btEditIO_Click);
            // 
            // _numNodeId
            // 
            resources.ApplyResources(this._numNodeId, "_numNodeId");
            this._numNodeId.Maximum = new decimal(new int[] {
            127,
            0,
            0,
            0});
            this._numNodeId.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numNodeId.Name = "_numNodeId";
            this._numNodeId.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numNodeId.ValueChanged += new System.EventHandler(this.SetProjectChangeEventHandler);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _grpEDSFile
            // 
            resources.ApplyResources(this._grpEDSFile, "_grpEDSFile");
            this._grpEDSFile.Controls.Add(this._numRevisionNumber);
            this._grpEDSFile.Controls.Add(this._numProductNumber);
            this._grpEDSFile.Controls.Add(this._numVendorNumber);
            this._grpEDSFile.Controls.Add(this.label6);
            this._grpEDSFile.Controls.Add(this.label5);
            this._grpEDSFile.Controls.Add(this._tbProductName);
            this._grpEDSFile.Controls.Add(this.label4);
            this._grpEDSFile.Controls.Add(this.label3);
            this._grpEDSFile.Controls.Add(this._btGenEDSFile);
            this._grpEDSFile.Controls.Add(this._tbVendorName);
            this._grpEDSFile.Controls.Add(this.label2);
            this._grpEDSFile.Name = "_grpEDSFile";
            this._grpEDSFile.TabStop = false;
            // 
            // _numRevisionNumber
            // 
            resources.ApplyResources(this._numRevisionNumber, "_numRevisionNumber");
            this._numRevisionNumber.Name = "_numRevisionNumber";
            this._numRevisionNumber.ValueChanged += new System.EventHandler(this.SetProjectChangeEventHandler);
            // 
            // _numProductNumber
            // 
            resources.ApplyResources(this._numProductNumber, "_numProductNumber");
            this._numProductNumber.Name = "_numProductNumber";
            this._numProductNumber.ValueChanged += new System.EventHandler(this.SetProjectChangeEventHandler);
            // 
            // _numVendorNumber
            // 
            resources.ApplyResources(this._numVendorNumber, "_numVendorNumber");
            this._numVendorNumber.Name = "_numVendorNumber";
            this._numVendorNumber.ValueChanged += new System.EventHandler(this.SetProjectChangeEventHandler);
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
            this._tbProductName.TextChanged += new System.EventHandler(this.SetProjectChangeEventHandler);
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
            // _btGenEDSFile
            // 
            resources.ApplyResources(this._btGenEDSFile, "_btGenEDSFile");
            this._btGenEDSFile.Name = "_btGenEDSFile";
            this._btGenEDSFile.UseVisualStyleBackColor = true;
            this._btGenEDSFile.Click += new System.EventHandler(this._btGenEDSFile_Click);
            // 
            // _tbVendorName
            // 
            resources.ApplyResources(this._tbVendorName, "_tbVendorName");
            this._tbVendorName.Name = "_tbVendorName";
            this._tbVendorName.TextChanged += new System.EventHandler(this.SetProjectChangeEventHandler);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // GeneralConfigurationPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._grpEDSFile);
            this.Controls.Add(this._grpGeneral);
            this.Name = "GeneralConfigurationPage";
            this._grpGeneral.ResumeLayout(false);
            this._grpGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numNodeId)).EndInit();
            this._grpEDSFile.ResumeLayout(false);
            this._grpEDSFile.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numRevisionNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numProductNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numVendorNumber)).EndInit();
            this.ResumeLayout(false);

		}

		private System.ComponentModel.IContainer components;


		#endregion

		/// <summary>
		/// Designer-created controls; the four NumericUpDowns and two TextBoxes report edits
		/// through SetProjectChangeEventHandler, and the three buttons open the IO and SDO dialogs
		/// or export the EDS file.
		/// </summary>
		private GroupBox _grpGeneral;
		private NumericUpDown _numNodeId;
		private Label label1;
        private PictureBox pictureBox1;
        private Button _btEditSDOParam;
        private Button _btEditIO;
        private GroupBox _grpEDSFile;
        private TextBox _tbVendorName;
        private Label label2;
        private Label label6;
        private Label label5;
        private TextBox _tbProductName;
        private Label label4;
        private Label label3;
        private Button _btGenEDSFile;
        private NumericUpDown _numRevisionNumber;
        private NumericUpDown _numProductNumber;
        private NumericUpDown _numVendorNumber;
		#endregion
    }
	#endregion
}
