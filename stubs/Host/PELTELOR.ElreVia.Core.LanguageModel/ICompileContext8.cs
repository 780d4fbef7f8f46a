// Stands in for the host framework's ICompileContext8.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>
	/// Adds instance-path and library-namespace queries.
	/// </summary>
	public interface ICompileContext8 : ICompileContext6
	{
		string[] InstancePaths(ISignature signature, out IVariable[] constValues, out ISignature[] signatures, bool bIncludeGlobals, bool bIncludeHidden, bool bIncludeLibraries);

		string GetLibraryNamespace(string stLibraryPath);
	}
}
