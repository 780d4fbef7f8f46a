using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.LanguageModel.Expressions;
using PELTELOR.ElreVia.Core.LanguageModel.Statements;
using PELTELOR.ElreVia.Core.Reporting;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.tmExecutionFormat;

namespace PELTELOR.ElreVia.CodePPC
{
    #region PPC
    /// <summary>
    /// Descr: PPC back end
    /// </summary>
    public partial class PPC : IRiscBackEnd12
    {
        #region emit helpers

        /// <summary>
        /// Helper function to use extsb or extsh depending on type class size
        /// </summary>
        /// <param name="Reg">The register which will be extended</param>
        /// <param name="tc">The type class to derive the sign extension from</param>
        private void CodeSignExtend( IRegister Reg, TypeClass tc )
        {
            // GetTypeSize returns bytes, so this is the width in bits: 1 byte gives 8, 2 bytes
            // give 16. A 32-bit type already fills the register, so no instruction is emitted.
            int iTypeSize = this.Adapter.GetTypeSize( tc )*8;
            if(iTypeSize == 32)
                return;

            // VLE emits a single 16-bit instruction. The register goes in the low 4 bits, so only
            // registers that GetVLERegNum can map are usable here.
            if(VLE == true)
            {
                ushort sw = InsertBitsShort(0, GetVLERegNum(Reg.Num), 12, 4);
                // Instruction: se_extsb rX / se_extsh rX
                // Sign-extend the low-order bits of rX
                if(iTypeSize > 8)
                {
                    // Any width above 8 bits is treated as a halfword. A 16-bit type gets extsh
                    // and an 8-bit type gets extsb.
                    sw = InsertBitsShort(sw, 15, 0, 12);  // extsh
                }
                else
                {
                    sw = InsertBitsShort(sw, 13, 0, 12);  // extsb
                }

                AppendVLE16Instruction(sw);
                return;
            }
            
            // This is the 32-bit X-form encoding: primary opcode 31 in bits 0-5 and the extended
            // opcode in bits 21-30. Source and destination are the same register, so the value is
            // extended in place.
            uint ui = 0;
            // Sign extension
            ui = InsertBits(ui, 0x1F, 0, 6);                // param group 1 1x5 bits
            ui = InsertBits(ui, Reg.Num, 6, 5);             // src reg x5 bits
            ui = InsertBits(ui, Reg.Num, 11, 5);            // dest reg x5 bits
            if(iTypeSize > 8)
            {
                // 922 is the extended opcode for extsh and 954 is the one for extsb.
                ui = InsertBits(ui, 922, 21, 10); // Instruction: extsh
            }
            else
            {
                ui = InsertBits(ui, 954, 21, 10); // Instruction: extsb
            }

            AppendPPCInstruction(ui);
        }


        /// <summary>
        /// Helper function to use depending on type class size
        /// </summary>
        /// <param name="Reg">The register which will be extended</param>
        /// <param name="tc">The type class to derive the sign extension from</param>
        private void CodeZeroExtend( IRegister Reg, TypeClass tc )
        {
            // Width in bits, the same as in CodeSignExtend. 32-bit values need no zero extension
            // and emit nothing.
            int iTypeSize = this.Adapter.GetTypeSize( tc )*8;
            if(iTypeSize == 32)
                return;
            Assert( iTypeSize < 32, "Invalid type for zero extension" ); // we expect that type to be less than 32 bits

            if(VLE == true)
            {
                ushort sw = InsertBitsShort(0, GetVLERegNum(Reg.Num), 12, 4);
                if(iTypeSize > 8)
                {
                    // Instruction: se_zexth rX
                    sw = InsertBitsShort(sw, 14, 0, 12);
                }
                else
                {
                    // Instruction: se_zextb rX
                    sw = InsertBitsShort(sw, 12, 0, 12);
                }
                AppendVLE16Instruction(sw);
                return;
            }


            // Opcode 28 is andi. with a 16-bit mask. Its immediate is zero-extended, so ANDing
            // with 0xff or 0xffff clears every upper bit. Example: 0xFFFFFF80 with 0xff gives
            // 0x00000080. This form also updates CR0 as a side effect.
            uint ui = InsertBits(0, 28, 0, 6); // Instruction: andi
            ui = InsertBits(ui, Reg.Num, 6, 5);   // src reg x5 bits
            ui = InsertBits(ui, Reg.Num, 11, 5);  // dest reg x5 bits
            // Widths from 9 to 16 bits use the 0xffff mask, and widths up to 8 bits use 0xff.
            ui = InsertBits(ui, (uint)((iTypeSize > 8) ? 0xffff : 0xff), 16, 16);

            AppendPPCInstruction(ui);
        }


        /// <summary>
        /// Helper function to push a register on the stack
        /// </summary>
        /// <param name="Reg">The register to be saved</param>
        private void CodePush( IRegister Reg )
        {
            CodePush(Reg, true);
        }

