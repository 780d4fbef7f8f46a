// Stands in for the host framework's StdHandleType.

namespace PELTELOR.ElreVia.PInvoke
{
	public enum StdHandleType
	{
		STD_INPUT_HANDLE = -10,
		STD_OUTPUT_HANDLE = -11,
		STD_ERROR_HANDLE = -12
	}
}
