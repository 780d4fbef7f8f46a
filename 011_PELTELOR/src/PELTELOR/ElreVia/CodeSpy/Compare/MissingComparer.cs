/*
 * Orders MissingNode rows of the missing-POU tables by POU name, library or code size, and on ties
 * falls back to POU name ascending. Names and libraries are compared as strings with
 * String.CompareTo, and sizes as integers. Descending order swaps the operands instead of negating
 * the result.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
	internal class MissingComparer : IComparer
	{
        MissingComparer _comparer2ndLevel;
		int _iColumn = -1;
		bool _bAscending = true;
		internal MissingComparer(int iColumnIndex, bool bAscending) {
			_iColumn = iColumnIndex;
            _bAscending = bAscending;
            // Only non-name columns get the name tiebreaker, so the chain is at most two levels
            // deep.
            if (iColumnIndex != MissingNode.COLIDX_POU){
                _comparer2ndLevel = new MissingComparer(MissingNode.COLIDX_POU, true);
            }
        }

        public int Compare(object o1, object o2){
			int result = 0;
			if (o1 == o2){
				return 0;
			}
			MissingNode csn1 = (MissingNode)o1;
			MissingNode csn2 = (MissingNode)o2;

			bool stringCompare = false;
			bool numericCompare = false;
			string s1 = String.Empty;
			string s2 = String.Empty;
            int i1 = 0;
            int i2 = 0;
			switch (_iColumn)
			{
                case MissingNode.COLIDX_POU:
                    // The casts require GetValue to return a string for the name and library
                    // columns and an int for the size; any other type throws InvalidCastException.
                    s1 = (string)csn1.GetValue(_iColumn);
                    s2 = (string)csn2.GetValue(_iColumn);
                    stringCompare = true;
                    break;
                case MissingNode.COLIDX_LIB:
                    s1 = (string)csn1.GetValue(_iColumn);
                    s2 = (string)csn2.GetValue(_iColumn);
                    stringCompare = true;
                    break;
                case MissingNode.COLIDX_CODES:
                    i1 = (int)csn1.GetValue(_iColumn);
                    i2 = (int)csn2.GetValue(_iColumn);
                    numericCompare = true;
                    break;
				default:
                    // An unknown column index throws instead of returning 0, unlike
                    // ChangedVariableComparer.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
			}
            if (numericCompare) {
                if (_bAscending){
                    result = i1.CompareTo(i2);
                } else {
                    result = (i2).CompareTo(i1);
                }
            }
            if (stringCompare){
                if (_bAscending){
                    result = s1.CompareTo(s2);
                }else{
                    result = s2.CompareTo(s1);
                }
			}
			// For example, two rows with the same code size, sorted by size, are then ordered by
			// POU name ascending.
			if (result == 0 && null != _comparer2ndLevel){
				result = _comparer2ndLevel.Compare(o1, o2);
			}
			return result;
		}
	}
}
