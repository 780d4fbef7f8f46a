/*
 * Keeps the MainPrg POU of a target device in step with its redundancy mode. Once all system
 * instances are available, it subscribes to project updates. Each update resolves the target
 * device and picks the redundant implementation for Primary devices and the single one otherwise.
 * MainPrg is rewritten only when its current text, with all whitespace removed and case ignored,
 * differs from the chosen text. Each rewrite runs with modification protection for the object
 * suspended, and a finally block resumes it.
 */
namespace Hadron
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.Enuns;
    using CodeBase.Objects;
    using CodeObject;
    using Evsatro.Devices.Configurations.Helpers;
    using Evsatro.Utilities;
    using static AP;

    /// <summary>
    /// Updates MainPrg with the correct implementation.
    /// </summary>
    [TypeGuid("{9F4DDA20-C24C-43B3-927C-7D087BC4C6D6}")]
    [SystemInterface("MainPrgUpdate")]
    public sealed class MainPrgUpdate : ISystemInstanceRequiresInitialization
    {
        /// <inheritdoc />
        public void OnAllSystemInstancesAvailable()
        {
            // Every later project update runs OnProjectUpdated; this class never unsubscribes.
            AP.Deps.BehavioralHooks.ProjectUpdated += this.OnProjectUpdated;
        }

        /// <summary>
        /// On Project updated.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="metaObjectStub">Reference to MetaObjectStub of IObjectManager.</param>
        public void OnProjectUpdated(object sender, IMetaObjectStub metaObjectStub)
        {
            var targetStub = NextoHX.GetTargetDeviceFrom(metaObjectStub);
            // Updates for objects that have no target device are ignored.
            if (targetStub == null)
            {
                return;
            }

            // If device is redundant, we need to update MainPrg with redundant functionalities.
            if (IsRedundant(targetStub))
            {
                this.UpdateMainPrgRedundant(targetStub);
            }
            else
            {
                // If device isn't redundant, we need to remove redundant functionalities.
                this.UpdateMainPrg(targetStub);
            }
        }

        /// <summary>
        /// Updates MainPrg for redundant device.
        /// </summary>
        /// <param name="targetStub">Device reference.</param>
        public void UpdateMainPrgRedundant(IMetaObjectStub targetStub)
        {
            var mainPrgStub = GetMainPrgStub(targetStub);

            // Nothing happens when the device has no MainPrg or its text already matches, so
            // repeated updates do not rewrite an unchanged POU.
            if (mainPrgStub == null || VerifyMainPrgRedundant(mainPrgStub))
            {
                return;
            }

            try
            {
                // Protection is lifted before UpdateST writes the new interface and
                // implementation; the finally block restores it even when the write throws.
                AP.Deps.PreventObjectModification.Suspend(mainPrgStub.ObjectGuid);
                AP.Deps.PouHelper.UpdateST(mainPrgStub, ProductInformationInfo.MainPrgInterface, ProductInformationInfo.XtormMainPrgImplementationCpuRedundancy);
            }
            finally
            {
                AP.Deps.PreventObjectModification.Resume(mainPrgStub.ObjectGuid);
            }
        }

        /// <summary>
        /// Updates MainPrg for device.
        /// </summary>
        /// <param name="targetStub">Device reference.</param>
        public void UpdateMainPrg(IMetaObjectStub targetStub)
        {
            var mainPrgStub = GetMainPrgStub(targetStub);

            // Same check as the redundant path, but against the single-CPU implementation text.
            if (mainPrgStub == null || VerifyMainPrg(mainPrgStub))
            {
                return;
            }

            try
            {
                AP.Deps.PreventObjectModification.Suspend(mainPrgStub.ObjectGuid);
                AP.Deps.PouHelper.UpdateST(mainPrgStub, ProductInformationInfo.MainPrgInterface, ProductInformationInfo.XtormMainPrgImplementation);
            }
            finally
            {
                AP.Deps.PreventObjectModification.Resume(mainPrgStub.ObjectGuid);
            }
        }

        private bool VerifyMainPrgRedundant(IMetaObjectStub mainPrgStub)
        {
            // Both sides are stripped of whitespace and compared case-insensitively, so e.g. "A :=
            // 1;" in the POU equals "a:=1;" in the expected text.
            return this.GetMainPrgImplementation(mainPrgStub).Equals(this.FormatString(ProductInformationInfo.XtormMainPrgImplementationCpuRedundancy), System.StringComparison.OrdinalIgnoreCase);
        }

        private bool VerifyMainPrg(IMetaObjectStub mainPrgStub)
        {
            return this.GetMainPrgImplementation(mainPrgStub).Equals(this.FormatString(ProductInformationInfo.XtormMainPrgImplementation), System.StringComparison.OrdinalIgnoreCase);
        }

        private bool IsRedundant(IMetaObjectStub targetStub)
        {
            // Only Primary gets the redundant MainPrg; RedundantCrossed gets the single
            // version.
            return RedundancyHelper.GetRedundancyInfoFrom(targetStub) == RedundancyInfoEnum.Primary;
        }

        private IMetaObjectStub GetMainPrgStub(IMetaObjectStub targetStub)
        {
            // Callers treat a null result as a device without a MainPrg POU.
            return targetStub.GetPouFrom("MainPrg");
        }

        private string GetMainPrgImplementation(IMetaObjectStub mainPrgStub)
        {
            var objectManager = AP.Deps.ObjectMgr;
            // The stored object is read and taken as a POU, and the text of its structured-text
            // implementation is returned in the same whitespace-free form used for the expected
            // text.
            var obj = objectManager.GetObjectToRead(mainPrgStub.ProjectHandle, mainPrgStub.ObjectGuid);
            var mainPrgProject = obj.Object as PELTELOR.ElreVia.POUObject.IPOUObject;
            var implementation = mainPrgProject.Implementation as PELTELOR.ElreVia.STObject.ISTImplementationObject;

            return this.FormatString(implementation.TextDocument.Text);
        }

        private string FormatString(string input)
        {
            // The pattern matches every run of spaces, tabs and line breaks, and all of them are
            // removed.
            return System.Text.RegularExpressions.Regex.Replace(input, @"\s+", string.Empty);
        }
    }
}
