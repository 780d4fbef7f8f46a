// Stands in for the host framework's IEnumValue.
using System;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	public interface IEnumValue : IGenericValue
	{
		IEnumValueTemplate Template { get; }
	}
}
