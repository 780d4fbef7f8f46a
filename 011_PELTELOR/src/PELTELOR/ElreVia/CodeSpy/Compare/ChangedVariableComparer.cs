/*
 * Orders ChangedVariableNode rows of the changed-variables table by one column, and breaks ties by
 * name ascending. Every supported column is compared as the ToString() text of GetValue, so
 * numbers in the value columns sort lexically rather than by size.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
	internal class ChangedVariableComparer : IComparer
	{
        ChangedVariableComparer _comparer2ndLevel;
		int _iColumn = -1;
		bool _bAscending = true;
		internal ChangedVariableComparer(int iColumnIndex, bool bAscending) {
			_iColumn = iColumnIndex;
			_bAscending = bAscending;
            // Any primary column other than name gets a name-ascending tiebreaker. The name
            // comparer itself gets none, so the chain stops after one extra level.
            if (iColumnIndex != ChangedVariableNode.COLIDX_NAME){
                _comparer2ndLevel = new ChangedVariableComparer(ChangedVariableNode.COLIDX_NAME, true);
            }
		}

		public int Compare(object o1, object o2){
			int result = 0;
			if (o1 == o2){
				return 0;
			}
			ChangedVariableNode csn1 = (ChangedVariableNode)o1;
			ChangedVariableNode csn2 = (ChangedVariableNode)o2;

			bool stringCompare = false;
			string s1 = String.Empty;
			string s2 = String.Empty;
			switch (_iColumn)
			{
                case ChangedVariableNode.COLIDX_NAME:
                case ChangedVariableNode.COLIDX_TYPE:
                case ChangedVariableNode.COLIDX_VALUEOLD:
                case ChangedVariableNode.COLIDX_VALUENEW:
                case ChangedVariableNode.COLIDX_CHANGETYPE:
					s1 = csn1.GetValue(_iColumn).ToString();
					s2 = csn2.GetValue(_iColumn).ToString();
					stringCompare = true;
					break;
				default:
					// For an unknown column all rows count as equal, and the tiebreaker is skipped
					// as well.
					return 0;
			}
			if (stringCompare){
				if (_bAscending){
					// String.CompareTo is culture sensitive and case sensitive.
					result = s1.CompareTo(s2);
				}else{
					result = s2.CompareTo(s1);
				}
			}
			// On ties the rows are ordered by name; for example, two rows of the same type sorted
			// by type are then ordered by their names.
			if (result == 0 && null != _comparer2ndLevel){
				result = _comparer2ndLevel.Compare(o1, o2);
			}
			return result;
		}
	}
}
