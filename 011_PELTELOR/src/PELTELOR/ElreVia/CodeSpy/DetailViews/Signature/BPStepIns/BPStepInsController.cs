/*
 * Builds a two-column table of display name and parent path from the node collection given at
 * construction, hands it to the model listener once, then reacts to view events. NodeSelected
 * stores the chosen node and sets the enabled state, OpenSignature forwards the stored node to the
 * code spy controller, and Sort re-sorts the same model.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.CodeSpy.Common;
using System.Linq;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.BPStepIns
{
	class BPStepInsController : AbstractCodeSpyController, IBPStepInsViewListener
    {
        #region fields
        /// <summary>
        /// Holds the last non-null node given to NodeSelected; it stays null until the first such
        /// call.
        /// </summary>
        ILanguageModelNode m_oSelectedNode = null;
        ICodeSpyViewListener m_oCodeSpyController = null;
        BPStepInsModel m_oResultModel;
        IBPStepInsModelListener m_oBPStepInsModelListener;
        ICollection<ILanguageModelNode> m_oBPStepInsList;
        /// <summary>
        /// Flipped before every sort, so the first Sort call sorts descending.
        /// </summary>
        bool m_bSortAscending = true;
        #endregion fields

        #region constructors

        internal BPStepInsController(ICodeSpyViewListener codeSpyController, IBPStepInsModelListener bpStepInsModelListener, ICollection<ILanguageModelNode> bpStepInsList)
        {
            m_oCodeSpyController = codeSpyController;
            m_oBPStepInsModelListener = bpStepInsModelListener;
            m_oBPStepInsList = new List<ILanguageModelNode>();
            m_oBPStepInsList = bpStepInsList;
            // Runs last because it reads the list and the listener assigned above.
            initialize();
        }

        #endregion constructors

        #region methods

        private void initialize()
        {
            m_oResultModel = new BPStepInsModel();

            for (int i = 0; i < m_oBPStepInsList.Count; i++)
            {
                ILanguageModelNode node = m_oBPStepInsList.ElementAt(i);
                string stName = m_oBPStepInsList.ElementAt(i).DisplayName;
                string stPath = string.Empty;

                if (m_oBPStepInsList.ElementAt(i).Parent == null)
                    stPath = m_oBPStepInsList.ElementAt(i).CompletePath;
                else
                {
                    stPath = m_oBPStepInsList.ElementAt(i).CompletePath;
                    // Cuts the name's length off the end of the full path: for "A.B.Foo" and
                    // "Foo", 7 - 3 = 4 leaves "A.B.". A node without a parent keeps its full path.
                    stPath = m_oBPStepInsList.ElementAt(i).CompletePath.Remove(stPath.Length - stName.Length, stName.Length);
                }
                m_oResultModel.AddNode(new BPStepInsNode(node, stName, stPath));
            }
            m_oBPStepInsModelListener.SetTableModel(m_oResultModel);
        }

        #endregion methods

        #region IBPStepInsViewListener Member

        public void NodeSelected(ILanguageModelNode node)
        {
            bool bEnabled = false;
            if (node != null)
            {
                bEnabled = true;
                m_oSelectedNode = node;
            }
            // A null selection disables the view but keeps the earlier stored node.
            m_oBPStepInsModelListener.SetEnabled(bEnabled);
        }

        public void OpenSignature()
        {
            m_oCodeSpyController.ShowDetails(m_oSelectedNode, true);
        }

        public void Sort(int iColumn)
        {
            // The direction flips on every call, whichever column is passed.
            m_bSortAscending = !m_bSortAscending;
            m_oResultModel.SortByColumn(iColumn, m_bSortAscending);
        }

        #endregion IBPStepInsViewListener Member
    }
}
