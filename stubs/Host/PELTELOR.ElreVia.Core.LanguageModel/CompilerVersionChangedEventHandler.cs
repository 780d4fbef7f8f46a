// Stands in for the host framework's CompilerVersionChangedEventHandler.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public delegate void CompilerVersionChangedEventHandler(object sender, CompilerVersionChangedEventArgs e);
}
