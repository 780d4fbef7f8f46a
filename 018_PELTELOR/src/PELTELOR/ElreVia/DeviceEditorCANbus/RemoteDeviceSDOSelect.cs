using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.EdsFiles;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.CANopenCommon.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Exceptions;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	/// <summary>
	/// Implements a dialog for viewing and selecting remote slave objects
	/// </summary>
	public class RemoteDeviceSDOSelect : System.Windows.Forms.Form, IHasAssociatedOnlineHelpTopic2
	{
		/// <summary>
		/// Implements the various ways to work with this dialog
		/// </summary>
		public enum ViewMode
		{
			/// <summary>
			/// This dialog will be used to select objects to configure PDOs
			/// </summary>
			PDOMapping,
			/// <summary>
			/// This dialog will be used to select objects for SDO write operations
			/// </summary>
			SDOWrite,
			/// <summary>
			/// This dialog will be used to select objects to configure SRDOs
			/// </summary>
			SRDOMapping
		}

		#region internal (non-designer generated) variables

		/// <summary>
		/// This holds one entry per root node in tree order. Each entry lists that group's objects
		/// and is searched by TrySelectItem.
		/// </summary>
		private ArrayList _sdosInList = new ArrayList();
		ObjectDictionary _OD = new ObjectDictionary();

		ElreVia.Core.LanguageModel.TypeClass _eDataType = TypeClass.T_UDINT;
		private string _stDefault = "";
		uint _uiNodeID;
		bool _bSelectionEventDisabled = false;

		RemoteDeviceSDOSelectModel _model = null;

		bool _bReceivePDO = false;
		ViewMode _viewmode;
		/// <summary>
		/// This stays at 64 unless SetPDOMappingMode reduces it to the space left in the PDO.
		/// </summary>
		uint _uiMaxMappingBitSize = 64;

		#endregion

		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTree;
        private System.Windows.Forms.Button _btOK;
        private System.Windows.Forms.Button _btCancel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label _lblValue;
        private PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl _numIndex;
        private PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl _numSubIndex;
        private System.Windows.Forms.NumericUpDown _numLength;
        private System.Windows.Forms.Label _lblLength;
        private System.Windows.Forms.TextBox _tbName;
        private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox _tbValue;
        private PELTELOR.ElreVia.CANopenCommon.Controls.ExtendedErrorProvider _ErrorProvider;
        private System.ComponentModel.IContainer components;

		#region constructors, destructor

		/// <summary>
		/// Constructor of the dialog
		/// </summary>
		public RemoteDeviceSDOSelect()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Errors reported through this provider are associated with the OK button.
			_ErrorProvider.SetAssociatedControl(this._btOK);
		}

		

		/// <summary>
		/// All resources will be cleaned up
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region dialog code

		private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteDeviceSDOSelect));
            this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btOK = new System.Windows.Forms.Button();
            this._btCancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._lblValue = new System.Windows.Forms.Label();
            this._numIndex = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            this._numSubIndex = new PELTELOR.ElreVia.CANopenCommon.Controls.NumericalHexControl();
            this._numLength = new System.Windows.Forms.NumericUpDown();
            this._lblLength = new System.Windows.Forms.Label();
            this._tbName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._tbValue = new System.Windows.Forms.TextBox();
            this._ErrorProvider = new PELTELOR.ElreVia.CANopenCommon.Controls.ExtendedErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this._numIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSubIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _parametersTree
            // 
            this._parametersTree.AllowColumnReorder = false;
            resources.ApplyResources(this._parametersTree, "_parametersTree");
            this._parametersTree.AutoRestoreSelection = false;
            this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
            this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._parametersTree.DoNotShrinkColumnsAutomatically = false;
            this._parametersTree.ForceFocusOnClick = false;
            this._parametersTree.GridLines = true;
            this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._parametersTree.HideSelection = false;
            this._parametersTree.ImmediateEdit = true;
            this._parametersTree.Indent = 20;
            this._parametersTree.KeepColumnWidthsAdjusted = false;
            this._parametersTree.Model = null;
            this._parametersTree.MultiSelect = false;
            this._parametersTree.Name = "_parametersTree";
            this._parametersTree.NoSearchStrings = false;
            this._parametersTree.OnlyWhenFocused = false;
            this._parametersTree.OpenEditOnDblClk = true;
            this._parametersTree.ReadOnly = false;
            this._parametersTree.Scrollable = true;
            this._parametersTree.ShowLines = true;
            this._parametersTree.ShowPlusMinus = true;
            this._parametersTree.ShowRootLines = true;
            this._parametersTree.ToggleOnDblClk = false;
            this._parametersTree.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            this._parametersTree.DoubleClick += new System.EventHandler(this._parametersTree_DoubleClick);
            // 
            // _btOK
            // 
            resources.ApplyResources(this._btOK, "_btOK");
            this._btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btOK.Name = "_btOK";
            // 
            // _btCancel
            // 
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _lblValue
            // 
            resources.ApplyResources(this._lblValue, "_lblValue");
            this._lblValue.Name = "_lblValue";
            // 
            // _numIndex
            // 
            resources.ApplyResources(this._numIndex, "_numIndex");
            this._numIndex.Hexadecimal = true;
            this._numIndex.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this._numIndex.Name = "_numIndex";
            // 
            // _numSubIndex
            // 
            resources.ApplyResources(this._numSubIndex, "_numSubIndex");
            this._numSubIndex.Hexadecimal = true;
            this._numSubIndex.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this._numSubIndex.Name = "_numSubIndex";
            // 
            // _numLength
            // 
            resources.ApplyResources(this._numLength, "_numLength");
            this._numLength.Maximum = new decimal(new int[] {
            64,
            0,
            0,
            0});
            this._numLength.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numLength.Name = "_numLength";
            this._numLength.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numLength.ValueChanged += new System.EventHandler(this._numLength_ValueChanged);
            // 
            // _lblLength
            // 
            resources.ApplyResources(this._lblLength, "_lblLength");
            this._lblLength.Name = "_lblLength";
            // 
            // _tbName
            // 
            resources.ApplyResources(this._tbName, "_tbName");
            this._tbName.Name = "_tbName";
            this._tbName.TextChanged += new System.EventHandler(this._tbName_TextChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbValue
            // 
            resources.ApplyResources(this._tbValue, "_tbValue");
            this._tbValue.Name = "_tbValue";
            this._tbValue.TextChanged += new System.EventHandler(this._tbValue_TextChanged);
            this._tbValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._tbValue_KeyPress);
            // 
            // _ErrorProvider
            // 
            this._ErrorProvider.AssociatedControl = null;
            this._ErrorProvider.ContainerControl = this;
            this._ErrorProvider.WarningIcon = ((System.Drawing.Icon)(resources.GetObject("_ErrorProvider.WarningIcon")));
            // 
            // RemoteDeviceSDOSelect
            // 
            this.AcceptButton = this._btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this.label3);
            this.Controls.Add(this._tbName);
            this.Controls.Add(this._numLength);
            this.Controls.Add(this._lblLength);
            this.Controls.Add(this._numSubIndex);
            this.Controls.Add(this._numIndex);
            this.Controls.Add(this._lblValue);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOK);
            this.Controls.Add(this._parametersTree);
            this.Controls.Add(this._tbValue);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RemoteDeviceSDOSelect";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._numIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numSubIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numLength)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		
		#endregion

		#region private methods

		/// <summary>
		/// Sets the data class for the form.
		/// </summary>
		private ElreVia.Core.LanguageModel.TypeClass eDataType
		{
			get
			{
				return _eDataType; 
			}
			set
			{
				_eDataType = value;
				// Changing the type revalidates the current value against it.
				CheckInputs();
			}
		}

		private void AdjustColumnWidths()
		{
			for (int i = 0; i < _parametersTree.Columns.Count; i++)
			{
				_parametersTree.AdjustColumnWidth(i, true);
			}
		}

		/// <summary>
		/// Loads all object from (Object) dictionary and adds them to the tree view.
		/// </summary>
		private void LoadObjects()
		{
			_model = new RemoteDeviceSDOSelectModel(_parametersTree);
			_parametersTree.Model = _model;

			_sdosInList = new ArrayList();

			if (_OD == null)
			{
				return;
			}

			try
			{
				_parametersTree.BeginUpdate();
				// iterate over all objects in all groups
				foreach (ArrayList sdoitems in _OD.SortedObjectList)
				{
					// This is reset for each group, so the first displayed item of the group
					// creates its root node.
					SDOSelectNode nodeNew = null;
					foreach (ODObject item in sdoitems)
					{
						if (ShouldDisplayObject(item))
						{
							nodeNew = AddObject(sdoitems, nodeNew, item);
						}
					}
				}

				_model.RaiseColumnsChanged();
				AdjustColumnWidths();
			}
			finally
			{
				_parametersTree.EndUpdate();
			}

			// do some adjustments of visual components
			_numLength.Visible = true;
			_lblLength.Visible = true;
			_tbValue.Visible = (_viewmode == ViewMode.SDOWrite);
			_lblValue.Visible = (_viewmode == ViewMode.SDOWrite);
			// In SDO write mode the length steps in whole bytes.
			_numLength.Increment = (_viewmode == ViewMode.SDOWrite) ? 8 : 1;
		}

		private bool ShouldDisplayObject(ODObject item)
		{
			switch (_viewmode)
			{
				case ViewMode.SRDOMapping:
					// In SRDO mode only objects at index 0x2000 and above are listed.
					return item.uiIndex >= 0x2000;

				case ViewMode.PDOMapping:
					// An object can be mapped only if it is mappable and at least
					// MappingGranularity bits wide. Receive PDOs also need a writable,
					// non-constant object, and transmit PDOs exclude write-only objects.
					if (item.bIsMappable && item.uiBitSize >= _OD.MappingGranularity)
					{
						if (_bReceivePDO)
						{
							return item.bIsWritable && !(item.eAccessRights == AccessType.Constant);
						}
						return !(item.eAccessRights == AccessType.WriteOnly);
					}
					return false;

				case ViewMode.SDOWrite:
					// SDO writes are limited to writable objects of 1 to 32 bits.
					return item.bIsWritable && item.uiBitSize > 0 && item.uiBitSize <= 32;
			}
			return false;
		}
		/// <summary>
		/// Helper function to populate the tree
		/// </summary>
		/// <param name="sdoitems">Array of all sdos</param>
		/// <param name="parent">Parent SDO node</param>
		/// <param name="item">Object being added</param>
		/// <returns>New node</returns>
		private SDOSelectNode AddObject(ArrayList sdoitems, SDOSelectNode parent, ODObject item)
		{
			// Add group
			if (parent == null)
			{
				// If the group has a name, a read-only root is created for it, using the first
				// displayed item's index, and that item becomes its first child. Otherwise the
				// group's first object itself becomes the root.
				if (((ODObject)sdoitems[0]).sGroupName != null)
				{
					ODObject group = new ODObject();
					group.sName = ((ODObject)sdoitems[0]).sGroupName;
					group.uiIndex = item.uiIndex;
					group.eAccessRights = AccessType.ReadOnly;
					parent = _model.AddSDORootNode(group);

					ArrayList sdoItem = new ArrayList();
					sdoItem.Add(item);
					_sdosInList.Add(sdoItem);
					_model.AddSDOChild(item, parent);
				}
				else
				{
					parent = _model.AddSDORootNode(((ODObject)sdoitems[0]));
					ArrayList sdoItem = new ArrayList();
					sdoItem.Add((ODObject)sdoitems[0]);
					_sdosInList.Add(sdoItem);
				}
			}
			else
			{
				_model.AddSDOChild(item, parent);
				((ArrayList)_sdosInList[_sdosInList.Count - 1]).Add(item);
			}
			return parent;
		}

		private SDOSelectNode GetSelectedNode()
		{
			// Null is returned unless exactly one node is selected, so single-entry editing never
			// picks from a multi-selection.
			if (_parametersTree.SelectedNodes.Count == 0 || _parametersTree.SelectedNodes.Count > 1)
			{
				return null;
			}

			TreeTableViewNode treenode = _parametersTree.SelectedNodes[0];
			return _parametersTree.GetModelNode(treenode) as SDOSelectNode;
		}

		private SDOSelectNode GetSelectedNode(int iIndex)
		{

			if (iIndex >= _parametersTree.SelectedNodes.Count)
			{
				return null;
			}

			TreeTableViewNode treenode = _parametersTree.SelectedNodes[iIndex];
			return _parametersTree.GetModelNode(treenode) as SDOSelectNode;
		}


		#endregion
		#region public methods

		/// <summary>
		/// Returns the number of nodes selected
		/// </summary>
		/// <returns></returns>
		public int GetNumberSelected()
		{
			if (_parametersTree.SelectedNodes != null)
			{
				if (_parametersTree.SelectedNodes.Count == 0)
				{
					return 0;
				}
				else
				{
					return _parametersTree.SelectedNodes.Count;
				}
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Initializes this dialog for SRDO mapping and sets the specified SRDO object.
		/// </summary>
		/// <param name="OD">The current slave device OD</param>
		/// <param name="uiNodeID">The current slave device node id</param>
		/// <param name="pdomapping">The pre-selected SRDO object (used to restore state)</param>
		public void SetSRDOMappingMode(ObjectDictionary OD, uint uiNodeID, PDOMapping pdomapping)
		{
			bool bIsMappingPreselected = false;
			if (pdomapping != null)
			{
				bIsMappingPreselected = true;
			}

			_uiNodeID = uiNodeID;
			_OD = OD;
			_viewmode = ViewMode.SRDOMapping;
			_parametersTree.MultiSelect = false;

			// set basic visual attributes
			_numIndex.Minimum = 0;
			_numIndex.Maximum = 65535;
			_numIndex.Increment = 1;
			_numSubIndex.Minimum = 0;
			_numSubIndex.Maximum = 255;
			_numSubIndex.Increment = 1;
			_tbName.Text = "Unknown Object";

			_tbValue.Text = "0";
			_tbValue.Visible = false;
			_lblValue.Visible = false;

			_numLength.Minimum = 1;
			_numLength.Maximum = 64;
			_numLength.Increment = 1;

			// fill the tree
			LoadObjects();

			// restore dialog state (if an object is already configured)
			try
			{
				if (pdomapping != null)
				{
					_numIndex.Value = pdomapping.uiIndex;
					// This is assigned inside the try, so a value outside the spinner range skips
					// the remaining fields.
					_numSubIndex.Value = pdomapping.usSubIndex;
					_tbName.Text = pdomapping.stName;
					if (pdomapping.uiLength > 0 && pdomapping.uiLength <= 64)
					{
						_numLength.Value = pdomapping.uiLength;
					}
				}
			}
			catch
			{
			}

			if (bIsMappingPreselected)
			{
				this.TrySelectItem(pdomapping.uiIndex, pdomapping.usSubIndex);
			}
		}

		/// <summary>
		/// Initializes this dialog for PDO mapping and sets the specified PDO object.
		/// </summary>
		/// <param name="OD"></param>
		/// <param name="uiNodeID"></param>
		/// <param name="bReceivePDO"></param>
		/// <param name="pdo"></param>
		/// <param name="pdomapping"></param>
		public void SetPDOMappingMode(ObjectDictionary OD, uint uiNodeID, bool bReceivePDO, PDO pdo, PDOMapping pdomapping)
		{
			bool bIsMappingPreselected = false;
			if (pdomapping != null)
			{
				bIsMappingPreselected = true;
			}
			// The mapping must fit the 64 bits of the PDO, so the limit is whatever the PDO does
			// not yet use. Example: a PDO already holding 48 bits leaves 64 - 48 = 16 bits.
			_uiMaxMappingBitSize = 64 - pdo.PDOBitLength;
			
			if (bIsMappingPreselected)
			{
				// Add the PDOMapping length in bit to the current bit length that will properly display the MaxBitSize Error
				_uiMaxMappingBitSize += pdomapping.uiLength;
			}

			_uiNodeID = uiNodeID;
			_OD = OD;
			_bReceivePDO = bReceivePDO;
			_viewmode = ViewMode.PDOMapping;
			_parametersTree.MultiSelect = true;

			// set basic visual attributes
			_tbName.Text = "Unknown Object";

			_numIndex.Minimum = 0;
			_numIndex.Maximum = 65535;
			_numIndex.Increment = 1;
			_numSubIndex.Minimum = 0;
			_numSubIndex.Maximum = 255;
			_numSubIndex.Increment = 1;

			_tbValue.Text = "0";
			_tbValue.Visible = false;
			_lblValue.Visible = false;

			_numLength.Minimum = 1;
			_numLength.Maximum = 64;
			_numLength.Increment = 1;

			// fill the tree
			LoadObjects();

			try
			{
				// if a pdo mapping was preselected use it to restore dialog state
				if (bIsMappingPreselected)
				{
					TrySelectItem(pdomapping.uiIndex, pdomapping.usSubIndex);

					// Selection runs before these assignments, so the stored mapping's values
					// overwrite anything the selection handler loaded.
					_numIndex.Value = pdomapping.uiIndex;
					_numSubIndex.Value = pdomapping.usSubIndex;
					_tbName.Text = pdomapping.stName;
					if (pdomapping.uiLength > 0 && pdomapping.uiLength <= 64)
					{
						_numLength.Value = pdomapping.uiLength;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Initializes this dialog for SDO write operation and sets the specified SDO object.
		/// </summary>
		/// <param name="OD"></param>
		/// <param name="uiNodeID"></param>
		/// <param name="sdoitem"></param>
		public void SetSDOWriteMode(ObjectDictionary OD, uint uiNodeID, ODObject sdoitem)
		{
			_viewmode = ViewMode.SDOWrite;
			_OD = OD;
			bool bObjectPreselected = false;

			if (sdoitem == null)
			{
				sdoitem = new ODObject();
				sdoitem.uiIndex = 0;
				sdoitem.usSubIndex = 0;
				sdoitem.sName = "Unknown Object";
				sdoitem.sValue = "0";
				sdoitem.sDataType = "";
				sdoitem.sComment = "";
				sdoitem.bAbortWhenError = false;
			}
			else
			{
				bObjectPreselected = true;
			}

			_uiNodeID = uiNodeID;
			_tbValue.Visible = true;
			_parametersTree.MultiSelect = true;

			// set basic visual attributes
			_numIndex.Minimum = 0;
			_numIndex.Maximum = 65535;
			_numIndex.Increment = 1;
			_numSubIndex.Minimum = 0;
			_numSubIndex.Maximum = 255;
			_numSubIndex.Increment = 1;
			_numLength.Increment = 8;

			// fill the tree
			LoadObjects();

			// if a sdo object was preselected use it to restore dialog state
			try
			{
				_numIndex.Value = sdoitem.uiIndex;
				_numSubIndex.Value = sdoitem.usSubIndex;
				_tbName.Text = sdoitem.sName;

				// In SDO write mode the length is limited to 8..32 bits. The bit size is clamped
				// into that range before Value is set, which changes the caller's object when one
				// was passed.
				_numLength.Minimum = 8;
				_numLength.Maximum = 32;

				// not all SDOs are correctly specified - autocorrect them
				if (sdoitem.uiBitSize < 8)
				{
					sdoitem.uiBitSize = 8;
				}
				else if (sdoitem.uiBitSize > 32)
				{
					sdoitem.uiBitSize = 32;
				}

				if (sdoitem.uiBitSize > 0 && sdoitem.uiBitSize <= 64)
				{
					_numLength.Value = sdoitem.uiBitSize;
				}
			}
			catch
			{
				_numIndex.Value = 0;
				_numSubIndex.Value = 0;
				_numLength.Value = 1;
			}

			bool itemSelected = false;
			if (bObjectPreselected)
			{
				itemSelected = TrySelectItem(sdoitem.uiIndex, sdoitem.usSubIndex);
			}
			// The data type comes from the selected node. Only when none could be selected is it
			// guessed from the value.
			if (!itemSelected)
			{
				eDataType = GuessDataType(sdoitem.sValue);
			}

			_tbValue.Visible = true;
			// The value is set last, after the type is known, so its TextChanged validation uses
			// that type.
			_tbValue.Text = sdoitem.sValue;
		}

		/// <summary>
		/// Tries to find and select the item with the given index/subindex
		/// </summary>
		/// <param name="uiIndex"></param>
		/// <param name="usSubIndex"></param>
		/// <returns>true if the item was found and selected, false otherwise</returns>
		private bool TrySelectItem(uint uiIndex, ushort usSubIndex)
		{
			ArrayList sdoItem = new ArrayList();
			ODObject itemToFind = new ODObject();

			int iIndex = -1;
			bool bSelected = false;


			// search these items in the tree to automatically select them
			itemToFind.uiIndex = uiIndex;
			itemToFind.usSubIndex = usSubIndex;

			sdoItem.Add(itemToFind);
			if (_sdosInList != null)
			{
				// BinarySearch assumes _sdosInList is sorted in SDOArrayComparer order. The
				// returned position is also used as the root position in _parametersTree.Nodes,
				// which holds because AddObject creates one list entry for every root node, in the
				// same order.
				iIndex = _sdosInList.BinarySearch(sdoItem, new SDOArrayComparer());
			}

			// if a value was found automatically select it here.
			if (iIndex >= 0)
			{
				ArrayList sdoItemsToCheck = (ArrayList)_sdosInList[iIndex];

				// if its a group we have to expand it first
				if (_parametersTree.Nodes[iIndex].GetNodeCount(true) > 0)
				{
					int iSubIndex = -1;

					// show all subnodes
					_parametersTree.Nodes[iIndex].Expand();

					if (sdoItemsToCheck != null)
					{
						foreach (ODObject item in sdoItemsToCheck)
						{
							// select the node with the correct subindex
							iSubIndex++;
							if (itemToFind.usSubIndex == item.usSubIndex)
							{
								if (iSubIndex >= _parametersTree.Nodes[iIndex].GetNodeCount(true))
								{
									break;
								}
								_parametersTree.Nodes[iIndex].Nodes[iSubIndex].Selected = true;
								_parametersTree.Nodes[iIndex].Nodes[iSubIndex].EnsureVisible(0);

								// in sdo mode we can use the datatype
								if (_viewmode == ViewMode.SDOWrite)
								{
									eDataType = item.eDataType;
								}
								bSelected = true;
								break;
							}
						}
					}
				}
				else
				{
					_parametersTree.Nodes[iIndex].Selected = true;
					_parametersTree.Nodes[iIndex].EnsureVisible(0);

					// in sdo mode we can use the datatype
					if (_viewmode == ViewMode.SDOWrite)
					{
						if (sdoItemsToCheck?[0] is ODObject)
						{
							eDataType = ((ODObject)sdoItemsToCheck?[0]).eDataType;
						}
					}
					bSelected = true;
				}
			}

			if (bSelected)
			{
				// hack to circumvent SelectionChanged event
				_bSelectionEventDisabled = true;
			}
			return bSelected;
		}

		/// <summary>
		/// Returns the ODObjects in the given pdomapping object
		/// </summary>
		/// <param name="pdomapping"></param>
		public void GetFormData(PDOMapping pdomapping)
		{
			// The spinner ranges keep these casts within 0..65535 and 0..255.
			pdomapping.uiIndex = (uint)_numIndex.Value;
			pdomapping.usSubIndex = (ushort)_numSubIndex.Value;
			pdomapping.uiLength = (uint)_numLength.Value;
			pdomapping.stName = _tbName.Text;

			if (pdomapping.IoChannel != null)
			{
				pdomapping.IoChannel.UpdateNameRecursive(pdomapping.stName);
			}
		}

		/// <summary>
		/// Returns the ODObjects in the given pdomapping collection
		/// </summary>
		/// <param name="pdomapping"></param>
		public void GetFormData(PDOMapping[] pdomapping)
		{
			try
			{
				// Slot i takes the i-th selected node. Slots past the selection count keep their
				// previous contents, and any exception leaves the array partly filled.
				for (int i = 0; i < pdomapping.Length; i++)
				{
					SDOSelectNode item = GetSelectedNode(i);
					if (item != null)
					{
						pdomapping[i] = new PDOMapping();
						pdomapping[i].uiIndex = item.ItemData.uiIndex;
						pdomapping[i].usSubIndex = item.ItemData.usSubIndex;
						pdomapping[i].uiLength = item.ItemData.uiBitSize;
						pdomapping[i].stName = item.ItemData.sName;
					}
				}
			}
			catch
			{
				// bail out
			}
		}

		/// <summary>
		/// Returns the ODObject in the given sdoitem object
		/// </summary>
		/// <param name="sdoitem"></param>
		public void GetFormData(ODObject sdoitem)
		{
			sdoitem.uiIndex = (uint)_numIndex.Value;
			sdoitem.usSubIndex = (ushort)_numSubIndex.Value;
			// "0x" prefixes are turned into "16#" notation. The text is upper-cased first so both
			// cases match, for example "0x1f" -> "16#1F".
			sdoitem.sValue = _tbValue.Text.ToUpperInvariant().Replace("0X", "16#");
			sdoitem.sName = _tbName.Text;
			sdoitem.sDefault = _stDefault;
			// Undefined is set while several nodes are selected. The fallback picks DINT when the
			// value contains a minus sign, otherwise UDINT.
			if (this.eDataType == TypeClass.T_NONE)
			{
				if (sdoitem.sValue.Contains("-"))
				{
					sdoitem.eDataType = TypeClass.Dint;
				}
				else
				{
					sdoitem.eDataType = TypeClass.T_UDINT;
				}
			}
			else
			{
				sdoitem.eDataType = this.eDataType;
			}
			sdoitem.uiBitSize = (uint)_numLength.Value;
		}

		/// <summary>
		/// Returns the ODObject in the given sdoitem collection
		/// </summary>
		/// <param name="sdoitem"></param>
		public void GetFormData(ODObject[] sdoitem)
		{
			try
			{
				// With zero or one selected node the edited fields are returned in slot 0. With
				// several, slot i takes the i-th selected node, and slots past the selection count
				// are left unchanged.
				if (this._parametersTree.SelectedNodes.Count <= 1)
				{
					sdoitem[0] = new ODObject();
					this.GetFormData(sdoitem[0]);
				}
				else
				{
					// iterate all selected objects
					for (int i = 0; i < sdoitem.Length; i++)
					{
						SDOSelectNode item = GetSelectedNode(i);

						if (item != null)
						{
							sdoitem[i] = new ODObject();
							sdoitem[i].uiIndex = item.ItemData.uiIndex;
							sdoitem[i].usSubIndex = item.ItemData.usSubIndex;
							sdoitem[i].uiBitSize = item.ItemData.uiBitSize;
							sdoitem[i].sName = item.ItemData.sName;
							sdoitem[i].sDataType = item.ItemData.sDataType;
							sdoitem[i].sDefault = item.ItemData.sDefault;

							string sNewValue = item.ItemData.sDefault;
							try
							{
								// Calculate the COBID
								uint uiCOBID = 0;
								// The default is evaluated as a COB-ID formula for this node ID
								// and written back in hex as "16#...". If it cannot be evaluated,
								// or does not fit the current length and type, the value becomes
								// "0".
								COBIDFormulaParser.CalculateCOBID(_uiNodeID, sNewValue, out uiCOBID);
								// COBIDs are displayed in hex notation telling the compiler that its a valid HEX number
								sNewValue = "16#" + uiCOBID.ToString("X");

								// Some SDOs cannot be overwritten in one run
								// Check this different SDOs, cut off some bits or assign default values
								// with the checkValues() helper function
								if (!CANHelper.CheckValues((byte)_numLength.Value, item.ItemData.sDataType, sNewValue))
								{
									sNewValue = "0";
								}
							}
							catch
							{
								sNewValue = "0";
							}

							sdoitem[i].sValue = sNewValue;
						}
					}
				}
			}
			catch
			{
				// bail out
			}
		}

		#endregion
		#region event handlers

		private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			bool valid = true;

			if (_parametersTree.SelectedNodes.Count > 1)
			{
				uint uiBitSizeSum = 0;
				_numIndex.Enabled = false;
				_numSubIndex.Enabled = false;
				_tbValue.Enabled = false;
				_tbName.Enabled = false;
				_numLength.Enabled = false;

				// calculate sum of all bitsizes
				foreach (TreeTableViewNode treenode in _parametersTree.SelectedNodes)
				{
					SDOSelectNode node = (SDOSelectNode)_parametersTree.GetModelNode(treenode);
					if (node.HasChildren)
					{
						valid = false;
					}
					uiBitSizeSum += node.ItemData.uiBitSize;
				}

				_tbName.Text = String.Empty;
				if (_viewmode != ViewMode.SDOWrite)
				{
					// remove limit for maximum length when multiple items are selected to ensure 
					// SpinControl can display any sum of BitSizes (otherwise value and available
					// bitsize wouldn't match)
					_numLength.Maximum = uint.MaxValue;

					// auto-set length of the PDO mapping
					if (uiBitSizeSum >= _numLength.Minimum)
					{
						_numLength.Value = uiBitSizeSum;
					}
				}

				// prevent datatype checking when multiple items are selected
				this.eDataType = TypeClass.T_NONE;

			}
			else
			{
				if (_parametersTree.SelectedNodes.Count == 0)
				{
					// no node selected - guess data type of new value
					this.eDataType = GuessDataType(_tbValue.Text);
				}

				_numIndex.Enabled = true;
				_numSubIndex.Enabled = true;
				_tbValue.Enabled = true;
				_tbName.Enabled = true;
				_numLength.Enabled = true;

				if (_viewmode != ViewMode.SDOWrite)
				{
					// The 64-bit limit removed during multi-selection is restored. NumericUpDown
					// lowers a larger current Value to the new Maximum.
					_numLength.Maximum = 64;
				}
			}

			SDOSelectNode item = GetSelectedNode();
			if (item != null)
			{
				// an object that is not mappable, is either an SDO object (the dialog is in PDOMappingMode) or a group object
				if ((!item.ItemData.bIsMappable && (_viewmode == ViewMode.PDOMapping)) ||
					(item.ChildCount > 0))
				{
					_numIndex.Enabled = false;
					_numSubIndex.Enabled = false;
					_tbValue.Enabled = false;
					_tbName.Enabled = false;
					_numLength.Enabled = false;
					valid = false;
				}

				if (!_bSelectionEventDisabled)
				{
					// not all objects are mappable
					// also SDOs are only in the sdos list if they are normal SDOs (not PDOs or groups)
					if (((_viewmode == ViewMode.PDOMapping) && item.ItemData.bIsMappable) ||
						(item.ItemData.bIsWritable || (_viewmode == ViewMode.SRDOMapping)))
					{
						if ((item.ItemData.uiBitSize == 0) && (item.ItemData.sDataType != ""))
						{
							APEnvironment.Engine.MessageService.Error(Strings.UnsupportedDatatype);
						}
						else
						{
							_numIndex.Value = item.ItemData.uiIndex;
							_numSubIndex.Value = item.ItemData.usSubIndex;
							if (_viewmode == ViewMode.SDOWrite)
							{
								// round to full byte
								item.ItemData.uiBitSize = ((item.ItemData.uiBitSize + 7) / 8) * 8;
							}

							// Assigning a Value outside Minimum..Maximum throws, so an
							// out-of-range bit size leaves the previous length in place.
							if (item.ItemData.uiBitSize >= _numLength.Minimum && (item.ItemData.uiBitSize <= _numLength.Maximum))
							{
								_numLength.Value = item.ItemData.uiBitSize;
                                
							}		

							_tbName.Text = item.ItemData.sName;
							_stDefault = item.ItemData.sDefault;
							this.eDataType = item.ItemData.eDataType;

							try
							{
								// Calculate the COBID for the device NodeID
								string sValue = item.ItemData.sValue;
								uint uiCOBID = 0;
								COBIDFormulaParser.CalculateCOBID(_uiNodeID, sValue, out uiCOBID);

								sValue = "16#" + uiCOBID.ToString("X");

								// Some SDOs cannot be overwritten in one run
								// Check this different SDOs, cut off some bits or assign default values
								// with the checkValues() helper function
								ODObject CheckSDO = new ODObject();
								CheckSDO.eDataType = this.eDataType;
								// CheckValues receives the sDataType of a temporary object that
								// carries only eDataType.
								if (CANHelper.CheckValues((byte)_numLength.Value, CheckSDO.sDataType, sValue))
								{
									_tbValue.Text = sValue;
								}
								else
								{
									_tbValue.Text = "0";
								}

							}
							catch
							{
								_tbValue.Text = "0";
							}

						}
					}
				}
			}
			_btOK.Enabled = valid;

			// Check if the state is valid
			CheckInputs();
			// Enabled is set again after CheckInputs, which updates the error provider tied to the
			// OK button in the constructor. This keeps an invalid selection, such as a group or an
			// unmappable object, disabled.
			if (!valid)
			{
				_btOK.Enabled = false;
			}
			// The flag is cleared so that only one SelectionChanged is skipped after
			// TrySelectItem.
			_bSelectionEventDisabled = false;

		}


		#region checks and calculation

		private void _numLength_ValueChanged(object sender, EventArgs e)
		{
			if (_viewmode == ViewMode.SDOWrite)
			{
				// round down to full byte
				// so that use can still directly modify it (otherwise onValueChanged event would mess with this)
				int roundLength = (int)(_numLength.Value / 8);
				_numLength.Value = roundLength * 8;
				// Without a selected node there is no known type, so the type is re-guessed for
				// the new width.
				if (_parametersTree.SelectedNodes.Count == 0)
				{
					eDataType = GuessDataType(_tbValue.Text);
				}
			}
			CheckInputs();
		}


		private void _tbValue_TextChanged(object sender, EventArgs e)
		{
			if (_parametersTree.SelectedNodes.Count == 0)
			{
				eDataType = GuessDataType(_tbValue.Text);
			}
			CheckInputs();
		}

		/// <summary>
		/// This returns whether the name, length and value are acceptable, and sets or clears the
		/// matching error marks. Any exception counts as invalid.
		/// </summary>
		private bool CheckInputs()
		{
			try
			{

				bool valid = true;

				// get index and subindex
				bool bIsGroup = false;
				int iNumItems = GetNumberSelected();

				if (iNumItems <= 1)
				{
					SDOSelectNode item = GetSelectedNode();
					if (item != null)
					{
						// A group root has no name or value of its own to validate.
						bIsGroup = (item.ChildCount > 0);
					}
				}
				else
				{
					// multiple items are always PDO mappings w/o names
					bIsGroup = true;
				}

				ODObject tmpSDO = new ODObject();
				tmpSDO.eDataType = this.eDataType;

				// check name validity
				if ((!bIsGroup) && String.IsNullOrWhiteSpace(_tbName.Text))
				{
					_ErrorProvider.SetError(this._tbName, Strings.Error_InvalidName);
					valid = false;
				}
				else
				{
					_ErrorProvider.SetError(this._tbName, string.Empty);
				}

				uint uiCombinedLength = 0;
				if (iNumItems <= 1)
				{
					uiCombinedLength = (uint)_numLength.Value;
				}
				else
				{
					// add bitsizes of all items
					for (int i = 0; i < iNumItems; i++)
					{
						SDOSelectNode item = this.GetSelectedNode(i);
						if (item != null)
						{
							uiCombinedLength += item.ItemData.uiBitSize;
						}
					}
				}

				// check length validity
				if (uiCombinedLength > _uiMaxMappingBitSize && _viewmode != ViewMode.SDOWrite)
				{
					_ErrorProvider.SetError(this._numLength, String.Format(Strings.Error_MappingDoesNotFit, _uiMaxMappingBitSize));
					valid = false;
				}
				else
				{
					_ErrorProvider.SetError(this._numLength, string.Empty);
				}
				// The value is checked only for a single non-group entry, since multi-selection
				// takes defaults per object.
				if (!bIsGroup && _parametersTree.SelectedNodes.Count <= 1 && !CANHelper.CheckValues((byte)_numLength.Value, tmpSDO.sDataType, _tbValue.Text))
				{
					_ErrorProvider.SetError(this._tbValue, Strings.ErrorInvalidValue);
					valid = false;
				}
				else
				{
					_ErrorProvider.SetError(this._tbValue, string.Empty);
				}

				return valid;

			}
			catch
			{
				// bail out
				return false;
			}
		}

		/// <summary>
		/// Guesses the variable type according to the length and the content of the value.
		/// </summary>
		/// <param name="stValue">Value string</param>
		/// <returns>Calculated type.</returns>
		private TypeClass GuessDataType(string stValue)
		{
			try
			{
				if (_numLength.Value <= 8)
				{
					if (CANHelper.CheckValues("USINT", stValue))
					{
						return TypeClass.T_USINT;
					}
					else if (CANHelper.CheckValues("SINT", stValue))
					{
						return TypeClass.T_SINT;
					}
					else
					{
						return TypeClass.T_USINT;  // if value is not in DT range to workaround show_object method issue
					}
				}
				else if (_numLength.Value <= 16)
				{
					if (CANHelper.CheckValues("UINT", stValue))
					{
						return TypeClass.T_UINT;
					}
					else if (CANHelper.CheckValues("INT", stValue))
					{
						return TypeClass.Int;
					}
					else
					{
						return TypeClass.T_UINT;  // if value is not in DT range to workaround show_object method issue
					}
				}
				else if (_numLength.Value <= 32)
				{
					if (CANHelper.CheckValues("UDINT", stValue))
					{
						return TypeClass.T_UDINT;
					}
					else if (CANHelper.CheckValues("DINT", stValue))
					{
						return TypeClass.Dint;
					}
					else if (stValue.Contains(".") && (_numLength.Value == 32) && (CANHelper.CheckValues("REAL", stValue)))
					{
						return TypeClass.Real;
					}
					else
					{
						return TypeClass.T_UDINT; // if value is not in DT range to workaround show_object method issue
					}
				}
			}
			catch
			{
			}
			return TypeClass.T_UDINT; // if value is not in DT range to workaround show_object method issue
		}

		private void _tbValue_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// any keypress except those relating to hex numbers or binary numbers => decimals will be ignored
			if (
				Char.IsControl(e.KeyChar) ||
				Char.IsNumber(e.KeyChar) ||
				Keys.Oemplus.Equals(e.KeyChar) ||
				Keys.OemMinus.Equals(e.KeyChar) ||
				e.KeyChar == 'a' ||
				e.KeyChar == 'A' ||
				e.KeyChar == 'b' ||
				e.KeyChar == 'B' ||
				e.KeyChar == 'c' ||
				e.KeyChar == 'C' ||
				e.KeyChar == 'd' ||
				e.KeyChar == 'D' ||
				e.KeyChar == 'e' ||
				e.KeyChar == 'E' ||
				e.KeyChar == 'f' ||
				e.KeyChar == 'F' ||
				e.KeyChar == 'x' ||
				e.KeyChar == 'X' ||
				e.KeyChar == '-' ||
				e.KeyChar == '+' ||
				e.KeyChar == '.' ||
				e.KeyChar == '#' ||
				e.KeyChar == ','
				)
			{

				if (e.KeyChar == ',')
				{
					// A comma is replaced by '.', so decimal fractions reach GuessDataType in the
					// form its REAL check looks for.
					e.KeyChar = '.';
				}
			}
			else
			{
				// Handled suppresses the character, so it never reaches the text box.
				e.Handled = true;
			}
		}

		#endregion
		#endregion

		private void _parametersTree_DoubleClick(object sender, EventArgs e)
		{
			if (_btOK.Enabled)
			{
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
				this.Close();
			}
		}

		private void _tbName_TextChanged(object sender, EventArgs e)
		{
			CheckInputs();
		}

		#region IHasAssociatedOnlineHelpTopic2 Member

		public string GetOnlineHelpKeyword()
		{
            return null;
		}

		public string GetOnlineHelpUrl()
		{
			var urlEnumerator = GetOnlineHelpUrls().GetEnumerator();
			// Every branch of GetOnlineHelpUrls adds at least one entry, so Current is the first
			// URL.
			urlEnumerator.MoveNext();
			string url = urlEnumerator.Current;
			urlEnumerator.Dispose();
			return url;
		}

		public System.Collections.Generic.IEnumerable<string> GetOnlineHelpUrls()
		{
			var urlList = new System.Collections.Generic.List<string>();
			switch (_viewmode)
			{
				case ViewMode.PDOMapping:
					urlList.Add(@"core_canbus_configuration_editor.chm::/_can_edt_canopen_device_pdos.htm");
					break;
				case ViewMode.SDOWrite:
					urlList.Add(@"core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_sdos.htm");
					urlList.Add(@"core_canbus_configuration_editor.chm::/Service_Data_Object_can.htm");
					break;
				case ViewMode.SRDOMapping:
					urlList.Add(@"core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_srdos.htm");
					break;
				default:
					urlList.Add(@"core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_general.htm");
					urlList.Add(@"core_canbus_configuration_editor.chm::/canopen_remote_device.htm");
					break;
			}
			return urlList;
		}

		#endregion
	}
}
