/*
 * Decides which script text documents a project object exposes, from its object type and the types
 * of its embedded objects. Recognizes answers whether any document applies, and GetTextDocuments
 * builds the declaration document, the implementation document, or both, through
 * ScriptDriverProjects.Instance, handing over one of two static getters. The getters resolve the
 * text later: the declaration through the object's Interface member and the implementation through
 * its Implementation member. Both methods apply the same type tests, except that INVLObject gets a
 * separate branch in GetTextDocuments.
 */
using System;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	/// <summary>
	/// Registered under a fixed type GUID; the only state is the two static delegates below.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{54d6356e-35ac-4e4a-ad61-3e1a6bd791d9}")]
	public class DefaultScriptTextDocumentProvider : PELTELOR.ElreVia.ScriptEngine.IScriptObjectTextDocumentProvider
	{

		/// <summary>
		/// Built once from the method group, so every declaration document created here shares one
		/// getter instance.
		/// </summary>
		private static readonly PELTELOR.ElreVia.ScriptEngine.TextDocumentGetter GetDeclarationDelegate = 
			GetDeclarationMethod;

		/// <summary>
		/// The same for implementation documents, built from GetImplementationMethod.
		/// </summary>
		private static readonly PELTELOR.ElreVia.ScriptEngine.TextDocumentGetter GetImplementationDelegate = 
			GetImplementationMethod;


		/// <summary>
		/// Returns true when at least one text document can be made. Embedded slot 0 is checked for
		/// a textual variable declaration; for POUs, POU methods and property accessors, slot 1 is
		/// also checked for an ST implementation. Actions and transitions only have slot 0 checked,
		/// and there for an ST implementation. Example: a POU with embedded types [text var decl,
		/// non-ST body] still returns true through slot 0.
		/// </summary>
		public bool Recognizes(Type objectType, Type[] embeddedObjectTypes)
		{
			// With no embedded types nothing can be exposed, so null and empty arrays both return
			// false before any index is read.
			if(embeddedObjectTypes == null || embeddedObjectTypes.Length < 1)
			{
				return false;
			}
			if(
				typeof(PELTELOR.ElreVia.POUObject.IPOUObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.MethodObject.IPOUMethodObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject).IsAssignableFrom(objectType)
				)
			{
				if (typeof(PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]))
				{
					return true;
				}
				// The length test guards the slot-1 read, so a POU with a single embedded object
				// is judged by slot 0 alone.
				if(
					embeddedObjectTypes.Length >= 2
					&&
					typeof(PELTELOR.ElreVia.STObject.ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[1])
					)
				{
					return true;
				}
			}
			else if(
				typeof(PELTELOR.ElreVia.ActionObject.IActionObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.TransitionObject.ITransitionObject).IsAssignableFrom(objectType)
				)
			{
				if (typeof(PELTELOR.ElreVia.STObject.ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]))
				{
					return true;
				}
			}
			else if (
				typeof(PELTELOR.ElreVia.GVLObject.IGVLObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.DUTObject.IDUTObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.PropertyObject.IPropertyObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.InterfaceObject.IInterfaceObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.MethodObject.IInterfaceMethodObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.PropertyObject.IInterfacePropertyObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.PropertyObject.IInterfacePropertyAccessorObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.NVLObject.INVLObject).IsAssignableFrom(objectType)
				||
				ReflectionHelper.IsAssignableFrom(TEXTLISTENUMERATIONOBJECT_TYPE, objectType)
				)
			{
				// The declaration-only group: IGVLObject, IDUTObject, property, interface and NVL
				// types and text list enumerations. Only slot 0 matters here.
				if (typeof(PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]))
				{
					return true;
				}
			}
			// Any other object type, or a matching type whose embedded types don't fit, is not
			// recognized.
			return false;
		}
		/// <summary>
		/// Both outputs start null and are filled only for the parts found, so the caller gets null
		/// for each part that does not apply. Example: a POU with embedded types [text var decl, ST
		/// implementation] gets both documents, while one with only [text var decl] leaves
		/// implementation null.
		/// </summary>
		public void GetTextDocuments(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos, PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObject baseObject, out PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument declaration, out PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptTextDocument implementation)
		{
			declaration = null;
			implementation = null;

			// mos supplies only the types to test; the created documents are bound to baseObject.
			System.Type objectType = mos.ObjectType;
			System.Type[] embeddedObjectTypes = mos.EmbeddedObjectTypes;
			if(embeddedObjectTypes == null || embeddedObjectTypes.Length < 1)
			{
				return;
			}
			if(
				typeof(PELTELOR.ElreVia.POUObject.IPOUObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.MethodObject.IPOUMethodObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject).IsAssignableFrom(objectType)
				)
			{
				if (typeof(PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]))
				{
					// Declaration and implementation are tested independently, so a POU can
					// receive either one, both, or neither.
					declaration = ScriptDriverProjects.Instance.CreateScriptTextDocument(baseObject, GetDeclarationDelegate, false);
				}
				if(
					embeddedObjectTypes.Length >= 2
					&&
					typeof(PELTELOR.ElreVia.STObject.ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[1])
					)
				{
					implementation = ScriptDriverProjects.Instance.CreateScriptTextDocument(baseObject, GetImplementationDelegate, false);
					return;
				}
			}
			else if(
				typeof(PELTELOR.ElreVia.ActionObject.IActionObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.TransitionObject.ITransitionObject).IsAssignableFrom(objectType)
				)
			{
				if (typeof(PELTELOR.ElreVia.STObject.ISTImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]))
				{
					implementation = ScriptDriverProjects.Instance.CreateScriptTextDocument(baseObject, GetImplementationDelegate, false);
					return;
				}
			}
			else if (
				typeof(PELTELOR.ElreVia.GVLObject.IGVLObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.DUTObject.IDUTObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.PropertyObject.IPropertyObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.InterfaceObject.IInterfaceObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.MethodObject.IInterfaceMethodObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.PropertyObject.IInterfacePropertyObject).IsAssignableFrom(objectType)
				||
				typeof(PELTELOR.ElreVia.PropertyObject.IInterfacePropertyAccessorObject).IsAssignableFrom(objectType)
				||
				ReflectionHelper.IsAssignableFrom(TEXTLISTENUMERATIONOBJECT_TYPE, objectType)
				)
			{
				if (typeof(PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]))
				{
					declaration = ScriptDriverProjects.Instance.CreateScriptTextDocument(baseObject, GetDeclarationDelegate, false);
				}
			}
			else if(
				typeof(PELTELOR.ElreVia.NVLObject.INVLObject).IsAssignableFrom(objectType)
				)
			{
				// INVLObject takes the same slot-0 test as the declaration-only group, but passes
				// true as the last argument where every other call passes false.
				if (typeof(PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]))
				{
					declaration = ScriptDriverProjects.Instance.CreateScriptTextDocument(baseObject, GetDeclarationDelegate, true);
				}
			}
		}


		/// <summary>
		/// Resolves Interface.TextDocument through dynamic binding at call time, so an object
		/// lacking those members makes the runtime binder throw rather than failing at compile
		/// time.
		/// </summary>
		internal static PELTELOR.ElreVia.TextDocument.ITextDocument GetDeclarationMethod(PELTELOR.ElreVia.Core.Objects.IObject declaratedObject)
		{
			dynamic obj = declaratedObject;
			dynamic objintf = obj.Interface;
			return objintf.TextDocument;
		}

		/// <summary>
		/// The same late binding as GetDeclarationMethod, but reached through the Implementation
		/// member.
		/// </summary>
		internal static PELTELOR.ElreVia.TextDocument.ITextDocument GetImplementationMethod(PELTELOR.ElreVia.Core.Objects.IObject implementedObject)
		{
			dynamic obj = implementedObject;
			dynamic objimpl = obj.Implementation;
			return objimpl.TextDocument;
		}

		/// <summary>
		/// The text list enumeration interface is matched by its full name string through
		/// ReflectionHelper, not by a typeof reference.
		/// </summary>
		private const string TEXTLISTENUMERATIONOBJECT_TYPE = "PELTELOR.ElreVia.TextList.ITextListEnumerationObject";
	}
}
