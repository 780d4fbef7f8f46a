// Stands in for the host framework's IGenericValue.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	public interface IGenericValue
	{
		string Value { get; set; }
		string Default { get; set; }
		string SymbolicValue { get; }
		event GenericValueChangedEventHandler ValueChanged;
	}
}
