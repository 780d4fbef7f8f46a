// Stands in for the host framework's IProcessImageLocation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IProcessImageLocation
	{
		IDataLocation DataLocation { get; }

		int Size { get; }

		DirectVariableLocation AddressLocation { get; }

		AccessFlag Access { get; }
	}
}
