// Stands in for the host framework's IOptionStorage.

namespace PELTELOR.ElreVia.Core.Options
{
	public interface IOptionStorage
	{
	}
}
