// Stands in for the host framework's GenericValueChangedEventArgs.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	public class GenericValueChangedEventArgs
	{
		public GenericValueChangedEventArgs(string stOldValue)
		{
			OldValue = stOldValue;
		}

		public string OldValue { get; private set; }
	}
}
