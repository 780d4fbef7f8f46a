// Stands in for the host framework's ILibManItem3.
namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibManItem3 : ILibManItem
	{
	}
}