        /// <summary>
        /// Helper function to push a register on the stack
        /// </summary>
        /// <param name="Reg">The register to be saved</param>
        /// <param name="b32BitGPRegister">indication if a GP register is only a 32 bit register</param>
        private void CodePush( IRegister Reg, bool b32BitGPRegister )
        {
            // The slot size here must match what CodePop picks for the same register and the same
            // b32BitGPRegister flag. If they differ, m_nStackPtrCurrent drifts and every later pop
            // reads the wrong slot.
            TypeClass tc = TypeClass.None;


            if(Reg.Type == RegisterType.FP )
            {
                if( FPU64 )
                {
                    tc = TypeClass.LReal;    // FPU very old
                    // The pointer is advanced before the store, so slots lie below the frame
                    // pointer. The first 4-byte push lands at FP-4, and a following 8-byte push
                    // lands at FP-12.
                    m_nStackPtrCurrent += 8;
                }
                else if( FPU32 )
                {
                    tc = TypeClass.Real;
                    m_nStackPtrCurrent += 4;
                }
                else
                {
                    Assert( false, "Invalid FPU settings");
                }
            }
            else
            {
                // A GP register is saved as 64 bits only when DAPU is set, the version flag is
                // set, and the caller does not say the register is 32-bit. Otherwise it is saved
                // as a DWord.
                if( DAPU && bVersionGreaterEqualV35810 && !b32BitGPRegister )
                {
                    tc = TypeClass.LReal;    // FPU offer a 64 Bit GP register
                    m_nStackPtrCurrent += 8;
                }
                else
                {
                    tc = TypeClass.DWord;
                    m_nStackPtrCurrent += 4;
                }
            }


            // The address is taken relative to R_FP and not to the moving stack pointer. The
            // offset therefore stays valid while the stack pointer changes.
            CodeStore(tc,
                R_FP,       // use FP here to allow access to local items to debugging tools
                null,
                -m_nStackPtrCurrent,
                Reg,
                -1
                );

            // This tracks the deepest push depth so the frame can be sized large enough for every
            // pushed slot.
            if( m_nStackPtrCurrent > m_nMaxStackFrame )
                m_nMaxStackFrame = m_nStackPtrCurrent;
        }


        /// <summary>
        /// Helper function to pop a register from the stack
        /// </summary>
        /// <param name="Reg">The register to be restored</param>
        private void CodePop( IRegister Reg )
        {
            CodePop(Reg, true);
        }


        /// <summary>
        /// Helper function to pop a register from the stack
        /// </summary>
        /// <param name="Reg">The register to be restored</param>
        /// <param name="b32BitGPRegister">indication if a GP register is only a 32 bit register</param>
        private void CodePop( IRegister Reg, bool b32BitGPRegister )
        {
            // Pops must come in the reverse order of their pushes. The load reads the current top
            // slot at -m_nStackPtrCurrent, and the size is subtracted only afterwards. Example:
            // after pushes of 4 and 8 bytes, the pop reads FP-12 and leaves the pointer at 4.
            int nGPRDataSize = -1;
            TypeClass tc = TypeClass.None;


            if(Reg.Type == RegisterType.FP )
            {
                if( FPU64 )
                {
                    tc = TypeClass.LReal;    // FPU very old
                    nGPRDataSize = 8;
                }
                else if( FPU32 )
                {
                    tc = TypeClass.Real;
                    nGPRDataSize = 4;
                }
                else
                {
                    // If no FPU variant is set, nGPRDataSize stays -1. The pointer then moves in
                    // the wrong direction.
                    Assert( false, "Invalid FPU settings");
                }
            }
            else
            {
                if( DAPU && bVersionGreaterEqualV35810 && !b32BitGPRegister )
                {
                    tc = TypeClass.LReal;    // FPU offer a 64 Bit GP register
                    nGPRDataSize = 8;
                }
                else
                {
                    tc = TypeClass.DWord;
                    nGPRDataSize = 4;
                }
            }

            CodeLoad(tc,
                R_FP,
                null,
                -m_nStackPtrCurrent,
                Reg,
                -1
                );

            // The maximum stack frame is not lowered here. It is a high-water mark for the whole
            // routine.
            m_nStackPtrCurrent -= nGPRDataSize;
        }


