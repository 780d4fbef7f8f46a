/*
 * Represents one flat table row that pairs a language model node with its precomputed name and
 * path strings. GetValue maps column 0 to the name and column 1 to the path, and the tree members
 * report no parent and no children.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.BPStepIns
{
	class BPStepInsNode : ITreeTableNode, ILanguageModelNodeContainingNode
    {
        #region constants

        internal const int COLUMNINDEX_NAME = 0;
        internal const int COLUMNINDEX_PATH = 1;

        #endregion constants

        #region fields

        ILanguageModelNode m_oNode;
        string m_stName;
        string m_stPath;
        #endregion fields

        #region properties

        public ILanguageModelNode LanguageModelNode { get { return m_oNode; } }

        public string Name { get { return m_stName; } }
        public string Path { get { return m_stPath; } }

        #endregion properties

        #region constructors

        public BPStepInsNode(ILanguageModelNode node, string stName, string stPath)
        {
            m_oNode = node;
            m_stName = stName;
            m_stPath = stPath;
        }

        #endregion constructors

        #region methods

        #region ITreeTableNode Members

        /// <summary>
        /// Column indexes other than 0 and 1 yield the text "??" rather than an exception.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMNINDEX_NAME:
                    return m_stName;
                case COLUMNINDEX_PATH:
                    return m_stPath;
                default:
                    return "??";
            }
        }

        /// <summary>
        /// Rows never have children, so the tree view shows a flat list.
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Returns -1 for any argument because a row holds no children.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Reports every column as editable, yet SetValue below discards what it is given.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return true;
        }

        public void SetValue(int nColumnIndex, object value)
        {
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion ITreeTableNode Members

        #endregion methods
    }
}
