// Stands in for the host framework's ICompileContext10.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext10 : ICompileContext6
	{
		int PointerSize { get; }

		string[] InstancePaths(ISignature signature, out IVariable[] constValues, out ISignature[] signatures, bool bIncludeGlobals, bool bIncludeHidden, bool bIncludeLibraries);
	}
}
