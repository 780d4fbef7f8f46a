// Stands in for the host framework's CompilerVersionChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class CompilerVersionChangedEventArgs : EventArgs
	{
		public CompilerVersionChangedEventArgs(Version oldCompilerVersion, Version newCompilerVersion)
		{
			OldCompilerVersion = oldCompilerVersion;
			NewCompilerVersion = newCompilerVersion;
		}

		public Version OldCompilerVersion { get; }

		public Version NewCompilerVersion { get; }
	}
}
