// Stands in for the host framework's IProject5.

namespace PELTELOR.ElreVia.Core
{
	public interface IProject5 : IProject4
	{
		bool ExplicitlySaved { get; set; }
	}
}
