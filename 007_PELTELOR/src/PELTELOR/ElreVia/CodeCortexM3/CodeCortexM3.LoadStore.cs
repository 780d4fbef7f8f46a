using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.DeviceRepository;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeCortexM3
{
    public partial class CodeCortexM3 : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, ICodeRelocater2, ICodeRelocater, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd,
        IRiscBackEndMisalignedAccess, IAtomicLoadStore64BackEnd, ITryCatchBackEnd

    {
        #region Memory Ops
        /// <summary>
        /// Loads a tc value from RegBase + RegIndex*nScale + nOffset into RegDest. On the indexed
        /// routes RegIndex is the destination of the scaling and adding steps, passed by ref, so
        /// later steps read the adjusted index and not the one the caller passed.
        /// </summary>
        public void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale = 1)
        {
            // The byte size drives the choice between the paired 8-byte path and the
            // single-register forms, so an unsupported size must be caught here by the assert.
            int nSize = Adapter.GetTypeSize(tc);

            Assert(CheckTypeSize(nSize), "Invalid type size");

            if (RegIndex != null)
            {
                // Maps the scale to 1, 2 or 3 for 2, 4 or 8, the same mapping CodeLoadAddress uses
                // as LSL amounts. A scale of 1 or less stays 0, and an unknown scale asserts and
                // also leaves 0.
                uint ldrFlags = 0;
                if (nScale > 1)
                {
                    switch (nScale)
                    {
                        case 2:
                            ldrFlags = 1;
                            break;
                        case 4:
                            ldrFlags = 2;
                            break;
                        case 8:
                            ldrFlags = 3;
                            break;
                        default:
                            Assert(false, "Unknown scale");
                            break;
                    }
                }
                // FPU route: RegIndex is turned into the full base-plus-index address, because the
                // FPU transfer built by GetFPULoadStore takes one address register plus a
                // displacement.
                if (Adapter.IsReal(tc) && bFPU(tc))	//VFP
                {
                    if (ldrFlags != 0)
                    {
                        CodeOperatorConst(Operator.bemul, TypeClass.DINT, RegIndex, ldrFlags, ref RegIndex, false); //BEMUL.D
                    }
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, RegIndex, ref RegIndex); //BEADD.D
                    // When FitsInPCOffset rejects the displacement, it is loaded into a scratch
                    // register and added to the address, and nOffset becomes 0 so that the FPU
                    // instruction carries no displacement.
                    if (!FitsInPCOffset(nOffset, true))
                    {
                        IRegister LoadReg = AllocateRegister(TypeClass.DINT);
                        CodeLoadConstant((uint)nOffset, LoadReg);
                        CodeOperator(Operator.beadd, TypeClass.DINT, LoadReg, RegIndex, ref RegIndex);
                        FreeRegister(LoadReg);
                        nOffset = 0;
                    }
                    var j = GetFPULoadStore(true, tc, RegIndex, nOffset, RegDest);
                    AppendInstruction(j, false);
                }
                else
                {
                    // CodeLoadRegisterRegister takes no offset, so a nonzero offset is folded into
                    // the index first. The index is scaled before the add so that the offset is
                    // not scaled as well.
                    if (nOffset != 0)
                    {
                        if (ldrFlags != 0)
                        {
                            CodeOperatorConst(Operator.bemul, TypeClass.DINT, RegIndex, ldrFlags, ref RegIndex, false); //BEMUL.D
                            // The scale has already been applied to RegIndex, so clearing it keeps
                            // the register-register load and the 8-byte path from scaling a second
                            // time.
                            ldrFlags = 0;
                        }
                        // CodeOperatorConst returns false when it cannot emit the add with this
                        // constant. The offset is then loaded into a scratch register and added as
                        // a register operand.
                        if (!CodeOperatorConst(Operator.beadd, TypeClass.DINT, RegIndex, nOffset, ref RegIndex, false)) //BEADD.D
                        {
                            IRegister LoadReg = AllocateRegister(TypeClass.DINT);
                            CodeLoadConstant((long)nOffset, TypeClass.DINT, LoadReg);
                            CodeOperator(Operator.beadd, TypeClass.DINT, RegIndex, LoadReg, ref RegIndex);
                            FreeRegister(LoadReg);
                        }
                        nOffset = 0;
                    }
                    // CodeLoadMultiple takes a single address register, so for 8-byte values
                    // RegBase is added into RegIndex to give the complete address. ldrFlags can
                    // only be nonzero here when nOffset was 0.
                    if (nSize == 8)
                    {
                        if (ldrFlags != 0)
                        {
                            CodeOperatorConst(Operator.bemul, TypeClass.DINT, RegIndex, ldrFlags, ref RegIndex, false); //BEMUL.D
                        }
                        CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, RegIndex, ref RegIndex); //BEADD.D
                        CodeLoadMultiple(RegIndex, RegDest);
                    }
                    else
                        CodeLoadRegisterRegister(tc, RegBase, RegIndex, RegDest, ldrFlags);
                }
            }
            else if (Adapter.IsReal(tc) && bFPU(tc))    //VFP
            {
                // No index: the displacement is used as is when it fits, and otherwise the address
                // RegBase + nOffset is formed in a scratch register that is freed only after the
                // FPU instruction has been appended.
                if (!FitsInPCOffset(nOffset, true))
                {
                    IRegister LoadReg = AllocateRegister(TypeClass.DINT);
                    CodeLoadConstant((uint)nOffset, LoadReg);
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, LoadReg, ref LoadReg);
                    nOffset = 0;
                    uint j1 = GetFPULoadStore(true, tc, LoadReg, nOffset, RegDest);
                    AppendInstruction(j1, false);
                    FreeRegister(LoadReg);
                }
                else
                {
                    var j = GetFPULoadStore(true, tc, RegBase, nOffset, RegDest);
                    AppendInstruction(j, false);
                }
            }
            else
            {
                // 8-byte values without an index use CodeLoadMultiple, which has no offset
                // operand, so a nonzero offset is added to RegBase in TempReg first. RegBase
                // itself is left untouched.
                if (nSize == 8)
                {
                    if (nOffset != 0)
                    {
                        IRegister TempReg = AllocateRegister(TypeClass.DINT);
                        CodeLoadConstant((long)nOffset, TypeClass.DINT, TempReg);
                        CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, TempReg, ref TempReg);
                        CodeLoadMultiple(TempReg, RegDest);
                        FreeRegister(TempReg);
                    }
                    else
                    {
                        CodeLoadMultiple(RegBase, RegDest);
                    }
                }
                else
                {
                    // Sizes up to 4 bytes keep the offset inside the CodeLoadImmediate form.
                    CodeLoadImmediate(tc, RegBase, nOffset, RegDest);
                }
            }
        }

        /// <summary>
        /// Misaligned load. It hands over to CodeLoad when bVersionGreaterEqualV351000 is false or
        /// UnalignedMemoryAccessPossible(tcOrig) is true; otherwise it builds the value from
        /// single-byte loads.
        /// </summary>
        public void CodeLoadMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDestOrig, int nScale)
        {
            if (!bVersionGreaterEqualV351000 || UnalignedMemoryAccessPossible(tcOrig))
            {
                CodeLoad(tcOrig, RegBase, RegIndex, nOffset, RegDestOrig, nScale);
                return;
            }

            // The whole address, including index and scale, is computed once into
            // RegIndexMisaligned, so each byte load afterwards needs only a small constant offset
            // from it.
            IRegister RegIndexMisaligned = AllocateRegister(TypeClass.DINT);
            CodeLoadAddress(RegBase, RegIndex, nOffset, RegIndexMisaligned, nScale);

            IRegister RegDest = RegDestOrig;
            TypeClass tcDest = tcOrig;

            // FPU real values are first assembled in a general register of the same width (DWORD
            // for 4 bytes, LWORD for LREAL), because the byte-wise assembly asserts on a
            // non-general register.
            bool bReal = Adapter.IsReal(tcOrig) && bFPU(tcOrig);
            if (bReal)
            {
                // The instruction set has no direct load/store on FPU
                Assert(RegDest.Type == RegisterType.FPU, "Invalid register type");
                tcDest = TypeClass.DWORD;
                if (tcOrig == TypeClass.LREAL)
                {
                    tcDest = TypeClass.LWORD;
                }
                RegDest = AllocateRegister(tcDest);
            }

            // 64-bit values are read as two 32-bit halves. Without MotorolaByteOrder the low half
            // comes from offset 0 into RegDest and the high half from offset 4 into PartnerReg.
            // With it set, the low half goes into PartnerReg and the high half is read from offset
            // -4 into RegDest.
            if (Adapter.IsLType(tcDest))
            {
                IRegister RegDestLow = RegDest;
                IRegister RegDestHigh = RegDest.PartnerReg;
                if (MotorolaByteOrder)
                {
                    // The register contain the register low!!!
                    RegDestLow = RegDest.PartnerReg;
                    RegDestHigh = RegDest;
                }
                CodeLoadMisaligned32(TypeClass.DWORD, RegIndexMisaligned, 0, RegDestLow);
                int nOffsetHigh = 4;
                if (MotorolaByteOrder)
                {
                    nOffsetHigh = -4;
                }
                CodeLoadMisaligned32(TypeClass.DWORD, RegIndexMisaligned, nOffsetHigh, RegDestHigh);
            }
            else
            {
                CodeLoadMisaligned32(tcDest, RegIndexMisaligned, 0, RegDest);
            }

            // The assembled bits are moved into the caller's FPU register, and only then is the
            // staging register freed.
            if (bReal)
            {
                CodeMoveGPR_to_FPR(RegDest, RegDestOrig);
                FreeRegister(RegDest);
            }

            FreeRegister(RegIndexMisaligned);
        }

        // Efficient misaligned access: LDR and LDRH may generate unaligned memory accesses, and are idempotent in the presence of aborts
        private void CodeLoadMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegDest)
        {
            Assert(RegBase != RegDest, "Invalid misaligned load");          // Not supported (which registers are correct, if the adress is pointing to register 16 or on register 16?)
            Assert(RegDest.Type == RegisterType.Register, "Invalid register type");
            bool bSigned = Adapter.IsSigned(tc);

            // Builds RegDest from nSize single-byte loads: the first byte lands in RegDest
            // directly, and each further byte is loaded into RegTmp and merged in by one appended
            // instruction.
            int nSize = Adapter.GetTypeSize(tc);
            Assert(nSize > 0 && nSize <= 4, "Invalid misaligned load");

            // With MotorolaByteOrder the walk starts at the highest byte address and goes down.
            // For nSize 2 and nOffset 0 it reads offset 1 first, then offset 0.
            if (MotorolaByteOrder)
            {
                nOffset += nSize - 1;
            }
            IRegister RegTmp = AllocateRegister(TypeClass.DWORD);

            CodeLoad(TypeClass.BYTE, RegBase, null, nOffset, RegDest, -1);  // BYTE instead of USINT so that "sign extension" doesn't happen wrongly in LoadImmediate here (should always be zero, anyway)
            // For nSize 4 without MotorolaByteOrder the loop reads offsets 1, 2 and 3 and passes
            // 8, 16 and 24 as the immediate, so byte i is merged at bit 8*i.
            for (int i = 1; i < nSize; i++)
            {
                if (MotorolaByteOrder)
                {
                    nOffset--;
                }
                else
                {
                    nOffset++;
                }

                TypeClass tcLoad = TypeClass.BYTE;
                // Only the byte merged last, at bit 8*(nSize-1), is loaded as SINT for signed
                // types, so that byte alone supplies the sign of the result.
                if (bSigned && i == nSize - 1)  // last run
                {
                    // Make a signed load at the end.
                    tcLoad = TypeClass.SINT;
                }

                CodeLoad(tcLoad, RegBase, null, nOffset, RegTmp, -1);

                // The instruction word takes RegDest and RegTmp as source operands, writes back to
                // RegDest, and carries 8*i through SetImm5.
                uint d = 0xEA400000;
                SetRegN(ref d, RegDest);
                SetRegM(ref d, RegTmp);
                SetRegD(ref d, RegDest);
                SetImm5(ref d, (uint)(8 * i));
                AppendInstruction(d, false);
            }

            FreeRegister(RegTmp);
        }

        /// <summary>
        /// Misaligned store, the counterpart of CodeLoadMisaligned. It writes the value byte by
        /// byte to the address formed by CodeLoadAddress.
        /// </summary>
        public void CodeStoreMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrcOrig, int nScale)
        {
            // Uses the plain CodeStore whenever the unaligned path is not taken, under the same
            // condition as the load.
            if (!bVersionGreaterEqualV351000 || UnalignedMemoryAccessPossible(tcOrig))
            {
                CodeStore(tcOrig, RegBase, RegIndex, nOffset, RegSrcOrig, nScale);
                return;
            }

            IRegister RegIndexMisaligned = AllocateRegister(TypeClass.DINT);
            CodeLoadAddress(RegBase, RegIndex, nOffset, RegIndexMisaligned, nScale);

            IRegister RegSrc = RegSrcOrig;
            TypeClass tcSrc = tcOrig;

            // FPU values are copied into a general register of matching width first, because
            // CodeStoreMisaligned32 asserts that its source is a general register. The caller's
            // FPU register is only read.
            bool bReal = Adapter.IsReal(tcOrig) && bFPU(tcOrig);
            if (bReal)
            {
                // The instruction set has no direct load/store on FPU
                Assert(RegSrc.Type == RegisterType.FPU, "Invalid register type");
                tcSrc = TypeClass.DWORD;
                if (tcOrig == TypeClass.LREAL)
                {
                    tcSrc = TypeClass.LWORD;
                }
                RegSrc = AllocateRegister(tcSrc);
                CodeMoveFPR_to_GPR(RegSrcOrig, RegSrc);
            }

            // 64-bit sources are written as two 32-bit halves with the same register pairing and
            // offsets (4, or -4 under MotorolaByteOrder) as the misaligned load.
            if (Adapter.IsLType(tcSrc))
            {
                IRegister RegSrcLow = RegSrc;
                IRegister RegSrcHigh = RegSrc.PartnerReg;
                if (MotorolaByteOrder)
                {
                    // The register contain the register low!!!
                    RegSrcLow = RegSrc.PartnerReg;
                    RegSrcHigh = RegSrc;
                }
                CodeStoreMisaligned32(TypeClass.DWORD, RegIndexMisaligned, 0, RegSrcLow);
                int nOffsetHigh = 4;
                if (MotorolaByteOrder)
                {
                    nOffsetHigh = -4;
                }
                CodeStoreMisaligned32(TypeClass.DWORD, RegIndexMisaligned, nOffsetHigh, RegSrcHigh);
            }
            else
            {
                CodeStoreMisaligned32(tcSrc, RegIndexMisaligned, 0, RegSrc);
            }

            // Only the staging register allocated for the FPU case is freed; RegSrcOrig belongs to
            // the caller.
            if (bReal)
            {
                FreeRegister(RegSrc);
            }

            FreeRegister(RegIndexMisaligned);
        }

        // Efficient misaligned access: STR and STRH may generate unaligned memory accesses, and are idempotent in the presence of aborts
        private void CodeStoreMisaligned32(TypeClass tc, IRegister RegBase, int nOffset, IRegister RegSrc)
        {
            Assert(RegBase != RegSrc, "Invalid misaligned store");          // Not supported (which registers are correct, if the adress is pointing to register 16 or on register 16?)
            Assert(RegSrc.Type == RegisterType.Register, "Invalid register type");

            // Writes the nSize low bytes of RegSrc one at a time. The assert limits this to 1 to 4
            // bytes, so 64-bit values must arrive already split.
            int nSize = Adapter.GetTypeSize(tc);
            Assert(nSize > 0 && nSize <= 4, "Invalid misaligned load");

            // TempReg holds the working copy that gets rotated, so RegSrc keeps its value for the
            // caller.
            IRegister TempReg = AllocateRegister(TypeClass.DWORD);

            // With MotorolaByteOrder the first, lowest byte goes to the highest address and later
            // bytes go downward.
            if (MotorolaByteOrder)
            {
                nOffset += nSize - 1;
            }

            // Works on a copy so RegSrc keeps its value. The copy is rotated right by 8 (left by
            // 24) before each later store, bringing the next byte into bits 0..7.
            m_16Bit.CodeMove(RegSrc, TempReg);
            CodeStore(TypeClass.BYTE, RegBase, null, nOffset, TempReg, -1);
            // For nSize 4 without MotorolaByteOrder the stores go to offsets 0, 1, 2 and 3, with
            // three rotations between them. A 1-byte store performs no rotation.
            for (int i = 1; i < nSize; i++)
            {
                if (MotorolaByteOrder)
                {
                    nOffset--;
                }
                else
                {
                    nOffset++;
                }
                // If the rotation cannot be emitted, it asserts; the byte store after it is still
                // emitted.
                if (!CodeOperatorConst(Operator.scrol, TypeClass.DWORD, TempReg, 24L, ref TempReg, false)) //SROL.D
                {
                    Assert(false, "Invalid operator");
                }
                CodeStore(TypeClass.BYTE, RegBase, null, nOffset, TempReg, -1);
            }

            FreeRegister(TempReg);
        }

        /// <summary>
        /// Emits a single 64-bit paired load and returns the register pair holding the result. It
        /// returns null with bLoaded false when _bAtomicReadWrite64 is off or the type is not
        /// handled, and the caller must then load by other means.
        /// </summary>
        public IRegister CodeLoadAbsoluteAtomic64(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, int nScale, out bool bLoaded)
        {
            bLoaded = false;
            if (!_bAtomicReadWrite64)
            {
                return null;
            }
            // Handles 64-bit integer types always, and LREAL only when bFPU(LREAL) is false. Any
            // other type falls through to the null return.
            if (Adapter.IsLInteger(tc) || ((tc == TypeClass.LREAL) && !bFPU(TypeClass.LREAL)))	// only read 64 bit on FPU, when there is no cpu support
            {
                int nSize = Adapter.GetTypeSize(tc);

                Assert(CheckTypeSize(nSize), "Invalid type size");

                // Index scaling uses the same 2, 4, 8 to 1, 2, 3 mapping as CodeLoad. The bemul
                // result replaces RegIndex through ref.
                uint ldrFlags = 0;
                if (RegIndex != null && nScale > 1)
                {
                    switch (nScale)
                    {
                        case 2:
                            ldrFlags = 1;
                            break;
                        case 4:
                            ldrFlags = 2;
                            break;
                        case 8:
                            ldrFlags = 3;
                            break;
                        default:
                            Assert(false, "Unknown scale");
                            break;
                    }
                }
                if (ldrFlags != 0)
                {
                    CodeOperatorConst(Operator.bemul, TypeClass.DINT, RegIndex, ldrFlags, ref RegIndex, false); //BEMUL.D
                }


                // load into given register
                IRegister LdrdReg = AllocateRegister(TypeClass.LWORD);

                // only add bytes if necessary
                IRegister InternalTargetBase = null;
                // The paired instruction takes only a base register, so a scratch address register
                // is allocated only when there is an offset or an index to add.
                if ((nOffset != 0) || (RegIndex != null))
                    InternalTargetBase = AllocateRegister(TypeClass.DWORD);
                // The offset is added first, then the index, and both results go into
                // InternalTargetBase. With no offset, the index add reads the caller's RegBase
                // directly.
                if (nOffset != 0)
                {
                    CodeLoadConstant((long)nOffset, TypeClass.DINT, InternalTargetBase);
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, InternalTargetBase, ref InternalTargetBase);
                    RegBase = InternalTargetBase;
                }
                if (RegIndex != null)
                {
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, RegIndex, ref InternalTargetBase);
                    RegBase = InternalTargetBase;
                }

                // LDRD RegDest0, RegDest1, [RegBase (use reg. ptr in sw?)]
                uint inst = 0xE9500000;
                // LdrdReg receives the low-order register slot and its PartnerReg the other one.
                // The pair is not freed here, so the caller owns the returned register.
                SetRegN(ref inst, RegBase);
                SetRegT(ref inst, LdrdReg);             // In an MSB-first system, RegT contains the Low part. If storage in the registers is not correct anymore, it is necessary to switch here!
                SetRegD(ref inst, LdrdReg.PartnerReg);
                AppendInstruction(inst, false);

                // release resources
                if (InternalTargetBase != null)
                    FreeRegister(InternalTargetBase);

                // bLoaded is set to true only after the instruction has been appended, on this
                // single successful path.
                bLoaded = true;
                return LdrdReg;
            }
            return null;
        }

        /// <summary>
        /// Emits a single 64-bit paired store from RegSrc and its PartnerReg. It returns false,
        /// emitting nothing, when _bAtomicReadWrite64 is off or the type is not handled.
        /// </summary>
        public bool CodeStoreAbsoluteAtomic64(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, int nScale, IRegister RegSrc)
        {
            if (!_bAtomicReadWrite64)
            {
                return false;
            }
            // Accepts the same types as CodeLoadAbsoluteAtomic64: 64-bit integers, and LREAL only
            // without FPU support.
            if (Adapter.IsLInteger(tc) || ((tc == TypeClass.LREAL) && !bFPU(TypeClass.LREAL)))	// only write 64 bit on FPU, when there is no cpu support
            {
                int nSize = Adapter.GetTypeSize(tc);

                Assert(CheckTypeSize(nSize), "Invalid type size");

                uint ldrFlags = 0;
                if (RegIndex != null && nScale > 1)
                {
                    switch (nScale)
                    {
                        case 2:
                            ldrFlags = 1;
                            break;
                        case 4:
                            ldrFlags = 2;
                            break;
                        case 8:
                            ldrFlags = 3;
                            break;
                        default:
                            Assert(false, "Unknown scale");
                            break;
                    }
                }
                if (ldrFlags != 0)
                {
                    CodeOperatorConst(Operator.bemul, TypeClass.DINT, RegIndex, ldrFlags, ref RegIndex, false); //BEMUL.D
                }


                // only add bytes if necessary
                IRegister InternalTargetBase = null;
                // The address is built the same way as in the atomic load: offset first, then
                // index, in one scratch register that is freed after the store.
                if ((nOffset != 0) || (RegIndex != null))
                    InternalTargetBase = AllocateRegister(TypeClass.DWORD);
                if (nOffset != 0)
                {
                    CodeLoadConstant((long)nOffset, TypeClass.DINT, InternalTargetBase);
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, InternalTargetBase, ref InternalTargetBase);
                    RegBase = InternalTargetBase;
                }
                if (RegIndex != null)
                {
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, RegIndex, ref InternalTargetBase);
                    RegBase = InternalTargetBase;
                }

                // STRD RegSrc0, RegSrc1, [RegBase]
                uint inst = 0xE9400000;
                // RegSrc fills the low-order register slot and RegSrc.PartnerReg the other one,
                // matching the register layout the atomic load produces.
                SetRegN(ref inst, RegBase);
                SetRegT(ref inst, RegSrc);             // In an MSB-first system, RegT contains the Low part. If storage in the registers is not correct anymore, it is necessary to switch here!
                SetRegD(ref inst, RegSrc.PartnerReg);
                AppendInstruction(inst, false);

                // release resources
                if (InternalTargetBase != null)
                    FreeRegister(InternalTargetBase);

                // True tells the caller that the store has been emitted and no fallback is needed.
                return true;
            }
            return false;
        }


        /// <summary>
        /// Stores RegSrc of type tc at RegBase + RegIndex*nScale + nOffset. It takes the same three
        /// routes as CodeLoad, with the same in-place use of RegIndex for address arithmetic.
        /// </summary>
        public void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale = 1)
        {
            int nSize = Adapter.GetTypeSize(tc);

            Assert(CheckTypeSize(nSize), "Invalid type size");

            if (RegIndex != null)
            {
                // Same scale mapping as CodeLoad; an unknown scale asserts and leaves the index
                // unscaled.
                uint strFlags = 0;
                if (nScale > 1)
                {
                    switch (nScale)
                    {
                        case 2:
                            strFlags = 1;
                            break;
                        case 4:
                            strFlags = 2;
                            break;
                        case 8:
                            strFlags = 3;
                            break;
                        default:
                            Assert(false, "Unknown scale");
                            break;
                    }
                }

                // FPU route: RegIndex becomes the complete base-plus-index address. An offset that
                // FitsInPCOffset rejects is added through a scratch register and then zeroed.
                if (Adapter.IsReal(tc) && bFPU(tc))	//VFP
                {
                    if (strFlags != 0)
                    {
                        CodeOperatorConst(Operator.bemul, TypeClass.DINT, RegIndex, strFlags, ref RegIndex, false); //BEMUL.D
                    }
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, RegIndex, ref RegIndex); //BEADD.D
                    if (!FitsInPCOffset(nOffset, true))
                    {
                        IRegister StoreReg = AllocateRegister(TypeClass.DINT);
                        CodeLoadConstant((uint)nOffset, StoreReg);
                        CodeOperator(Operator.beadd, TypeClass.DINT, StoreReg, RegIndex, ref RegIndex);
                        FreeRegister(StoreReg);
                        nOffset = 0;
                    }
                    var j = GetFPULoadStore(false, tc, RegIndex, nOffset, RegSrc);
                    AppendInstruction(j, false);
                }
                else
                {
                    // The offset is folded into the scaled index, and strFlags is cleared so that
                    // CodeStoreRegisterRegister and the 8-byte path do not scale again.
                    if (nOffset != 0)
                    {
                        if (strFlags != 0)
                        {
                            CodeOperatorConst(Operator.bemul, TypeClass.DINT, RegIndex, strFlags, ref RegIndex, false); //BEMUL.D
                            strFlags = 0;
                        }

                        if (!CodeOperatorConst(Operator.beadd, TypeClass.DINT, RegIndex, nOffset, ref RegIndex, false)) //BEADD.D
                        {
                            IRegister StoreReg = AllocateRegister(TypeClass.DINT);
                            CodeLoadConstant((long)nOffset, TypeClass.DINT, StoreReg);
                            CodeOperator(Operator.beadd, TypeClass.DINT, RegIndex, StoreReg, ref RegIndex);
                            FreeRegister(StoreReg);
                        }
                        nOffset = 0;
                    }
                    // 8-byte stores need the full address in one register, because
                    // CodeStoreMultiple takes no offset or index.
                    if (nSize == 8)
                    {
                        if (strFlags != 0)
                        {
                            CodeOperatorConst(Operator.bemul, TypeClass.DINT, RegIndex, strFlags, ref RegIndex, false); //BEMUL.D
                        }
                        CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, RegIndex, ref RegIndex); //BEADD.D
                        CodeStoreMultiple(RegIndex, RegSrc);
                    }
                    else
                        CodeStoreRegisterRegister(tc, RegBase, RegIndex, RegSrc, strFlags);
                }
            }
            else if (Adapter.IsReal(tc) && bFPU(tc))    //VFP
            {
                // No index: the FPU store uses the displacement directly when it fits, and
                // otherwise a scratch register holding RegBase + nOffset.
                if (!FitsInPCOffset(nOffset, true))
                {
                    IRegister StoreReg = AllocateRegister(TypeClass.DINT);
                    CodeLoadConstant((uint)nOffset, StoreReg);
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, StoreReg, ref StoreReg);
                    nOffset = 0;
                    uint j1 = GetFPULoadStore(false, tc, StoreReg, nOffset, RegSrc);
                    AppendInstruction(j1, false);
                    FreeRegister(StoreReg);
                }
                else
                {
                    var j = GetFPULoadStore(false, tc, RegBase, nOffset, RegSrc);
                    AppendInstruction(j, false);
                }
            }	//VFP
            else
            {
                // An 8-byte store with a nonzero offset forms the address in TempReg, leaving
                // RegBase unchanged for the caller.
                if (nSize == 8)
                {
                    if (nOffset != 0)
                    {
                        IRegister TempReg = AllocateRegister(TypeClass.DINT);
                        CodeLoadConstant((long)nOffset, TypeClass.DINT, TempReg);
                        CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, TempReg, ref TempReg);
                        CodeStoreMultiple(TempReg, RegSrc);
                        FreeRegister(TempReg);
                    }
                    else
                    {
                        CodeStoreMultiple(RegBase, RegSrc);
                    }
                }
                else
                {
                    // Sizes up to 4 bytes use the immediate-offset store form with nOffset
                    // unchanged.
                    CodeStoreImmediate(tc, RegBase, nOffset, RegSrc);
                }
            }
        }

        /// <summary>
        /// Writes RegBase + nOffset + RegIndex*nScale into RegDest. For example, base 0x100, offset
        /// 8, index 3 and scale 4 give 0x108 + 12 = 0x114.
        /// </summary>
        public void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale = 1)
        {
            if (nOffset != 0)
            {
                // If the constant cannot be added directly, it is loaded into a scratch register
                // first. A zero offset becomes a plain move, so RegDest always starts out holding
                // the base.
                if (!CodeOperatorConst(Operator.beadd, TypeClass.DINT, RegBase, nOffset, ref RegDest, false))
                {
                    IRegister TempReg = AllocateRegister(TypeClass.DINT);
                    CodeLoadConstant((long)nOffset, TypeClass.DINT, TempReg);
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegBase, TempReg, ref RegDest);
                    FreeRegister(TempReg);
                }
            }
            else
            {
                CodeMove(RegBase, RegDest);
            }
            if (RegIndex != null)
            {
                // Scales 2, 4 and 8 are folded into the add as a left shift of 1, 2 or 3 in a
                // single instruction. An unknown scale asserts and shifts by 0.
                if (nScale > 1)
                {
                    // ADD Rd, Ra, Rb, shift(0) ; is available in ARM and Thumb-2
                    int orShift = 0;
                    switch (nScale)
                    {
                        case 2:
                            orShift = 1; // = "*2"
                            break;
                        case 4:
                            orShift = 2; // = "*4"
                            break;
                        case 8:
                            orShift = 3; // = "*8"
                            break;
                        default:
                            Assert(false, "Unknown scale");
                            break;
                    }
                    // "ADDEXT"
                    uint inst = 0xeb000000;
                    // RegDest is both the first operand and the destination, and RegIndex is the
                    // shifted operand, so RegDest = RegDest + (RegIndex << orShift).
                    SetRegN(ref inst, RegDest);
                    SetRegM(ref inst, RegIndex);
                    SetRegD(ref inst, RegDest);
                    SetShift(ref inst, ShiftType.LSL, orShift);
                    AppendInstruction(inst, false);
                }
                else
                {
                    // A scale of 1 or less adds the index unscaled.
                    CodeOperator(Operator.beadd, TypeClass.DINT, RegDest, RegIndex, ref RegDest);
                }
            }
        }

        /// <summary>
        /// Emits bit-field inserts from Reg into RegDest for the size code nSize, which the assert
        /// limits to 0, 1 or 2.
        /// </summary>
        public void CodeMaskRegister(IRegister Reg, IRegister RegDest, int nSize)
        {
            Assert(nSize == 0 || nSize == 1 || nSize == 2, "Invalid type size");

            // Sizes 0 and 1 get an extra insert with 8u, 8u before the 16u, 16u insert.
            if (nSize == 0 || nSize == 1)
            {
                CodeBitFieldInsert(Reg, RegDest, 8u, 8u);
            }
            // Every accepted size ends with the 16u, 16u insert, so size 2 emits only this one.
            CodeBitFieldInsert(Reg, RegDest, 16u, 16u);
        }
        #endregion
    }
}
