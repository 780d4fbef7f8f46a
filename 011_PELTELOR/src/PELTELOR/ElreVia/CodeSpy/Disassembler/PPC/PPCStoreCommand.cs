/*
 * The matching PowerPC store instructions, where none = 0 means no store.
 */
namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
    internal enum PPCStoreCommand : uint
    {
        none = 0,
        stb = 38,
        sth = 44,
        stfs = 52,
        stfd = 54,
        stw = 36,
    }
}
