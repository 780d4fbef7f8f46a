using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    /// <summary>
    /// One 64-bit value seen whole or as its four 16-bit parts (m_short0 the lowest, m_short3 the
    /// highest).
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct IntegerUnion
    {
        [FieldOffset(0)]
        public long m_long;

        [FieldOffset(0)]
        public short m_short0;

        [FieldOffset(2)]
        public short m_short1;

        [FieldOffset(4)]
        public short m_short2;

        [FieldOffset(6)]
        public short m_short3;
    }
}
