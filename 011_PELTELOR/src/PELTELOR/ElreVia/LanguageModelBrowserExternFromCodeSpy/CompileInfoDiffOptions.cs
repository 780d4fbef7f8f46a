/*
 * On/off switches for which sections a compile-info comparison writes;
 * CompileContextComparison.Compare reads the inspected-code-size and ignored-pou switches.
 */
namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    class CompileInfoDiffOptions
    {
        internal bool bDumpInspectedCodeSizes;
        internal bool bDumpIgnoredCompiledPous;
        internal bool bDumpDuplicateCompiledPous;
        internal bool bDumpNotFoundCompiledPous;
        internal bool bDumpCompiledPousWithDifferentCodeSizes;
        internal bool bDumpAggregatedCodeSizeSums;
        internal bool bDumpChecksumComparison;
        internal bool bDumpCrossRefsComparison;
    }
}
