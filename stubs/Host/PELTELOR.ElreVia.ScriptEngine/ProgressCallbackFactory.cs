// Stands in for the host framework's ProgressCallbackFactory.
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public delegate IProgressCallback ProgressCallbackFactory();
}
