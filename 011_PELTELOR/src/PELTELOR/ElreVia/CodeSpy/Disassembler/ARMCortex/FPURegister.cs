namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARMCortex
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
        /// 1st operand
        /// </summary>
        Fn,
        /// <summary>
        /// 2nd operand
        /// </summary>
        Fm
    }
}
