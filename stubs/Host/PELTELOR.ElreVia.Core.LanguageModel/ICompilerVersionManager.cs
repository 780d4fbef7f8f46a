// Stands in for the host framework's ICompilerVersionManager.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompilerVersionManager
	{
		System.Collections.Generic.IEnumerable<System.Version> AvailableCompilerVersionsOEMFilteredNotReplaced { get; }

		void SetCompilerVersion(System.Version version);

		System.Version CompilerVersionToUse();
	}
}
