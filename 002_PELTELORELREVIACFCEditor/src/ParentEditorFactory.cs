using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.TransitionEditor;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Wraps a chart view in the editor of the object that owns the chart, such as a program unit,
	/// method, action, transition or property accessor, so that owner's own parts are shown around
	/// it.
	/// </summary>
	public static class ParentEditorFactory
	{
		/// <summary>
		/// Creates a parent editor based on the specified implementation editor view.
		/// </summary>
		/// <param name="implementationEditor">The implementation editor view.</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objGuid">The guid.</param>
		/// <param name="implObjProvider">The object provider</param>
		public static IEditor Create(IEditorView implementationEditor, int nProjectHandle, Guid objGuid, ICFCImplementationObjectProvider implObjProvider)
		{
			Debug.Assert(implementationEditor != null);
			Debug.Assert(implObjProvider != null);

			// The provider's concrete type is the only sign of which kind of object owns the
			// chart. A new provider class must get its own branch here or it falls through to
			// null.
			if(implObjProvider is CFCActionImplementationObjectProvider)
				return ParentEditorFactory.CreateActionEditor(implementationEditor, nProjectHandle, objGuid);
			else if(implObjProvider is CFCPOUImplementationObjectProvider)
				return ParentEditorFactory.CreatePOUEditor(implementationEditor, nProjectHandle, objGuid);
			else if(implObjProvider is CFCMethodImplementationObjectProvider)
				return ParentEditorFactory.CreateMethodEditor(implementationEditor, nProjectHandle, objGuid);
			else if(implObjProvider is CFCTransitionImplementationObjectProvider)
				return ParentEditorFactory.CreateTransitionEditor(implementationEditor, nProjectHandle, objGuid);
			else if(implObjProvider is CFCPropertyAccessorImplementationObjectProvider)
				return ParentEditorFactory.CreatePropertyAccessorEditor(implementationEditor, nProjectHandle, objGuid);

			// Reached for any other provider, including
			// CFCProjectCompareImplementationObjectProvider; callers must handle a null editor.
			return null;
		}

		/// <summary>
		/// Creates a POU editor based on the given implementation editor.
		/// </summary>
		/// <param name="implementationEditor">The implementation editor.</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objGuid">The object guid.</param>
		public static IPOUEditor CreatePOUEditor(IEditorView implementationEditor, int nProjectHandle, Guid objGuid)
		{
			IPOUEditor pouEditor = APEnvironment.CreatePOUEditor();
			// The stub is dereferenced without a check, so an unknown guid fails here in release
			// builds.
			IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
			Debug.Assert(metaObjStub != null);
			// The chart view is attached before SetObject, so it is present when the editor loads
			// the object.
			pouEditor.Initialize(implementationEditor);
			pouEditor.SetObject(metaObjStub.ProjectHandle, metaObjStub.ObjectGuid);
			return pouEditor;
		}

		/// <summary>
		/// Creates a method editor based on the given implementation editor.
		/// </summary>
		/// <param name="implementationEditor">The implementation editor.</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objGuid">The object guid.</param>
		public static IMethodEditor CreateMethodEditor(IEditorView implementationEditor, int nProjectHandle, Guid objGuid)
		{
			IMethodEditor methodEditor = APEnvironment.CreateMethodEditor();
			// An unknown guid leaves the stub null, and the next dereference fails in release
			// builds.
			IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
			Debug.Assert(metaObjStub != null);
			// The chart view is attached before SetObject, so the editor already hosts it when the
			// method is loaded.
			methodEditor.Initialize(implementationEditor);
			methodEditor.SetObject(metaObjStub.ProjectHandle, metaObjStub.ObjectGuid);
			return methodEditor;
		}

		/// <summary>
		/// Creates a action editor based on the given implementation editor.
		/// </summary>
		/// <param name="implementationEditor">The implementation editor.</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objGuid">The object guid.</param>
		public static IActionEditor CreateActionEditor(IEditorView implementationEditor, int nProjectHandle, Guid objGuid)
		{
			IActionEditor actionEditor = APEnvironment.CreateActionEditor();
			// A missing object yields a null stub, and the next dereference fails in release
			// builds.
			IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
			Debug.Assert(metaObjStub != null);
			// The chart view is attached before the action is set on the editor.
			actionEditor.Initialize(implementationEditor);
			actionEditor.SetObject(metaObjStub.ProjectHandle, metaObjStub.ObjectGuid);
			return actionEditor;
		}

		/// <summary>
		/// Creates a transition editor based on the given implementation editor.
		/// </summary>
		/// <param name="implementationEditor">The implementation editor.</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objGuid">The object guid.</param>
		public static ITransitionEditor CreateTransitionEditor(IEditorView implementationEditor, int nProjectHandle, Guid objGuid)
		{
			ITransitionEditor transitionEditor = APEnvironment.CreateTransitionEditor();
			// A missing object yields a null stub, and the next dereference fails in release
			// builds.
			IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
			Debug.Assert(metaObjStub != null);
			// The chart view is attached before the transition is set on the editor.
			transitionEditor.Initialize(implementationEditor);
			transitionEditor.SetObject(metaObjStub.ProjectHandle, metaObjStub.ObjectGuid);
			return transitionEditor;
		}

		/// <summary>
		/// Creates a Property Accessor editor based on the given implementation editor.
		/// </summary>
		/// <param name="implementationEditor">The implementation editor.</param>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objGuid">The object guid.</param>
		public static IPropertyAccessorEditor CreatePropertyAccessorEditor(IEditorView implementationEditor, int nProjectHandle, Guid objGuid)
		{
			IPropertyAccessorEditor propAccEditor = APEnvironment.CreatePropertyAccessorEditor();
			// A missing object yields a null stub, and the next dereference fails in release
			// builds.
			IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objGuid);
			Debug.Assert(metaObjStub != null);
			// The chart view is attached before the accessor is set on the editor.
			propAccEditor.Initialize(implementationEditor);
			propAccEditor.SetObject(metaObjStub.ProjectHandle, metaObjStub.ObjectGuid);
			return propAccEditor;
		}
	}
}
