// Stands in for the host framework's installation context: the components and profiles chosen for one package;
// the package engine stand-in installs and uninstalls through it.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class PackageInstallationContext : IPackageInstallationContext9
	{
		private readonly HashSet<int> _selectedComponents = new HashSet<int>();
		private readonly HashSet<string> _selectedProfiles = new HashSet<string>();

		public PackageInstallationContext(IPackage package, InstallationMode mode, bool hideInUI, string packagePath)
		{
			Package = package;
			Mode = mode;
			HideInUI = hideInUI;
			if (!string.IsNullOrEmpty(packagePath))
			{
				PackagePath = System.IO.Path.GetDirectoryName(packagePath);
				FileName = System.IO.Path.GetFileName(packagePath);
			}
		}

		public IPackage Package { get; }

		public InstallationMode Mode { get; }

		public bool HideInUI { get; }

		public string PackagePath { get; }

		public string FileName { get; }

		public bool ProhibitUninstallation => false;

		public bool NeedRestart { get; set; }

		public bool NeedOptionProtection => false;

		public bool HideProfileSelectionList => false;

		public bool AvoidDeferredInstallation { get; set; }

		public IDictionary<int, string> TargetDirectories { get; } = new Dictionary<int, string>();

		public void SelectComplete()
		{
			SetSelectedComponents(Package.Components.Select(c => c.Id).ToArray());
		}

		public void SelectTypical()
		{
			SetSelectedComponents(Package.Components.Where(c => (c as PackageComponent)?.Typical != false).Select(c => c.Id).ToArray());
		}

		public void SelectComponent(int componentId, bool selected)
		{
			if (selected && Package.FindComponent(componentId) != null)
				_selectedComponents.Add(componentId);
			else
				_selectedComponents.Remove(componentId);
		}

		public void SetSelectedComponents(int[] componentIds)
		{
			_selectedComponents.Clear();
			foreach (int id in componentIds)
				SelectComponent(id, true);
		}

		public int[] GetSelectedComponents() => _selectedComponents.OrderBy(i => i).ToArray();

		/// <summary>The stand-in's packages name no prerequisites.</summary>
		public bool AssertEnvironmentPrerequisites(out int failedComponent, out Exception exception)
		{
			failedComponent = -1;
			exception = null;
			return true;
		}

		/// <summary>The stand-in's packages install files only, into no profile.</summary>
		public bool RequiresTargetProfile() => false;

		public string[] CalculatePossibleTargetProfiles() => ComponentManager.Singleton.ProfileList.Profiles.Keys.ToArray();

		public IEnumerable<string> CalculatePossibleTargetProfiles(out Exception reasonForNone)
		{
			reasonForNone = null;
			return CalculatePossibleTargetProfiles();
		}

		public void SelectTargetProfile(string profileName, bool selected)
		{
			if (selected)
				_selectedProfiles.Add(profileName);
			else
				_selectedProfiles.Remove(profileName);
		}

		public string[] GetSelectedTargetProfiles() => _selectedProfiles.ToArray();

		public int[] GetRequiredTargetDirectoryIdsToConfigure() => new int[0];

		public void SetTargetDirectory(int targetDirectoryId, string targetDirectory)
		{
			TargetDirectories[targetDirectoryId] = targetDirectory;
		}

		public event EventHandler<ComponentProgressEventArgs> ComponentProgress;

		public event EventHandler<ItemProgressEventArgs> ItemProgress;

		public event EventHandler<LogItemExceptionEventArgs> LogItemException;

		public event EventHandler<PostInstallActionProgressEventArgs> PostInstallActionProgress;

		/// <summary>Raises the event; true when a handler asked to cancel.</summary>
		public bool OnComponentProgress(ComponentProgressEventArgs e)
		{
			ComponentProgress?.Invoke(this, e);
			return e.Cancel;
		}

		public bool OnItemProgress(ItemProgressEventArgs e)
		{
			ItemProgress?.Invoke(this, e);
			return e.Cancel;
		}

		public bool OnLogItemException(LogItemExceptionEventArgs e)
		{
			LogItemException?.Invoke(this, e);
			return e.Cancel;
		}

		public bool OnPostInstallActionProgress(PostInstallActionProgressEventArgs e)
		{
			PostInstallActionProgress?.Invoke(this, e);
			return e.Cancel;
		}
	}
}
