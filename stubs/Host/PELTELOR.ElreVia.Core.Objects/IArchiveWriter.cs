// Stands in for the host framework's IArchiveWriter.
using System.Text;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IArchiveWriter
	{
		void Initialize(string stFileName, Encoding encoding);

		void Save(IArchivable archivable);


		void Initialize(System.IO.Stream stream, Encoding encoding);
	}
}
