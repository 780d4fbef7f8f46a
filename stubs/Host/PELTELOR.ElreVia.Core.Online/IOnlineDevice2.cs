// Stands in for the host framework's IOnlineDevice2.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice2 : IOnlineDevice
	{
		IOnlineVarRef[] PreparedVarRefs { get; }

		void WriteVariables(IOnlineVarRef[] varRefs);
	}
}
