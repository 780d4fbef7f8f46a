/*
 * Picks one of three move forms, Zero, Negate or Keep, for ARM64 disassembly.
 */
namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public enum MOV
    {
        Zero,
        Negate,
        Keep
    }
}
