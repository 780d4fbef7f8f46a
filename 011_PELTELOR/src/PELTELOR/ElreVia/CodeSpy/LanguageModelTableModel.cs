using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy {

    public class LanguageModelTableModel : AbstractTreeTableModel, IDisposable {

        #region Konstanten

        private const string PATH_DELIMITER = "/";

        #endregion

        #region Attribute
        /// <summary>
        /// This stays null until SetTreeTableView is called. GetExpandedNodes and ExpandNodes do
        /// nothing in that case, and the private helpers assume it is set.
        /// </summary>
        private CodeSpyTreeTableView _ttv;

        private bool disposedValue = false;

        #endregion

        #region Konstrukktor

        /// <summary>
        /// Der Konstruktor.
        /// </summary>
        /// <param name="codeSpyViewListener">Der Listener der Ansicht.</param>
        internal LanguageModelTableModel(ICodeSpyViewListener codeSpyViewListener) {

            //Spalten festlegen
            UnderlyingModel.AddColumn(string.Empty, HorizontalAlignment.Left, IconTreeTableViewRenderer.Renderer, TextBoxTreeTableViewEditor.TextBox, false);
        }

        #endregion

        #region Methoden
        /// <summary>
        /// Hier wird der TreeTableView an das Model geknüpft.
        /// </summary>
        /// <param name="owningTreeTableView">Der neue TreeTableView</param>
        internal void SetTreeTableView(CodeSpyTreeTableView owningTreeTableView) {
            this._ttv = owningTreeTableView;
        }

        /// <summary>
        /// Fügt dem Model einen Knoten hinzu.
        /// </summary>
        /// <param name="node">Der Knoten, der hinzugefügt werden soll.</param>
        internal void AddNode(LMPouSetsNode node) {
            this.UnderlyingModel.AddRootNode(node);
        }

        /// <summary>
        /// Sucht nach einem Node zu einem Baustein.
        /// </summary>
        /// <param name="lmPouSet">Der Baustein, zudem man den Node sucht.</param>
        /// <returns>Der gesuchte Nodeoder null</returns>
        internal LMPouSetNode FindNode(ILMPouSet lmPouSet) {
            LMPouSetNode node = null;
            int rootNodesCount = UnderlyingModel.Sentinel.ChildCount;
            //Das muss wohl leider rekursiv gemacht werden.
            bool gefunden = false;
            // The loop stops at the first root whose subtree holds a match. If no root matches,
            // node stays null from the last call, so the method returns null.
            for (int i = 0; !gefunden && i < rootNodesCount; i++) {
                ILanguageModelNode rootNode = UnderlyingModel.Sentinel.GetChild(i) as ILanguageModelNode;
                if (rootNode == null) {
                    continue;
                }
                node = FindNode(rootNode, lmPouSet);
                if (node == null) {
                    continue;
                }
                gefunden = true;
            }
            return node;
        }

        /// <summary>
        /// Sucht rekursiv nach einem Node zu einem Baustein.
        /// </summary>
        /// <param name="parentNode">Der Knoten, dessen Teilbaum durchsucht wird.</param>
        /// <param name="lmPouSet">Der Baustein, zudem man den Node sucht.</param>
        /// <returns>Der gesuchte Node oder null</returns>
        private LMPouSetNode FindNode(ILanguageModelNode parentNode, ILMPouSet lmPouSet) {
            // A node matches when its LMPouSet equals the one searched for, so the result depends
            // on how that type defines Equals. The first match in depth-first order is returned.
            LMPouSetNode node = parentNode as LMPouSetNode;
            if (node != null && node.LMPouSet.Equals(lmPouSet)) {
                return node;
            }

            // This resets node so that a mismatched LMPouSetNode is never returned when its
            // subtree has no match.
            node = null;
            // Only LMPouSetsNode is descended into. Children that sit under any other node type
            // are never searched.
            LMPouSetsNode parentNodeWithChildren = parentNode as LMPouSetsNode;
            if (parentNodeWithChildren != null) {
                int childrenCount = parentNodeWithChildren.ChildCount;
                bool found = false;
                for (int i = 0; !found && i < childrenCount; i++) {
                    ILanguageModelNode child = parentNodeWithChildren.GetChild(i) as ILanguageModelNode;
                    if (child == null) {
                        continue;
                    }
                    node = FindNode(child, lmPouSet);
                    if (node == null) {
                        continue;
                    }
                    found = true;
                }
            }

            return node;
        }

        /// <summary>
        /// Sammelt die Knoten eines Teilbaums, die expandiert sind.
        /// </summary>
        /// <param name="rootNode">Knoten, dessen Teilbaum durchsucht werden soll.</param>
        /// <param name="expandedRootNode">ExpandedNode, der die expandierten
        /// Unterknoten von rootNode aufnimmt.</param>
        private void CollectExpandedChildNodes(ITreeTableNode rootNode, ExpandedNode expandedRootNode) {
            if (rootNode.ChildCount > 0) {
                for (int i = 0; i < rootNode.ChildCount; i++) {
                    ITreeTableNode childNode = rootNode.GetChild(i);
                    TreeTableViewNode childViewNode = this._ttv.GetViewNode(childNode);
                    // Only open children are recorded and descended into, so the saved tree never
                    // holds a node below a closed one, even if that node is itself marked open.
                    if (childViewNode != null && childViewNode.Expanded == true) {
                        // The label is read from column 0, the only column the constructor adds. A
                        // null value there throws, and a label that contains the delimiter gives a
                        // path that can collide with a deeper one.
                        ExpandedNode expandedChildNode = new ExpandedNode(childNode.GetValue(0).ToString());
                        expandedRootNode.AddChild(expandedChildNode);
                        CollectExpandedChildNodes(childNode, expandedChildNode);
                    } //else it makes no sense to go on with a child node that is not expanded.
                } //no child nodes, stop.    
            }
        }

        /// <summary>
        /// Sammelt die expandierten Knoten eines Teilbaums.
        /// </summary>
        /// <param name="htNodePathsToExpand">Hashtable, in der Pfade der expandierten Knoten
        /// gesammelt werden.</param>
        /// <param name="expandedNode">ExpandedNode, dessen Teilbaum durchsucht werden soll.</param>
        /// <param name="stPathPrefix">Pfad des ExpandeNodes innerhalb des Teilbaums
        /// ausgehend von dem Rootknoten dieses Teilbaums.</param>
        private void CollectExpandedNodesPaths(Dictionary<string, object> htNodePathsToExpand, ExpandedNode expandedNode, string stPathPrefix) {
            string stNodePath = null;
            if (string.IsNullOrEmpty(stPathPrefix)) {
                stNodePath = expandedNode.NodeLabel;
            } else {
                // The child prefix is built without the empty-prefix check, so below a root it
                // starts with the delimiter: root "A" with child "B" gives "/A/B". ExpandNodes
                // builds its prefixes the same way, so both sides must change together or no path
                // below the roots will ever match.
                stNodePath = string.Format("{0}{1}{2}", stPathPrefix, LanguageModelTableModel.PATH_DELIMITER, expandedNode.NodeLabel);
            }
            // A duplicate key is stored only once, so two sibling branches with the same label,
            // or two roots with the same label passed in together, share one path.
            htNodePathsToExpand[stNodePath] = null;
            stPathPrefix = string.Format("{0}{1}{2}", stPathPrefix, LanguageModelTableModel.PATH_DELIMITER, expandedNode.NodeLabel);
            for (int i = 0; i < expandedNode.ChildCount; i++) {
                ExpandedNode childNode = expandedNode.GetChild(i);
                if (childNode != null) {
                    CollectExpandedNodesPaths(htNodePathsToExpand, childNode, stPathPrefix);
                }
            }
        }

        /// <summary>
        /// Expandiert Knoten eines Teilbaums.
        /// </summary>
        /// <param name="htNodePathsToExpand">Hashtable der Pfade der zu expandierenden Knoten.</param>
        /// <param name="node">Knoten, dessen Teilbaum expandiert werden soll.</param>
        /// <param name="stPathPrefix">Pfad zu node ausgehend von dem Rootknoten des
        /// Teilbaums.</param>
        private void ExpandNodes(Dictionary<string, object> htNodePathsToExpand, ITreeTableNode node, string stPathPrefix) {
            string stNodePath = null;
            string stNodeLabel = node.GetValue(0).ToString();
            if (string.IsNullOrEmpty(stPathPrefix)) {
                stNodePath = stNodeLabel;
            } else {
                stNodePath = string.Format("{0}{1}{2}", stPathPrefix, LanguageModelTableModel.PATH_DELIMITER, stNodeLabel);
            }
            // Matching is by label path only, not by node identity, so after a refresh a different
            // node that carries the same labels is reopened. A node whose path is not in the set
            // is skipped along with its whole subtree, because a child can only be shown when its
            // parent is open.
            if (htNodePathsToExpand.ContainsKey(stNodePath)) {
                TreeTableViewNode viewNode = this._ttv.GetViewNode(node);
                if (viewNode != null) {
                    viewNode.Expand();
                }
                stPathPrefix = string.Format("{0}{1}{2}", stPathPrefix, LanguageModelTableModel.PATH_DELIMITER, stNodeLabel);
                for (int i = 0; i < node.ChildCount; i++) {
                    ITreeTableNode childNode = node.GetChild(i);
                    if (childNode != null) {
                        ExpandNodes(htNodePathsToExpand, childNode, stPathPrefix);
                    }
                }
            }
        }

        /// <summary>
        /// Sucht rekursiv nach expandierten Knoten.
        /// </summary>
        /// <returns>ExpandedNode[] der expandierten Knoten.</returns>
        internal ExpandedNode[] GetExpandedNodes() {
            List<ExpandedNode> rootNodesToExpand = new List<ExpandedNode>();
            // Without an attached view nothing can be open, so an empty array is returned instead
            // of throwing.
            if (this._ttv != null) {
                int childNodesCount = this.Sentinel.ChildCount;
                for (int i = 0; i < childNodesCount; i++) {
                    ITreeTableNode rootNode = this.Sentinel.GetChild(i);
                    TreeTableViewNode viewNode = this._ttv.GetViewNode(rootNode);
                    if (viewNode != null && viewNode.Expanded == true) {
                        ExpandedNode expandedRootNode = new ExpandedNode(rootNode.GetValue(0).ToString());
                        rootNodesToExpand.Add(expandedRootNode);
                        CollectExpandedChildNodes(rootNode, expandedRootNode);
                    }
                }
            }
            return rootNodesToExpand.ToArray();
        }

        /// <summary>
        /// Expandiert Knoten.
        /// </summary>
        /// <param name="rootNodesToExpand">ICollection der zu expandierenden Knoten.</param>
        internal void ExpandNodes(ICollection<ExpandedNode> rootNodesToExpand) {
            // The paths are all collected before the view is touched.
            if (this._ttv != null && rootNodesToExpand != null) {
                Dictionary<string, object> htNodePathsToExpand = new Dictionary<string, object>();
                foreach (ExpandedNode expandedNode in rootNodesToExpand) {
                    CollectExpandedNodesPaths(htNodePathsToExpand, expandedNode, string.Empty);
                }
                try {
                    // Updates and layout are suspended while many nodes expand at once. The
                    // finally block resumes both, even if an exception occurs, so the view never
                    // stays frozen.
                    this._ttv.BeginUpdate();
                    this._ttv.SuspendLayout();
                    int childNodesCount = this.Sentinel.ChildCount;
                    for (int i = 0; i < childNodesCount; i++) {
                        ITreeTableNode rootNode = this.Sentinel.GetChild(i);
                        ExpandNodes(htNodePathsToExpand, rootNode, string.Empty);
                    }
                } finally {
                    this._ttv.ResumeLayout();
                    this._ttv.EndUpdate();
                }
            }
        }

        #region IDispose-Pattern

        /// <summary>
        /// KEIN REFERENZPARAMETER!
        /// Implementierungshinweise siehe MSDN
        /// </summary>
        /// <param name="disposing">True, wenn managed und unmanaged resourcen freigegeben werden sollen,
        /// false wenn nur unmanaged resourcen freigabe.</param>
        protected virtual void Dispose(bool disposing) {

            if (!disposedValue) {
                if (disposing) {
                    //Dispose managed state (managed objects).
                    this.UnderlyingModel.ClearRootNodes();
                    if (this._ttv != null) {
                        this._ttv.Dispose();
                    }
                }
                //Free your own state (unmanaged objects).
                //Set large fields to null.
                this._ttv = null;
                // This flag makes repeated Dispose calls do nothing.
                disposedValue = true;
            }
        }


        /// <summary>
        /// Bitte nichts verändern.
        /// Mehr unter http://www.codeproject.com/cs/design/dispose_pattern.asp
        /// </summary>
        public void Dispose() {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion

        #endregion
    }

}
