// Stands in for the host framework's ICompilerVersionManager6.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompilerVersionManager6 : ICompilerVersionManager2
	{
		bool CompilerVersionGreaterEq(ushort nMajor, ushort nMinor, ushort nServicePack, ushort nPatch = 0);

		System.Collections.Generic.IEnumerable<System.Version> AvailableCompilerVersions { get; }

		event CompilerVersionChangedEventHandler CompilerVersionChanged;
	}
}
