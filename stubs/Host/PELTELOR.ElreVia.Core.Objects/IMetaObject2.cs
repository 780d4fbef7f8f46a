// Stands in for the host framework's IMetaObject2.
namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IMetaObject2 : IMetaObject
	{
		void ReplaceObject(IObject obj);
	}
}
