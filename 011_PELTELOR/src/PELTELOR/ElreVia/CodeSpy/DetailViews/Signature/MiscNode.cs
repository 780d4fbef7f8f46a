/*
 * Holds one row of a two-column tree table: each node keeps a criterion text and an arbitrary
 * value. Nodes are linked into a tree through AddChild, which also sets the child's Parent. The
 * table reads rows through GetValue, GetChild, ChildCount and GetIndex. Editing and reordering
 * calls do nothing, so the tree stays as built.
 */
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature
{
	internal sealed class MiscNode : ITreeTableNode
	{
		#region Methods
		//---------------------------------------------
		internal MiscNode(MiscTableModel model, string stCriterion, object value)
		{
			_model = model;
			_stCriterion = stCriterion;
			_value = value;
		}


		/// <summary>
		/// The child list is created on first use, so leaf nodes keep it null, and every accessor
		/// below treats null as zero children.
		/// </summary>
		internal void AddChild(MiscNode child)
		{
			if (_lstChildren == null)
			{
				_lstChildren = new List<MiscNode>();
			}
			_lstChildren.Add(child);
			child.Parent = this;
		}
		//---------------------------------------------
		#endregion Methods

		#region Implementation of ITreeTableNode
		#region Additional Members of ITreeTableNode
		public ITreeTableNode Parent
		{
			get { return _parentNode; }
			set { _parentNode = value; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			if (_lstChildren == null)
			{
				return null;
			}
			// Out-of-range indexes, negative ones included, yield null rather than throwing.
			if (0 <= nIndex && nIndex < _lstChildren.Count)
			{
				return _lstChildren[nIndex];
			}
			return null;
		}

		public bool HasChildren
		{
			get { return ChildCount != 0; }
		}

		public int ChildCount
		{
			get
			{
				if (_lstChildren == null)
				{
					return 0;
				}
				return _lstChildren.Count;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
		}

		/// <summary>
		/// Position of the given node among this row's children, or -1 when it is not one of them.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			if (_lstChildren == null)
			{
				return -1;
			}
			// A node of another ITreeTableNode type becomes null through the cast, is not found,
			// and so gives -1.
			return _lstChildren.IndexOf(node as MiscNode);
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_CRITERION: return _stCriterion;
				case COLIDX_VALUE: return _value;
				// Any column other than 0 or 1 shows the placeholder text.
				default: return "??";
			}
		}
		#endregion
		#endregion

		internal const int COLIDX_CRITERION = 0;
		internal const int COLIDX_VALUE = 1;


		private string _stCriterion;
		private object _value;
		private List<MiscNode> _lstChildren;
		private ITreeTableNode _parentNode;
		private MiscTableModel _model;
	}
}
