// Stands in for the host framework's IOnlineApplication22.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineApplication22 : IOnlineApplication
	{
		ulong GetAreaStartAddress(int nPointerSize, int nArea);

		byte[] ReadFromArea(int nPointerSize, int nArea, int nOffset, int nSize, out int nSizeRead);

		byte[] ReadFromAddress(int nPointerSize, ulong ulAddress, int nSize, out int nSizeRead);
	}
}
