// Stands in for the host framework's EDS data type indices (the DataType entry of an object, CiA 301 numbering).
namespace PELTELOR.ElreVia.EdsFiles
{
	public static class EdsDataTypes
	{
		public const int BOOLEAN = 0x0001;
		public const int INTEGER8 = 0x0002;
		public const int INTEGER16 = 0x0003;
		public const int INTEGER32 = 0x0004;
		public const int UNSIGNED8 = 0x0005;
		public const int UNSIGNED16 = 0x0006;
		public const int UNSIGNED32 = 0x0007;
		public const int REAL32 = 0x0008;
	}
}
