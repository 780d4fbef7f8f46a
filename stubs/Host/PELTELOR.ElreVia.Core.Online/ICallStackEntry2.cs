// Stands in for the host framework's ICallStackEntry2.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ICallStackEntry2 : ICallStackEntry
	{
		ulong StackPointer { get; }
	}
}
