// Stands in for the host framework's ICheckedAttribute.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICheckedAttribute
	{
		string Description { get; }
	}
}
