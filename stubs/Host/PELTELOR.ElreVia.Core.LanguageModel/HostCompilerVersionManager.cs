// Stands in for the host framework's compiler version manager: the system instance of ICompilerVersionManager6; it compares with the compiler version that is set on it (none by default).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
	public class HostCompilerVersionManager : ICompilerVersionManager7
	{
		private Version _compilerVersion;

		/// <summary>
		/// Setting another version tells the listeners of CompilerVersionChanged.
		/// </summary>
		public Version CompilerVersion
		{
			get { return _compilerVersion; }
			set
			{
				Version old = _compilerVersion;
				_compilerVersion = value;
				if (old != value)
					CompilerVersionChanged?.Invoke(this, new CompilerVersionChangedEventArgs(old, value));
			}
		}

		public event CompilerVersionChangedEventHandler CompilerVersionChanged;

		/// <summary>
		/// The version a build uses when none is set: the "Version" value of the environment options' "Compiler" key, else 3.5.20.0.
		/// </summary>
		public static Version DefaultCompilerVersion
		{
			get
			{
				PELTELOR.ElreVia.Core.Options.IOptionStorage options = ComponentManager.Singleton.TryGetSystemInstance<PELTELOR.ElreVia.Core.Options.IOptionStorage>();
				PELTELOR.ElreVia.Core.Options.IOptionKey key = options?.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.Environment).OpenSubKey("Compiler");
				Version version;
				if (key != null && key.HasValue("Version", typeof(string)) && Version.TryParse((string)key["Version"], out version))
					return version;
				return new Version(3, 5, 20, 0);
			}
		}

		/// <summary>
		/// Sets the default version on the system instance when it has none.
		/// </summary>
		public static void UseDefaultWhenNoneIsSet()
		{
			HostCompilerVersionManager versions = ComponentManager.Singleton.TryGetSystemInstance<ICompilerVersionManager>() as HostCompilerVersionManager;
			if (versions != null && versions.CompilerVersion == null)
				versions.CompilerVersion = DefaultCompilerVersion;
		}

		/// <summary>
		/// The compiler versions installed with the host (none until they are added).
		/// </summary>
		public System.Collections.Generic.List<Version> AvailableVersions { get; } = new System.Collections.Generic.List<Version>();

		public System.Collections.Generic.IEnumerable<Version> AvailableCompilerVersionsOEMFilteredNotReplaced
		{
			get { return AvailableVersions; }
		}

		public void SetCompilerVersion(Version version)
		{
			CompilerVersion = version;
		}

		public Version CompilerVersionToUse()
		{
			return CompilerVersion;
		}

		/// <summary>
		/// The stand-in uses one compiler version for every project.
		/// </summary>
		public Version CompilerVersionToUse(int nProjectHandle)
		{
			return CompilerVersion;
		}

		public bool CompilerVersionGreaterEq(ushort nMajor, ushort nMinor, ushort nServicePack, ushort nPatch)
		{
			return CompilerVersion != null && CompilerVersion >= new Version(nMajor, nMinor, nServicePack, nPatch);
		}

		public System.Collections.Generic.IEnumerable<Version> AvailableCompilerVersions
		{
			get { return AvailableVersions; }
		}
	}
}
