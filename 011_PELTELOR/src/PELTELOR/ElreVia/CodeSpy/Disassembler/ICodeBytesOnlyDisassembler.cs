namespace PELTELOR.ElreVia.CodeSpy.Disassembler
{
    /// <summary>
    /// Defines the additional methods required by all disassemblers which shall be a "source of opportunity"
    /// for display of ST code with breakpoints and implicit code in the control flow view.
    /// </summary>
    public interface ICodeBytesOnlyDisassembler
    {
        /// <summary>
        /// Disassembles the byet stream given in the larger disassembly context.
        /// </summary>
        /// <param name="disassemblyContext">A relatively large, rectangular context of bytes, mnemonics and arguments,
        /// which is evaluated for coding errors, compiler defects and potentialy directly reading from or writing
        /// to invalid addresses.</param>
        void Disassemble(DisassemblyContext disassemblyContext);

        /// <summary>
        /// Must be set before Disassemble is called, since they affect how the bytes are decoded.
        /// </summary>
        bool MotorolaByteOrder { set; }
        bool Isx86_64 { set; }

        /// <summary>
        /// Successful and Offset report the result of the last Disassemble call.
        /// </summary>
        string Result { get; }

        bool Successful { get; }

        uint Offset { get; }
    }
}
