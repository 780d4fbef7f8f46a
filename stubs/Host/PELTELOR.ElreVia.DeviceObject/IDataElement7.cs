// Stands in for the host framework's IDataElement7.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDataElement7 : IDataElement4
	{
		long GetBitOffset();

		long LanguageModelPositionId { get; }
	}
}
