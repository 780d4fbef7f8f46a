/*
 * Shows a list of ODObject entries as a flat, editable tree table, with one root-level SDONode per
 * entry. RemoteDeviceSDOConfigModel picks its columns in the constructor and keeps each column's
 * number in a public field. SDONode reads those fields in GetValue, SetValue and IsEditable to map
 * a column to an ODObject member. The two renderers read the same fields and node flags to grey
 * out cells and draw checkboxes. Edits made through SetValue change the ODObject, then raise a
 * change event on the model so the view repaints.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using Forms = System.Windows.Forms;
using PELTELOR.ElreVia.UtilitiesContrib;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	#region MyLabelTreeTableViewRenderer
	/// <summary>
	/// Label renderer that dims or darkens text according to the row's ODObject flags and, for the
	/// jump-line column, the jump setting.
	/// </summary>
	internal class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		public MyLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)
		{
		}

		/// <summary>
		/// Shared instance built without path ellipses, used for every text column of the model.
		/// </summary>
		static public ITreeTableViewRenderer NormalString { get; } = new MyLabelTreeTableViewRenderer(false);
		/// <summary>
		/// A new brush is returned on every call. Rows whose model node is not an SDONode, or has
		/// no ItemData, fall through to the base colour.
		/// </summary>
		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			SDONode _node = node.View.GetModelNode(node) as SDONode;
			if (_node != null && _node.ItemData!=null)
			{
                // The cast assumes the view's model is a RemoteDeviceSDOConfigModel; any other
                // model throws InvalidCastException.
                RemoteDeviceSDOConfigModel model = (RemoteDeviceSDOConfigModel)node.View.Model;
                // The jump-line column is tested before the read-only check, so its colour depends
                // only on the jump flag: darkened while jumping is on, lightened while it is off.
                if (nColumnIndex == model.COLUMN_JUMPLINE)
                {
                    if(_node.ItemData.bJumpLineWhenError)
                        return new SolidBrush(Forms.ControlPaint.DarkDark(node.View.ForeColor));
                    return new SolidBrush(Forms.ControlPaint.LightLight(node.View.ForeColor));
                }
				// Either the node-level ReadOnly or the object-level bReadOnly is enough to
				// lighten the text.
				if (_node.ReadOnly || _node.ItemData.bReadOnly)
					return new SolidBrush(Forms.ControlPaint.LightLight(node.View.ForeColor));
			}
			return base.GetForeColorBrush(node, nColumnIndex);
		}
	}
	#endregion
	#region MyCheckBoxTreeTableViewRenderer
	internal class MyCheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer
	{

		/// <summary>
		/// Both bitmaps are loaded once per process and shared by every cell drawn with this
		/// renderer.
		/// </summary>
		static private readonly Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);
		static private readonly Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);
		static public ITreeTableViewRenderer CheckBox { get; } = new MyCheckBoxTreeTableViewRenderer();
		public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			object __value = node.CellValues[nColumnIndex];
			Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
			// Cells whose value is not a bool draw nothing at all.
			if (__value is bool) 
			{
				Image image = (bool)__value ? s_checkedImage : s_uncheckedImage;
				// The image is centred with integer division, e.g. a bounds width of 20 and an
				// image width of 13 gives an offset of 3.
				g.DrawImageUnscaled(image, bounds.Left + (bounds.Width-image.Width)/2, bounds.Top + (bounds.Height-image.Height)/2, image.Width, image.Height);
				SDONode _node = node.View.GetModelNode(node) as SDONode;
				// Only the node-level ReadOnly flag is checked here, not ItemData.bReadOnly. A
				// read-only box is faded by painting the background colour over it at alpha 160.
				if (_node != null && _node.ReadOnly)
				{
					using (SolidBrush b = new SolidBrush(Color.FromArgb(160,node.View.BackColor)))
					{
						g.FillRectangle(b, bounds.Left + (bounds.Width-image.Width)/2, bounds.Top + (bounds.Height-image.Height)/2, image.Width, image.Height);
					}
				}
			}
		}
	}
	#endregion
	/// <summary>
	/// Tree-table model whose rows are all root SDONodes. Optional columns are added only in the
	/// full view.
	/// </summary>
	internal class RemoteDeviceSDOConfigModel : AbstractTreeTableModel
	{
        public bool SimpleView { get; }
        /// <summary>
        /// Optional columns keep -1 when they are not added.
        /// </summary>
        public int COLUMN_CHECKABORT = -1;
        public int COLUMN_CHECKJUMP = -1;
        public int COLUMN_JUMPLINE = -1;
		public int COLUMN_LINE;
		public int COLUMN_INDEX;
		public int COLUMN_NAME;
		public int COLUMN_VALUE;
		public int COLUMN_LENGTH;
		public int COLUMN_COMMENT;

        public RemoteDeviceSDOConfigModel(TreeTableView view, bool bSimpleView, bool bShowJumpToLine, bool bShowAbortIfError)
		{
            this.SimpleView = bSimpleView;
            this.View = view;
            // The order of the AddColumn calls sets the column order. In the simple view the
            // columns are Line, Index, Name, Value, BitLength and Comment.
            COLUMN_LINE = UnderlyingModel.AddColumn(Strings.TreetableColumnLine, Forms.HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			COLUMN_INDEX = UnderlyingModel.AddColumn(Strings.TreetableColumnIndexSubIndex, Forms.HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            COLUMN_NAME = UnderlyingModel.AddColumn(Strings.TreetableColumnName, Forms.HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            COLUMN_VALUE = UnderlyingModel.AddColumn(Strings.TreetableColumnValue, Forms.HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			COLUMN_LENGTH = UnderlyingModel.AddColumn(Strings.TreetableColumnBitLength, Forms.HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // The simple view ignores both flags. Turning on jump-to-line adds two columns
            // together: the jump checkbox and the next-line field.
            if (!bSimpleView)
            {
                if(bShowAbortIfError)
                    COLUMN_CHECKABORT = UnderlyingModel.AddColumn(Strings.TreetableColumnAbort, Forms.HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                if(bShowJumpToLine)
                {
                    COLUMN_CHECKJUMP = UnderlyingModel.AddColumn(Strings.TreetableColumnJump, Forms.HorizontalAlignment.Left, MyCheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
                    COLUMN_JUMPLINE = UnderlyingModel.AddColumn(Strings.TreetableColumnNextLine, Forms.HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
                }
            }
            COLUMN_COMMENT = UnderlyingModel.AddColumn(Strings.TreetableColumnComment, Forms.HorizontalAlignment.Left, MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
		}

        public TreeTableView View { get; }

        public void RaiseChanged(SDONode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// SDONode.Parent is always null, so for SDONodes the index comes from the sentinel's
			// children.
			int i = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
			RaiseChanged(new TreeTableModelEventArgs(node, i, node));
		}

		public void RemoveNode(SDONode node)
		{
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			// The row index is read before removal, because afterwards the node can no longer be
			// found.
			int i = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
			if (node.Parent != null)
			{
				SDONode _node = (SDONode)node.Parent;
				_node.RemoveChild(node);
				RaiseRemoved(new TreeTableModelEventArgs(_node, i, node));
			}
			else
			{
				// Root nodes are removed through the underlying model, without the explicit
				// RaiseRemoved used for the parent branch.
				UnderlyingModel.RemoveRootNode(i);
			}
		}

		public void Invalidate()
		{
			// With no rows, nothing is raised.
			if (UnderlyingModel.Sentinel.ChildCount > 0)
			{
				ITreeTableNode node = UnderlyingModel.Sentinel.GetChild(0);
				int i = node.Parent != null ? node.Parent.GetIndex(node) : UnderlyingModel.Sentinel.GetIndex(node);
				RaiseStructureChanged(new TreeTableModelEventArgs(null, i, node));
			}
		}

		/// <summary>
		/// Appends at the end without BeginUpdate/EndUpdate, unlike InsertSDONode.
		/// </summary>
		public SDONode AddSDONode(ODObject item)
		{
			SDONode node = new SDONode(item, this);
			UnderlyingModel.AddRootNode(node);
			return node;
		}

		public void InsertSDONode(int iIndex, ODObject item)
		{
			try
			{
				View.BeginUpdate();
				SDONode node = new SDONode(item, this);
				// Any index at or past the row count appends, e.g. with 5 rows an index of 7 adds
				// a sixth row at the end.
				if(iIndex >= UnderlyingModel.Sentinel.ChildCount)
					UnderlyingModel.AddRootNode(node);
				else
					UnderlyingModel.InsertRootNode(iIndex, node);
			}
			finally
			{
				// EndUpdate runs in finally, so the view's update pairing holds even if the
				// insertion throws.
				View.EndUpdate();
			}
		}
	}

	#region SDONode
	/// <summary>
	/// A leaf row wrapping one ODObject. It reports no children and no parent, so the model treats
	/// every SDONode as a root.
	/// </summary>
	internal class SDONode : ITreeTableNode
	{
		private readonly RemoteDeviceSDOConfigModel _model;
		public SDONode(ODObject item, RemoteDeviceSDOConfigModel model)
		{
			ItemData = item;
			_model = model;
		}

        public ODObject ItemData { get; }

        public bool ReadOnly { get; set; }

        public object GetValue(int nColumnIndex)
		{
			IConverterToIEC converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.BaseDependentConstants);
			if (nColumnIndex == _model.COLUMN_LINE)
			{
				return ItemData.uiLine.ToString();
			}
			if (nColumnIndex == _model.COLUMN_INDEX)
			{
				// Index and subindex are formatted by the language converter, and the subindex is
				// padded to at least two characters, e.g. "1" becomes "01" before being joined as
				// index:subindex.
				string szIndex = converter.GetInteger(ItemData.uiIndex, TypeClass.T_UDINT);
				string szSubIndex = converter.GetInteger(ItemData.usSubIndex, TypeClass.T_UINT);
                szSubIndex = szSubIndex.PadLeft(2, '0');
                szIndex = szIndex + ":" + szSubIndex;
                return szIndex;

            }
            if (nColumnIndex == _model.COLUMN_NAME)
			{
                return ItemData.sName;
			}
			if (nColumnIndex == _model.COLUMN_VALUE)
			{
                    return ItemData.sValue;
            }
			if (nColumnIndex == _model.COLUMN_LENGTH)
			{
				return ItemData.uiBitSize;
			}
			if(nColumnIndex == _model.COLUMN_CHECKABORT)
			{
				return ItemData.bAbortWhenError;
			}
			if(nColumnIndex == _model.COLUMN_CHECKJUMP)
			{
				return ItemData.bJumpLineWhenError;
			}
			if(nColumnIndex == _model.COLUMN_JUMPLINE)
			{
				return ItemData.uiJumpLine;
			}
			if (nColumnIndex == _model.COLUMN_COMMENT)
			{
				return ItemData.sComment;
			}
			// Any column number that matches none of the model's fields throws.
			throw new ArgumentOutOfRangeException("nColumnIndex");
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public int ChildCount
		{
			get { return 0; }
		}

		public virtual void RemoveChild(SDONode node)
		{
		}

		public void SetValue(int nColumnIndex, object value)
		{
			bool bInvalidate = false;
			if (_model.COLUMN_VALUE == nColumnIndex)
			{
				try
				{
					string sValue = value.ToString();
                    // The new value is stored only when CheckValues accepts it. The bit size is
                    // cast to byte, so a size of 256 passes as 0.
                    bInvalidate = CANHelper.CheckValues((byte)ItemData.uiBitSize, ItemData.sDataType,  sValue);
                    if (bInvalidate)
                        ItemData.sValue = sValue;
                }
				catch
				{ 
					// Any exception from conversion or checking leaves the stored value unchanged
					// and raises no event.
					bInvalidate = false;
				}
			}
			else if (_model.COLUMN_COMMENT == nColumnIndex)
			{
				ItemData.sComment = value.ToString();
				bInvalidate = true;
			}
			else if(_model.COLUMN_CHECKABORT == nColumnIndex)
			{
				// Abort and jump are exclusive: setting one to true clears the other, while
				// setting one to false leaves the other as it is.
				if((bool)value)
					ItemData.bJumpLineWhenError = false;
				ItemData.bAbortWhenError = (bool)value;
				bInvalidate = true;
			}
			else if(_model.COLUMN_CHECKJUMP == nColumnIndex)
			{
				if((bool)value)
					ItemData.bAbortWhenError = false;
				ItemData.bJumpLineWhenError = (bool)value;
				bInvalidate = true;
			}
			else if(_model.COLUMN_JUMPLINE == nColumnIndex)
			{
                // The value must be a boxed uint; any other type throws InvalidCastException here.
                ItemData.uiJumpLine = (uint)value;
                if(ItemData.uiJumpLine > 0 && ItemData.uiJumpLine <= _model.Sentinel.ChildCount)
                {
                    ItemData.ReferenceSDO = (_model.Sentinel.GetChild((int)ItemData.uiJumpLine-1) as SDONode)?.ItemData;
                }
                bInvalidate = true;
			}
			// The change event carries the column number in its index argument.
			if (bInvalidate)
			{
				_model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));
			}
		}
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException();
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			throw new ArgumentOutOfRangeException("nIndex");
		}

		/// <summary>
		/// A read-only node blocks every column. Line, index, name and length are never editable,
		/// and the jump line is editable only while the jump flag is set.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			if(ReadOnly)
				return false;
			if (_model.COLUMN_VALUE == nColumnIndex)
			{
				if (ItemData.bReadOnly)
					return false;
				return true;
			}
			else if (_model.COLUMN_COMMENT == nColumnIndex)
			{
				return true;
			}
			else if(_model.COLUMN_CHECKABORT == nColumnIndex)
			{
				return true;
			}
			else if(_model.COLUMN_CHECKJUMP == nColumnIndex)
			{
				return true;
			}
			else if(_model.COLUMN_JUMPLINE == nColumnIndex)
			{
				if(ItemData.bJumpLineWhenError)
					return true;
			}	
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}
	}
	#endregion
}
