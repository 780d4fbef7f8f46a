/*
 * Turns a project file into a compiled library. Execute creates the target folder, turns the
 * inspection option off and opens the project as primary and read-only. It builds a profile from
 * the versions the project uses, with the compiler-related plug-ins pinned to the current compiler
 * version. It then switches version selection to the project profile and saves. The project is
 * closed and the inspection flag restored even when a step throws.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VersionCompatibilityManager;

using IpmCli2.Elrevia;

namespace IpmCli2.Commands.Services
{
    class SaveAsCompiledLibrary
    {
        /// <summary>
        /// Primary is needed because the save call below acts on the primary project.
        /// </summary>
        private static readonly Guid[] ProjectAttribs = new[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel, ProjectAttributes.ReadOnly };

        /// <exception cref="UnauthorizedAccessException"/>
        public void Execute(string sourceProjectPath, string destCompiledPath)
        {
            Console.WriteLine("Saving: " + destCompiledPath);

            // cria o diretório antes de compilar, se houver algum erro ao criar
            // o diretório pode-se evitar fazer uma compilação desperdiçada
            string destDirectory = Path.GetDirectoryName(destCompiledPath);
            // GetDirectoryName gives an empty string for a bare file name, which then saves into
            // the current folder, and null for a root path. Both skip folder creation.
            if (!string.IsNullOrEmpty(destDirectory))
                Directory.CreateDirectory(destDirectory);

            // The current value is kept so the finally block can put it back whatever the outcome.
            bool originalchecking = OptionsHelper.InspectionEnabled;
            IProject project = null;

            try
            {
                OptionsHelper.InspectionEnabled = false;
                project = AP.Engine.Projects.OpenProject(sourceProjectPath, ProjectAttribs);

                const VersionSelectionMode profileMode = VersionSelectionMode.ProjectProfile;

                Profile profile = CreateCompiledLibrariesProfile(project);

                AP.VersionCompatibilityManager.SetVersionSelectionMode(profileMode);

                // No archive reporter and no signing key are passed.
                AP.LibraryManager.SavePrimaryProjectAsCompiledLibrary(destCompiledPath, profile, (IArchiveReporter)null, (RSA)null);
            }
            finally
            {
                // Still null when OpenProject threw, so there is nothing to close.
                if (project != null)
                    project.Close();
                OptionsHelper.InspectionEnabled = originalchecking;
            }
        }

        /// <summary>
        /// The project's entries are copied first. The exact constraints set afterwards replace any
        /// copied value for the same ten identifiers: the LMM one and the nine CPU ones.
        /// </summary>
        private static Profile CreateCompiledLibrariesProfile(IProject project)
        {
            // Copia todas as versões usadas pelo projeto
            var projectProfile = GetProjectProfile(project);
            var profile = new Profile();
            foreach (var pluginId in projectProfile.GetEntries())
            {
                // Copia versão usada pelo projeto
                profile.SetVersionConstraint(pluginId, projectProfile.GetVersionConstraint(pluginId));
            }

            // Fixa qual versão do ElreVia Control foi usada no projeto
            // `GetProjectProfile(project)` retorna um profile
            // que este está desatualizado, pode retornar o profile de uma outra
            // versão da IDE, para garantir que a versão está correta é definido
            // o profile novamente.
            var exactConstaint = new ExactVersionConstraint(AP.CompilerVersionManager.CompilerVersionToUse());

            // LMM
            profile.SetVersionConstraint(LMMASSEMBLYGUID, exactConstaint);

            // CPUs
            profile.SetVersionConstraint(C16XASSEMBLYGUID, exactConstaint);
            profile.SetVersionConstraint(X86ASSEMBLYGUID, exactConstaint);
            profile.SetVersionConstraint(BLACKFINASSEMBLYGUID, exactConstaint);
            profile.SetVersionConstraint(MIPSASSEMBLYGUID, exactConstaint);
            profile.SetVersionConstraint(NIOSASSEMBLYGUID, exactConstaint);
            profile.SetVersionConstraint(PPCASSEMBLYGUID, exactConstaint);
            profile.SetVersionConstraint(SHASSEMBLYGUID, exactConstaint);
            profile.SetVersionConstraint(TRICOREASSEMBLYGUID, exactConstaint);
            profile.SetVersionConstraint(RISCASSEMBLYGUID, exactConstaint);

            return profile;
        }

        /// <summary>
        /// Falls back to the application's active profile from AP when the project carries no
        /// profile of its own.
        /// </summary>
        private static Profile GetProjectProfile(IProject project)
        {
            if (!project.GetProfile(out Profile profile, out _))
                return AP.Profile;
            return profile;
        }

        /// <summary>
        /// Plug-in identifiers used only as keys in CreateCompiledLibrariesProfile.
        /// </summary>
        static readonly Guid LMMASSEMBLYGUID = new Guid("{F0B1693D-58CA-4ef3-A79F-D3CB923FF030}");

        // CPUs
        static readonly Guid C16XASSEMBLYGUID = new Guid("{6516B443-CDAB-41f6-A35B-633734078C06}");
        static readonly Guid X86ASSEMBLYGUID = new Guid("{4D549ABE-432F-4f5a-9A63-C999E08184B1}");
        static readonly Guid BLACKFINASSEMBLYGUID = new Guid("{99AFA4AB-EEFE-427c-B853-2FC30C05A9A2}");
        static readonly Guid MIPSASSEMBLYGUID = new Guid("{1EEBE15A-C061-462c-807F-A9F1BF59A58E}");
        static readonly Guid NIOSASSEMBLYGUID = new Guid("{969AB52C-C00E-4e99-B69D-7BD77CFDFB3F}");
        static readonly Guid PPCASSEMBLYGUID = new Guid("{98B642A9-90AF-4563-9358-5F007CE19839}");
        static readonly Guid SHASSEMBLYGUID = new Guid("{E2A16D6C-20E0-44d4-AD31-22ADA0A08240}");
        static readonly Guid TRICOREASSEMBLYGUID = new Guid("{E3A5A72B-4AFA-472c-85D7-CCBBB0F526BA}");
        static readonly Guid RISCASSEMBLYGUID = new Guid("{07BE82CD-3680-4bcb-A957-5E99570843D7}");
    }
}
