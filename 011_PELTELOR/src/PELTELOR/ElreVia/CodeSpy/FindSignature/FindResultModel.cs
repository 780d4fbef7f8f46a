/*
 * Holds the table side of the signature search: a sortable two-column model of name and path, the
 * read-only leaf rows it contains, and a comparer for step-in nodes. AddNode adds one row per
 * match. ApplyFilter only passes the search term to the name column's renderer, which highlights
 * the term; it hides no rows. Sorting goes through GetComparer, which hands the base class a
 * SignatureComparer for the chosen column.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.CodeSpy.CodeSpy.DetailViews.Signature;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.BPStepIns;
using PELTELOR.ElreVia.Utilities;
using System.IO;

namespace PELTELOR.ElreVia.CodeSpy.FindSignature
{
	#region class BPComparer

	/// <summary>
	/// Orders BPStepInsNode rows by name or by path using string.CompareTo; a sort by name falls
	/// back to the path when two names tie.
	/// </summary>
	class BPComparer : System.Collections.IComparer
	{

		private BPComparer _comparer2ndLevel;
		private int _iColumn = -1;
		private bool _bAscending = true;

		internal BPComparer(int iColumnIndex, bool bAscending)
		{
			_iColumn = iColumnIndex;
			_bAscending = bAscending;

			if (iColumnIndex == BPStepInsNode.COLUMNINDEX_NAME)
			{
				// The tie-breaker sorts in the same direction as the main sort. Example: sorting
				// descending by name, with two rows both named "Foo" and paths "A" and "B", the
				// names compare as 0, so the path comparer, also descending, puts "B" before "A".
				_comparer2ndLevel = new BPComparer(BPStepInsNode.COLUMNINDEX_PATH, bAscending);
			}
		}

		#region IComparer Members

		public int Compare(object o1, object o2)
		{
			int iRet = 0;

			// The same reference counts as equal without a cast; any other object must be a
			// BPStepInsNode, or the cast throws.
			if (o1 == o2)
			{
				return 0;
			}

			BPStepInsNode BPNode1 = ((BPStepInsNode)o1);
			BPStepInsNode BPNode2 = ((BPStepInsNode)o2);

			string stValue1 = string.Empty;
			string stValue2 = string.Empty;

            string stNumber1 = string.Empty;
            string stNumber2 = string.Empty;

			switch (_iColumn)
			{
				case BPStepInsNode.COLUMNINDEX_NAME:
					// Name:
					string Name1 = BPNode1.Name;
					stValue2 = BPNode2.Name;
					iRet = Name1.CompareTo(stValue2);
					break;

				case BPStepInsNode.COLUMNINDEX_PATH:
					// path: 
					string Path1 = BPNode1.Path;
					stValue2 = BPNode2.Path;
					iRet = Path1.CompareTo(stValue2);
					break;

				default:
					// An unsupported column is only detected here, on the first comparison, and
					// not in the constructor.
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}

			// The direction is applied before the tie-breaker, which carries its own direction.
			if (!_bAscending)
			{
				iRet = -iRet;
			}

			if (iRet == 0 && _comparer2ndLevel != null)
			{
				iRet = _comparer2ndLevel.Compare(o1, o2);
			}

			return iRet;
		}
		#endregion
	}
	#endregion

	#region FindResultModel

	public class FindResultModel : PELTELOR.ElreVia.CodeSpy.Common.AbstractSortableExportableTableModel
	{
		/// <summary>
		/// This model's own renderer instance for the name column, so the filter set on it belongs
		/// to this model alone.
		/// </summary>
		private SignatureNodeRenderer _renderer;
		/// <summary>
		/// Every node passed to AddNode, in the order added.
		/// </summary>
		private LList<FindResultSignatureNode> _allResultNodes = new LList<FindResultSignatureNode>();

		internal FindResultModel()
			: base(2)
		{
			_renderer = new SignatureNodeRenderer();
			// The name column is added first and the path column second, matching
			// FindResultSignatureNode's column constants 0 and 1 used by GetValue.
			UnderlyingModel.AddColumn(Strings.FindSignatureName, HorizontalAlignment.Left,
				(ITreeTableViewRenderer)_renderer, TextBoxTreeTableViewEditor.TextBox, false);
			UnderlyingModel.AddColumn(Strings.FindSignaturePath, HorizontalAlignment.Left,
				LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}

		internal void AddNode(FindResultSignatureNode node)
		{
			UnderlyingModel.AddRootNode(node);
			_allResultNodes.Add(node);
		}

		/// <summary>
		/// Only changes what the renderer highlights; the rows and their count stay the same.
		/// </summary>
		internal void ApplyFilter(string stFilter)
		{
			_renderer.Filter = stFilter;
		}

		internal override void ExportColumnTitles(StreamWriter sw, string stDelimiter)
		{
			// Writes two delimiter-terminated titles, each followed by the delimiter, so with
			// ";" the result is "A;B;".
			string stValue = string.Empty;

			stValue += Strings.FindSignatureName;
			stValue += stDelimiter;
			stValue += Strings.FindSignaturePath;
			stValue += stDelimiter;

			sw.Write(stValue);
		}

		/// <summary>
		/// A sort by path breaks ties by name in ascending order; a sort by name has no
		/// tie-breaker.
		/// </summary>
		internal override System.Collections.IComparer GetComparer(int iSortByWhichColumn, bool bAscending)
		{
			return new SignatureComparer(iSortByWhichColumn, bAscending);
		}
	}

	#endregion

	#region class FindResultSignatureNode

	/// <summary>
	/// A leaf row of the find result table that holds a matching language-model node with its
	/// display name and path. It has no parent or children and ignores edits.
	/// </summary>
	class FindResultSignatureNode : ITreeTableNode
	{
		internal const int COLUMNINDEX_NAME = 0;
		internal const int COLUMNINDEX_PATH = 1;

		private PELTELOR.ElreVia.CodeSpy.Nodes.ILanguageModelNode _node;
		private string _stName;
		private string _stPath;

		public FindResultSignatureNode(
			PELTELOR.ElreVia.CodeSpy.Nodes.ILanguageModelNode node,
			string stName,
			string stPath)
		{
			_node = node;
			_stName = stName;
			_stPath = stPath;
		}

		public string Name
		{
			get { return _stName; }
		}

		public string Path
		{
			get { return _stPath; }
		}

		public PELTELOR.ElreVia.CodeSpy.Nodes.ILanguageModelNode LanguageModelNode
		{
			get { return _node; }
		}

		#region ITreeTableNode

		/// <summary>
		/// Column indexes other than name and path yield "??" instead of throwing.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMNINDEX_NAME: return _stName;
				case COLUMNINDEX_PATH: return _stPath;

				default: return "??";
			};
		}



		public int ChildCount
		{
			get { return 0; }
		}

		public bool HasChildren
		{
			get { return false; }
		}

		public ITreeTableNode Parent
		{
			get { return null; }
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}


		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		#endregion

		#region bool IsEditable(int nColumnIndex)
		/// <summary>
		/// Ermittelt ob die Zelle dieses Knotens an der angegebenen Stelle (
		/// <paramref name="nColumnIndex"/>) editierbar ist, d.h. ob sie durch
		/// dieses Modell gesetzt werden kann.
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		#endregion

		/// <summary>
		/// Left empty because IsEditable reports every column as read-only.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
		}

		/// <summary>
		/// Nothing to swap, since the row never has children.
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
	}

	#endregion
}
