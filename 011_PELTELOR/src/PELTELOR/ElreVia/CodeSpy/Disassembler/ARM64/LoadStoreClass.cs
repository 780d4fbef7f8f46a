/*
 * Addressing forms of ARM64 load and store instructions: post-indexed, pre-indexed, unsigned
 * offset or plain offset.
 */
namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public enum LoadStoreClass
    {
        PostIndexed,
        PreIndexed,
        UnsignedOffset,
        Offset
    }
}
