using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Tells what kind of object owns a network body: an action (and its name), a transition, a
	/// method, a property accessor, a function, and whether its parent is a function block.
	/// </summary>
	internal static class AdIdentifyObject
	{
		internal static void GetObjectType(IObject owner, out string stActionName, out bool bTransition, out bool bMethod, out bool bProperty, out bool bAction)
		{
			bAction = owner is PELTELOR.ElreVia.ActionObject.IActionObject;
			stActionName = bAction ? owner.MetaObject.Name : null;
			bTransition = owner is PELTELOR.ElreVia.TransitionObject.ITransitionObject;
			bMethod = owner is PELTELOR.ElreVia.MethodObject.IPOUMethodObject;
			bProperty = owner is PELTELOR.ElreVia.PropertyObject.IPropertyAccessorObject;
		}

		internal static bool IsPOUFunction(IObject owner)
		{
			return DeclarationKind(owner) == "FUNCTION";
		}

		internal static bool IsMyParentAFunctionBlock(IObject owner)
		{
			IMetaObject meta = owner.MetaObject;
			if (meta == null || meta.ParentObjectGuid == Guid.Empty)
				return false;
			IMetaObject parent = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ParentObjectGuid);
			if (parent != null && parent.Object is PELTELOR.ElreVia.PropertyObject.IPropertyObject && parent.ParentObjectGuid != Guid.Empty)
				parent = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, parent.ParentObjectGuid);
			return parent != null && DeclarationKind(parent.Object) == "FUNCTION_BLOCK";
		}

		/// <summary>
		/// The first word of a POU's declaration: PROGRAM, FUNCTION_BLOCK, FUNCTION, METHOD...
		/// </summary>
		private static string DeclarationKind(IObject obj)
		{
			PELTELOR.ElreVia.POUObject.IPOUObject pou = obj as PELTELOR.ElreVia.POUObject.IPOUObject;
			PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject decl = pou != null ? pou.Interface as PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject : null;
			if (decl == null || decl.TextDocument == null || decl.TextDocument.Text == null)
				return null;
			string[] words = decl.TextDocument.Text.TrimStart().Split(new[] { ' ', '\t', '\r', '\n' }, 2);
			return words[0].ToUpperInvariant();
		}
	}
}
