// Stands in for the host framework's IGenerateableObject.
namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IGenerateableObject : IObject
	{
	}
}
