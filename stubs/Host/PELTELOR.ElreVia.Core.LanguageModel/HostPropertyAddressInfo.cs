// Stands in for the host framework's property address information: where an instance lies and where the get accessor of its property is.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostPropertyAddressInfo : IPropertyAddressInfo
	{
		public ushort AreaInstance { get; set; }

		public int OffsetInstance { get; set; }

		public ushort AreaProperty { get; set; }

		public int OffsetGet { get; set; }

		public int OffsetSet { get; set; }

		public int Size { get; set; }
	}
}
