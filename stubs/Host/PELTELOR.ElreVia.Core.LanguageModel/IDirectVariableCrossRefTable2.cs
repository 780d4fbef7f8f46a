// Stands in for the host framework's IDirectVariableCrossRefTable2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDirectVariableCrossRefTable2 : IDirectVariableCrossRefTable
	{
		IProcessImageLocation[] GetProcessImageLocations(int nTaskIndex);
	}
}
