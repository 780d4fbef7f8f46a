/*
 * Parser contract: Clear resets it, and Parse reads a stream while reporting errors.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    internal interface IDbcElementParser
    {
        void Clear();

        bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter);
    }
}
