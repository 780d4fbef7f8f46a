/*
 * Registers the SFC properties view and states which object shapes it applies to. Create always
 * returns a new SFCPropertiesControl and ignores the stub it is given.
 */
namespace PELTELOR.ElreVia.SFCObject {
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using System.Drawing;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.VarDeclObject;
    using PELTELOR.ElreVia.ActionObject;

    // Attributes
    [TypeGuid("{34AA04B6-EEC4-4d1b-A9C8-73060A73C3BC}")]
    public class SFCPropertiesControlFactory : IPropertiesEditorViewFactory, IEditorViewFactory {
	// Properties
	public string Description {
	    get { return Strings.SFCPropertiesControlFactory_Description; }
	}

	public string Name {
	    get { return Strings.SFCPropertiesControlFactory_Name; }
	}

	public Icon LargeIcon {
	    get { return SmallIcon; }
	}

	public Icon SmallIcon {
	    get { return Common.GetIcon("SFCSmall.ico"); }
	}
	// Methods
	public IPropertiesEditorView Create(IMetaObjectStub mos) {
	    return new SFCPropertiesControl();
	}

	/// <summary>
	/// Accepts two shapes. One is a POU object with exactly two embedded types, a variable
	/// declaration first and an SFC implementation second. The other is an action object with
	/// exactly one embedded type, an SFC implementation. Any other count or order, or null embedded
	/// types, is rejected.
	/// </summary>
	public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes) {
	    return (objectType != null
		    && typeof(IPOUObject).IsAssignableFrom(objectType)
		    && embeddedObjectTypes != null
		    && embeddedObjectTypes.Length == 2
		    && typeof(IVarDeclObject).IsAssignableFrom(embeddedObjectTypes[0])
		    && typeof(ISFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[1]))
		|| (typeof(IActionObject).IsAssignableFrom(objectType)
		    && embeddedObjectTypes != null
		    && embeddedObjectTypes.Length == 1
		    && typeof(ISFCImplementationObject).IsAssignableFrom(embeddedObjectTypes[0]));
	}
    }
}
