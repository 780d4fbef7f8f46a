// Stands in for the host framework's BOOL generic value: the text is TRUE or FALSE.
using System;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	[Serializable]
	public class HostBoolValue : HostGenericValue, IBoolValue
	{
		public bool TypedValue
		{
			get { return string.Equals(Value, "TRUE", StringComparison.OrdinalIgnoreCase); }
			set { Value = value ? "TRUE" : "FALSE"; }
		}
	}
}
