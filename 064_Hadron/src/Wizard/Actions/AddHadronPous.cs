/*
 * A wizard action that adds EngineeringPrg and then AlarmPrg to the SystemPOUs folder. Each
 * program gets a comment read from the OEM settings, and both dependencies are null-checked at
 * construction.
 */
using Veltebex.Hadron.Wizard.Actions;
using CdsObjectsHelper.Pous.Services;
using System.Composition;
using Evsatro.DiagramEditor.OemSettings;
using Evsatro.Utilities;
using System.Globalization;
using CommunityToolkit.Diagnostics;

namespace Hadron.Wizard.Actions
{
    internal class AddHadronPous : INextoHxTargetWizardAction
    {
        private readonly IAddNewPouToProject addNewPouToProject;
        private readonly IOemCommonFeatures oemCommonFeatures;

        public AddHadronPous(IAddNewPouToProject addNewPouToProject, IOemCommonFeatures oemCommonFeatures)
        {
            Guard.IsNotNull(addNewPouToProject);
            Guard.IsNotNull(oemCommonFeatures);

            this.addNewPouToProject = addNewPouToProject;
            this.oemCommonFeatures = oemCommonFeatures;
        }

        public void Execute()
        {
            AddToSystemPousFolder("EngineeringPrg", "EngineeringPrgComment");
            AddToSystemPousFolder("AlarmPrg", "AlarmPrgComment");
        }

        private void AddToSystemPousFolder(string name, string commentKeyName)
        {
            string comment = oemCommonFeatures.GetString(commentKeyName);
            // Argument {0} is the name and {1} is the comment, so the comment comes first on its
            // own line. Because the default interface is concatenated into the format string, any
            // braces in it are read as placeholders for these same arguments.
            string pouInterface = string.Format(CultureInfo.InvariantCulture, "{1}\n" + ProductInformationInfo.DefaultPrgInterface, name, comment);
            // The implementation body is left empty.
            addNewPouToProject.Execute("SystemPOUs", name, pouInterface, string.Empty);
        }
    }
}
