// Stands in for the host framework's ICallStackEntry.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ICallStackEntry
	{
		IDataLocation LocationPOU { get; }

		IDataLocation LocationInstance { get; }
	}
}
