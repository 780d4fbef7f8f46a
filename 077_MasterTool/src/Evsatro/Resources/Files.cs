/*
 * Returns text templates for program interfaces, implementations and special-variable lists from
 * this assembly's Files resources. Every property reads, through Get, the entry keyed by its own
 * name. The CpuRedundancy and Simulation variants are separate entries, and the caller chooses
 * among them.
 */
using System.Globalization;
using System.Resources;

namespace Evsatro.Resources
{
    /// <summary>
    /// Access to the program templates of Files.resx.
    /// </summary>
    public static class Files
    {
        static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            // Built on first read and cached; ??= leaves an existing manager untouched.
            get { return _resourceManager ??= new ResourceManager("Evsatro.Resources.Files", typeof(Files).Assembly); }
        }

        /// <summary>
        /// Public, so callers can pick the language; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string DefaultPrgInterface => Get(nameof(DefaultPrgInterface));

        public static string MainPrgInterface => Get(nameof(MainPrgInterface));

        public static string MainPrgInterfaceCpuRedundancySimulation => Get(nameof(MainPrgInterfaceCpuRedundancySimulation));

        public static string MainPrgImplementation => Get(nameof(MainPrgImplementation));

        public static string XtormMainPrgImplementation => Get(nameof(XtormMainPrgImplementation));

        public static string MainPrgImplementationCpuRedundancy => Get(nameof(MainPrgImplementationCpuRedundancy));

        public static string XtormMainPrgImplementationCpuRedundancy => Get(nameof(XtormMainPrgImplementationCpuRedundancy));

        public static string MainPrgImplementationCpuRedundancySimulation => Get(nameof(MainPrgImplementationCpuRedundancySimulation));

        public static string ProtPrgImplementation => Get(nameof(ProtPrgImplementation));

        public static string ProtPrgImplementationCpuRedundancy => Get(nameof(ProtPrgImplementationCpuRedundancy));

        public static string ProtPrgImplementationCpuRedundancySimulation => Get(nameof(ProtPrgImplementationCpuRedundancySimulation));

        /// <summary>
        /// The variable-list templates come in a plain form and a CpuRedundancy form, as the
        /// program templates do.
        /// </summary>
        public static string SpecialVariablesGvl => Get(nameof(SpecialVariablesGvl));

        public static string SpecialVariablesGvlCpuRedundancy => Get(nameof(SpecialVariablesGvlCpuRedundancy));

        public static string SpecialVariablesPrgInterface => Get(nameof(SpecialVariablesPrgInterface));

        public static string SpecialVariablesPrgInterfaceCpuRedundancy => Get(nameof(SpecialVariablesPrgInterfaceCpuRedundancy));

        public static string SpecialVariablesPrgImplementation => Get(nameof(SpecialVariablesPrgImplementation));

        public static string SpecialVariablesPrgImplementationCpuRedundancy => Get(nameof(SpecialVariablesPrgImplementationCpuRedundancy));

        static string Get(string name)
        {
            // A single lookup point, so every template uses the Culture value in effect when it is
            // read. A missing entry yields null rather than an exception.
            return ResourceManager.GetString(name, Culture);
        }
    }
}
