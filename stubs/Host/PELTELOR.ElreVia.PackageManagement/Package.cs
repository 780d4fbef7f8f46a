// Stands in for the host framework's package: the manifest package.manifest of a package file (a zip) or folder,
// <Package Id="{guid}" Version="1.0" Name="..."><Component Id="1" Name="..." Typical="true"><Item Kind="File" Path="sub/file"/></Component></Package>,
// and the source its item files are read from.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class Package : IPackage8
	{
		public const string ManifestFileName = "package.manifest";

		private readonly Func<string, Stream> _openSource;

		public Package(Stream manifestStream, Func<string, Stream> openSource)
		{
			_openSource = openSource;
			Manifest = XDocument.Load(manifestStream);
			XElement root = Manifest.Root;
			if (root == null || root.Name.LocalName != "Package")
				throw new InvalidDataException("The package manifest has no Package element.");
			Id = new Guid((string)root.Attribute("Id"));
			Version = new Version((string)root.Attribute("Version"));
			Name = new LocalizedText((string)root.Attribute("Name") ?? Id.ToString("B"));
			Id2 = (string)root.Attribute("Id2");
			Components = root.Elements("Component").Select(c => (IComponent)new PackageComponent(this, c)).ToList();
		}

		public XDocument Manifest { get; }

		public Guid Id { get; }

		public Version Version { get; }

		public LocalizedText Name { get; }

		public string Id2 { get; }

		public IList<IComponent> Components { get; }

		public IComponent FindComponent(int componentId) => Components.FirstOrDefault(c => c.Id == componentId);

		public ITargetDirectoryDefinition FindTargetDirectoryDefinition(int targetDirectoryId) => null;

		/// <summary>Opens a file of the package by its path inside the package.</summary>
		public Stream OpenSource(string path)
		{
			if (_openSource == null)
				throw new InvalidOperationException("Only the manifest of package " + Name + " was loaded.");
			return _openSource(path);
		}
	}
}
