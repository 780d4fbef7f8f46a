/*
 * A library reference that also exposes its underlying managed library object.
 */
using PELTELOR.ElreVia.Core.Components;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	[ReleasedInterface]
	public interface IScriptManagedLibraryReference : IScriptLibraryReference
	{
		IManagedLib managed_library { get; }
	}
}
