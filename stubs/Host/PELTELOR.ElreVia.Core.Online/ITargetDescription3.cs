// Stands in for the host framework's ITargetDescription3.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ITargetDescription3 : ITargetDescription2
	{
		GwClient.BlockDriverType BlockDriver { get; }

		string BlockDriverAddress { get; }
	}
}
