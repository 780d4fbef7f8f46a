/*
 * Four stacked interfaces let a script create IEC objects such as POUs, variable lists, data
 * types, interfaces and persistent variables. Each later interface inherits the earlier ones and
 * adds creators, so the fourth offers every method. Each creator returns the new object as
 * IExtendedObject<IScriptObject>.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	[ReleasedInterface]
	[Extends("Script objects and projects which can contain IEC language objects", "3.5.9.0", typeof(IScriptObject), typeof(IScriptTreeObject))]
	public interface IScriptIecLanguageObjectContainer
	{
		/// <summary>
		/// Defaults to a function block; return_type, base_type and interfaces are plain strings
		/// and may stay null.
		/// </summary>
		IExtendedObject<IScriptObject> create_pou(string name, PouType type = PouType.FunctionBlock, Guid? language = null, string return_type = null, string base_type = null, string interfaces = null);
		IExtendedObject<IScriptObject> create_gvl(string name);
		IExtendedObject<IScriptObject> create_dut(string name, DutType type = DutType.Structure, string baseType = null);
		/// <summary>
		/// New interfaces extend __System.IQueryInterface unless baseInterfaces is given.
		/// </summary>
		IExtendedObject<IScriptObject> create_interface(string name, string baseInterfaces = "__System.IQueryInterface");
	}


	[ReleasedInterface]
	[Extends("Script objects and projects which can contain IEC language objects", "3.5.12.10", typeof(IScriptObject), typeof(IScriptTreeObject))]
	public interface IScriptIecLanguageObjectContainer2 : IScriptIecLanguageObjectContainer
	{
		/// <summary>
		/// Creates a special POU
		/// </summary>
		/// <param name="type">the type of the POU to be created.</param>
		IExtendedObject<IScriptObject> create_pou(SpecialPouType type);
	}

	[ReleasedInterface]
	[Extends("Script objects and projects which can contain IEC language objects", "4.1.0.0", typeof(IScriptObject), typeof(IScriptTreeObject))]
	public interface IScriptIecLanguageObjectContainer3 : IScriptIecLanguageObjectContainer2, IScriptIecLanguageObjectContainer
	{
		IExtendedObject<IScriptObject> create_persistentvars(string name);
	}

	[ReleasedInterface]
	public interface IScriptIecLanguageObjectContainer4 : IScriptIecLanguageObjectContainer3, IScriptIecLanguageObjectContainer2, IScriptIecLanguageObjectContainer
	{
		/// <summary>
		/// return_type has no default here, so callers must pass it.
		/// </summary>
		IExtendedObject<IScriptObject> create_function(string name, string return_type, Guid? language = null);
		/// <summary>
		/// Takes the same optional arguments as create_pou except return_type.
		/// </summary>
		IExtendedObject<IScriptObject> create_function_block(string name, Guid? language=null, string base_type=null, string interfaces=null);
		IExtendedObject<IScriptObject> create_program(string name, Guid? language=null);
	}
}
