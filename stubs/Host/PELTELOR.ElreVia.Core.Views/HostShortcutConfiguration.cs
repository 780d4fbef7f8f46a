// Stands in for the host framework's shortcut configuration: the keys given to commands, by command guid.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Views
{
	[DataContract]
	public class HostShortcutConfiguration : IShortcutConfiguration
	{
		[DataMember]
		public Dictionary<Guid, string> Shortcuts { get; private set; } = new Dictionary<Guid, string>();
	}
}
