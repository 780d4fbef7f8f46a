// Stands in for the host framework's ILMServiceProvider.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMServiceProvider
	{
		ILMCreatorService CreatorService { get; }
	}
}
