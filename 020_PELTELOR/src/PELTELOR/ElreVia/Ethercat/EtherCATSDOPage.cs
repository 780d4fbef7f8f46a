/*
 * Hosts an editor page that shows a device's EtherCAT startup parameters (SDO entries, or IDN
 * entries when the device has Sercos) as an ordered, editable table. Reload pulls the list from
 * Editor.XmlHelper into a RemoteDeviceSDOConfigModel. The toolbar, key and double-click handlers
 * then add, edit, delete or reorder SDONode rows, keeping each item's uiLine equal to its 1-based
 * row. SetProjectChange marks the page dirty, and Save(true) copies the rows back into the
 * helper's list and writes it to the config. The context menu imports and exports the list as an
 * InitCmds XML file, converting each value to and from raw little-endian bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditor;


namespace PELTELOR.ElreVia.Ethercat
{
	[AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/_ecat_edt_slave_start_parameter.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/startup_parameters.htm")]
	[AssociatedOnlineHelpTopicAttribute("elrevia.chm::/startup_parameters.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_EtherCAT_Configuration_Editor.chm::/startup_parameters.htm")]
	public class EtherCATSDOPage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance,IVisibleEditor
	{
		/// <summary>
		/// Table bound to _model. Its row order is the parameter order: uiLine, saving and export
		/// all follow the row sequence.
		/// </summary>
		private TreeTableView _parametersTree;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Frame that supplies the connector, the device object and the ParameterChanged event this
		/// page listens to.
		/// </summary>
		private IConnectorEditorFrame _ParentFrame = null;

		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem importXmlListToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exportXmlListToolStripMenuItem;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _btAdd;
		private System.Windows.Forms.ToolStripButton _btEdit;
		private System.Windows.Forms.ToolStripButton _btDelete;
		private System.Windows.Forms.ToolStripButton _btMoveUp;
		private System.Windows.Forms.ToolStripButton _btMoveDown;

		#region Lifecycle
		/// <summary>
		/// The connector editor frame.
		/// </summary>
		public virtual IConnectorEditorFrame ConnectorEditorFrame
		{
			get { return _ParentFrame; }
			// A non-null value subscribes _ehParameterChanged to the new frame. Setting null while
			// a frame is held only unsubscribes and returns early, so the field keeps its
			// reference.
			set
			{
				if (value == null && _ParentFrame != null)
				{
					((IParameterSetEditorFrame)_ParentFrame).ParameterChanged -= new ParameterChangedEventHandler(_ehParameterChanged);
					return;
				}

				_ParentFrame = value;

				if (value != null)
					((IParameterSetEditorFrame)_ParentFrame).ParameterChanged += new ParameterChangedEventHandler(_ehParameterChanged);
			}
		}

		/// <summary>
		/// ConnectorId.
		/// </summary>
		public int ConnectorId { get; set; }
		#endregion Lifecycle

		/// <summary>
		/// Set when the frame reports a parameter change. IsHidden consumes it so the page reloads
		/// the next time it becomes visible.
		/// </summary>
		private bool _bReload = false;
		/// <summary>
		/// True only while Reload runs. SetProjectChange checks it so that rebuilding the table
		/// never marks the page as changed.
		/// </summary>
		private bool _bReloadActive = false;
		/// <summary>
		/// Read from the connector's ETC_COMPLETEACCESS parameter in Reload and passed to the SDO
		/// dialog. It stays false if the parameter is missing, empty or not a valid boolean.
		/// </summary>
		private bool _bCompleteAccessAvailable = false;

		public EtherCATSDOPage()
		{
			InitializeComponent();
			// Gives the toolbar the professional renderer after the designer code has created it.
			_toolStrip.Renderer = new ProfessionalToolStripRenderer();
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer-generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// This call is required by the Windows.Forms Designer.
			components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(EtherCATSDOPage));
			this._parametersTree = new TreeTableView();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.importXmlListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exportXmlListToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btAdd = new System.Windows.Forms.ToolStripButton();
			this._btEdit = new System.Windows.Forms.ToolStripButton();
			this._btDelete = new System.Windows.Forms.ToolStripButton();
			this._btMoveUp = new System.Windows.Forms.ToolStripButton();
			this._btMoveDown = new System.Windows.Forms.ToolStripButton();
			this.contextMenuStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			//
			// _parametersTree
			//
			this._parametersTree.AllowColumnReorder = false;
			resources.ApplyResources(this._parametersTree, "_parametersTree");
			this._parametersTree.AutoRestoreSelection = false;
			this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
			this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._parametersTree.ContextMenuStrip = this.contextMenuStrip1;
			this._parametersTree.DoNotShrinkColumnsAutomatically = false;
			this._parametersTree.ForceFocusOnClick = false;
			this._parametersTree.GridLines = true;
			this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._parametersTree.HideSelection = false;
			this._parametersTree.ImmediateEdit = true;
			this._parametersTree.Indent = 20;
			this._parametersTree.KeepColumnWidthsAdjusted = false;
			this._parametersTree.Model = null;
			this._parametersTree.MultiSelect = true;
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
			this._parametersTree.AfterEditAccepted += new TreeTableViewEditEventHandler(this._parametersTree_AfterEditAccepted);
			this._parametersTree.SelectionChanged += new System.EventHandler(this._parametersTree_SelectionChanged);
			this._parametersTree.DoubleClick += new System.EventHandler(this._parametersTree_DoubleClick);
			this._parametersTree.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._parametersTree_KeyPress);
			this._parametersTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this._parametersTree_KeyUp);
			//
			// contextMenuStrip1
			//
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importXmlListToolStripMenuItem,
            this.exportXmlListToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
			//
			// importXmlListToolStripMenuItem
			//
			this.importXmlListToolStripMenuItem.Name = "importXmlListToolStripMenuItem";
			resources.ApplyResources(this.importXmlListToolStripMenuItem, "importXmlListToolStripMenuItem");
			this.importXmlListToolStripMenuItem.Click += new System.EventHandler(this.importXmlListToolStripMenuItem_Click);
			//
			// exportXmlListToolStripMenuItem
			//
			this.exportXmlListToolStripMenuItem.Name = "exportXmlListToolStripMenuItem";
			resources.ApplyResources(this.exportXmlListToolStripMenuItem, "exportXmlListToolStripMenuItem");
			this.exportXmlListToolStripMenuItem.Click += new System.EventHandler(this.exportXmlListToolStripMenuItem_Click);
			//
			// panel1
			//
			this.panel1.Controls.Add(this._toolStrip);
			this.panel1.Controls.Add(this._parametersTree);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			//
			// _toolStrip
			//
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btAdd,
            this._btEdit,
            this._btDelete,
            this._btMoveUp,
            this._btMoveDown});
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.TabStop = true;
			//
			// _btAdd
			//
			this._btAdd.Image = global::PELTELOR.ElreVia.Ethercat.Strings.Add;
			this._btAdd.Name = "_btAdd";
			resources.ApplyResources(this._btAdd, "_btAdd");
			this._btAdd.Click += new System.EventHandler(this._btNew_Click);
			//
			// _btEdit
			//
			resources.ApplyResources(this._btEdit, "_btEdit");
			this._btEdit.Name = "_btEdit";
			this._btEdit.Click += new System.EventHandler(this._btEdit_Click);
			//
			// _btDelete
			//
			resources.ApplyResources(this._btDelete, "_btDelete");
			this._btDelete.Name = "_btDelete";
			this._btDelete.Click += new System.EventHandler(this._btDelete_Click);
			//
			// _btMoveUp
			//
			resources.ApplyResources(this._btMoveUp, "_btMoveUp");
			this._btMoveUp.Name = "_btMoveUp";
			this._btMoveUp.Click += new System.EventHandler(this._btMoveUp_Click);
			//
			// _btMoveDown
			//
			resources.ApplyResources(this._btMoveDown, "_btMoveDown");
			this._btMoveDown.Name = "_btMoveDown";
			this._btMoveDown.Click += new System.EventHandler(this._btMoveDown_Click);
			//
			// EtherCATSDOPage
			//
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.panel1);
			this.Name = "EtherCATSDOPage";
			this.contextMenuStrip1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Adjusts the column widths.
		/// </summary>
		private void AdjustColumnWidths()
		{
			// Fits every column to its content, so that newly shown values are not cut off.
			for (int iCol = 0; iCol < _parametersTree.Columns.Count; iCol++)
				_parametersTree.AdjustColumnWidth(iCol, true);
		}

		/// <summary>
		/// Only records that a reload is needed. The reload runs later from IsHidden, so changes
		/// made while the page is hidden cost no rebuilds.
		/// </summary>
		private void _ehParameterChanged(object sender, ParameterChangedEventArgs e)
		{
			_bReload = true;
		}

		private bool isHidden = false;

		/// <summary>
		/// Gets/sets a value indicating whether the the current editor instance [public access].
		/// <para>true, if the current instance is hidden (or more generally the editor page should react to changed events)</para>
		/// </summary>
		/// <value>
		/// <c>true</c> if hidden; otherwise, <c>false</c>.
		/// </value>
		public bool IsHidden
		{
			get { return isHidden; }
			set
			{
				isHidden = value;

				// A reload runs only on the switch to visible, and only if a parameter change
				// arrived since the last one. The flag is cleared before Reload so it is consumed
				// exactly once.
				if (!isHidden && _bReload)
				{
					_bReload = false;
					Reload();
				}
			}
		}

		/// <summary>
		/// The editor.
		/// </summary>
		internal EthercatBaseEditor Editor { get; set; }

		/// <summary>
		/// Replaced on every Reload. Handlers that use it assume Reload has run at least once.
		/// </summary>
		RemoteDeviceSDOConfigModel _model = null;

		/// <summary>
		/// Rebuilds the page from scratch. It creates a new model, points the XML helper at the
		/// current device and rebuilds the object directory. It then loads the IDN or SDO list from
		/// the config, reads the complete-access flag, fills the table and selects the first row.
		/// It does nothing until Editor has been assigned.
		/// </summary>
		public void Reload()
		{
			if (Editor == null)
				return;

			// Suppresses change tracking for the whole rebuild. The finally block makes sure
			// tracking is restored even if loading throws.
			_bReloadActive = true;
			try
			{
				// The Sercos decision is cached here and used by every later add, edit, save and
				// import on this page.
				_bIsSercos = Editor.XmlHelper.HasSercos();
				_model = new RemoteDeviceSDOConfigModel(_parametersTree, _bIsSercos);
				_parametersTree.Model = _model;

				// The device is set on the helper before CreateObjectDirectoryFromXML and the
				// config loads, because both read from the helper's current device.
				IDeviceObject dev = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
				Editor.XmlHelper.Device = dev;

				Editor.XmlHelper.CreateObjectDirectoryFromXML();
				if (_bIsSercos)
					Editor.XmlHelper.LoadIDNFromConfig();
				else
					Editor.XmlHelper.LoadSDOFromConfig();
				
				IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
				// Complete access is enabled only when the host parameter exists and parses as
				// true. Otherwise the previous value of the field is kept.
				if (connector.HostParameterSet.Contains(ETCConstants.ETC_COMPLETEACCESS))
				{
					IParameter param = connector.HostParameterSet.GetParameter(ETCConstants.ETC_COMPLETEACCESS);
					if (!string.IsNullOrEmpty(param.Value))
					{
						Boolean.TryParse(param.Value, out _bCompleteAccessAvailable);
					}
				}

				// The buttons are enabled only when the list produced at least one row. Selecting
				// the top row can throw, and that failure is ignored.
				ShowSDOList();
				if (_parametersTree.TopNode != null)
				{
					SwitchOnOffButtons(true);
					try
					{
						_parametersTree.TopNode.Selected = true;
					}
					catch
					{
					}
				}
				else
					SwitchOnOffButtons(false);
			}
			finally
			{
				_bReloadActive = false;
			}
		}

		/// <summary>
		/// Fills the enums.
		/// </summary>
		/// <param name="alDirectory">The object directory.</param>
		/// <param name="item">The sdo item.</param>
		private void FillEnums(LDictionary<uint, LList<SDOITEM>> alDirectory, SDOITEM item)
		{
			// Looks up the directory entries with the same index and subindex as item and copies
			// their enum text table, but only if it is non-empty. If several entries match, the
			// last non-empty one wins, and item keeps its own table when none match.
			if (alDirectory == null)
				return;
			foreach (LList<SDOITEM> alNodes in alDirectory.Values)
			{
				foreach (SDOITEM itemOfDic in alNodes)
				{
					if (item.uiIndex == itemOfDic.uiIndex)
						if (item.usSubIndex == itemOfDic.usSubIndex)
						{
							if (itemOfDic.htEnumTexts != null)
							{
								if (itemOfDic.htEnumTexts.Count > 0)
									item.htEnumTexts = itemOfDic.htEnumTexts;
							}
						}
				}
			}
		}

		/// <summary>
		/// Show SDO List.
		/// </summary>
		private void ShowSDOList()
		{
			// The table is cleared first, so a missing helper or list leaves an empty table rather
			// than stale rows.
			_model.ClearAll();

			if (Editor == null || Editor.XmlHelper == null)
				return;

			ArrayList alSdoList;
			// The list is chosen by asking the helper again, not from the cached _bIsSercos,
			// although both come from HasSercos.
			if (Editor.XmlHelper.HasSercos())
				alSdoList = Editor.XmlHelper.GetIDNList;
			else
				alSdoList = Editor.XmlHelper.GetSDOList;

			if (alSdoList == null)
				return;
			// The directory is built once per call and used only to attach enum texts to each item
			// before its row is added.
			LDictionary <uint, LList<SDOITEM>> dirList = Editor.XmlHelper.CreateObjectDirectoryFromXML();

			for (int i = 0; i < alSdoList.Count; i++)
			{
				SDOITEM item = (SDOITEM)alSdoList[i];

				FillEnums(dirList, item);

				_model.AddSDONode(item);
			}

			AdjustColumnWidths();
		}

		/// <summary>
		/// Save SDO List.
		/// </summary>
		/// <param name="sdoList">The sdo List.</param>
		private void SaveSDOList(ArrayList sdoList)
		{
			// Rewrites sdoList in table order, so the row sequence becomes the saved sequence.
			// Copying stops at the first row that is not an SDONode, which drops that row and all
			// rows after it.
			sdoList.Clear();
			for (int i = 0; i < GetNodeCount(); i++)
			{
				SDONode node = GetNode(i);
				// An early return here leaves sdoList holding only the rows copied so far.
				if (node == null)
					return;

				//Add SDO Item into SDO List
				SDOITEM item = node.ItemData;
				sdoList.Add(item);
			}
		}

		/// <summary>
		/// Save the changes
		/// </summary>
		/// <param name="bCommit">set the data permanently</param>
		public void Save(bool bCommit)
		{
			// Writes only on a commit with pending changes. The dirty flag is cleared before
			// writing, so a failure during the write does not cause a retry on the next Save.
			if (bCommit && _bChanged)
			{
				_bChanged = false;
				IDeviceObject dev = ConnectorEditorFrame.GetAssociatedDeviceObject(true);
				Editor.XmlHelper.Device = dev;

				if (Editor.XmlHelper != null)
				{
					if (_bIsSercos)
					{
						SaveSDOList(Editor.XmlHelper.GetIDNList);
						Editor.XmlHelper.SaveIDNToConfig();
					}
					else
					{
						SaveSDOList(Editor.XmlHelper.GetSDOList);
						Editor.XmlHelper.SaveSDOToConfig();
					}
				}
			}
		}
		
		private void ChangeAutomaticSdos(ArrayList arSdos)
		{
			// Copies the untyped ArrayList into a typed list, so both entry points end in the same
			// automatic-value calculation.
			List<SDOITEM> sdoList = arSdos.Cast<SDOITEM>().Select(item => item).ToList();

			ChangeAutomaticSdos(sdoList);
		}

		private void ChangeAutomaticSdos(List<SDOITEM> sdoList)
		{
			IConnector master = Editor.GetConnectorMaster();
			if (master != null)
			{
				// The master's cycle time is passed to ETCHelper.CalcAutoSdos. It stays 0 when the
				// master lacks the parameter or its value is not an integer. The changed flag that
				// CalcAutoSdos returns is not used here.
				int cyclus = 0;
				if (master.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
				{
					Int32.TryParse(master.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIME).Value, out cyclus);
				}
				bool bChanged = false;
				ETCHelper.CalcAutoSdos(cyclus, ref bChanged, sdoList);
			}
		}

		private void SetProjectChange(object sender, EventArgs e)
		{

			// Edits made while Reload is running are ignored. Otherwise it sets the dirty flag
			// that Save checks and requests the connector with the flag set to true.
			if (!_bReloadActive)
			{
				_bChanged = true;
				ConnectorEditorFrame.GetConnector(ConnectorId, true);
			}
		}

		#region IEditorPage Members

		/// <summary>
		/// The page is its own hosted control.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

        public Icon Icon
        {
            get { return null; }
        }

		#endregion


		#region IEditorPage Members
		/// <summary>
		/// Localized title of the page.
		/// </summary>
		public string PageName
		{
			get { return Strings.EtherCATSDOPageName; }
		}

		#endregion

		/// <summary>
		/// Gets the node selected in the tree.
		/// Return null if nothing is selected or if the node's periphery item is RO.
		/// </summary>
		private SDONode GetSelectedNode()
		{
			SDONode node = null;
			// Only the first selected row is used. A null result disables editing: nothing is
			// selected, the row is read-only, or the row is not an SDONode.
			if (_parametersTree.SelectedNodes.Count == 0)
				return null;
			try
			{
				TreeTableViewNode treeTableNode = _parametersTree.SelectedNodes[0];
				node = (SDONode)_parametersTree.GetModelNode(treeTableNode);
				if (node.ReadOnly)
					return null;
			}
			catch
			{
				return null;
			}
			return node;
		}

		private SDONode[] GetSelectedNodes()
		{
			// Unlike GetSelectedNode, this returns every selected row, read-only rows included, in
			// the tree's selection order.
			if (_parametersTree.SelectedNodes.Count == 0)
				return new SDONode[0];

			SDONode[] nodes = new SDONode[_parametersTree.SelectedNodes.Count];
			for (int i = 0; i < _parametersTree.SelectedNodes.Count; ++i)
				nodes[i] = (SDONode)_parametersTree.GetModelNode(_parametersTree.SelectedNodes[i]);

			return nodes;
		}

		/// <summary>
		/// Gets the node with the given index.
		/// </summary>
		private SDONode GetNode(int iIndex)
		{
			// Index is a row position from 0 to GetNodeCount() - 1. A row whose model node is not
			// an SDONode gives null.
			TreeTableViewNode node = _parametersTree.Nodes[iIndex];
			return _parametersTree.GetModelNode(node) as SDONode;
		}

		/// <summary>
		/// Gets the number of nodes.
		/// </summary>
		private int GetNodeCount()
		{
			return _parametersTree.Nodes.Count;
		}

		/// <summary>
		/// Switches on/off controls concerning SDO list editing.
		/// </summary>
		private void SwitchOnOffButtons(bool bOn)
		{
            // Edit keeps the caller's state, while Add, Delete and the move buttons may be
            // switched off below.
            bool bEdit = bOn;
			IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);
			// For a connector whose ModuleType is 68, Add is always disabled and Delete and Move
			// are forced off. Edit still follows bOn.
			if(connector != null && connector.ModuleType == 68)
			{
				_btAdd.Enabled = false;
				bOn = false;
		}
            _btMoveUp.Enabled = bOn;
            _btMoveDown.Enabled = bOn;
            _btDelete.Enabled = bOn;
            _btEdit.Enabled = bEdit;
        }

		/// <summary>
		/// Selects node with the given index.
		/// </summary>
		private void SelectNode(int iIndex)
		{
			try
			{
				// An index past the last row, for example the position left after deleting the
				// final rows, turns the editing buttons off instead of selecting.
				if (_parametersTree.Nodes.Count > iIndex)
				{
					_parametersTree.Focus();
					_parametersTree.Nodes[iIndex].Selected = true;
					_parametersTree.Nodes[iIndex].EnsureVisible(0);
				}
				else
				{
					SwitchOnOffButtons(false);
				}
			}
			catch
			{
				SwitchOnOffButtons(false);
			}
		}

		private void ChangeLineNumbers()
		{
			// Renumbers uiLine as row position + 1 for every row, for example rows A, B, C get 1,
			// 2, 3. Invalidate then repaints the table.
			for (int i = 0; i < GetNodeCount(); i++)
				GetNode(i).ItemData.uiLine = (uint)(i + 1);

			_model.Invalidate();
		}

		// ######################################################################
		private void _btNew_Click(object sender, EventArgs e)
		{
			// The dialog helpers fill this list. It stays empty when the user cancels, and then
			// nothing is added.
			List<SDOITEM> items = new List<SDOITEM>();

			if (_bIsSercos)
				NewIdn(items);
			else
				NewSdo(items);

			if (items.Count > 0)
			{
				SDONode ReferenceSdoNode = GetSelectedNode();

				for (int ii = 0; ii < items.Count; ii++)
				{
					// Without an editable selection each new item is appended. For example, with 4
					// rows the first new item gets uiLine 5, the next one 6.
					if (ReferenceSdoNode == null)
					{
						items[ii].uiLine = (uint)(GetNodeCount() + 1);
						_model.AddSDONode(items[ii]);
					}
					else
					{
						items[ii].uiLine = ReferenceSdoNode.ItemData.uiLine + (uint)ii;
						_model.InsertSDONode((int)items[ii].uiLine - 1, items[ii]);
					}
				}
				// Renumbering gives the shifted rows below the insertion point their new lines, so
				// all uiLine values are contiguous again.
				ChangeLineNumbers();
				// Selects the last inserted item, found through the line it received after
				// renumbering.
				SelectNode((int)items[items.Count - 1].uiLine - 1);
				SetProjectChange(sender, e);
			}
			_parametersTree.Focus();
		}


		private void NewSdo(List<SDOITEM> items)
		{

			// Blank template that seeds the SDO dialog. It is not added to the list unless the
			// single-selection path replaces it with a fresh item.
			SDOITEM item = new SDOITEM();
			item.uiIndex = 0;
			item.usSubIndex = 0;
			item.sName = "";
			item.sValue = "";
			item.sDataType = "";
			item.sComment = "";
			item.bAbortWhenError = false;

			EthercatSDOSelect form = new EthercatSDOSelect();
			if (Editor.XmlHelper != null)
			{
				form.LoadXMLFile(Editor.XmlHelper,false);
				form.SetFormData(item, _bCompleteAccessAvailable);

				if (form.ShowDialog(this) == DialogResult.OK)
				{
					// A multi-selection in the dialog fills items directly. A single selection is
					// read into one new item. Both paths then recompute the automatic values.
					if (form.GetNumberSelected() > 1)
					{
						form.GetFormData(items);

						ChangeAutomaticSdos(items);
					}
					else
					{
						item = new SDOITEM();
						items.Add(item);
						form.GetFormData(item);

						ChangeAutomaticSdos(items);
					}
				}
			}
		}

		private void NewIdn(List<SDOITEM> items)
		{
			SDOITEM item = new SDOITEM();
			item.uiIndex = 0;
			item.usSubIndex = 0;
			item.sName = "";
			item.sValue = "";
			item.sDataType = "";
			item.sComment = "";
			item.bAbortWhenError = false;

			EthercatIDNSelect form = new EthercatIDNSelect();
			// One channel is assumed when no helper is available.
			int nbrChannel = 1;
			if (Editor.XmlHelper != null)
			{
				form.LoadXMLFile(Editor.XmlHelper, false);
				nbrChannel = Editor.XmlHelper.NbrSercosChannels;
			}
			// Unlike NewSdo, the IDN dialog is shown even without a helper, and no automatic
			// values are computed for IDN items.
			form.SetFormData(item, nbrChannel);

			if (form.ShowDialog(this) == DialogResult.OK)
			{
				if (form.GetNumberSelected() > 1)
				{
					form.GetFormData(items);
				}
				else
				{
					item = new SDOITEM();
					items.Add(item);
					form.GetFormData(item);
				}
			}
		}

		// ######################################################################
		private void _btMoveUp_Click(object sender, EventArgs e)
		{
			SDONode[] nodes = GetSelectedNodes();
			if (nodes == null || nodes.Length == 0)
				return;

			SDOITEM item = null;
			for (int i = 0; i < nodes.Length; ++i)
			{
				item = nodes[i].ItemData;
				if (item.uiLine > 1)
				{
					// Row position is uiLine - 1, so the row above an item on line L is at
					// position L - 2.
					SDONode prevNode = GetNode((int)item.uiLine - 2);
					if (prevNode == null)
						return;

					prevNode.ItemData.uiLine += 1;
					item.uiLine -= 1;
				}
				// The re-sort runs inside the loop, so the next selected item's neighbour is
				// looked up in the order that exists after the previous swap.
				_model.Sort(null, true, new ComparerNode());
			}

			SetProjectChange(sender, e);
			for (int i = 0; i < nodes.Length; ++i)
			{
				item = nodes[i].ItemData;
				if (item != null)
					SelectNode((int)item.uiLine - 1);
			}
		}

		// ######################################################################
		private void _btMoveDown_Click(object sender, EventArgs e)
		{
			SDONode[] nodes = GetSelectedNodes();
			if (nodes == null || nodes.Length == 0)
				return;

			SDOITEM item = null;
			for (int i = nodes.Length - 1; i >= 0 ; --i)
			{
				item = nodes[i].ItemData;
				// The last row (uiLine equal to the row count) has no row below it and is left
				// unchanged.
				if (item.uiLine < GetNodeCount())
				{
					SDONode nextNode = GetNode((int)item.uiLine);
					if (nextNode == null)
						return;

					nextNode.ItemData.uiLine -= 1;
					item.uiLine += 1;
					_model.Sort(null, true, new ComparerNode());
				}
			}

			SetProjectChange(sender, e);
			for (int i = 0; i < nodes.Length; ++i)
			{
				item = nodes[i].ItemData;
				if (item != null)
					SelectNode((int)item.uiLine - 1);
			}
		}


		// ######################################################################
		private void _btDelete_Click(object sender, EventArgs e)
		{
			SDONode[] nodes = GetSelectedNodes();
			if (nodes == null || nodes.Length == 0)
				return;

			// Deletion runs only after the user confirms the prompt with Yes.
			if (APEnvironment.MessageService.Prompt(Strings.DeleteSDO, PromptChoice.YesNo, PromptResult.Yes, "DeleteSDO") == PromptResult.Yes)
			{
				for (int i = 0; i < nodes.Length; ++i)
					_model.RemoveNode(nodes[i]);

				ChangeLineNumbers();
				// Removed nodes keep their old uiLine because renumbering only touches the
				// remaining rows. The row that now holds the first removed node's former line gets
				// the selection, and if that line is past the end, the buttons are disabled.
				SelectNode((int)nodes[0].ItemData.uiLine - 1);
				SetProjectChange(sender, e);
			}
		}


		// ######################################################################
		private void _btEdit_Click(object sender, EventArgs e)
		{
			SDONode node = GetSelectedNode();
			if (node == null)
				return;

			SDOITEM item = node.ItemData;
			bool bChanged = false;

			// The dialog edits the same SDOITEM object that the row shows, so after OK the row
			// reflects the new data once the change is raised.
			if (_bIsSercos)
			{
				EthercatIDNSelect form = new EthercatIDNSelect();
				int nbrChannel = 1;
				if (Editor.XmlHelper != null)
				{
					form.LoadXMLFile(Editor.XmlHelper, false);
					nbrChannel = Editor.XmlHelper.NbrSercosChannels;
				}
				
				form.SetFormData(item, nbrChannel);

				if (form.ShowDialog(this) == DialogResult.OK)
				{
					SetProjectChange(sender, e);

					// The form writes back into the existing item, keeping its row and uiLine.
					form.GetFormData(item);
					bChanged = true;
				}
			}
			else
			{
				EthercatSDOSelect form = new EthercatSDOSelect();
				if (Editor.XmlHelper != null)
					form.LoadXMLFile(Editor.XmlHelper, false);

				form.SetFormData(item, _bCompleteAccessAvailable);

				if (form.ShowDialog(this) == DialogResult.OK)
				{
					SetProjectChange(sender, e);

					form.GetFormData(item);
					// Only SDO edits recompute the automatic values. IDN edits take the dialog
					// values unchanged.
					ChangeAutomaticSdo(item);
					bChanged = true;
				}
			}

			if (bChanged)
			{
				try
				{
					// The model change is raised between BeginUpdate and EndUpdate, and EndUpdate
					// is in a finally so the table always resumes drawing.
					_parametersTree.BeginUpdate();
					_model.RaiseChanged(node);
					SetProjectChange(sender, e);
				}
				finally
				{
					_parametersTree.EndUpdate();
				}
			}
			_parametersTree.Focus();
		}

		/// <summary>
		/// Changes automatic Sdos.
		/// </summary>
		private void ChangeAutomaticSdo(SDOITEM item)
		{
			List<SDOITEM> sdoItems = new List<SDOITEM>(); 
			sdoItems.Add(item);

			ChangeAutomaticSdos(sdoItems);
		}

		private void _parametersTree_SelectionChanged(object sender, EventArgs e)
		{
			if (!_bIsOnline)
			{
				if (GetSelectedNode() != null)
					SwitchOnOffButtons(true);
				else
					SwitchOnOffButtons(false);
			}
			// A selection change cancels the pending key suppression left by an accepted inline
			// edit.
			_bEditAccepted = false;
		}

		private void _parametersTree_DoubleClick(object sender, EventArgs e)
		{
			if (_bIsOnline)
				return;

			if (GetSelectedNode() != null)
				_btEdit_Click(sender, e);
		}

		/// <summary>
		/// Set after an inline edit is accepted. The next KeyUp only clears it, so the key released
		/// after the edit is not taken as a Delete command.
		/// </summary>
		private bool _bEditAccepted = false;
		private bool _bIsSercos = false;
		protected bool _bIsOnline = false;
		private bool _bChanged = false;

		private void _parametersTree_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
		{
			// After an inline cell edit, the item's automatic values are recomputed. The change is
			// then raised for just the edited column.
			SDONode node = _parametersTree.GetModelNode(e.Node) as SDONode;
            if (node != null)
            {
                ChangeAutomaticSdo(node.ItemData);
                ((AbstractTreeTableModel)_model).RaiseChanged(new TreeTableModelEventArgs(node, e.ColumnIndex, node));
            }

            SetProjectChange(sender, e);
			_bEditAccepted = true;
		}

		private void _parametersTree_KeyUp(object sender, KeyEventArgs e)
		{
			if (_bIsOnline)
				return;

			// Swallows exactly one KeyUp after an accepted edit, then normal key handling resumes.
			if (_bEditAccepted)
			{
				_bEditAccepted = false;
				return;
			}
			if (e.KeyCode == Keys.Delete)
				_btDelete_Click(sender, new System.EventArgs());
		}

		private void _parametersTree_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (_bIsOnline)
				return;

			// Enter opens the edit dialog for the selected row. Marking it handled stops the tree
			// from also reacting to the key.
			if (e.KeyChar == '\r')
			{
				_btEdit_Click(sender, new System.EventArgs());
				e.Handled = true;
			}
		}

		/// <summary>
		/// Fixed identifier of this page.
		/// </summary>
		public string PageIdentifier
		{
			get { return "EthercatSDOEditorPage"; }
		}

		// ######################################################################
		private void importXmlListToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// First prompt!
			if (_parametersTree.Nodes.Count > 0)
				if (APEnvironment.MessageService.Prompt(Strings.QueryImportXml, PromptChoice.OKCancel, PromptResult.OK, "QueryImportXml") != PromptResult.OK)
					return;

			// A non-empty table was already confirmed by the OK/Cancel prompt above, because the
			// import replaces the current list.
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.DefaultExt = ".xml";
			dlg.Filter = "xml files (*.xml)|*.xml";

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				try
				{
					Stream filestream = null;

					// The file is opened through AuthFile. A null stream skips the import
					// silently.
					filestream = AuthFile.Open(dlg.FileName, FileMode.Open);
					if (filestream != null)
					{
						XmlDocument xmldoc = new XmlDocument();
						// No external resources are resolved while loading the document.
						xmldoc.XmlResolver = null;
						xmldoc.Load(filestream);

						// Each InitCmd element becomes one candidate item. Its child elements are
						// matched by name and unknown ones are ignored.
						XmlNodeList nodeList = xmldoc.GetElementsByTagName("InitCmd");
						if (nodeList != null)
						{
							ArrayList sdos = new ArrayList();

							foreach (XmlNode node in nodeList)
							{
								bool bCheckNode1 = false;
								bool bIsList = false;
								SDOITEM item = new SDOITEM();
								byte[] data = new byte[0];

								// The CompleteAccess attribute sets both the item flag and
								// bIsList, so later list handling also applies to complete-access
								// commands.
								string comp = node.Attributes["CompleteAccess"]?.Value;
								if (!string.IsNullOrEmpty(comp))
								{
									Boolean.TryParse(comp, out bIsList);
									item.bCompleteAccess = bIsList;
								}

								foreach (XmlNode n in node.ChildNodes)
								{
									switch (n.Name)
									{

										case "Transition":
											item.sTransition = n.InnerText;
											break;

										case "Comment":
											item.sComment = n.InnerText;
											break;

										case "Name":
											item.sName = n.InnerText;
											break;

										case "IDN":
											if (_bIsSercos)
											{
												// For Sercos devices the IDN becomes the item index.
												// The IDNs 15, 16 and 24 are left unmarked and are
												// not imported, as is any unparseable IDN that
												// yields 0.
												UInt32.TryParse(n.InnerText, out item.uiIndex);
												if (item.uiIndex == 15 || item.uiIndex == 24 || item.uiIndex == 16)
												{
													break;
												}
												bCheckNode1 = true;
												item.bIsSercos3 = true;
											}
											break;

										case "Data":
											if (n.Attributes != null)
											{
												// IsList only sets bIsList. Parsing stays tolerant:
												// a missing or invalid attribute keeps the earlier
												// value.
												string isList = n.Attributes["IsList"]?.Value;
												if (!string.IsNullOrEmpty(isList))
												{
													Boolean.TryParse(isList, out bIsList);
												}
											}
											// The element text is read as hex, the same form that
											// export writes with WriteBinHex.
											data = ConvertHelper.HexStringToBytes(n.InnerText);
											break;

										case "DriveNo":
											Int32.TryParse(n.InnerText, out item.iSercosChannel);
											item.bIsSercos3 = true;
											break;

										// SDO indexes from 0x1400 up to but not including 0x2000
										// are not marked for import. Sercos devices ignore Index
										// entirely.
										case "Index":
											if (_bIsSercos)
												break;
											UInt32.TryParse(n.InnerText, out item.uiIndex);
											if (item.uiIndex >= 0x1400 && item.uiIndex < 0x2000)
											{
												break;
											}
											bCheckNode1 = true;
											break;

										case "SubIndex":
											UInt16.TryParse(n.InnerText, out item.usSubIndex);
											break;
									}
								}

								// Import only nodes with data.
								if (bCheckNode1 && data.Length != 0)
								{
									// Add size of datatype
									item.uiSize = (uint)(data.Length * 8);

									// The object directory supplies the data type and a fallback
									// name for the imported index and subindex.
									LDictionary<uint, LList<SDOITEM>> _alDirectory = Editor.XmlHelper.CreateObjectDirectoryFromXML();
									// Name falls back first to the comment, then to the directory
									// entry's name for a matching index and subindex.
									if (string.IsNullOrEmpty(item.sName))
										item.sName = item.sComment;
									LList<SDOITEM> list;
									// The data type is taken from the directory entry with the
									// same subindex, and the last match wins. Without a match
									// sDataType stays empty.
									if (_alDirectory.TryGetValue(item.uiIndex, out list))
									{
										foreach (SDOITEM bulk in list)
										{
											if (item.uiIndex == bulk.uiIndex)
											{
												if (item.usSubIndex == bulk.usSubIndex)
												{
													item.sDataType = bulk.sDataType;
													if (string.IsNullOrEmpty(item.sName))
														item.sName = bulk.sName;
												}
											}
										}
									}

									// List data longer than one byte becomes a byte array. For
									// example, 4 data bytes give the type "ARRAY [0..3] OF BYTE".
									if (bIsList && data.Length > 1)
									{
										item.sValue = ConvertHelper.ConvertArrayToString(data);
										item.sDataType = string.Format("ARRAY [0..{0}] OF BYTE", data.Length-1);
									}
									else if (string.IsNullOrEmpty(item.sDataType) && item.uiSize > 32)
									{
										// Data without a known type that is wider than 32 bits,
										// for example 6 bytes or 48 bits, is kept as a
										// complete-access byte list.
										item.bCompleteAccess = true;
										item.sValue = ConvertHelper.ConvertArrayToString(data);
									}
									else
									{
										// The value is read as signed only for the SINT, INT, DINT
										// and LINT type classes. Untyped values are read as
										// unsigned.
										bool bSigned = false;
										if (!string.IsNullOrEmpty(item.sDataType))
										{

											// The stored type text is parsed with the language
											// model to get its type class.
											IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(item.sDataType, false, false, false, false);
											IType typeref = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();
											switch (typeref.Class)
											{
												case TypeClass.SInt:
												case TypeClass.DInt:
												case TypeClass.LInt:
												case TypeClass.Int:
													bSigned = true;
													break;
												default:
													bSigned = false;
													break;
											}

											// Any type whose name contains "array" keeps the raw
											// bytes as a list string.
											if (item.sDataType.ToLowerInvariant().Contains("array"))
											{
												item.sValue = ConvertHelper.ConvertArrayToString(data);
											}
											else
											{
												switch (typeref.Class)
												{
													// REAL and LREAL are decoded from the leading 4 or 8
													// bytes and formatted with the invariant culture, so
													// the text does not depend on the local decimal
													// separator.
													case TypeClass.Real:
														item.sValue = BitConverter.ToSingle(data, 0).ToString(CultureInfo.InvariantCulture);
														break;
													case TypeClass.LReal:
														item.sValue = BitConverter.ToDouble(data, 0).ToString(CultureInfo.InvariantCulture);
														break;
													// A STRING type is stored as a byte array the same
													// length as the data.
													case TypeClass.String:
														item.sValue = ConvertHelper.ConvertArrayToString(data);;
														item.sDataType = string.Format("ARRAY [0..{0}] OF BYTE", data.Length-1);
														break;
													default:
														{
															// Other types become an integer built from uiSize
															// bits of data.
															Int64 convValue = ConvertHelper.ConvertArrayToLong(data, bSigned,(int)item.uiSize);
															item.sValue = convValue.ToString();
															break;
														}
												}
											}
										}
										else
										{
											// With no known type the integer is decoded as
											// unsigned over the full data width.
											Int64 convValue = ConvertHelper.ConvertArrayToLong(data, bSigned, (int)item.uiSize);
											item.sValue = convValue.ToString();
										}
									}

									if (_bIsSercos)
									{
										// For Sercos IDNs 1 and 2 the imported value is
										// overwritten by the master's cycle time parameter, if the
										// master and parameter exist.
										if (item.uiIndex == 1 || item.uiIndex == 2)
										{
											IDeviceObject dev = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
											if (dev != null)
											{
												IConnector connectorMaster = ETCHelper.GetConnectorMaster(dev.MetaObject.ObjectGuid, dev.MetaObject.ProjectHandle);
												if (connectorMaster != null)
													if (connectorMaster.HostParameterSet.Contains(ETCConstants.ETC_MASTER_CYCLETIME))
													{
														item.sValue = connectorMaster.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_CYCLETIME).Value;
													}
											}
										}
									}

									sdos.Add(item);
								}
							}
							// Save SDO List
							if (sdos.Count > 0)
							{
								// Nothing is written when no InitCmd qualified, so an empty or
								// filtered file leaves the current list unchanged.
								IDeviceObject dev = ConnectorEditorFrame.GetAssociatedDeviceObject(true);
								if (Editor.XmlHelper != null)
								{
									Editor.XmlHelper.Device = dev;

									if (_bIsSercos)
									{
										// Sercos import replaces the whole IDN list.
										ArrayList idnList = Editor.XmlHelper.GetIDNList;
										idnList.Clear();
										idnList.AddRange(sdos);

										Editor.XmlHelper.SaveIDNToConfig();
									}
									else
									{
										ArrayList sdoList = Editor.XmlHelper.GetSDOList;
										// For SDOs, existing read-only entries are kept first and
										// the imported entries follow them. The merged list then
										// gets its automatic values recomputed before saving.
										ArrayList remaining = new ArrayList();
                                        foreach (SDOITEM item in sdoList)
                                        {
											if (item.bReadOnly)
												remaining.Add(item);
                                        }

                                        sdoList.Clear();
                                        sdoList.AddRange(remaining);

										sdoList.AddRange(sdos);
										ChangeAutomaticSdos(sdoList);

										Editor.XmlHelper.SaveSDOToConfig();
									}
									// The list is reloaded from the saved config and the table
									// rebuilt from it. Any exception during import is ignored, and
									// the file stream is left open in that case.
									if (_bIsSercos)
										Editor.XmlHelper.LoadIDNFromConfig();
									else
										Editor.XmlHelper.LoadSDOFromConfig();
								}
								ShowSDOList();
							}
						}
						else
						{
							APEnvironment.MessageService.Error(Strings.ErrorImportXml, "ErrorImportXml");
						}
						filestream.Close();
					}
				}
				catch
				{
				}
			}
		}

		// ######################################################################
		private void exportXmlListToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Export writes the table as it currently is, including changes not yet saved.
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.DefaultExt = ".xml";
			dlg.Filter = "xml files (*.xml)|*.xml";
			
			IDeviceObject dev = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
			if (dev != null && dev.MetaObject != null)
			{
				// The device's name is offered as the default file name.
				dlg.FileName = dev.MetaObject.Name;
			}

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				try
				{
					Stream filestream = null;

					filestream = AuthFile.Open(dlg.FileName, FileMode.Create);
					if (filestream != null)
					{
						// The file is written as ISO-8859-1 text.
						Encoding enc = Encoding.GetEncoding("ISO8859-1");
						XmlTextWriter textwriter = new XmlTextWriter(filestream, enc);
						// Initialize text writer.
						textwriter.Formatting = Formatting.Indented;

						// Operate element.
						textwriter.WriteStartDocument();
						textwriter.WriteStartElement("InitCmds");

						ArrayList sdoList = new ArrayList();
						// The Sercos layout is chosen by asking the helper directly, not by the
						// cached flag.
						bool bSercos = Editor.XmlHelper.HasSercos();

						// Collects the rows in table order into a fresh list, so the helper's own
						// list is not touched.
						SaveSDOList(sdoList);
						foreach (SDOITEM item in sdoList)
							ExportOneItem(textwriter, bSercos, item);

						textwriter.WriteEndElement();
						textwriter.WriteEndDocument();
						textwriter.Close();
						filestream.Close();
					}
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "ErrorExportXml");
				}
			}
		}

		// ######################################################################
        private static void ExportOneItem(XmlTextWriter textwriter, bool bIsSercos, SDOITEM item)
        {
            // Writes one InitCmd element in the same layout the import reader parses: Transition,
            // optional Comment and Name, then DriveNo and IDN or Index and SubIndex, then Data.
            textwriter.WriteStartElement("InitCmd");

            if (item.bCompleteAccess)
            {
                textwriter.WriteAttributeString("CompleteAccess", Convert.ToString(item.bCompleteAccess));
            }

            textwriter.WriteStartElement("Transition");
            textwriter.WriteString(item.sTransition);
            textwriter.WriteEndElement();

            if (!string.IsNullOrEmpty(item.sComment))
            {
                textwriter.WriteStartElement("Comment");
                textwriter.WriteString(item.sComment);
                textwriter.WriteEndElement();
            }
            
            if (!string.IsNullOrEmpty(item.sName))
            {
                textwriter.WriteStartElement("Name");
                textwriter.WriteString(item.sName);
                textwriter.WriteEndElement();
            }

            // Timeout, OpCode, Elements and Ccs are written with fixed values and are not read
            // back on import.
            textwriter.WriteStartElement("Timeout");
            textwriter.WriteString("0");
            textwriter.WriteEndElement();

            textwriter.WriteStartElement("OpCode");
            textwriter.WriteString("3");
            textwriter.WriteEndElement();

            if (bIsSercos)
            {
                textwriter.WriteStartElement("DriveNo");
                textwriter.WriteString(item.iSercosChannel.ToString());
                textwriter.WriteEndElement();

                textwriter.WriteStartElement("IDN");
                textwriter.WriteString(item.uiIndex.ToString());
                textwriter.WriteEndElement();

                textwriter.WriteStartElement("Elements");
                textwriter.WriteString("64");
                textwriter.WriteEndElement();
            }
            else
            {
                textwriter.WriteStartElement("Ccs");
                textwriter.WriteString("1");
                textwriter.WriteEndElement();

                textwriter.WriteStartElement("Index");
                textwriter.WriteString(item.uiIndex.ToString());
                textwriter.WriteEndElement();

                textwriter.WriteStartElement("SubIndex");
                textwriter.WriteString(item.usSubIndex.ToString());
                textwriter.WriteEndElement();
            }

            // The item's value is converted to its raw bytes, with a flag telling whether the
            // value is a comma-separated list.
            byte[] abyteData;
            bool bList;
            ExportItemData(item, out abyteData, out bList);

            textwriter.WriteStartElement("Data");
            if (bList)
            {
                textwriter.WriteAttributeString("IsList", Convert.ToString(bList));
            }
            // The bytes are written as hex text, which import decodes with HexStringToBytes.
            textwriter.WriteBinHex(abyteData, 0, abyteData.Length);
            textwriter.WriteEndElement();

            textwriter.WriteEndElement();
        }

		/// <summary>
		/// Exports the data as a byte list.
		/// </summary>
		/// <param name="item">The sdo list item.</param>
		/// <param name="byData">The returned bytes.</param>
		/// <param name="bIsList">Is the list of variable length.</param>
        private static void ExportItemData(SDOITEM item, out byte[] byData, out bool bIsList)
        {
			// The buffer is sized from the bit width. For example, uiSize 16 gives 2 bytes, and a
			// width below 8 bits gives an empty buffer.
			int LengthInByte = (int)item.uiSize / 8;
            byData = new byte[LengthInByte];

            // Any comma marks a list. Each element then becomes one byte, so "1,2,3" with uiSize
            // 16 grows the buffer to 3 bytes.
            bIsList = item.sValue.Contains(",");

            if (bIsList)
            {
                IConverterFromIEC convert = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                char[] delimiterChars = { ',' };
                string[] values = item.sValue.Split(delimiterChars);
                if (byData.Length < values.Length)
                {
                    byData = new byte[values.Length];
                }

                for (int j = 0; j < values.Length; j++)
                {
                    ConvertHelper.ConvertToByte(convert, values[j], out byData[j]);
                }
                return;
            }

            string strType = item.sDataType;

            // An untyped value is converted as LINT.
            if (string.IsNullOrEmpty(strType))
                strType = "LINT";

            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            try
            {
                IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(strType, false,
                false, false, false);
                ICompiledType typeDecl = APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseTypeDeclaration();

                object convVal;
                TypeClass convType;
                // The value is parsed as a typed IEC literal, for example UINT#500, then turned
                // into raw bytes with the low byte first.
                converter.GetLiteralValue(strType + "#" + item.sValue, out convVal, out convType);

                // convert to raw data
                byte[] dataelms = APEnvironment.LanguageModelMgr.ConvertToRaw(convVal, typeDecl, Guid.Empty, ByteOrder.LowByteFirst);
                // At most LengthInByte bytes are copied, so a wider raw value is truncated and a
                // narrower one leaves zero bytes. A parse failure leaves the buffer all zeros.
                for (int j = 0; j < LengthInByte && j < dataelms.Length; j++)
                {
                    byData[j] = dataelms[j];
                }
            }
            catch
            {
                // nothing 
            }
        }

		/// <summary>
		/// Gets the non visible controls.
		/// </summary>
		/// <value>The no show control list.</value>
		public System.Collections.Generic.IList<Control> OnlineModeExcludeList
		{
			get
			{
				// A new list is built on each call. It holds only the parameter table.
				return new List<Control> { _parametersTree };
			}
		}

		/// <summary>
		/// Set/read the Editor Page Online Property.
		/// </summary>
		public bool IsOnline
		{
			get
			{
				return _bIsOnline;
			}

			set
			{
				// Going online makes the table read-only and disables every context menu item. The
				// selection, double-click and key handlers also check _bIsOnline.
				if (_bIsOnline != value)
				{
					_parametersTree.ReadOnly = value;
					if (_parametersTree.ContextMenuStrip != null)
					{
						foreach (var element in _parametersTree.ContextMenuStrip.Items)
						{
							((ToolStripItem)element).Enabled = !value;
						}
					}
					_bIsOnline = value;
				}
			}
		}

		public bool HasOnlineMode
		{
			get
			{
				// Always false: the page offers no separate online view.
				return false;
			}

		}

		#region Comparer for the selected sdo Items

		// ###############################################################
		private class ComparerNode : IComparer
		{
			/// <summary>
			/// Orders rows by uiLine in ascending order for the move operations. If either argument
			/// is not an SDONode, they compare as equal.
			/// </summary>
			public int Compare(object x, object y)
			{
				try
				{
					SDONode nodeX = (SDONode)x;
					SDONode nodeY = (SDONode)y;
					if (nodeX.ItemData.uiLine == nodeY.ItemData.uiLine)
						return 0;
					if (nodeX.ItemData.uiLine < nodeY.ItemData.uiLine)
						return -1;
					return 1;
				}
				catch
				{
					return 0;
				}
			}
		}

		#endregion
	}
}
