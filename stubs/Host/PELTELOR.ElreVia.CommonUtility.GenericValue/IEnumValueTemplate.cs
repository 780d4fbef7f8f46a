// Stands in for the host framework's IEnumValueTemplate.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	public interface IEnumValueTemplate
	{
		Guid TemplateGuid { get; set; }
		string BaseType { get; set; }
		bool CaseSensitive { get; set; }
		int Count { get; }
		void Add(string stIdentifier, long lValue, string stComment);
		string GetDisplayIdentifierAt(int nIndex);
		System.Collections.Specialized.StringDictionary LocalizationTable { get; set; }
	}
}
