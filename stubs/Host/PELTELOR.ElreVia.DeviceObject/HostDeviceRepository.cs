// Stands in for the host framework's device repository (its device description converters are not rebuilt): it keeps the descriptions
// installed to each source in memory with their XML (identification: Type, Id, Version, ModuleId; information: Name, Description, Vendor,
// OrderNumber, Category, Family, the additional files by key, left where they lie; the connectors, parameters and custom items that devices made
// from it get; the modules it describes, each installed as a description of its own), and from a vendor description
// file VendorId, Version, Name, Address, Phone, Fax, Email and Web. A file imported through a converter is handed to the converter
// factory of that guid, and each description it gives is installed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.DeviceObject
{
	[SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceRepository")]
	public class HostDeviceRepository : IDeviceRepository7
	{
		private readonly HostRepositorySourceCollection _sources = new HostRepositorySourceCollection();

		private readonly List<Tuple<IDeviceDescription, IRepositorySource>> _devices = new List<Tuple<IDeviceDescription, IRepositorySource>>();

		private readonly List<Tuple<IVendorDescription, IRepositorySource>> _vendors = new List<Tuple<IVendorDescription, IRepositorySource>>();

		public HostDeviceRepository()
		{
			_sources.Add(new HostRepositorySource("System", true));
		}

		public event EventHandler<DeviceRepositoryEventArgs> DescriptionInstalled;

		public event EventHandler<DeviceRepositoryEventArgs> DescriptionUninstalled;

		public event EventHandler<DeviceRepositoryEventArgs> DescriptionUpdated;

		/// <summary>
		/// Raised before an installed description is replaced; a handler that cancels it makes the import throw its reason.
		/// </summary>
		public event EventHandler<DeviceRepositoryCancelEventArgs> DescriptionUpdating;

		public IRepositorySourceCollection Sources => _sources;

		public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion)
		{
			return new HostDeviceIdentification(nType, stId, stVersion);
		}

		public IModuleIdentification CreateModuleIdentification(int nType, string stId, string stVersion, string stModuleId)
		{
			return new HostModuleIdentification(nType, stId, stVersion, stModuleId);
		}

		public IDeviceDescription GetDevice(IDeviceIdentification deviceId)
		{
			return _devices.Select(d => d.Item1).FirstOrDefault(d => d.DeviceIdentification.Equals(deviceId));
		}

		public IDeviceDescription GetDevice(IDeviceIdentification deviceId, out IRepositorySource source)
		{
			Tuple<IDeviceDescription, IRepositorySource> entry = _devices.FirstOrDefault(d => d.Item1.DeviceIdentification.Equals(deviceId));
			source = entry?.Item2;
			return entry?.Item1;
		}

		public IDeviceCollection GetAllDevices()
		{
			return new HostDeviceCollection(_devices.Select(d => d.Item1));
		}

		public IDeviceCollection GetAllDevices(IRepositorySource source)
		{
			return new HostDeviceCollection(_devices.Where(d => d.Item2 == source).Select(d => d.Item1));
		}

		/// <summary>
		/// Every installed version of the device with the type and id of the identification.
		/// </summary>
		public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId)
		{
			return new HostDeviceCollection(_devices.Select(d => d.Item1).Where(d => IsVersionOf(d, contextDeviceId)));
		}

		public IDeviceCollection GetAllDevices(IDeviceIdentification deviceId, IRepositorySource source)
		{
			return new HostDeviceCollection(_devices.Where(d => d.Item2 == source && IsVersionOf(d.Item1, deviceId)).Select(d => d.Item1));
		}

		public IVendorDescription[] GetAllVendorDescriptions()
		{
			return _vendors.Select(v => v.Item1).ToArray();
		}

		public IVendorDescription[] GetAllVendorDescriptions(IRepositorySource source)
		{
			return _vendors.Where(v => v.Item2 == source).Select(v => v.Item1).ToArray();
		}

		public IVendorDescription GetVendorDescription(int nVendorId)
		{
			return _vendors.Select(v => v.Item1).FirstOrDefault(v => v.VendorId == nVendorId);
		}

		/// <summary>
		/// The device categories are the plug-ins' category classes: by guid the one of that type guid.
		/// </summary>
		public IDeviceCategory GetDeviceCategory(Guid category)
		{
			return ComponentManager.Singleton.TryCreateInstance<IDeviceCategory>(category);
		}

		/// <summary>
		/// The plug-ins' category class of that number, or null.
		/// </summary>
		public IDeviceCategory GetDeviceCategory(int nCategory)
		{
			return ComponentManager.Singleton.FindImplementations(typeof(IDeviceCategory)).Where(t => !t.IsAbstract)
				.Select(t => (IDeviceCategory)ComponentManager.Singleton.Instantiate(t)).FirstOrDefault(c => c.Category == nCategory);
		}

		public IDeviceFamily GetDeviceFamily(string stFamily)
		{
			return null;
		}

		/// <summary>
		/// A file that a converter's file filter names (other than the native one) is handed to that converter; any other is read as XML.
		/// </summary>
		public IDeviceIdentification ImportDevice(string stPath, IRepositorySource source)
		{
			return ImportDevice(stPath, source, true);
		}

		public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource source, string stSourcePath)
		{
			return ImportDevice(stream, source, stSourcePath, true);
		}

		public IDeviceIdentification ImportDevice(string stPath, IRepositorySource source, bool bSaveDeviceCache)
		{
			foreach (Type type in ComponentManager.Singleton.FindImplementations(typeof(IDeviceDescriptionConverterFactory)))
			{
				IDeviceDescriptionConverterFactory factory = (IDeviceDescriptionConverterFactory)ComponentManager.Singleton.Instantiate(type);
				if (!(factory is HostNativeDeviceDescriptionConverterFactory) && FilterMatches(factory.FileFilter, stPath))
					return ImportDevice(stPath, source, TypeGuidAttribute.FromObject(factory).Guid, bSaveDeviceCache);
			}
			using (Stream stream = File.OpenRead(stPath))
				return ImportDevice(stream, source, stPath, bSaveDeviceCache);
		}

		private static bool FilterMatches(string stFilter, string stPath)
		{
			string[] parts = (stFilter ?? string.Empty).Split('|');
			return parts.Where((p, i) => i % 2 == 1).SelectMany(p => p.Split(';')).Select(p => p.Trim())
				.Any(p => p.Contains("*.") && p != "*.*" && System.Text.RegularExpressions.Regex.IsMatch(Path.GetFileName(stPath),
					"^" + System.Text.RegularExpressions.Regex.Escape(p).Replace("\\*", ".*").Replace("\\?", ".") + "$", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
		}

		public IDeviceIdentification ImportDevice(string stPath, IRepositorySource source, Guid converterFactoryGuid, bool bSaveDeviceCache)
		{
			IDeviceDescriptionConverter converter = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverterFactory>(converterFactoryGuid).Create();
			try
			{
				bool bImported;
				using (Stream stream = File.OpenRead(stPath))
					bImported = converter.Import(stream, stPath);
				if (!bImported)
				{
					List<ConverterMessage> messages = (converter as IDeviceDescriptionConverterMessages)?.Messages ?? new List<ConverterMessage>();
					throw new InvalidOperationException(stPath + ": " + string.Join("; ", messages.Select(m => m.Message)));
				}
				IDeviceIdentification deviceId = null;
				for (int i = 0; i < converter.DeviceDescriptionCount; i++)
				{
					using (MemoryStream description = new MemoryStream())
					{
						converter.GetDeviceDescription(i, description);
						description.Position = 0;
						deviceId = ImportDevice(description, source, stPath, bSaveDeviceCache) ?? deviceId;
					}
				}
				return deviceId;
			}
			finally
			{
				converter.CleanUp();
			}
		}

		public IDeviceIdentification ImportDevice(Stream stream, IRepositorySource source, string stSourcePath, bool bSaveDeviceCache)
		{
			XElement root = XDocument.Load(stream).Root;
			List<XElement> modules = root.Elements("ModuleDevice").ToList();
			modules.ForEach(module => module.Remove());
			XElement original = new XElement(root);
			HostDeviceXml.Expand(root);
			XElement ident = Element(root, "DeviceIdentification");
			XElement info = Element(root, "DeviceInfo");
			if (ident == null)
				return null;
			string stModuleId = Text(ident, "ModuleId");
			IDeviceIdentification deviceId = stModuleId == null
				? new HostDeviceIdentification(int.Parse(Text(ident, "Type")), Text(ident, "Id"), Text(ident, "Version"))
				: new HostModuleIdentification(int.Parse(Text(ident, "Type")), Text(ident, "Id"), Text(ident, "Version"), stModuleId);
			HostDeviceInfo deviceInfo = new HostDeviceInfo
			{
				Name = HostDeviceXml.Text(Element(info, "Name")),
				Description = HostDeviceXml.Text(Element(info, "Description")),
				Vendor = HostDeviceXml.Text(Element(info, "Vendor")),
				OrderNumber = Text(info, "OrderNumber"),
				Categories = Texts(info, "Category").Select(int.Parse).ToArray(),
				Families = Texts(info, "Family"),
				AdditionalFiles = AdditionalFiles(root, info, stSourcePath)
			};
			ReadTargetSettings(Element(root, "TargetSettings"), deviceId);
			if (_devices.Any(d => d.Item2 == source && d.Item1.DeviceIdentification.Equals(deviceId)))
			{
				DeviceRepositoryCancelEventArgs updating = new DeviceRepositoryCancelEventArgs(deviceId);
				DescriptionUpdating?.Invoke(this, updating);
				if (updating.CancelReason != null)
					throw updating.CancelReason;
			}
			bool bUpdate = _devices.RemoveAll(d => d.Item2 == source && d.Item1.DeviceIdentification.Equals(deviceId)) > 0;
			_devices.Add(Tuple.Create<IDeviceDescription, IRepositorySource>(new HostDeviceDescription(deviceId, deviceInfo, root), source));
			(bUpdate ? DescriptionUpdated : DescriptionInstalled)?.Invoke(this, new DeviceRepositoryEventArgs(deviceId));
			foreach (XElement module in modules)
				ImportModule(original, module, source, stSourcePath, bSaveDeviceCache);
			return deviceId;
		}

		/// <summary>
		/// The description's target settings: each <setting name=".."> gives its value (its <value> child, else its text) under the path of
		/// the names of the <section>s around it, joined by '\' (e.g. memory-layout\input-size).
		/// </summary>
		private static void ReadTargetSettings(XElement targetSettings, IDeviceIdentification deviceId)
		{
			HostTargetSettingsCollection collection = ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>()?.Settings as HostTargetSettingsCollection;
			if (targetSettings == null || collection == null)
				return;
			HostTargetSettings settings = collection.GetSettings(deviceId);
			foreach (XElement setting in targetSettings.Descendants().Where(e => e.Name.LocalName == "setting"))
			{
				string stPath = string.Join("\\", setting.AncestorsAndSelf().TakeWhile(e => e != targetSettings).Reverse().Select(e => (string)e.Attribute("name")));
				settings.Values[stPath] = (Element(setting, "value") ?? setting).Value;
			}
		}

		/// <summary>
		/// A module that the description brings is installed as a description of its own, with the description's types, strings and files.
		/// </summary>
		private void ImportModule(XElement original, XElement module, IRepositorySource source, string stSourcePath, bool bSaveDeviceCache)
		{
			XElement root = new XElement(original.Name, original.Attributes(), original.Elements().Where(e => e.Name != "Device"), new XElement("Device", module.Elements()));
			using (MemoryStream stream = new MemoryStream())
			{
				root.Save(stream);
				stream.Position = 0;
				ImportDevice(stream, source, stSourcePath, bSaveDeviceCache);
			}
		}

		/// <summary>
		/// The files that the device information names by key; a file name that is not rooted lies beside the description's source.
		/// </summary>
		private static HostRepositoryFileReferenceCollection AdditionalFiles(XElement root, XElement info, string stSourcePath)
		{
			HostRepositoryFileReferenceCollection files = new HostRepositoryFileReferenceCollection();
			if (info == null)
				return files;
			foreach (XElement additional in info.Elements("AdditionalFile"))
			{
				string stIdentifier = additional.Value.Substring(additional.Value.IndexOf(':') + 1);
				XElement file = root.Descendants("File").FirstOrDefault(f => (string)f.Attribute("identifier") == stIdentifier);
				if (file == null)
					continue;
				string stPath = Path.IsPathRooted(file.Value) || string.IsNullOrEmpty(stSourcePath) ? file.Value : Path.Combine(Path.GetDirectoryName(stSourcePath), file.Value);
				files.Add((string)additional.Attribute("key"), new HostRepositoryFileReference(stPath));
			}
			return files;
		}

		public IVendorDescription ImportVendorDescription(string stPath, IRepositorySource source)
		{
			using (Stream stream = File.OpenRead(stPath))
				return ImportVendorDescription(stream, source, stPath);
		}

		public IVendorDescription ImportVendorDescription(Stream stream, IRepositorySource source, string stSourcePath)
		{
			XElement root = XDocument.Load(stream).Root;
			HostVendorDescription vendor = new HostVendorDescription
			{
				VendorId = int.Parse(Text(root, "VendorId")),
				Version = Text(root, "Version"),
				Name = Text(root, "Name"),
				Addresses = Texts(root, "Address"),
				Phones = Texts(root, "Phone"),
				Faxes = Texts(root, "Fax"),
				MailAddresses = Texts(root, "Email"),
				WebAddresses = Texts(root, "Web")
			};
			RemoveVendorDescription(vendor.VendorId, source);
			_vendors.Add(Tuple.Create<IVendorDescription, IRepositorySource>(vendor, source));
			return vendor;
		}

		public void RemoveDevice(IDeviceIdentification deviceId, IRepositorySource source, bool bSaveDeviceCache)
		{
			if (_devices.RemoveAll(d => d.Item2 == source && d.Item1.DeviceIdentification.Equals(deviceId)) > 0)
				DescriptionUninstalled?.Invoke(this, new DeviceRepositoryEventArgs(deviceId));
		}

		public void RemoveVendorDescription(int nVendorId, IRepositorySource source)
		{
			_vendors.RemoveAll(v => v.Item2 == source && v.Item1.VendorId == nVendorId);
		}

		/// <summary>
		/// The stand-in keeps no device cache on disk.
		/// </summary>
		public void RebuildDeviceCache()
		{
		}

		public void SaveDeviceCache()
		{
		}

		private static bool IsVersionOf(IDeviceDescription device, IDeviceIdentification deviceId)
		{
			return device.DeviceIdentification.Type == deviceId.Type && device.DeviceIdentification.Id == deviceId.Id;
		}

		private static XElement Element(XElement parent, string stName)
		{
			return parent?.Descendants().FirstOrDefault(e => e.Name.LocalName == stName);
		}

		private static string Text(XElement parent, string stName)
		{
			return Element(parent, stName)?.Value;
		}

		private static string[] Texts(XElement parent, string stName)
		{
			return parent == null ? new string[0] : parent.Descendants().Where(e => e.Name.LocalName == stName).Select(e => e.Value).ToArray();
		}
	}
}
