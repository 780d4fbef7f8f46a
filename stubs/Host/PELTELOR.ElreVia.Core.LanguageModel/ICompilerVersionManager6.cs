// Stands in for the host framework's ICompilerVersionManager6.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompilerVersionManager6 : ICompilerVersionManager
	{
		bool CompilerVersionGreaterEq(ushort nMajor, ushort nMinor, ushort nServicePack, ushort nPatch = 0);
	}
}
