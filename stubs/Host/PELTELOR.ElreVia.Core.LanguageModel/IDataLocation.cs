// Stands in for the host framework's IDataLocation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDataLocation
	{
		ushort Area { get; }
		int Offset { get; }

		bool IsBitLocation { get; }

		int BitNr { get; }

		bool IsRelativ { get; }
	}
}
