/*
 * Properties view for an SFC object, with tabs for flags and build options plus a use-defaults
 * checkbox. Initialize must come first because it stores the host editor and wires the flag and
 * build providers. Reload then loads both providers from the object's SFCProperty, attaching a new
 * one if missing. Toggling the checkbox writes UseDefaults to that property, enables or disables
 * the pages and invalidates both providers.
 */
namespace PELTELOR.ElreVia.SFCObject {
    using System;
    using System.ComponentModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using System.Diagnostics;

    public class SFCPropertiesControl : UserControl, IPropertiesEditorView, IEditor {
	private IEditor _editor;
	private TabControl _tabControl;
	private TabPage _buildOptionsPage;
	private TabPage _flagsPage;
	private FlagsControl _flagsControl;
	private SFCPropertiesFlagsProvider _flagsProvider;
	private SFCPropertyBuildOptionsProvider _buildProvider;
	private CheckBox _useDefaultsCheckBox;
	private BuildControl _buildControl;

	public SFCPropertiesControl() {
	    InitializeComponent();
	}

	private void InitializeComponent() {
	    ComponentResourceManager resources = new ComponentResourceManager(typeof(SFCPropertiesControl));
	    _tabControl = new TabControl();
	    _flagsPage = new TabPage();
	    _flagsControl = new FlagsControl();
	    _buildOptionsPage = new TabPage();
	    _buildControl = new BuildControl();
	    _useDefaultsCheckBox = new CheckBox();
	    _tabControl.SuspendLayout();
	    _flagsPage.SuspendLayout();
	    _buildOptionsPage.SuspendLayout();
	    SuspendLayout();
	    // 
	    // _tabControl
	    // 
	    _tabControl.Controls.Add(_flagsPage);
	    _tabControl.Controls.Add(_buildOptionsPage);
	    resources.ApplyResources(_tabControl, "_tabControl");
	    _tabControl.Name = "_tabControl";
	    _tabControl.SelectedIndex = 0;
	    // 
	    // _flagsPage
	    // 
	    _flagsPage.Controls.Add(_flagsControl);
	    resources.ApplyResources(_flagsPage, "_flagsPage");
	    _flagsPage.Name = "_flagsPage";
	    // 
	    // _flagsControl
	    // 
	    resources.ApplyResources(_flagsControl, "_flagsControl");
	    _flagsControl.Name = "_flagsControl";
	    _flagsControl.Provider = null;
	    _flagsControl.ReadOnly = false;
	    // 
	    // _buildOptionsPage
	    // 
	    _buildOptionsPage.Controls.Add(_buildControl);
	    resources.ApplyResources(_buildOptionsPage, "_buildOptionsPage");
	    _buildOptionsPage.Name = "_buildOptionsPage";
	    // 
	    // _buildControl
	    // 
	    resources.ApplyResources(_buildControl, "_buildControl");
	    _buildControl.Name = "_buildControl";
	    _buildControl.Provider = null;
	    // 
	    // _useDefaultsCheckBox
	    // 
	    resources.ApplyResources(_useDefaultsCheckBox, "_useDefaultsCheckBox");
	    _useDefaultsCheckBox.Name = "_useDefaultsCheckBox";
	    _useDefaultsCheckBox.UseVisualStyleBackColor = true;
	    // 
	    // SFCPropertiesControl
	    // 
	    Controls.Add(_useDefaultsCheckBox);
	    Controls.Add(_tabControl);
	    Name = "SFCPropertiesControl";
	    resources.ApplyResources(this, "$this");
	    _tabControl.ResumeLayout(false);
	    _flagsPage.ResumeLayout(false);
	    _buildOptionsPage.ResumeLayout(false);
	    ResumeLayout(false);
	    PerformLayout();
	}

	public Control Control {
	    get { return this; }
	}

