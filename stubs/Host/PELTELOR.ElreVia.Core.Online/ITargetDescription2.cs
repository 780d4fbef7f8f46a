// Stands in for the host framework's ITargetDescription2.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ITargetDescription2 : ITargetDescription
	{
		string VendorName { get; }
	}
}
