/*
 * Adds the protection program group to the wizard's program tree for HX targets, and does nothing
 * for any other target. The tree is a ProtPrg parent in ST with one or two child programs,
 * depending on whether the project is redundant. The program names added here are the names
 * ProgramsCreatorForHadron recognises when it creates the actual POUs.
 */
using CdsObjectsHelper.Pous;
using Hadron.VickieDevices;
using NextoVickie;
using NextoSet;
using System.Composition;
using PELTELOR.ElreVia.Core.Device;
using TargetWizard.Programs;
using TargetWizard.Programs.Services;
using Evsatro.DiagramEditor.Wizard;
using Evsatro.DiagramEditor.Wizard.Programs;
using CommunityToolkit.Diagnostics;

namespace Hadron.Wizard.Programs
{
    internal class NextoSystemProgramsInitializerForHadron : INextoSystemProgramsInitializer
    {
        private readonly TargetWizard.Programs.Services.IIecLanguages iecLanguages;
        private readonly INextoSetRepository nextoSetRepo;
        private readonly ITargetWizardRedundancyInfo redundancyInfo;

        public NextoSystemProgramsInitializerForHadron(INextoSetRepository nextoSetRepo, IIecLanguages iecLanguages, ITargetWizardRedundancyInfo redundancyInfo)
        {
            Guard.IsNotNull(nextoSetRepo);
            Guard.IsNotNull(iecLanguages);
            Guard.IsNotNull(redundancyInfo);

            this.nextoSetRepo = nextoSetRepo;
            this.iecLanguages = iecLanguages;
            this.redundancyInfo = redundancyInfo;
        }

        public void Initialize(IDeviceIdentification targetIdentification, IProgramsBuilder builder)
        {
            var nextoHxSet = nextoSetRepo.GetNextoSet<INextoHXTag>();
            // This early return keeps non-HX targets from getting the protection group at all.
            if (!nextoHxSet.Looks.Target.IsDevice(targetIdentification))
                return;

            var isRedundant = redundancyInfo.IsRedundant;

            var stlanguages = iecLanguages.StLanguages;
            var cyclicLanguages = iecLanguages.LanguagesToCyclicPous;
            var startUpLanguages = iecLanguages.LanguagesToStartPous;

            // The group title and info text come from localized resources. ProtPrg is added with
            // the flag set to true and may use ST only.
            var group = builder.AddGroup(Strings.GetPouGroups_ProtGroup, Strings.GetPouGroups_ProtGroupInfo)
                               .AddProgram("ProtPrg", true, stlanguages);

            // Redundant projects get NonSkippedProtPrg (start-up languages) and then UserProtPrg
            // (cyclic languages), both as children of ProtPrg. Non-redundant projects get only
            // UserProtPrg.
            if (isRedundant)
            {
                group.AddChildProgram("ProtPrg", "NonSkippedProtPrg", false, startUpLanguages)
                     .AddChildProgram("ProtPrg", "UserProtPrg", false, cyclicLanguages);
            }
            else
            {
                group.AddChildProgram("ProtPrg", "UserProtPrg", false, cyclicLanguages);             
            }
        }
    }
}
