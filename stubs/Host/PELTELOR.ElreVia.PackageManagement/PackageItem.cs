// Stands in for the host framework's package item, read from an Item element: a file that installs at its Path below the install root.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class PackageItem : IItem
	{
		private readonly Package _package;

		public PackageItem(Package package, XElement element)
		{
			_package = package;
			Kind = (ItemKind)Enum.Parse(typeof(ItemKind), (string)element.Attribute("Kind") ?? "File");
			Path = ((string)element.Attribute("Path")).Replace('\\', '/');
		}

		public ItemKind Kind { get; }

		public string Path { get; }

		public string GetKindText() => Kind.ToString();

		public string GetDataText() => Path;

		public string GetDataId(IPackageInstallationContext context) => Path;

		/// <summary>The SHA-256 of the item's file in the package, as hex digits.</summary>
		public string GetSourceChecksum(IPackageInstallationContext context)
		{
			using (Stream stream = _package.OpenSource(Path))
			using (SHA256 sha = SHA256.Create())
				return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", "");
		}

		public Stream OpenSource() => _package.OpenSource(Path);
	}
}
