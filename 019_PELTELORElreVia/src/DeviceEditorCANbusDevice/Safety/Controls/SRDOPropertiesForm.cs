#region Using directives

using System;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;

#endregion Using directives

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Controls
{
    /// <summary>
    /// Dialog for editing the two COB-IDs of an SRDO.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_cds_edt_canopen_local_device_srdo.htm")]
    public class SRDOPropertiesForm : Form
    {
        #region controls

        private Button _btCancel;
        private Button _btOK;
        private ErrorProvider _errorProvider;
        private NumericalHexControl _numCOBID1;
        private NumericalHexControl _numCOBID2;
        private readonly SRDOObject                    _srdo;
        private ToolTip _toolTip;

        #endregion controls

        #region construction
        /// <summary>
        /// Initializes a new SRDOPropertiesForm instance.
        /// </summary>
        public SRDOPropertiesForm(SRDOObject srdo)
        {
#if DEBUG
            Debug.Assert(null != srdo);
#endif
            InitializeComponent();
            _srdo     = srdo;

            try
            {
                _numCOBID1.Value = _srdo.COBID1.uiCANID;
            }
            catch { }

            try
            {
                _numCOBID2.Value = _srdo.COBID2.uiCANID;
            }
            catch { }

            _toolTip.SetToolTip(_numCOBID1, Strings.COBID1Tooltip);
            _toolTip.SetToolTip(_numCOBID2, Strings.COBID2Tooltip);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion construction

        #region Functions
        private void _btOK_Click(object sender, EventArgs e)
        {
#if DEBUG
            Debug.Assert(null != _numCOBID1);
            Debug.Assert(null != _numCOBID2);
            Debug.Assert(null != _srdo);
#endif
            _srdo.COBID1.uiCOBID     = (_srdo.COBID1.uiCOBID & 0xE0000000) | (uint)_numCOBID1.Value;
            _srdo.COBID2.uiCOBID     = (_srdo.COBID2.uiCOBID & 0xE0000000) | (uint)_numCOBID2.Value;

            Close();
            DialogResult = DialogResult.OK;
        }

        #endregion Functions

        #region Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private Label label1;
        private Label label6;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SRDOPropertiesForm));
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label6 = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._numCOBID2 = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            this._numCOBID1 = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numCOBID2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numCOBID1)).BeginInit();
            this.SuspendLayout();
            // 
            // _btOK
            // 
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.Name = "_btOK";
            this._btOK.Click += new System.EventHandler(this._btOK_Click);
            // 
            // _btCancel
            // 
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.Name = "_btCancel";
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // label6
            // 
            this.label6.AutoEllipsis = true;
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 32766;
            this._toolTip.InitialDelay = 500;
            this._toolTip.IsBalloon = true;
            this._toolTip.ReshowDelay = 100;
            this._toolTip.ShowAlways = true;
            this._toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this._toolTip.ToolTipTitle = "Description";
            // 
            // _numCOBID2
            // 
            this._numCOBID2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            this._numCOBID2.Hexadecimal = true;
            resources.ApplyResources(this._numCOBID2, "_numCOBID2");
            this._numCOBID2.Maximum = new decimal(new int[] {
            384,
            0,
            0,
            0});
            this._numCOBID2.Name = "_numCOBID2";
            this._numCOBID2.TabStop = false;
            this._numCOBID2.Value = new decimal(new int[] {
            258,
            0,
            0,
            0});
            // 
            // _numCOBID1
            // 
            this._numCOBID1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(130)))));
            this._numCOBID1.Hexadecimal = true;
            resources.ApplyResources(this._numCOBID1, "_numCOBID1");
            this._numCOBID1.Maximum = new decimal(new int[] {
            383,
            0,
            0,
            0});
            this._numCOBID1.Name = "_numCOBID1";
            this._numCOBID1.Value = new decimal(new int[] {
            257,
            0,
            0,
            0});
            // 
            // SRDOPropertiesForm
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._numCOBID2);
            this.Controls.Add(this._numCOBID1);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SRDOPropertiesForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numCOBID2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numCOBID1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Designer generated code

    }
}
