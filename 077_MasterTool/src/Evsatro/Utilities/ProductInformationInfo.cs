/*
 * Keeps program texts in process-wide static auto-properties that nothing here fills, so each
 * reads null until start-up code assigns it, and the last assignment is what every reader sees.
 * The names pair interface and implementation texts of the main, protection and special-variables
 * programs with plain, CPU-redundancy, redundancy-simulation and Xtorm variants, each set and read
 * independently.
 */
namespace Evsatro.Utilities
{
    /// <summary>
    /// The program texts that the product puts into new projects, set at start for the product code.
    /// </summary>
    public static class ProductInformationInfo
    {
        public static string DefaultPrgInterface { get; set; }

        public static string MainPrgInterface { get; set; }

        public static string MainPrgInterfaceCpuRedundancy { get; set; }

        public static string MainPrgInterfaceCpuRedundancySimulation { get; set; }

        public static string MainPrgImplementation { get; set; }

        /// <summary>
        /// Separate from MainPrgImplementation; setting one does not set the other.
        /// </summary>
        public static string XtormMainPrgImplementation { get; set; }

        public static string MainPrgImplementationCpuRedundancy { get; set; }

        public static string XtormMainPrgImplementationCpuRedundancy { get; set; }

        public static string MainPrgImplementationCpuRedundancySimulation { get; set; }

        public static string ProtPrgImplementation { get; set; }

        public static string ProtPrgImplementationCpuRedundancy { get; set; }

        public static string ProtPrgImplementationCpuRedundancySimulation { get; set; }

        public static string SpecialVariablesGvl { get; set; }

        public static string SpecialVariablesGvlCpuRedundancy { get; set; }

        public static string SpecialVariablesPrgInterface { get; set; }

        public static string SpecialVariablesPrgInterfaceCpuRedundancy { get; set; }

        public static string SpecialVariablesPrgImplementation { get; set; }

        public static string SpecialVariablesPrgImplementationCpuRedundancy { get; set; }
    }
}
