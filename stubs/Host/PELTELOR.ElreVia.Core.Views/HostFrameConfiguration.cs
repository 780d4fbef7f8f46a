// Stands in for the host framework's frame configuration: read from an archive when a path is given, else the frame's own one: the one kept in the settings folder of the active profile, or the default one, in which each command category is a popup menu and a toolbar holding its commands. Changes made to the frame's own menu and toolbars are kept in the settings folder when the program ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
	public class HostFrameConfiguration : IFrameConfiguration
	{
		/// <summary>
		/// The folder that keeps the frame's menu and toolbars of the active profile.
		/// </summary>
		public static string SettingsFolder => System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "FrameSettings", ComponentManager.Singleton.ActiveProfileName ?? "Default");

		private IMenuConfiguration _menu;

		private IToolbarConfiguration _toolbars;

		public IMenuConfiguration LoadMenuConfiguration(string stPath, IArchiveReporter reporter)
		{
			if (stPath != null)
				return (IMenuConfiguration)Read(stPath);
			return _menu ?? (_menu = (IMenuConfiguration)Kept("Menu.xml", DefaultMenu));
		}

		public IToolbarConfiguration LoadToolbarConfiguration(string stPath, IArchiveReporter reporter)
		{
			if (stPath != null)
				return (IToolbarConfiguration)Read(stPath);
			return _toolbars ?? (_toolbars = (IToolbarConfiguration)Kept("Toolbars.xml", DefaultToolbars));
		}

		/// <summary>
		/// The configuration kept in the settings file, else the default one; it is written back to the file at the end of the program when it was changed.
		/// </summary>
		private static IArchivable Kept(string stFile, Func<IArchivable> createDefault)
		{
			string stPath = System.IO.Path.Combine(SettingsFolder, stFile);
			IArchivable configuration = System.IO.File.Exists(stPath) ? Read(stPath) : createDefault();
			string stLoaded = Serialize(configuration);
			AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
			{
				string stNow = Serialize(configuration);
				if (stNow == stLoaded)
					return;
				System.IO.Directory.CreateDirectory(SettingsFolder);
				System.IO.File.WriteAllText(stPath, stNow);
			};
			return configuration;
		}

		private static string Serialize(IArchivable configuration)
		{
			string stTemp = System.IO.Path.GetTempFileName();
			try
			{
				HostXmlArchiveWriter writer = new HostXmlArchiveWriter();
				writer.Initialize(stTemp, System.Text.Encoding.UTF8);
				writer.Save(configuration);
				return System.IO.File.ReadAllText(stTemp);
			}
			finally
			{
				System.IO.File.Delete(stTemp);
			}
		}

		private static IArchivable DefaultMenu()
		{
			HostMenuConfiguration configuration = new HostMenuConfiguration();
			foreach (KeyValuePair<string, Guid[]> category in Categories())
			{
				HostPopupMenuItem popup = new HostPopupMenuItem();
				popup.LocalizedNames.Add(CultureInfo.GetCultureInfo("en"), category.Key);
				foreach (Guid commandGuid in category.Value)
					popup.Add(new HostCommandMenuItem(commandGuid));
				configuration.Root.Add(popup);
			}
			return configuration;
		}

		private static IArchivable DefaultToolbars()
		{
			HostToolbarConfiguration configuration = new HostToolbarConfiguration();
			foreach (KeyValuePair<string, Guid[]> category in Categories())
			{
				HostToolbar toolbar = new HostToolbar(category.Key);
				foreach (Guid commandGuid in category.Value)
					toolbar.Items.Add(new HostCommandToolbarItem(commandGuid));
				configuration.Toolbars.Add(toolbar);
			}
			return configuration;
		}

		/// <summary>
		/// The stand-in's commands have no default keys.
		/// </summary>
		public IShortcutConfiguration LoadShortcutConfiguration(string stPath, IArchiveReporter reporter)
		{
			return stPath != null ? (IShortcutConfiguration)Read(stPath) : new HostShortcutConfiguration();
		}

		private static IArchivable Read(string stPath)
		{
			HostXmlArchiveReader reader = new HostXmlArchiveReader();
			reader.Initialize(stPath);
			return reader.Load();
		}

		/// <summary>
		/// The host's own command categories, which no plug-in declares: by the names the plug-ins' constants give them.
		/// </summary>
		private static readonly Dictionary<Guid, string> HostCategories = new Dictionary<Guid, string>
		{
			{ new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}"), "Device" },
			{ new Guid("{7550cc92-8a35-4635-a6a8-7b1882215928}"), "View" },
			{ new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}"), "Tools" },
			{ new Guid("{414200CE-C35B-4217-93A1-2D86F73732B0}"), "Build" },
			{ new Guid("{02ABB186-7154-49dd-9B61-6357AC0D60EE}"), "Object" },
			{ new Guid("{ab91ad5b-a221-457b-b0a7-04dec62342cb}"), "Help" }
		};

		/// <summary>
		/// The plug-ins' [TypeGuid] commands by the text of their category (a host category's name, else the category's guid where it has no text).
		/// A command that cannot be created here is left out.
		/// </summary>
		private static IEnumerable<KeyValuePair<string, Guid[]>> Categories()
		{
			List<KeyValuePair<Guid, ICommand>> commands = new List<KeyValuePair<Guid, ICommand>>();
			foreach (Type type in ComponentManager.Singleton.ComponentTypes.Where(t => typeof(ICommand).IsAssignableFrom(t) && !t.IsAbstract))
			{
				try
				{
					commands.Add(new KeyValuePair<Guid, ICommand>(TypeGuidAttribute.FromType(type).Guid, (ICommand)ComponentManager.Singleton.Instantiate(type)));
				}
				catch (Exception)
				{
				}
			}
			return commands.GroupBy(c => c.Value.Category).Select(g => new KeyValuePair<string, Guid[]>(
				(ComponentManager.Singleton.TryCreateInstance(g.Key) as ICommandCategory)?.Text ?? (HostCategories.TryGetValue(g.Key, out string stName) ? stName : g.Key.ToString("B")),
				g.Select(c => c.Key).OrderBy(guid => guid).ToArray())).OrderBy(p => p.Key, StringComparer.Ordinal).ToList();
		}
	}
}
