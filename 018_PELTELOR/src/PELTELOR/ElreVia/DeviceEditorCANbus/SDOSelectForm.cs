using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	internal class SDOSelectNodeComparer : IComparer
	{
		#region Comparer Members
		public int Compare(object x, object y)
		{
			SDOSelectNode objX = (SDOSelectNode)x;
			SDOSelectNode objY = (SDOSelectNode)y;
			// A null on either side compares as equal to anything.
			if (objX == null || objY == null)
				return 0;
			// Orders by object index only, so subindex entries under the same index compare as
			// equal.
			if (objX.ItemData.uiIndex == objY.ItemData.uiIndex)
				return 0;
			if (objX.ItemData.uiIndex < objY.ItemData.uiIndex)
				return -1;
			return 1;
		}

		#endregion
	}


	internal class SDOComparer : IComparer
	{
		#region Comparer Members

		public int Compare(object x, object y)
		{
			ODObject objX = (ODObject)x;
			ODObject objY = (ODObject)y;
			if (objX == null || objY == null)
				return 0;
			// Orders by index first, then by subindex within the same index.
			if (objX.uiIndex == objY.uiIndex)
			{
				if (objX.usSubIndex == objY.usSubIndex)
					return 0;
				if (objX.usSubIndex < objY.usSubIndex)
					return -1;
				return 1;
			}
			if (objX.uiIndex < objY.uiIndex)
				return -1;
			return 1;
		}

		#endregion
	}


	internal class SDOArrayComparer : IComparer
	{
		#region Comparer Members

		public int Compare(object x, object y)
		{
			ArrayList arX = (ArrayList)x;
			ArrayList arY = (ArrayList)y;
			if (arX != null && arY != null)
			{
				// Each list must hold at least one entry; only the index of the first entry is
				// compared.
				ODObject objX = (ODObject)arX[0];
				ODObject objY = (ODObject)arY[0];
				if (objX.uiIndex == objY.uiIndex)
					return 0;
				if (objX.uiIndex < objY.uiIndex)
					return -1;
				return 1;
			}
			return 0;
		}

		#endregion
	}


	/// <summary>
	/// The model for a <see cref="TreeTableView"/> that lists the SDOs of an object dictionary.
	/// All indices are represented as Hexadecimal numbers.
	/// </summary>
	internal class RemoteDeviceSDOSelectModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Initializes a new instance that wraps a <see cref="TreeTableView"/> in order to allow users to select a set of SDOs.
		/// </summary>
		public RemoteDeviceSDOSelectModel(TreeTableView view)
		{
			View = view;
			UnderlyingModel.AddColumn(Strings.TreetableColumnIndexSubIndex, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnAccessType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnType, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.TreetableColumnDefault, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Adds a root node for the given SDO.
		/// </summary>
		/// <param name="item">the user supplied item to be attached to the tree node</param>
		/// <returns>the node created internally</returns>
		public SDOSelectNode AddSDORootNode(ODObject item)
		{
			SDOSelectNode node = new SDOSelectNode(item, null);
			UnderlyingModel.AddRootNode(node);
			return node;
		}


		/// <summary>
		/// Adds as SDO child node to the supplied parent.
		/// </summary>
		/// <param name="item">the user supplied item to be attached to the tree node</param>
		/// <param name="parent">the parent of the SDO</param>
		/// <returns>the node created internally</returns>
		public SDOSelectNode AddSDOChild(ODObject item, SDOSelectNode parent)
		{
			SDOSelectNode newChild = new SDOSelectNode(item, parent);
			// GetIndex finds the child only because the SDOSelectNode constructor has already
			// appended it to the parent's children.
			RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(newChild), newChild));
			return newChild;
		}


		/// <summary>
		/// Gets the underlying view whose model this class is.
		/// </summary>
		public TreeTableView View { get; }
	}

	/// <summary>
	/// A tree table node that represents either a 'root node', an SDO or a subindex of an (array) SDO.
	/// </summary>
	/// <remarks>
	/// Instances of this class are <b>NOT</b> immutable and <b>NOT</b> thread-safe.
	/// </remarks>
	internal class SDOSelectNode : ITreeTableNode
	{
		private readonly SDOSelectNode _parent;

		/// <summary>
		/// The user data of this instance.
		/// </summary>
		public ODObject ItemData { get; }

		private readonly ArrayList _children = new ArrayList();

		private const int COLUMN_INDEX = 0;
		private const int COLUMN_NAME = 1;
		private const int COLUMN_FLAGS = 2;
		private const int COLUMN_TYPE = 3;
		private const int COLUMN_DEFAULT = 4;

		/// <summary>
		/// Initializes a new tree table node.
		/// </summary>
		/// <param name="item">the item to be represented by this node</param>
		/// <param name="parent">the parent of this node or null</param>
		public SDOSelectNode(ODObject item, SDOSelectNode parent)
		{
			// A node registers itself with its parent. Root nodes are in no children list and are
			// added to the model separately.
			if (parent != null)
				parent._children.Add(this);
			ItemData = item;
			_parent = parent;
		}
		#region ITreeTableNode Members

		/// <summary>
		/// Gets the value of the node for the given column.
		/// </summary>
		/// <param name="nColumnIndex">the index of the column</param>
		/// <returns>the textual representation of the column value</returns>
		public object GetValue(int nColumnIndex)
		{
			IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true,	PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Hexadecimal);

			switch (nColumnIndex)
			{
				case COLUMN_INDEX:
					// An entry with index 0 shows its name in the index column instead of a
					// number.
					if (ItemData.uiIndex == 0)
						return ItemData.sName;

					string sValue;
					// A top-level entry shows its index. Without children it also shows subindex
					// 00, so a plain object reads as index:16#00. Child entries show only ":" and
					// their subindex.
					if (ItemData.usSubIndex == 0 && _parent == null)
					{
						sValue = converter.GetInteger(ItemData.uiIndex, TypeClass.Word);
						if (!HasChildren)
							sValue += ":16#00";
					}
					else
						sValue = ":" + converter.GetInteger(ItemData.usSubIndex, TypeClass.LWord);
					
					return sValue;

				case COLUMN_NAME:
					return ItemData.sName;

				case COLUMN_FLAGS:
					if (string.IsNullOrEmpty(ItemData.sDataType))
						return string.Empty;
					return ItemData.sAccessType;

				case COLUMN_TYPE:
					return ItemData.sDataType;

				case COLUMN_DEFAULT:
					return ItemData.sDefault;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}


		/// <summary>
		/// Gets whether this node has child-nodes..
		/// </summary>
		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		/// <summary>
		/// Gets the number of children of this node.
		/// </summary>
		public int ChildCount
		{
			get { return _children.Count; }
		}

		/// <summary>
		/// Sets the value of the node at the given column.
		/// This method is not supported since the underlying column and the parameter are not supported to be changed.
		/// </summary>
		/// <param name="nColumnIndex">the index of the column</param>
		/// <param name="value">the value to be set</param>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		/// <summary>
		/// Gets the index of the given node in the list of children
		/// </summary>
		/// <param name="node">the node in question</param>
		/// <returns>the index of the node</returns>
		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		/// <summary>
		/// Swaps both children of this node such that they appear in the given order.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// Only reorders the list; no change event is raised here.
			object swapper = _children[nIndex2];
			_children[nIndex2] = _children[nIndex1];
			_children[nIndex1] = swapper;
		}

		/// <summary>
		/// Gets the child node at the given index.
		/// </summary>
		/// <param name="nIndex">the index of the child node to be retrieved</param>
		/// <returns>the child node for the given index or null if there is no such child</returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			if (nIndex < _children.Count)
				return _children[nIndex] as ITreeTableNode;

			return null;
		}

		/// <summary>
		/// Returns whether the node at the given column can be edited.
		/// </summary>
		/// <param name="nColumnIndex">the index of the column in question</param>
		/// <returns>whether the node at the given column is editable</returns>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Gets the parent of this node.
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		#endregion
	}

	/// <summary>
	/// Class that represents the dialog for SDO Select.
	/// </summary>
	[AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_remote_device_general.htm")]
	[AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/canopen_remote_device.htm")]
	public class SDOChannelForm : System.Windows.Forms.Form
	{
		private SDOChannelSelectModel _model;

		private List<SDOChannelProperties> _original_channelList;
		private readonly List<SDOChannelProperties> _channelList = new List<SDOChannelProperties>();
		private List<byte> _abyFreeNodeIDs = new List<byte>();

		private bool _bInEdit;

		private System.ComponentModel.IContainer components;
		private TreeTableView _ChannelTreeView;
		private System.Windows.Forms.Button _btOK;
		private System.Windows.Forms.Button _btCancel;
		private System.Windows.Forms.PictureBox _pictureBox;
		private System.Windows.Forms.Panel _ErrorPanel;
		private System.Windows.Forms.Label _lblError;
		
		/// <summary>
		/// Class that represents the Dialog for SDO selection.
		/// </summary>
		public SDOChannelForm()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Function to fill in the data for the dialog.
		/// </summary>
		/// <param name="channelList">The SDO channel list which is already
		/// configured.</param>
		/// <param name="abyFreeNodeIDs">A list of free Node IDs.</param>
		/// <param name="doubleNodeIDs">A list of Node Ids which have conflicts.</param>
		public void SetFormData(List<SDOChannelProperties> channelList, List<byte> abyFreeNodeIDs, 
			SortedList<string, uint> doubleNodeIDs)
		{
			// Counts how often each node ID occurs among the conflicting IDs, with ID n at slot
			// n-1, so IDs 1..127 fit the 127 slots.
			byte[] someDoubleNodeIDs = new byte [127];
			foreach (var val in doubleNodeIDs.Values)
				someDoubleNodeIDs[(val-1)]++;

			// The caller's list is kept by reference, so the IDs added below also show up in the
			// caller's list.
			_abyFreeNodeIDs = abyFreeNodeIDs;
			_channelList.Clear();
			_original_channelList = channelList;
			foreach (var channel in channelList)
			{
				// make a deep copy of the channel
				var cp = new SDOChannelProperties(channel);
				// check for double nodeids (enabled channels only)
				if(cp.bEnabled)
				{
					// An enabled channel's ID is returned to the free list if it is not a
					// conflicting ID, or once this device's own channels have used up all its
					// conflict counts. Example: ID 5 listed twice gives a count of 2; the first
					// enabled channel on 5 lowers it to 1 and adds nothing, the second lowers it
					// to 0 and adds 5.
					if(!doubleNodeIDs.ContainsValue(cp.usNodeID) || (someDoubleNodeIDs[(cp.usNodeID-1)] > 0
						&& (--someDoubleNodeIDs[(cp.usNodeID - 1)]) == 0))
						abyFreeNodeIDs.Add((byte)cp.usNodeID);
				}
				_channelList.Add(cp);
			}
			// Kept in ascending order so the search for a free ID when enabling a channel proposes
			// the lowest one first.
			abyFreeNodeIDs.Sort();
		}

		/// <summary>
		/// Function to get the data from the SDO Channel Form.
		/// </summary>
		/// <param name="bChanged">Whether the data has changed or not.</param>
		/// <returns>The SDO Channel list.</returns>
		public List<SDOChannelProperties> GetFormData(out bool bChanged)
		{
			bChanged = false;

			// Expects SetFormData to have run first; the working copies were added in the same
			// order as the originals, so index i refers to the same channel in both lists.
			for (int i = 0; i < _original_channelList.Count; i++)
			{
				if (_channelList[i].bEnabled)
				{
					//set to changed only if there is really something changed
					bChanged = !_original_channelList[i].Equals(_channelList[i]);					
				}
				else if (_original_channelList[i].bEnabled != _channelList[i].bEnabled)
				{
					//just disabling a non-enabled entry is not a change
					bChanged = true;
				}
				// Stops at the first channel that differs, so a later pass cannot reset the flag
				// to false.
				if (bChanged)
				{
					break;
				}
			}
			// Returns the edited copies, not the list passed to SetFormData.
			return _channelList;
		}

		/// <summary>
		/// This method performs an update on the all column sizes, which 
		/// means that the tree table view updates all column sizes such that
		/// they fit as a whole into the layout rectangle and such that all names 
		/// of each column are displayed without clipping the text.
		/// </summary>
		private void AdjustColumnWidths()
		{
			for (int i = 0; i < _ChannelTreeView.Columns.Count; i++)
				_ChannelTreeView.AdjustColumnWidth(i, true);
		}

		/// <summary>
		/// Function to show handle on the form load content creation.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">The event argument</param>
		private void SDOChannelForm_Shown(object sender, EventArgs e)
		{
			// The nodes are built from the working copies, so SetFormData must be called before
			// the form is shown.
			_model = new SDOChannelSelectModel(_ChannelTreeView);
			_ChannelTreeView.Model = _model;
			_ChannelTreeView.Focus();

			foreach (var sdochannel in _channelList)
				_model.AddSDOChannelNode(sdochannel);

			AdjustColumnWidths();

			// Subscribes to the shared static editor. FormClosed must unsubscribe, or the editor
			// keeps calling into this closed form.
			NumericTableViewEditor.DeviceNodeID.ValueChanged += DeviceNodeID_ValueChanged;

			// Marks conflicts that already exist in the loaded configuration before the user edits
			// anything.
			CheckErrors();
		}

		/// <summary>
		/// Function to handle the node status before edit.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">The event argument</param>
		private void _ChannelTreeView_BeforeEdit(object sender, TreeTableViewEditEventArgs e)
		{
			_bInEdit = true;
			if (e.ColumnIndex == SDOChannelNode.COLUMN_ENABLE)
			{
				var node = _ChannelTreeView.GetModelNode(e.Node) as SDOChannelNode;
				if (node == null)
					return;
				if (node.ItemData == null)
					return;
				if (node.ItemData.bEnabled)
					return;

				//Enabling is to be done!
				//try to find a matching valid node-id
				var nodeid = (byte)node.ItemData.usNodeID;
				// When a channel is enabled, its stored node ID is kept if it is free and no other
				// enabled channel uses it. Otherwise 0 marks that no ID has been found yet.
				if (_abyFreeNodeIDs.Contains(nodeid))
				{
					//check if the current proposed node id is already in use
					//if so set node id to zero to get a next one
					foreach (var sdoc in _channelList)
					{
						if (sdoc.bEnabled && (sdoc.usNodeID == nodeid))
						{
							nodeid = 0;
							break;
						}
					}
				}
				else
					nodeid = 0;


				if (nodeid == 0)
				{
					//possible node id not found, get a free one
					foreach (var nid in _abyFreeNodeIDs)
					{
						// For each candidate, nodeid is set after every enabled channel that does
						// not use it, and reset to 0 and left on the first one that does. So a
						// candidate survives only if no enabled channel holds it. The channel
						// being enabled is still disabled here and never blocks its own ID.
						foreach (var sdoc in _channelList)
						{
							if (sdoc.bEnabled && (sdoc.usNodeID == nid))
							{
								nodeid = 0;
								break;
							}
							nodeid = nid;
						}
						if (nodeid != 0)
							break;
					}
				}

				// if still no node id is found, use default node id 1
				node.ItemData.usNodeID = (ushort)((nodeid == 0) ? 1 : nodeid);
				return;
			}
			// The node ID is written into the channel while the spinner changes, so the value
			// before the edit is saved here for AfterEditCancelled to restore.
			if (e.ColumnIndex == SDOChannelNode.COLUMN_NODEID)
			{
				//remind last valid NodeID in case editing will be cancelled
				var node = _ChannelTreeView.GetModelNode(e.Node) as SDOChannelNode;
				if(node != null)
					if (node.ItemData != null)
						node.PreviousNodeID = node.ItemData.usNodeID;
			}
		}

		/// <summary>
		/// Function to take care if the value of NodeID is changed.
		/// </summary>
		/// <param name="sender">The sender object.</param>
		/// <param name="e">The event argument</param>
		void DeviceNodeID_ValueChanged(object sender, EventArgs e)
		{
			// The numeric editor is a single shared static instance. Value changes that do not
			// come from an edit started in this form are ignored.
			if (_bInEdit)
			{
				//Setting NodeID on the fly (while editing the column)
				//to check early for duplicated node id's

				var node = _ChannelTreeView.FocusedNode;
				if (node != null)
				{
					var tnode = (SDOChannelNode)node.View.GetModelNode(node);
					// Writes the spinner value into the channel right away and raises a change for
					// the node ID cell, so the COB-ID columns and the duplicate markers follow
					// each step rather than only the accepted value.
					if (sender is NumericUpDown)
						tnode.ItemData.usNodeID = (ushort)((NumericUpDown) sender).Value;
					
					var e2 = new TreeTableModelEventArgs(tnode, SDOChannelNode.COLUMN_NODEID, tnode);
					_model.RaiseChanged(e2);
				}
				CheckErrors();
			}
		}

		/// <summary>
		/// Check if node id is used more than once.
		/// </summary>
		/// <returns>true if error</returns>
		private bool CheckErrors()
		{
			var isError = false;
			foreach (var node in _ChannelTreeView.Nodes)
			{
				var sdoNode = _model.View.GetModelNode(node) as SDOChannelNode;
				if (sdoNode != null && sdoNode.ItemData != null && sdoNode.ItemData.bEnabled)
				{
					var nodeIsError = false;
					// An enabled channel is in error if its ID is not in the free list, or if any
					// other enabled channel uses the same ID.
					if (_abyFreeNodeIDs.Contains((byte)sdoNode.ItemData.usNodeID))
					{
						foreach (var sdo in _channelList)
						{
							// Skips the channel's own entry in the list so it is not counted as
							// its own duplicate.
							if (object.Equals(sdoNode.ItemData, sdo))
								continue;
							if (!sdo.bEnabled)
								continue;
							if (sdoNode.ItemData.usNodeID == sdo.usNodeID)
							{
								nodeIsError = true;
								break;
							}
						}
					}
					else
						nodeIsError = true;
					sdoNode.DoubleNodeID = nodeIsError;
					isError |= nodeIsError;
				}
			}
			if (isError)
			{
				_lblError.Text = Strings.ErrorSDOChannelDoubleID;
				_pictureBox.Image = IconHelper.sWarningBmpSmall;
			}
			else
			{
				_lblError.Text = Strings.ConfigurationOK;
				_pictureBox.Image = IconHelper.sOKBmpSmall;
			}
			_ChannelTreeView.Refresh();
			return isError;
		}

		/// <summary>
		/// Check if the form is closed, remove the value changed event.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event argument.</param>
		private void SDOChannelForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			NumericTableViewEditor.DeviceNodeID.ValueChanged -=DeviceNodeID_ValueChanged;
		}
		
		private void _ChannelTreeView_AfterEditAccepted(object sender, TreeTableViewEditEventArgs e)
		{
			_bInEdit = false;
			CheckErrors();
		}
		
		private void _ChannelTreeView_AfterEditCancelled(object sender, TreeTableViewEditEventArgs e)
		{
			_bInEdit = false;
			var node = _ChannelTreeView.GetModelNode(e.Node) as SDOChannelNode;
			if (node != null)
				if (node.ItemData != null)
				{
					// Puts back the ID saved in BeforeEdit, undoing the values written while the
					// spinner moved. A change is then raised so the cell and the COB-IDs redraw.
					node.ItemData.usNodeID = node.PreviousNodeID;
					var e2 = new TreeTableModelEventArgs(node, SDOChannelNode.COLUMN_NODEID, node);
					_model.RaiseChanged(e2);
					CheckErrors();
				}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SDOChannelForm));
			this._ChannelTreeView = new TreeTableView();
			this._btOK = new System.Windows.Forms.Button();
			this._btCancel = new System.Windows.Forms.Button();
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this._lblError = new System.Windows.Forms.Label();
			this._ErrorPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this._ErrorPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _ChannelTreeView
			// 
			resources.ApplyResources(this._ChannelTreeView, "_ChannelTreeView");
			this._ChannelTreeView.BackColor = System.Drawing.SystemColors.Window;
			this._ChannelTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ChannelTreeView.DoNotShrinkColumnsAutomatically = false;
			this._ChannelTreeView.ForceFocusOnClick = false;
			this._ChannelTreeView.GridLines = true;
			this._ChannelTreeView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ChannelTreeView.HideSelection = true;
			this._ChannelTreeView.ImmediateEdit = true;
			this._ChannelTreeView.Indent = 20;
			this._ChannelTreeView.KeepColumnWidthsAdjusted = false;
			this._ChannelTreeView.Model = null;
			this._ChannelTreeView.MultiSelect = false;
			this._ChannelTreeView.Name = "_ChannelTreeView";
			this._ChannelTreeView.NoSearchStrings = false;
			this._ChannelTreeView.OpenEditOnDblClk = true;
			this._ChannelTreeView.ReadOnly = false;
			this._ChannelTreeView.Scrollable = true;
			this._ChannelTreeView.ShowLines = true;
			this._ChannelTreeView.ShowPlusMinus = false;
			this._ChannelTreeView.ShowRootLines = false;
			this._ChannelTreeView.ToggleOnDblClk = false;
			this._ChannelTreeView.BeforeEdit += new TreeTableViewEditEventHandler(this._ChannelTreeView_BeforeEdit);
			this._ChannelTreeView.AfterEditAccepted += new TreeTableViewEditEventHandler(this._ChannelTreeView_AfterEditAccepted);
			this._ChannelTreeView.AfterEditCancelled += new TreeTableViewEditEventHandler(this._ChannelTreeView_AfterEditCancelled);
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
			// _ErrorPanel
			// 
			resources.ApplyResources(this._ErrorPanel, "_ErrorPanel");
			this._ErrorPanel.Controls.Add(this._pictureBox);
			this._ErrorPanel.Controls.Add(this._lblError);
			this._ErrorPanel.Name = "_ErrorPanel";
			// 
			// SDOChannelForm
			// 
			this.AcceptButton = this._btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btCancel;
			this.ControlBox = false;
			this.Controls.Add(this._ErrorPanel);
			this.Controls.Add(this._btCancel);
			this.Controls.Add(this._btOK);
			this.Controls.Add(this._ChannelTreeView);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SDOChannelForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SDOChannelForm_FormClosed);
			this.Shown += new System.EventHandler(this.SDOChannelForm_Shown);
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this._ErrorPanel.ResumeLayout(false);
			this._ErrorPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	/// <summary>
	/// A model for a TreeView that provides functionality to show the a list with available SDO channels.
	/// </summary>
	internal class SDOChannelSelectModel : AbstractTreeTableModel
	{
		/// <summary>
		/// Constructor for Class SDOChannelSelectModel.
		/// </summary>
		/// <param name="view">The view which is to be shown</param>
		public SDOChannelSelectModel(TreeTableView view)
		{
			View = view;
			UnderlyingModel.AddColumn(Strings.SDOChannel_Channel, HorizontalAlignment.Left, SDOChannelLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.SDOChannel_Enable, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBoxWithReadOnly, CheckBoxTreeTableViewEditor.CheckBox, true);
			UnderlyingModel.AddColumn(Strings.SDOChannel_NodeID, HorizontalAlignment.Left, SDOChannelLabelViewRenderer.NormalString, NumericTableViewEditor.DeviceNodeID, true);
			UnderlyingModel.AddColumn(Strings.SDOChannel_ClientCOBID, HorizontalAlignment.Left, SDOChannelLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.SDOChannel_ServerCOBID, HorizontalAlignment.Left, SDOChannelLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// Function to add a SDO Channel node.
		/// </summary>
		/// <param name="item">The SDO Channel item</param>
		/// <returns>Returns the SDO Channel node</returns>
		public SDOChannelNode AddSDOChannelNode(SDOChannelProperties item)
		{
			SDOChannelNode newChannelNode = null;
			try
			{
				// EndUpdate is in finally so the view is not left suspended if creating or adding
				// the node throws.
				View.BeginUpdate();
				newChannelNode = new SDOChannelNode(item, this, null);
				UnderlyingModel.AddRootNode(newChannelNode);
			}
			finally
			{
				View.EndUpdate();
			}
			return newChannelNode;
		}

		/// <summary>
		/// View for the underlying Tree View.
		/// </summary>
		public TreeTableView View { get; }
	}

	/// <summary>
	/// SDO Channel node that represents the SDO Channels.
	/// </summary>
	/// <remarks>
	/// Instances of this class are <b>NOT</b> immutable and <b>NOT</b> thread-safe.
	/// </remarks>
	internal class SDOChannelNode : ITreeTableNode
	{
		private readonly SDOChannelSelectModel _model;
		private readonly SDOChannelNode _parent;
		
		/// <summary>
		/// Enumeration for the Channel column.
		/// </summary>
		public const int COLUMN_CHANNEL = 0;
		
		/// <summary>
		/// Enumeration for the Enable column.
		/// </summary>
		public const int COLUMN_ENABLE = 1;
		
		/// <summary>
		/// Enumeration for the Node ID column.
		/// </summary>
		public const int COLUMN_NODEID = 2;
		
		/// <summary>
		/// Enumeration for the Client COBID column.
		/// </summary>
		public const int COLUMN_CLIENTCOBID = 3;
		
		/// <summary>
		/// Enumeration for the Server COBID column.
		/// </summary>
		public const int COLUMN_SERVERCOBID = 4;

		/// <summary>
		/// Flag to indicate duplicate node id's.
		/// </summary>
		public bool DoubleNodeID { get; set; }

		/// <summary>
		/// Storage for last valid node id
		/// </summary>
		public ushort PreviousNodeID { get; set; }

		/// <summary>
		/// The user data of this instance.
		/// </summary>
		public SDOChannelProperties ItemData { get; }

		private readonly ArrayList _children = new ArrayList();

		/// <summary>
		/// Initializes a new SDO Channel node.
		/// </summary>
		/// <param name="item">SDO Channel item.</param>
		/// <param name="model">SDO Channel model.</param>
		/// <param name="parent">SDO Channel parent node.</param>
		public SDOChannelNode(SDOChannelProperties item, SDOChannelSelectModel model, SDOChannelNode parent)
		{
			if (parent != null)
				parent._children.Add(this);
			ItemData = item;
			_model = model;

			_parent = parent;
		}

		#region ITreeTableNode Members
		/// <summary>
		/// Function to decide the node value.
		/// </summary>
		/// <param name="nColumnIndex">Column index of the node</param>
		/// <returns></returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMN_CHANNEL:
					return ItemData.byChannel;

				case COLUMN_ENABLE:
					return ItemData.bEnabled;

				case COLUMN_NODEID:
					if (ItemData.bEnabled)
					{
						// range check because of faulty xml file
						if (ItemData.usNodeID < 0 || ItemData.usNodeID > 127)
							ItemData.usNodeID = 0;
						return ItemData.usNodeID;

					}
					return string.Empty;

				case COLUMN_CLIENTCOBID:
					if (ItemData.bEnabled)
						return "16#" + string.Format("{0:X03}", (ItemData.usNodeID + 0x600));
					return string.Empty;

				case COLUMN_SERVERCOBID:
					if (ItemData.bEnabled)
						return "16#" + string.Format("{0:X03}", (ItemData.usNodeID + 0x580));
					return string.Empty;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		/// <summary>
		/// Property to identify if the node has a child node.
		/// </summary>
		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		/// <summary>
		/// Property to identify the child node count.
		/// </summary>
		public int ChildCount
		{
			get { return _children.Count; }
		}

		/// <summary>
		/// Sets the value in a given column.
		/// </summary>
		/// <param name="nColumnIndex">the column in which the given value is to be set</param>
		/// <param name="value">the value to be set</param>
		public void SetValue(int nColumnIndex, object value)
		{
			bool raiseChanged = false;
			switch (nColumnIndex)
			{
				case COLUMN_ENABLE:
					if (value is bool)
					{
						ItemData.bEnabled = (bool) value;
						raiseChanged = true;
					}
					break;

				case COLUMN_NODEID:
					// The value must be a boxed ushort, or the cast throws InvalidCastException.
					// Values above 127 are clamped to 127 here, while GetValue turns them into 0.
					ItemData.usNodeID = (ushort) value;
					if (ItemData.usNodeID < 0)
						ItemData.usNodeID = 0;
					if (ItemData.usNodeID > 127)
						ItemData.usNodeID = 127;
					raiseChanged = true;
					break;

			}
			if (raiseChanged)
			{
				var e = new TreeTableModelEventArgs(this, nColumnIndex, this);
				_model.RaiseChanged(e);
			}
		}

		/// <summary>
		/// Gets the index of the given child node.
		/// </summary>
		/// <param name="node">The tree table node to be checked.</param>
		/// <returns>Returns the node index.</returns>
		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		/// <summary>
		/// Swapping children is not supported; this function does nothing.
		/// </summary>
		/// <param name="nIndex1">The index of child1</param>
		/// <param name="nIndex2">The index of child2</param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		/// <summary>
		/// Function to get the child index value.
		/// </summary>
		/// <param name="nIndex">Index of the child.</param>
		/// <returns></returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			if (nIndex < _children.Count)
				return _children[nIndex] as ITreeTableNode;

			return null;
		}

		/// <summary>
		/// Function to verify if the cell is editable.
		/// </summary>
		/// <param name="nColumnIndex">Column index of the cell to be edited.</param>
		/// <returns></returns>
		public bool IsEditable(int nColumnIndex)
		{
			// A read-only channel has no editable cell. Otherwise Enable can always be toggled,
			// and the other columns can only be edited while the channel is enabled.
			if (ItemData.bReadOnly)
				return false;
			if (nColumnIndex == COLUMN_ENABLE)
				return true;
			return ItemData.bEnabled;
		}

		/// <summary>
		/// Get the parent node,
		/// </summary>
		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		#endregion
	}
	
	/// <summary>
	/// Class to handle the SDO Channel view in the form where, 
	/// to set the foreground of the text during double entries.
	/// </summary>
	internal class SDOChannelLabelViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// Initializes a new renderer.
		/// </summary>
		/// <param name="bPathEllipses">Whether path ellipses are used.</param>
		public SDOChannelLabelViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{
		}

		/// <summary>
		/// Get Forecolor brush on double node id.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			var item = node.View.GetModelNode(node) as SDOChannelNode;
			if (item != null && item.ItemData != null)
			{
				switch (nColumnIndex)
				{
					// Channel and both COB-ID columns are always drawn lightened, and turn light
					// red when the ID conflicts.
					case SDOChannelNode.COLUMN_CHANNEL:
					case SDOChannelNode.COLUMN_CLIENTCOBID:
					case SDOChannelNode.COLUMN_SERVERCOBID:
						if (item.DoubleNodeID)
							return new SolidBrush(ControlPaint.LightLight(Color.Red));
						return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
					default: 
						// The Enable and node ID columns are lightened only for read-only
						// channels. Otherwise they are drawn full red on a conflict and in the
						// default color when there is none.
						if (item.ItemData.bReadOnly)
						{
							if (item.DoubleNodeID)
								return new SolidBrush(ControlPaint.LightLight(Color.Red));
							return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
						}
						if (item.DoubleNodeID)
							return new SolidBrush(Color.Red);
						break;

				}
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}

		/// <summary>
		/// Property to do the Sdo label view rendering.
		/// </summary>
		public static ITreeTableViewRenderer NormalString { get; } = new SDOChannelLabelViewRenderer(false);
	}
}
