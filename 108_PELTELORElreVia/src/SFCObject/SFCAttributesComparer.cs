using System;
using PELTELOR.ElreVia.CommonUtility;
using CmpCore = PELTELOR.ElreVia.ProjectCompare;
using CmpPrj = PELTELOR.ElreVia.ProjectCompare;
using CoreObjs = PELTELOR.ElreVia.Core.Objects;
using Core = PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Class for comparing SFC attributes.
	/// </summary>
	[TypeGuid("{1EE7C440-9107-4E09-917A-E51A7FDE07F1}")]
	public class SFCAttributesComparer : CmpPrj.IDiffComparer
	{
		/// <summary>
		/// Only leading and trailing whitespace is tolerated: "a " against "a" is equal when
		/// whitespace is ignored and different when it is not, but "a b" against "a  b" is always
		/// different.
		/// </summary>
		private bool TextsEqual(String stLeft, String stRight, bool bIgnoreWhitespace)
		{
			if (String.IsNullOrEmpty(stLeft) && !String.IsNullOrEmpty(stRight) || !String.IsNullOrEmpty(stLeft) && String.IsNullOrEmpty(stRight))
				return false;
			if (stLeft == null && stRight == null)
				return true;
			if (stLeft == null && stRight != null)
				return false;
			if (stLeft != null && stRight == null)
				return false;

			// The trimmed texts must match before the exact comparison can matter.
			if (stLeft.Trim() != stRight.Trim())
				return false;

			if (stLeft != stRight && !bIgnoreWhitespace)
				return false;

			return true;
		}

		#region IDiffComparer Members
		/// <summary>
		/// Returns if two SFC attributes are the same. The comparison is based on the Id and Value.
		/// </summary>
		public bool Equals(object leftItem, object rightItem, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			// Attributes with different ids are never equal. Equal ids are then compared by their
			// value text.
			ISFCAttribute sfcal, sfcar;

			sfcal = (ISFCAttribute)leftItem;
			sfcar = (ISFCAttribute)rightItem;

			// A null item throws here. An item of another type has already thrown
			// InvalidCastException at the cast.
			if (sfcal == null || sfcar == null)
				throw new Exception("not SFCAttributes");

			if (sfcal.AttributeId != sfcar.AttributeId)
				return false;

			// check the attribute's value
			bool bTextsEqual = TextsEqual(sfcal.Value.Value, sfcar.Value.Value, bIgnoreWhitespace);

			// Both values are read before this point, so comment attributes need a non-null Value
			// even when comments are ignored. When ignored, any two comment texts compare equal.
			if (sfcal.AttributeId == Common.GUID_ATTRIBUTE_COMMENT)
			{
				// comments are only compared if they are not ignored
				if (!bIgnoreComments)
					return bTextsEqual;

				return true;
			}

			return bTextsEqual;
		}

		/// <summary>
		/// A constant hash agrees with Equals for every combination of ignore flags, at the cost of
		/// putting all items in one bucket.
		/// </summary>
		public int GetHashCode(object item, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			return 0;
		}
		#endregion
	}
}
