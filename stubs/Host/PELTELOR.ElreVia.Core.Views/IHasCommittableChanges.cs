// Stands in for the host framework's IHasCommittableChanges.

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IHasCommittableChanges
	{
		bool CommitChanges(int nProjectHandle, bool bDuringProjectClose, bool bAllowCancel);
	}
}
