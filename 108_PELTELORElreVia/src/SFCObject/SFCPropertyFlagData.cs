/*
 * Persisted pair of Use and Declare switches for one SFC flag, serialized under those names.
 */
namespace PELTELOR.ElreVia.SFCObject {
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;

    // Attributes
    [TypeGuid("{24565A38-6368-4874-AB9A-0EF7EC269521}"), StorageVersion("3.3.0.0")]
    public class SFCPropertyFlagData : GenericObject2, ISFCPropertyFlagData {
	// Fields
	[DefaultSerialization("Use"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Shallow)]
	private bool _bUse;
	[DefaultSerialization("Declare"), StorageVersion("3.3.0.0"), DefaultDuplication(DuplicationMethod.Shallow)]
	private bool _bDeclare;

	// Properties
	public bool Use {
	    get { return _bUse; }
	    set { _bUse = value; }
	}

	public bool Declare {
	    get { return _bDeclare; }
	    set { _bDeclare = value; }
	}

	// Methods
	public void AssignFrom(ISFCPropertyFlagData source) {
	    Use = source.Use;
	    Declare = source.Declare;
	}
    }
}
