// Stands in for the host framework's toolbar configuration: the frame's toolbars.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Views
{
	[DataContract]
	public class HostToolbarConfiguration : IToolbarConfiguration
	{
		[DataMember]
		public List<HostToolbar> Toolbars { get; private set; } = new List<HostToolbar>();

		/// <summary>
		/// The stand-in's toolbars have one name for every culture; it is compared in any case.
		/// </summary>
		public IToolbar FindToolbar(CultureInfo culture, string stName)
		{
			return Toolbars.FirstOrDefault(t => string.Equals(t.Name, stName, StringComparison.OrdinalIgnoreCase));
		}

		public ICommandToolbarItem FindCommandToolbarItem(Guid commandGuid)
		{
			return Toolbars.SelectMany(t => t.Items).OfType<ICommandToolbarItem>().FirstOrDefault(i => i.CommandGuid == commandGuid);
		}
	}
}
