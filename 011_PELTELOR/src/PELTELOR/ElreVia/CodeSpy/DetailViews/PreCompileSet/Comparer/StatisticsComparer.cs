using System;
using System.Collections;
using PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.Nodes;

namespace PELTELOR.ElreVia.CodeSpy.DetailViews.PreCompileSet.Comparer
{
	/// <summary>
	/// Compares two objects of StatisticsNode.
	/// </summary>
    internal class StatisticsComparer : System.Collections.IComparer
	{
		/// <summary>
		/// Set only for the count column: rows with equal counts fall back to an ascending type
		/// order.
		/// </summary>
		StatisticsComparer _comparer2ndLevel = null;
		int _iColumn = -1;
        bool _bAscending = true;


		/// <summary>
		/// Constructor.
		/// </summary>
        internal StatisticsComparer(int iColumnIndex, bool bAscending)
		{							
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
			switch (iColumnIndex)
			{
                case StatisticsNode.COLIDX_COUNT:
					_comparer2ndLevel = new StatisticsComparer(StatisticsNode.COLIDX_TYPE, true);
					break;
				default:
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
			// Reference equality returns early; otherwise both arguments must be StatisticsNode or
			// the cast throws.
			if (o1 == o2)
			{
				return 0;
			}
			StatisticsNode node1 = ((StatisticsNode) o1);
			StatisticsNode node2 = ((StatisticsNode) o2);

			String stValue1 = String.Empty;
			String stValue2 = String.Empty;

            Int32 iValue1 = 0;
            Int32 iValue2 = 0;
		
			switch (_iColumn)
			{
                case StatisticsNode.COLIDX_TYPE:
					stValue1 = node1.Type;
					stValue2 = node2.Type;
					iResult = stValue1.CompareTo(stValue2);
					break;

                case StatisticsNode.COLIDX_COUNT:

                    iValue1 = node1.Count;
                    iValue2 = node2.Count;
					// Int32.CompareTo avoids the overflow that subtracting counts could cause with
					// extreme values.
					iResult = iValue1.CompareTo(iValue2);					
					break;

				default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");					
			}

			// Inverted before the tie-break, so descending count still lists equal counts by type
			// in ascending order.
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
