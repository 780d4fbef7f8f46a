/*
 * Builds a PowerPC procedure frame, its save and restore code, and the constant table.
 * GenerateEABIEpilog writes the frame-allocation and register-save instructions into separate
 * buffers, because the frame size is known only after the save areas are sized. It then splices
 * those buffers into the prolog entry and emits the restore sequence and the closing instruction.
 * AddConstantTable then places the constant table after the code and adds prolog code that points
 * R_CONSTANTTABLE at it. The shared fields m_nMaxStackFrame, m_CurrentInstructionEntry and
 * m_constantTable carry state between these steps. Two further helpers each encode one
 * reserved-load or conditional-store instruction word.
 */
namespace PELTELOR.ElreVia.CodePPC
{
    using PELTELOR.ElreVia.Core.LanguageModel;
    using System.Collections;

    public partial class PPC : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, ICodeRelocater, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo
    {
        /// <summary>
        /// Frame layout from R_SP upward: the callee area, then 12 bytes whose offset 8 holds the
        /// saved R_FP, then the GP save area at m_nMaxCalleeSize + 12, then FPU saves. The frame
        /// total grows in m_nMaxStackFrame across the steps, and nStackSize is subtracted from it
        /// only to report the generator's own share.
        /// </summary>
        public void GenerateEABIEpilog(bool bSystemExit, int nStackSize)
        {
            this.m_CurrentInstructionEntry = this.m_InstrPouProlog;
            MultipleInstructionEntry registerStores = new MultipleInstructionEntry();
            // Save instructions are collected here and not in the prolog, because they must follow
            // the frame allocation, which needs the final frame size.
            this.m_CurrentInstructionEntry = registerStores;
            this.m_nMaxStackFrame += this.m_nMaxCalleeSize;
            int iIndexReturn = 12;
            this.m_nMaxStackFrame += 12;
            int nEpilogSizeGPRegisters = 0;
            // The starting candidate can only be lowered by the ever-used scan, so registers from
            // here up to the last GP register are always covered by the store-multiple.
            uint iFirstRegToSave = this.R_IP.Num;
            if (this.DAPU)
            {
                this.m_nMaxStackFrame += this.EpilogCodeStoreUsedGPRegister(bSystemExit, this.m_nMaxCalleeSize + iIndexReturn);
            }
            else
            {
                if (bSystemExit && this.bVersionGreaterEqualV34310)
                {
                    iFirstRegToSave = 15u;
                }
                // When both version flags hold, this later check wins and R_GP1 becomes the
                // starting candidate.
                if (bSystemExit && this.bVersionGreaterEqualV351200)
                {
                    iFirstRegToSave = this.R_GP1.Num;
                }
                foreach (IRegister register in this.m_RegMan.GetRegisterList(RegisterType.GP))
                {
                    if (register.EverUsed && (register.Num < iFirstRegToSave))
                    {
                        iFirstRegToSave = register.Num;
                    }
                }
                // Bytes for the store-multiple run from iFirstRegToSave to the last GP register,
                // plus 4; with the first register three below NUM_OF_PPCGPREGISTERS this gives
                // 3*4+4 = 16.
                nEpilogSizeGPRegisters = (int)(((PPC.NUM_OF_PPCGPREGISTERS - iFirstRegToSave) * 4L) + 4L);
                this.CodeStoreMultiple(iFirstRegToSave, this.R_SP, this.m_nMaxCalleeSize + iIndexReturn);
                this.m_nMaxStackFrame += nEpilogSizeGPRegisters;
                // The FPU save area begins right after the GP area, and its size is added to the
                // frame as returned.
                this.m_nMaxStackFrame += this.CodeStoreUsedFPURegs(bSystemExit, ((this.m_nMaxCalleeSize + nEpilogSizeGPRegisters) + 12), this.R_SP);
            }
            // The frame total is kept a multiple of 4, so adding 4 rounds it up to 8: 52 becomes
            // 56, while 56 stays as it is.
            if ((this.m_nMaxStackFrame % 8) != 0)
            {
                this.m_nMaxStackFrame += 4;
            }
            MultipleInstructionEntry frameAllocation = new MultipleInstructionEntry();
            this.m_CurrentInstructionEntry = frameAllocation;
            // The link register goes through R_HELP before the update store moves R_SP down by the
            // whole frame. That order lets the link value be stored relative to the new R_SP.
            this.CodeMoveLinkRegisterTo(this.R_HELP);
            this.CodeStoreWithUpdate(this.R_SP, this.R_SP, -this.m_nMaxStackFrame, this.R_HELP2);
            // The link slot lies 4 bytes into the caller's frame, that is frame + 4 above the new
            // R_SP. If that offset does not fit a 16-bit displacement, it goes into R_HELP2 and an
            // indexed store is used.
            if (this.FitsInShort(this.m_nMaxStackFrame + 4))
            {
                this.CodeStore(TypeClass.DINT, this.R_SP, null, this.m_nMaxStackFrame + 4, this.R_HELP, -1);
            }
            else
            {
                this.CodeLoadConstant((long)(this.m_nMaxStackFrame + 4), TypeClass.DINT, this.R_HELP2);
                this.CodeStore(TypeClass.DINT, this.R_SP, this.R_HELP2, 0, this.R_HELP, -1);
            }
            this.CodeStore(TypeClass.DINT, this.R_SP, null, this.m_nMaxCalleeSize + 8, this.R_FP, -1);
            // When CodeOperatorConst cannot encode the constant it returns false, and the constant
            // is loaded into R_HELP for a register-register operation.
            if (!this.CodeOperatorConst(Operator.Minus, TypeClass.UDINT, this.R_SP, this.m_nMaxStackFrame, ref this.R_FP, false))
            {
                this.CodeLoadConstant((long)this.m_nMaxStackFrame, TypeClass.UDINT, this.R_HELP);
                this.CodeOperator(Operator.Minus, TypeClass.UDINT, this.R_SP, this.R_HELP, ref this.R_FP);
            }
            // Allocation goes in first and the register saves after it, since the saves address
            // the new R_SP.
            this.m_InstrPouProlog.AddRange(frameAllocation);
            this.m_InstrPouProlog.AddRange(registerStores);
            // From here on, the Code* helpers no longer write into the prolog buffers.
            this.m_CurrentInstructionEntry = null;
            // The reload reads offset 4 from R_FP, the slot the prolog filled at frame + 4 from
            // the new R_SP.
            this.CodeLoad(TypeClass.DINT, this.R_FP, null, 4, this.R_HELP, -1);
            this.CodeMoveToLinkRegister(this.R_HELP);
            if (this.DAPU)
            {
                // The loads must mirror the store layout of EpilogCodeStoreUsedGPRegister exactly.
                // Both calls run before AddConstantTable, which sets m_constantTable to null.
                this.EpilogCodeLoadUsedGPRegister(bSystemExit, this.m_nMaxCalleeSize + iIndexReturn);
            }
            else
            {
                // The restores run in reverse of the saves: first FPU, then the GP store-multiple
                // range, at the same offsets.
                this.CodeLoadUsedFPURegs(bSystemExit, ((this.m_nMaxCalleeSize + nEpilogSizeGPRegisters) + 12), this.R_SP);
                this.CodeLoadMultiple(iFirstRegToSave, this.R_SP, this.m_nMaxCalleeSize + iIndexReturn);
            }
            this.CodeLoad(TypeClass.DINT, this.R_SP, null, this.m_nMaxCalleeSize + 8, this.R_FP, -1);
            if (!this.CodeOperatorConst(Operator.Minus, TypeClass.UDINT, this.R_SP, this.m_nMaxStackFrame, ref this.R_SP, false))
            {
                this.CodeLoadConstant((uint)this.m_nMaxStackFrame, this.R_HELP, false, -1);
                this.CodeOperator(Operator.Minus, TypeClass.UDINT, this.R_SP, this.R_HELP, ref this.R_SP);
            }
            // The closing instruction's index is handed to AddConstantTable, which aligns the
            // table relative to that instruction's offset.
            this.AddConstantTable(this.m_code.AppendEntry(new PPCInstructionEntry(0x4e800020u)));
            this.m_CurrentInstructionEntry = null;
            (this.Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = this.m_nMaxStackFrame - nStackSize;
        }

        /// <summary>
        /// Stores each ever-used GP register and the conditional extra registers in order, starting
        /// at nOffset from R_SP. It returns the bytes used including alignment padding, which the
        /// caller adds to the frame.
        /// </summary>
        public int EpilogCodeStoreUsedGPRegister(bool bSystemExit, int nOffset)
        {
            ICollection registerList = this.m_RegMan.GetRegisterList(RegisterType.GP);
            int iInitialOffset = nOffset;
            foreach (IRegister register in registerList)
            {
                if (register.EverUsed)
                {
                    if (this.DAPU)
                    {
                        // Offsets are multiples of 4, so adding 4 aligns an 8-byte store; for
                        // example offset 12 becomes 16, and the next slot is 24.
                        if ((iInitialOffset % 8) != 0)
                        {
                            iInitialOffset += 4;
                        }
                        this.CodeStore(TypeClass.ULINT, this.R_SP, null, iInitialOffset, register, -1);
                        iInitialOffset += 8;
                    }
                    else
                    {
                        this.CodeStore(TypeClass.DINT, this.R_SP, null, iInitialOffset, register, -1);
                        iInitialOffset += 4;
                    }
                }
            }
            // Saved when a table exists or for versions below V35900; the load side tests the same
            // condition so the slots stay matched.
            if (!this.m_constantTable.Empty || !this.bVersionGreaterEqualV35900)
            {
                this.CodeStore(TypeClass.DINT, this.R_SP, null, iInitialOffset, this.R_CONSTANTTABLE, -1);
                iInitialOffset += 4;
            }
            if (this.m_bInstancePointerUsed)
            {
                this.CodeStore(TypeClass.DINT, this.R_SP, null, iInitialOffset, this.R_IP, -1);
                iInitialOffset += 4;
            }
            // On system exit R_GP1, an optional R_GP2 and R_GP_FLOATING are saved, 4 bytes each.
            if (bSystemExit)
            {
                this.CodeStore(TypeClass.DINT, this.R_SP, null, iInitialOffset, this.R_GP1, -1);
                iInitialOffset += 4;
                if (this.R_GP2 != null)
                {
                    this.CodeStore(TypeClass.DINT, this.R_SP, null, iInitialOffset, this.R_GP2, -1);
                    iInitialOffset += 4;
                }
                this.CodeStore(TypeClass.DINT, this.R_SP, null, iInitialOffset, this.R_GP_FLOATING, -1);
                iInitialOffset += 4;
            }
            return (iInitialOffset - nOffset);
        }

        /// <summary>
        /// Reverses EpilogCodeStoreUsedGPRegister with the same order, alignment and conditions, so
        /// each register reads back its own slot.
        /// </summary>
        public void EpilogCodeLoadUsedGPRegister(bool bSystemExit, int nOffset)
        {
            ICollection registerList = this.m_RegMan.GetRegisterList(RegisterType.GP);
            foreach (IRegister register in registerList)
            {
                if (register.EverUsed)
                {
                    if (this.DAPU)
                    {
                        if ((nOffset % 8) != 0)
                        {
                            nOffset += 4;
                        }
                        this.CodeLoad(TypeClass.ULINT, this.R_SP, null, nOffset, register, -1);
                        nOffset += 8;
                    }
                    else
                    {
                        this.CodeLoad(TypeClass.DINT, this.R_SP, null, nOffset, register, -1);
                        nOffset += 4;
                    }
                }
            }
            if (!this.m_constantTable.Empty || !this.bVersionGreaterEqualV35900)
            {
                this.CodeLoad(TypeClass.DINT, this.R_SP, null, nOffset, this.R_CONSTANTTABLE, -1);
                nOffset += 4;
            }
            if (this.m_bInstancePointerUsed)
            {
                this.CodeLoad(TypeClass.DINT, this.R_SP, null, nOffset, this.R_IP, -1);
                nOffset += 4;
            }
            if (bSystemExit)
            {
                this.CodeLoad(TypeClass.DINT, this.R_SP, null, nOffset, this.R_GP1, -1);
                nOffset += 4;
                if (this.R_GP2 != null)
                {
                    this.CodeLoad(TypeClass.DINT, this.R_SP, null, nOffset, this.R_GP2, -1);
                    nOffset += 4;
                }
                this.CodeLoad(TypeClass.DINT, this.R_SP, null, nOffset, this.R_GP_FLOATING, -1);
            }
        }

        /// <summary>
        /// Does nothing for an empty table. Otherwise it appends the table after the code and emits
        /// prolog code that sets R_CONSTANTTABLE from the POU's FP data location adjusted by the
        /// table's offset.
        /// </summary>
        private void AddConstantTable(int iIndexReturn)
        {
            if (!this.m_constantTable.Empty)
            {
                if (this.bVersionGreaterEqualV35400)
                {
                    int offset = this.m_code.GetOffset(iIndexReturn);
                    // Padding makes the table start 8-aligned; with the instruction at offset 96,
                    // (96+4)%8 is 4 and CodeNops gets 4.
                    if ((offset + 4) % 8 != 0)
                    {
                        this.CodeNops(8 - ((offset + 4) % 8));
                    }
                }
                // The pointer setup goes into the prolog after the saves already spliced in, so
                // the old R_CONSTANTTABLE is stored before being overwritten.
                this.m_CurrentInstructionEntry = this.m_InstrPouProlog;
                int iIndex = this.m_code.AppendEntry(this.m_constantTable);
                // The table is consumed here; later .Empty checks on this field would dereference
                // null.
                this.m_constantTable = null;
                int nOffset = this.m_code.GetOffset(iIndex);
                ISignature signature = this.Adapter.FindSignature(this.Adapter.CurrentPOU.SignatureId);
                if (signature == null)
                {
                    // Either missing item stops the setup through Assert and leaves
                    // R_CONSTANTTABLE uninitialised.
                    this.Assert(false, "Can't create POU prolog");
                }
                else if (signature.FPDataLocation == null)
                {
                    this.Assert(false, "Can't create POU prolog");
                }
                else
                {
                    this.CodeLoadConstant((uint)signature.FPDataLocation.Offset, this.R_CONSTANTTABLE, true, (int)signature.FPDataLocation.Area);
                    // The register is first loaded with the address from the FP data location and
                    // then replaced by the word stored there.
                    this.CodeLoad(TypeClass.DINT, this.R_CONSTANTTABLE, null, 0, this.R_CONSTANTTABLE, -1);
                    if (this.VLE)
                    {
                        // VLE adds 10 to the table offset and non-VLE adds 12. For a table at
                        // offset 200, the non-VLE path subtracts 216 as a short constant.
                        nOffset += 10;
                        if (this.FitsInSignedShort(nOffset + 4))
                        {
                            uint registerBits = 0u;
                            // A single 32-bit VLE word with R_CONSTANTTABLE in both register
                            // fields and nOffset+4 as its signed 16-bit immediate.
                            registerBits = this.InsertBits(registerBits, 7u, 0, 6);
                            registerBits = this.InsertBits(registerBits, this.R_CONSTANTTABLE.Num, 6, 5);
                            registerBits = this.InsertBits(registerBits, this.R_CONSTANTTABLE.Num, 11, 5);
                            registerBits = this.InsertBits(registerBits, (ushort)(short)(nOffset + 4), 0x10, 0x10);
                            this.m_InstrPouProlog.Add(new VLE32InstructionEntry(registerBits));
                        }
                        else
                        {
                            // Out of immediate range, the constant nOffset+6 is loaded into
                            // R_PARAM and subtracted register by register.
                            this.CodeLoadConstant((uint)(nOffset + 6), this.R_PARAM, false, -1);
                            this.CodeOperator(Operator.Minus, TypeClass.UDINT, this.R_CONSTANTTABLE, this.R_PARAM, ref this.R_CONSTANTTABLE);
                        }
                    }
                    else
                    {
                        nOffset += 12;
                        if (this.FitsInShort(nOffset + 4))
                        {
                            bool bCoded = this.CodeOperatorConst(Operator.Minus, TypeClass.UDINT, this.R_CONSTANTTABLE, nOffset + 4, ref this.R_CONSTANTTABLE, false);
                            this.Assert(bCoded, "Can't initialize constant table pointer");
                        }
                        else
                        {
                            // The long form subtracts nOffset+12, and not the nOffset+4 used by
                            // the short form.
                            this.CodeLoadConstant((uint)(nOffset + 12), this.R_HELP, false, -1);
                            this.CodeOperator(Operator.Minus, TypeClass.UDINT, this.R_CONSTANTTABLE, this.R_HELP, ref this.R_CONSTANTTABLE);
                        }
                    }
                    this.m_CurrentInstructionEntry = null;
                }
            }
        }

        /// <summary>
        /// Encodes one word: primary field 31, extended field 20 at bit 21 with width 10,
        /// destination at bit 6, base at 11 and index at 16. It is appended to the current entry.
        /// </summary>
        private void CodeLoadWordAndReserve(IRegister RegBase, IRegister RegIndex, IRegister RegDest)
        {
            uint bPPCInstruction = this.InsertBits((uint)0, 0x1fu, 0, 6);
            bPPCInstruction = this.InsertBits(bPPCInstruction, 20u, 0x15, 10);
            bPPCInstruction = this.InsertBits(bPPCInstruction, RegDest.Num, 6, 5);
            bPPCInstruction = this.InsertBits(bPPCInstruction, RegBase.Num, 11, 5);
            bPPCInstruction = this.InsertBits(bPPCInstruction, RegIndex.Num, 0x10, 5);
            this.AppendPPCInstruction(bPPCInstruction);
        }

        private void CodeStoreWordConditional(IRegister RegBase, IRegister RegIndex, IRegister RegSrc)
        {
            uint bPPCInstruction = this.InsertBits((uint)0, 0x1fu, 0, 6);
            bPPCInstruction = this.InsertBits(bPPCInstruction, 150u, 0x15, 10);
            // Differs from the load encoding by extended field 150 and a one-bit field at position
            // 31 set to 1; the source register takes the bit-6 field.
            bPPCInstruction = this.InsertBits(bPPCInstruction, 1u, 0x1f, 1);
            bPPCInstruction = this.InsertBits(bPPCInstruction, RegSrc.Num, 6, 5);
            bPPCInstruction = this.InsertBits(bPPCInstruction, RegBase.Num, 11, 5);
            bPPCInstruction = this.InsertBits(bPPCInstruction, RegIndex.Num, 0x10, 5);
            this.AppendPPCInstruction(bPPCInstruction);
        }
    }
}
