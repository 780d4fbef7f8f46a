// Stands in for the host framework's menu item that runs a command.
using System;
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Views
{
	[DataContract]
	public class HostCommandMenuItem : HostMenuItem, ICommandMenuItem
	{
		public HostCommandMenuItem(Guid commandGuid)
		{
			CommandGuid = commandGuid;
		}

		[DataMember]
		public Guid CommandGuid { get; private set; }
	}
}
