/*
 * Groups parameters under one category name as a node that cannot be edited, with an icon and the
 * name in column 0 and empty text in the other columns. Each appended child is reported to the
 * model as inserted at the end. SwapChildren reorders the list in place without telling the model,
 * and CompareTo orders nodes by name without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	class SectionNode : IParameterTreeNode, ITreeTableNode
	{
		/// <summary>
		/// Loaded once and shared by every section node, taken from an embedded icon resource.
		/// </summary>
		private static readonly Image s_image = Bitmap.FromHicon(APEnvironment.Engine.ResourceManager.GetIcon(typeof(SectionNode),
															"PELTELOR.ElreVia.CFCEditor.Resources.SectionSmall.ico").Handle);

		private ITreeTableNode _parent;
		private ITreeTableModel _model;

		private string _stName;

		private LList<IParameterTreeNode> _childNodes = new LList<IParameterTreeNode>();

		public SectionNode(ITreeTableModel model, ITreeTableNode parent, string stName)
		{
			_parent = parent;
			_stName = stName;
			_model = model;
		}

		public void AddChildNode(IParameterTreeNode childNode)
		{
			if (childNode == null)
				throw new ArgumentNullException("childNode");

			// The count read before Add is the new child's position, and that position goes into
			// the insert event.
			int index = _childNodes.Count; //end of list
			_childNodes.Add(childNode);

			_model.RaiseInserted(new TreeTableModelEventArgs(this, index, childNode));

		}
		public string Name
		{
			get { return _stName; }
		}

		#region ITreeTableNode Members

		public int ChildCount
		{
			get { return _childNodes.Count; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return _childNodes[nIndex];
		}

		public int GetIndex(ITreeTableNode node)
		{
			// An argument that is not an IParameterTreeNode turns into null, so IndexOf returns
			// -1.
			return _childNodes.IndexOf(node as IParameterTreeNode);
		}

		public object GetValue(int nColumnIndex)
		{
			if (nColumnIndex == 0)
				return new IconLabelTreeTableViewCellData(s_image, _stName);
			else
				return string.Empty;
		}

		public bool HasChildren
		{
			get { return _childNodes.Count > 0; }
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get { return _parent; }
		}

		public void SetValue(int nColumnIndex, object value)
		{
			throw new InvalidOperationException("This node is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			IParameterTreeNode swap = _childNodes[nIndex1];
			_childNodes[nIndex1] = _childNodes[nIndex2];
			_childNodes[nIndex2] = swap;
		}

		#endregion

		#region IParameterTreeNode Members

		/// <summary>
		/// sortColumn is ignored, so sections always sort by name. Against a parameter the section
		/// name is compared with that parameter's column-0 label, which must be
		/// IconLabelTreeTableViewCellData. Any other node type counts as equal.
		/// </summary>
		public int CompareTo(IParameterTreeNode otherNode, int sortColumn)
		{
			if (otherNode == null)
			{
				throw new ArgumentNullException("otherNode");
			}
			if (otherNode is SectionNode)
			{
				return string.Compare(this.Name, (otherNode as SectionNode).Name, true);
			}
			else if (otherNode is ParameterNode)
			{
				return string.Compare(Name, ((otherNode as ParameterNode).GetValue(0) as IconLabelTreeTableViewCellData).Label.ToString(), true);
			}
			return 0;
		}

		#endregion

		/// <summary>
		/// The child nodes of this parameter type node containing concrete parameters.
		/// </summary>
		/// <value>A collection of all child nodes attached to this node.</value>
		public IList<IParameterTreeNode> ChildNodes
		{
			get { return _childNodes; }
		}

		
	}
}
