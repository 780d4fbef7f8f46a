// Stands in for the host framework's ILanguageModelProviderBuildPropertiesControl.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelProviderBuildPropertiesControl
	{
		bool ShowPropertiesDialog { get; }

		bool ExternalEnabled { get; }

		bool EnableSystemCallEnabled { get; }

		bool CompilerDefinesEnabled { get; }

		bool LinkAlwaysEnabled { get; }

		bool ExcludeFromBuildEnabled { get; }
	}
}
