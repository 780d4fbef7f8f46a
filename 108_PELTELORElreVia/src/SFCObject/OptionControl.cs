/*
 * Provides the project options page for SFC: a two-tab control edits the SFC flags and build
 * options through providers that buffer changes until they are flushed. ValidateAndFlush checks
 * the build tab and then writes both providers, and both Save and the apply-to-all button build on
 * it. Saving re-marks each SFC action or POU that uses the default settings, while applying to all
 * forces every such object back onto the defaults. OptionFlagDefinition and OptionsFlagsProvider
 * supply the flag rows and buffer the edits made to them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.SFCObject
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_dlg_project_settings_as.htm")]
    public class OptionControl : UserControl 
    {
        private TabControl tabControl;
        private TabPage _flagsTabPage;
        private FlagsControl _flagsControl;
        private TabPage _buildTabPage;
        private BuildControl _buildControl;
        private Button _applyToAllButton;
        private System.ComponentModel.Container components;

        /// <summary>
        /// The providers hold pending edits; nothing reaches the stored options until Flush is
        /// called.
        /// </summary>
        OptionsFlagsProvider _flagsProvider = new OptionsFlagsProvider();
        OptionsBuildOptionsProvider _buildProvider = new OptionsBuildOptionsProvider();

        /// <summary>
        /// The providers are assigned after InitializeComponent, which sets both Provider
        /// properties to null, and each control is then reloaded from its provider.
        /// </summary>
        public OptionControl()
        {
            InitializeComponent();
            _flagsControl.Provider = _flagsProvider;
            _flagsControl.Reload();
            _buildControl.Provider = _buildProvider;
            _buildControl.Reload();
        }

        protected override void Dispose (bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Column widths are fitted once the control has loaded.
            _flagsControl.AdjustColumnWidths(true);
        }


        #region Vom Designer generierter Code

        /// <summary>
        /// Designer layout: texts, sizes and positions come from the resource file through
        /// ApplyResources, and the providers are assigned later in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
            this.tabControl = new System.Windows.Forms.TabControl();
            this._flagsTabPage = new System.Windows.Forms.TabPage();
            this._flagsControl = new PELTELOR.ElreVia.SFCObject.FlagsControl();
            this._buildTabPage = new System.Windows.Forms.TabPage();
            this._buildControl = new PELTELOR.ElreVia.SFCObject.BuildControl();
            this._applyToAllButton = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this._flagsTabPage.SuspendLayout();
            this._buildTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this._flagsTabPage);
            this.tabControl.Controls.Add(this._buildTabPage);
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // _flagsTabPage
            // 
            this._flagsTabPage.Controls.Add(this._flagsControl);
            resources.ApplyResources(this._flagsTabPage, "_flagsTabPage");
            this._flagsTabPage.Name = "_flagsTabPage";
            // 
            // _flagsControl
            // 
            resources.ApplyResources(this._flagsControl, "_flagsControl");
            this._flagsControl.Name = "_flagsControl";
            this._flagsControl.Provider = null;
            this._flagsControl.ReadOnly = false;
            // 
            // _buildTabPage
            // 
            this._buildTabPage.Controls.Add(this._buildControl);
            resources.ApplyResources(this._buildTabPage, "_buildTabPage");
            this._buildTabPage.Name = "_buildTabPage";
            // 
            // _buildControl
            // 
            resources.ApplyResources(this._buildControl, "_buildControl");
            this._buildControl.Name = "_buildControl";
            this._buildControl.Provider = null;
            // 
            // _applyToAllButton
            // 
            resources.ApplyResources(this._applyToAllButton, "_applyToAllButton");
            this._applyToAllButton.Name = "_applyToAllButton";
            this._applyToAllButton.UseVisualStyleBackColor = true;
            this._applyToAllButton.Click += new System.EventHandler(this._applyToAllButton_Click);
            // 
            // OptionControl
            // 
            this.Controls.Add(this._applyToAllButton);
            this.Controls.Add(this.tabControl);
            resources.ApplyResources(this, "$this");
            this.Name = "OptionControl";
            this.tabControl.ResumeLayout(false);
            this._flagsTabPage.ResumeLayout(false);
            this._buildTabPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
		
        
        /// <summary>
        /// A build-tab error fills in the message and the failing control and returns false before
        /// anything is flushed, so neither provider writes its changes.
        /// </summary>
        public bool ValidateAndFlush(ref string stMessage, ref Control failedControl)
        {
            if (_buildControl.GetError(ref stMessage, ref failedControl))
                return false;

            _buildProvider.Flush();
            _flagsProvider.Flush();
            return true;
        }

        /// <summary>
        /// Returns false without touching any object when validation fails.
        /// </summary>
        public bool Save(ref string stMessage, ref Control failedControl)
        {
            if (ValidateAndFlush(ref stMessage, ref failedControl))
            {
                // mark all extended SFC objects for save to save changes
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
                    {
                        if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, objGuid))
                        {
                            IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
                            // An object counts as SFC here if it is an action with exactly one
                            // embedded SFC implementation, or a POU whose two embedded types are a
                            // variable declaration followed by an SFC implementation.
                            if (((typeof(PELTELOR.ElreVia.ActionObject.IActionObject).IsAssignableFrom(metaStub.ObjectType)
                                    && metaStub.EmbeddedObjectTypes != null && metaStub.EmbeddedObjectTypes.Length == 1
                                    && typeof(ISFCImplementationObject).IsAssignableFrom(metaStub.EmbeddedObjectTypes[0]))
                                || (typeof(PELTELOR.ElreVia.POUObject.IPOUObject).IsAssignableFrom(metaStub.ObjectType)
                                    && metaStub.EmbeddedObjectTypes != null && metaStub.EmbeddedObjectTypes.Length == 2
                                    && typeof(PELTELOR.ElreVia.VarDeclObject.IVarDeclObject).IsAssignableFrom(metaStub.EmbeddedObjectTypes[0])
                                    && typeof(ISFCImplementationObject).IsAssignableFrom(metaStub.EmbeddedObjectTypes[1])
                                    )
                                ))
                            {
                                // Read access is enough for the check; only objects that use the
                                // defaults are fetched for modification.
                                IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(metaStub.ProjectHandle, metaStub.ObjectGuid);
                                if (obj != null)
                                {
                                    // if this extended SFC or POU object uses the default flag settings
                                    SFCProperty prop = obj.GetProperty(SFCProperty.Guid) as SFCProperty;
                                    // The assert reports a missing property in debug builds, and
                                    // the null check below skips such objects.
                                    System.Diagnostics.Debug.Assert(prop != null);
                                    if (prop != null && prop.UseDefaults)
                                    {
                                        // mark for save
                                        IMetaObject objWrite = APEnvironment.ObjectMgr.GetObjectToModify(metaStub.ProjectHandle, metaStub.ObjectGuid);
                                        // The object is stored back without changes.
                                        APEnvironment.ObjectMgr.SetObject(objWrite, true, null);
                                    }
                                }
                            }
                        }
                    }                
                }
                return true;
            }
            return false;
        }

        private void _applyToAllButton_Click(object sender, System.EventArgs e)
        {
            string stMessage = null;
            Control failedControl = null;
            // A validation error ends the click silently; the message and the failed control are
            // not shown.
            if (!ValidateAndFlush(ref stMessage, ref failedControl))
                return;
            ApplyToAllSFCObjects();
        }

        /// <summary>
        /// Unlike Save, which touches only objects already on the defaults, this modifies every
        /// matching SFC object. Without a primary project nothing happens.
        /// </summary>
        public void ApplyToAllSFCObjects()
        {
            // clear all extended SFC objects with local project options, so that the new project option are applied
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(projectHandle, objGuid))
                    {
                        IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
                        if (((typeof(PELTELOR.ElreVia.ActionObject.IActionObject).IsAssignableFrom(metaStub.ObjectType)
                                && metaStub.EmbeddedObjectTypes != null && metaStub.EmbeddedObjectTypes.Length == 1
                                && typeof(ISFCImplementationObject).IsAssignableFrom(metaStub.EmbeddedObjectTypes[0]))
                            || (typeof(PELTELOR.ElreVia.POUObject.IPOUObject).IsAssignableFrom(metaStub.ObjectType)
                                && metaStub.EmbeddedObjectTypes != null && metaStub.EmbeddedObjectTypes.Length == 2
                                && typeof(PELTELOR.ElreVia.VarDeclObject.IVarDeclObject).IsAssignableFrom(metaStub.EmbeddedObjectTypes[0])
                                && typeof(ISFCImplementationObject).IsAssignableFrom(metaStub.EmbeddedObjectTypes[1])
                                )
                            ))
                        {
                            // set flag SFCProperty.UseDefaults to true, otherwise the local flags won't be overwritten with the project options
                            IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToModify(metaStub.ProjectHandle, 
                                metaStub.ObjectGuid);
                            if (obj != null)
                            {
                                SFCProperty prop = obj.GetProperty(SFCProperty.Guid) as SFCProperty;
                                if (prop == null)
                                {
                                    // aggregate missing SFCProperty property
                                    prop = new SFCProperty();
                                    prop.SetToCurrentDefaults();
                                    obj.AddProperty(prop);
                                }
                                prop.UseDefaults = true;

                                // mark for save
                                APEnvironment.ObjectMgr.SetObject(obj, true, null);
                            }
                        }
                    }
                }                
            }

        }
    }

    /// <summary>
    /// A flag row whose Use and Declare values come from OptionsHelper until they are set; set
    /// values stay local until Flush.
    /// </summary>
    public class OptionFlagDefinition : FlagDefinition
    {
        public OptionFlagDefinition(Flags flag) : base(flag)
        {
        }

        public override bool Use
        {
            get
            {
                // Once set, the local value wins even if OptionsHelper changes, until Flush clears
                // the mark.
                if (_bUseModified)
                    return _bUse;
                else
                    return OptionsHelper.GetFlagUse(_flag);
            }
            set
            {
                _bUse = value;
                _bUseModified = true;
            }
        }

        public override bool Declare
        {
            get
            {
                if (_bDeclareModified)
                    return _bDeclare;
                else
                    return OptionsHelper.GetFlagDeclare(_flag);
            }
            set
            {
                _bDeclare = value;
                _bDeclareModified = true;
            }
        }

        private bool _bUse, _bDeclare, _bUseModified, _bDeclareModified;

        /// <summary>
        /// Writes only the values that were set, then clears both marks so later reads go back to
        /// OptionsHelper. Example: setting Use to true and then flushing calls SetFlagUse once and
        /// leaves Declare untouched.
        /// </summary>
        public void Flush()
        {
            if (_bUseModified)
                OptionsHelper.SetFlagUse(_flag, _bUse);
            if (_bDeclareModified)
                OptionsHelper.SetFlagDeclare(_flag, _bDeclare);
            _bUseModified = false;
            _bDeclareModified = false;
        }

    }

    internal class OptionsFlagsProvider : FlagsProvider
    {
        /// <summary>
        /// The order in which flags are added is the order of the rows returned by the indexer.
        /// </summary>
        private Utilities.LList<OptionFlagDefinition> _flags;

        public OptionsFlagsProvider()
        {
            _flags = new Utilities.LList<OptionFlagDefinition>();

            _flags.Add(new OptionFlagDefinition(Flags.EnableLimit));
            _flags.Add(new OptionFlagDefinition(Flags.Init));
            _flags.Add(new OptionFlagDefinition(Flags.Reset));
            _flags.Add(new OptionFlagDefinition(Flags.QuitError));
            _flags.Add(new OptionFlagDefinition(Flags.Pause));
            _flags.Add(new OptionFlagDefinition(Flags.Error));
            _flags.Add(new OptionFlagDefinition(Flags.Trans));
            _flags.Add(new OptionFlagDefinition(Flags.ErrorStep));
            _flags.Add(new OptionFlagDefinition(Flags.ErrorPOU));
            _flags.Add(new OptionFlagDefinition(Flags.CurrentStep));
            _flags.Add(new OptionFlagDefinition(Flags.Tip));
            _flags.Add(new OptionFlagDefinition(Flags.TipMode));
            // The two analysis flags and the meta-steps flag are listed only when their features
            // are enabled, so Count and the indices of later rows vary with the configuration.
            if (Common.UseAnalyzationFeature)
            {
                _flags.Add(new OptionFlagDefinition(Flags.SFCErrorAnalyzation));
                _flags.Add(new OptionFlagDefinition(Flags.SFCErrorAnalyzationTable));
            }
            _flags.Add(new OptionFlagDefinition(Flags.CurrentSteps));

            if (Common.MetaStepsFeatureEnabled(-1))
            {
                _flags.Add(new OptionFlagDefinition(Flags.MetaSteps));
            }
        }

        public override int Count
        {
            get
            {
                return _flags.Count;
            }
        }

        public override FlagDefinition this[int idx]
        {
            get
            {
                return _flags[idx];
            }
        }

        public override bool GetWriteCopy()
        {
            return true;
        }

        /// <summary>
        /// Flushes every flag row; OptionControl.ValidateAndFlush calls it after the build tab has
        /// passed its check.
        /// </summary>
        public void Flush()
        {
            foreach (OptionFlagDefinition item in _flags)
            {
                item.Flush();
            }
        }
    }
}
