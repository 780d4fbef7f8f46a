using System;
using System.Collections;
using PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.Comparer
{
    /// <summary>
    /// Compares two objects of LibraryNode.
    /// </summary>
    internal class LibraryComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Tie-breaker on title, always ascending, so equal versions or companies still come out in
        /// a stable name order whichever direction the main column uses.
        /// </summary>
        LibraryComparer _comparer2ndLevel = null;
        int _iColumn = -1;
        bool _bAscending = true;


        /// <summary>
        /// Constructor.
        /// </summary>
        internal LibraryComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
            switch (iColumnIndex)
            {         
                case LibraryNode.COLIDX_VERSION:
                    // Version and company sorts fall back to title; a title sort has no second
                    // level, so equal titles compare as 0.
                    _comparer2ndLevel = new LibraryComparer(LibraryNode.COLIDX_TITLE, true);
                    break;
                case LibraryNode.COLIDX_COMPANY:
                    _comparer2ndLevel = new LibraryComparer(LibraryNode.COLIDX_TITLE, true);       
                    break;
            }
        }

        #region IComparer impl

        /// <summary>
        /// Returns -1, if o1 is less than o2, 0, if o1 is equal to o2 and 1, if o1 is bigger than o2.
        /// </summary>
        /// <param name="o1">an object</param>
        /// <param name="o2">an object</param>
        /// <returns>-1,0 or 1</returns>
        public int Compare(Object o1, Object o2)
        {
            Int32 iResult = 0;
			// Same reference is equal without reading any field, which also keeps two nulls from
			// reaching the cast.
			if (o1 == o2)
			{
				return 0;
			}
			LibraryNode node1 = ((LibraryNode) o1);
            LibraryNode node2 = ((LibraryNode)o2);

            String st1 = String.Empty;
            String st2 = String.Empty;

            switch (_iColumn)
            {
                case LibraryNode.COLIDX_TITLE:
                    st1 = node1.Title;
                    st2 = node2.Title;
                    iResult = st1.CompareTo(st2);
                    break;
  
                case LibraryNode.COLIDX_VERSION:
                    st1 = node1.Version;
                    st2 = node2.Version;
                    Version v1 = null;
                    Version v2 = null;
                   
                    // Only when both strings parse is a numeric order used, e.g. 10.0 sorts after
                    // 9.2; if either fails both compare as strings, where "10.0" sorts before
                    // "9.2".
                    if (Version.TryParse(st1, out v1) && Version.TryParse(st2, out v2))
                    {// both are numeric, i.e. both are a valid version                        
                        iResult = v1.CompareTo(v2);
                    }
                    else
                    {// not numeric compare as string
                        iResult = st1.CompareTo(st2);
                    }
                                      
                    break;

                case LibraryNode.COLIDX_COMPANY:
                    st1 = node1.Company;
                    st2 = node2.Company;
                    iResult = st1.CompareTo(st2);
                    break;

                default:
                    // Column indices outside 0 to 2 are rejected only here, at compare time, not
                    // in the constructor.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }

            // The direction is applied before the tie-break, so descending flips only the primary
            // column and the title order below stays ascending.
            if (!_bAscending)
                iResult = -iResult;

			if (iResult == 0 && _comparer2ndLevel != null)
			{ // equal in first comparison, use second level comparer
				iResult = _comparer2ndLevel.Compare(o1, o2);
			}

            return iResult;
        }

        #endregion        
    }
}