	/// <summary>
	/// Sets the checkbox before subscribing to CheckedChanged, so loading the stored value does not
	/// trigger the handler and write it back.
	/// </summary>
	public void Initialize(IEditor editor) {
	    if (editor == null) {
		throw new ArgumentNullException("editor");
	    }
	    _editor = editor;
	    _buildProvider = new SFCPropertyBuildOptionsProvider(this, _buildControl);
	    _buildControl.Provider = _buildProvider;
	    _flagsProvider = new SFCPropertiesFlagsProvider(this, _flagsControl);
	    _flagsControl.Provider = _flagsProvider;
	    IMetaObject metaObject = GetObjectToRead();
	    Debug.Assert(metaObject != null);
	    SFCProperty property = metaObject.GetProperty(SFCProperty.Guid) as SFCProperty;
	    if (property != null) {
		_useDefaultsCheckBox.Checked = property.UseDefaults;
	    }
	    _useDefaultsCheckBox.CheckedChanged += new EventHandler(_useDefaultsCheckBox_CheckedChanged);
	}

	public IMetaObject GetObjectToRead() {
	    return _editor.GetObjectToRead();
	}

	public Guid ObjectGuid {
	    get { return _editor.ObjectGuid; }
	}

	/// <summary>
	/// Only ever disables the pages. Re-enabling happens in the checkbox handler.
	/// </summary>
	public void Reload() {
	    if (_useDefaultsCheckBox.Checked) {
		SetReadOnly();
	    }
	    IMetaObject metaObject = GetObjectToRead();
	    Debug.Assert(metaObject != null);
	    SFCProperty property = metaObject.GetProperty(SFCProperty.Guid) as SFCProperty;
	    if (property == null) {
		property = new SFCProperty();
		metaObject = null;
		// Any failure to get a writable object is swallowed. The new property is then left
		// unattached and the view goes read-only, while the providers still load from it.
		try {
		    metaObject = GetObjectToModify();
		} catch {
		}
		if (metaObject != null) {
		    metaObject.AddProperty(property);
		} else {
		    SetReadOnly();
		}
	    }
	    _flagsProvider.Reload(property);
	    _flagsControl.AdjustColumnWidths(true);
	    _buildProvider.Reload(property);
	}

	public void SetObject(int nProjectHandle, Guid objectGuid) {
	}

	public int ProjectHandle {
	    get { return _editor.ProjectHandle; }
	}

	/// <summary>
	/// Without commit nothing is checked. With commit, a build-control error aborts by throwing its
	/// message.
	/// </summary>
	public void Save(bool bCommit) {
	    if (bCommit) {
		string stMessage = null;
		Control failedControl = null;
		if (_buildControl.GetError(ref stMessage, ref failedControl)) {
		    throw new Exception(stMessage);
		}
	    }
	}

	public IMetaObject GetObjectToModify() {
	    return _editor.GetObjectToModify();
	}

	private void SetReadOnly() {
	    _buildOptionsPage.Enabled = false;
	    _flagsPage.Enabled = false;
	    _flagsControl.ReadOnly = true;
	}

	private void _useDefaultsCheckBox_CheckedChanged(object sender, EventArgs e) {
	    IMetaObject metaObject = GetObjectToModify();
	    if (metaObject != null) {
		SFCProperty property = metaObject.GetProperty(SFCProperty.Guid) as SFCProperty;
		// Relies on Reload having attached an SFCProperty. Without one, the next line throws.
		Debug.Assert(property != null);
		property.UseDefaults = _useDefaultsCheckBox.Checked;
		if (_useDefaultsCheckBox.Checked) {
		    _buildOptionsPage.Enabled = false;
		    _flagsPage.Enabled = false;
		    _flagsControl.ReadOnly = true;
		} else {
		    _buildOptionsPage.Enabled = true;
		    _flagsPage.Enabled = true;
		    _flagsControl.ReadOnly = false;
		}
		_buildProvider.Invalidate();
		_flagsProvider.Invalidate();
	    }
	}
    }
}