        /// <summary>
        /// Helps to load a constant
        /// </summary>
        /// <param name="ui">the value to load</param>
        /// <param name="RegDest">register to load the value in</param>
        private void CodeLoadConstant( uint ui, IRegister RegDest, bool bRelocate, int iArea = -1 )
        {
            // Only GP registers can receive immediates this way.
            Assert( RegDest.Type == RegisterType.GP, "Invalid register type" );
            if(VLE == true)
            {
                VLE_CodeLoadConstant(ui, RegDest, bRelocate, iArea);
                return;
            }

            // pack value
            Int32Union u = Int32Union.Empty();
            u.m_uint = ui;


            // Create instruction(s) to store an imm value in a reg, PPC Version
            // Load immediate can be emulated using addi with RA = 0

            // lis RT,ui shl 16
            // ori RT,RT,ui

            uint instruction = 0;

            // li sign-extends its 16-bit immediate, so a low half above 0x7fff cannot stand alone.
            // For 0x00008000, li would give 0xFFFF8000, so lis 0 followed by ori 0x8000 is used
            // instead. Relocated values always take the two-instruction form so both halves can be
            // patched.
            if( (u.m_ushort1 > 0) || bRelocate || (u.m_ushort0 > 0x7fff) )
            {
                // lis rDest,UB3*256+UB2
                instruction = InsertBits(instruction, 15, 0, 6);  // param group 1 6 bits
                instruction = InsertBits(instruction, RegDest.Num, 6, 5);     // dest reg 5 bits
                // lis is addis with RA 0. It puts the high halfword into the upper 16 bits and
                // clears the low 16 bits. Example: 0x12348000 gives lis 0x1234 and then ori
                // 0x8000.
                instruction |= u.m_ushort1;
                PPCInstructionEntry ppcInstru = AppendPPCInstruction(instruction);
                if( bRelocate )
                {
                    // The relocation is attached to the lis entry, which is the first of the pair.
                    ppcInstru.SetRelocation( iArea );
                }

                // ori rDest,rDest,UB1*256+UB0 (with rs,rA,UIMM)
                instruction = InsertBits(0, 24, 0, 6);  // param group 1 6 bits
                instruction = InsertBits(instruction, RegDest.Num, 6, 5);     // src reg 5 bits
                instruction = InsertBits(instruction, RegDest.Num, 11, 5);    // dest reg 5 bits
                // ori zero-extends its immediate, so the low half is ORed in unchanged over the
                // zeroed low bits left by lis.
                instruction |= u.m_ushort0;
                AppendPPCInstruction(instruction);
            }
            else
            {
                // li rDest,UB1*256+UB0 (with rA,rs,UIMM)
                instruction = InsertBits(instruction, 14, 0, 6);  // param group 1 6 bits
                instruction = InsertBits(instruction, RegDest.Num, 6, 5);     // dest reg 5 bits
                instruction |= u.m_ushort0;
                AppendPPCInstruction(instruction);
            }
        }

        /// <summary>
        /// Transfer Link Register To Register
        /// </summary>
        /// <param name="RegDest"></param>
        private void CodeMoveLinkRegisterTo(IRegister RegDest)
        {
            if(VLE == true)
            {
                // 0x0080 is the base opcode for se_mflr. The 4-bit register number is placed in
                // its low bits.
                ushort sw = (ushort)0x0080; // mflr rX
                sw = InsertBitsShort(sw, (byte)GetVLERegNum( RegDest.Num ), 12, 4);
                AppendVLE16Instruction(sw);
                return;
            }

            uint instruction = 0;

            // This is mfspr: opcode 31 with extended opcode 339. SPR number 8 selects the link
            // register.
            instruction = InsertBits(instruction, 31, 0, 6); // param group 1 6 bits
            instruction = InsertBits(instruction, RegDest.Num, 6, 5);            // dest reg 5 bits
            instruction = InsertBits(instruction, 8, 11, 5); // Source: Link Register
            instruction = InsertBits(instruction, 339, 21, 10); // mflr

            AppendPPCInstruction( instruction );
        }


        /// <summary>
        /// Move To Link Register
        /// </summary>
        /// <param name="RegSrc"></param>
        private void CodeMoveToLinkRegister(IRegister RegSrc)
        {
            if(VLE == true)
            {
                ushort sw = (ushort)0x0090; // mtlr rX
                sw = InsertBitsShort(sw, (byte)GetVLERegNum( RegSrc.Num ), 12, 4);
                AppendVLE16Instruction(sw);
                return;
            }

            uint instruction = 0;

            instruction = InsertBits(instruction, 31, 0, 6); // param group 1 6 bits
            instruction = InsertBits(instruction, RegSrc.Num, 6, 5);            // source reg 5 bits
            // Opcode 31 with extended opcode 467 is mtspr, and SPR 8 is the link register.
            // CodeMoveToCountRegister uses the same form with SPR 9.
            instruction = InsertBits(instruction, 8, 11, 5); // Destination: Link Register
            instruction = InsertBits(instruction, 467, 21, 10); // mtlr

            AppendPPCInstruction( instruction );
        }


        /// <summary>
        /// Move To Count Register
        /// </summary>
        /// <param name="RegSrc"></param>
        private void CodeMoveToCountRegister(IRegister RegSrc)
        {
            if(VLE == true)
            {
                ushort sw = (ushort)0x00B0; // mtctr rX
                sw = InsertBitsShort(sw, (byte)GetVLERegNum( RegSrc.Num ), 12, 4);
                AppendVLE16Instruction(sw);
                return;
            }

            uint instruction = 0;

            instruction = InsertBits(instruction, 31, 0, 6); // param group 1 6 bits
            instruction = InsertBits(instruction, RegSrc.Num, 6, 5);            // source reg 5 bits
            // SPR 9 selects the count register.
            instruction = InsertBits(instruction, 9, 11, 5); // Destination: Count Register
            instruction = InsertBits(instruction, 467, 21, 10); // mtctr

            AppendPPCInstruction( instruction );
        }


