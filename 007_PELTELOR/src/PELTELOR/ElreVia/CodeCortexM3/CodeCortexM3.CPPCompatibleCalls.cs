/*
 * Emits machine code for native calls that follow a C-style register convention, in both
 * directions. For outgoing calls, GenerateExternalFunctionCall saves live registers and reserves
 * stack. It then evaluates each argument into the general register, FPU register or stack slot
 * chosen by GetParameterRegister, emits the call, and restores registers while keeping the return
 * value in a usable register. For functions entered this way, GenerateCPPCompatibleProlog saves or
 * copies the incoming arguments onto the stack, and GenerateCPPCompatibleEpilog loads the single
 * output variable back into the return registers. The shared NextRegister hint is set before an
 * argument is evaluated and reset to null afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Message;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.Core.Task;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Verification;

namespace PELTELOR.ElreVia.CodeCortexM3
{
    public partial class CodeCortexM3 : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7,
        IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, ICodeRelocater2, ICodeRelocater, IRiscBackEndExceptionInfo,
        ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, IAtomicLoadStore64BackEnd, ITryCatchBackEnd
    {
        /// <summary>
        /// Returns the register for parameter iIndexParameter, or null when it goes on the stack.
        /// FPU-passed types are delegated; otherwise it counts the general registers used by
        /// earlier non-FPU parameters. A 64-bit value starting at register 3 gets that register
        /// alone, without a partner. Example under Clang with inputs DWORD, LWORD, DWORD: index 1
        /// starts at 1, is bumped to 2 and gets the pair 2:3, and index 2 starts at 4 and gets
        /// null. Without Clang the LWORD gets 1:2 and the last DWORD gets register 3.
        /// </summary>
        private IRegister GetParameterRegister(int iIndexParameter, List<TypeClass> tcInputs, IRegisterManager2 localRegMan)
        {
            TypeClass tc = tcInputs[iIndexParameter];
            if (IsFPURegisterParameter(tc))
            {
                return GetFPUParameterRegister(iIndexParameter, tcInputs, localRegMan);
            }

            int currRegNum = 0;
            TypeClass t = TypeClass.T_MAXTYPE;
            IRegister Reg = null;

            // The loop includes the target index so that its own type ends up in t and, under
            // Clang, its even-register rounding is applied before the break.
            for (int j = 0; j <= iIndexParameter; j++)
            {
                t = tcInputs[j];
                // Inline structs (interface unions, see CheckInputType) occupy one 32-bit
                // register, and FPU-passed parameters consume no general register at all.
                if (t == TypeClass.T_INLINE_STRUCT)
                    t = TypeClass.T_DWORD;
                else if (IsFPURegisterParameter(t))
                    continue;
                else
                    Assert(Adapter.IsScalar(t), "Scalar type expected");

                int parameterRegCnt = 0;
                if (Adapter.IsLType(t))
                {
                    parameterRegCnt = 2;
                    // Under Clang a 64-bit value must start at an even register number, so an odd
                    // register is skipped and left unused.
                    if (Clang && currRegNum % 2 != 0)
                        currRegNum++;
                }
                else
                    parameterRegCnt = 1;

                if (j == iIndexParameter)
                    break;

                // Only parameters before the target advance the count, so currRegNum ends as the
                // first register of the target.
                currRegNum += parameterRegCnt;
            }

            // Only registers 0 to 3 carry parameters; a larger number leaves Reg null, which
            // callers treat as a stack parameter.
            if (currRegNum <= 3)
            {
                if (!Adapter.IsLType(t))
                {
                    Reg = localRegMan.GetRegister((uint)currRegNum, RegisterType.General);
                    // The argument is generated straight into this register, so it must not hold a
                    // live value.
                    Assert(Reg.Usage == 0 && Reg.PartnerReg == null, "Register already in use");
                }
                else
                {
                    IRegister reg1 = localRegMan.GetRegister((uint)currRegNum, RegisterType.General);
                    Assert(reg1.Usage == 0 && reg1.PartnerReg == null, "Register already in use");
                    // Starting at register 3, a 64-bit value has no second register left; reg1
                    // alone is returned and the general-register path stores the high word on the
                    // stack.
                    if (currRegNum < 3)
                    {
                        IRegister reg2 = localRegMan.GetRegister((uint)(currRegNum + 1), RegisterType.General);
                        Assert(reg2.Usage == 0 && reg2.PartnerReg == null, "Register already in use");
                        Reg = MakeRegisterPair(reg1, reg2, t);
                    }
                    else
                        Reg = reg1;
                }
            }

            return Reg;
        }

        /// <summary>
        /// Emits entry code for a function using this convention. It returns either the count from
        /// GetParameterRegisterMask or the stack size built by CreateIECParameterStack, and 0 when
        /// the stack alignment does not match.
        /// </summary>
        private int GenerateCPPCompatibleProlog(ISignature signature)
        {
            if (Clang)
            {
                // Clang requires 8-byte stack alignment, other compilers 4; on mismatch an
                // assertion is raised and nothing is emitted.
                if (m_nStackAlignment != 8)
                {
                    Assert(false, "CPP compatible calls needs a stack alignment of 8!");
                    return 0;
                }
            }
            else if (m_nStackAlignment != 4)
            {
                Assert(false, "CPP compatible calls needs a stack alignment of 4!");
                return 0;
            }

            SortedList<int, IVariable> sortedInputs = SortVariables(signature.AllInputs);
            // Set when any input is REAL or LREAL.
            bool bReal64Present = sortedInputs.Any(x => x.Value.CompiledType.Class == TypeClass.T_REAL || x.Value.CompiledType.Class == TypeClass.T_LREAL);
            var inputTypes = GetInputTypes(sortedInputs);

            // A general-register push cannot capture arguments held in FPU registers, so with
            // reals present in FPU mode every parameter is rebuilt into one stack area instead.
            if (IsFPURegisterParameter(TypeClass.T_REAL) && bReal64Present)
            {
                return CreateIECParameterStack(inputTypes);
            }
            else
            {
                ushort RegisterMask;
                int nRegisterCount = GetParameterRegisterMask(inputTypes, out RegisterMask);

                if (nRegisterCount > 0)
                {
                    // 0xB400 ORed with the mask is the 16-bit Thumb PUSH encoding whose low eight
                    // bits select registers 0 to 7, saving all parameter registers in one
                    // instruction.
                    AppendInstruction(new Instruction16((ushort)(0xB400 | RegisterMask))); 
                }

                return nRegisterCount;
            }
        }

		/// <summary>
		/// Saves the given registers with one push instruction built by MakePush.
		/// </summary>
		private void CodePushRegister(params IRegister[] register)
        {
			UInt16 mask = 0;
			
			foreach(IRegister reg in register)
            {
                SetRegister(ref mask, reg.Num);
            }

            AppendInstruction(MakePush(register.ToArray()), false);
        }

        /// <summary>
        /// Builds a stack area holding every parameter in order, whether it arrived in an FPU
        /// register, a general register or on the caller's stack. It returns the bytes consumed,
        /// the area plus the 16 pushed bytes. Temporaries come from a register manager restricted
        /// to registers 4, 5, 8 and 10, which is removed again before returning.
        /// </summary>
        private int CreateIECParameterStack(List<TypeClass> tcInputs)
        {
            Assert(IsFPURegisterParameter(TypeClass.T_REAL), "invalid cpp compatible stack");

            // Limiting temporaries to these numbers keeps them away from registers 0 to 3, which
            // still hold incoming arguments.
            m_regmanList.Add(CreateMinimalRegisterManager(new uint[] { 4, 5, 8, 10 }));
            var r0 = RegMan.AllocateRegister(RegisterType.General);
            var r1 = RegMan.AllocateRegister(RegisterType.General);
            var r2 = RegMan.AllocateRegister(RegisterType.General);
            var r3 = RegMan.GetRegister(10u, RegisterType.General);

            CodePushRegister(r0, r1, r2, r3);
            int nSizeAllocated = 0;
            // Stack-passed arguments start 16 bytes above the SP saved in r0, just past the four
            // words pushed on the line above.
            int nCPPCurrentStackOffset = sizeof(int) * 4;

            // r0 keeps SP as it is right after the push, so it addresses both the pushed words and
            // the caller's stack arguments once SP is lowered further.
            CodeMove(R_SP, r0);
            // Placeholder for the stack allocation. Its size is known only after the loop, but it
            // must execute before the stores below, which address the new area relative to SP; it
            // is patched at the end.
            Instruction32 allocInstruction = AppendInstruction(0, false);

            // A fresh register manager lets GetParameterRegister's free-register assertions see
            // registers 0 to 3 as unused.
            var localRegMan = CreateRegisterManager();
            for (int i = 0; i < tcInputs.Count; i++)
            {
                TypeClass tcCurrent = tcInputs[i];
                int nSize = Adapter.GetTypeSize(tcCurrent);
                // Every slot is at least 4 bytes; only 8-byte types are larger.
                if (nSize <= 4)
                {
                    nSize = 4;
                }
                else
                {
                    Assert(nSize == 8, "invalid parameter type");
                }

                IRegister regCurrrentParameter = GetParameterRegister(i, tcInputs, localRegMan);

                if (IsFPURegisterParameter(tcCurrent))
                {
                    if (regCurrrentParameter == null)
                    {
                        Assert(false, "Too many real/lreal parameter for native external function call");
                        return 0;
                    }
                    // Each slot is aligned to its own size, so an 8-byte value after one 4-byte
                    // value starts at offset 8.
                    nSizeAllocated = Align(nSizeAllocated, nSize);
                    CodeStore(tcCurrent, R_SP, null, nSizeAllocated, regCurrrentParameter);
                    nSizeAllocated += nSize;
                    
                    continue;
                }
                
                if (regCurrrentParameter != null)
                {
                    nSizeAllocated = Align(nSizeAllocated, nSize);
                    // Stored word by word: the low register first, then for 8-byte values its
                    // partner 4 bytes higher.
                    CodeStore(TypeClass.T_DWORD, R_SP, null, nSizeAllocated, regCurrrentParameter);
                    nSizeAllocated += sizeof(int);

                    if (nSize == 8)
                    {
                        Assert(regCurrrentParameter.PartnerReg != null, "invalid register type for cpp compatible call");
                        CodeStore(TypeClass.T_DWORD, R_SP, null, nSizeAllocated, regCurrrentParameter.PartnerReg);
                        nSizeAllocated += sizeof(int);
                    }

                    continue;
                }
                
                // Arguments that arrived on the caller's stack are copied from r0 plus the running
                // source offset, which advances by the same size as the destination.
                nSizeAllocated = Align(nSizeAllocated, nSize);
                CopyCPPParameter(nSize, r0, nCPPCurrentStackOffset, R_SP, nSizeAllocated, r1, r2);
                nSizeAllocated += nSize;
                nCPPCurrentStackOffset += nSize;
            }

            // The area is rounded to 8 bytes and must stay below 255 for the small
            // stack-allocation instruction.
            nSizeAllocated = Align(nSizeAllocated, 8);
            Assert(nSizeAllocated < Byte.MaxValue, "too many parameter for cpp compatible function");
            allocInstruction.Instruction = MakeAllocateSmallStackInstruction(nSizeAllocated);

            // Restores the four temporaries from the block pushed at the start, which r0 still
            // addresses.
            CodeLoadMultipleRegisters(r0, r0, r1, r2, r3);

            m_regmanList.RemoveAt(m_regmanList.Count - 1); 
			
            // Example in FPU mode with DINT, LREAL, DINT: slots at 0, 8 and 16 end at 20, round to
            // 24, and 40 is returned.
            return nSizeAllocated + (sizeof(int) * 4);
        }

        /// <summary>
        /// Copies one 4- or 8-byte value through regTemp1, paired with regTemp2 for 8 bytes.
        /// PartnerReg is cleared first so a pairing left by an earlier 8-byte copy does not turn a
        /// 4-byte copy into a 64-bit one.
        /// </summary>
        private void CopyCPPParameter(int nParamSize, IRegister regSource, int nOffsetSource, IRegister regDest, int nOffsetDest, IRegister regTemp1, IRegister regTemp2)
        {
            TypeClass tcLoadStore = TypeClass.T_DWORD;
            regTemp1.PartnerReg = null;
            if (nParamSize > 4)
            {
                tcLoadStore = TypeClass.T_LWORD;
                regTemp1.PartnerReg = regTemp2;
            }

            CodeLoad(tcLoadStore, regSource, null, nOffsetSource, regTemp1); 
            CodeStore(tcLoadStore, regDest, null, nOffsetDest, regTemp1); 
        }

        /// <summary>
        /// Emits exit code: the single output is loaded from the frame into register 0, or
        /// registers 0 and 1 for 64-bit types. The float bank is used when the type is FPU-passed,
        /// and the general bank otherwise. Any other output count only raises an assertion.
        /// </summary>
        private void GenerateCPPCompatibleEpilog(ISignature signature)
        {
            AppendComment("cpp compatible epilog");
            IVariable[] outputs = signature.Outputs;
            if (outputs == null || outputs.Length != 1)
            {
                Assert(false, "Invalid c++ compatible attribute");
                return;
            }

            IVariable tOut;
            TypeClass tcOut = DetermineOutputType(signature, out tOut);

            IRegister tRegOut = null;
            RegisterType regType = RegisterType.General;
            if (IsFPURegisterParameter(tcOut))
            {
                regType = RegisterType.Float;
            }

            if(Adapter.IsLType(tcOut))
            {
                IRegister reg1 = RegMan.GetRegister(0, regType);
                IRegister reg2 = RegMan.GetRegister(1, regType);
                tRegOut = MakeRegisterPair(reg1, reg2, Adapter.IsReal(tcOut) ? TypeClass.T_LREAL : TypeClass.T_LWORD);
            }
            else
            {
                tRegOut = RegMan.GetRegister(0, regType);
            }
            // The return registers must be free, as the load overwrites them.
            Assert(tRegOut.Usage == 0 && (tRegOut.PartnerReg == null || tRegOut.PartnerReg.Usage == 0), "Register already in use");

            CodeCPPEpilogLoad(tcOut, tRegOut, tOut.DataLocation.Offset);

            AppendComment("cpp compatible epilog end");
        }

        /// <summary>
        /// Loads a frame value at a negative FP offset into the return register(s). 64-bit integers
        /// are split into two 32-bit loads. Reals not passed in FPU registers are reloaded under
        /// the integer type of the same size, so they land in general registers.
        /// </summary>
        private void CodeCPPEpilogLoad(TypeClass tc, IRegister RegReturn, int nOffset)
        {
            Assert(nOffset < 0, "c++ epilog load");

            if(Adapter.IsLInteger(tc))
            {
                // With Motorola byte order the partner gets the word at nOffset and RegReturn the
                // word at nOffset + 4; otherwise nOffset -8 puts the word at -8 into RegReturn and
                // the one at -4 into the partner.
                if (MotorolaByteOrder)
                {
                    CodeCPPEpilogLoad(TypeClass.T_DWORD, RegReturn.PartnerReg, nOffset);
                    CodeCPPEpilogLoad(TypeClass.T_DWORD, RegReturn, nOffset + 4);
                }else
                {
                    CodeCPPEpilogLoad(TypeClass.T_DWORD, RegReturn.PartnerReg, nOffset + 4);
                    CodeCPPEpilogLoad(TypeClass.T_DWORD, RegReturn, nOffset);
                }
            }
            else if(Adapter.IsReal(tc) && IsFPURegisterParameter(tc) == false)
            {
                if (tc == TypeClass.T_REAL)
                    tc = TypeClass.T_DWORD;
                else if (tc == TypeClass.T_LREAL)
                    tc = TypeClass.T_LWORD;
                CodeCPPEpilogLoad(tc, RegReturn, nOffset);
            }
            else
            {
                // Final loads accept only offsets with magnitude below 255.
                Assert(Math.Abs(nOffset) < 255, "invalid offset for output variable");
                CodeLoad(tc, R_FP, null, nOffset, RegReturn);
            }
        }
        /// <summary>
        /// True only for an inline struct whose signature, looked up in m_scope, carries the
        /// InterfaceUnion flag.
        /// </summary>
        private bool IsInterfaceUnion(IType type)
        {
            if (type.Class == TypeClass.T_INLINE_STRUCT)
            {
                IUserdefType udtType = type as IUserdefType;
                var signature = m_scope[udtType.SignatureId] as ISignature;
                if (signature != null && signature.GetFlag(SignatureFlag.InterfaceUnion))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the pointer stored at the address in R_IP, then the 32-bit value 4 bytes before
        /// that pointer's target. It adds that value to R_IP and saves the adjusted R_IP in the
        /// frame at nInstancePtrOffset; r0 is only scratch.
        /// </summary>
        public void InitCPPInstancePointer(int nInstancePtrOffset)
        {
            IRegister r0 = AllocateRegister(TypeClass.T_POINTER);
            CodeLoad(TypeClass.T_POINTER, R_IP, null, 0, r0);
            CodeLoad(TypeClass.T_POINTER, r0, null, -sizeof(int), r0);
            CodeOperator(Operator.Plus, TypeClass.T_DINT, R_IP, r0, ref R_IP);
            CodeStore(TypeClass.T_POINTER, R_FP, null, nInstancePtrOffset, R_IP);
            FreeRegister(r0);
        }

        /// <summary>
        /// Same call with no extra locked registers.
        /// </summary>
        public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget)
        {
            return GenerateExternalFunctionCall(call, signToCall, expCallTarget, null);
        }

        /// <summary>
        /// Emits a complete native call and returns the register holding the result. First live
        /// registers are pushed, a register level is opened with regsLocked, and the argument area
        /// is reserved. Each argument is then evaluated into its register or slot and the call is
        /// emitted. The area is freed and the level closed before the output helpers pop, so they
        /// see the caller's register usage.
        /// </summary>
        public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget, params IRegister[] regsLocked)
        {
            var inputs = SortAndGenerateInputAssigns(signToCall, call.InputAssigns, CPPCompatible(signToCall));
            var inputTypes = GetInputTypes(inputs);

            List<IRegister> alRegsPushed = null;
            uint uiFirstFPUReg = uint.MaxValue;
            uint uiLastFPUReg = uint.MaxValue;
            CodePushAllUsedRegisters(out alRegsPushed, out uiFirstFPUReg, out uiLastFPUReg);
            SetupNewRegisterLevel(regsLocked);

            // Bytes for arguments without a register; with alignment above 4 the size is rounded,
            // e.g. 12 becomes 16 with 8-byte alignment.
            int nParamStackSize = GetParameterStackSize(inputTypes);
            if (nParamStackSize > 0)
            {
                if (m_nStackAlignment > 4)
                    nParamStackSize = Align(nParamStackSize, m_nStackAlignment);
                CodeAllocateStack(nParamStackSize);
            }

            // Running offset into the reserved area, advanced by
            // PassParameterViaGPRegisterOrStack.
            int nCurParamStackOffset = 0;

            // generate code for input assignments
            for (int i = 0; i < inputs.Count; ++i)
            {
                var assign = inputs.Values[i];
                TypeClass tcParam = CheckInputType(inputTypes[i], assign);
                // RegMan is the new level here, so GetParameterRegister's assertions expect
                // registers 0 to 3 to be free.
                var regParam = GetParameterRegister(i, inputTypes, RegMan);

                if (IsFPURegisterParameter(tcParam))
                {
                    if (regParam == null)
                    {
                        Assert(false, "Too many real/lreal parameter for native external function call");
                        // No FPU register left for this real; the call is not emitted.
                        return null;
                    }

                    PassParameterViaFPURegister(tcParam, regParam, assign);
                    continue;
                }
                else
                {
                    nCurParamStackOffset = PassParameterViaGPRegisterOrStack(tcParam, regParam, assign, nCurParamStackOffset);
                }

            }

            // generate call instruction
            CodeCall(expCallTarget);
            DefineBreakpoint(call);

            // Freed by the same, possibly rounded, size that was allocated.
            if (nParamStackSize > 0)
                CodeFreeStack(nParamStackSize);

            RestoreRegisterLevel();

            // With no output DetermineOutputType yields DWORD, so the general-register path
            // handles it.
            TypeClass tcOut = DetermineOutputType(signToCall, out var varOutput);
            if (IsFPURegisterParameter(tcOut))
            {
                return FPURegisterOutputAndPopAllRegister(tcOut, alRegsPushed, uiFirstFPUReg, uiLastFPUReg);
            }

            return GPRRegisterOutputAndPopAllRegister(tcOut, alRegsPushed, uiFirstFPUReg, uiLastFPUReg);
        }

        /// <summary>
        /// Returns an FPU result after restoring the caller's registers. The result sits in float
        /// register 0, plus 1 for 64-bit types. If the caller uses those registers, popping would
        /// overwrite them, so the value is first moved to a newly allocated register. That register
        /// is handed to CodePopAllUsedRegisters and marked used again afterwards.
        /// </summary>
        private IRegister FPURegisterOutputAndPopAllRegister(TypeClass tcOut, List<IRegister> alGPRegsPushed, uint uiFirstFPUReg, uint uiLastFPUReg)
        {
            Assert(IsFPURegisterParameter(tcOut), "invalid register type for output");
            bool bIsLongType = Adapter.IsLType(tcOut);

            IRegister FPUReturn1 = RegMan.GetRegister(0u, RegisterType.Float);
            IRegister FPUReturn2 = RegMan.GetRegister(1u, RegisterType.Float);
            Boolean FPUReturn1Used = FPUReturn1.Usage > 0;
            Boolean FPUReturn2Used = FPUReturn2.Usage > 0;

            // && binds tighter than ||: copy when register 0 is used, or when register 1 is used
            // and the result is 64-bit. A single REAL with only register 1 in use needs no copy.
            if (FPUReturn1Used || (FPUReturn2Used == true) && bIsLongType)
            { // One of the return registers will be overwritten by the restore of the fpu register, remap the register
                IRegister result = AllocateRegister(tcOut);

                IRegister tempReg = RegMan.CreateRegister(0u, RegisterType.Float);
                if (bIsLongType)
                {
                    IRegister tempReg2 = RegMan.CreateRegister(1u, RegisterType.Float);
                    MakeRegisterPair(tempReg, tempReg2, TypeClass.T_LREAL);
                }

                CodeMove(tempReg, result);
                // The copy target is released during the pop and reclaimed by UseRegisterOrPair
                // afterwards.
                FreeRegisterOrPair(result);

                CodePopAllUsedRegisters(alGPRegsPushed, uiFirstFPUReg, uiLastFPUReg, result);

                UseRegisterOrPair(result);
                return result;
            }
            else
            {
                // No conflict: the result stays in the return registers, which are marked used for
                // the caller.
                CodePopAllUsedRegisters(alGPRegsPushed, uiFirstFPUReg, uiLastFPUReg, null);

                // Restore output register
                IRegister result = null;
                if (bIsLongType)
                {
                    result = MakeRegisterPair(FPUReturn1, FPUReturn2, TypeClass.T_LREAL);
                }
                else
                {
                    result = FPUReturn1;
                }

                result.Use();
                if (result.PartnerReg != null)
                {
                    result.PartnerReg.Use();
                }

                return result;
            }
        }

        /// <summary>
        /// General-register counterpart: the result arrives in register 0, plus 1 for 64-bit types.
        /// A copy is made when the caller uses those registers, or when the output is a real
        /// handled by the FPU. In that case the value moves from general registers into the FPU
        /// register allocated for tcOut.
        /// </summary>
        private IRegister GPRRegisterOutputAndPopAllRegister(TypeClass tcOut, List<IRegister> alGPRegsPushed, uint uiFirstFPUReg, uint uiLastFPUReg)
        {            
            // In the call path this method is reached only when IsFPURegisterParameter(tcOut) is
            // false. A real accepted by bFPU therefore comes back in general registers but belongs
            // in an FPU register.
            bool bNeedResultCopy = Adapter.IsReal(tcOut) && bFPU(tcOut);
            bool bIsLongType = Adapter.IsLType(tcOut);

            IRegister regGPReturn1 = RegMan.GetRegister(0u, RegisterType.General);
            IRegister regGPReturn2 = RegMan.GetRegister(1u, RegisterType.General);
            Boolean regGPReturn1Used = regGPReturn1.Usage > 0;
            Boolean regGPReturn2Used = regGPReturn2.Usage > 0;

            if (bNeedResultCopy || regGPReturn1Used || (regGPReturn2Used == true) && bIsLongType) 
            {   // One of the return registers will be overwritten by the restore of the fpu register, remap the register
                IRegister result = AllocateRegister(tcOut); 
                IRegister tempReg = RegMan.CreateRegister(0u, RegisterType.General);
                if (bIsLongType)
                {
                    IRegister tempReg2 = RegMan.CreateRegister(1u, RegisterType.General);
                    MakeRegisterPair(tempReg, tempReg2, TypeClass.T_LWORD);
                }

                if (bNeedResultCopy)
                {
                    CodeMoveGPR_to_FPR(tempReg, result);
                }
                else
                {
                    CodeMove(tempReg, result);
                }

                result.Free();
                if (result.PartnerReg != null)
                {
                    result.PartnerReg.Free();
                }

                CodePopAllUsedRegisters(alGPRegsPushed, uiFirstFPUReg, uiLastFPUReg, result);

                result.Use();
                if (result.PartnerReg != null)
                {
                    result.PartnerReg.Use();
                }
                return result;
            }
            else
            {
                CodePopAllUsedRegisters(alGPRegsPushed, uiFirstFPUReg, uiLastFPUReg, null);

                // Restore output register
                IRegister result = null;
                if (bIsLongType)
                {
                    result = MakeRegisterPair(regGPReturn1, regGPReturn2, TypeClass.T_LWORD);
                }
                else
                {
                    result = regGPReturn1;
                }

                result.Use();
                if (result.PartnerReg != null)
                {
                    result.PartnerReg.Use();
                }
                
                return result;
            }
        }

        /// <summary>
        /// Returns the scalar class of the at most one output and sets varOutput, null if none.
        /// Single-field structures count as DWORD, and an AREF yields its base type's class. Any
        /// other non-scalar reports an error and falls back to DWORD so generation continues.
        /// </summary>
        private TypeClass DetermineOutputType(ISignature signToCall, out IVariable varOutput)
        {
            varOutput = null;
            TypeClass tcOut = TypeClass.T_DWORD;

            Assert(signToCall.Outputs.Length <= 1, "Invalid signature for external call");
            if (signToCall.Outputs.Length >= 1)
            {
                varOutput = signToCall.Outputs[0];
                if (!Adapter.IsScalar(varOutput.CompiledType.Class) && Adapter.IsLikeScalar(varOutput.CompiledType))
                {
                    // Structured type with only 1 field, handle like scalar
                    tcOut = TypeClass.T_DWORD;
                }
                else if (varOutput.CompiledType.Class == TypeClass.T_AREF)
                {
                    tcOut = varOutput.CompiledType.BaseType.Class;
                }
                else
                {
                    tcOut = varOutput.CompiledType.Class;
                }

                if (!Adapter.IsScalar(tcOut))
                {
                    AppendError("Structured return value not allowed in external function calls");
                    tcOut = TypeClass.T_DWORD;
                }
            }

            return tcOut;
        }

        /// <summary>
        /// Evaluates a real argument into its FPU parameter register. A single register is given as
        /// the NextRegister hint; a pair cannot be hinted, so both halves are marked used to keep
        /// the evaluation from allocating them. If the value lands elsewhere, it is moved over and
        /// its register freed.
        /// </summary>
        private void PassParameterViaFPURegister(TypeClass tcParam, IRegister regParam, IAssignmentExpression assign)
        {
            if (regParam == null)
            {
                Assert(false, "invalid parameter register");
                return;
            }
            Assert(Adapter.IsReal(tcParam), "invalid parameter type");
            if (regParam.PartnerReg == null)
            {
                NextRegister = regParam; // hint : this is how we set a special register for an expression
            }
            else
            {
                NextRegister = null;
                regParam.Use();
                regParam.PartnerReg.Use();
            }
            IRegister regInput = InvokeGenerateRValue(assign);
            if (regParam != regInput)
            {
                if (regParam.PartnerReg != null)
                {
                    Assert(regInput.PartnerReg != null, "Invalid register usage in native external call");
                }

                CodeMove(regInput, regParam);
                FreeRegister(regInput);
            }
            NextRegister = null; // restore to default behaviour
        }

        /// <summary>
        /// Evaluates one non-FPU argument, places it and returns the updated stack offset. With a
        /// register there are three cases: a 64-bit value given only register 3, a single register
        /// passed as the NextRegister hint, or a pair marked used in advance.
        /// </summary>
        private int PassParameterViaGPRegisterOrStack(TypeClass tcParam, IRegister RegParam, IAssignmentExpression assign, int nStackOffset)
        {
            bool bFakeRegisterAssigned = false;
            if (RegParam != null)
            {
                if (Adapter.IsLType(tcParam) && RegParam.PartnerReg == null)
                {
                    // 64-bit value split between register 3 and the stack. Register 3 is reserved
                    // so the evaluation goes elsewhere. Later its low word is moved in and the
                    // partner word is stored at the current stack offset.
                    bFakeRegisterAssigned = true;
                    NextRegister = null;
                    RegParam.Use(); // hack for 32 bit fake register
                }
                else if (RegParam.PartnerReg == null)
                {
                    NextRegister = RegParam; // hint : this is how we set a special register for an expression
                }
                else
                {
                    NextRegister = null;
                    RegParam.Use();
                    RegParam.PartnerReg.Use();
                }
            }

            IRegister regInput = InvokeGenerateRValue(assign);
            if (RegParam != null)
            {
                // The value is not in the target register and must be copied. A real handled by
                // the FPU sits in an FPU register, but these parameters are passed in general
                // registers, so it is moved across banks.
                if (RegParam != regInput || RegParam.PartnerReg != regInput.PartnerReg)
                { // Generated code is not into target register

                	// Scalar parameter are promoted to int (DWord), but floats are an exception
                	bool bFloatScalar = Adapter.IsReal(tcParam) && bFPU(tcParam);
                
                    if (bFakeRegisterAssigned)
                    {
                        Assert(RegParam.Usage == 1, "Invalid register usage");
                        IRegister regInputPartner = regInput.PartnerReg;
                        // regInput and its partner are still read by the move and store below
                        // after being freed.
                        FreeRegister(regInput);

                        if (bFloatScalar)
                        {
                            CodeMoveFPUToGPR(regInput, RegParam);
                            CodeStore(TypeClass.T_REAL, R_SP, null, nStackOffset, regInputPartner);
                        }
                        else
                        {
                            CodeMove(regInput, RegParam);
                            CodeStore(TypeClass.T_DWORD, R_SP, null, nStackOffset, regInputPartner);
                        }
                        // The high word took one stack slot, so offset 0 becomes 4.
                        nStackOffset += sizeof(int);
                    }
                    else
                    { // Copy into GP register for ABI compatibility
                        // Registers already reserved before evaluation are not marked used a
                        // second time.
                        if (RegParam.Usage == 0)
                        {
                            RegParam.Use();
                        }
                        if (RegParam.PartnerReg != null)
                        {
                            if (RegParam.PartnerReg.Usage == 0)
                            {
                                RegParam.PartnerReg.Use();
                            }
                            Assert(regInput.PartnerReg != null, "Invalid register usage");
                        }

                        if (bFloatScalar)
                        {
                            CodeMoveFPR_to_GPR(regInput, RegParam);
                        }
                        else
                        {
                            CodeMove(regInput, RegParam);
                        }

                        FreeRegister(regInput);
                    }
                }
                else
                {
                    // sanity check
                    Assert(RegParam.Usage == 1, "Invalid register usage");
                    if (regInput.PartnerReg != null)
                    {
                        Assert(RegParam.PartnerReg == regInput.PartnerReg && RegParam.PartnerReg.Usage == 1, "Invalid register usage");
                    }
                }
            }
            else
            { // store parameter on Stack:
                // Under Clang a 64-bit value is aligned to 8, e.g. offset 4 becomes 8 and the next
                // offset is 16. All other values are stored as DWORD in a 4-byte slot.
                if (Clang)
                {
                    // Clang, all 64 bit types need alignment of 8 on stack
                    if (Adapter.IsLType(tcParam))
                    {
                        nStackOffset = Align(nStackOffset, sizeof(Int64));
                    }
                    // else, all other types are stored as DWORD with alignment of 4
                    else
                    {
                        tcParam = TypeClass.T_DWORD;
                    }                    
                }

                // Stores at the current offset and advances 4 bytes, or 8 for 64-bit types;
                // without Clang there is no extra alignment.
                CodeStore(tcParam, R_SP, null, nStackOffset, regInput);
                nStackOffset += sizeof(int);
                if (Adapter.IsLType(tcParam))
                {
                    nStackOffset += sizeof(int);
                }

                FreeRegister(regInput);
            }

            NextRegister = null; // restore to default behaviour

            return nStackOffset;
        }

        /// <summary>
        /// Inline structs are accepted only as interface unions and are passed as one DWORD; other
        /// types pass through unchanged.
        /// </summary>
        private TypeClass CheckInputType(TypeClass tcParam, IAssignmentExpression assign)
        {
            if (tcParam == TypeClass.T_INLINE_STRUCT)
            {
                Assert(IsInterfaceUnion(assign.Type as IUserdefType), "Structured value types not allowed in external function calls");
                tcParam = TypeClass.T_DWORD;
            }
            return tcParam;
        }
    }
}
