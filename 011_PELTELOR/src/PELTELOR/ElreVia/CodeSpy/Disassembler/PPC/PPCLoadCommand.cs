/*
 * The PowerPC load instructions this disassembler tells apart, where none = 0 means no load.
 */
namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
    internal enum PPCLoadCommand : uint
    {
        none = 0,
        lbz = 34,
        lha = 42,
        lhz = 40,
        lwz = 32,
        lfs = 48,
        lfd = 50,
    }
}
