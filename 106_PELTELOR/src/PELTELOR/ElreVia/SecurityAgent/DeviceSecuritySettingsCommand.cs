/*
 * Opens a dialog for a device's runtime security settings. In the UI it is offered only outside
 * context menus, and only while the active view is an editor frame showing the device
 * communication page. Running it goes through the batch path: CreateBatchArguments packs the
 * active editor's object GUID into one string, and ExecuteBatch parses it, reads the settings
 * through SecuritySettingsManager and shows SecuritySettingsDialog. Only OK sends the edited
 * settings back to that device.
 */
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.SecurityAgent.UI;


namespace PELTELOR.ElreVia.SecurityAgent
{
    [TypeGuid("{7DE26209-6771-4ABC-9AC9-F21121E79F07}")]
    [AssociatedOnlineHelpTopic("elrevia_security_agent.chm::/_csa_dlg_device_security_settings.htm")]
    public class DeviceSecuritySettingsCommand : IStandardCommand
    {
        /// <summary>
        /// Holds the same GUID value as the category field of WizardCommand, so the two commands
        /// share one category.
        /// </summary>
        private static readonly System.Guid GUID_VIEWCOMMANDCATEGORY = new System.Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");

        public DeviceSecuritySettingsCommand()
        {
        }

        #region IViewCommand Members

        public System.Guid Category
        {
            get { return GUID_VIEWCOMMANDCATEGORY; }
        }

        /// <summary>
        /// Always true; whether the command is offered is decided only by IsVisible.
        /// </summary>
        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Reuses the small icon, so both sizes show the same resource.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Resources.Cmd_DeviceSecuritySettings_Name; }
        }

        public string Description
        {
            get { return Resources.Cmd_DeviceSecuritySettings_Description; }
        }

        public string ToolTipText
        {
            get { return Description; }
        }

        public Icon SmallIcon
        {
            get { return Resources.IconSecuritySettingsScreen; }
        }

        /// <summary>
        /// Returns true only for the main UI, never for a context menu.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            if (bContextMenu)
            {
                return false;
            }

            // The null-conditional operator makes a missing frame or view count as not visible
            // instead of throwing.
            if (!(APEnvironment.Engine.Frame?.ActiveView is IEditorFrameBase))
            {
                return false;
            }
            // This cast cannot fail, because the type check just above returned early for any
            // other view.
            var editorBase = (IEditorFrameBase)APEnvironment.Engine.Frame.ActiveView;
            if (!(editorBase.GetActiveEditorPage() is IDeviceCommunicationEditor))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region IUICommand Members

        /// <summary>
        /// The command name and subcommand used when this command is run as a batch call.
        /// </summary>
        public string[] BatchCommand
        {
            get { return new string[] { "security_agent", "configure_runtime_security_settings" }; }
        }

        /// <summary>
        /// If the active view is not an IEditorView, the argument stays an empty string, which
        /// ExecuteBatch then rejects because it is not a GUID.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            string deviceGuid = string.Empty;

            if (APEnvironment.Engine.Frame?.ActiveView is IEditorView)
            {
                deviceGuid = ((IEditorView)APEnvironment.Engine.Frame.ActiveView).Editor.ObjectGuid.ToString();
            }

            return new string[] { deviceGuid };
        }

        /// <summary>
        /// A null array, an array whose length is not exactly one, and a string that is not a GUID
        /// all throw ArgumentException with the same message.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new System.ArgumentException("Expecting one argument containing a guid");
            }

            if (arguments.Length != 1)
            {
                throw new System.ArgumentException("Expecting one argument containing a guid");
            }

            // For example, "abc" fails TryParse and throws, while the text of an editor ObjectGuid
            // parses back to the same value.
            if (false == System.Guid.TryParse(arguments[0], out System.Guid devicetComponentId))
            {
                throw new System.ArgumentException("Expecting one argument containing a guid");
            }

            // The same manager instance both reads the settings and sends them back for the same
            // parsed GUID.
            var settingsManager = new SecuritySettingsManager();
            var settings = settingsManager.ReadSecuritySettings(devicetComponentId);
            var ui = new SecuritySettingsDialog(settings);
            DialogResult result = ui.ShowDialog(APEnvironment.FrameForm);
            // Cancel or any other dialog result leaves the device settings unchanged.
            if (DialogResult.OK == result)
            {
                settingsManager.SendSecuritySettings(ui.Settings, devicetComponentId);
            }
        }

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
        #endregion
    }
}
