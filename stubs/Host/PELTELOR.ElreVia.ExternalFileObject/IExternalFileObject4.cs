// Stands in for the host framework's IExternalFileObject4.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ExternalFileObject
{
	public interface IExternalFileObject4 : IExternalFileObject3, IObject
	{
	}
}
