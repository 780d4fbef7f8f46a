// Stands in for the host framework's DataLocation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class DataLocation : IDataLocation
	{
		public ushort Area { get; set; }
		public int Offset { get; set; }

		public bool IsBitLocation { get; set; }

		public int BitNr { get; set; }

		public bool IsRelativ { get; set; }
	}
}
