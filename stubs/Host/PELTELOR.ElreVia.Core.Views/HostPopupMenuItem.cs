// Stands in for the host framework's popup menu: named items, each of which knows this popup as its parent.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace PELTELOR.ElreVia.Core.Views
{
	[DataContract]
	[KnownType(typeof(HostPopupMenuItem))]
	[KnownType(typeof(HostCommandMenuItem))]
	[KnownType(typeof(HostSeparatorMenuItem))]
	public class HostPopupMenuItem : HostMenuItem, IPopupMenuItem
	{
		[DataMember]
		private List<IMenuItem> _items = new List<IMenuItem>();

		private Dictionary<CultureInfo, string> _localizedNames = new Dictionary<CultureInfo, string>();

		public IList<IMenuItem> Items
		{
			get { return _items; }
		}

		public IDictionary<CultureInfo, string> LocalizedNames
		{
			get { return _localizedNames; }
		}

		/// <summary>
		/// The names are archived by culture name.
		/// </summary>
		[DataMember]
		private Dictionary<string, string> Names
		{
			get { return _localizedNames.ToDictionary(p => p.Key.Name, p => p.Value); }
			set { _localizedNames = value.ToDictionary(p => CultureInfo.GetCultureInfo(p.Key), p => p.Value); }
		}

		public void Add(HostMenuItem item)
		{
			item.Parent = this;
			_items.Add(item);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			foreach (HostMenuItem item in _items)
				item.Parent = this;
		}
	}
}
