/*
 * A modal dialog that adds a run of consecutive sub-objects under one structured parent object. On
 * load it proposes a free start subindex computed from the parent's existing sub-objects. The user
 * can then edit the hexadecimal start and a decimal count, and each edit revalidates the range
 * against the OD. NewObjects turns the chosen range into new objects, and the OK and Cancel
 * buttons close the dialog with their DialogResult.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_object_directory.htm")]
    public class FormAddSubObject : Form
    {
        readonly IStructuredObject _parent;
        readonly uint _uiStartSubIdx;

        /// <summary>
        /// Initializes new instance of <see cref="FormAddSubObject"/>
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="OD"></param>
        /// <param name="uiStartSubIdx"></param>
        public FormAddSubObject(IStructuredObject parent, CANObjectDictionary OD, UInt32 uiStartSubIdx)
        {
            // The OD and parent are stored before InitializeComponent, because CheckInputs reads
            // both.
            this.OD = OD;
            _parent = parent;
            _uiStartSubIdx = uiStartSubIdx;

            InitializeComponent();
            // Both fields share one handler, so editing either the start or the count revalidates
            // the whole range.
            _numSubindex.TextChanged += _numSubindex_TextChanged;
            _numSubCount.TextChanged += _numSubindex_TextChanged;
        }
        void _numSubindex_TextChanged(object sender, EventArgs e)
        {
            CheckInputs();
        }

        /// <summary>
        /// The OD <see cref="CANObjectDictionary"/>
        /// </summary>
        public CANObjectDictionary OD
        {
            get; set;
        }
        /// <summary>
        /// The associated Database <see cref="CODB_Database"/>
        /// </summary>
        public CODB_Database Database
        {
            get; set;
        }

        /// <summary>
        /// New objects <see cref="ISimpleObject"/>
        /// </summary>
        public LList<ISimpleObject> NewObjects
        {
            get
            {
                LList<ISimpleObject> lRetVal = new LList<ISimpleObject>();

                // Covers the half-open range from start to start + count. Example: start 3 with
                // count 2 creates subindices 3 and 4. New objects are created on every read, and
                // the as-cast gives null for any created object that is not an ISimpleObject.
                for (int i = (int)_numSubindex.Value; i < _numSubindex.Value + _numSubCount.Value; i++)
                {
                    lRetVal.Add(OD.CreateObject(_parent.Index, i, Database, ObjectOwner.User) as ISimpleObject);
                }

                return lRetVal;
            }
        }

        void FormAddSubObject_Load(object sender, EventArgs e)
        {
            _numSubindex.Value = CalculateSubIndex();
            _numSubindex.Focus();
            CheckInputs();
        }

        /// <summary>
        /// Walks the sub-objects in list order, assumed ascending. It tracks the next index after
        /// the last contiguous one, and it records the first hole in iGapIdx. Example: subindices
        /// 0, 1, 2, 5 with start 10 record gap 3 and return 6. With start 3, the walk breaks at 5
        /// and returns 3. An empty list gives 0.
        /// </summary>
        int CalculateSubIndex()
        {
            int iMaxIdx = 0;
            int iGapIdx = -1;
            int iLastIdx = -1;
            foreach (ISimpleObject obj in _parent.SubObjectList)
            {
                if (iGapIdx == -1 && obj.SubIndex != iLastIdx + 1)
                {
                    iGapIdx = iLastIdx + 1;
                }
                if (obj.SubIndex != iMaxIdx)
                {
                    // A sub-object beyond the caller's start subindex stops the walk, so the
                    // proposal stays at or near that start.
                    if (obj.SubIndex > _uiStartSubIdx)
                    {
                        break;
                    }
                    iMaxIdx = obj.SubIndex;
                }
                iMaxIdx++;
                iLastIdx = obj.SubIndex;
            }

            // no appropriate idx found at the end to allocate a new object
            if (iMaxIdx == 255 || iMaxIdx < 0)
            {
                if (iGapIdx != -1) // free index inside before 255
                {
                    iMaxIdx = iGapIdx;
                }
            }
            return iMaxIdx;
        }

        void _numSubindex_Enter(object sender, EventArgs e)
        {
            _numSubindex.Select(0, _numSubindex.Text.Length);
        }

        void CheckInputs()
        {
            int iValue, iCount;

            // The start is parsed as hex and the count as decimal, matching the two controls. If
            // either fails to parse, the previous messages remain.
            if (Int32.TryParse(_numSubindex.Text, NumberStyles.HexNumber, null, out iValue)
                && Int32.TryParse(_numSubCount.Text, NumberStyles.Number, null, out iCount))
            {
                // The last subindex, start + count − 1, must stay below 0xFF. Example: start 0xFE
                // with count 2 reaches 0xFF and is rejected. It returns early, so the start
                // field's message is not refreshed.
                if (iCount + iValue - 1 >= 0xFF)
                {
                    _ErrorProvider.SetError(_numSubCount, Strings.InvalidValue);
                    return;
                }

                _ErrorProvider.SetError(_numSubCount, string.Empty);

                // A taken start subindex is reported on the start field. Collisions later in the
                // range are reported on the count field, and only the first one is shown.
                if (OD.GetObject(_parent.Index, iValue) != null)
                {
                    _ErrorProvider.SetError(_numSubindex, string.Format(Strings.ObjectAlreadyExists, _parent.Index.ToString("X4") + "sub" + iValue.ToString("X2")));
                }
                else
                {
                    bool bErrFound = false;
                    for (int i = iValue + 1; i < iValue + iCount; i++)
                    {
                        if (OD.GetObject(_parent.Index, i) != null)
                        {
                            bErrFound = true;
                            _ErrorProvider.SetError(_numSubCount, string.Format(Strings.ObjectAlreadyExists, _parent.Index.ToString("X4") + "sub" + i.ToString("X2")));
                            break;
                        }
                    }

                    if (!bErrFound)
                    {
                        _ErrorProvider.SetError(_numSubCount, string.Empty);
                    }

                    _ErrorProvider.SetError(_numSubindex, string.Empty);
                }
            }
        }
        /// <summary>
        /// Free unused memory
        /// </summary>
        /// <param name="disposing">Signalize if <see langword="true" /> - disposing or <see langword="false" /> - finalizing.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Designer Part
        private IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.NumericUpDown _numSubindex;
        private System.Windows.Forms.Label label2;
        private ExtendedErrorProvider _ErrorProvider;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown _numSubCount;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddSubObject));
            this.label1 = new System.Windows.Forms.Label();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._numSubindex = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this._ErrorProvider = new PELTELOR.ElreVia.CANopenCommon.Controls.ExtendedErrorProvider();
            this._numSubCount = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._numSubindex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSubCount)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Name = "_btOK";
            this._btOK.UseVisualStyleBackColor = true;
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            // 
            // _numSubindex
            // 
            this._numSubindex.Hexadecimal = true;
            resources.ApplyResources(this._numSubindex, "_numSubindex");
            this._numSubindex.Maximum = new decimal(new int[] {
            254,
            0,
            0,
            0});
            this._numSubindex.Name = "_numSubindex";
            this._numSubindex.Enter += new System.EventHandler(this._numSubindex_Enter);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _ErrorProvider
            // 
            this._ErrorProvider.AssociatedControl = this._btOK;
            this._ErrorProvider.ContainerControl = this;
            this._ErrorProvider.WarningIcon = ((System.Drawing.Icon)(resources.GetObject("_ErrorProvider.WarningIcon")));
            // 
            // _numSubCount
            // 
            resources.ApplyResources(this._numSubCount, "_numSubCount");
            this._numSubCount.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numSubCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numSubCount.Name = "_numSubCount";
            this._numSubCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // FormAddSubObject
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this._numSubCount);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._numSubindex);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddSubObject";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.FormAddSubObject_Load);
            ((System.ComponentModel.ISupportInitialize)(this._numSubindex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSubCount)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
