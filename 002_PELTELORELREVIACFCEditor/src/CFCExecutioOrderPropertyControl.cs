/*
 * Provides the property page that lets the user choose between automatic data-flow ordering and an
 * explicit execution order for a CFC object, kept in the nullable UseExplicitExecutionOrder flag
 * of a CFC property. Initialize must run first, because the interface members and Reload all go
 * through the stored editor. Reload fills the combo box from the object to read while a reload
 * flag is set, so the selection events it causes write nothing. Later user choices write to the
 * object to modify. The accept-all button copies the current choice into every other CFC object of
 * the project and refreshes notifications in their open editors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CFCEditor
{
    public partial class CFCExecutioOrderPropertyControl : System.Windows.Forms.UserControl, PELTELOR.ElreVia.Core.Views.IPropertiesEditorView
    {
        /// <summary>
        /// These bitmaps are read from the resources once for the type and shown by Reload; the
        /// selection handler reads the same resources directly.
        /// </summary>
        private static System.Drawing.Bitmap s_ImageAutoDataFlowMode = Strings.AutoDataFlowMode;
        private static System.Drawing.Bitmap s_ImageExplicitExecutionOrder = Strings.ExplicitExecutionOrder;

        /// <summary>
        /// Each combo entry has its own type so the handlers test the selection by type, not by
        /// index. Index 0 means "please select" in the three-item list and automatic mode in the
        /// two-item list.
        /// </summary>
        private class PleaseSelectComboBoxItem
        {
            public override string ToString()
            {
                return Strings.CFCExecutioOrderPropertyControlPleaseSelect;
            }
        }

        private class AutoDataFlowComboBoxItem
        {
            public override string ToString()
            {
                return Strings.CFCExecutioOrderPropertyControlAutoDataFlowMode;
            }
        }

        private class ExplicitExecutionOrderComboBoxItem
        {
            public override string ToString()
            {
                return Strings.CFCExecutioOrderPropertyControlExplicitExecutionOrder;
            }
        }

        /// <summary>
        /// Set only while Reload runs, so that setting SelectedIndex there does not let
        /// OnSelectedIndexChanged change the object.
        /// </summary>
        private bool _bDuringReload;
        private PELTELOR.ElreVia.Core.Objects.IEditor _editor;

        public CFCExecutioOrderPropertyControl()
        {
            InitializeComponent();
        }

        #region IPropertiesEditorView

        public System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        public System.Guid ObjectGuid
        {
            get
            {
                return _editor.ObjectGuid;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return _editor.ProjectHandle;
            }
        }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        /// <summary>
        /// The null check keeps _editor non-null for every later call that dereferences it.
        /// </summary>
        public void Initialize(PELTELOR.ElreVia.Core.Objects.IEditor editor)
        {
            if (editor == null)
                throw new System.ArgumentNullException("editor");

            _editor = editor;
        }

        public void Reload()
        {
            try
            {
                _bDuringReload = true;

                PELTELOR.ElreVia.Core.Objects.IMetaObject mo = GetObjectToRead();

                // The list is rebuilt on each reload, because the number of entries depends on
                // whether a value is already stored.
                _cbSelection.Items.Clear();

                PELTELOR.ElreVia.CFCObject.ICFCProperty propCfc = mo.GetProperty(APEnvironment.CFCPropertyTypeGuid) as PELTELOR.ElreVia.CFCObject.ICFCProperty;
                // A stored true or false gives two entries. A missing property or a null flag
                // gives three, led by "please select".
                if (propCfc != null && propCfc.UseExplicitExecutionOrder != null)
                {
                    _cbSelection.Items.AddRange(new object[] { 
                            new AutoDataFlowComboBoxItem(),
                            new ExplicitExecutionOrderComboBoxItem()});

                    // Example: a stored true selects index 1 (explicit), and false selects index 0
                    // (automatic). SetSelection then writes the same value back into the property
                    // it was read from.
                    _cbSelection.SelectedIndex = propCfc.UseExplicitExecutionOrder == true ? 1 : 0;
                    if (propCfc.UseExplicitExecutionOrder == true)
                    {
                        SetSelection(propCfc, true, true, s_ImageExplicitExecutionOrder, Strings.ExplanationExlicitExecutionOrder);
                    }
                    else
                    {
                        SetSelection(propCfc, false, true, s_ImageAutoDataFlowMode, Strings.ExplanationAutoDataFlowMode);
                    }

                    _btnAcceptAll.Enabled = true;
                }
                else
                {
                    _cbSelection.Items.AddRange(new object[] { 
                            new PleaseSelectComboBoxItem(),
                            new AutoDataFlowComboBoxItem(),
                            new ExplicitExecutionOrderComboBoxItem()});
                    _cbSelection.SelectedIndex = 0;

                    // Passing null leaves the object untouched, and the accept button is disabled
                    // so an unset choice cannot be copied to other objects.
                    SetSelection(null, true, false, null, string.Empty);
                }

                // The page is editable only when the object is not in use online and the compiler
                // version check passes. This runs after the combo is filled, so the displayed
                // value is correct even when the page is disabled.
                Enabled = !IsUsedOnline(mo) && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0);
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        private bool IsUsedOnline(PELTELOR.ElreVia.Core.Objects.IMetaObject mo)
        {
            PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);

            // With no online service, the null-conditional gives null, which is not equal to true,
            // so the object counts as offline.
            return APEnvironment.OnlineUIServicesOrNull?.IsUsedOnline(mos) == true;
        }

        public void Save(bool bCommit)
        {
            // bCommit is not used; the choice is already written on selection. Save only refreshes
            // the notifications of the focused CFC editor, if one exists.
            Common.FocusedCFCEditor?.ShowExecutionOrderNotificationsIfNeccessary();
        }

        /// <summary>
        /// Intentionally empty: the object comes from the editor passed to Initialize.
        /// </summary>
        public void SetObject(int nProjectHandle, System.Guid objectGuid)
        {
            // do nothing!
        }

        #endregion IPropertiesEditorView

        /// <summary>
        /// Returns the existing CFC property or creates one and adds it, so callers can always set
        /// the flag.
        /// </summary>
        private PELTELOR.ElreVia.CFCObject.ICFCProperty GetPOUProperty(PELTELOR.ElreVia.Core.Objects.IMetaObject mo)
        {
            PELTELOR.ElreVia.CFCObject.ICFCProperty prop = mo.GetProperty(APEnvironment.CFCPropertyTypeGuid) as PELTELOR.ElreVia.CFCObject.ICFCProperty;

            if (prop == null)
            {
                prop = APEnvironment.CreateCFCProperty();
                mo.AddProperty(prop);
            }

            return prop;
        }

        /// <summary>
        /// A null prop changes only the display. A non-null prop also gets the flag written.
        /// </summary>
        private void SetSelection(PELTELOR.ElreVia.CFCObject.ICFCProperty prop, bool bUseExplicitExecutionOrder, bool bButtonAcceptEnabled, System.Drawing.Image image, string stDescription)
        {
            if (prop != null)
                prop.UseExplicitExecutionOrder = bUseExplicitExecutionOrder;

            _btnAcceptAll.Enabled = bButtonAcceptEnabled;
            _pbExecutionOrder.Image = image;
            _lbExplanation.Text = stDescription;
        }

        private void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (!_bDuringReload)
            {
                PELTELOR.ElreVia.Core.Objects.IMetaObject mo = null;
                try
                {
                    // If no modifiable object is returned, Reload restores the display from the
                    // read object, undoing the user's pick.
                    mo = GetObjectToModify();
                    if (mo != null)
                    {
                        PELTELOR.ElreVia.CFCObject.ICFCProperty propCfc = GetPOUProperty(mo);

                        if (_cbSelection.SelectedItem is AutoDataFlowComboBoxItem)
                            SetSelection(propCfc, false, true, Strings.AutoDataFlowMode, Strings.ExplanationAutoDataFlowMode);
                        else if (_cbSelection.SelectedItem is ExplicitExecutionOrderComboBoxItem)
                            SetSelection(propCfc, true, true, Strings.ExplicitExecutionOrder, Strings.ExplanationExlicitExecutionOrder);
                        else
                        {
                            // Choosing "please select" removes the property, so the object returns
                            // to the unset state, which shows three entries again.
                            mo.RemoveProperty(APEnvironment.CFCPropertyTypeGuid);
                            SetSelection(null, true, false, null, string.Empty);
                        }
                    }
                    else
                        Reload();
                }
                catch (System.Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, "ErrorUseLegacyExecutionOrderChanged");
                }
            }
        }

        /// <summary>
        /// For each other object in the project that embeds a CFC implementation type, the loop
        /// sets the flag to the current choice and stores the object.
        /// </summary>
        private void OnAcceptAllClick(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            try
            {
                Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle);
                foreach (Guid objGuid in allObjects)
                {
                    // The current object is skipped; its value is set through the selection
                    // handler.
                    if (objGuid == this.ObjectGuid) continue;

                    if (APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objGuid).EmbeddedObjectTypes.Any(p => typeof(PELTELOR.ElreVia.CFCObject.ICFCImplementationObject).IsAssignableFrom(p)))
                    {
                        PELTELOR.ElreVia.Core.Objects.IMetaObject mo = null;
                        try
                        {
                            mo = APEnvironment.ObjectMgr.GetObjectToModify(ProjectHandle, objGuid);
                            PELTELOR.ElreVia.CFCObject.ICFCProperty propCfc = mo.GetProperty(APEnvironment.CFCPropertyTypeGuid) as PELTELOR.ElreVia.CFCObject.ICFCProperty;
                            if (propCfc == null)
                            {
                                propCfc = APEnvironment.CreateCFCProperty();
                                mo.AddProperty(propCfc);
                            }
                            // Only the automatic entry yields false. The button is disabled while
                            // "please select" is shown, so any other selection here means
                            // explicit.
                            propCfc.UseExplicitExecutionOrder = !(_cbSelection.SelectedItem is AutoDataFlowComboBoxItem);
                        }
                        finally
                        {
                            if (mo != null)
                            {
                                // The finally block stores each object that was obtained, even if
                                // setting the flag threw.
                                APEnvironment.ObjectMgr.SetObject(mo, true, null);

                                PELTELOR.ElreVia.Core.Views.IEditorView[] editorViews = APEnvironment.Engine.Frame.GetEditorViews();
                                try
                                {
                                    // show the execution order notifications in case the POU is opened in an editor
                                    PELTELOR.ElreVia.Core.Views.IEditorView editorView = editorViews?
                                        .FirstOrDefault(view => view.Editor.ObjectGuid == objGuid);

                                    // Only an editor view whose object matches objGuid is
                                    // refreshed; objects that are not open are only stored.
                                    PELTELOR.ElreVia.Core.Views.IEditorView cfcEditor = editorView;
                                    if (cfcEditor != null)
                                    {
                                        foreach (CFCEditor cfce in ProcessAllControls(cfcEditor.Control))
                                        {
                                            cfce.ShowExecutionOrderNotificationsIfNeccessary();
                                        }
                                    }
                                }
                                catch {}
                            }
                        }
                    }
                }
            }
            catch { }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Searches depth first and yields a matching control before its descendants. It also
        /// searches the children of a CFCEditor, so nested editors are found too.
        /// </summary>
        private IEnumerable<CFCEditor> ProcessAllControls(Control rootControl)
        {
            foreach (Control childControl in rootControl.Controls)
            {
                if (childControl is CFCEditor)
                    yield return childControl as CFCEditor;

                foreach (CFCEditor cfce in ProcessAllControls(childControl))
                    yield return cfce;
            }
        }

        private void OnLinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            NotifyExecutionOrderControl.OpenExecutionOrderHelp();
        }
    }
}
