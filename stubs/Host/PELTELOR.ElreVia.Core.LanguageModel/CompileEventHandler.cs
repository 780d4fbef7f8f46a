// Stands in for the host framework's CompileEventHandler.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public delegate void CompileEventHandler(object sender, CompileEventArgs e);
}
