// Stands in for the host framework's IUniqueIdGenerator.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IUniqueIdGenerator
	{
		long GetNext(bool bUse);

		void Use(long nId);
	}
}
