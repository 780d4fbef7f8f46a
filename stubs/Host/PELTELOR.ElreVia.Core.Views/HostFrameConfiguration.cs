// Stands in for the host framework's frame configuration: read from an archive when a path is given, else the default one, in which each command category is a popup menu and a toolbar holding its commands.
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
		public IMenuConfiguration LoadMenuConfiguration(string stPath, IArchiveReporter reporter)
		{
			if (stPath != null)
				return (IMenuConfiguration)Read(stPath);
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

		public IToolbarConfiguration LoadToolbarConfiguration(string stPath, IArchiveReporter reporter)
		{
			if (stPath != null)
				return (IToolbarConfiguration)Read(stPath);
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
		/// The plug-ins' [TypeGuid] commands by the text of their category (the category's guid where it has no text).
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
				(ComponentManager.Singleton.TryCreateInstance(g.Key) as ICommandCategory)?.Text ?? g.Key.ToString("B"),
				g.Select(c => c.Key).OrderBy(guid => guid).ToArray())).OrderBy(p => p.Key, StringComparer.Ordinal).ToList();
		}
	}
}
