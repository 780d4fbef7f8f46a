// Stands in for the host framework's IMessageCategory2.

namespace PELTELOR.ElreVia.Core.Messages
{
	public interface IMessageCategory2 : IMessageCategory
	{
		bool DeleteOnPrimaryProjectSwitch { get; }
	}
}
