// Stands in for the host framework's menu items: the common part, the popup that holds an item.
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Views
{
	[DataContract]
	public abstract class HostMenuItem : IMenuItem
	{
		/// <summary>
		/// Not archived: the popup sets it on its items when it is made or read.
		/// </summary>
		public IMenuItem Parent { get; internal set; }
	}
}