        /// <summary>
        /// Move From Count Register
        /// </summary>
        /// <param name="RegDest"></param>
        private void CodeMoveCountRegisterTo(IRegister RegDest)
        {
            if(VLE == true)
            {
                ushort sw = (ushort)0x00A0; // mfctr rx
                sw = InsertBitsShort(sw, (byte)GetVLERegNum( RegDest.Num ), 12, 4);
                AppendVLE16Instruction(sw);
                return;
            }

            uint instruction = 0;

            instruction = InsertBits(instruction, 31, 0, 6); // param group 1 6 bits
            instruction = InsertBits(instruction, RegDest.Num, 6, 5);            // dest reg 5 bits
            instruction = InsertBits(instruction, 9, 11, 5); // Source: Count Register
            // mfspr with SPR 9 reads the count register.
            instruction = InsertBits(instruction, 339, 21, 10); // mfctr

            AppendPPCInstruction( instruction );
        }


        /// <summary>
        /// Store word with update, the base register receives the effective address
        /// </summary>
        /// <param name="RegSrc">register to be stored</param>
        /// <param name="RegBase">base register, updated by the instruction</param>
        /// <param name="nOffset">offset to the base register</param>
        /// <param name="regHelp">helper register for offsets that do not fit into the instruction</param>
        private void CodeStoreWithUpdate(IRegister RegSrc, IRegister RegBase, int nOffset, IRegister regHelp = null)
        {
            if(VLE == true)
            {
                // A base register of r0 is not allowed here.
                Assert( RegBase.Num != 0, "Invalid register usage" );
                // The e_stwu displacement is a signed 8-bit field, so only offsets from -128 to
                // 127 fit. Larger offsets go through regHelp and the indexed form.
                if( FitsInSignedByte(nOffset) )
                {
                    // e_stwu rS,D8(rA)
                    uint instructionVLE = InsertBits(0, 6, 0, 6);               // param group 1 6 bits
                    instructionVLE = InsertBits(instructionVLE, RegSrc.Num, 6, 5);    // src reg 5 bits
                    instructionVLE = InsertBits(instructionVLE, RegBase.Num, 11, 5);  // base reg 5 bits
                    instructionVLE = InsertBits(instructionVLE, 6, 16, 8);            // e_stwu
                    // Casting a negative offset to uint gives two's complement. InsertBits keeps
                    // only the low 8 bits, so -16 is encoded as 0xF0.
                    instructionVLE = InsertBits(instructionVLE, (uint)nOffset, 24, 8);
                    AppendVLE32Instruction(instructionVLE);
                    return;
                }

                // Any offset that needs the indexed form requires a helper register. regHelp is
                // overwritten with the offset.
                Assert( regHelp != null, "missing register" );
                VLE_CodeLoadConstant((uint)nOffset, regHelp, false, -1);
                // stwux rS,rA,rB
                uint instructionIndexed = 0;
                instructionIndexed = InsertBits(instructionIndexed, 31, 0, 6);           // param group 1 6 bits
                instructionIndexed = InsertBits(instructionIndexed, RegSrc.Num, 6, 5);   // src reg 5 bits
                instructionIndexed = InsertBits(instructionIndexed, RegBase.Num, 11, 5); // base reg 5 bits
                instructionIndexed = InsertBits(instructionIndexed, regHelp.Num, 16, 5); // index reg 5 bits
                // stwux is opcode 31 with extended opcode 183. The address is RegBase plus
                // regHelp, and RegBase is then updated to that address. This 32-bit instruction is
                // appended in the PPC format even on VLE.
                instructionIndexed = InsertBits(instructionIndexed, 183, 21, 10);        // stwux
                AppendPPCInstruction(instructionIndexed);
                return;
            }

            uint instruction = 0;
            // The stwu displacement is a signed 16-bit field, from -32768 to 32767. Larger offsets
            // are loaded into regHelp first.
            if( FitsInShort(nOffset) )
            {
                // stwu rS,D(rA)
                instruction = InsertBits(instruction, 37, 0, 6);            // param group 1 6 bits
                instruction = InsertBits(instruction, RegSrc.Num, 6, 5);    // src reg 5 bits
                instruction = InsertBits(instruction, RegBase.Num, 11, 5);  // base reg 5 bits
                instruction = InsertBits(instruction, (uint)nOffset, 16, 16);
                AppendPPCInstruction(instruction);
                return;
            }

            Assert( regHelp != null, "missing register" );
            CodeLoadConstant((long)nOffset, TypeClass.DInt, regHelp);
            // stwux rS,rA,rB
            instruction = InsertBits(instruction, 31, 0, 6);            // param group 1 6 bits
            instruction = InsertBits(instruction, RegSrc.Num, 6, 5);    // src reg 5 bits
            instruction = InsertBits(instruction, RegBase.Num, 11, 5);  // base reg 5 bits
            instruction = InsertBits(instruction, regHelp.Num, 16, 5);  // index reg 5 bits
            instruction = InsertBits(instruction, 183, 21, 10);         // stwux
            AppendPPCInstruction(instruction);
        }


