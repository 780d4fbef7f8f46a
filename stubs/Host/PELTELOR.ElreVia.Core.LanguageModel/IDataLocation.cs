// Stands in for the host framework's IDataLocation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataLocation
	{
		int Area { get; }
		int Offset { get; }

		bool IsBitLocation { get; }

		int BitNr { get; }
	}
}
