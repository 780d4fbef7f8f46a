/*
 * Opens the encryption wizard only through a batch call, because IsVisible always returns false.
 * ExecuteBatch needs exactly two arguments: an integer project handle and a GUID of an object that
 * exists in that project. It builds an EncryptionWizardService for that object and shows the
 * wizard modally over the main frame form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SecurityAgent.UI;

namespace PELTELOR.ElreVia.SecurityAgent
{
    [TypeGuid("{CFFF31B1-17DA-4BBC-8B48-490A41862347}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_show_encryption_wizard.htm")]
    class WizardCommand : IStandardCommand
    {
        #region IViewCommand Member
        /// <summary>
        /// The command name and subcommand pair callers use to reach this hidden command.
        /// </summary>
        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }
        public System.Guid Category
        {
            get { return GUID_VIEWCOMMANDCATEGORY; }
        }
        public string Name
        {
            get { return Resources.Cmd_Name_ShowEncAppWizard; }
        }
        public string Description
        {
            get { return Resources.Cmd_Desc_ShowEncAppWizard; }
        }
        public string ToolTipText
        {
            get { return Description; }
        }
        public Icon SmallIcon
        {
            // No icon is shown, and LargeIcon returns this same null.
            get { return null; }
        }
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        public bool Enabled
        {
            get { return true; }
        }
        #endregion

        #region IViewCommand Member
        /// <summary>
        /// Never shown in any menu or context menu, so the batch path is the only way to run it.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return false;
        }
        #endregion

        #region IBatchCompatible Members
        /// <summary>
        /// Gives no arguments, so a call built from this array alone would fail the two-argument
        /// check with BatchTooFewArgumentsException.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[] { };
        }

        /// <summary>
        /// A null array throws ArgumentNullException, and the length is checked before parsing, so
        /// one argument throws the too-few and three throw the too-many exception.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            else if (arguments.Length < 2)
            {
                throw new BatchTooFewArgumentsException(arguments, arguments.Length, 2);
            }
            else if (arguments.Length > 2)
            {
                throw new BatchTooManyArgumentsException(arguments, arguments.Length, 2);
            }
            else
            {
                int projecthandle;
                // For example, "12" parses, while "x" or a value outside the int range throws.
                if (!int.TryParse(arguments[0], out projecthandle))
                {
                    throw new ArgumentException("Projecthandle");
                }
                System.Guid objectguid;
                if (!(System.Guid.TryParse(arguments[1], out objectguid)))
                {
                    throw new ArgumentException(arguments[1] + " is no ObjectGuid");
                }
                // Checks existence before building the wizard service, so the service is only
                // built for an object that exists.
                if (!APEnvironment.ObjectMgr.ExistsObject(projecthandle, objectguid))
                {
                    throw new ArgumentException("The given object does not exist!");
                }

                // The return value of ShowDialog is ignored; any effect happens inside the wizard
                // and its service.
                var wizard = new EncryptionWizardForm(new EncryptionWizardService(projecthandle, objectguid));
                wizard.ShowDialog(APEnvironment.FrameForm);
            }
        }
        #endregion

        #region IUIObject Members
        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }
        #endregion

        #region private fields
        private static readonly Guid GUID_VIEWCOMMANDCATEGORY = new Guid("{7550CC92-8A35-4635-A6A8-7B1882215928}");
        // constant values
        private static readonly string[] BATCH_COMMAND = { "security_agent", "show_encryption_wizard" };
        #endregion

    }
}