        /// <summary>
        /// Store all registers from uiLowest up to the last register
        /// </summary>
        /// <param name="uiLowest">number of the lowest register to store</param>
        /// <param name="RegBase">base register</param>
        /// <param name="nOffset">offset to the base register</param>
        private void CodeStoreMultiple(uint uiLowest, IRegister RegBase, int nOffset)
        {
            uint instruction = 0;
            if(VLE == true)
            {
                Assert( RegBase.Num != 0, "Invalid register usage" );
                // e_stmw rS,D8(rA)
                instruction = InsertBits(instruction, 6, 0, 6);             // param group 1 6 bits
                // Multiple-word store writes registers from uiLowest up to r31, so the size of the
                // area depends on uiLowest. Example: uiLowest 28 stores 4 words.
                instruction = InsertBits(instruction, uiLowest, 6, 5);      // lowest reg 5 bits
                instruction = InsertBits(instruction, RegBase.Num, 11, 5);  // base reg 5 bits
                instruction = InsertBits(instruction, 9, 16, 8);            // e_stmw
                // On VLE the offset must fit in a signed byte. No check is made here, and only the
                // low 8 bits are encoded.
                instruction = InsertBits(instruction, (uint)nOffset, 24, 8);
                AppendVLE32Instruction(instruction);
                return;
            }

            // stmw rS,D(rA)
            instruction = InsertBits(instruction, 47, 0, 6);            // param group 1 6 bits
            instruction = InsertBits(instruction, uiLowest, 6, 5);      // lowest reg 5 bits
            // The non-VLE path uses R_SP as the base whatever RegBase is.
            instruction = InsertBits(instruction, R_SP.Num, 11, 5);     // base reg 5 bits
            instruction = InsertBits(instruction, (uint)nOffset, 16, 16);
            AppendPPCInstruction(instruction);
        }


        /// <summary>
        /// Load all registers from uiLowest up to the last register
        /// </summary>
        /// <param name="uiLowest">number of the lowest register to load</param>
        /// <param name="RegBase">base register</param>
        /// <param name="nOffset">offset to the base register</param>
        private void CodeLoadMultiple(uint uiLowest, IRegister RegBase, int nOffset)
        {
            uint instruction = 0;
            if(VLE == true)
            {
                Assert( RegBase.Num != 0, "Invalid register usage" );
                // e_lmw rD,D8(rA)
                instruction = InsertBits(instruction, 6, 0, 6);             // param group 1 6 bits
                instruction = InsertBits(instruction, uiLowest, 6, 5);      // lowest reg 5 bits
                instruction = InsertBits(instruction, RegBase.Num, 11, 5);  // base reg 5 bits
                // e_lmw is the load counterpart of e_stmw. Its layout is the same, with sub-opcode
                // 8 instead of 9.
                instruction = InsertBits(instruction, 8, 16, 8);            // e_lmw
                instruction = InsertBits(instruction, (uint)nOffset, 24, 8);
                AppendVLE32Instruction(instruction);
                return;
            }

            // lmw rD,D(rA)
            instruction = InsertBits(instruction, 46, 0, 6);            // param group 1 6 bits
            instruction = InsertBits(instruction, uiLowest, 6, 5);      // lowest reg 5 bits
            // The non-VLE path uses R_SP as the base whatever RegBase is.
            instruction = InsertBits(instruction, R_SP.Num, 11, 5);     // base reg 5 bits
            instruction = InsertBits(instruction, (uint)nOffset, 16, 16);
            AppendPPCInstruction(instruction);
        }


        /// <summary>
        /// Store the used FPU registers
        /// </summary>
        /// <param name="bSystemEntry">entry of a system routine</param>
        /// <param name="nOffset">offset of the first register to the base register</param>
        /// <param name="RegBase">base register</param>
        /// <returns>number of bytes stored</returns>
        private int CodeStoreUsedFPURegs(bool bSystemEntry, int nOffset, IRegister RegBase)
        {
            Assert( !VLE, "FPU not supported" );
            int nSize = 0;
            if( FPUAny )
            {
                foreach(IRegister reg in m_RegMan.GetRegisterList(RegisterType.FP))
                {
                    // With the newer version flag set, or outside a system entry, every used FP
                    // register is saved. Otherwise only registers that IsCalleeSavedRegister
                    // accepts are saved.
                    if( (bVersionGreaterEqualV34120 || !bSystemEntry) || IsCalleeSavedRegister(reg) )
                    {
                        // Registers that were never used are skipped. This keeps the save area
                        // compact, so the load side must apply the same filters in the same order
                        // to find each slot.
                        if( reg.EverUsed )
                        {
                            if( FPU64 )
                            {
                                CodeStore(TypeClass.LReal, RegBase, null, nOffset, reg, -1);
                                nSize += 8;
                                nOffset += 8;
                            }
                            else if( FPU32 )
                            {
                                CodeStore(TypeClass.Real, RegBase, null, nOffset, reg, -1);
                                nSize += 4;
                                nOffset += 4;
                            }
                            else
                            {
                                Assert( false, "Invalid FPU settings");
                            }
                        }
                    }
                }
            }
            // The return value is the total number of bytes written. Example: three used FP
            // registers on a 64-bit FPU give 24.
            return nSize;
        }


