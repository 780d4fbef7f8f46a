/*
 * Cortex-M3 code generation helpers that encode FPU register fields, inline string constants and
 * apply data relocations to a finished code stream. They also build the try prolog and epilog, in
 * which the prolog leaves NOP slots whose indexes the epilog later overwrites with the real
 * register pushes. Push and pop helpers save the registers in use around a call, and a stack of
 * register managers gives nested code fresh allocation levels. External call inputs are sorted and
 * their types mapped to a bit mask of argument registers. The prolog and epilog, and each setup
 * and restore of a register level, must be called in matching pairs.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeCortexM3
{
	public partial class CodeCortexM3 : IRiscBackEnd13
    {
        /// <summary>
        /// Writes an FPU register number into the register field selected by RegPos, split across a
        /// 4-bit field at nBase and a single extra bit at nSetBit. For a single-precision register
        /// the upper bits go in the field and bit 0 in the extra bit, so S5 as Fd gives 2 in bits
        /// 12..15 and bit 22 set. For LReal the number is first halved, then written whole into the
        /// field and the extra bit is cleared, so register 6 as Fd gives 3 with bit 22 clear.
        /// </summary>
        private void SetFPUReg(ref uint uiInstruction, uint uiRegNum, TypeClass tc, FPURegister RegPos)
        {
            if (tc == TypeClass.LReal)
            {
                // A double register covers two consecutive single registers, so its index is half
                // the number of the first single register.
                uiRegNum /= 2;
            }

            int nBase = 0;
            int nSetBit = 0;

            switch (RegPos)
            {
                case FPURegister.Fd:
                    {
                        nBase = 12;
                        nSetBit = 22;
                    }
                    break;
                case FPURegister.Fn:
                    {
                        nBase = 16;
                        nSetBit = 7;
                    }
                    break;
                case FPURegister.Fm:
                    {
                        nBase = 0;
                        nSetBit = 5;
                    }
                    break;
                default:
                    // An unknown position leaves the instruction unchanged after the assert.
                    Assert(false, "Invalid FPU register");
                    return;
            }

            if (tc == TypeClass.LReal)
            {
                BitHelper.SetBits(ref uiInstruction, nBase, 4, uiRegNum);
                BitHelper.SetBit(ref uiInstruction, nSetBit, false);
            }
            else
            {
                BitHelper.SetBits(ref uiInstruction, nBase, 4, uiRegNum >> 1);
                BitHelper.SetBit(ref uiInstruction, nSetBit, (uiRegNum & 1) != 0);
            }
        }

        /// <summary>
        /// Checks the register before encoding it. It must be an FPU register, and bFPU must hold
        /// for the type. An LReal must start at an even number and have a partner whose number is
        /// exactly one higher. A Real must have no partner. If any check fails, the instruction is
        /// left unchanged.
        /// </summary>
        private void SetFPUReg(ref uint uiInstruction, IRegister Reg, TypeClass tc, FPURegister RegPos)
        {
            uint uiRegNum = Reg.Num;
            if (Reg.Type != RegisterType.FPU ||
                (tc == TypeClass.LReal && (uiRegNum % 2 != 0 || (Reg.PartnerReg == null) || Reg.PartnerReg.Num != uiRegNum + 1)) ||
                (tc == TypeClass.Real && Reg.PartnerReg != null || !bFPU(tc)))
            {
                Assert(false, "Invalid FPU operation");
                return;
            }
                    
            SetFPUReg(ref uiInstruction, Reg.Num, tc, RegPos);
        }

        /// <summary>
        /// Inlines a string constant directly in the code stream and puts its address, derived from
        /// LR, into RegDest. LR is copied to a temporary first and restored afterwards, because
        /// this sequence reads LR and would otherwise lose the caller's value.
        /// </summary>
        public void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest)
        {
            IRegister RegLRTemp = AllocateRegister(TypeClass.DWord);
            CodeMove(R_LR, RegLRTemp);

            StringConstantEntry entry = new StringConstantEntry(st, bytes);
            // Asks the constant table logic for room for the entry plus 16 bytes before the inline
            // entry is emitted, so that no pending table is flushed into the middle of this
            // sequence.
            CheckConstantTable(entry.CodeSize + 16);

            // The branch spans exactly the entry's code size, so execution continues after the
            // inlined bytes instead of running into them.
            AppendInstruction(MakeBranchInstruction(Condition.AL, (int)entry.CodeSize, true), false);
            m_code.AppendEntry(entry);

            // Sets bit 0 of the value in LR and delivers the result in RegDest.
            CodeOperatorConst(Operator.Or, TypeClass.DInt, R_LR, 1, ref RegDest, false);

            CodeMove(RegLRTemp, R_LR);
            FreeRegister(RegLRTemp);
        }

        /// <summary>
        /// Reports the code generator properties this back end enables. NoIncAddressCalculation is
        /// always on. FBIsCall, ActivateException and ForceStartupCodeRelocation depend on the
        /// version flags. NoIECInTasks holds only when there is no direct read access for LWord.
        /// Every other property is false.
        /// </summary>
        public bool GetProperty(CodegeneratorProperties cgpProperty)
        {
            if (bVersionGreaterEqualV35100 && cgpProperty == CodegeneratorProperties.FBIsCall)
                return true;
            else if (cgpProperty == CodegeneratorProperties.NoIECInTasks && !HasDirectAccess(TypeClass.LWord, Access.Read))
                return true;
            else if(cgpProperty == CodegeneratorProperties.NoIncAddressCalculation)
                return true;
            else if (bVersionGreaterEqualV351700 && cgpProperty == CodegeneratorProperties.ActivateException)
                return true;
            else if (bVersionGreaterEqualV351700 && cgpProperty == CodegeneratorProperties.ForceStartupCodeRelocation)
                return true;
            return false;
        }

        public int StringConstantAlignment { get { return 2; } }

        /// <summary>
        /// Widens the value in Reg to full width in place: sign extension for signed type classes,
        /// zero extension otherwise.
        /// </summary>
        public void CodeExtendRegister(TypeClass tc, IRegister Reg)
        {
            if (Adapter.IsSigned(tc))
                CodeSignExtend(Reg, Reg, tc);
            else
                CodeZeroExtend(Reg, Reg, tc);
        }

        /// <summary>
        /// Adds the data base address to the 32-bit word stored at uiCodeOffset in the stream. With
        /// Motorola byte order the word is swapped to native order before the addition and swapped
        /// back after it, so the sum is computed on the real value. For example, a stored 0x100
        /// with base 0x2000 becomes 0x2100.
        /// </summary>
        public void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress)
        {
            long lOldPos = bytestream.Position;

            byte[] bytes = new byte[4];
            Int32Union intunion = Int32Union.Empty();

            bytestream.Position = uiCodeOffset;
            bytestream.Read(bytes, 0, 4);
            intunion.SetBytes(bytes);
            if (MotorolaByteOrder)
            {
                BitHelper.Swap(ref intunion.m_uint);
            }
            intunion.m_uint += (uint)uiDataBaseAddress;
            if (MotorolaByteOrder)
            {
                BitHelper.Swap(ref intunion.m_uint);
            }
            intunion.GetBytes(bytes);
            bytestream.Position = uiCodeOffset;
            bytestream.Write(bytes, 0, 4);

            // Restores the caller's stream position, so relocations can be applied while the
            // stream is being walked elsewhere.
            bytestream.Position = lOldPos;
        }

        public void DoRelocation(Stream bytestream, IRelocation reloc, int uiDataBaseAddress)
        {
            this.DoRelocation(bytestream, reloc.Offset, uiDataBaseAddress);
        }

        /// <summary>
        /// Emits 16-bit NOPs to fill nSizeBytes, so 6 bytes gives three NOPs and 0 gives none. A
        /// negative size is a request for exactly one 16-bit NOP used for alignment. Odd sizes trip
        /// only the debug assert; the division then drops the last byte.
        /// </summary>
        public void CodeNops(int nSizeBytes)
        {
            if (nSizeBytes < 0)
            { //for alignment purpose we need a 16-bit nop
                AppendInstruction(new Instruction16(CodeCortexM3.NOP16));
                return;
            }
            Debug.Assert(nSizeBytes % 2 == 0);
            int nWord = nSizeBytes / 2;
            for (int i = 0; i < nWord; i++)
                AppendInstruction(new Instruction16(CodeCortexM3.NOP16));
        }

        /// <summary>
        /// Interface unions always occupy 4 bytes, as the comment below says. Any other input whose
        /// compiled type is larger than 4 bytes takes 8, and everything else takes 4.
        /// </summary>
        public int GetExternalInputSize(int iIndexInput, IVariable varInput)
        {
            // extern data AND Seg32 interface unions only 4 byte
            if (IsInterfaceUnion(varInput.Type))
                return 4;
            if (varInput.CompiledType.Size(m_scope) > 4)
                return 8;
            else
                return 4;
        }

        public int GetExternalInputGranularity(IType type)
        {
            // 8-byte granularity applies only to L-types when compiling for Clang; all other cases
            // use 4.
            return ((Clang && Adapter.IsLType(type.Class)) ? 8 : 4);
        }

        public bool FPUSupport { get { return (_FPUType != FPUType.NoFPU); } }

        /// <summary>
        /// This target never asks for a helper call for atomic access, for any type or direction.
        /// </summary>
        public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
        {
            return false;
        }

        public bool SupportSetNextStatement { get { return true; } }

        public int FloatingGPRegister { get { return (int)R_GP.Num; } }

        /// <summary>
        /// Links two registers into a 64-bit pair and returns the head register, which holds
        /// PartnerReg; the other register's partner is cleared. For FPU LReal, Reg1 is always the
        /// head. With Motorola byte order the higher-numbered register is the head; otherwise the
        /// lower-numbered one is. For example, in little-endian order with Reg1 = r5 and Reg2 = r4,
        /// r4 is returned with partner r5.
        /// </summary>
        private IRegister MakeRegisterPair(IRegister Reg1, IRegister Reg2, TypeClass tc)
        {
            Assert(Adapter.IsLType(tc) && Reg1 != null && Reg2 != null, "Invalid register usage");

            if (tc == TypeClass.LReal && bFPU(tc))
            {
                Reg1.PartnerReg = Reg2;
                Reg2.PartnerReg = null;
                return Reg1;
            }

            if (MotorolaByteOrder)
            {
                if (Reg1.Num > Reg2.Num)
                {
                    Reg1.PartnerReg = Reg2;
                    Reg2.PartnerReg = null;
                    return Reg1;
                }

                Reg2.PartnerReg = Reg1;
                Reg1.PartnerReg = null;
                return Reg2;
            }

            if (Reg1.Num > Reg2.Num)
            {
                Reg2.PartnerReg = Reg1;
                Reg1.PartnerReg = null;
                return Reg2;
            }

            Reg1.PartnerReg = Reg2;
            Reg2.PartnerReg = null;
            return Reg1;
        }

        /// <summary>
        /// Emits the entry of a try block. LR is incremented by 1 and pushed with FP, then FP is
        /// loaded from the stack at StackDisplacement. After that come one NOP placeholder for the
        /// general register push and, with an FPU, a second one for the FPU push. GenerateTryEpilog
        /// overwrites these at the stored indexes, so the two methods must run as a pair for the
        /// same POU.
        /// </summary>
        public void GenerateTryProlog()
        {
            // no constant tables between Prolog and epilog
            if (this.bVersionGreaterEqualV351700)
            {
                m_globaldatainfo.Invalidate();
            }

            CodeOperatorConst(Operator.Add, TypeClass.DWord, R_LR, 1, ref R_LR, false);
            // The 16-bit encoder is tried first; if it cannot encode the push, a 32-bit push is
            // appended instead.
            if (!m_16Bit.CodePush(R_FP, R_LR))
                AppendInstruction(MakePush(R_FP, R_LR), false);
            // These 8 bytes are taken off again by the matching pop of FP and PC in the epilog,
            // which keeps the stack balance check at zero.
            this.RecordCodegenStack(8);

            CodeLoad(TypeClass.Pointer, StackPointer, null, StackDisplacement, R_FP, -1);

            /* Instead of generating the register push here, we emit a nop
             * and back patch it when we know which registers are used. */
            m_nPrologPushInstruction = AppendInstruction(new Instruction32(CodeCortexM3.NOP, false));

            // Leave space for FPU register push
            if (_FPUType != FPUType.NoFPU)
            {
                // This slot stays a NOP if the epilog finds no FPU register used.
                m_nPrologFPUPushInstruction = AppendInstruction(new Instruction32(CodeCortexM3.NOP, false));
            }

            if (this.bVersionGreaterEqualV351700)
            {
                ISignature[] asSysCpuDebugHandler = m_scope.FindSignature("SysCpuDebugHandler");
                // R_BP is loaded only when exactly one SysCpuDebugHandler signature is found;
                // otherwise it is left untouched.
                if (asSysCpuDebugHandler != null && asSysCpuDebugHandler.Length == 1)
                {
                    DataLocation dataLocation = asSysCpuDebugHandler[0].FPDataLocation;
                    int pInstructionsAdded = 0;
                    // Loads the handler's data address into R_BP and then replaces it with the
                    // 32-bit value stored there.
                    CodeLoadAddressConstant((uint)dataLocation.Offset, this.R_BP, dataLocation.Area, -1, ref pInstructionsAdded);
                    CodeLoad(TypeClass.DWord, this.R_BP, null, 0, this.R_BP, 0);
                }
            }
        }

        public void GenerateTryEpilog()
        {
            // Counts the FPU and general registers saved by the prolog, in 4-byte slots, to decide
            // on alignment padding.
            uint __VarCountFPURegsToSave = 0;
            if (_FPUType != FPUType.NoFPU)
            {
                // push all FPU registers used in POU
                ArrayList tmpAL = RegMan.GetRegisterList(RegisterType.FPU);
                // MaxValue marks "no FPU register used yet". The minimum is the first used
                // register in list order and the maximum the last, so a range such as S4..S9 gives
                // 6 registers.
                uint uiMinFPUReg = uint.MaxValue;
                uint uiMaxFPUReg = uint.MaxValue;
                foreach (IRegister Reg in tmpAL)
                {
                    if (Reg.EverUsed)
                    {
                        if (uiMinFPUReg == uint.MaxValue)
                            uiMinFPUReg = Reg.Num;
                        uiMaxFPUReg = Reg.Num;
                    }
                }

                if (uiMinFPUReg != uint.MaxValue)
                {
                    uint uiNumFPUsToSave = (uiMaxFPUReg - uiMinFPUReg + 1);
                    // If the list order made the minimum larger than the maximum, the range is
                    // meaningless, so all 32 FPU registers are saved instead.
                    if (uiMinFPUReg > uiMaxFPUReg)
                    {
                        uiMinFPUReg = 0;
                        uiMaxFPUReg = 31;
                        uiNumFPUsToSave = 32;
                    }

                    // record used fpu registers and generate push/pop instructions
                    __VarCountFPURegsToSave += uiNumFPUsToSave;
                    // Replaces the FPU NOP placeholder left by GenerateTryProlog with a push of
                    // the range, and appends the matching pop here.
                    m_code.InstructionList[m_nPrologFPUPushInstruction] = new Instruction32(GetPushPopFPURegs(true, R_SP, uiMinFPUReg, uiNumFPUsToSave), false);
                    AppendInstruction(GetPushPopFPURegs(false, R_SP, uiMinFPUReg, uiNumFPUsToSave), false);
                }
            }

            // push all GP registers used in POU
            ArrayList arl = RegMan.GetRegisterList(RegisterType.GP);
            // _regList is a shared field, so it is cleared before it is refilled for this POU.
            _regList.Clear();
            foreach (IRegister Reg in arl)
            {
                if (Reg.EverUsed)
                    _regList.Add(Reg);
            }

            // Get Instance Ptr Register if used
            if (m_bInstancePointerUsed)
                _regList.Add(R_IP);

            if (this.bVersionGreaterEqualV351700)
            {
                if (this.IsCalleeSavedRegister(R_GP))
                {
                    _regList.Add(R_GP);
                }
                if (this.IsCalleeSavedRegister(this.R_PRM))
                {
                    _regList.Add(this.R_PRM);
                }
                if (this.IsCalleeSavedRegister(this.R_BP))
                {
                    _regList.Add(this.R_BP);
                }
            }

            __VarCountFPURegsToSave += (uint)_regList.Count;
            // With stack alignment above 4, an odd slot count would leave the stack misaligned by
            // 4 bytes, so R_FP is added as padding. For example, 3 saved registers become 4, which
            // is 16 bytes.
            if (m_nStackAlignment > 4 && __VarCountFPURegsToSave % 2 != 0)
                _regList.Add(R_FP);

            if (_regList.Count > 0)
            {
                // The push is recorded here and taken off again after the pop, so the maximum
                // stack size still includes these bytes.
                RecordCodegenStack(_regList.Count * 4);

                ushort ushort16Bit = 0;
                if (!m_16Bit.MakePush(out ushort16Bit, _regList.ToArray()))
                {
                    // Overwrites the general-register NOP placeholder from the prolog, using a
                    // 16-bit push when one can encode the list.
                    m_code.InstructionList[m_nPrologPushInstruction] = new Instruction32(MakePush(_regList.ToArray()), false);
                }
                else
                {
                    m_code.InstructionList[m_nPrologPushInstruction] = new Instruction16(ushort16Bit);
                }

                // pop frame
                if (!m_16Bit.CodePop(_regList.ToArray()))
                    AppendInstruction(MakePop(_regList.ToArray()), false);
                RecordCodegenStack(-(_regList.Count * 4));
            }

            // Popping into PC restores the LR value pushed by the prolog and leaves the try block.
            if (!m_16Bit.CodePop(R_FP, R_PC))
                AppendInstruction(MakePop(R_FP, R_PC), false);
            this.RecordCodegenStack(-8);

            /* Constant table can only be committed when nothing is on top 
             * of the table in the stream because it is committed when the POU is
             * completed. */
            if (_constantTableNew != null)
            {
                // The table is placed after the final pop into PC, so no code runs into it and no
                // branch around it is requested.
                _constantTableNew.WithBranch = false;
                _constantTableNew.StartAddress = m_code.CurrentOffset;
                m_code.AppendEntry(_constantTableNew);
            }

            ((Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize) = m_nMaxCodegenStack;

            // no stack imbalance 
            Assert(m_nCodegenStack == 0, "Stack not clear");
            // Clears per-POU state so that the next prolog and epilog start from empty tables, a
            // fresh register pool and no instance pointer use.
            this._constantTableNew = null;
            this._constantTableOld = null;
            // Reset register pool
            RegMan.Reset();
            m_bInstancePointerUsed = false;
        }

        /// <summary>
        /// Forwards to the NextRegister property of the current register manager, which must
        /// implement IRegisterManager3.
        /// </summary>
        private IRegister NextRegister
        {
            get
            {
                var regManager = this.RegMan as IRegisterManager3; ;
                return regManager.NextRegister;
            }
            set
            {
                (this.RegMan as IRegisterManager3).NextRegister = value;
            }
        }

        /// <summary>
        /// Pushes the registers currently in use (Usage &gt; 0) before a call, and returns what was
        /// pushed for CodePopAllUsedRegisters. FPU registers go first as one contiguous range from
        /// the lowest to the highest used number, whatever the list order. General registers
        /// follow, padded with R_FP when stack alignment is above 4 and the combined count is odd.
        /// Unlike the epilog, the instructions are appended directly rather than back-patched.
        /// </summary>
        private void CodePushAllUsedRegisters(
            out List<IRegister> alGPRegsPushed,
            out uint uiMinFPUReg,
            out uint uiMaxFPUReg)
        {
            // Push FPU regs first
            uiMinFPUReg = uint.MaxValue;
            // Both stay MaxValue when no FPU register is pushed, which is the signal
            // CodePopAllUsedRegisters checks.
            uiMaxFPUReg = uint.MaxValue;

            uint uiFPURegsPushed = 0;

            if (_FPUType != FPUType.NoFPU)
            {
                // push all FPU registers used in POU
                ArrayList tmpAL = RegMan.GetRegisterList(RegisterType.FPU);
                bool bFirst = true;
                foreach (IRegister Reg in tmpAL)
                {
                    if (Reg.Usage > 0)
                    {
                        if (bFirst)
                        {
                            uiMinFPUReg = Reg.Num;
                            uiMaxFPUReg = Reg.Num;
                            bFirst = false;
                        }
                        else
                        {
                            if (Reg.Num < uiMinFPUReg)
                                uiMinFPUReg = Reg.Num;
                            if (Reg.Num > uiMaxFPUReg)
                                uiMaxFPUReg = Reg.Num;
                        }
                    }
                }

                if (!bFirst)
                {
                    // The range also covers unused registers in between, so with S2 and S5 in use,
                    // S2..S5 (4 registers) are pushed.
                    uiFPURegsPushed = (uiMaxFPUReg - uiMinFPUReg + 1);
                    AppendInstruction(GetPushPopFPURegs(true, R_SP, uiMinFPUReg, uiFPURegsPushed), false);
                }
            }

            // push all GP registers used in POU
            alGPRegsPushed = new List<IRegister>();

            foreach (IRegister Reg in RegMan.GetRegisterList(RegisterType.GP))
            {
                if (Reg.Usage > 0)
                    alGPRegsPushed.Add(Reg);
            }

            uiFPURegsPushed += (uint)alGPRegsPushed.Count;
            // Applies the same odd-count padding rule as GenerateTryEpilog.
            if (m_nStackAlignment > 4)
                if (uiFPURegsPushed % 2 != 0)
                    alGPRegsPushed.Add(R_FP);

            if (alGPRegsPushed.Count > 0)
            {
                RecordCodegenStack(alGPRegsPushed.Count * 4);
                ushort ushort16Bit = 0;
                if (!m_16Bit.MakePush(out ushort16Bit, alGPRegsPushed.ToArray()))
                {
                    AppendInstruction(new Instruction32(MakePush(alGPRegsPushed.ToArray()), false));
                }
                else
                {
                    AppendInstruction(new Instruction16(ushort16Bit));
                }
            }
        }

        /// <summary>
        /// Undoes CodePushAllUsedRegisters in reverse order: the general registers first, then the
        /// FPU range. RegToIgnore is typically a result register that must survive. The asserts
        /// require it, and its partner if any, to lie outside the popped FPU range, because the pop
        /// overwrites every register in that range.
        /// </summary>
        private void CodePopAllUsedRegisters(
            List<IRegister> alGPRegsPushed,
            uint uiFirstFPUReg, uint uiLastFPUReg,
            IRegister RegToIgnore)
        {
            if (alGPRegsPushed.Count > 0)
            {
                // Takes back exactly the bytes recorded by the matching push.
                RecordCodegenStack(-alGPRegsPushed.Count * 4);
                if (!m_16Bit.CodePop(alGPRegsPushed.ToArray()))
                {
                    AppendInstruction(new Instruction32(MakePop(alGPRegsPushed.ToArray()), false));
                }
            }

            uint uiNumFPUsToSave = 0;
            // A MaxValue first register means no FPU registers were pushed, so no FPU pop is
            // emitted.
            if (uiFirstFPUReg != uint.MaxValue)
                uiNumFPUsToSave = (uiLastFPUReg - uiFirstFPUReg + 1);

            if (uiNumFPUsToSave > 0)
            {
                if (RegToIgnore != null && RegToIgnore.Type == RegisterType.FPU)
                {
                    Assert((RegToIgnore.Num < uiFirstFPUReg) || (RegToIgnore.Num > uiLastFPUReg), "FPU register not used");
                    if (RegToIgnore.PartnerReg != null)
                        Assert((RegToIgnore.PartnerReg.Num < uiFirstFPUReg) || (RegToIgnore.PartnerReg.Num > uiLastFPUReg), "FPU register not used");
                }
                AppendInstruction(GetPushPopFPURegs(false, R_SP, uiFirstFPUReg, uiNumFPUsToSave), false);
            }
        }

        /// <summary>
        /// Opens a new register allocation level by taking a manager from the unused pool, or
        /// creating one if the pool is empty. The manager is reset, and each locked register is
        /// marked in use by finding the register with the same number and type. The manager then
        /// goes on top of m_regmanList. Every call must be matched by RestoreRegisterLevel.
        /// </summary>
        private void SetupNewRegisterLevel(params IRegister[] regsLocked)
        {
            IRegisterManager2 regMan = null;
            if (m_regmanListUnused != null && m_regmanListUnused.Count > 0)
            {
                regMan = m_regmanListUnused[0];
                m_regmanListUnused.RemoveAt(0);
            }
            else
            {
                regMan = CreateRegisterManager();
            }
            regMan.Reset();
            if (regsLocked != null)
            {
                foreach (IRegister regLocked in regsLocked)
                {
                    ArrayList registers = regMan.GetRegisterList(regLocked.Type);
                    foreach (IRegister checkRegister in registers)
                    {
                        if (checkRegister.Num == regLocked.Num)
                        {
                            checkRegister.Use();
                            break;
                        }
                    }
                }
            }

            m_regmanList.Add(regMan);
        }

        private void RestoreRegisterLevel()
        {
            // Needs the level being removed and the parent it reports back to.
            Assert(m_regmanList.Count >= 2, "Registermanager corrupted");
            // tell all registers that now are freed in the other register manager
            m_regmanList[m_regmanList.Count - 2].RemoveClone(m_regmanList[m_regmanList.Count - 1]);
            // The removed manager goes back to the pool, so the next SetupNewRegisterLevel reuses
            // it instead of creating a new one.
            IRegisterManager2 regMan = m_regmanList[m_regmanList.Count - 1];
            m_regmanList.RemoveAt(m_regmanList.Count - 1);
            if (m_regmanListUnused == null)
                m_regmanListUnused = new List<IRegisterManager2>();
            m_regmanListUnused.Add(regMan);
        }

        /// <summary>
        /// Orders variables by data offset. SortedList.Add throws on a duplicate key, so two
        /// variables at the same offset are rejected.
        /// </summary>
        private SortedList<int, IVariable> SortVariables(IVariable[] vars)
        {
            SortedList<int, IVariable> alSorted = new SortedList<int, IVariable>();
            foreach (IVariable var in vars)
            {
                alSorted.Add(var.DataLocation.Offset, var);
            }
            return alSorted;
        }

        /// <summary>
        /// Orders input assignments for a native call. In C++-compatible mode the key is the data
        /// offset of the assigned variable, whether it is assigned directly or through a component
        /// access. Otherwise the key is a running index in the given order. For a program named
        /// "__MAIN", only the last assignment is kept; the others are generated right away and
        /// their result registers freed.
        /// </summary>
        private SortedList<int, IAssignmentExpression> SortAndGenerateInputAssigns(
            ISignature signToCall,
            IAssignmentExpression[] inputAssigns,
            bool bCPPCompatible)
        {
            SortedList<int, IAssignmentExpression> alSorted = new SortedList<int, IAssignmentExpression>();
            if (bCPPCompatible)
            {
                foreach (IAssignmentExpression assign in inputAssigns)
                {
                    IVariable varLValue = null;
                    IVariableExpression2 varExprLValue = null;

                    if (assign.LValue is IVariableExpression2)
                        varExprLValue = assign.LValue as IVariableExpression2;
                    else if (assign.LValue is ICompoAccessExpression)
                        varExprLValue = (assign.LValue as ICompoAccessExpression).Left as IVariableExpression2;
                    Assert(varExprLValue != null, "Internal error");
                    varLValue = varExprLValue.GetVariable(m_scope);
                    alSorted.Add(varLValue.DataLocation.Offset, assign);
                }
            }
            else
            {
                int iIndexDecl = 0;
                bool isMain = signToCall.POUType == Operator.Program 
                              && signToCall.Name == "__MAIN";

                for (int i = 0; i < inputAssigns.Length; i++)
                {
                    IAssignmentExpression assign = inputAssigns[i];

                    // Only the last parameter has to be read. the others should be called to evaluate the expressions
                    if (!isMain || (isMain && i == inputAssigns.Length - 1) )
                    {
                        IVariableExpression2 lvalue = assign.LValue as IVariableExpression2;
                        Assert(lvalue != null, "Invalid native call");
                        // The result is not stored; only the lookup itself runs here.
                        lvalue.GetVariable(m_scope);
                        
                        alSorted.Add(iIndexDecl, assign);
                        iIndexDecl++;
                    }
                    else
                    {
                        IRegister resReg = this.FrontEnd.Generate((IExpression)inputAssigns[i]);
                        this.FreeRegister(resReg);
                    }
                }
            }
            return alSorted;
        }

        /// <summary>
        /// Rounds nValue up to the next multiple of nAlignment, so Align(5, 4) is 8 and Align(8, 4)
        /// stays 8. nAlignment must not be zero.
        /// </summary>
        private static int Align(int nValue, int nAlignment)
        {
            if ((nValue % nAlignment) != 0)
                nValue = nValue + (nAlignment - (nValue % nAlignment));
            return nValue;
        }

        /// <summary>
        /// Maps each sorted input assignment to the type class used for register passing. Interface
        /// unions become DWord. Any other non-scalar type also becomes DWord, but an error is
        /// reported so that generation can continue.
        /// </summary>
        private List<TypeClass> GetInputTypes(SortedList<int, IAssignmentExpression> sortedInputAssigns)
        {
            List<TypeClass> alTypes = new List<TypeClass>();
            for (int i = 0; i < sortedInputAssigns.Count; i++)
            {
                IAssignmentExpression assign = sortedInputAssigns.Values[i];
                TypeClass tc = assign.Type.Class;
                bool bInterfaceUnion = false;
                if (assign.Type.Class == TypeClass.Userdef)
                {
                    IUserdefType udt = assign.Type as IUserdefType;
                    bInterfaceUnion = IsInterfaceUnion(udt);
                    if (bInterfaceUnion)
                        tc = TypeClass.DWord;
                }
                if (!Adapter.IsScalar(tc) && !bInterfaceUnion)
                {
                    tc = TypeClass.DWord;
                    AppendError("Structured value types not allowed in external function calls");
                }
                alTypes.Add(tc);
            }
            return alTypes;
        }

        /// <summary>
        /// References and user-defined types are passed as pointers; all others use the class of
        /// the dereferenced compiled type.
        /// </summary>
        private List<TypeClass> GetInputTypes(SortedList<int, IVariable> alInputVariables)
        {
            List<TypeClass> alTypes = new List<TypeClass>();
            for (int i = 0; i < alInputVariables.Count; i++)
            {
                IVariable var = alInputVariables.Values[i];
                TypeClass tc = var.CompiledType.DeRefType.Class;
                if (var.CompiledType.Class == TypeClass.Reference)
                    tc = TypeClass.Pointer;
                else if (tc == TypeClass.Userdef)
                    tc = TypeClass.Pointer;
                alTypes.Add(tc);
            }
            return alTypes;
        }

        /// <summary>
        /// Marks in usMask which of argument registers 0..3 the inputs occupy, in 4-byte slots, and
        /// returns the bytes consumed. L-types take two slots, and with Clang they start on an
        /// 8-byte boundary; the skipped slot is still marked. For example, DInt then LReal gives
        /// mask 0x7 and returns 12 without Clang, and mask 0xF and returns 16 with Clang.
        /// </summary>
        private int GetParameterRegisterMask(List<TypeClass> tcInputs, out ushort usMask)
        {
            usMask = 0;

            int iParsProcessed = 0; // counted in bytes

            // set the registers according to the parameter size. 
            // parameters are not seperated accross register boundaries.
            foreach (TypeClass tc in tcInputs)
            {
                bool IsLType = Adapter.IsLType(tc);

                // when use Clang a gap of 4 bytes may be generated
                if (Clang && IsLType && (iParsProcessed % 8) != 0)
                {
                    SetRegister(ref usMask, (uint)(iParsProcessed / 4));
                    iParsProcessed += 4;

                    // Each check stops once more than 12 bytes are used, so only bits 0..3 are
                    // ever set and the result never exceeds 16.
                    if (iParsProcessed > 12)
                        break;
                }

                SetRegister(ref usMask, (uint)(iParsProcessed / 4));
                iParsProcessed += 4;

                if (iParsProcessed > 12)
                    break;

                // '<1L'-Types need a second 32-Bit register
                if (IsLType)
                {
                    SetRegister(ref usMask, (uint)(iParsProcessed / 4));
                    iParsProcessed += 4;
                }

                // if the registers are used up, then the parameters are
                // transferred with a different mechanism.
                if (iParsProcessed > 12)
                    break;
            }

            return iParsProcessed;
        }

        private void SetRegister(ref ushort us, uint uiRegNum)
        {
            // Sets bit uiRegNum in the mask, leaving the other bits unchanged.
            us = (ushort)(us | (ushort)(1 << (int)uiRegNum));
        }

    }
}
