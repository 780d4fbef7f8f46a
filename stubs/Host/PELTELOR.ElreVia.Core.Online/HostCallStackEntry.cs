// Stands in for the host framework's call stack entries: one call that an application is in, as the controller reports it.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostCallStackEntry : ICallStackEntry2
	{
		public IDataLocation LocationPOU { get; set; }

		public IDataLocation LocationInstance { get; set; }

		public ulong StackPointer { get; set; }
	}
}
