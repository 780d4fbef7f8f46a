// Stands in for the host framework's IServiceHeader.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IServiceHeader
	{
		ushort Length { get; }

		uint ContentLength { get; }
	}
}
