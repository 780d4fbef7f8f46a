// Stands in for the host framework's IOptionStorage4.
using System.IO;

namespace PELTELOR.ElreVia.Core.Options
{
	public interface IOptionStorage4 : IOptionStorage
	{
		void Import(Stream stream);
	}
}
