// Stands in for the host framework's menu separator.
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Views
{
	[DataContract]
	public class HostSeparatorMenuItem : HostMenuItem, ISeparatorMenuItem
	{
	}
}
