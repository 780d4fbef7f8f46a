// Stands in for the host framework's IGenericValueFactory.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	public interface IGenericValueFactory
	{
		IGenericValue CreateString();
		IBoolValue CreateBool();
		IEnumValue Create(IEnumValueTemplate template);
		object CreateTemplate(Type type);
		IEnumValueTemplate GetEnumValueTemplate(Guid templateGuid);
		void AddEnumValueTemplate(IEnumValueTemplate template);
	}
}
