/*
 * Marker that reports the object it is attached to as transient; it holds no state, so the one
 * shared SINGLETON suffices.
 */
namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	public class ScriptTransientObjectMarker : PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTransientObjectMarker
	{
		internal static readonly ScriptTransientObjectMarker SINGLETON =
			new ScriptTransientObjectMarker();

		public bool is_transient_object
		{
			get { return true; }
		}

	}
}
