// Stands in for the host framework's CompilerVersionChangedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class CompilerVersionChangedEventArgs : EventArgs
	{
	}
}
