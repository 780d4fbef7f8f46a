/*
 * Drives the signature search dialog: it searches the language-model trees below the start nodes
 * for display names that contain the search text and shows the matches in a FindResultModel. Each
 * Search builds a new model, walks every start node depth-first, sets the highlight filter, sorts
 * by the name column, hands the model to the view and reports the match count. The view reports
 * the current row through NodeSelected, which enables the open command, and OpenSignature then
 * shows that node's details through the CodeSpy controller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.CodeSpy;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CodeSpy.CodeSpy.DetailViews.Signature;
using PELTELOR.ElreVia.CodeSpy.Common;
using System.Collections;

namespace PELTELOR.ElreVia.CodeSpy.FindSignature
{
  /// <summary>
  /// Controller-Klasse der CodeSpy-Signatursuche.
  /// </summary>
  internal class FindSignatureController : AbstractCodeSpyController, IFindSignatureViewListener
  {
    private IFindSignatureModelListener _findSignatureModelListener;
    private ICodeSpyViewListener _codeSpyController;

    /// <summary>
    /// A private copy of the start nodes, so later changes to the caller's collection do not affect
    /// searches.
    /// </summary>
    private ICollection<ILanguageModelNode> _searchStartNodes;
    private ILanguageModelNode _selectedNode = null;
	private FindResultModel _resultModel;
	/// <summary>
	/// Sort direction used when a new search result is sorted; Sort flips it.
	/// </summary>
	private bool _bSortAscending = true;

    #region constructors

    public FindSignatureController(
    IFindSignatureModelListener findSignatureModelListener,
    ICodeSpyViewListener codeSpyController,
    ICollection<ILanguageModelNode> searchStartNodes, string stInitialString)
    {
      _codeSpyController = codeSpyController;

      Initialize(findSignatureModelListener, searchStartNodes);

      // A non-empty initial string is shown and searched at once; otherwise the table starts empty
      // with a count of 0.
      if (stInitialString != string.Empty)
      {
				findSignatureModelListener.ShowInitialString(stInitialString);
        findSignatureModelListener.SetFocus(EEditorPosition.SearchString);
        Search(stInitialString);
      }
      else
      {
        findSignatureModelListener.SetFocus(EEditorPosition.SearchString);
        findSignatureModelListener.ShowCountMatches(0);
      }
    }
    #endregion

    #region Initialize and release

    private void Initialize(
      IFindSignatureModelListener findSignatureModelListener, ICollection<PELTELOR.ElreVia.CodeSpy.Nodes.ILanguageModelNode> searchStartNodes)
    {
      _findSignatureModelListener = findSignatureModelListener;
      _searchStartNodes = new List<ILanguageModelNode>(searchStartNodes);
      _resultModel = new FindResultModel();
      _findSignatureModelListener.SetTableModel(_resultModel);
      // The open command stays disabled until NodeSelected receives a node.
      _findSignatureModelListener.SetEnabled(EEditorPosition.OpenSignature, false, false);
    }

    #endregion

    #region IFindSignatureViewListener Members

    public void Search(string stStringToSearch)
    {
      // Each search gets a fresh model, so earlier matches never remain.
      _resultModel = new FindResultModel();
      foreach (ILanguageModelNode node in _searchStartNodes)
      {
        Search(stStringToSearch, node);
        ApplyFilter(stStringToSearch);
      }
			SortByLastSetting(0);
      _findSignatureModelListener.SetTableModel(_resultModel);
      // Sentinel.ChildCount is read as the number of matching rows.
      _findSignatureModelListener.ShowCountMatches(_resultModel.Sentinel.ChildCount);
    }

    public void ClearTable()
    {
      _resultModel = new FindResultModel();
      _findSignatureModelListener.SetTableModel(_resultModel);
      _findSignatureModelListener.ShowCountMatches(_resultModel.Sentinel.ChildCount);
    }

    public void NodeSelected(PELTELOR.ElreVia.CodeSpy.Nodes.ILanguageModelNode node)
    {
      bool bNodeSelectedEnabled = false;
      bool bDetailViewsDisabled = false;

      // A null selection disables the command but keeps the previous _selectedNode.
      if (node == null)
      {
        bNodeSelectedEnabled = false;
      }
      else
      {
        bNodeSelectedEnabled = true;
        _selectedNode = node;
        // This flag is true when the node cannot display details, and the view receives it
        // together with the enabled state.
        bDetailViewsDisabled = !node.CanDisplayDetails;
      }
      _findSignatureModelListener.SetEnabled(EEditorPosition.OpenSignature, bNodeSelectedEnabled, bDetailViewsDisabled);
    }

    public void OpenSignature()
    {
      _codeSpyController.ShowDetails(_selectedNode, true);
    }

    #endregion

    /// <summary>
    /// Matching is a case-insensitive substring search on DisplayName, so an empty search string
    /// matches every node. Example: "foo" matches "MyFooBar". Children that are not
    /// ILanguageModelNode become null and are skipped along with their subtrees.
    /// </summary>
    private void Search(string stStringToSearch, ILanguageModelNode Node)
    {
      if (Node != null)
      {
        string NodeName = Node.DisplayName.ToLowerInvariant();
        string stSearch = stStringToSearch.ToLowerInvariant();

        if (NodeName.Contains(stSearch))
        {
			_resultModel.AddNode(new FindResultSignatureNode(Node, Node.DisplayName, Node.CompletePath));
        }

        if (Node.HasChildren)
        {
          for (int i = 0; i < Node.ChildCount; i++)
          {
            Search(stStringToSearch, Node.GetChild(i) as ILanguageModelNode);
          }
        }
      }
    }

		public void ApplyFilter(string stFilter)
		{
			_resultModel.ApplyFilter(stFilter);
		}


		private void SortByLastSetting(int iWhichColumn)
		{
			_resultModel.SortByColumn(iWhichColumn, _bSortAscending);
		}

		/// <summary>
		/// Only the flag is flipped; SortByColumn is called without it, so the new direction takes
		/// effect when the next Search sorts its results.
		/// </summary>
		public void Sort(int iWhichColumn)
		{
			_bSortAscending = !_bSortAscending;
			_resultModel.SortByColumn(iWhichColumn);
		}
	}
}
