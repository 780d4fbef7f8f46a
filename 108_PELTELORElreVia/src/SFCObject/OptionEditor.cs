/*
 * Project-scoped options page for SFC settings, naming, describing and iconising the page and
 * creating its editing control. Saving passes straight to that control.
 */
namespace PELTELOR.ElreVia.SFCObject {
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Options;
    using System.Windows.Forms;
    using System.Drawing;

    // Attributes
    [TypeGuid("{1E48959A-7867-4ec7-AF80-DB53715C1D2B}")]
    public class OptionEditor : IOptionEditor {
	// Properties
	public OptionRoot OptionRoot {
	    get { return OptionRoot.Project; }
	}

	public Icon LargeIcon {
	    // Reuses the small icon, so both sizes show SFCSmall.ico.
	    get { return SmallIcon; }
	}

	public Icon SmallIcon {
	    get { return Common.GetIcon("SFCSmall.ico"); }
	}

	public string Description {
	    get { return Strings.OptionEditor_Description; }
	}

	public string Name {
	    get { return Strings.OptionEditor_Name; }
	}

	// Methods
	public Control CreateControl() {
	    return new OptionControl();
	}

	/// <summary>
	/// The cast requires the control created by CreateControl. Any other control type throws
	/// InvalidCastException.
	/// </summary>
	public bool Save(Control control, ref string stMessage, ref Control failedControl) {
	    return ((OptionControl)control).Save(ref stMessage, ref failedControl);
	}
    }
}
