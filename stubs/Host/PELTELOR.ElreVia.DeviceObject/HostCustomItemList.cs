// Stands in for the host framework's custom items of a device or connector: the children of the <Custom> element of its description.
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostCustomItemList : ICustomItemList2
	{
		private readonly XElement _parent;

		public HostCustomItemList(XElement parent)
		{
			_parent = parent;
		}

		private XElement[] Items => HostDeviceXml.Children(_parent, "Custom").SelectMany(c => c.Elements()).ToArray();

		/// <summary>
		/// The indices of the items named so.
		/// </summary>
		public int[] FindCustomItems(string stName)
		{
			return Items.Select((e, i) => new { e, i }).Where(x => x.e.Name.LocalName == stName).Select(x => x.i).ToArray();
		}

		/// <summary>
		/// Adds the item given as XML at the index, or at the end for -1.
		/// </summary>
		public void Add(string stXml, int nIndex)
		{
			XElement item = XElement.Parse(stXml);
			XElement[] items = Items;
			if (nIndex >= 0 && nIndex < items.Length)
				items[nIndex].AddBeforeSelf(item);
			else
			{
				XElement custom = HostDeviceXml.Children(_parent, "Custom").FirstOrDefault();
				if (custom == null)
					_parent.Add(custom = new XElement("Custom"));
				custom.Add(item);
			}
		}

		public void RemoveAt(int nIndex)
		{
			Items[nIndex].Remove();
		}

		public void Clear()
		{
			HostDeviceXml.Children(_parent, "Custom").ToList().ForEach(c => c.RemoveNodes());
		}

		public IEnumerator GetEnumerator()
		{
			return HostDeviceXml.Children(_parent, "Custom").SelectMany(c => c.Elements()).Select(e => new HostCustomItem(e)).ToList().GetEnumerator();
		}
	}
}
