// Stands in for the host framework's ILibManObject6.
namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibManObject6 : ILibManObject3
	{
	}
}
