// Stands in for the host framework's project: it holds the handle, path, attributes and profile that are set on it; saving writes the project file with its profile name,
// active application and objects.
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
	public class HostProject : IProject6
	{
		public Objects.ISVNode[] SelectedSVNodes { get; set; }

		public void SelectSVNodes(Objects.ISVNode[] nodes, bool bExpand)
		{
			SelectedSVNodes = nodes;
		}

		public int Handle { get; set; }

		/// <summary>
		/// The id the project is known by; a library loaded as a project has its library id here.
		/// </summary>
		public string Id { get; set; }

		private System.Guid _activeApplication;

		public System.Guid ActiveApplication
		{
			get { return _activeApplication; }
			set
			{
				_activeApplication = value;
				ActiveApplicationChanged?.Invoke(this);
			}
		}

		public event ProjectEventHandler DirtyChanged;

		public event ProjectEventHandler ActiveApplicationChanged;

		public Profile Profile { get; set; }

		public string ProfileName { get; set; }

		public bool GetProfile(out Profile profile, out string stProfileName)
		{
			profile = Profile;
			stProfileName = ProfileName;
			return profile != null;
		}

		public string Path { get; set; }

		public List<System.Guid> Attributes { get; } = new List<System.Guid>();

		/// <summary>
		/// The project list the project is open in; closing the project removes it there.
		/// </summary>
		public HostProjects Owner { get; set; }

		public bool Dirty { get; private set; }

		public bool ExplicitlySaved { get; set; }

		public ProjectWriteProtectionMode WriteProtectionMode { get; set; }

		public void SetDirty()
		{
			Dirty = true;
			DirtyChanged?.Invoke(this);
		}

		public bool HasAttribute(System.Guid attribute)
		{
			return Attributes.Contains(attribute);
		}

		public bool Save()
		{
			HostXmlArchiveWriter writer = new HostXmlArchiveWriter();
			writer.Initialize(Path, System.Text.Encoding.UTF8);
			HostProjectContents contents = HostProjectContents.Of(Handle, ProfileName);
			contents.ActiveApplication = ActiveApplication;
			writer.Save(contents);
			Dirty = false;
			DirtyChanged?.Invoke(this);
			return true;
		}

		public bool Save(Profile profile, string stProfileName)
		{
			Profile = profile;
			ProfileName = stProfileName;
			return Save();
		}

		public bool Close()
		{
			if (Owner != null)
				Owner.Remove(this);
			return true;
		}

		public ProjectWriteProtectionMode GetWriteProtectionMode()
		{
			return WriteProtectionMode;
		}

		public void MakeWriteable(ProjectWriteProtectionMode mode)
		{
			WriteProtectionMode &= ~mode;
		}

		public void SetReadOnlyAttribute()
		{
			if (!Attributes.Contains(ProjectAttributes.ReadOnly))
				Attributes.Add(ProjectAttributes.ReadOnly);
		}

		public bool Primary
		{
			get { return Owner != null && Owner.PrimaryProject == this; }
		}

		public bool Library
		{
			get { return Path != null && Path.EndsWith(".library", System.StringComparison.OrdinalIgnoreCase); }
		}
	}
}
