/*
 * Emits target code for variable reads, writes, conditional set/reset, bit access, constant loads
 * and call-instance values, with a RISC back end doing the instruction work. Each generator
 * receives or leaves its value in TopOfStack.Register. Absolute and frame-relative accessors share
 * a fixed sequence: HandleIndexPreLoad, then the access-mode branch, then HandleIndexPostLoad.
 * Compiler-version checks and optional back-end interfaces pick between code paths, such as
 * misaligned access, atomic 64-bit access, string byte arrays and memory bit access.
 * GenerateBitAccess drives the variable accessors through Adapter.Generate, wrapped in
 * PushAttributes and PopAttributes.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
    public partial class RiscFrontEnd
        : ICPPCompatibleCodegenerator,
          ISubroutineCodegenerator
    {
        /// <summary>
        /// Loads a literal into TopOfStack.Register, sized by the variable's type class. A register
        /// already on the top of stack is reused rather than replaced.
        /// </summary>
        public void GenerateVarConstant(IVariableExpression varexp, ILiteralValue literal)
        {
            TypeClass variableTypeClass = ((IType)varexp.Type).Class;
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
            {
                // deref variable type 
                variableTypeClass = ((IType)varexp.Type.DeRefType).Class;
            }
            // A register is allocated only when none is present, so a caller that pre-assigned the
            // target register keeps it.
            if (TopOfStack.Register == null)
                TopOfStack.Register = BackEnd.AllocateRegister(variableTypeClass);
            if (literal.KindOf == KindOfLiteral.KindOf_StringLit)
            {
                // The byte-array path needs all three conditions: version 3.4.5 or later, an
                // ICodeAdapter5 adapter and an IRiscBackEnd5 back end. If any one fails, the
                // string goes to the plain CodeLoadConstant overload instead.
                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5) && m_codeadapter is ICodeAdapter5 && BackEnd is IRiscBackEnd5)
                {
                    IRiscBackEnd5 riscBackEnd5 = BackEnd as IRiscBackEnd5;
                    // The adapter encodes the string with the target byte order and the back end's
                    // alignment for string constants. Both the text and these bytes are then
                    // handed to the back end.
                    byte[] stringBytes =
                        (m_codeadapter as ICodeAdapter5).GetStringBytes(literal.String, variableTypeClass,
                            MotorolaByteOrder, riscBackEnd5.StringConstantAlignment);
                    riscBackEnd5.CodeLoadStringByteArray(literal.String, stringBytes, variableTypeClass, TopOfStack.Register);
                }
                else
                    BackEnd.CodeLoadConstant(literal.String, variableTypeClass, TopOfStack.Register);
            }
            else
            {
                // Non-string literals are packed into the shared m_Int64Union field, and its
                // m_long view is loaded. The field is overwritten on every call, so its value is
                // only meaningful right after this line.
                GetLiteral(literal, variableTypeClass, ref m_Int64Union);
                BackEnd.CodeLoadConstant(m_Int64Union.m_long, variableTypeClass, TopOfStack.Register);
            }
        }

        /// <summary>
        /// Passes null for both the variable expression and the index info. The atomic 64-bit paths
        /// need a non-null variable, so they are skipped, and the access uses no index register.
        /// </summary>
        public void GenerateDirectAddress(IAddressExpression addr, int iArea, int nAddress, ICompiledType ctype, int nTypeSize, IAccessMode am)
        {
            GenerateVarAbsolut(null, iArea, nAddress, null, ctype, nTypeSize, am);
        }

        /// <summary>
        /// Same as GenerateVarAbsolut, but misaligned code is requested for indexed accesses.
        /// </summary>
        public void GenerateVarAbsolutMisaligned(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
        {
            GenerateVarAbsolut(varexp, iArea, nAddress, indexinfo, ctype, nTypeSize, am, true);
        }

        /// <summary>
        /// Default entry point, with misaligned code not requested for indexed accesses.
        /// </summary>
        public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am)
        {
            GenerateVarAbsolut(varexp, iArea, nAddress, indexinfo, ctype, nTypeSize, am, false);
        }

        /// <summary>
        /// Accesses a variable at a global address given by area and address. The base pointer and
        /// offset come from the back end, and the operation is chosen by the first matching
        /// access-mode flag: READ, then WRITE, then SET/RESET.
        /// </summary>
        public void GenerateVarAbsolut(IVariableExpression varexp, int iArea, int nAddress, IIndexInfo indexinfo, ICompiledType ctype, int nTypeSize, IAccessMode am, bool bMisalignedParam)
        {
            IRegister indexReg;
            int indexMul;
            // Supplies the index register and scale factor used by every load and store below. The
            // matching HandleIndexPostLoad at the end must run with the same indexReg.
            HandleIndexPreLoad(indexinfo, am, out indexReg, out indexMul);

            int regPointerOffset = 0;
            IRegister regPointer = null;
            bool emitMisalignedCode = false;
            IRiscBackEndMisalignedAccess riscBackEndMisalignedAccess = null;
            TypeClass tc = ((IType)ctype).Class;
            if (am.GetAccessMode(AccessModeFlags.AMF_ADDRESS) && CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0)
                && tc == TypeClass.ARRAY)
            {
                tc = ((IType)ctype.BaseType).Class;
            }
            // A back end with misaligned-access support decides, per type class and address,
            // whether misaligned code is needed. Only in this branch can emitMisalignedCode become
            // true, so riscBackEndMisalignedAccess is non-null whenever that flag is set.
            if (BackEnd is IRiscBackEndMisalignedAccess)
            {
                riscBackEndMisalignedAccess = BackEnd as IRiscBackEndMisalignedAccess;
                regPointer = riscBackEndMisalignedAccess.GetGlobalDataPointer(tc, nAddress, iArea, out regPointerOffset, out emitMisalignedCode);
                
                if (indexinfo != null && indexinfo.IndexExpression != null)
                {
                    // indexed access: misaligned code only if requested by the caller
                    emitMisalignedCode = bMisalignedParam;
                }
            }
            else
            {
                // Fallback order: the type-aware IRiscBackEnd3 lookup first, then the base lookup,
                // which sees only the address and area.
                IRiscBackEnd3 riscBackEnd3 = BackEnd as IRiscBackEnd3;
                if (riscBackEnd3 != null)
                {
                    regPointer = riscBackEnd3.GetGlobalDataPointer(tc, nAddress, iArea, out regPointerOffset);
                }
                else
                    regPointer = BackEnd.GetGlobalDataPointer(nAddress, iArea, out regPointerOffset);
            }
            
            if (am.GetAccessMode(AccessModeFlags.AMF_READ))   // load
            {
                if (am.GetAccessMode(AccessModeFlags.AMF_ADDRESS))
                {
                    // The address is formed from base pointer, index register times indexMul, and
                    // offset, into a fresh ARRAY-class register that becomes the new top of stack.
                    TopOfStack.Register = BackEnd.AllocateRegister(TypeClass.ARRAY);
                    BackEnd.CodeLoadAddress(regPointer, indexReg, regPointerOffset, TopOfStack.Register, indexMul);

                    // For an unindexed string address, the absolute address is recorded as the
                    // top-of-stack alignment. A later consumer can then derive the alignment from
                    // it.
                    if (Adapter.IsString(tc) && indexReg == null)
                    {
                        TopOfStack.Alignment = nAddress;
                    }
                }
                else
                {
                    bool bLoaded = false;
                    // The atomic 64-bit load is tried only with a variable expression, version
                    // 3.5.7 or later, and an IAtomicLoadStore64BackEnd. Otherwise bLoaded stays
                    // false and the normal load runs.
                    if (varexp != null && CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7) && BackEnd is IAtomicLoadStore64BackEnd)
                    {
                        IVariable v = varexp.GetVariable(Scope);
                        if (Adapter.IsLType(((IType)ctype).Class))
                        {
                            // Versions from 3.5.11 up to but excluding 3.5.12 take the atomic path
                            // unconditionally. From 3.5.12 on it is taken for accesses not marked
                            // misaligned, and a variable with the "atomic-read-write" attribute
                            // takes it under any version that reaches here.
                            if ((CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11)
                                    && !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12))
                                || ((CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12) && !emitMisalignedCode) || v.HasAttribute("atomic-read-write")))
                            {
                                // The back end may decline through bLoaded. The returned register
                                // is used only when bLoaded is true; otherwise the ordinary load
                                // below produces the value.
                                IRegister tos = (BackEnd as IAtomicLoadStore64BackEnd).CodeLoadAbsoluteAtomic64(((IType)ctype).Class, regPointer, indexReg, regPointerOffset, indexMul, out bLoaded);
                                if (bLoaded)
                                    TopOfStack.Register = tos;
                            }
                        }
                    }

                    if (!bLoaded)
                    {
                        if (((IType)ctype).Class == TypeClass.VECTOR)
                        {
                            IRegister tos = null;
                            IVectorType vtype = (IVectorType)ctype;
                            bool bExplicitCount;
                            // For vectors the back end allocates the result register through the
                            // ref argument, so no AllocateRegister call precedes it.
                            VectorBackEnd.CodeLoadVec(vtype.Base.Class, vtype.DimensionInt(Scope, out bExplicitCount), true, regPointer, indexReg, regPointerOffset, indexMul, ref tos);
                            TopOfStack.Register = tos;
                        }
                        else
                        {
                            // Scalar load into a new register of the variable's type class. The
                            // misaligned variant is used only when the back-end lookup or the
                            // caller asked for it.
                            TopOfStack.Register = BackEnd.AllocateRegister(((IType)ctype).Class);
                            if (emitMisalignedCode)
                                riscBackEndMisalignedAccess.CodeLoadMisaligned(((IType) ctype).Class, regPointer, indexReg,
                                    regPointerOffset, TopOfStack.Register, indexMul);
                            else
                                BackEnd.CodeLoad(((IType) ctype).Class, regPointer, indexReg, regPointerOffset,
                                    TopOfStack.Register, indexMul);
                        }
                    }
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.AMF_WRITE))   // store
            {
                bool bStored = false;
                // Store path mirrors the load path with the same atomic preconditions. The value
                // to store is the existing top-of-stack register, which this method does not free.
                if (varexp != null && CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7) && BackEnd is IAtomicLoadStore64BackEnd)
                {
                    IVariable v = varexp.GetVariable(Scope);
                    if (Adapter.IsLType(((IType)ctype).Class))
                    {
                        if ((CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11)
                                && !CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12))
                            || ((CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12) && !emitMisalignedCode) || v.HasAttribute("atomic-read-write")))
                        {
                            // A false result means the back end did not emit an atomic store, and
                            // control falls through to the regular store.
                            bStored = (BackEnd as IAtomicLoadStore64BackEnd).CodeStoreAbsoluteAtomic64(((IType)ctype).Class, regPointer, indexReg, regPointerOffset, indexMul, TopOfStack.Register);
                        }
                    }
                }
                if (!bStored)
                {
                    if (((IType)ctype).Class == TypeClass.VECTOR)
                    {
                        IVectorType vtype = (IVectorType)ctype;
                        bool bExplicitCount;
                        // Vector stores bypass the misaligned check entirely.
                        VectorBackEnd.CodeStoreVec(vtype.Base.Class, vtype.DimensionInt(Scope, out bExplicitCount), true, regPointer, indexReg, regPointerOffset, indexMul, TopOfStack.Register);
                    }
                    else
                    {
                        if (emitMisalignedCode)
                            riscBackEndMisalignedAccess.CodeStoreMisaligned(((IType)ctype).Class, regPointer, indexReg, regPointerOffset, TopOfStack.Register, indexMul);
                        else
                            BackEnd.CodeStore(((IType)ctype).Class, regPointer, indexReg, regPointerOffset, TopOfStack.Register, indexMul);
                    }
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.AMF_SET) || am.GetAccessMode(AccessModeFlags.AMF_RESET))   // SET RESET
            {
                // SET/RESET is conditional. The jump skips to the end label when the top-of-stack
                // value equals zero, so the variable is written only for a non-zero condition.
                string szEnd = Adapter.MakeUniqueLabel("SETRESET_END");
                GenerateJump(Operator.EQUAL, ((IType)ctype).Class, TopOfStack.Register, (long)0, szEnd);
                // SET writes the condition register itself. It holds a non-zero value at this
                // point, since the jump above skips zero.
                if (am.GetAccessMode(AccessModeFlags.AMF_SET))   // set
                {
                    if (emitMisalignedCode)
                        riscBackEndMisalignedAccess.CodeStoreMisaligned(((IType)ctype).Class, regPointer, indexReg, regPointerOffset, TopOfStack.Register, indexMul);
                    else
                        BackEnd.CodeStore(((IType)ctype).Class, regPointer,indexReg, regPointerOffset, TopOfStack.Register, indexMul);
                }
                else // reset
                {
                    // RESET writes zero from a temporary pointer-typed register, which is freed
                    // right after the store.
                    IRegister resetReg = BackEnd.AllocateRegister(PointerType);
                    BackEnd.CodeLoadConstant(0, PointerType, resetReg);
                    if (emitMisalignedCode)
                        riscBackEndMisalignedAccess.CodeStoreMisaligned(((IType)ctype).Class, regPointer, indexReg, regPointerOffset, resetReg, indexMul);
                    else
                        BackEnd.CodeStore(((IType)ctype).Class, regPointer, indexReg, regPointerOffset, resetReg, indexMul);
                    BackEnd.FreeRegister(resetReg);
                }
                BackEnd.DefineLabel(szEnd);
            }
            else
            {
                // Reached when none of READ, WRITE, SET or RESET is set. No code is emitted for
                // the access, and the index is still released below.
                BackEnd.Assert(false, "AccessMode not defined!");
            }
            
            HandleIndexPostLoad(indexinfo, indexReg);
        }

        public void GenerateVarRelative(
            IVariableExpression varexp,
            int nOffset,
            IIndexInfo indexinfo,
            ICompiledType ctype,
            int nTypeSize,
            IAccessMode am)
        {
            GenerateVarRelative(varexp, nOffset, indexinfo, ctype, nTypeSize, am, false);
        }

        /// <summary>
        /// Frame-relative counterpart of GenerateVarAbsolut, addressing from a base register plus
        /// nOffset. It has no atomic 64-bit path, and misalignment is decided only by the caller's
        /// flag.
        /// </summary>
        public void GenerateVarRelative(
            IVariableExpression varexp,
            int nOffset,
            IIndexInfo indexinfo,
            ICompiledType ctype,
            int nTypeSize,
            IAccessMode am,
            bool bMisaligned)
        {
            IRegister indexReg;
            int indexMul;
            HandleIndexPreLoad(indexinfo, am, out indexReg, out indexMul);

            // The flag is cleared when the back end lacks misaligned support, so
            // riscBackEndMisalignedAccess is non-null on every path that uses it.
            bMisaligned = bMisaligned && (BackEnd is IRiscBackEndMisalignedAccess);
            IRiscBackEndMisalignedAccess riscBackEndMisalignedAccess = BackEnd as IRiscBackEndMisalignedAccess;

            // Offsets are frame-pointer based by default. AMF_SP4POOFFS switches the base to the
            // stack pointer.
            IRegister absReg4 = BackEnd.FramePointer;
            if (am.GetAccessMode(AccessModeFlags.AMF_SP4POOFFS))
                absReg4 = BackEnd.StackPointer;

            if (am.GetAccessMode(AccessModeFlags.AMF_READ))   // load
            {
                if (am.GetAccessMode(AccessModeFlags.AMF_ADDRESS))
                {
                    TopOfStack.Register = BackEnd.AllocateRegister(TypeClass.ARRAY);
                    BackEnd.CodeLoadAddress(absReg4, indexReg, nOffset, TopOfStack.Register, indexMul);

                    // The string test here uses ctype.BaseType's class, and the frame offset
                    // becomes the recorded alignment. Example: an unindexed string at offset 8
                    // sets Alignment to 8.
                    if (Adapter.IsString(((IType)ctype.BaseType).Class) && indexReg == null)
                    {
                        TopOfStack.Alignment = nOffset;
                    }
                }
                else
                {
                    if (((IType)ctype).Class == TypeClass.VECTOR)
                    {
                        IRegister tos = null;
                        IVectorType vtype = (IVectorType)ctype;
                        bool bExplicitCount;
                        VectorBackEnd.CodeLoadVec(vtype.Base.Class, vtype.DimensionInt(Scope, out bExplicitCount), true, absReg4, indexReg, nOffset, indexMul, ref tos);
                        TopOfStack.Register = tos;
                    }
                    else
                    {
                        TopOfStack.Register = BackEnd.AllocateRegister(((IType)ctype).Class);
                        if (bMisaligned)
                        {
                            riscBackEndMisalignedAccess.CodeLoadMisaligned(((IType)ctype).Class, absReg4, indexReg, nOffset, TopOfStack.Register, indexMul);
                        }
                        else
                        {
                            BackEnd.CodeLoad(((IType)ctype).Class, absReg4, indexReg, nOffset, TopOfStack.Register, indexMul);
                        }
                    }
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.AMF_WRITE))   // store
            {
                // Vectors are checked first, so a misaligned request has no effect on vector
                // stores.
                if (((IType)ctype).Class == TypeClass.VECTOR)
                {
                    IVectorType vtype = (IVectorType)ctype;
                    bool bExplicitCount;
                    VectorBackEnd.CodeStoreVec(vtype.Base.Class, vtype.DimensionInt(Scope, out bExplicitCount), true, absReg4, indexReg, nOffset, indexMul, TopOfStack.Register);
                }
                else if (bMisaligned)
                {
                    riscBackEndMisalignedAccess.CodeStoreMisaligned(((IType)ctype).Class, absReg4, indexReg, nOffset, TopOfStack.Register, indexMul);
                }
                else
                {
                    BackEnd.CodeStore(((IType)ctype).Class, absReg4, indexReg, nOffset, TopOfStack.Register, indexMul);
                }
            }
            else if (am.GetAccessMode(AccessModeFlags.AMF_SET) || am.GetAccessMode(AccessModeFlags.AMF_RESET))   // SET RESET
            {
                // Same zero-skip scheme as the absolute variant. The jump compares the
                // top-of-stack register with 0 and branches to the unique end label.
                string szEnd = Adapter.MakeUniqueLabel("SETRESET_END");
                GenerateJump(Operator.EQUAL, ((IType)ctype).Class, TopOfStack.Register, (long)0, szEnd);
                if (am.GetAccessMode(AccessModeFlags.AMF_SET))   // set
                {
                    if (bMisaligned)
                    {
                        riscBackEndMisalignedAccess.CodeStoreMisaligned(((IType)ctype).Class, absReg4, indexReg, nOffset, TopOfStack.Register, indexMul);
                    }
                    else
                    {
                        BackEnd.CodeStore(((IType)ctype).Class, absReg4, indexReg, nOffset, TopOfStack.Register, indexMul);
                    }
                }
                else // reset
                {
                    IRegister resetReg = BackEnd.AllocateRegister(PointerType);
                    BackEnd.CodeLoadConstant(0, PointerType, resetReg);
                    if (bMisaligned)
                    {
                        riscBackEndMisalignedAccess.CodeStoreMisaligned(((IType)ctype).Class, absReg4, indexReg, nOffset, resetReg, indexMul);
                    }
                    else
                    {
                        BackEnd.CodeStore(((IType)ctype).Class, absReg4, indexReg, nOffset, resetReg, indexMul);
                    }
                    BackEnd.FreeRegister(resetReg);
                }
                BackEnd.DefineLabel(szEnd);
            }
            else
            {
                BackEnd.Assert(false, "AccessMode not defined!");
            }

            HandleIndexPostLoad(indexinfo, indexReg);
        }

        /// <summary>
        /// Reads or changes bit nBitNr of a variable. Two paths exist: a memory bit operation on
        /// the variable's address when the back end has direct access for this mode, or a register
        /// bit operation on the loaded value followed by a write-back.
        /// </summary>
        public void GenerateBitAccess(IExpression varexp, ICompiledType ctype, IAccessMode am, int nBitNr)
        {
            // Flags are tested in the order SET, RESET, WRITE, READ, and the first one set decides
            // the access. A mode carrying both SET and READ is treated as SET.
            Access access = Access.ip_Unknown;
            if (am.GetAccessMode(AccessModeFlags.AMF_SET))
            {
                access = Access.ip_Set;
            }
            else if (am.GetAccessMode(AccessModeFlags.AMF_RESET))
            {
                access = Access.ip_Reset;
            }
            else if (am.GetAccessMode(AccessModeFlags.AMF_WRITE))
            {
                access = Access.ip_Write;
            }
            else if (am.GetAccessMode(AccessModeFlags.AMF_READ))   // load
            {
                access = Access.ip_Read;
            }
            else
            {
                BackEnd.Assert(false, "Bit access mode?");
            }

            // transform direct access to variable access
            if (BackEnd.HasDirectAccess(TypeClass.BIT, access))
            {
                // With direct access, the variable is compiled as an address load, so the
                // generated code yields its address instead of its value.
                OverwriteAccessMode(varexp, AccessModeFlags.AMF_READ | AccessModeFlags.AMF_ADDRESS);
            }

            IRegister absAddrReg = null;
            // For write-type accesses the incoming top-of-stack value must be captured now.
            // Compiling the variable below replaces TopOfStack.Register.
            if (access == Access.ip_Write || access == Access.ip_Set || access == Access.ip_Reset)
            {
                absAddrReg = TopOfStack.Register;
            }

            // compile variable (must be inside PushAttributes, otherwise AccessMode would be cleared in GenerateVarAbsolut)
            PushAttributes();
            Adapter.Generate(varexp);
            IRegister valueReg = TopOfStack.Register;
            PopAttributes();

            bool allocNewReg = false;
            // For reads, the compiled variable's register becomes the first bit-access operand.
            // From 3.5.5 on, a non-integer register gets a separate BOOL register for the result.
            if (access == Access.ip_Read)
            {
                absAddrReg = valueReg;
                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5) && valueReg.Type != RegisterType.integer)
                {
                    valueReg = BackEnd.AllocateRegister(TypeClass.BOOL);
                    allocNewReg = true;
                }
            }

            if (BackEnd.HasDirectAccess(TypeClass.BIT, access))
            {
                // IRiscBackEnd2 also receives the type class, which the base CodeMemoryBitAccess
                // does not take.
                if (BackEnd is IRiscBackEnd2)
                {
                    (BackEnd as IRiscBackEnd2).CodeMemoryBitAccess(absAddrReg, valueReg, access, nBitNr, ((IType)ctype).Class);
                }
                else
                {
                    BackEnd.CodeMemoryBitAccess(absAddrReg, valueReg, access, nBitNr);
                }
            }
            else // register access
            {
                // Register access works on the loaded value. Write-type accesses must then store
                // the changed value back into the variable.
                BackEnd.CodeRegisterBitAccess(absAddrReg, valueReg, access, nBitNr);

                // write accesses: write the variable back
                if (access == Access.ip_Write || access == Access.ip_Set || access == Access.ip_Reset)
                {
                    // The variable is recompiled as a plain write. PushAttributes(valueReg) makes
                    // valueReg the register that gets stored.
                    OverwriteAccessMode(varexp, AccessModeFlags.AMF_WRITE);
                    // when write access: make sure bit access register is used for write access
                    PushAttributes(valueReg);
                    Adapter.Generate(varexp);
                    PopAttributes();
                }
            }

            // When a BOOL result register was allocated, the loaded register is no longer needed
            // and the new one becomes the result.
            if (allocNewReg)
            {
                BackEnd.FreeRegister(absAddrReg);
                TopOfStack.Register = valueReg;
            }
            else
            {
                // free memory of backend's internal byte, word registers
                if (access == Access.ip_Write || access == Access.ip_Set || access == Access.ip_Reset)
                {
                    // After writes, the register from compiling the variable is released. The top
                    // of stack is then set back to the value captured before compiling.
                    BackEnd.FreeRegister(valueReg);
                }
                else if (valueReg.PartnerReg != null)
                {
                    // After a read, only a partner register attached to the result is released.
                    // The link is cleared so it is not freed twice.
                    BackEnd.FreeRegister(valueReg.PartnerReg);
                    valueReg.PartnerReg = null;
                }
                TopOfStack.Register = absAddrReg;
            }
        }

        /// <summary>
        /// Passes through the back end's value unchanged.
        /// </summary>
        public int StackDisplacement
        {
            get
            {
                return BackEnd.StackDisplacement;
            }
        }

        /// <summary>
        /// Passes through the back end's value unchanged.
        /// </summary>
        public int ParameterDisplacement
        {
            get
            {
                return BackEnd.ParameterDisplacement;
            }
        }

        private bool IsLikeScalar(ICompiledType type)
        {
            if (!(Adapter is ICodeAdapter4)) return false;
            if (!CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0)) return false;
            if (Adapter.IsScalar(((IType)type).Class)) return false;   // char, int are scaler but this is for vector/array types
            return (Adapter as ICodeAdapter4).IsLikeScalar(type);
        }

        /// <summary>
        /// Transfers a call instance's intermediate value. On write access it records the
        /// top-of-stack register in the expression's IntermediateValueLocation; on read it copies
        /// that stored register into a new top of stack. The write must come first so the read
        /// finds a register there.
        /// </summary>
        public void GenerateCallInstanceAccess(ICallInstanceExpression callinstexp)
        {
            if (callinstexp.WriteAccess)
            {
                BackEnd.Assert(TopOfStack.Register != null, "No register allocated");
                if (TopOfStack.Register.Type == RegisterType.pointer && CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 30))
                {
                    // copy the pointer into an intermediate pointer register and release the top of stack register
                    IRegister res = BackEnd.AllocateRegister(PointerType);
                    BackEnd.CodeMove(TopOfStack.Register, res);
                    callinstexp.IntermediateValueLocation.ValueLocation = res;
                    BackEnd.FreeRegister(TopOfStack.Register);
                }
                else
                {
                    // In other cases the top-of-stack register itself is stored, and it is not
                    // freed here.
                    callinstexp.IntermediateValueLocation.ValueLocation = TopOfStack.Register;
                }
            }
            else
            {
                // load the stored intermediate value into a new register
                IRegister stackReg = BackEnd.AllocateRegister(TypeClass.ARRAY);
                // The stored location is cast to IRegister and copied into a fresh ARRAY-class
                // register.
                BackEnd.CodeMove((IRegister)(callinstexp.IntermediateValueLocation.ValueLocation), stackReg);

                // use it as new top of stack
                BackEnd.Assert(TopOfStack.Register == null, "Register already allocated");
                // The copy becomes the top of stack. The assert above requires the stack register
                // to be empty beforehand, so no live value is overwritten.
                TopOfStack.Register = stackReg;
            }
        }

    }
}
