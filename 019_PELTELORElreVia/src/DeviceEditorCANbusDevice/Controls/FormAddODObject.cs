/*
 * A dialog for adding objects to an object dictionary (OD). The user either selects templates in a
 * tree built from the database's profile database, or types a hexadecimal index, and the Add
 * button passes the created objects to the owning view. A database change only sets a dirty flag,
 * and Reload rebuilds the tree lazily the next time the form is shown or loaded. Two guard flags
 * keep the index field and the tree selection from feeding back into each other. CheckInputs puts
 * a warning on the index field when the typed index or a selected template already exists in the
 * OD. The file also holds a filter that keeps only objects absent from the OD, and two renderers
 * that grey out tree entries already in the OD.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Renderers.EditControlRenderer;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB;
using PELTELOR.ElreVia.CanEdsFile;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    /// <summary>
    /// A reusable, modeless-style dialog: closing by the user only hides it, so one instance keeps
    /// its tree model and state between uses.
    /// </summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_object_directory.htm")]
    public class FormAddODObject : Form
    {
        /// <summary>
        /// Associated Database
        /// </summary>
        CODB_Database _database;
        /// <summary>
        /// Associated model
        /// </summary>
        ODModel _model;
        /// <summary>
        /// Flag signalling that the edit field for the index is changed due to the user selecting another object in the list
        /// </summary>
        bool _bInIndexChange;
        /// <summary>
        /// Shows if the selection is changing
        /// </summary>
        bool _bInSelectionChange;
        ODView _view;

        /// <summary>
        /// Initializes new instance of <see cref="FormAddODObject"/>.
        /// </summary>
        /// <param name="view">Associated OD View</param>
        public FormAddODObject(ODView view)
        {
            // The OD is taken from the view before InitializeComponent, because designer-raised
            // events such as ValueChanged reach CheckInputs, which reads OD.
            _view = view;
            OD = view.OD;
            InitializeComponent();

            // TextChanged is wired in addition to the designer's ValueChanged so that typing
            // revalidates and searches the tree before the typed value is committed.
            _numIndex.TextChanged += _numIndex_TextChanged;
            VisibleChanged += FormAddODObject_VisibleChanged;
            _ErrorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        /// <summary>
        /// Subscribes to OD changes only while the form is visible and unsubscribes on hide, so a
        /// hidden form does no revalidation work.
        /// </summary>
        void FormAddODObject_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                _view.OD.ODChanged += OD_Changed;
                Reload();
                CheckInputs();
            }
            else
            {
                _view.OD.ODChanged -= OD_Changed;
            }
        }
        void OD_Changed(object sender, EventArgs e)
        {
            CheckInputs();
            Refresh();
        }
        /// <summary>
        /// Text Changed => search for same index in the model with NumericEdit1.Value == Index.ToString
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _numIndex_TextChanged(object sender, EventArgs e)
        {
            CheckInputs();
            if (!_bInSelectionChange)
            {
                UInt32 uGet;

                if (UInt32.TryParse(_numIndex.Text, NumberStyles.HexNumber, null, out uGet))
                {
                    try
                    {
                        // Raising _bInIndexChange stops the SelectionChanged handler from writing
                        // the node's index back into the field being typed in; the finally block
                        // always clears it and ends the model update.
                        _bInIndexChange = true;
                        _model.BeginUpdate();
                        _templateTree.DeselectAll();

                        foreach (TreeTableViewNode oModelNode in _templateTree.Nodes)
                        {
                            if (_templateTree.GetModelNode(oModelNode) is ODNode oChildNode && oChildNode.ItemData != null)
                            {
                                if (oChildNode.ItemData.Index == uGet)
                                {
                                    oModelNode.Selected = true;
                                    _templateTree.TopNode = oModelNode;
                                    break;
                                }
                                if (oChildNode.ItemData.Index > uGet)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    finally
                    {
                        _model.EndUpdate();
                        _bInIndexChange = false;
                    }
                }
            }
        }
        /// <summary>
        /// The Associated OD
        /// </summary>
        public CANObjectDictionary OD
        {
            get; set;
        }
        /// <summary>
        /// Associated Database <see cref="CODB_Database"/>
        /// </summary>
        public CODB_Database Database
        {
            get
            {
                return _database;
            }
            set
            {
                // The handler is detached from the old database before it is attached to the new
                // one, so only the current database can mark the tree dirty; null is accepted and
                // leaves no subscription.
                if (_database != null)
                {
                    _database.DatabaseChanged -= _database_DatabaseChanged;
                }
                _database = value;
                if (_database != null)
                {
                    _database.DatabaseChanged += _database_DatabaseChanged;
                }
            }
        }

        void _database_DatabaseChanged(object sender, EventArgs e)
        {
            // While the form is hidden, only the flag is set; the rebuild is deferred until the
            // form becomes visible again.
            _bDataBaseChanged = true;
            if (Visible)
            {
                Reload();
            }
        }

        /// <summary>
        /// List of new added Objects
        /// </summary>
        public List<IODObject> lNewObjects
        {
            // Each read creates new objects, with subindex -1 and user ownership. If any tree
            // nodes are selected, there is one object per selected template and the index field is
            // ignored; otherwise one object is created from the field's value. The OD is not
            // consulted here.
            get
            {
                List<IODObject> lRetVal = new List<IODObject>();

                if (_templateTree.SelectedNodes.Count > 0)
                {
                    foreach (TreeTableViewNode oNode in _templateTree.SelectedNodes)
                    {
                        if (_templateTree.GetModelNode(oNode) is ODNode oModelNode)
                        {
                            lRetVal.Add(OD.CreateObject(oModelNode.ItemData.Index, -1, _database, ObjectOwner.User));
                        }
                    }
                }
                else
                {
                    lRetVal.Add(OD.CreateObject((uint)_numIndex.Value, -1, _database, ObjectOwner.User));
                }

                return lRetVal;
            }
        }

        void _numIndex_ValueChanged(object sender, EventArgs e)
        {
            CheckInputs();
        }

        /// <summary>
        /// Only warns; it does not change what Add produces. If the text is not valid hex, the
        /// message left by the previous check stays. Example: a typed index 0x1A00 that is already
        /// in the OD shows the message with "1A00".
        /// </summary>
        void CheckInputs()
        {
            bool bError = false;

            UInt32 uValue;

            if (UInt32.TryParse(_numIndex.Text, NumberStyles.HexNumber, null, out uValue))
            {
                if (OD.GetObject(uValue) != null)
                {
                    _ErrorProvider.SetError(_numIndex, string.Format(Strings.ObjectAlreadyExists, uValue.ToString("X4")));
                    bError = true;
                }
                else
                {
                    _ErrorProvider.SetError(_numIndex, string.Empty);
                }
            }

            // Selected templates are checked only when the typed index is free. The first selected
            // template already in the OD replaces the message on the index field, and the loop
            // stops there.
            if (bError == false)
            {
                foreach (TreeTableViewNode oNode in _templateTree.SelectedNodes)
                {
                    if (_templateTree.GetModelNode(oNode) is ODNode oModelNode)
                    {
                        if (OD.GetObject(oModelNode.ItemData.Index) != null)
                        {
                            _ErrorProvider.SetError(_numIndex, string.Format(Strings.ObjectAlreadyExists, oModelNode.ItemData.Index.ToString("X4")));
                            break;
                        }
                    }
                }
            }
        }

        void _numIndex_Enter(object sender, EventArgs e)
        {
            _numIndex.Select(0, _numIndex.Text.Length);
        }

        void _templateTree_Load(object sender, EventArgs e)
        {
            Reload();
        }

        /// <summary>
        /// Returns at once unless the database changed, so repeated show and load events reuse the
        /// existing model. A rebuild replaces the model with a top-level-only view of the profile
        /// database.
        /// </summary>
        private void Reload()
        {
            if (_bDataBaseChanged == false)
            {
                return;
            }
            _bDataBaseChanged = false;
            _model = new ODModel(null, _templateTree, _database.ProfileDatabase, null, false, false, false, null, null);
            _model.ShowChildren = false;
            _templateTree.Model = _model;

            if (_templateTree.Nodes.Count > 0)
            {
                using (Graphics graphics = _templateTree.CreateGraphics())
                {
                    // The first column fits the first node's text plus one indent for the root
                    // lines (when shown) and one for the plus/minus box. Example: Indent 20, root
                    // lines on and text width 150 give 190; on a 500-pixel form with a 17-pixel
                    // scroll bar, the second column gets 500 − 190 − 17 − 4 = 289.
                    int plusMinusSpace = _templateTree.ShowRootLines == true ? 2 : 1;
                    int textWidth = IconLabelTreeTableViewRenderer.NormalString.GetPreferredWidth(_templateTree.Nodes[0], 0, graphics);

                    _templateTree.Columns[0].Width = textWidth + plusMinusSpace * _templateTree.Indent;
                    _templateTree.Columns[1].Width = Width - _templateTree.Columns[0].Width - SystemInformation.VerticalScrollBarWidth - 4;
                }
            }

            // Every rebuild resets the index field to a fixed start value, 24576 decimal, which
            // the hexadecimal control displays in hex.
            _numIndex.Value = new decimal(new int[] {
            24576,
            0,
            0,
            0});
            CheckInputs();
        }

        void _templateTree_SelectionChanged(object sender, EventArgs e)
        {
            // Set before _numIndex.Value is written, so the TextChanged that this write raises
            // does not search and reselect the tree.
            _bInSelectionChange = true; // Don't highlight stuff in _numIndex_TextChanged

            // Selection changes caused by the index search leave the field alone; only user
            // selections copy the first selected node's index into it.
            if (!_bInIndexChange)
            {
                if (_templateTree.SelectedNodes.Count > 0)
                {
                    if (_templateTree.GetModelNode(_templateTree.SelectedNodes [0]) is ODNode node)
                    {
                        _numIndex.Value = node.ItemData.Index;
                    }
                }
                CheckInputs();
            }
            // With several nodes selected, the objects come from the selection alone, so the
            // single-index field is disabled.
            _numIndex.Enabled = _templateTree.SelectedNodes.Count <= 1;

            _bInSelectionChange = false;
        }

        void _btAdd_Click(object sender, EventArgs e)
        {
            // CheckInputs runs again after adding because the just-added indices now exist in the
            // OD and should show the warning.
            _view.AddObjects(lNewObjects);
            CheckInputs();
            _templateTree.Focus();
        }

        void _templateTree_DoubleClick(object sender, EventArgs e)
        {
            // Double-click adds only with exactly one selected node, and only while the Add button
            // is enabled.
            if (_templateTree.SelectedNodes.Count == 1 && _btAdd.Enabled)
            {
                _btAdd_Click(sender, e);
            }
        }

        void _btCancel_Click(object sender, EventArgs e)
        {
            Hide();
        }

        void FormAddODObject_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only user closes are cancelled and turned into Hide; closes for other reasons, such
            // as application shutdown, go ahead and dispose the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                Hide();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Marks Add as the default button and leaves the focus in the index field with its text
        /// selected, ready to be overwritten.
        /// </summary>
        void FormAddODObject_Activated(object sender, EventArgs e)
        {
            _btAdd.NotifyDefault(true);
            _btCancel.NotifyDefault(false);
            _btAdd.Focus();
            _numIndex.Select(0, _numIndex.Text.Length);
            _numIndex.Focus();
        }
        /// <summary>
        /// Free unused resources
        /// </summary>
        /// <param name="disposing">Signalize if <see langword="true" /> - disposing or <see langword="false" /> - finalizing.</param>
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "_model")]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    // The model is disposed here, inside the components check, rather than through
                    // the designer container.
                    _model?.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Designer Part

        private IContainer components;
        private System.Windows.Forms.NumericUpDown _numIndex;
        private System.Windows.Forms.Label label1;
        private TreeTableView _templateTree;
        private System.Windows.Forms.Button _btAdd;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Label label3;
        private ExtendedErrorProvider _ErrorProvider;
        /// <summary>
        /// Starts true so that the first Load or show builds the tree model.
        /// </summary>
        bool _bDataBaseChanged = true;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAddODObject));
            this.label1 = new System.Windows.Forms.Label();
            this._btAdd = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this._numIndex = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this._templateTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._ErrorProvider = new PELTELOR.ElreVia.CANopenCommon.Controls.ExtendedErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this._numIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _btAdd
            // 
            resources.ApplyResources(this._btAdd, "_btAdd");
            this._btAdd.Name = "_btAdd";
            this._btAdd.UseVisualStyleBackColor = true;
            this._btAdd.Click += new System.EventHandler(this._btAdd_Click);
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            this._btCancel.Click += new System.EventHandler(this._btCancel_Click);
            // 
            // _numIndex
            // 
            this._numIndex.Hexadecimal = true;
            resources.ApplyResources(this._numIndex, "_numIndex");
            this._numIndex.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numIndex.Name = "_numIndex";
            this._numIndex.Value = new decimal(new int[] {
            4096,
            0,
            0,
            0});
            this._numIndex.ValueChanged += new System.EventHandler(this._numIndex_ValueChanged);
            this._numIndex.Enter += new System.EventHandler(this._numIndex_Enter);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _templateTree
            // 
            this._templateTree.AllowColumnReorder = false;
            resources.ApplyResources(this._templateTree, "_templateTree");
            this._templateTree.AutoRestoreSelection = true;
            this._templateTree.BackColor = System.Drawing.SystemColors.Window;
            this._templateTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._templateTree.DoNotShrinkColumnsAutomatically = false;
            this._templateTree.ForceFocusOnClick = false;
            this._templateTree.GridLines = false;
            this._templateTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._templateTree.HideSelection = false;
            this._templateTree.ImmediateEdit = false;
            this._templateTree.Indent = 20;
            this._templateTree.KeepColumnWidthsAdjusted = false;
            this._templateTree.Model = null;
            this._templateTree.MultiSelect = true;
            this._templateTree.Name = "_templateTree";
            this._templateTree.NoSearchStrings = false;
            this._templateTree.OnlyWhenFocused = false;
            this._templateTree.OpenEditOnDblClk = false;
            this._templateTree.ReadOnly = false;
            this._templateTree.Scrollable = true;
            this._templateTree.ShowLines = true;
            this._templateTree.ShowPlusMinus = true;
            this._templateTree.ShowRootLines = true;
            this._templateTree.ToggleOnDblClk = false;
            this._templateTree.SelectionChanged += new System.EventHandler(this._templateTree_SelectionChanged);
            this._templateTree.Load += new System.EventHandler(this._templateTree_Load);
            this._templateTree.DoubleClick += new System.EventHandler(this._templateTree_DoubleClick);
            // 
            // _ErrorProvider
            // 
            this._ErrorProvider.AssociatedControl = this._btAdd;
            this._ErrorProvider.ContainerControl = this;
            this._ErrorProvider.WarningIcon = ((System.Drawing.Icon)(resources.GetObject("_ErrorProvider.WarningIcon")));
            // 
            // FormAddODObject
            // 
            this.AcceptButton = this._btAdd;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._numIndex);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btAdd);
            this.Controls.Add(this._templateTree);
            this.Controls.Add(this.label1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAddODObject";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Activated += new System.EventHandler(this.FormAddODObject_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormAddODObject_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this._numIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }

    /// <summary>
    /// Filter for the AddObjectForm
    /// </summary>
    public class AddODObjectFilter
    {
        /// <summary>
        /// The dictionary checked for existing objects; it is fixed at construction.
        /// </summary>
        readonly CANObjectDictionary _OD;

        /// <summary>
        /// Initializes new instance of <see cref="AddODObjectFilter"/>
        /// </summary>
        /// <param name="OD">The object dictionary</param>
        public AddODObjectFilter(CANObjectDictionary OD)
        {
            _OD = OD;
        }
        /// <summary>
        /// Object filter
        /// </summary>
        /// <param name="obj"><see cref="IODObject"/> </param>
        /// <returns><see langword="true"/> if appropriate, <see langword="false"/> if not</returns>
        public bool ObjectFilter(IODObject obj)
        {
            // Hide already used index
            return _OD.GetObject(obj.Index, obj.SubIndex) == null;
        }
    }

    /// <summary>
    /// Tree renderer which colorizes entries already in the OD
    /// </summary>
    public class BlackAndGreyTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// The dictionary whose existing entries are drawn in grey text.
        /// </summary>
        readonly CANObjectDictionary _OD;

        /// <summary>
        /// Initializes new instance of <see cref="BlackAndGreyTreeTableViewRenderer"/>
        /// </summary>
        /// <param name="OD">The object dictionary</param>
        public BlackAndGreyTreeTableViewRenderer(CANObjectDictionary OD)
          : base(false)
        {
            _OD = OD;
        }
        /// <summary>
        /// Get brush for fore color
        /// </summary>
        /// <param name="node">Tree node</param>
        /// <param name="nColumnIndex">Column index</param>
        /// <returns>Brush</returns>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // If object is already present in OD, then give it a gray foreground color, otherwise check for 
            // null and if not null call the base implementation.
            if (node.View.GetModelNode(node) is ODNode item &&  _OD.GetObject(item.ItemData.Index, item.ItemData.SubIndex) != null)
            {
                // A new brush is created on each call for nodes whose index and subindex are both
                // already in the OD.
                return new SolidBrush(SystemColors.GrayText);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }
    }

    /// <summary>
    /// Tree renderer with icons which colorizes entries already in the OD
    /// </summary>
    public class BlackAndGreyIconTreeTableViewRenderer : IconLabelTreeTableViewRenderer
    {
        /// <summary>
        /// Same greying rule as BlackAndGreyTreeTableViewRenderer, but built on the icon-and-label
        /// renderer.
        /// </summary>
        readonly CANObjectDictionary _OD;

        /// <summary>
        /// Initializes new instance of <see cref="BlackAndGreyIconTreeTableViewRenderer"/>
        /// </summary>
        /// <param name="OD">The object dictionary</param>
        public BlackAndGreyIconTreeTableViewRenderer(CANObjectDictionary OD)
          : base(false)
        {
            _OD = OD;
        }
        /// <summary>
        /// Get brush for fore color
        /// </summary>
        /// <param name="node">Tree node</param>
        /// <param name="nColumnIndex">Column index</param>
        /// <returns>Brush</returns>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // If object is already present in OD, then give it a gray foreground color, otherwise check for 
            // null and if not null call the base implementation. 
            if (node.View.GetModelNode(node) is ODNode item && _OD.GetObject(item.ItemData.Index, item.ItemData.SubIndex) != null)
            {
                // Matching is by index and subindex, so a template whose subindex differs from an
                // existing entry keeps its normal color.
                return new SolidBrush(SystemColors.GrayText);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }
    }
}
