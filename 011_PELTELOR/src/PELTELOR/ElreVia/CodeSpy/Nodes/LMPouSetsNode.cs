/*
 * Provides a top-level grouping node of the language-model tree, which holds POU set nodes under
 * one bracketed heading of a given ELMPouSetsType. It always acts as a root: Parent reads as null
 * and ignores assignments, and CompletePath wraps the name in brackets, so "Libraries" becomes
 * "[Libraries]". Child POU set nodes read KindOf from it to choose the kind for their details
 * view.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CodeSpy.Nodes
{
	public class LMPouSetsNode : AbstractLanguageModelNode, ILanguageModelNode, ITreeTableNode, ILanguageModelNodeContainingNode
	{
		string							_stName;
		List<ILanguageModelNode>		_lstChildren;
		LanguageModelTableModel			_model;
		/// <summary>
		/// Exposed through KindOf; LMPouSetNode.CreateAndPopulateView passes it on to the details
		/// view it opens.
		/// </summary>
		ELMPouSetsType					_eLMPouSetsType;

		internal LMPouSetsNode(ELMPouSetsType eLMPouSetsType,string stName,LanguageModelTableModel model,ILMPouSet lmPouSet)
			:base(lmPouSet)
		{
			_eLMPouSetsType = eLMPouSetsType;
			_stName = stName;
			_model = model;
		}

		/// <summary>
		/// Creates the child list on first use and appends; the child's Parent is left as the
		/// caller set it.
		/// </summary>
		internal void AddChild(ILanguageModelNode child)
		{
			if (_lstChildren == null)
			{
				_lstChildren = new List<ILanguageModelNode>();
			}
			_lstChildren.Add(child);
		}

		#region Implementation of ILanguageModelNode

		public override ELMPouSetsType KindOf
		{
			get { return _eLMPouSetsType; }
		}

		public Icon GetIcon()
		{
			return Utils.GetIcon(Utils.ICON_LMPOUSETS);
		}

		public string DisplayName
		{
			get
			{
				return _stName;
			}
		}

		public string CompletePath
		{
			get
			{
				return string.Format("[{0}]", DisplayName);
			}
		}

		/// <summary>
		/// Grouping nodes offer no details view, which matches CanDisplayDetails returning false.
		/// </summary>
		public IView CreateAndPopulateView(IDetailsViewPopulator populator)
		{
			return null;
		}
		public override ITreeTableNode Parent
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		public bool CanDisplayDetails { get { return false; } }

		#endregion

		#region Implementation of ITreeTableNode

		public ILanguageModelNode LanguageModelNode
		{
			get { return this; }
		}

		public bool HasChildren
		{
			get
			{
				return (0 < this.ChildCount);
			}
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

		public ITreeTableNode GetChild(int nIndex)
		{
			if (_lstChildren == null)
			{
				return null;
			}
			if (0 <= nIndex && nIndex < _lstChildren.Count)
			{
				return _lstChildren[nIndex];
			}
			return null;
		}

		public int GetIndex(ITreeTableNode node)
		{
			// Position of the given node among this node's children, or -1 when it is not one of them.
			if (_lstChildren == null)
			{
				return -1;
			}
			return _lstChildren.IndexOf(node as ILanguageModelNode);
		}

		/// <summary>
		/// Only column 0 exists and holds the name; other indices throw.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
			{
				return _stName;
			}
			throw new System.ArgumentOutOfRangeException("nColumnIndex Aggregated");
		}

		/// <summary>
		/// Read-only in the table: no column is editable, and value and child-order changes are
		/// ignored.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			return;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			return;
		}

		#endregion
	}
}
