/*
 * Creates wizard programs by name. ProtPrg is written as fixed ST text into SystemPOUs, while
 * UserProtPrg and NonSkippedProtPrg go into UserPOUs in the chosen IEC language. Any other name
 * returns false and nothing is added.
 */
using CdsObjectsHelper.Pous;
using System.Collections.Generic;
using System.Composition;
using TargetWizard.Programs;
using TargetWizard.Programs.Services;
using Evsatro.DiagramEditor.OemSettings;
using Evsatro.Utilities;
using CommunityToolkit.Diagnostics;
using NextoSet;

namespace Hadron.Wizard.Programs
{
    internal class ProgramsCreatorForHadron : IProgramsCreator
    {
        private readonly IAddProgramToProject addProgram;
        private readonly IOemCommonFeatures oem;

        /// <summary>
        /// Maps the user program names to their OEM comment keys; a name missing from this map is
        /// never created by this class.
        /// </summary>
        private readonly Dictionary<string, string> commentKeysByProgramName = new Dictionary<string, string>
    {
        { "UserProtPrg", "UserProtPrgComment" },
        { "NonSkippedProtPrg", "NonSkippedProtPrgComment" }
    };

        public ProgramsCreatorForHadron(IAddProgramToProject addProgram, IOemCommonFeatures oem)
        {
            Guard.IsNotNull(addProgram);
            Guard.IsNotNull(oem);

            this.addProgram = addProgram;
            this.oem = oem;
        }

        public bool CreateProgram(string programName, IecLanguage iecLanguage)
        {
            // ProtPrg ignores iecLanguage. Its declaration joins the OEM comment, the header and
            // an empty VAR block with newlines, and its body calls UserProtPrg, so that program
            // must also exist in the project.
            if (programName == "ProtPrg")
            {
                string protPrgComment = oem.GetString("ProtPrgComment");
                string protPrgContent = string.Join("\n", protPrgComment, "PROGRAM ProtPrg", "VAR", "END_VAR");
                string protPrgImplementation = "UserProtPrg();";
                addProgram.Execute("SystemPOUs", "ProtPrg", protPrgContent, protPrgImplementation);
                return true;
            }
            else if (commentKeysByProgramName.TryGetValue(programName, out var commentKey))
            {
                var comment = oem.GetString(commentKey);
                // Unlike ProtPrg, only the language and the comment are given here, with no
                // implementation text.
                addProgram.Execute("UserPOUs", programName, iecLanguage, comment);
                return true;
            }

            return false;
        }
    }
}
