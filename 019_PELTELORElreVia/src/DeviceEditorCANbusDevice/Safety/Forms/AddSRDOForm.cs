/*
 * Shows a dialog that lists template SRDOs as a tree and lets the user pick one to add. Each SRDO
 * is a bold root row, and its mappings are read-only child rows beneath it. The caller calls
 * SetFormData before showing the dialog, to build the model from the templates that are not yet
 * configured. Selecting exactly one root row stores a clone of its SRDOObject and enables OK.
 * After the dialog closes, GetFormData stamps the direction and a default RefreshTimeSCT onto that
 * clone and returns it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms
{
	[AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_cds_edt_canopen_local_device_srdo.htm")]
	public class AddSRDOForm : Form
	{
		/// <summary>
		/// Direction passed to SetFormData; GetFormData writes it into both direction properties of
		/// the chosen SRDO.
		/// </summary>
		private InformationDirection _eSRDOType;
		private AddSRDONodeModel _model;
		/// <summary>
		/// Clone of the currently selected SRDO row, or null when the selection is not exactly one
		/// SRDO row; this is what GetFormData returns.
		/// </summary>
		private SRDOObject _srdo;
		private IContainer components;
		private Button _btOK;
		private Button _btCancel;
		private TreeTableView _SRDOView;

		public AddSRDOForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Count of template SRDOs added by SetFormData; it reads _model, so SetFormData must have
		/// run first.
		/// </summary>
		public uint NumberOfItems
		{
			get { return _model.NumberOfItems; }
		}

		/// <summary>
		/// Returns null when no SRDO row is selected; otherwise sets AllowedInformationDirection
		/// and InformationDirection to the dialog's direction, and RefreshTimeSCT to 25 for TX or
		/// 50 for any other direction.
		/// </summary>
		public SRDOObject GetFormData()
		{
			if (_srdo != null)
			{
				_srdo.AllowedInformationDirection = _eSRDOType;
				_srdo.InformationDirection = _eSRDOType;
				//Update Default Timings
				if (_eSRDOType == InformationDirection.TX)
				{
					_srdo.RefreshTimeSCT = 25;
				}
				else
				{
					_srdo.RefreshTimeSCT = 50;
				}
			}
			return _srdo;
		}

		/// <summary>
		/// Builds a fresh model on each call, so earlier rows are dropped. Each template becomes a
		/// root row unless its ComObj.Index is already a key in lConfigSRDOs; for example,
		/// templates at 1 and 2 with a config holding 2 leave one row and NumberOfItems 1. A null
		/// template list yields an empty tree, and a null config list keeps every template.
		/// </summary>
		public void SetFormData(InformationDirection eType,
		                        SortedList<uint, SRDOObject> lTemplateSRDOs, SortedList<uint, SRDOObject> lConfigSRDOs)
		{
			_model = new AddSRDONodeModel(_SRDOView);
			_eSRDOType = eType;

			if (lTemplateSRDOs != null)
			{
				foreach (SRDOObject currentSRDO in lTemplateSRDOs.Values)
				{
					SRDOObject mySRDO;
					if (lConfigSRDOs == null || !lConfigSRDOs.TryGetValue(currentSRDO.ComObj.Index, out mySRDO))
					{
						_model.AddSRDONode(currentSRDO);
					}
				}
			}
			// The model is attached only after all nodes are added, and then the view is redrawn.
			_SRDOView.Model = _model;
			_SRDOView.Refresh();
		}

		/// <summary>
		/// Double-clicking a mapping child does nothing; only a single SRDO root row closes the
		/// dialog with OK, which returns whatever _srdo the selection handler stored.
		/// </summary>
		private void _SRDOView_DoubleClick(object sender, EventArgs e)
		{
			if (_SRDOView.SelectedNodes.Count == 1)
			{
				if (_SRDOView.GetModelNode(_SRDOView.SelectedNodes[0]) is AddSRDONode)
				{
					DialogResult = DialogResult.OK;
					Close();
				}
			}
		}

		/// <summary>
		/// Keeps the OK button and _srdo in step: both are set only for exactly one SRDO root row,
		/// and a mapping child row or an empty selection disables OK and clears _srdo.
		/// </summary>
		private void _SRDOView_SelectionChanged(object sender, EventArgs e)
		{
			bool bOk = false;
			if (_SRDOView.SelectedNodes.Count == 1)
			{
				AddSRDONode node = _SRDOView.GetModelNode(_SRDOView.SelectedNodes[0]) as AddSRDONode;
				if (node != null)
				{
					// GetFormData changes the object returned by Clone, not the template held by
					// the node.
					_srdo = (SRDOObject)node.ItemData.Clone();
					bOk = true;
				}
			}

			if (bOk)
			{
				_btOK.Enabled = true;
			}
			else
			{
				_btOK.Enabled = false;
				_srdo = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(AddSRDOForm));
			_btOK = new Button();
			_btCancel = new Button();
			_SRDOView = new TreeTableView();
			SuspendLayout();
			// 
			// _btOK
			// 
			resources.ApplyResources(_btOK, "_btOK");
			_btOK.DialogResult = DialogResult.OK;
			_btOK.Name = "_btOK";
			_btOK.UseVisualStyleBackColor = true;
			// 
			// _btCancel
			// 
			resources.ApplyResources(_btCancel, "_btCancel");
			_btCancel.DialogResult = DialogResult.Cancel;
			_btCancel.Name = "_btCancel";
			_btCancel.UseVisualStyleBackColor = true;
			// 
			// _SRDOView
			// 
			_SRDOView.AllowColumnReorder = false;
			resources.ApplyResources(_SRDOView, "_SRDOView");
			_SRDOView.AutoRestoreSelection = false;
			_SRDOView.BackColor = Color.FromArgb(255, 255, 130);
			_SRDOView.BorderStyle = BorderStyle.Fixed3D;
			_SRDOView.DoNotShrinkColumnsAutomatically = false;
			_SRDOView.ForceFocusOnClick = false;
			_SRDOView.GridLines = false;
			_SRDOView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			_SRDOView.ImmediateEdit = false;
			_SRDOView.Indent = 20;
			_SRDOView.KeepColumnWidthsAdjusted = true;
			_SRDOView.Model = null;
			_SRDOView.MultiSelect = false;
			_SRDOView.Name = "_SRDOView";
			_SRDOView.NoSearchStrings = false;
			_SRDOView.OnlyWhenFocused = false;
			_SRDOView.OpenEditOnDblClk = true;
			_SRDOView.ReadOnly = false;
			_SRDOView.Scrollable = true;
			_SRDOView.ShowLines = true;
			_SRDOView.ShowPlusMinus = true;
			_SRDOView.ShowRootLines = true;
			_SRDOView.ToggleOnDblClk = false;
			_SRDOView.SelectionChanged += new EventHandler(_SRDOView_SelectionChanged);
			_SRDOView.DoubleClick += new EventHandler(_SRDOView_DoubleClick);
			// 
			// AddSRDOForm
			// 
			AcceptButton = _btOK;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _btCancel;
			Controls.Add(_SRDOView);
			Controls.Add(_btCancel);
			Controls.Add(_btOK);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AddSRDOForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
		}
	}

	/// <summary>
	/// Leaf row for one mapping entry of an SRDO; it has no children and all its cells are
	/// read-only.
	/// </summary>
	internal class AddSRDOMappingNode : ITreeTableNode
	{
		private readonly AddSRDONode _parent;

		public AddSRDOMappingNode(AddSRDONode parent, SRDOMapping mapping)
		{
			_parent = parent;
			MappingItem = mapping;
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public SRDOMapping MappingItem { get; private set; }

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		/// <summary>
		/// Builds a new view item from the parent SRDO and this mapping on every call and returns
		/// the sub-item text at the column's index, so the model's column constants must match that
		/// item's sub-item order.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			var item = new SRDOMappingViewItem(new SRDOViewItem(_parent.ItemData), MappingItem);
			switch (nColumnIndex)
			{
				case AddSRDONodeModel.COLUMN_NAME:
					return item.SubItems[AddSRDONodeModel.COLUMN_NAME].Text;
				case AddSRDONodeModel.COLUMN_OBJECT:
					return item.SubItems[AddSRDONodeModel.COLUMN_OBJECT].Text;
                case AddSRDONodeModel.COLUMN_INVERSEOBJECT:
                    return item.SubItems[AddSRDONodeModel.COLUMN_INVERSEOBJECT].Text;
                case AddSRDONodeModel.COLUMN_BITLENGTH:
                    return item.SubItems[AddSRDONodeModel.COLUMN_BITLENGTH].Text;
				default:
					return string.Empty;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// IsEditable is always false, so the view should not call this; any call throws.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
	}

	/// <summary>
	/// Root row for one SRDO; its mapping rows are created once from item.lMappings in the
	/// constructor, so later changes to that list are not shown.
	/// </summary>
	internal class AddSRDONode : ITreeTableNode
	{
		private readonly List<AddSRDOMappingNode> _children = new List<AddSRDOMappingNode>();

		public AddSRDONode(SRDOObject item)
		{
			ItemData = item;
			foreach (SRDOMapping mapping in item.lMappings)
			{
				_children.Add(new AddSRDOMappingNode(this, mapping));
			}
		}

		public int ChildCount
		{
			get { return _children.Count; }
		}

		public bool HasChildren
		{
			get { return ChildCount > 0; }
		}

		public SRDOObject ItemData { get; private set; }

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Nodes that are not mapping rows of this SRDO give -1.
			return _children.IndexOf(node as AddSRDOMappingNode);
		}

		/// <summary>
		/// Root rows show only the SRDO's name text; the object, inverse object and bit length
		/// cells stay blank.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			var item = new SRDOViewItem(ItemData);
			switch (nColumnIndex)
			{
				case AddSRDONodeModel.COLUMN_NAME:
					return item.Text;
				case AddSRDONodeModel.COLUMN_OBJECT:
					return string.Empty;
                case AddSRDONodeModel.COLUMN_INVERSEOBJECT:
                    return string.Empty;
                case AddSRDONodeModel.COLUMN_BITLENGTH:
                    return string.Empty;
				default:
					return string.Empty;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This cell is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
	}

	/// <summary>
	/// Tree model for the dialog: root rows are SRDOs, and the four columns are added in the order
	/// of the COLUMN constants, which both node types use as sub-item and column indices.
	/// </summary>
	internal class AddSRDONodeModel : AbstractTreeTableModel
	{
		public const int COLUMN_NAME = 0;
		public const int COLUMN_OBJECT = 1;
	    public const int COLUMN_INVERSEOBJECT = 2;
        public const int COLUMN_BITLENGTH = 3;

		public AddSRDONodeModel(TreeTableView view)
		{
			View = view;
			UnderlyingModel.AddColumn(Strings.SRDO_ColumnName, HorizontalAlignment.Left,
			                          MySRDOLabelTreeTableViewRenderer.NormalString,
			                          TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.SRDO_ColumnObject, HorizontalAlignment.Left,
			                          MySRDOLabelTreeTableViewRenderer.NormalString,
			                          TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnInverseObject, HorizontalAlignment.Left,
                                      MySRDOLabelTreeTableViewRenderer.NormalString,
                                      TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.SRDO_ColumnBitLength, HorizontalAlignment.Left,
                                      MySRDOLabelTreeTableViewRenderer.NormalString,
                                      TextBoxTreeTableViewEditor.TextBox, false);
		}

		public uint NumberOfItems { get; private set; }

		public TreeTableView View { get; private set; }

		/// <summary>
		/// Adds a root row and counts it, so NumberOfItems equals the number of calls since this
		/// model was created.
		/// </summary>
		public AddSRDONode AddSRDONode(SRDOObject item)
		{
			var node = new AddSRDONode(item);
			UnderlyingModel.AddRootNode(node);
			NumberOfItems++;
			return node;
		}
	}

	internal class MySRDOLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public MySRDOLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{
		}

		/// <summary>
		/// SRDO root rows are drawn bold; mapping rows keep the base style.
		/// </summary>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			if (node.View.GetModelNode(node) is AddSRDONode)
			{
				return FontStyle.Bold;
			}
			return base.GetFontStyle(node, nColumnIndex);
		}

		/// <summary>
		/// Shared instance used by all four columns, created without path ellipses.
		/// </summary>
		public static ITreeTableViewRenderer NormalString { get; private set; } = new MySRDOLabelTreeTableViewRenderer(false);
	}
}
