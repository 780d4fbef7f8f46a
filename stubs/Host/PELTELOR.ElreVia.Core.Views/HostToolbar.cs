// Stands in for the host framework's toolbar: a named row of items.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Views
{
	[DataContract]
	[KnownType(typeof(HostCommandToolbarItem))]
	public class HostToolbar : IToolbar
	{
		public HostToolbar(string stName)
		{
			Name = stName;
		}

		[DataMember]
		public string Name { get; private set; }

		[DataMember]
		private List<IToolbarItem> _items = new List<IToolbarItem>();

		public IList<IToolbarItem> Items
		{
			get { return _items; }
		}
	}
}
