// Stands in for the host framework's IEngine6.
namespace PELTELOR.ElreVia.Core
{
	public interface IEngine6 : IEngine3
	{
		/// <summary>Initializes the engine for the product whose folders carry this path component.</summary>
		void Initialize(string stProductPathComponent);
	}
}
