/*
 * Orders rows of the sorted signatures tables by one column through the non-generic IComparer.
 * VariableComparer sorts VariableNode rows and CodeComparer sorts SignatureNode rows. Each
 * comparer reads the column value, flips the sign for descending order, and on a tie hands over to
 * a nested comparer for a secondary column. That nested comparer is built once in the constructor
 * and never has one of its own, so a tie-break is at most one level deep.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.CodeSpy.SortedSignatures.Nodes;


namespace PELTELOR.ElreVia.CodeSpy.SortedSignatures.Comparer
{
	/// <summary>
	/// Compares tree table view nodes, depending on a certain column.
	/// </summary>
	internal class VariableComparer : IComparer
	{
		/// <summary>
		/// Column index using VariableNode's COLIDX constants; any other value makes Compare throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		private int _iColumn = -1;
		private bool _bAscending = true;

		internal VariableComparer(int iColumnIndex, bool bAscending) 
			: this(iColumnIndex, bAscending, true)
		{					
		}

		internal VariableComparer(int iColumnIndex, bool bAscending, bool bUse2ndLevelComparer)
		{
			_iColumn = iColumnIndex;
			_bAscending = bAscending;

			// Nested comparers are created with this flag false: otherwise VARIABLE would
			// tie-break on SIGNATURE, whose comparer would tie-break on VARIABLE again, and
			// construction would recurse without end.
			if (bUse2ndLevelComparer)
			{
				switch (iColumnIndex)
				{
					// Offset already compares area first inside Compare, and size has no
					// tie-break.
					case VariableNode.COLIDX_OFFSET:
					case VariableNode.COLIDX_SIZE:
						break;

					// Only the area tie-break follows the primary direction; the name-based
					// tie-breaks below are always ascending.
					case VariableNode.COLIDX_AREA:
						_comparer2ndLevel = new VariableComparer(VariableNode.COLIDX_OFFSET, bAscending, false);
						break;

					case VariableNode.COLIDX_SIGNATURE:
						_comparer2ndLevel = new VariableComparer(VariableNode.COLIDX_VARIABLE, true, false);
						break;

					case VariableNode.COLIDX_LIBRARY:
						_comparer2ndLevel = new VariableComparer(VariableNode.COLIDX_SIGNATURE, true, false);
						break;

					case VariableNode.COLIDX_VARIABLE:
						_comparer2ndLevel = new VariableComparer(VariableNode.COLIDX_SIGNATURE, true, false);
						break;

				}
			}
		}
		private VariableComparer _comparer2ndLevel;

		#region IComparer Members
		/// <summary>
		/// Identical references are equal without a cast; other arguments must be VariableNode, or
		/// the cast throws InvalidCastException.
		/// </summary>
		public int Compare(object o1, object o2)
		{
			int iResult = 0;

			if (o1 == o2)
				return 0;

			VariableNode node1 = (VariableNode)o1;
			VariableNode node2 = (VariableNode)o2;

			string stValue1 = String.Empty;
			string stValue2 = String.Empty;
			int iValue1 = 0;
			int iValue2 = 0;

			switch (_iColumn)
			{
				case VariableNode.COLIDX_AREA:
					iValue1 = node1.Area;
					iValue2 = node2.Area;
					iResult = iValue1.CompareTo(iValue2);
					break;

				case VariableNode.COLIDX_OFFSET:
					// Offset sorts by area first, so (area 1, offset 0) comes after (area 0,
					// offset 8) even though its offset is smaller.
					iValue1 = node1.Area;
					iValue2 = node2.Area;
					iResult = iValue1.CompareTo(iValue2);
					if (iResult == 0)
					{
						iValue1 = node1.Offset;
						iValue2 = node2.Offset;
						iResult = iValue1.CompareTo(iValue2);
					}
					break;

				case VariableNode.COLIDX_SIZE:
					iValue1 = node1.Size;
					iValue2 = node2.Size;
					iResult = iValue1.CompareTo(iValue2);
					break;

				case VariableNode.COLIDX_SIGNATURE:
					string sgnVal1 = node1.Signature;
					stValue2 = node2.Signature;
					// String columns use String.CompareTo, a culture-sensitive comparison.
					iResult = sgnVal1.CompareTo(stValue2);
					break;

				case VariableNode.COLIDX_VARIABLE:
					string varVal1 = node1.Variable;
					stValue2 = node2.Variable;
					iResult = varVal1.CompareTo(stValue2);
					break;

				case VariableNode.COLIDX_LIBRARY:
					string libVal1 = node1.LibraryPath;
					stValue2 = node2.LibraryPath;
					iResult = libVal1.CompareTo(stValue2);
					break;

				case VariableNode.COLIDX_ADDITIONAL_INFO:
					string nameVal1 = node1.AdditionalInfo;
					stValue2 = node2.AdditionalInfo;
					iResult = nameVal1.CompareTo(stValue2);
					break;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}

			// Negation happens before the tie-break, so the secondary column keeps its own
			// direction.
			if (!_bAscending)
				iResult = -iResult;

			if (iResult == 0 && _comparer2ndLevel != null)
				iResult = _comparer2ndLevel.Compare(o1, o2);

			return iResult;
		}
		#endregion

	}

	/// <summary>
	/// Compares tree table view nodes, depending on a certain column.
	/// </summary>
	internal class CodeComparer : IComparer
	{
		private int _iColumn = -1;
		private bool _bAscending = true;

		/// <summary>
		/// Only area and library get a tie-break: area by offset in the same direction, library by
		/// signature name ascending.
		/// </summary>
		internal CodeComparer(int iColumnIndex, bool bAscending)
		{
			_iColumn = iColumnIndex;
			_bAscending = bAscending;

			switch (iColumnIndex)
			{
				case SignatureNode.COLIDX_AREA:
					_comparer2ndLevel = new CodeComparer(SignatureNode.COLIDX_OFFSET, bAscending);
					break;

				case SignatureNode.COLIDX_LIBRARY:
					_comparer2ndLevel = new CodeComparer(SignatureNode.COLIDX_SIGNATURE, true);
					break;
			}

		}
		private CodeComparer _comparer2ndLevel;

		#region IComparer Members
		public int Compare(object o1, object o2)
		{
			int iResult = 0;

			if (o1 == o2)
				return 0;

			SignatureNode node1 = (SignatureNode)o1;
			SignatureNode node2 = (SignatureNode)o2;

			string stValue1 = String.Empty;
			string stValue2 = String.Empty;
			int iValue1 = 0;
			int iValue2 = 0;

			// The case labels use VariableNode constants for columns 0 to 3 and SignatureNode's
			// for 4; their values equal SignatureNode's area, offset, size, signature and library
			// indices.
			switch (_iColumn)
			{
				case VariableNode.COLIDX_AREA:
					iValue1 = node1.Area;
					iValue2 = node2.Area;
					iResult = iValue1.CompareTo(iValue2);
					break;

				case VariableNode.COLIDX_OFFSET:
					iValue1 = node1.Area;
					iValue2 = node2.Area;
					iResult = iValue1.CompareTo(iValue2);
					if (iResult == 0)
					{
						iValue1 = node1.Offset;
						iValue2 = node2.Offset;
						iResult = iValue1.CompareTo(iValue2);
					}
					break;

				case VariableNode.COLIDX_SIZE:
					iValue1 = node1.Size;
					iValue2 = node2.Size;
					iResult = iValue1.CompareTo(iValue2);
					break;

				case VariableNode.COLIDX_SIGNATURE:
					string sgnVal1 = node1.Signature;
					stValue2 = node2.Signature;
					iResult = sgnVal1.CompareTo(stValue2);
					break;

				case SignatureNode.COLIDX_LIBRARY:
					string libVal1 = node1.LibraryPath;
					stValue2 = node2.LibraryPath;
					iResult = libVal1.CompareTo(stValue2);
					break;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}

			if (!_bAscending)
				iResult = -iResult;

			if (iResult == 0 && _comparer2ndLevel != null)
				iResult = _comparer2ndLevel.Compare(o1, o2);

			return iResult;
		}
		#endregion

	}

}
