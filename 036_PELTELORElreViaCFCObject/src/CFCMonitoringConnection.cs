using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A monitored connection of a CFC body: the connection, its type class and the online value behind it.
	/// </summary>
	[TypeGuid("{6F3D8A21-E49C-4B75-A0D8-2C7E5B9F1A43}")]
	public class CFCMonitoringConnection : ICFCMonitoringConnection
	{
		public long ConnectionId { get; set; }

		public TypeClass TypeClass { get; set; }

		public object Value { get; set; }

		public IOnlineVarRef OnlineVarRef { get; set; }
	}
}
