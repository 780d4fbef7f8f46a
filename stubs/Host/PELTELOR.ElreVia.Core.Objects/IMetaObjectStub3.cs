// Stands in for the host framework's IMetaObjectStub3.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IMetaObjectStub3 : IMetaObjectStub
	{
		int ModificationCounter { get; }
	}
}
