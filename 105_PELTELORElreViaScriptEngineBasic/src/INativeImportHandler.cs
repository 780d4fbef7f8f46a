using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	/// <summary>
	/// Decides the conflicts of a native import and receives its progress.
	/// </summary>
	[ReleasedInterface]
	public interface INativeImportHandler
	{
		NativeImportResolve conflict(string name, IExtendedObject<IScriptObject> existing_object, Guid new_object_guid);

		void progress(string name, IExtendedObject<IScriptObject> new_object, Exception exception);

		void skipped(IList<object> object_names);
	}
}
