/*
 * Small adapter objects that tell script code which textual parts an object has. Each reports its
 * parts through the has_textual_declaration and has_textual_implementation flags and implements
 * the matching interface to expose the IScriptTextDocument it was built with. The constructors
 * assert that every document passed in is non-null.
 */
using System.Diagnostics;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	/// <summary>
	/// For objects with neither part. Both flags are constantly false and it holds no document, so
	/// one shared instance serves every such object.
	/// </summary>
	internal class ScriptNonTextualObject : PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextualObjectMarker
	{
		internal static readonly ScriptNonTextualObject Singleton = new ScriptNonTextualObject();

		public bool has_textual_declaration
		{
			get { return false; }
		}

		public bool has_textual_implementation
		{
			get { return false; }
		}
	}


	/// <summary>
	/// Declaration only: has_textual_declaration is true, and no implementation member is offered.
	/// </summary>
	internal class ScriptTextualDeclarationObject :
		PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObjectWithTextualDeclaration,
		PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextualObjectMarker
	{
		private readonly PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument _declaration;

		internal ScriptTextualDeclarationObject(
			PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument declaration)
		{
			Trace.Assert(declaration != null);
			_declaration = declaration;
		}

		public bool has_textual_declaration
		{
			get { return true; }
		}

		public bool has_textual_implementation
		{
			get { return false; }
		}

		public IScriptTextDocument textual_declaration
		{
			get { return _declaration; }
		}
	}


	/// <summary>
	/// Implementation only, the mirror image of the declaration-only wrapper.
	/// </summary>
	internal class ScriptTextualImplementationObject :
		PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObjectWithTextualImplementation,
		PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextualObjectMarker
	{
		private readonly PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument
			_implementation;

		internal ScriptTextualImplementationObject(
			PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument implementation)
		{
			Trace.Assert(implementation != null);
			_implementation = implementation;
		}

		public bool has_textual_declaration
		{
			get { return false; }
		}

		public bool has_textual_implementation
		{
			get { return true; }
		}

		public IScriptTextDocument textual_implementation
		{
			get { return _implementation; }
		}
	}


	/// <summary>
	/// Holds both documents and implements both interfaces, so it can be cast to either one.
	/// </summary>
	internal class ScriptTextualDeclarationImplementationObject :
		PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObjectWithTextualDeclaration,
		PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextualObjectMarker,
		PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObjectWithTextualImplementation
	{
		private readonly PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument
			_declaration;

		private readonly PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument
			_implementation;

		internal ScriptTextualDeclarationImplementationObject(
			PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument declaration,
			PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument implementation)
		{
			Trace.Assert(declaration != null);
			Trace.Assert(implementation != null);
			_declaration = declaration;
			_implementation = implementation;
		}

		public bool has_textual_declaration
		{
			get { return true; }
		}

		public bool has_textual_implementation
		{
			get { return true; }
		}

		public IScriptTextDocument textual_declaration
		{
			get
			{
				return _declaration;
			}
		}

		public IScriptTextDocument textual_implementation
		{
			get
			{
				return _implementation;
			}
		}
	}
}
