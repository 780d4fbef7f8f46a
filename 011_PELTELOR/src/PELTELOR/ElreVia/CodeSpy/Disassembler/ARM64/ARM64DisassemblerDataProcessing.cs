/*
 * Routes one 32-bit A64 instruction word from the data-processing (register) group to the decoder
 * for its subgroup, and returns that decoder's text, or "???" when no test matches. The tests run
 * in order and the first match wins. The 5-bit field read at 24 and the 8-bit field read at 21
 * pick the subgroup. Bit 21, bit 11 or bit 30 then splits subgroups that share a field value.
 */
namespace PELTELOR.ElreVia.CodeSpy.Disassembler.ARM64
{
    public partial class ARM64Disassembler
    {
        private static string DisassembleDataProcessingRegister(uint uiInstruction)
        {
            //c.f. p102
            string sASM = "???";

            if (GetBits(uiInstruction, 24, 5) == 0b01010)
            {
                // Logical (Shifted Register)
                sASM = DisassembleLogicalShiftedRegister(uiInstruction);
            }
            else if (GetBits(uiInstruction, 24, 5) == 0b01011 && !GetBit(uiInstruction, 21))
            {
                // Add/subtract (Shifted Register)
                sASM = DisassembleAddSubShiftedRegister(uiInstruction);
            }
            else if (GetBits(uiInstruction, 24, 5) == 0b01011 && GetBit(uiInstruction, 21))
            {
                // Add/subtract (extended Register)
                sASM = DisassembleAddSubExtendedRegister(uiInstruction);
            }
            else if (GetBits(uiInstruction, 21, 8) == 0b11010000)
            {
                sASM = DisassembleAddSubWithCarry(uiInstruction);
            }
            else if (GetBits(uiInstruction, 21, 8) == 0b11010010 && !GetBit(uiInstruction, 11))
            {
                sASM = DisassembleConditionalCompareRegister(uiInstruction);
            }
            else if (GetBits(uiInstruction, 21, 8) == 0b11010010 && GetBit(uiInstruction, 11))
            {
                sASM = DisassembleConditionalCompareImmediate(uiInstruction);
            }
            else if (GetBits(uiInstruction, 21, 8) == 0b11010100)
            {
                sASM = DisassembleConditionalSelect(uiInstruction);
            }
            else if (GetBits(uiInstruction, 24, 5) == 0b11011)
            {
                sASM = DisassembleDataprocessing3Source(uiInstruction);
            }
            else if (!GetBit(uiInstruction, 30) && GetBits(uiInstruction, 21, 8) == 0b11010110)
            {
                sASM = DisassembleDataprocessing2Source(uiInstruction);
            }
            else if (GetBit(uiInstruction, 30) && GetBits(uiInstruction, 21, 8) == 0b11010110)
            {
                sASM = DisassembleDataprocessing1Source(uiInstruction);
            }


            return sASM;
        }
    }
}
