using System;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.UndoManager;
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TransitionObject;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.TransitionEditor;

namespace PELTELOR.ElreVia.CFCEditor
{
	#region POU editor factories

	/// <summary>
	/// An abstract base class for factories that can create CFC editors.
	/// </summary>
	public abstract class AbstractCFCEditorFactory :
		IModelessEditorViewFactory
	{
		/// <see cref="IEditorViewFactory.Create"/>
		public abstract IEditorView Create();
		/// <summary>
        /// Gets a short <see cref="String"/> that describes this editor factory.
		/// </summary>
		public abstract string Name { get; }
		/// <summary>
        /// Gets a longer <see cref="String"/> that describes this editor factory.
		/// </summary>
		public abstract string Description { get; }
		/// <see cref="IEditorViewFactory.SmallIcon"/>
		public abstract Icon SmallIcon { get; }
		/// <see cref="IEditorViewFactory.LargeIcon"/>
		public Icon LargeIcon { get { return SmallIcon; } }
		/// <see cref="IEditorViewFactory.AcceptsObjectType"/>
		public bool AcceptsObjectType(
			Type objectType,
			Type[] embeddedObjectTypes)
		{
			// The root type must match, and the embedded layout must be exact. With a declaration
			// part it is [var decl, CFC implementation] in that order; without one it is [CFC
			// implementation] alone. A null embedded list is always rejected.
			if (! RequiredObjectType.IsAssignableFrom(objectType))
				return false;
			if (embeddedObjectTypes == null)
				return false;
			if (RequiredDeclarationPart)
			{
				if (embeddedObjectTypes.Length != 2)
					return false;
				if (! typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0]))
					return false;
				if (! typeof(ICFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]))
					return false;
				// These two checks make page orientation an exact match. An implementation
				// supporting ICFCSupportsPages is accepted only by a PageOriented factory, and one
				// without it only by the others. So of each factory pair, at most one accepts a
				// given object.
				if (PageOriented && ! typeof(ICFCSupportsPages).IsAssignableFrom(embeddedObjectTypes[1]))
					return false;
				if (! PageOriented && typeof(ICFCSupportsPages).IsAssignableFrom(embeddedObjectTypes[1]))
					return false;
			}
			else
			{
				if (embeddedObjectTypes.Length != 1)
					return false;
				if (! typeof(ICFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]))
					return false;
				if (PageOriented && ! typeof(ICFCSupportsPages).IsAssignableFrom(embeddedObjectTypes[0]))
					return false;
				if (! PageOriented && typeof(ICFCSupportsPages).IsAssignableFrom(embeddedObjectTypes[0]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// The host editor is passed as the parent of the new CFC editor. Each Create method then
		/// hands the result to that host's Initialize, so the host must exist before this call.
		/// </summary>
		internal CFCEditor CreateImplementationEditor(
			PELTELOR.ElreVia.Core.Objects.IEditor parentEditor, ICFCImplementationObjectProvider implementationObjectProvider)
		{
			CFCEditor editor = new CFCEditor();
			editor.Initialize(parentEditor, implementationObjectProvider, PageOriented, false);
			return editor;
		}

		/// <summary>
		/// Returns the type required for the root object.
		/// </summary>
		protected abstract Type RequiredObjectType { get; }
		/// <summary>
		/// Returns <c>true</c>, if a declaration part is required.
		/// </summary>
		protected abstract bool RequiredDeclarationPart { get; }
		/// <summary>
		/// Gets a value indicating whether this instance is page oriented.
		/// </summary>
		/// <value>
		/// true if this instance is page oriented; otherwise, false.
		/// </value>
		protected abstract bool PageOriented { get; }
	}

	/// <summary>
	/// Base for POU editor factories
	/// </summary>
	public abstract class AbstractCFCPOUEditorFactory : AbstractCFCEditorFactory
	{
		/// <see cref="AbstractCFCEditorFactory.Create"/>
		public override IEditorView Create()
		{
		    // The host is created first because the CFC editor needs it as its parent.
		    // Debug.Assert is removed from release builds, where a null host would fail on
		    // Initialize with a NullReferenceException.
		    IPOUEditor pouEditor = APEnvironment.CreatePOUEditor();
			System.Diagnostics.Debug.Assert(pouEditor != null);
			pouEditor.Initialize(CreateImplementationEditor(
				pouEditor, CFC_IMPLEMENTATION_OBJECT_PROVIDER));
			return pouEditor;
		}

		/// <see cref="AbstractCFCEditorFactory.Name"/>
		public override string Name
		{
			get
			{
				return Strings.CFCPOUEditorFactory_Name;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.Description"/>
		public override string Description
		{
			get
			{
				return Strings.CFCPOUEditorFactory_Description;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredObjectType"/>
		override protected Type RequiredObjectType
		{
			get
			{
				// Name, description, icon and required root type are shared by both POU variants;
				// only PageOriented differs.
				return typeof(IPOUObject);
			}
		}

		/// <see cref="AbstractCFCEditorFactory.SmallIcon"/>
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.CFCSmall.ico");
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredDeclarationPart"/>
		override protected bool RequiredDeclarationPart
		{
			get
			{
				// True, so AcceptsObjectType expects exactly two embedded types: declarations
				// first, then the implementation.
				return true;
			}
		}


        /// <summary>
        /// Static, so one provider instance serves every editor made by both POU factory variants.
        /// </summary>
        private static readonly ICFCImplementationObjectProvider CFC_IMPLEMENTATION_OBJECT_PROVIDER
            = new CFCPOUImplementationObjectProvider();
	}

	/// <summary>
	/// An editor factory that can create CFC editors.
	/// </summary>
	[TypeGuid("{0439A81C-EDBD-4420-993B-1D9B73027C74}")]
	public class CFCPOUEditorFactory : AbstractCFCPOUEditorFactory
	{
		/// <see cref="AbstractCFCPOUEditorFactory.PageOriented"/>
		protected override bool PageOriented
		{
			// False: this factory rejects implementations that support ICFCSupportsPages.
			get { return false; }
		}
	}

	/// <summary>
	/// An editor factory that can create page-oriented CFC editors.
	/// </summary>
	[TypeGuid("{71A7DCFE-D44F-44AF-82AB-495CFA7E3845}")]
	public class PageOrientedCFCPOUEditorFactory : AbstractCFCPOUEditorFactory
	{
        /// <see cref="AbstractCFCPOUEditorFactory.PageOriented"/>
		protected override bool PageOriented
		{
			// True: this factory accepts only implementations that support ICFCSupportsPages.
			get { return true; }
		}
	}
	#endregion

	#region Action editor factories

	/// <summary>
	/// An abstract base class for factories that can create CFC action editors.
	/// </summary>
	public abstract class AbstractCFCActionEditorFactory :
		AbstractCFCEditorFactory
	{
		/// <see cref="IEditorViewFactory.Create"/>
		public override IEditorView Create()
		{
		    // Same order as the POU factory: the host editor first, then the CFC editor that uses
		    // it as parent.
		    IActionEditor actionEditor = APEnvironment.CreateActionEditor();
			System.Diagnostics.Debug.Assert(actionEditor != null);
			actionEditor.Initialize(CreateImplementationEditor(
				actionEditor, CFC_IMPLEMENTATION_OBJECT_PROVIDER));
			return actionEditor;
		}

		/// <see cref="AbstractCFCEditorFactory.Name"/>
		public override string Name
		{
			get
			{
				return Strings.CFCActionEditorFactory_Name;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.Description"/>
		public override string Description
		{
			get
			{
				return Strings.CFCActionEditorFactory_Description;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.SmallIcon"/>
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.CFCActionSmall.ico");
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredObjectType"/>
		override protected Type RequiredObjectType
		{
			get
			{
				return typeof(IActionObject);
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredDeclarationPart"/>
		override protected bool RequiredDeclarationPart
		{
			get
			{
				// False, so exactly one embedded type, the CFC implementation, is expected.
				return false;
			}
		}

		/// <summary>
		/// Shared by all editors from both action factory variants.
		/// </summary>
		private static readonly ICFCImplementationObjectProvider CFC_IMPLEMENTATION_OBJECT_PROVIDER
			= new CFCActionImplementationObjectProvider();
	}

	/// <summary>
	/// An editor factory that can create CFC editors.
	/// </summary>
	[TypeGuid("{E6432000-3A9E-4910-A216-EEFD637077B5}")]
	public class CFCActionEditorFactory : AbstractCFCActionEditorFactory
	{
        /// <see cref="AbstractCFCEditorFactory.PageOriented"/>
		protected override bool PageOriented
		{
			get { return false; }
		}
	}

	/// <summary>
	/// An editor factory that can create page-oriented CFC editors.
	/// </summary>
	[TypeGuid("{EB45B588-D018-4FDA-B7B2-61E052B31EAA}")]
	public class PageOrientedCFCActionEditorFactory : AbstractCFCActionEditorFactory
	{
        /// <see cref="AbstractCFCEditorFactory.PageOriented"/>
		protected override bool PageOriented
		{
			get { return true; }
		}
	}
	#endregion

	#region Method editor factories

	/// <summary>
	/// Base for method editor factories
	/// </summary>
	public abstract class AbstractCFCMethodEditorFactory : AbstractCFCEditorFactory
	{
		/// <see cref="AbstractCFCEditorFactory.Create"/>
		public override IEditorView Create()
		{
		    // Same order as the POU factory: the host method editor first, then the CFC editor
		    // built on it.
		    IMethodEditor methodEditor = APEnvironment.CreateMethodEditor();
			System.Diagnostics.Debug.Assert(methodEditor != null);
			methodEditor.Initialize(CreateImplementationEditor(
				methodEditor, CFC_IMPLEMENTATION_OBJECT_PROVIDER));
			return methodEditor;
		}

		/// <see cref="AbstractCFCEditorFactory.Name"/>
		public override string Name
		{
			get
			{
				return Strings.CFCMethodEditorFactory_Name;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.Description"/>
		public override string Description
		{
			get
			{
				return Strings.CFCMethodEditorFactory_Description;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredObjectType"/>
		override protected Type RequiredObjectType
		{
			get
			{
				return typeof(IPOUMethodObject);
			}
		}

		/// <see cref="AbstractCFCEditorFactory.SmallIcon"/>
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.CFCMethodSmall.ico");
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredDeclarationPart"/>
		override protected bool RequiredDeclarationPart
		{
			get
			{
				// Methods need the declaration part, so two embedded types are expected.
				return true;
			}
		}


		/// <summary>
		/// Shared by all editors from both method factory variants.
		/// </summary>
		private static readonly ICFCImplementationObjectProvider CFC_IMPLEMENTATION_OBJECT_PROVIDER
			= new CFCMethodImplementationObjectProvider();
	}

	/// <summary>
	/// An editor factory that can create CFC editors.
	/// </summary>
	[TypeGuid("{32F70F2B-D03F-4c00-8BE2-657D4ECFC11C}")]
	public class CFCMethodEditorFactory : AbstractCFCMethodEditorFactory
	{
		/// <see cref="AbstractCFCMethodEditorFactory.PageOriented"/>
		protected override bool PageOriented
		{
			get { return false; }
		}
	}

	/// <summary>
	/// An editor factory that can create page-oriented CFC editors.
	/// </summary>
	[TypeGuid("{6297ED70-94AC-4533-A10A-4B71CE56D8CD}")]
	public class PageOrientedCFCMethodEditorFactory : AbstractCFCMethodEditorFactory
	{
        /// <see cref="AbstractCFCMethodEditorFactory.PageOriented"/>
		protected override bool PageOriented
		{
			get { return true; }
		}
	}

	#endregion

	#region Property editor factories

	/// <summary>
	/// Base for property editor factories
	/// </summary>
	public abstract class AbstractCFCPropertyAccessorEditorFactory : AbstractCFCEditorFactory
	{
		/// <see cref="AbstractCFCEditorFactory.Create"/>
		public override IEditorView Create()
		{
		    // The host accessor editor is created first and becomes the parent of the CFC editor.
		    IPropertyAccessorEditor propertyEditor = APEnvironment.CreatePropertyAccessorEditor();
			System.Diagnostics.Debug.Assert(propertyEditor != null);
			propertyEditor.Initialize(CreateImplementationEditor(
				propertyEditor, CFC_IMPLEMENTATION_OBJECT_PROVIDER));
			return propertyEditor;
		}

		/// <see cref="AbstractCFCEditorFactory.Name"/>
		public override string Name
		{
			get
			{
				return Strings.CFCPropertyEditorFactory_Name;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.Description"/>
		public override string Description
		{
			get
			{
				return Strings.CFCPropertyEditorFactory_Description;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredObjectType"/>
		override protected Type RequiredObjectType
		{
			get
			{
				return typeof(IPropertyAccessorObject);
			}
		}

		/// <see cref="AbstractCFCEditorFactory.SmallIcon"/>
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.CFCPropertysmall.ico");
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredDeclarationPart"/>
		override protected bool RequiredDeclarationPart
		{
			get
			{
				// True, so accessor objects must embed a declaration part ahead of the
				// implementation.
				return true;
			}
		}


		/// <summary>
		/// Shared by all editors from both property accessor factory variants.
		/// </summary>
		private static readonly ICFCImplementationObjectProvider CFC_IMPLEMENTATION_OBJECT_PROVIDER
			= new CFCPropertyAccessorImplementationObjectProvider();
	}

	/// <summary>
	/// An editor factory that can create CFC editors.
	/// </summary>
	[TypeGuid("{f4a1838d-bfd6-4cbd-a3bf-e309e521aae5}")]
	public class CFCPropertyAccessorEditorFactory : AbstractCFCPropertyAccessorEditorFactory
	{
		/// <see cref="AbstractCFCPropertyAccessorEditorFactory.PageOriented"/>
		protected override bool PageOriented
		{
			get { return false; }
		}
	}

	/// <summary>
	/// An editor factory that can create page-oriented CFC editors.
	/// </summary>
	[TypeGuid("{F74C947A-FA94-4CCB-963B-AF9F42049633}")]
	public class PageOrientedCFCPropertyAccessorEditorFactory : AbstractCFCPropertyAccessorEditorFactory
	{
        /// <see cref="AbstractCFCPropertyAccessorEditorFactory.PageOriented"/>
		protected override bool PageOriented
		{
			get { return true; }
		}
	}

	#endregion

	#region Transition editor factories

	/// <summary>
	/// An abstract base class for factories that can create CFC transition editors.
	/// </summary>
	public abstract class AbstractCFCTransitionEditorFactory :
		AbstractCFCEditorFactory
	{
		/// <see cref="IEditorViewFactory.Create"/>
		public override IEditorView Create()
		{
			// The host transition editor is created first and becomes the parent of the CFC
			// editor.
			ITransitionEditor transitionEditor = APEnvironment.CreateTransitionEditor();
			System.Diagnostics.Debug.Assert(transitionEditor != null);
			transitionEditor.Initialize(CreateImplementationEditor(
				transitionEditor, CFC_IMPLEMENTATION_OBJECT_PROVIDER));
			return transitionEditor;
		}

		/// <see cref="AbstractCFCEditorFactory.Name"/>
		public override string Name
		{
			get
			{
				return Strings.CFCTransitionEditorFactory_Name;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.Description"/>
		public override string Description
		{
			get
			{
				return Strings.CFCTransitionEditorFactory_Description;
			}
		}

		/// <see cref="AbstractCFCEditorFactory.SmallIcon"/>
		public override Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.CFCTransitionSmall.ico");
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredObjectType"/>
		override protected Type RequiredObjectType
		{
			get
			{
				return typeof(ITransitionObject);
			}
		}

		/// <see cref="AbstractCFCEditorFactory.RequiredDeclarationPart"/>
		override protected bool RequiredDeclarationPart
		{
			get
			{
				// False, so a transition must embed only the CFC implementation.
				return false;
			}
		}

		/// <summary>
		/// Shared by every editor any transition factory subclass creates.
		/// </summary>
		private static readonly ICFCImplementationObjectProvider CFC_IMPLEMENTATION_OBJECT_PROVIDER
			= new CFCTransitionImplementationObjectProvider();
	}

	/// <summary>
	/// An editor factory that can create CFC editors.
	/// </summary>
	[TypeGuid("{DE6D2F77-B29C-43a3-8D6B-290B2A744FCF}")]
	public class CFCTransitionEditorFactory : AbstractCFCTransitionEditorFactory
	{
        /// <see cref="AbstractCFCEditorFactory.PageOriented"/>
		protected override bool PageOriented
		{
			// False: transitions supporting ICFCSupportsPages are rejected by this factory.
			get { return false; }
		}
	}

	#endregion
}
