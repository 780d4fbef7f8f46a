/*
 * Byte-sized kind of a string entry: unknown, comment or error, with Unknown as the zero default.
 */
namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
    internal enum StringEntryType : byte
    {
        Unknown = 0,
        Comment = 1,
        Error = 2
    }
}
