// Stands in for the host framework's IObject2.
namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObject2 : IObject
	{
		bool AcceptsTopLevel(int nProjectHandle);
	}
}
