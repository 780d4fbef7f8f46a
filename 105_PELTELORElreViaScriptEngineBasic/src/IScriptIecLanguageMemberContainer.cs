/*
 * Creates property, method, action and transition members and returns each new object; language
 * accepts GUIDs like those from IScriptImplementationLanguages.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	[ReleasedInterface]
	[Extends("Script objects and projects which can contain IEC language members", "3.5.9.0", typeof(IScriptObject))]
	public interface IScriptIecLanguageMemberContainer
	{
		/// <summary>
		/// Only this creator defaults return_type to "int"; create_method defaults it to null.
		/// </summary>
		IExtendedObject<IScriptObject> create_property(string name, string return_type = "int", Guid? language = null);
		IExtendedObject<IScriptObject> create_method(string name, string return_type = null, Guid? language = null);
		IExtendedObject<IScriptObject> create_action(string name, Guid? language = null);
		IExtendedObject<IScriptObject> create_transition(string name, Guid? language = null);
	}
}
