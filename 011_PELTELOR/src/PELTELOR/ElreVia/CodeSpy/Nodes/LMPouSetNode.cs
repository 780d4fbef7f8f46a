/*
 * Shows one POU set (application, library, pool or internal) as a node in a language-model tree
 * table. Children are added through AddChildNode, which also makes this node their parent, and
 * Sort can reorder them. FindNode searches the subtree depth-first for the signature node whose
 * signature Id matches. The set type picks the icon and decides whether a details view can open.
 * The view kind comes from a parent LMPouSetsNode, and CompletePath joins the parent paths with
 * slashes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.DetailViews;
using PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet;
using PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.CodeSpy.Nodes
{
	public class LMPouSetNode : AbstractLanguageModelNode, ILanguageModelNode, ITreeTableNode, ILanguageModelNodeContainingNode
	{
		string _stName;
		/// <summary>
		/// Drives both the icon chosen in GetIcon and whether CreateAndPopulateView opens a view at
		/// all.
		/// </summary>
		ELMPouSetType _ePOUType;
		/// <summary>
		/// Stays null until the first child is added; every accessor below treats null as having no
		/// children.
		/// </summary>
		List<ILanguageModelNode> _lstChildren;

		ITreeTableNode _parentNode;
		AbstractTreeTableModel _model;

		internal LMPouSetNode(ILMPouSet lmPouSet, string stName, ELMPouSetType ePOUType, ITreeTableNode parentNode, AbstractTreeTableModel model) : base(lmPouSet)
		{
			_parentNode = parentNode;
			_ePOUType = ePOUType;
			_stName = stName;
			_model = model;
		}

		/// <summary>
		/// Creates the list on first use, appends the child and sets its Parent to this node, so
		/// walking up from the child leads back here.
		/// </summary>
		internal void AddChildNode(ILanguageModelNode child)
		{
			if (_lstChildren == null)
			{
				_lstChildren = new List<ILanguageModelNode>();
			}
			_lstChildren.Add(child);
			child.Parent = this;
		}

		internal void Sort()
		{
			if (_lstChildren != null)
			{
				_lstChildren.Sort(new LanguageModelNodeComparer());
			}
		}

		/// <summary>
		/// Searches each child's subtree in order and returns the first match, or null. This node
		/// itself is never compared, because only SignatureNode instances are checked against the
		/// Id. Children that are not ILanguageModelNode are skipped.
		/// </summary>
		internal SignatureNode FindNode(ISignature signature)
		{
			int count = this.ChildCount;
			bool bFound = false;
			int i = 0;
			SignatureNode foundNode = null;
			while (!bFound && i < count)
			{
				ILanguageModelNode node = this.GetChild(i) as ILanguageModelNode;
				if (node == null)
				{
					i++;
					continue;
				}
				foundNode = FindNode(node, signature);
				if (foundNode == null)
				{
					i++;
					continue;
				}
				bFound = true;
			}
			return foundNode;
		}

		/// <summary>
		/// Pre-order search: a SignatureNode is checked first by signature Id, then each child
		/// subtree in turn, and the loop stops at the first hit. Example: with children A and B
		/// where only a grandchild of B matches, A's subtree returns null, i moves to 1, and B's
		/// recursion returns that grandchild.
		/// </summary>
		SignatureNode FindNode(ILanguageModelNode parentNode, ISignature signature)
		{
			// A null signature matches nothing, so every branch returns null at once.
			if (signature == null)
			{
				return null;
			}
			SignatureNode sigNode = parentNode as SignatureNode;
			if (sigNode != null)
			{
				if (sigNode.Signature.Id.Equals(signature.Id))
				{
					return sigNode;
				}
			}
			int count = parentNode.ChildCount;
			bool bFound = false;
			int i = 0;
			SignatureNode foundNode = null;
			while (!bFound && i < count)
			{
				ILanguageModelNode node = parentNode.GetChild(i) as ILanguageModelNode; 
				if (node == null)
				{
					i++;
					continue;
				}
				foundNode = FindNode(node, signature);
				if (foundNode == null)
				{
					i++;
					continue;
				}
				bFound = true;
			}
			return foundNode;
		}

		#region Implementation of ILanguageModelNode

		public Icon GetIcon()
		{
			Icon icon = null;
			switch (_ePOUType)
			{
				case ELMPouSetType.Application:
					icon = Utils.GetIcon(Utils.ICON_APPLICATION);
					break;
				case ELMPouSetType.Internal:
					icon = Utils.GetIcon(Utils.ICON_PREDEFINED);
					break;
				case ELMPouSetType.Library:
					icon = Utils.GetIcon(Utils.ICON_LIBRARY);
					break;
				case ELMPouSetType.Pool:
					icon = Utils.GetIcon(Utils.ICON_POOL);
					break;
				// Set types not listed above fall back to the empty icon.
				default:
					icon = Utils.GetIcon(Utils.ICON_EMPTY);
					break;
			}
			return icon;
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
				// With no parent, or a parent that is not a language-model node, the name alone is
				// the path. Example: parent path "[Libraries]" and name "Std" give
				// "[Libraries]/Std".
				ILanguageModelNode parentNode = _parentNode as ILanguageModelNode;
				if (parentNode == null)
				{
					return this.DisplayName;
				}
				return string.Format("{0}/{1}", parentNode.CompletePath, this.DisplayName);
			}
		}

		public virtual IView CreateAndPopulateView(IDetailsViewPopulator populator)
		{
			IView view = null;
			// Internal sets and any other type get no view, and the method returns null for them.
			if (_ePOUType == ELMPouSetType.Library ||
				_ePOUType == ELMPouSetType.Application ||
				_ePOUType == ELMPouSetType.Pool)
			{
				Guid guidView = LMCompiledApplicationSetDetailsFactory.TypeGuid;
				// Precompile sets get their own details view, and every other set uses the
				// compiled application set view.
				if (_lmPouSet is ILMPreCompileSet)
				{
					guidView = LMPreCompileSetDetailsFactory.TypeGuid;
				}
				ELMPouSetsType eLMPouSetsType = ELMPouSetsType.Undefined;
				// The kind comes from the parent grouping node and stays Undefined without an
				// LMPouSetsNode parent.
				LMPouSetsNode node = this.Parent as LMPouSetsNode;
				if (node != null)
				{
					eLMPouSetsType = node.KindOf;
				}

				view = APEnvironment.Engine.Frame.OpenView(guidView, this.CompletePath);
				ILMPouSetDetailsView detailsView = view as ILMPouSetDetailsView;
				// Assigned before Populate runs, so the view already carries its kind while it is
				// filled.
				detailsView.KindOf = eLMPouSetsType;
				populator.Populate(this, detailsView);
				detailsView.SetCaptionAndDescription(DisplayName, CompletePath);
			}
			return view;
		}

		public override FontStyle GetFontStyle()
		{
			// Source libraries are drawn bold. The cast gives null when the set is not a
			// precompile set.
			if (Utils.IsSourceLibrary(_lmPouSet as ILMPreCompileSet))
			{
				return FontStyle.Bold;
			}
			return base.GetFontStyle();
		}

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

		public override ITreeTableNode Parent
		{
			get
			{
				return _parentNode;
			}
			set
			{
				_parentNode = value;
			}
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			if(_lstChildren == null)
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
			if (_lstChildren == null)
			{
				return -1;
			}
			return _lstChildren.IndexOf((node as ILanguageModelNode));
		}

		public object GetValue(int nColumnIndex)
		{
			// Only column 0 exists and holds the name; any other index throws.
			if (nColumnIndex == 0)
			{
				return _stName;
			}
			throw new System.ArgumentOutOfRangeException("nColumnIndex Aggregated");
		}

		/// <summary>
		/// The node is read-only in the table: no column is editable, and value or child-order
		/// changes are ignored.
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