        /// <summary>
        /// Restore the used FPU registers
        /// </summary>
        /// <param name="bSystemExit">exit of a system routine</param>
        /// <param name="nOffset">offset of the first register to the stack pointer</param>
        /// <param name="RegBase">base register</param>
        /// <returns>number of bytes loaded</returns>
        private int CodeLoadUsedFPURegs(bool bSystemExit, int nOffset, IRegister RegBase)
        {
            Assert( !VLE, "FPU not supported" );
            int nSize = 0;
            if( FPUAny )
            {
                foreach(IRegister reg in m_RegMan.GetRegisterList(RegisterType.FP))
                {
                    // These filters must mirror CodeStoreUsedFPURegs, or the offsets will not line
                    // up with the saved slots.
                    if( (bVersionGreaterEqualV34120 || !bSystemExit) || IsCalleeSavedRegister(reg) )
                    {
                        if( reg.EverUsed )
                        {
                            if( FPU64 )
                            {
                                // Loads use R_SP as the base whatever RegBase is.
                                CodeLoad(TypeClass.LReal, R_SP, null, nOffset, reg, -1);
                                nSize += 8;
                                nOffset += 8;
                            }
                            else if( FPU32 )
                            {
                                CodeLoad(TypeClass.Real, R_SP, null, nOffset, reg, -1);
                                nSize += 4;
                                nOffset += 4;
                            }
                            else
                            {
                                Assert( false, "Invalid FPU settings");
                            }
                        }
                    }
                }
            }
            return nSize;
        }


        /// <summary>
        /// Check if nOffset can be encoded with signed 16 bits <br/>
        /// value range is -2^15 to 2^15-1 
        /// </summary>
        /// <param name="nOffset"></param>
        /// <returns></returns>
        private bool FitsInShort(int nOffset)
        {
            return !((nOffset > 32767) || (nOffset < -32768));
        }
        
