/*
 * A dialog for editing one SRDO mapping entry as a plain and an inverse data object. SetFormData
 * works on a copy of the mapping and builds two root rows in the tree, each with one child row for
 * its object. After an edit, the missing side is filled in automatically, and CheckInput sets the
 * OK button, the status icon and the status message. The Delete key clears the selected side.
 * SetFormData must run before the user edits, because the handlers use _mapping and
 * _SlaveParameter.
 */
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_cds_edt_canopen_local_device_srdo.htm")]
    public class SRDOMappingForm : Form
    {
        #region fields
        /// <summary>
        /// This is the working copy. The caller's mapping object stays unchanged, and the caller
        /// receives this copy through GetFormData.
        /// </summary>
        private SRDOMapping _mapping;
        private SRDOMappingNodeModel _model;
        private SafetyCANSlaveParameter _SlaveParameter;
        /// <summary>
        /// These are the root rows for the plain and inverse sides. CheckInput reads their child
        /// rows and does nothing while either one is null.
        /// </summary>
        private SRDOMappingLabelNode plainnode;
        private SRDOMappingLabelNode inversenode;

        private System.ComponentModel.IContainer components;
        private Button _btCancel;
        private Button _btOK;
        private Panel _ErrorPanel;
        private Label _lblError;
        private Label _lbText;
        private TreeTableView _MappingView;
        private PictureBox _pictureBox;
        #endregion

        public SRDOMappingForm()
        {
            InitializeComponent();
        }

        #region methods
        /// <summary>
        /// Supplies the edited SRDOMapping object
        /// </summary>
        public SRDOMapping GetFormData()
        {
            // Returns the copy made or created in SetFormData, including any edits. It returns
            // null if SetFormData was never called.
            return _mapping;
        }


        /// <summary>
        /// Initiates the view and supplies the model with datastructures to execute on
        /// </summary>
        /// <param name="slaveParameter"></param>
        /// <param name="srdo"></param>
        /// <param name="mapping"></param>
        public void SetFormData(SafetyCANSlaveParameter slaveParameter, SRDOObject srdo, SRDOMapping mapping)
        {
            _model = new SRDOMappingNodeModel(_MappingView, slaveParameter);

            // With no mapping passed in, a fresh one is created for the SRDO. Otherwise a clone is
            // edited, so Cancel leaves the caller's object as it was.
            if (mapping == null)
            {
                _mapping = new SRDOMapping(srdo);
            }
            else
            {
                _mapping = (SRDOMapping)mapping.Clone();
            }

            // true builds the plain-object root row and false builds the inverse one, and both
            // rows share _mapping.
            plainnode = _model.AddSRDOMapping(true, _mapping);
            inversenode = _model.AddSRDOMapping(false, _mapping);

            _MappingView.Model = _model;
            _MappingView.ReadOnly = false;
            _MappingView.ExpandAll();

            _MappingView.Refresh();

            // The slave parameter is stored here for _MappingView_AfterEditAccepted, which uses it
            // to choose the counterpart object.
            _SlaveParameter = slaveParameter;

            CheckInput();
        }
        #endregion

        #region eventhandling

        /// <summary>
        /// After an accepted edit, if exactly one side holds an object, the other side is filled
        /// from the slave parameter and the tree structure is refreshed. If both sides are set, or
        /// neither is, nothing is generated.
        /// </summary>
        void _MappingView_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
        {
            //generate otherside
            if (_mapping.MappingPlainObject != null && _mapping.MappingInverseObject == null)
            {// plain is used -> set complementary entry
                _mapping.MappingInverseObject = _mapping.GetSuitableInverseObject(_SlaveParameter);
                UpdateView();
            }
            if (_mapping.MappingPlainObject == null && _mapping.MappingInverseObject != null)
            {
                _mapping.MappingPlainObject = _mapping.GetSuitablePlainObject(_SlaveParameter);
                UpdateView();
            }
            CheckInput();
        }

        void _MappingView_BeforeCollapse(object sender, TreeTableViewCancelEventArgs e)
        {
            e.Cancel = true; // always expanded
        }

        void _MappingView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete) // on delete -> clear mapping object
            {
                // Only child object rows count here, and root label rows are skipped. The side to
                // clear depends on the parent's IsPlainObject flag.
                foreach (TreeTableViewNode node in _MappingView.SelectedNodes)
                {
                    ITreeTableNode mappingnode = _MappingView.GetModelNode(node);
                    if (mappingnode is SRDOMappingNode)
                    {
                        SRDOMappingLabelNode labelnode = (mappingnode as SRDOMappingNode).Parent as SRDOMappingLabelNode;
                        if (labelnode != null)
                        {
                            if (labelnode.IsPlainObject)
                            {
                                labelnode.SRDOMapping.MappingPlainObject = null;
                            }
                            else
                                labelnode.SRDOMapping.MappingInverseObject = null;
                        }
                        // The change is raised for the object row even when its parent is not a
                        // label node.
                        _model.RaiseChanged(new TreeTableModelEventArgs(mappingnode.Parent, 0, mappingnode));

                    }
                }
                CheckInput();
            }
        }
        #endregion
        /// <summary>
        /// Works in two passes. The first pass sets the OK button and the icon. The second pass
        /// picks the message: the first failing check wins, in order of missing objects, same
        /// object, length, total size, type, then safety type. Example: two 16-bit objects with
        /// different values on an SRDO of 6 bytes give 16 + 48 = 64, so the icon is OK if the types
        /// match. With 7 bytes, 16 + 56 = 72 exceeds 64, so OK stays enabled but a warning icon
        /// appears along with SRDOMappingTooLarge.
        /// </summary>
        private void CheckInput()
        {
            if (plainnode == null || inversenode == null)
            {// don't check unloaded nodes
                return;
            }
            SRDOMappingNode plainobjectnode = plainnode.GetChild(0) as SRDOMappingNode;
            SRDOMappingNode inverseobjectnode = inversenode.GetChild(0) as SRDOMappingNode;
            if (plainobjectnode == null || inverseobjectnode == null)
            {
                return;
            }

            // Column 2 of an object row is read as its data type name and then tested with
            // SafetyHelper.CheckSafetyDataType.
            string plainType = (string)plainobjectnode.GetValue(2);
            string inverseType = (string)inverseobjectnode.GetValue(2);

            // If either type is null, the method returns before changing the button, the icon or
            // the message.
            if (plainType == null || inverseType == null)
            {
                return;
            }

            bool bplaintypeIsSafetyType = SafetyHelper.CheckSafetyDataType(plainType, out _);
            bool binvertedtypeIsSafetyType = SafetyHelper.CheckSafetyDataType(inverseType, out _);

            if (_mapping.MappingPlainObject != null && _mapping.MappingInverseObject != null &&
                _mapping.MappingPlainObject.byBitSize == _mapping.MappingInverseObject.byBitSize &&
                _mapping.MappingPlainObject.uiValue != _mapping.MappingInverseObject.uiValue &&
                bplaintypeIsSafetyType && binvertedtypeIsSafetyType)
            {
                _btOK.Enabled = true;
                //check total size
                if (_mapping.MappingPlainObject.byBitSize + _mapping.SRDO.uiByteSize * 8 > 64 || plainType.ToLowerInvariant() != inverseType.ToLowerInvariant())
                {
                    _pictureBox.Image = IconHelper.s_imgWarningBmpSmall;
                }
                else
                {
                    _lblError.Text = Strings.ConfigurationOK;
                    _pictureBox.Image = IconHelper.s_imgOKBmpSmall;
                }
            }
            else
            {
                _btOK.Enabled = false;
                _pictureBox.Image = IconHelper.s_imgErrorBmpSmall;
            }

            // These branches overwrite the ConfigurationOK text set above whenever a problem is
            // found.
            if (_mapping.MappingPlainObject == null && _mapping.MappingInverseObject == null)
            {
                _lblError.Text = Strings.NoMappingObjectSet;
                return;
            }
            if (_mapping.MappingPlainObject != null && _mapping.MappingInverseObject == null)
            {
                _lblError.Text = Strings.NoInverseDataObject;
                return;
            }
            if (_mapping.MappingPlainObject == null && _mapping.MappingInverseObject != null)
            {
                _lblError.Text = Strings.NoPlainDataObject;
                return;
            }
            if (_mapping.MappingInverseObject != null && _mapping.MappingPlainObject != null && _mapping.MappingPlainObject.uiValue == _mapping.MappingInverseObject.uiValue)
            {
                _lblError.Text = Strings.SRDOMappingSameObjects;
                return;
            }
            if (_mapping.MappingInverseObject != null && _mapping.MappingPlainObject != null && _mapping.MappingPlainObject.byBitSize != _mapping.MappingInverseObject.byBitSize)
            {
                _lblError.Text = Strings.SRDOMappingLengthMismatch;
                return;
            }
            if (_mapping.MappingPlainObject != null && _mapping.MappingPlainObject.byBitSize + _mapping.SRDO.uiByteSize * 8 > 64)
            {
                _lblError.Text = Strings.SRDOMappingTooLarge;
                return;
            }
            if (plainType.ToLowerInvariant() != inverseType.ToLowerInvariant())
            {
                _lblError.Text = Strings.SRDOMappingDatatypeMismatch;
                return;
            }

            // This is reached only after every earlier check passes. If both types are safety
            // types, the label keeps ConfigurationOK.
            if (!bplaintypeIsSafetyType || !binvertedtypeIsSafetyType)
                _lblError.Text = Strings.NoSafetyDatatypes;
        }

        private void UpdateView()
        {
            // A null parent and an index of -1 are passed for a full structure change. ExpandAll
            // then opens the rebuilt rows again.
            _model.RaiseStructureChanged(new TreeTableModelEventArgs(null, -1, null));
            _MappingView.ExpandAll();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SRDOMappingForm));
            this._btOK = new Button();
            this._btCancel = new Button();
            this._MappingView = new TreeTableView();
            this._lbText = new Label();
            this._ErrorPanel = new Panel();
            this._pictureBox = new PictureBox();
            this._lblError = new Label();
            this._ErrorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            //
            // _btOK
            //
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = DialogResult.OK;
            this._btOK.Name = "_btOK";
            //
            // _btCancel
            //
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            //
            // _MappingView
            //
            this._MappingView.AllowColumnReorder = false;
            resources.ApplyResources(this._MappingView, "_MappingView");
            this._MappingView.AutoRestoreSelection = false;
            this._MappingView.BackColor = Color.FromArgb(255, 255, 130);
            this._MappingView.BorderStyle = BorderStyle.Fixed3D;
            this._MappingView.DoNotShrinkColumnsAutomatically = false;
            this._MappingView.ForceFocusOnClick = false;
            this._MappingView.GridLines = true;
            this._MappingView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._MappingView.ImmediateEdit = false;
            this._MappingView.Indent = 20;
            this._MappingView.KeepColumnWidthsAdjusted = true;
            this._MappingView.Model = null;
            this._MappingView.MultiSelect = false;
            this._MappingView.Name = "_MappingView";
            this._MappingView.NoSearchStrings = false;
            this._MappingView.OnlyWhenFocused = false;
            this._MappingView.OpenEditOnDblClk = true;
            this._MappingView.ReadOnly = false;
            this._MappingView.Scrollable = true;
            this._MappingView.ShowLines = false;
            this._MappingView.ShowPlusMinus = true;
            this._MappingView.ShowRootLines = false;
            this._MappingView.ToggleOnDblClk = false;
            this._MappingView.AfterEditAccepted += new TreeTableViewEditEventHandler(this._MappingView_AfterEditAccepted);
            this._MappingView.BeforeCollapse += new TreeTableViewCancelEventHandler(this._MappingView_BeforeCollapse);
            this._MappingView.KeyDown += new KeyEventHandler(this._MappingView_KeyDown);
            //
            // _lbText
            //
            resources.ApplyResources(this._lbText, "_lbText");
            this._lbText.Name = "_lbText";
            //
            // _ErrorPanel
            //
            resources.ApplyResources(this._ErrorPanel, "_ErrorPanel");
            this._ErrorPanel.Controls.Add(this._pictureBox);
            this._ErrorPanel.Controls.Add(this._lblError);
            this._ErrorPanel.Name = "_ErrorPanel";
            //
            // _pictureBox
            //
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.TabStop = false;
            //
            // _lblError
            //
            resources.ApplyResources(this._lblError, "_lblError");
            this._lblError.Name = "_lblError";
            //
            // SRDOMappingForm
            //
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._lbText);
            this.Controls.Add(this._MappingView);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._ErrorPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SRDOMappingForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this._ErrorPanel.ResumeLayout(false);
            this._ErrorPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// The root row for one side of an SRDO mapping. It has no parent, always exactly one child, no
    /// editable cells, and shows only a caption in column 0.
    /// </summary>
    class SRDOMappingLabelNode : ITreeTableNode, ISrdoMappingLabelDecorator
    {

        private SRDOMappingNode _child;

        public SRDOMappingLabelNode(SRDOMappingNodeModel model, bool bPlainObject, SRDOMapping item)
        {
            this.SRDOMapping = item;

            this.Model = model;

            this.IsPlainObject = bPlainObject;

            this._child = new SRDOMappingNode(this);
        }
        public int ChildCount
        {
            get
            {
                return 1;
            }
        }

        public bool HasChildren
        {
            get
            {
                return true;
            }
        }

        public bool IsPlainObject { get; }

        /// <summary>
        /// Returns the object for this row's side, or null when no SRDOMapping is set or that side
        /// is empty.
        /// </summary>
        public PDOMappingEntry Mapping
        {
            get
            {
                PDOMappingEntry mapping = null;
                if (this.SRDOMapping != null)
                {
                    if (this.IsPlainObject)
                    {
                        mapping = this.SRDOMapping.MappingPlainObject;
                    }
                    else
                    {
                        mapping = this.SRDOMapping.MappingInverseObject;
                    }
                }

                return mapping;
            }
        }

        public SRDOMappingNodeModel Model { get; }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public SRDOMapping SRDOMapping { get; }
        /// <summary>
        /// Every call for index 0 builds a new SRDOMappingNode and stores it in _child. GetIndex
        /// compares against that stored node using Equals.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            if (nIndex == 0)
            {
                return this._child = new SRDOMappingNode(this);
            }

            return null;
        }


        public int GetIndex(ITreeTableNode node)
        {
            if (node.Equals(this._child))
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Column 0 shows the plain or inverted caption, and every other column is an empty string.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
            {
                if (this.IsPlainObject)
                {
                    return Strings.PlainDataObject;
                }
                else
                {
                    return Strings.InvertedDataObject;
                }
            }
            return string.Empty;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Throws because IsEditable returns false for every column.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }
    }
}
