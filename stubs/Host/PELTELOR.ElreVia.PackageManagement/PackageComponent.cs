// Stands in for the host framework's package component, read from a Component element of the manifest.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class PackageComponent : IComponent
	{
		public PackageComponent(Package package, XElement element)
		{
			Id = (int)element.Attribute("Id");
			Name = new LocalizedText((string)element.Attribute("Name"));
			Typical = (bool?)element.Attribute("Typical") ?? true;
			Items = element.Elements("Item").Select(i => (IItem)new PackageItem(package, i)).ToList();
			Dependencies = element.Elements("Dependency").Select(d => (int)d.Attribute("Component")).ToList();
		}

		public int Id { get; }

		public LocalizedText Name { get; }

		public bool Typical { get; }

		public IList<IItem> Items { get; }

		public IList<int> Dependencies { get; }

		public override string ToString() => Name.LocalizedString;
	}
}
