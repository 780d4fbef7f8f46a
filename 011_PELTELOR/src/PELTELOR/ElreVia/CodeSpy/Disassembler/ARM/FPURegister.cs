namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM
{
    /// <summary>
    /// Possible register (for floating point operations, FPU) in an instruction.
    /// </summary>
    internal enum FPURegister
    {
        /// <summary>
        /// Target address
        /// </summary>
        Fd,
        /// <summary>
        /// Operand n
        /// </summary>
        Fn,
        /// <summary>
        /// Operand m
        /// </summary>
        Fm
    }
}
