/*
 * A dialog that lets the user pick object-dictionary entries to map into a PDO, either adding new
 * mappings or replacing one existing mapping. SetFormData must be called first: it stores the PDO
 * and dictionary, builds a filtered tree model for the view, and in edit mode preselects the
 * mapped object. Each selection change reruns a byte-budget check that enables or disables OK, and
 * a double-click on one valid object accepts the dialog. After an OK result, GetFormData turns the
 * selected simple objects into new mapping entries owned by the user.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

#endregion

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls.PDO
{
	public class AddPDOMappingForm : System.Windows.Forms.Form
	{
        #region Fields
        protected ODModel _model;
        protected CANObjectDictionary _OD;
	    private PDOObject _PDO;
        /// <summary>
        /// Byte size of the mapping being edited, or 0 when adding; the size check adds it back so
        /// the entry being replaced does not count against the PDO.
        /// </summary>
        protected UInt32 _uiEditMappingByteSize;
        #endregion

        public AddPDOMappingForm()
		{
			InitializeComponent();
		}

        #region Public Members
        #region GetFormData
        /// <summary>
        /// Builds one entry per selected node whose item is a simple object; structured and
        /// unresolved nodes are skipped, so the list is empty when nothing usable is selected.
        /// </summary>
        public List<PDOMappingEntry> GetFormData()
        {
            List<PDOMappingEntry> selObjects = new List<PDOMappingEntry>();

            TreeTableViewNodeCollection nodeColl = _ODView.SelectedNodes;
            foreach (TreeTableViewNode viewNode in nodeColl)
            {
                ODNode odNode = (_ODView.GetModelNode(viewNode) as ODNode);
                if (odNode != null && odNode.ItemData is ISimpleObject)
                {
                    ISimpleObject objToAdd = odNode.ItemData as ISimpleObject;
                    PDOMappingEntry entry = new PDOMappingEntry();
                    entry.stMappingName = objToAdd.ParameterName;
                    entry.eOwner = ObjectOwner.User;
                    entry.MappedObj = objToAdd;
                    entry.uiMappedIndex = objToAdd.Index;
                    // Objects without a parent are mapped with sub-index 0, while sub-objects keep
                    // their own sub-index.
                    if(objToAdd.ParentObject == null)
                        entry.byMappedSubIdx = 0;
                    else
                        entry.byMappedSubIdx = (Byte)objToAdd.SubIndex;
                    // Mapping length is stored in bits, so a 4-byte data type gives 32.
                    entry.byBitSize = (Byte)(objToAdd.DataType.GetDataTypeSize() * 8);
                    selObjects.Add(entry);
                }
            }

            return selObjects;
        }
        #endregion

        #region SetFormData
        public void SetFormData(PDOObject PDO, PDOMappingEntry mapping, CANObjectDictionary OD)
        {
            try
            {
                _ODView.BeginUpdate();
                // Editing replaces a single mapping, so multiple selection is allowed only when
                // adding.
                _ODView.MultiSelect = (mapping == null);
                _OD = OD;
                _PDO = PDO;
                // Only objects with User or EDS Owner
                Predicate<IODObject> eFilter;
                if (_PDO.Type == EditorPages.PdoType.RPDO)
                    eFilter = new Predicate<IODObject>(ObjectMappingFilter.RPDOMappingFilter);
                else
                    eFilter = new Predicate<IODObject>(ObjectMappingFilter.TPDOMappingFilter);

                // The model shows only objects that pass the RPDO or TPDO filter chosen above, so
                // no other object can be selected.
                _model = new ODModel(null, _ODView, _OD, eFilter, false, true, false, null, null);
                _ODView.Model = _model;
                _ODView.Refresh();
                if(mapping != null && mapping.MappedObj != null)
                {
                    _uiEditMappingByteSize = (UInt32)(mapping.byBitSize / 8);
                    SelectObjects(new List<IODObject>(){mapping.MappedObj});
                    // Called directly so the OK button reflects the preselection; _PDO and
                    // _uiEditMappingByteSize must already be set.
                    _PDOView_SelectionChanged(this, EventArgs.Empty);
                    
                }
                else
                    _uiEditMappingByteSize = 0;
            }
            finally
            {
                _ODView.EndUpdate();
            }
        }
        #endregion

        // Select the given items in the ObjectDictionaryList
        // Mark all of them and make the first one visible
        #region MarkObjects
        public void SelectObjects(List<IODObject> lObjects)
        {
            // Clears the current selection, then selects each given object that has a view node,
            // scrolling only to the first one found; objects without a view node, such as filtered
            // ones, are skipped. Needs _model from SetFormData.
            bool bDoesScroll = false;

            _model.BeginUpdate();
            // Deselect all objects
            _model.View.DeselectAll();
            try
            {
                _ODView.Focus();
                foreach (IODObject obj in lObjects)
                {
                    // Look for the child node that holds the object (in Mapping Nodes) and make it visible
                    var vNode = _model.GetModelNode(obj);
                    var vTTViewNode = _ODView.GetViewNode(vNode);
                    if (vTTViewNode != null)
                    {
                        if (!bDoesScroll)
                        {
                            vTTViewNode.EnsureVisible(0);
                            bDoesScroll = true;
                        }
                        vTTViewNode.Selected = true;
                    }
                }
            }
            finally
            {
                // Ending the update in finally keeps the model's update calls paired even if
                // selecting throws.
                _model.EndUpdate();
            }
        }
        #endregion
        #endregion

        #region Form Methods
        #region Eventhandler PDOVIew
        #region SelectionChanged
        protected virtual void _PDOView_SelectionChanged(object sender, EventArgs e)
        {
            // Bytes still free in an 8-byte PDO: 8 minus its current size, plus the size of the
            // mapping being edited. Example: a 6-byte PDO while editing a 2-byte entry gives 4, so
            // one 4-byte object leaves 0 and enables OK, and any further byte drives it negative
            // and disables OK.
            int iMaxByteSize = 8 + (int)_uiEditMappingByteSize - (int)_PDO.uiByteSize;
            bool dummy = false;
            if (_ODView.SelectedNodes.Count > 0)
            {
                foreach (TreeTableViewNode viewNode in _ODView.SelectedNodes)
                {
                    ODNode odNode = (_ODView.GetModelNode(viewNode) as ODNode);
                    if (odNode != null && odNode.ItemData is ISimpleObject)
                    {
                        UInt32 objDataType = (odNode.ItemData as ISimpleObject).DataType.GetDataTypeSize();
                        iMaxByteSize -= (int)objDataType;
                        if (iMaxByteSize >= 0)
                            dummy = true;
                        else
                        {
                            dummy = false;
                            break;
                        }
                    }
                }
            }
            // OK stays disabled for an empty selection or one with no simple object, because the
            // flag turns true only after a fitting object is counted.
            if(dummy)
                _btOK.Enabled = true;
            else
                _btOK.Enabled = false;
        }
        #endregion
        #endregion
        #endregion

        #region Form Overrides
        #region Dispose
        /// <summary>
        /// Also disposes the tree model created in SetFormData.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                if (_model != null)
                {
                    _model.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

        private void _PDOView_DoubleClick(object sender, EventArgs e)
        {
            // Accepts only one simple object that has already passed the size check, matching the
            // conditions that enable OK.
            if(_btOK.Enabled && _ODView.SelectedNodes.Count == 1)
            {
                ODNode odNode = (_ODView.GetModelNode(_ODView.SelectedNodes[0]) as ODNode);
                if (odNode != null && odNode.ItemData is ISimpleObject)
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }
        #endregion
        #endregion
        #region Windows Form Designer generated code
        /// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddPDOMappingForm));
			this._btOK = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._ODView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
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
			// _ODView
			// 
			this._ODView.AllowColumnReorder = false;
			resources.ApplyResources(this._ODView, "_ODView");
			this._ODView.AutoRestoreSelection = false;
			this._ODView.BackColor = System.Drawing.Color.White;
			this._ODView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ODView.DoNotShrinkColumnsAutomatically = true;
			this._ODView.ForceFocusOnClick = false;
			this._ODView.GridLines = false;
			this._ODView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ODView.ImmediateEdit = false;
			this._ODView.Indent = 20;
			this._ODView.KeepColumnWidthsAdjusted = true;
			this._ODView.Model = null;
			this._ODView.MultiSelect = true;
			this._ODView.Name = "_ODView";
			this._ODView.NoSearchStrings = false;
			this._ODView.OnlyWhenFocused = false;
			this._ODView.OpenEditOnDblClk = true;
			this._ODView.ReadOnly = false;
			this._ODView.Scrollable = true;
			this._ODView.ShowLines = true;
			this._ODView.ShowPlusMinus = true;
			this._ODView.ShowRootLines = true;
			this._ODView.ToggleOnDblClk = false;
			this._ODView.SelectionChanged += new System.EventHandler(this._PDOView_SelectionChanged);
			this._ODView.DoubleClick += new System.EventHandler(this._PDOView_DoubleClick);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// AddPDOMappingForm
			// 
			this.AcceptButton = this._btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this._ODView);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddPDOMappingForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

        
		private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        protected TreeTableView _ODView;
        private System.Windows.Forms.Label label1;
	}
}
