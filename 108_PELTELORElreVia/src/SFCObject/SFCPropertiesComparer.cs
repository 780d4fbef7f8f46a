/*
 * Decides whether two SFC object properties are equal for a project compare. AcceptsObjectProperty
 * claims only the SFCProperty type GUID. CheckEquality first handles nulls, then casts both sides
 * to ISFCProperty2. It then compares two flags, four library strings and fifteen named flags in a
 * fixed order, returning false at the first difference. Each flag counts as equal when its Declare
 * and Use values match; the ignore parameters are passed to FlagsEquals but do not change the
 * result.
 */
using System;
using CmpPrj = PELTELOR.ElreVia.ProjectCompare;
using CmpForm = PELTELOR.ElreVia.ProjectCompare;
using Core = PELTELOR.ElreVia.Core;
using CoreObjs = PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Compares two ISFCProperties for equality
	/// </summary>
	[TypeGuid("{7AC6A440-4662-4BD2-8749-40D1C2109F7C}")]
	public class SFCPropertiesComparer : CmpPrj.IObjectPropertyComparer
	{
		#region IObjectPropertyComparer Members

		public bool AcceptsObjectProperty(Guid propertyTypeGuid)
		{
			// Only the exact SFCProperty GUID is accepted; other property types go to other
			// comparers.
			return propertyTypeGuid == SFCProperty.Guid;
		}

		/// <summary>
		/// Using this overload, it is possible to define a comparer which does not care
		/// if comments or properties or whitespaces are different. The ignore parameters
		/// should only indicate additional ignorations, it is never necessary to indicate
		/// that something is different. For these comparers, they are simply ignored.
		/// </summary>
		public bool CheckEquality(Core.Objects.IObjectProperty leftProperty, Core.Objects.IObjectProperty rightProperty, bool ignoreWhitespace, bool ignoreComments, bool ignoreProperties)
		{
			// Two missing properties count as equal; if only one is missing they differ.
			if (leftProperty == null && rightProperty == null)
				return true;
			if (leftProperty == null && rightProperty != null)
				return false;
			if (leftProperty != null && rightProperty == null)
				return false;

			// A non-null property that is not an ISFCProperty2 makes this cast throw instead of
			// returning false.
			ISFCProperty2 spLeft = (ISFCProperty2)leftProperty;
			ISFCProperty2 spRight = (ISFCProperty2)rightProperty;

			if (spLeft == null && spRight == null)
				return true;
			if (spLeft == null && spRight != null)
				return false;
			if (spLeft != null && spRight == null)
				return false;

			if (spLeft.CalcActiveTransOnly != spRight.CalcActiveTransOnly)
				return false;
			if (spLeft.UseDefaults != spRight.UseDefaults)
				return false;

			// The library identity is compared ordinally and without case, so "MyLib" and "mylib"
			// match; two nulls match, but null and an empty string do not.
			if (String.Equals(spLeft.LibCompany,	spRight.LibCompany,		StringComparison.OrdinalIgnoreCase) == false)
				return false;
			if (String.Equals(spLeft.LibNamespace,	spRight.LibNamespace,	StringComparison.OrdinalIgnoreCase) == false)
				return false;
			if (String.Equals(spLeft.LibTitle,		spRight.LibTitle,		StringComparison.OrdinalIgnoreCase) == false)
				return false;
			if (String.Equals(spLeft.LibVersion,	spRight.LibVersion,		StringComparison.OrdinalIgnoreCase) == false)
				return false;

			// The fifteen flags are checked one after another; for example, if Declare differs
			// only for Reset, EnableLimit and Init pass and the method returns false at Reset
			// without checking the rest.
			if (FlagsEquals(spLeft, spRight, Flags.EnableLimit, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.Init, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.Reset, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.QuitError, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.Pause, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.Error, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.Trans, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.ErrorStep, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.ErrorPOU, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.CurrentStep, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.Tip, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.TipMode, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.SFCErrorAnalyzation, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.SFCErrorAnalyzationTable, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;
			if (FlagsEquals(spLeft, spRight, Flags.CurrentSteps, ignoreWhitespace, ignoreComments, ignoreProperties) == false)
				return false;

			return true;
		}

		/// <summary>
		/// Compares one flag of two properties, taking the flag data from each side by the same
		/// Flags value.
		/// </summary>
		private bool FlagsEquals(ISFCProperty sfcPropertyLeft, ISFCProperty sfcPropertyRight,
			Flags flag, bool ignoreWhitespace, bool ignoreComments, bool ignoreProperties)
		{
			ISFCPropertyFlagData fl = sfcPropertyLeft.GetFlagData(flag);
			ISFCPropertyFlagData fr = sfcPropertyRight.GetFlagData(flag);

			// Only Declare and Use are compared; anything else the flag data holds has no effect
			// on equality.
			if (fl.Declare != fr.Declare)
				return false;
			if (fl.Use != fr.Use)
				return false;

			return true;
		}
		#endregion
	}
}
