using System;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    /// <summary>
    /// Size of a floating point / SIMD register operand: b, h, s, d or q register, or None for
    /// the vector register name v.
    /// </summary>
    public enum FPUSize
    {
        B,
        H,
        S,
        D,
        Q,
        None
    }

    /// <summary>
    /// Bit positions of an instruction word.
    /// </summary>
    public enum BitPos : uint
    {
        B12 = 12,
        B13 = 13,
        B22 = 22,
        B26 = 26
    }

    /// <summary>
    /// Field access of the 32-bit instruction words.
    /// </summary>
    public partial class ARM64Disassembler
    {
        private static readonly string[] s_astConditions =
            { "eq", "ne", "hs", "lo", "mi", "pl", "vs", "vc", "hi", "ls", "ge", "lt", "gt", "le", "al", "nv" };

        /// <summary>
        /// Every instruction is one word, so the caller always moves on by four bytes.
        /// </summary>
        private uint _uiNextOffset = 4;

        /// <summary>
        /// The nCount bits starting at bit nPosition (bit 0 the lowest).
        /// </summary>
        internal static uint GetBits(uint uiInstruction, int nPosition, int nCount)
        {
            return (uiInstruction >> nPosition) & (uint)((1UL << nCount) - 1);
        }

        internal static uint GetBits(uint uiInstruction, uint uiPosition, int nCount)
        {
            return GetBits(uiInstruction, (int)uiPosition, nCount);
        }

        internal static bool GetBit(uint uiInstruction, int nPosition)
        {
            return ((uiInstruction >> nPosition) & 1) != 0;
        }

        internal static bool GetBit(uint uiInstruction, uint uiPosition)
        {
            return GetBit(uiInstruction, (int)uiPosition);
        }

        /// <summary>
        /// Sign-extends value whose sign bit is bit nSignBit.
        /// </summary>
        private static int SignExtend(uint value, int nSignBit)
        {
            int nShift = 31 - nSignBit;
            return ((int)(value << nShift)) >> nShift;
        }

        /// <summary>
        /// Index of the lowest bit set in value; 32 for 0.
        /// </summary>
        private static uint GetLowestSetBit(uint value)
        {
            for (int i = 0; i < 32; i++)
            {
                if (GetBit(value, i))
                    return (uint)i;
            }
            return 32;
        }

        private static uint GetUImm12(uint uiInstruction)
        {
            return GetBits(uiInstruction, 10, 12);
        }

        private static int GetImm7(uint uiInstruction)
        {
            return SignExtend(GetBits(uiInstruction, 15, 7), 6);
        }

        private static int GetImm9(uint uiInstruction)
        {
            return SignExtend(GetBits(uiInstruction, 12, 9), 8);
        }

        private static int GetImm14(uint uiInstruction)
        {
            return SignExtend(GetBits(uiInstruction, 5, 14), 13);
        }

        private static int GetImm19(uint uiInstruction)
        {
            return SignExtend(GetBits(uiInstruction, 5, 19), 18);
        }

        private static int GetImm26(uint uiInstruction)
        {
            return SignExtend(GetBits(uiInstruction, 0, 26), 25);
        }

        /// <summary>
        /// The condition in the four bits from nPosition; bInvert gives the opposite condition.
        /// </summary>
        private static string GetCondition(uint uiInstruction, int nPosition, bool bInvert = false)
        {
            uint uiCond = GetBits(uiInstruction, nPosition, 4);
            if (bInvert)
                uiCond ^= 1;
            return s_astConditions[uiCond];
        }

        /// <summary>
        /// Name of a floating point / SIMD register, e.g. 3 as FPUSize.D gives "d3", as
        /// FPUSize.None "v3".
        /// </summary>
        internal static string GetFPURegName(uint uiRegNumber, FPUSize size = FPUSize.None)
        {
            string stPrefix = size == FPUSize.None ? "v" : size.ToString().ToLowerInvariant();
            return stPrefix + uiRegNumber;
        }

        private static string GetFPURt(uint uiInstruction, FPUSize size)
        {
            return GetFPURegName(GetRt(uiInstruction), size);
        }

        private static string GetFPURt2(uint uiInstruction, FPUSize size)
        {
            return GetFPURegName(GetRt2(uiInstruction), size);
        }

        private static string GetFPURn(uint uiInstruction, FPUSize size)
        {
            return GetFPURegName(GetRn(uiInstruction), size);
        }

        private static string GetFPURm(uint uiInstruction, FPUSize size)
        {
            return GetFPURegName(GetRm(uiInstruction), size);
        }

        private static string GetFPURd(uint uiInstruction, FPUSize size)
        {
            return GetFPURegName(GetRd(uiInstruction), size);
        }

        private static string GetFPURa(uint uiInstruction, FPUSize size)
        {
            return GetFPURegName(GetRa(uiInstruction), size);
        }
    }
}
