// Stands in for the host framework's toolbar button that runs a command.
using System;
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Views
{
	[DataContract]
	public class HostCommandToolbarItem : ICommandToolbarItem
	{
		public HostCommandToolbarItem(Guid commandGuid)
		{
			CommandGuid = commandGuid;
		}

		[DataMember]
		public Guid CommandGuid { get; private set; }
	}
}
