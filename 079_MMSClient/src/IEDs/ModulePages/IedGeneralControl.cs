/*
 * Binds the general IED settings page to the device's parameters. The second constructor turns the
 * editor into a stub, creates an IedDeviceBinding adapter, and hands both, with the error
 * provider, to a FormParameterLoader. It then tells that loader which parameter name drives each
 * control. Reload, Save and the position selection calls are forwarded to the loader. A connector
 * parameter decides once, at construction, whether the status-check controls are shown. The
 * checkbox's CheckedChanged handler keeps the poll-time field enabled only while the box is
 * ticked. Collapsing any of the three group boxes hands that box and the main table to a shared
 * hider.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;


using CodeBaseUI.Loader;

using MMS.Client.IEDs.Bindings;
using static MMS.Client.AP;

using CommunityToolkit.Diagnostics;

using CodeBase.Extensions;
using CodeBase.Helper;
using CodeObject;

namespace MMS.Client.IEDs.ModulePages
{

    public partial class IedGeneralControl : UserControl
    {
        #region Members
        /// <summary>
        /// Set only by the editor-frame constructor; the parameterless constructor leaves it null,
        /// so Reload, Save and the selection methods need the other constructor to have run.
        /// </summary>
        private readonly FormParameterLoader loader;
        /// <summary>
        /// Stub of the frame's editor, used both to reach the device object's connectors and as the
        /// target of an SCL import.
        /// </summary>
        private readonly IMetaObjectStub iedStub;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes new Instance of the <see cref="IedGeneralControl"/> class.
        /// </summary>
        public IedGeneralControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so every designer control exists before the
        /// loader binds it; throws if the frame is null.
        /// </summary>
        public IedGeneralControl(IDeviceEditorFrame deviceEditorFrame):this()
        {         
            Guard.IsNotNull(deviceEditorFrame, nameof(deviceEditorFrame));
            this.iedStub = Stubber.ToStub(deviceEditorFrame.Editor);
            var device = Deps.DeviceAdapterFactory.Create(typeof(IedDeviceBinding));
            var editor = deviceEditorFrame.Editor;

            // The error provider passed here is the one the designer attaches to this control.
            this.loader = new FormParameterLoader(device, editor, this.IpAddressError);
            this.loader.LoadControl("IEDName", 
                                    ServerNameLbl, 
                                    null,
                                    null);
            this.loader.LoadControl("IpAddress", 
                                    IPTextBox, 
                                    null,
                                    null);
            // The designer limits this spinner to the range 0 to 65535.
            this.loader.LoadControl("TcpPort", 
                                    TcpPortNmeric,
                                    null,
                                    null);
            this.loader.LoadControl("Type", 
                                    TypeLbl, 
                                    null,
                                    null);

            this.loader.LoadControl("Manufacturer", 
                                    ManufacturerLbl,
                                    null,
                                    null);

            this.loader.LoadControl("Version", 
                                    VersionLbl,
                                    null,
                                    null);
            this.loader.LoadControl("Description", 
                                    DescriptionTbt, 
                                    null,
                                    null);

            this.loader.LoadControl("IsStatusCheckEnabled",
                                    this.EnableStatusCheckCb, 
                                    null,
                                    null);

            // This is the only binding that passes a label, StatusCheckLbl, alongside its control.
            this.loader.LoadControl("StatusCheckTime", 
                                    this.StatusCheckTimeValue, 
                                    this.StatusCheckLbl,
                                    null);

            // The designer gives this spinner a range of 1 to 60, starting at 1.
            this.loader.LoadControl("MessageTimeout", 
                                    this.MessageTimeoutTimeValue, 
                                    null,
                                    null);

            var deviceObject = this.iedStub.To<IDeviceObject>();
            // The connector with id 2 of the device object holds the parameter that decides
            // whether status checking is offered.
            var connector = deviceObject.Connectors.GetById(2);
            var visibilityParameter = ParameterHelper.GetConnectorParameter(MmsConstants.EnableStatusCheckParameterId, connector);
            var isStatusCheckHidden = ParameterHelper.IsHidden(visibilityParameter);
            // Hiding covers the checkbox, the time field and its label, but not the message
            // timeout controls.
            this.SetStatusCheckVisibility(!isStatusCheckHidden);

            // Runs once after the bindings so the time field starts enabled or disabled to match
            // the checkbox; later changes arrive through OnEnableStatusCheck.
            this.EnableDisableFields();
        }
        #endregion

        #region Methods

        public void Reload()
        {
            this.loader.Reload();
        }

        public void Save()
        {
            this.loader.Save();
        }

        /// <summary>
        /// Both selection methods pass the position to the loader unchanged.
        /// </summary>
        public void SelectPosition(long position)
        {
            this.loader.Select(position);
        }

        public bool CanSelectPosition(long position)
        {
            return this.loader.CanSelect(position);
        }

        #endregion

        #region Collapsable

        /// <summary>
        /// Wired to the top group box in row 0; the other handlers pass their own box the same way,
        /// so the hider learns from sender which row collapsed.
        /// </summary>
        void GeneralAfterCollapse(object sender, EventArgs e)
        {
            Deps.TableLayoultHider.HideControlsAfterCollapse(sender, this.MainTableLayoutPanel);
        }

        void NetworkAfterCollapse(object sender, EventArgs e)
        {
            Deps.TableLayoultHider.HideControlsAfterCollapse(sender, this.MainTableLayoutPanel);
        }

        void StatusCheckAfterCollapse(object sender, EventArgs e)
        {
            Deps.TableLayoultHider.HideControlsAfterCollapse(sender, this.MainTableLayoutPanel);
        }

        void MessageTimeoutAfterCollapse(object sender, EventArgs e)
        {
            Deps.TableLayoultHider.HideControlsAfterCollapse(sender, this.MainTableLayoutPanel);
        }

        #endregion

        #region Field Dependencies

        void OnEnableStatusCheck(object sender, EventArgs e)
        {
            this.EnableDisableFields();
        }

        void OnEnableMessageTimeout(object sender, EventArgs e)
        {
            this.EnableDisableFields();
        }

        void EnableDisableFields()
        {
            // The checkbox itself stays enabled, so the user can switch the time field back on.
            this.StatusCheckLbl.Enabled = this.EnableStatusCheckCb.Checked;
            this.StatusCheckTimeValue.Enabled = this.EnableStatusCheckCb.Checked;
        }

        #endregion

        #region SCL import
        void ImportSclClick(object sender, EventArgs e)
        {
            // Runs the import against the same stub the page was built with.
            Deps.ImportSCLService.Import(this.iedStub);
        }
        #endregion

        void SetStatusCheckVisibility(bool visible)
        {
            this.EnableStatusCheckCb.Visible = visible;
            this.StatusCheckTimeValue.Visible = visible;
            this.StatusCheckLbl.Visible = visible;
        }
    }
}
