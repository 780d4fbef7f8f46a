// Stands in for the host framework's IBoolValue.
using System;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	public interface IBoolValue : IGenericValue
	{
		bool TypedValue { get; set; }
	}
}
