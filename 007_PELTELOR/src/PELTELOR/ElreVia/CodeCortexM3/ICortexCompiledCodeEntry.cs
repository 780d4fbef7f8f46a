using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeCortexM3
{
	#region Enumerations

    /// <summary>
    /// Type of a constant
    /// </summary>
    public enum ConstantType : byte
    {
        /// <summary>
        /// Only real and address constants have kinds here; other literals are not covered by this
        /// type.
        /// </summary>
        Real,
        Float = Real,
        LReal,
        Address,
        SignatureAddress
    }

    /// <summary>
    /// The type of the instruction.
    /// </summary>
    public enum InstructionType : byte
    {
        /// <summary>
        /// Explicit values fix the stored byte for each kind; reordering or inserting members must
        /// keep them.
        /// </summary>
        NORMALINSTRUCTION32 = 0,
        NORMALINSTRUCTION16 = 1,
        CONSTANTTABLE = 2,
        BRANCHINSTRUCTION48 = 3,
        BRANCHINSTRUCTION32 = 4,
        /// <summary>
        /// The numbers in the names give the encoded size in bits, so 16 is two bytes and 48 is
        /// six.
        /// </summary>
        BRANCHINSTRUCTION16 = 5,
        JUMPTABLE = 6,
        STRINGCONSTANT = 7,
        TEXT = 8,
    }

    internal enum StringEntryType : byte
    {
        Unknown = 0,
        Comment = 1,
        Error = 2
    }

    /// <summary>
    /// The type of the FPU.
    /// </summary>
    public enum FPUType : byte
    {
        None,
        NoFPU = None,
        Single,
        Double
    }

    /// <summary>
    /// Condition when using conditional instructions.
    /// </summary>
    public enum Condition : int
    {
        /// <summary>
        /// The order follows the instruction set's 4-bit condition field, so EQ is 0 and AL is 14;
        /// reordering breaks the encoding.
        /// </summary>
        EQ, // Equal
        NE, // Not equal
        CSHS, // Carry set / unsigned higher or same
        CCLO, // Carry clear / unsigned lower
        MI, // Minus / negative
        PL, // Plus / positive or zero
        VS, // Overflow
        VC, // No overflows
        HI, // Unsigned higher
        LS, // Unsigned lower or same
        GE, // Signed greater than or equal
        LT, // Signed less than
        GT, // Signed greater than
        LE, // Signed less than or equal
        AL  // Always
    }

    /// <summary>
    /// ShiftType if one of the shifted registers is used
    /// </summary>
    public enum ShiftType : int
    {
        /// <summary>
        /// Only the values up to ROR are defined here.
        /// </summary>
        LSL,
        LSR,
        ASR,
        RRX,
        ROR
    }


    public enum FPURegister : int
    {
        Fd,
        Fn,
        Fm
    }

	#endregion

    /// <summary>
    /// Base interface of a code entry. It consists of a commandCode, writing to a stream and getting the size 
    /// of the entry in bytes/words. 
    /// </summary>
    public interface ICortexCompiledCodeEntry : IRiscCompiledCodeEntry
    {
        InstructionType InstrType { get;}

    }
}
