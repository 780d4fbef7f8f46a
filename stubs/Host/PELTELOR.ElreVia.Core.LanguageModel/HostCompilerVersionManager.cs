// Stands in for the host framework's compiler version manager: the system instance of ICompilerVersionManager6; it compares with the compiler version that is set on it (none by default).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	[SystemInterface("PELTELOR.ElreVia.Core.LanguageModel.ICompilerVersionManager")]
	public class HostCompilerVersionManager : ICompilerVersionManager6
	{
		public Version CompilerVersion { get; set; }

		public bool CompilerVersionGreaterEq(ushort nMajor, ushort nMinor, ushort nServicePack, ushort nPatch)
		{
			return CompilerVersion != null && CompilerVersion >= new Version(nMajor, nMinor, nServicePack, nPatch);
		}
	}
}
