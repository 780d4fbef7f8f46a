namespace PELTELOR.ElreVia.CodeSpy.M2MCommObject
{
    /// <summary>
    /// Width of an element in bits.
    /// </summary>
    public enum BitVariant
    {
        bit8,
        bit16,
        bit32,
        bit64
    }
}
