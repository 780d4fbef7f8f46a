// Stands in for the host framework's IMetaObjectStub2.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IMetaObjectStub2 : IMetaObjectStub
	{
		long TimeStamp { get; }
	}
}
