using PELTELOR.ElreVia.Core.Components;
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>
    /// The object containing the standard online application and tools (generator/debug manager)
    /// </summary>
    [ReleasedInterface]
    public interface IScriptOnline
    {
        /// <summary>
        /// Create/return an online application instance. 
        /// If no application is given, a default application is chosen. 
        /// If there are several ones at a geateway, we return the first one..
        /// </summary>
        /// <param name="application">The optional application that should be used for the online connection</param>
        IScriptOnlineApplication create_online_application([Optional] IExtendedObject<IScriptObject> application);

		/// <summary>
		/// returns ForcingMode.Unforce, for backwards compatibility.
		/// </summary>
		String UNFORCE { get; }

        /// <summary>
        /// returns ForcingMode.UnforceRestore, for backwards compatibility.
        /// </summary>
        String UNFORCE_RESTORE { get; }

	}
}
