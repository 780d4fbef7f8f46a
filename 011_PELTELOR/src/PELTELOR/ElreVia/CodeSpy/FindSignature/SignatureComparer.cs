/*
 * Orders find-result rows for the table by name or by path using string.CompareTo, which compares
 * by the current culture. A sort by path breaks ties by name.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeSpy.FindSignature
{
	#region class SignatureComparer

	class SignatureComparer : System.Collections.IComparer
	{

		private SignatureComparer _comparer2ndLevel;
		private int _iColumn = -1;
		private bool _bAscending = true;

		internal SignatureComparer(int iColumnIndex, bool bAscending)
		{
			_iColumn = iColumnIndex;
			_bAscending = bAscending;

			if (iColumnIndex == FindResultSignatureNode.COLUMNINDEX_PATH)
			{
				// Example: sorting descending by path, with two rows both at path "P" and named
				// "b" and "a", the paths compare as 0, so the ascending name tie-breaker puts "a"
				// before "b".
				_comparer2ndLevel = new SignatureComparer(FindResultSignatureNode.COLUMNINDEX_NAME, true);
					// Name ist dann immer aufsteigend
			}
		}

		#region IComparer Members

		public int Compare(object o1, object o2)
		{
			int iRet = 0;

			// The same reference counts as equal without a cast; any other object must be a
			// FindResultSignatureNode, or the cast throws.
			if (o1 == o2)
			{
				return 0;
			}

			FindResultSignatureNode SigNode1 = ((FindResultSignatureNode)o1);
			FindResultSignatureNode SigNode2 = ((FindResultSignatureNode)o2);

			string stValue1 = string.Empty;
			string stValue2 = string.Empty;

			switch (_iColumn)
			{
				case FindResultSignatureNode.COLUMNINDEX_NAME:
					// Name:
					string Name1 = SigNode1.Name;
					stValue2 = SigNode2.Name;
					iRet = Name1.CompareTo(stValue2);
					break;

				case FindResultSignatureNode.COLUMNINDEX_PATH:
					// Path: 
					string Path1 = SigNode1.Path;
					stValue2 = SigNode2.Path;
					iRet = Path1.CompareTo(stValue2);
					break;

				default:
					// An unsupported column is only detected here, on the first comparison.
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}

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
}
