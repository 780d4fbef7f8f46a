using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    #region Model
    /// <remarks>
    /// Connects a <see cref="TreeTableView"/> with it's underlying TreeTableModel
    /// <seealso cref="TreeTableView"/>
    /// </remarks>
    /// <remarks>
    /// This part contains the view.
    /// The nodes shown by it are <see cref="PGNode"/> objects.
    /// </remarks>
    internal class PGSelectModel : ElreVia.Controls.Controls.AbstractTreeTableModel
	{
		public PGSelectModel(TreeTableView view)
		{
			View = view;
			// column name | hdralign | viewer | editor
			UnderlyingModel.AddColumn(Strings.PGNSPNColumn, HorizontalAlignment.Left, PGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, PGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.Description, HorizontalAlignment.Left, PGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		/// <summary>
		/// tree root nodes are added though this method
		/// </summary>
		/// <param name="item">the node to add to the parameter tree</param>
		/// <returns>the newly created tree node for the given parameter group</returns>
		public PGNode AddPGNode(ParameterGroup item)
		{
			PGNode node;
			// The node is built between BeginUpdate and EndUpdate, so its signal children are
			// already attached when the view refreshes.
			try
			{
				// beginUpdate suppresses the time consuming process of multiple automatic updates of the view
				View.BeginUpdate();
				node = new PGNode(item, this);
				UnderlyingModel.AddRootNode(node);
			}
			finally
			{
				// endupdate causes a statement update on the tree
				View.EndUpdate();
			}
			// If the constructor or AddRootNode throws, EndUpdate still runs and the exception
			// propagates before this return.
			return node;
		}

		#region properties
		public TreeTableView View { get; }
		#endregion

		#region method
		/// <remarks>
		/// Sorts the tree by a specific column. Both directions are alternated.
		/// </remarks>
		/// <param name="iColumnIndex"></param>
		public void SortByColumn(int iColumnIndex)
		{
			// Clicking the same column twice flips the direction; a different column always starts
			// ascending. _iSortedColumn starts at 0, so the first click on column 0 sorts it
			// descending.
			if (_iSortedColumn == iColumnIndex)
			{
				// invert sort direction
				_bAscending = !_bAscending;
			}
			else
			{
				// sort column changed, default is ascending
				_bAscending = true;
			}

			// Only the root level is sorted, and PGComparer casts both items to PGNode, so signal
			// rows beneath a group keep their original order whatever column is chosen.
			UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new PGComparer(iColumnIndex, _bAscending));
			// The column is remembered only after the sort, so a comparer that throws leaves the
			// previous column as the reference for the next click.
			_iSortedColumn = iColumnIndex;
		}
		#endregion

		#region fields
		private int _iSortedColumn;
		private bool _bAscending = true;
		#endregion
	}
	#endregion

	#region Models

	/// <remarks>
	/// This is part of the model connecting the <see cref="PGSelectModel.View"/> with it's underlying TreeTableModel
	/// <seealso cref="TreeTableModel"/>
	/// </remarks>
	/// <remarks>
	/// This part contains the model.
	/// It is used by <see cref="PGSelectModel"/>.
	/// </remarks>
	internal class PGNode : ITreeTableNode
	{
		#region constructor
		/// <summary>
		/// Creates the node for a parameter group and one child node per signal.
		/// </summary>
		public PGNode(ParameterGroup item, PGSelectModel model)
		{
            ItemData = item;
			_model = model;
            // A group without a signal list becomes a leaf row with no children, not an error.
            if (item.SignalList != null)
            {
                foreach (Signal signal in item.SignalList)
                {
                    _children.Add(new PgnSubNode(this, signal));
                }
            }
        }
		#endregion

		#region columns
		/// <summary>
		/// ValueColumn contents
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMN_ID:
					// Shows the number in decimal followed by hex, for example 61444 becomes
					// "61444 (16#F004)".
					return $"{ItemData.uiPGN} (16#{ItemData.uiPGN:X})";
                case COLUMN_NAME:
					return ItemData.sName;
				case COLUMN_DESCRIPTION:
					return ItemData.sDescription;
				default:
					throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
			}
		}


		/// <summary>
		/// check if there are children
		/// </summary>
		public bool HasChildren => _children.Count > 0;

		/// <summary>
		/// returns the number of existing children
		/// </summary>
		public int ChildCount => _children.Count;

		public void SetValue(int nColumnIndex, object value)
		{
			// The value is ignored; only a change event for this cell is raised. IsEditable
			// returns false for every column, so this is reached only through direct calls.
			_model.RaiseChanged(
				new TreeTableModelEventArgs(this, nColumnIndex, this));
		}
		#endregion

		#region other methods
		/// <summary>
		/// returns the index of the given child
		/// </summary>
		/// <param name="node"></param>
		/// <returns>-1 if the node is not a child</returns>
		public int GetIndex(ITreeTableNode node)
		{
			// Any node that is not a PgnSubNode becomes null for IndexOf and gives -1.
			return (_children.IndexOf(node as PgnSubNode));
		}

		/// <summary>
		/// swap two children
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// returns child for index
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			// Negative indexes are not caught here, and List throws for them.
			return ((nIndex < _children.Count) ? _children[nIndex] : null);
		}

		/// <summary>
		/// no cell of the tree nodes are editable
		/// </summary>
		public bool IsEditable(int nColumnIndex) => false;
		#endregion

		#region properties
		public ParameterGroup ItemData { get; }

		/// <summary>
		/// always null!
		/// </summary>
		public ITreeTableNode Parent => null;
		#endregion

		#region fields
		private readonly PGSelectModel _model;
		private readonly List<PgnSubNode> _children = new List<PgnSubNode>();
		public const int COLUMN_ID = 0;
		public const int COLUMN_NAME = 1;
		public const int COLUMN_DESCRIPTION = 2;
		#endregion
	}

    internal class PgnSubNode : ITreeTableNode
    {
        public PgnSubNode(PGNode pg, Signal signal)
        {
            _pg = pg;
            ItemData = signal;
        }

        #region properties

        public Signal ItemData { get; }

        #endregion

        #region methods
        public int ChildCount => 0;

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Always 0, because a signal row has no children.
            return 0;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_ID:
                    // Signal rows show the number in decimal only, without the hex form used on
                    // group rows.
                    return ItemData.uiSPN.ToString();
                case COLUMN_NAME:
                    return ItemData.sName;
                case COLUMN_DESCRIPTION:
                    // Signal rows always leave the description empty.
                    return string.Empty;
                default:
                    throw new ArgumentOutOfRangeException(nameof(nColumnIndex));
            }
        }

        public bool HasChildren => false;

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent => _pg;

		public void SetValue(int nColumnIndex, object value)
		{
			throw new NotSupportedException();
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region fileds

		private readonly PGNode _pg;
		public const int COLUMN_ID = 0;
        public const int COLUMN_NAME = 1;
        public const int COLUMN_DESCRIPTION = 2;

        #endregion

    }

    #endregion

    #region rendering
    /// <remarks>
    /// <para>
    /// This helper class allows us to modify the appearance
    /// of the nodes in the tree. By derivig from the LabelTreeTableViewRenderer
    /// we can modify its behavior without fully reimplementing it.
    /// </para>
    /// <para>
    /// The expression <code>TreeTableViewNode node</code>
    /// gives us the node to render. The <code>int nColumnIndex</code>
    /// tells us, in which column we currently are. Both informations
    /// are used to check for the general and the individual type of
    /// <code>node</code>. Based on this type, the parameter group node can be
    /// displayed differently. This will be done by
    /// rendering it bold.
    /// </para>
    /// </remarks>
    internal class PGLabelViewRenderer : LabelTreeTableViewRenderer
    {
		public PGLabelViewRenderer(bool bPathEllipses)
			: base(bPathEllipses)
		{ }

		#region Font styler
		/// <summary>
		/// One can modify the font used to except some elements
		/// and highlight them.
		/// </summary>
		/// <param name="node"></param>
		/// <param name="nColumnIndex"></param>
		/// <returns>bold font style if node is of parameter group type</returns>
		protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
		{
			// Group rows are bold in the number and name columns only; descriptions and all signal
			// rows keep the base style.
			if (node.View.GetModelNode(node) is PGNode
			    && nColumnIndex != PGNode.COLUMN_DESCRIPTION)
				return FontStyle.Bold;
			else
				return base.GetFontStyle(node, nColumnIndex);
		}
		#endregion

		/// <summary>
		/// One shared instance serves all three columns, without path ellipses.
		/// </summary>
		public static ITreeTableViewRenderer NormalString { get; } = new PGLabelViewRenderer(false);
	}
    #endregion

    #region compare node
    /// <remarks>
    /// This class implements the comparison between tree nodes so that sorting
    /// of nodes can be done.
    /// </remarks>
    internal class PGComparer : IComparer
    {
		#region constructor
		/// <summary>
		/// The comparer needs to know which column to sort and in which sorting order.
		/// </summary>
		public PGComparer(int iColumnIndex, bool bAscending)
		{
			_iColumn = iColumnIndex;
			_bAscending = bAscending;
		}
		#endregion

		#region comparison
		/// <summary>
		/// Compare the two given nodes.
		/// </summary>
		public int Compare(object x, object y)
		{
			// Identical references, including two nulls, compare equal before the casts run.
			if (x == y)	return 0;

			// A hard cast throws InvalidCastException for any item that is not a PGNode, so this
			// comparer is only fit for the root level.
			var m = (PGNode)x;
			var n = (PGNode)y;
			// A null mixed with a node compares equal, which leaves its position unspecified
			// instead of sorting it first or last.
			if (m == null || n == null) return 0;
			switch (_iColumn)
			{
				case PGNode.COLUMN_NAME:
					// Names use ordinal comparison, so upper case sorts before lower case ("Zeta"
					// before "alpha"), while descriptions below ignore case.
					if (_bAscending)
						return string.CompareOrdinal(m.ItemData.sName, n.ItemData.sName);
					else
						return (string.CompareOrdinal(m.ItemData.sName, n.ItemData.sName) * -1);

                case PGNode.COLUMN_ID:
                    if (_bAscending)
                        return m.ItemData.uiPGN.CompareTo(n.ItemData.uiPGN);
                    else
                        return (m.ItemData.uiPGN.CompareTo(n.ItemData.uiPGN) * -1);

				case PGNode.COLUMN_DESCRIPTION:
					if (_bAscending)
						return string.Compare(m.ItemData.sDescription, n.ItemData.sDescription, StringComparison.InvariantCultureIgnoreCase);
					else
						return (string.Compare(m.ItemData.sDescription, n.ItemData.sDescription, StringComparison.InvariantCultureIgnoreCase) * -1);

				// An unknown column index makes every pair equal, and the sort then gives no
				// guaranteed order.
				default:
					return 0;
            }
        }
		#endregion

		#region fields
		private readonly int _iColumn;
		private readonly bool _bAscending;
		#endregion
	}
	#endregion

	#region controlHelper
	/// <summary>
	/// Methods for sending messages to get more control over some controls.
	/// </summary>
	public static class ControlsHelper
	{
		#region Windows messages

		private const uint ECM_FIRST = 0x1500;
		/// <summary>
		/// Cue-banner message for edit controls; the lParam text is shown as placeholder while the
		/// box is empty.
		/// </summary>
		public  const uint EM_SETCUEBANNER = ECM_FIRST + 1;

		/// <summary>
		/// CharSet.Auto resolves to SendMessageW on current Windows, which matches the LPWStr
		/// marshalling of lParam.
		/// </summary>
		[DllImport ("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam,
			[MarshalAs(UnmanagedType.LPWStr)] string lParam);

		public static void SendMessageWrapper(IntPtr hWnd, uint msg, uint wParam, string lParam)
		{
			// A zero handle is skipped, so calls made before the control's handle exists do
			// nothing.
			if (hWnd != IntPtr.Zero)
				SendMessage(hWnd, msg, wParam, lParam);
		}
		#endregion
	}
	#endregion
}
