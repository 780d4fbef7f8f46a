/*
 * Keeps an ordered list of EditorInfo entries behind range checks, so an out-of-range index never
 * throws: reads return null and writes or removals are ignored.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.Redundancy
{

    internal class EditorList : IEnumerable
    {
        #region Properties

        internal EditorInfo this[int nIndex]
        {
            get
            {
                // The valid range is 0 to Count - 1. With 3 entries, index 3 or -1 returns null,
                // so callers must check for null.
                if (nIndex > -1 && nIndex < m_alEditors.Count)
                {
                    return m_alEditors[nIndex];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // An out-of-range write is dropped without error, so the indexer never grows the
                // list; AddEditor appends instead.
                if (nIndex > -1 && nIndex < m_alEditors.Count)
                {
                    m_alEditors[nIndex] = value;
                }
            }
        }

        #endregion

        #region Methods

        internal void AddEditor(EditorInfo editorInfo)
        {
            m_alEditors.Add(editorInfo);
        }

        internal int Count
        {
            get { return m_alEditors.Count; }
        }

        internal void RemoveAt(int nIndex)
        {
            // An out-of-range index is ignored, so Count stays unchanged.
            if (nIndex > -1 && nIndex < m_alEditors.Count)
            {
                m_alEditors.RemoveAt(nIndex);
            }
        }

        internal void Clear()
        {
            m_alEditors.Clear();
        }

        internal int IndexOf(EditorInfo editorInfo)
        {
            return m_alEditors.IndexOf(editorInfo);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            // The enumerator is non-generic, so foreach yields object items that callers must cast
            // to EditorInfo.
            return m_alEditors.GetEnumerator();
        }
        #endregion

        #region Members

        private LList<EditorInfo> m_alEditors = new LList<EditorInfo>();

        #endregion
    }
}