        /// <summary>
        /// Check if nOffset can be encoded with signed byte <br/>
        /// value range is -2^7 to 2^7-1 
        /// </summary>
        /// <param name="nOffset"></param>
        /// <returns></returns>
        public bool FitsInSignedByte(int nOffset)
        {
            return !((nOffset > 127) || (nOffset < -128));
        }
        
        
        /// <summary>
        /// Check if ulValue can be encoded as 16 bit signed immediate value, value range is -2^15 to 2^15-1 
        /// </summary>
        public bool FitsInSignedImmediate(ulong ulValue)
        {
            // The value fits when bits 15 to 63 are all 0 or all 1. Example: 0xFFFFFFFFFFFF8000
            // (-32768) fits, while 0x8000 does not.
            ulong subResult = ulValue & 0xffffffffffff8000;
            if( (subResult == 0xffffffffffff8000) || (subResult == 0) )
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Check if uiValue can be encoded as 24 bit signed value, value range is -2^23 to 2^23-1 
        /// </summary>
        public bool FitsInSigned24(uint uiValue)
        {
            // Bits 23 to 31 must all be equal. 0x007FFFFF fits, but 0x00800000 does not.
            uint subResult = uiValue & 0xff800000;
            if( (subResult == 0xff800000) || (subResult == 0) )
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Check if value can be encoded with 15 bits signed integer
        /// </summary>
        /// <param name="uiValue"></param>
        /// <returns></returns>
        public bool FitsInSigned15(uint uiValue)
        {
            // Bits 14 to 31 must all be equal, which gives a range of -16384 to 16383.
            uint subResult = uiValue & 0xffffc000;
            if( (subResult == 0xffffc000) || (subResult == 0) )
            {
                return true;
            }
            return false;
        }
        
        
        /// <summary>
        /// Check if value can be encoded with 8 bits signed integer
        /// </summary>
        /// <param name="uiValue"></param>
        /// <returns></returns>
        public bool FitsInSigned8(uint uiValue)
        {
            // Bits 7 to 31 must all be equal. 0xFFFFFF80 (-128) fits, but 0x80 does not.
            uint subResult = uiValue & 0xffffff80;
            if( (subResult == 0xffffff80) || (subResult == 0) )
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Check if nOffset can be encoded as 5 bit unsigned immediate value
        /// </summary>
        /// <param name="nOffset"></param>
        /// <returns></returns>
        private bool FitsInUIMM5(int nOffset)
        {
            if(nOffset < 0 || 0x1f < nOffset)
                return false;
            return true;
        }

        private bool Needs2Regs(TypeClass tc)
        {
            // On a 64-bit FPU an LReal sits in one FP register. Other long types need a GP
            // register pair.
            if (FPU64 == true && TypeClass.LReal == tc)
                return false;

            return Adapter.IsLType( tc );
        }


        // Check if register has the correct type
        private void CheckRegisterType(IRegister Reg, TypeClass tc)
        {
            // Real types are expected in FP registers only when the configured FPU can hold them.
            // Otherwise they live in GP registers, and long types need a partner register.
            if ((FPU64 == true && Adapter.IsReal(tc)) || (FPU32 == true && TypeClass.Real == tc))
            {
                Assert(Reg.Type == RegisterType.FP, "Wrong register type");
            }
            else
            {
                Assert(Reg.Type == RegisterType.GP, "Wrong register type");
                if (Adapter.IsLType(tc))
                    Assert(Reg.PartnerReg != null, "Wrong register type");
            }
        }


        /// <summary>
        /// Translate cmp-operator into the corresponding bit field of a jump instruction 
        /// </summary>
        /// <param name="opCondition">operator bit field of cmp-instruction</param>
        /// <param name="bAPUCompareParam">Jump depends on compare-bit (cr1)</param>
        /// <param name="byBO">out-bit field of the conditional jump</param>
        /// <param name="byBI">out-bit field of the conditional jump</param>
        public void TranslateCondition(Operator opCondition, bool bAPUCompareParam, out byte byBO, out byte byBI)
        {
            byBO = 0;
            byBI = 0;
            bool bAPU = bAPUCompareParam;
            // With this version flag set, the APU compare uses the same condition register as
            // other compares. From then on, only the plain VLE or PPC BO encoding is chosen.
            if(bVersionGreaterEqualV351600)
                bAPU = false; // APU VLE uses same register like USL, no special condition bit for APU anymore

            switch( opCondition )
            {
            case Operator.Equal:                // (=)
            case Operator.EqualBit:             // (=)
                if( VLE && !bAPU )
                    byBO = VLE_BRANCH_IF_TRUE;
                else
                    byBO = PPC_BRANCH_IF_TRUE;
                byBI = PPC_COND_EQ;
                break;

            case Operator.NotEqualBit:          // (<>)
            case Operator.NotEqual:             // (<>)
                if( VLE && !bAPU )
                    byBO = VLE_BRANCH_IF_FALSE;
                else
                    byBO = PPC_BRANCH_IF_FALSE;
                byBI = PPC_COND_EQ;
                break;

            case Operator.GreaterThan:          // (>)
            case Operator.GreaterThanBit:       // (>)
                if( VLE && !bAPU )
                    byBO = VLE_BRANCH_IF_TRUE;
                else
                    byBO = PPC_BRANCH_IF_TRUE;
                byBI = PPC_COND_GT;
                break;

            case Operator.GreaterThanOrEqual:   // (>=)
            case Operator.GreaterThanOrEqualBit:// (>=)
                if( VLE && !bAPU )
                    byBO = VLE_BRANCH_IF_FALSE;
                else
                    byBO = PPC_BRANCH_IF_FALSE;
                // >= is encoded as "branch if LT is false".
                byBI = PPC_COND_LT;
                break;

            case Operator.LessThan:             // (<)
            case Operator.LessThanBit:          // (<)
                if( VLE && !bAPU )
                    byBO = VLE_BRANCH_IF_TRUE;
                else
                    byBO = PPC_BRANCH_IF_TRUE;
                byBI = PPC_COND_LT;
                break;

            case Operator.LessThanOrEqual:      // (<=)
            case Operator.LessThanOrEqualBit:   // (<=)
                if( VLE && !bAPU )
                    byBO = VLE_BRANCH_IF_FALSE;
                else
                    byBO = PPC_BRANCH_IF_FALSE;
                // <= is encoded as "branch if GT is false".
                byBI = PPC_COND_GT;
                break;

            default:
                Assert( false, "Unknown operator" );
                break;
            }
            // An APU compare always reads CR bit 1, whatever the operator is.
            if( bAPUCompareParam )
                byBI = 1; // APU compare register, indepedent from PPC variant
        }


        private bool IsCalleeSavedRegister( IRegister Reg )
        {
            // Registers r14 and above are treated as callee-saved.
            if( Reg.Num >= 14)
                return true;
            return false;
        }
        #endregion


        /// <summary>
        /// Optimize the code with generated Jump Instructions (always long forward jumps)
        /// </summary>
        private void OptimizePPCJumpInstructions()
        {
            Assert(!VLE, "");
            IList<IRiscCompiledCodeEntry> instructions = null;
            IDictionary<string, IRiscLabel> labels = null;
            if(m_code != null)
            {
                instructions = m_code.InstructionList;
                labels = m_code.LabelTable;
            }
            else
            {
                instructions = new LList<IRiscCompiledCodeEntry>();
                foreach(IRiscCompiledCodeEntry entry in m_code.Instructions)
                    instructions.Add(entry);

                labels = new LDictionary<string, IRiscLabel>();
                Hashtable oldLabels = m_code.Labels;
                foreach(string key in oldLabels.Keys)
                    labels.Add(key, oldLabels[key] as IRiscLabel);
            }

            foreach(IRiscLabel label in labels.Values)
            {
                int[] usages = label.Usages;
                int instrIndex = label.InstructionIndex;
                for(int i = 0; i < usages.Length; i++)
                {
                    // Labels can also be used by jump tables. Those entries are skipped, and only
                    // branch entries are rewritten.
                    PPCBranchInstruction branch = instructions[usages[i]] as PPCBranchInstruction;
                    if(branch == null)
                    {
                        JumpTable j = instructions[usages[i]] as JumpTable;
                        Assert(j != null, "Invalid branch instruction");
                        continue;
                    }
                    PPCInstructionEntry[] instArray = null;
                    IRegister registerCond = branch.RegCondition;
                    Operator opCondition = branch.OpCondition;
                    uint instruction = 0;

                    // branch: branch without any condition check
                    if(registerCond == null && opCondition == Operator.None)
                    {
                        // An unconditional branch is always a single b, whose 24-bit displacement
                        // covers the distance. It is marked long without checking the distance.
                        instArray = new PPCInstructionEntry[1];
                        instruction = InsertBits(instruction, 18, 0, 6); // param group 1 6 bits
                        instArray[0] = new PPCInstructionEntry(instruction);
                        branch.SetInstructions(instArray);
                        branch.LongBranch = true;
                        continue;
                    }

                    // The distance from the branch to the label is measured in words and compared
                    // with the signed 16-bit range.
                    int nDistanceInWords = m_code.GetDistance(instrIndex, usages[i]);

                    bool bNeedsLongJump = false;
                    if(nDistanceInWords > 0x7fff || nDistanceInWords < -0x8000)
                        bNeedsLongJump = true;
                    if(bNeedsLongJump)
                    {
                        if(registerCond != null)
                        {
                            instArray = new PPCInstructionEntry[2];
                            // bc: Branch Conditional with opposite condition, branches if BI == 0
                            instruction = InsertBits(instruction, 16, 0, 6); // param group 1 6 bits
                            // Long form: the condition is inverted so that the bc skips over the
                            // following unconditional b. JumpIfFalse therefore selects BO 4 here,
                            // where the short form selects 12.
                            if(branch.JumpIfFalse)
                                instruction = InsertBits(instruction, 4, 6, 5);
                            else
                                instruction = InsertBits(instruction, 12, 6, 5);
                            // Bit field specify the CR bit to be used as the condition of the conditional branch.
                            instruction = InsertBits(instruction, PPC_COND_EQ, 11, 5);
                            // Bits 16–29 contain the unsigned value of the immediate operand BD.
                            // When concatenated with 0b00 and with sixteen 0’s appended on the left, forms a 32-bit value used as the displacement.
                            instruction = InsertBits(instruction, 2, 16, 14);
                            instArray[0] = new PPCInstructionEntry(instruction);
                            // b :Branch unconditionally
                            instruction = 0;                                  // prepare second instruction
                            instruction = InsertBits(instruction, 18, 0, 6);  // param group 1 6 bits
                            instArray[1] = new PPCInstructionEntry(instruction);  // second jump instruction
                        }
                        else if(opCondition != Operator.None)
                        {
                            instArray = new PPCInstructionEntry[2];

                            // bc: Branch Conditional with opposite condition, branches if BI == 0
                            instruction = 0;
                            instruction = InsertBits(instruction, 16, 0, 6); // param group 1 6 bits
                            byte byBO = 0;
                            byte byBI = 0;
                            // The condition is negated so that the bc jumps over the long b when
                            // the original condition is false.
                            TranslateCondition(this.Adapter.NegateCondition(opCondition), branch.APUCompare, out byBO, out byBI);
                            instruction = InsertBits(instruction, byBO, 6, 5);
                            instruction = InsertBits(instruction, byBI, 11, 5);
                            instruction = InsertBits(instruction, 2, 16, 14);
                            instArray[0] = new PPCInstructionEntry(instruction);
                            // b
                            instruction = 0;
                            instruction = InsertBits(instruction, 18, 0, 6);  // param group 1 6 bits
                            instArray[1] = new PPCInstructionEntry(instruction);
                        }
                        // LongBranch tells later passes that this branch has two instructions,
                        // which changes the code size and the distances.
                        branch.LongBranch = true;
                    }
                    else
                    {
                        if(registerCond != null)
                        {
                            instArray = new PPCInstructionEntry[1];
                            // bc: Branch Conditional with opposite condition, branches if BI == 0
                            instruction = InsertBits(instruction, 16, 0, 6);  // param group 1 6 bits
                            // Short form: the condition is tested directly. BO 12 means branch if
                            // the CR bit is set, and BO 4 means branch if it is clear.
                            if(branch.JumpIfFalse)
                                instruction = InsertBits(instruction, 12, 6, 5);
                            else
                                instruction = InsertBits(instruction, 4, 6, 5);
                            // Bit field specify the CR bit to be used as the condition of the conditional branch.
                            instruction = InsertBits(instruction, PPC_COND_EQ, 11, 5);
                            instArray[0] = new PPCInstructionEntry(instruction);
                        }
                        else if(opCondition != Operator.None)
                        {
                            instArray = new PPCInstructionEntry[1];
                            // bc: Branch Conditional, branches if BI == 1
                            instruction = 0;
                            instruction = InsertBits(instruction, 16, 0, 6); // param group 1 6 bits
                            byte byBO = 0;
                            byte byBI = 0;
                            TranslateCondition(opCondition, branch.APUCompare, out byBO, out byBI);
                            instruction = InsertBits(instruction, byBO, 6, 5);
                            instruction = InsertBits(instruction, byBI, 11, 5);
                            instArray[0] = new PPCInstructionEntry(instruction);
                        }
                        branch.LongBranch = false;
                    }
                    branch.SetInstructions(instArray);
                }
            }
        }

    }
    #endregion
}
