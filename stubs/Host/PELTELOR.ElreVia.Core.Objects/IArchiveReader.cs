// Stands in for the host framework's IArchiveReader.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IArchiveReader
	{
		void Initialize(string stFileName);

		IArchivable Load();


		void Initialize(System.IO.Stream stream);

		bool ThrowIfTypeIsMissing { get; set; }
	}
}
