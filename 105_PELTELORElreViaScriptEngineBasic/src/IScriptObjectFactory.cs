/*
 * A collection of object factories, indexed by factory guid and searchable by type guid; each
 * factory reports its guid, object_type, namespace, name and description.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	[ReleasedInterface]
	public interface IScriptObjectFactories : System.Collections.Generic.IEnumerable<IScriptObjectFactory>
	{
		IScriptObjectFactory this[Guid factory_guid] { get; }
		System.Collections.Generic.IEnumerable<IScriptObjectFactory> search_factories_for(Guid typeguid);
	}

	[ReleasedInterface]
	public interface IScriptObjectFactory
	{
		Guid guid { get; }
		Guid object_type { get; }
		Guid object_namespace { get; }
		string name { get; }
		string description { get; }
	}
}
