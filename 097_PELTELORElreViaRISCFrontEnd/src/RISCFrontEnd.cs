/*
 * Generates RISC machine code for one compiled POU by pairing a front end with a back end created
 * from target settings. Setup must run first because it creates the back end that Initialize and
 * every code-emitting member rely on; Initialize then binds the code adapter and scope. Generate
 * emits the prolog, lets the adapter walk the parse tree while a stack of RiscAttributes carries
 * per-expression state such as the result register and its alignment, then emits the epilog, any
 * subroutines and the final code. Memory-copy helpers pick load/store widths from the alignments
 * of source and destination and write terminators for STRING and WSTRING copies.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{901DECDD-9EB4-4a5b-951F-42FB21B27718}")]
    public partial class RiscFrontEnd : ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IRiscFrontEnd3, IRiscFrontEnd2, IRiscFrontEnd, ICodeRelocater2, ICodeRelocater, IDisassembler2, IDisassembler, ICPPCompatibleCodegenerator, ISubroutineCodegenerator
    {
        private ICodeAdapter m_codeadapter;
        private IScope m_scope;
        private IRiscBackEnd m_backend;
        /// <summary>
        /// Cleared to null at the start of each Generate call.
        /// </summary>
        private string m_stExitLabel;
        private string m_stContinueLabel;
        /// <summary>
        /// Holds one RiscAttributes entry per nesting level; Generate clears it first and asserts
        /// it is empty again after the main routine.
        /// </summary>
        private Stack m_stackAttributes = new Stack();
        /// <summary>
        /// Set by Generate to the signature's CalleeSize, so scratch data starts right after the
        /// callee area.
        /// </summary>
        private int m_nScratchOffset = 0;
        // Pointer-offset in der lokalen VAR-Area-Struktur. Muss aufgrund gegebenenfalls falscher Aufgrufreihenfolge (siehe Default-In-OutVAR) 
        // nullable sein (urspruenglich unbekanntes Verhalten vom FB2.CompileFB() wenn Interface vorhanden, inzwischen weis ich mehr.).
        private int? m_nInstancePointerOffset = null;
        /// <summary>
        /// Reusable buffer that GetLiteral fills before a numeric constant is loaded.
        /// </summary>
        private Int64Union m_Int64Union;
        private bool m_bDisassemble = false;
        /// <summary>
        /// Reset to true in every Generate call and turned off when the parent signature's POU type
        /// is __P2S_STR.
        /// </summary>
        private bool m_bDoOptimizedMemcopy = true;
        /// <summary>
        /// Set from the target settings in Setup, together with the two fields below.
        /// </summary>
        private bool m_bGenerateBreakpointMarkAfterExternalCall = false;
        private bool m_bRuntimeFeatureSetNextStatement = false;
        private System.Version m_runtimeVersion;

        /// <summary>
        /// Copies one unit of width tc from source base plus nOffset to destination base plus the
        /// same offset through a temporary register, which is freed afterwards so calls can be
        /// chained.
        /// </summary>
        private void CodeMemMove(IRegister RegBaseSrc, IRegister RegBaseDest, int nOffset, TypeClass tc)
        {
            IRegister RegTmp;

            RegTmp = BackEnd.AllocateRegister(TypeClass.T_UINT32);
            BackEnd.CodeLoad(tc, RegBaseSrc, null, nOffset, RegTmp, -1);
            BackEnd.CodeStore(tc, RegBaseDest, null, nOffset, RegTmp, -1);
            BackEnd.FreeRegister(RegTmp);
        }

        private void CopyBytewise(IRegister RegSrc, IRegister RegDest, uint uiSize)
        {
            // Only offsets 0 to uiSize - 1 are moved, one byte each; a size of 0 emits nothing.
            BackEnd.Assert(uiSize <= 4, "Invalid memcopy");
            for (int i = 0; i < uiSize; i++)
            {
                CodeMemMove(RegSrc, RegDest, i, TypeClass.T_UINT8);
            }
        }

        /// <summary>
        /// These three dependencies are fixed by the constructor; the back end itself is created
        /// later, in Setup.
        /// </summary>
        private readonly ICompilerVersionManager6 CompilerVersionMgr;
        private readonly LocalTargetSettings LocalTargetSettings;
        private readonly IRiscBackEndFactory RiscBackEndFactory;

        /// <summary>
        /// Copies up to 4 bytes, or exactly 8 bytes when the target has 64-bit constants, using the
        /// widest loads that both alignments allow. It returns false when no pattern fits: sizes
        /// 5 to 7, larger sizes, unknown alignment above 4 bytes, or odd alignment at 8 bytes. A size of 0
        /// emits nothing and counts as done.
        /// </summary>
        private bool CodeShortMemcopy(IRegister RegSrc, int nAlignmentSrc, IRegister RegDest, int nAlignmentDest, uint uiSize)
        {
            if (uiSize == 0)
            {
                return true;
            }

            // With an unknown alignment no width wider than a byte can be assumed, so up to 4
            // bytes go byte by byte.
            if (uiSize <= 4 && (nAlignmentSrc == RiscAttributes.ALIGNMENT_UNKNOWN || nAlignmentDest == RiscAttributes.ALIGNMENT_UNKNOWN))
            {
                CopyBytewise(RegSrc, RegDest, uiSize);
                return true;
            }
            
            if (uiSize == 1)
            {
                CodeMemMove(RegSrc, RegDest, 0, TypeClass.T_UINT8);
                return true;
            }
            else if (uiSize == 2)
            {
                // The alignment values are tested by divisibility, so values such as 2, 6 or 10
                // all allow a 16-bit move.
                if ((nAlignmentSrc % 2 == 0) && (nAlignmentDest % 2 == 0))
                {
                    CodeMemMove(RegSrc, RegDest, 0, TypeClass.T_UINT16);
                }
                else 
                {
                    CopyBytewise(RegSrc, RegDest, uiSize);
                }

                return true;
            }
            else if (uiSize == 3)
            {
                if ((nAlignmentSrc % 2 == 0) && (nAlignmentDest % 2 == 0))
                {
                    // I'm pretty sure, that 3 isn't a possiblet size for an IEC type
                    // but maybe for a struct.
                    CodeMemMove(RegSrc, RegDest, 0, TypeClass.T_UINT16);
                    // Three bytes are copied as a halfword at offset 0 followed by a byte at
                    // offset 2.
                    CodeMemMove(RegSrc, RegDest, 2, TypeClass.T_UINT8);
                }
                else 
                {
                    CopyBytewise(RegSrc, RegDest, uiSize);
                }

                return true;
            }
            else if (uiSize == 4)
            {
                // The widest unit both sides divide wins: one 32-bit move, else two halfwords at 0
                // and 2, else four bytes.
                if ((nAlignmentSrc % 4 == 0) && (nAlignmentDest % 4 == 0))
                {
                    CodeMemMove(RegSrc, RegDest, 0, TypeClass.T_UINT32);
                }
                else if ((nAlignmentSrc % 2 == 0) && (nAlignmentDest % 2 == 0))
                {
                    CodeMemMove(RegSrc, RegDest, 0, TypeClass.T_UINT16);
                    CodeMemMove(RegSrc, RegDest, 2, TypeClass.T_UINT16);
                }
                else
                {
                    CopyBytewise(RegSrc, RegDest, uiSize);
                }

                return true;
            }
            else if (uiSize == 8 && GetProperty(CodegeneratorProperties.K_HAS_64BIT_CONSTANTS))
            {
                // Eight bytes are tried as one 64-bit move, then two words, then four halfwords;
                // an odd alignment falls through to false.
                if ((nAlignmentSrc % 8 == 0) && (nAlignmentDest % 8 == 0))
                {
                    CodeMemMove(RegSrc, RegDest, 0, TypeClass.T_UINT64);
                    return true;
                }

                if ((nAlignmentSrc % 4 == 0) && (nAlignmentDest % 4 == 0))
                {
                    CodeMemMove(RegSrc, RegDest, 0, TypeClass.T_UINT32);
                    CodeMemMove(RegSrc, RegDest, 4, TypeClass.T_UINT32);
                    return true;
                }

                if ((nAlignmentSrc % 2 == 0) && (nAlignmentDest % 2 == 0))
                {
                    CodeMemMove(RegSrc, RegDest, 0, TypeClass.T_UINT16);
                    CodeMemMove(RegSrc, RegDest, 2, TypeClass.T_UINT16);
                    CodeMemMove(RegSrc, RegDest, 4, TypeClass.T_UINT16);
                    CodeMemMove(RegSrc, RegDest, 6, TypeClass.T_UINT16);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stores a zero of width tcChar at base plus nOffset, or at base plus offset register plus
        /// nOffset when RegOffset is given.
        /// </summary>
        private void WriteStringTerminator(IRegister RegBase, IRegister RegOffset, int nOffset, TypeClass tcChar)
        {
            IRegister RegTmp;

            RegTmp = BackEnd.AllocateRegister(TypeClass.T_UINT32);
            BackEnd.CodeLoadConstant(0, TypeClass.T_UINT32, RegTmp);
            if (RegOffset != null)
            {
                BackEnd.CodeStore(tcChar, RegBase, RegOffset, nOffset, RegTmp, -1);
            }
            else
            {
                BackEnd.CodeStore(tcChar, RegBase, null, nOffset, RegTmp, -1);
            }
            BackEnd.FreeRegister(RegTmp);
        }

        private bool DoOptimizedMemcopy
        {
            get
            {
                if (!m_bDoOptimizedMemcopy)
                {
                    return false;
                }
                // The internal Varstruct layout has been changed. 
                // Prior to the layout change, all areas had an alignement of 2. Which caused a crash when using optimized memcopy instructions.
                else if (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)17, (ushort)0) && GetProperty(CodegeneratorProperties.K_WSTRING_VAR_AREA_ALIGNMENT_4))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns false without emitting code when the optimization is off, or when no width fits
        /// after a short copy was ruled out; the caller then has to copy by other means.
        /// </summary>
        private bool CodeOptimizedMemStringCopy(IRegister RegSrc, int nAlignmentSrc, IRegister RegDest, int nAlignmentDest, uint uiSize, TypeClass tc)
        {
            if (!DoOptimizedMemcopy)
            {
                return false;
            }

            // For strings the terminator slot is left out of the copy and written as zero
            // afterwards, e.g. a STRING of 4 bytes copies 3 bytes and stores a byte zero at offset
            // 3.
            uint opt_uiSize = uiSize;
            bool isOptimizedMemStringCopy = false;
            TypeClass tcTerminator = TypeClass.T_VOID;

            switch (tc)
            {
                case TypeClass.T_STRING:
                    isOptimizedMemStringCopy = true;
                    tcTerminator = TypeClass.T_UINT8;
                    opt_uiSize -= 1; // MemStrings with wrong size can lead to crashes
                    break;
                case TypeClass.T_WSTRING:
                    isOptimizedMemStringCopy = true;
                    tcTerminator = TypeClass.T_UINT16;
                    opt_uiSize -= 2; // MemStrings with wrong size can lead to crashes
                    break;
                default:
                    break;
            }


            // Easy case / both aligned by the same factor (i.e. 4, 2)
            // All affected bytes can be compied
            if (CodeShortMemcopy(RegSrc, nAlignmentSrc, RegDest, nAlignmentDest, opt_uiSize))
            {
                if (isOptimizedMemStringCopy)
                {
                    // Write the termination character at the end of the string.
                    WriteStringTerminator(RegDest, null, (int)opt_uiSize, tcTerminator);
                }

                return true;
            }
            else if (nAlignmentSrc == RiscAttributes.ALIGNMENT_UNKNOWN || nAlignmentDest == RiscAttributes.ALIGNMENT_UNKNOWN)
            {
                // Beyond the short sizes an unknown alignment gives no usable unit width, so
                // nothing is emitted.
                return false;
            }

            // prepare initialization part (unaligned bytes at front)
            int nInitOffset = 0;

            // both are aligned differently, but have same misalignment
            // thus, we can fix alignment using some bytes in init loop
            if ((nAlignmentSrc % 4) == (nAlignmentDest % 4))
            {
                // When both alignments share the same remainder mod 4, copying those leading bytes
                // leaves both sides on a 4-byte boundary; e.g. alignments 6 and 2 have an excess
                // of 2, and afterwards 8 and 4.
                int nExcess = Math.Abs(nAlignmentSrc) % 4; // either 1, 2 or 3 excess bytes both variables have

                // The excess is 0 to 3 bytes, which CodeShortMemcopy always handles, so failure
                // here is asserted as an internal error.
                if (!CodeShortMemcopy(RegSrc, nAlignmentSrc, RegDest, nAlignmentDest, (uint)nExcess))
                {
                    this.BackEnd.Assert(false, "error in memcopy");
                }

                // The loops start their counter after the excess bytes, and the remaining size is
                // reduced to match.
                nInitOffset = nExcess;
                nAlignmentSrc += nExcess;
                nAlignmentDest += nExcess;
                uiSize -= (uint)nExcess; // adapted size after initialization
            }


            // we need to find the global lowest alignment (DWORD, WORD or BYTE)
            // by that we can base on a unique, smaller alignment
            TypeClass tcUnit = TypeClass.T_VOID;

            // Picks the widest unit that both adjusted alignments divide; 64-bit units also need
            // the back end's 64-bit constant property, and odd alignments leave T_VOID and the
            // method returns false.
            if (nAlignmentSrc % 8 == 0 && nAlignmentDest % 8 == 0 && GetProperty(CodegeneratorProperties.K_HAS_64BIT_CONSTANTS))
            {
                tcUnit = TypeClass.T_UINT64;
            }
            else if (nAlignmentSrc % 4 == 0 && nAlignmentDest % 4 == 0)
            {
                tcUnit = TypeClass.T_UINT32;
            }
            else if (nAlignmentSrc % 2 == 0 && nAlignmentDest % 2 == 0)
            {
                tcUnit = TypeClass.T_UINT16;
            }

            if (tcUnit != TypeClass.T_VOID)
            {
                // use memcopy functions

                if (m_bDisassemble)
                {
                    BackEnd.AppendComment("optimized memcopy");
                }
                // uiSize here is still the full size minus the excess; the terminator reduction is
                // applied again inside the called method.
                CodeAlignedMemStringCopy(RegSrc, RegDest, tcUnit, (int)uiSize, tc, nInitOffset);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Jumps to stLabel when RegOp1 op nOp2 holds; if the back end has no direct
        /// compare-and-jump, the comparison result is computed into a new register, with the
        /// constant loaded into it first when no register-constant form exists, and the jump tests
        /// that register.
        /// </summary>
        private void CodeJump(Operator op, TypeClass tc, IRegister RegOp1, int nOp2, string stLabel)
        {
            if (!BackEnd.CodeJump(op, tc, RegOp1, nOp2, stLabel))
            {
                IRegister r = BackEnd.AllocateRegister(tc);

                if (!BackEnd.CodeOperatorConst(op, tc, RegOp1, nOp2, ref r, false))
                {
                    BackEnd.CodeLoadConstant(nOp2, tc, r);
                    BackEnd.CodeOperator(op, tc, RegOp1, r, ref r);
                }

                BackEnd.CodeJump(r, stLabel, false);
                BackEnd.FreeRegister(r);
            }
        }

        /// <summary>
        /// Emits a loop that moves one tcUnit per pass from source plus counter to destination plus
        /// counter, with the counter stepping by the unit size.
        /// </summary>
        private void CodeMemcopyForLoop(IRegister RegSrc, IRegister RegDest, IRegister RegCounter, TypeClass tcUnit, int nByteSize, int nOffset)
        {
            string stStartLabel = Adapter.MakeUniqueLabel("__ALIGNED_MEMCOPY_START");
            string stEndLabel = Adapter.MakeUniqueLabel("__ALIGNED_MEMCOPY_END");

            BackEnd.DefineLabel(stStartLabel);

            // max index of the correct loop until leftover bytes
            byte typesize = (byte)Adapter.GetTypeSize(tcUnit);
            // Rounds the byte count down to whole units, e.g. 10 bytes with 4-byte units gives 8.
            int nOptSize = nByteSize / typesize * typesize;

            // jump to endlabel if index == maxindex + initoffset
            CodeJump(Operator.EQ, TypeClass.T_INT32, RegCounter, nOptSize + nOffset, stEndLabel);

            // perform the load/store
            IRegister RegTmp = BackEnd.AllocateRegister(TypeClass.T_INT32);

            BackEnd.CodeLoad(tcUnit, RegSrc, RegCounter, 0, RegTmp, -1);
            BackEnd.CodeStore(tcUnit, RegDest, RegCounter, 0, RegTmp, -1);

            BackEnd.FreeRegister(RegTmp);

            // increment counter by DWORD factor (or 2 for 16 bit)
            BackEnd.CodeIncrement(RegCounter, typesize);

            // jump back to loopstart 
            BackEnd.CodeJump(stStartLabel);

            // The counter register is left at nOptSize plus nOffset, which a following byte loop
            // uses as its start.
            BackEnd.DefineLabel(stEndLabel);
        }

        /// <summary>
        /// Copies nByteSize bytes from offset nOffset with a wide-unit loop and a byte loop for the
        /// rest, both sharing one counter register, then writes the string terminator where the
        /// counter stopped.
        /// </summary>
        private void CodeAlignedMemStringCopy(IRegister RegSrc, IRegister RegDest, TypeClass tcUnit, int nByteSize, TypeClass tcDataType, int nOffset)
        {
            bool isOptimizedMemStringCopy = false;
            TypeClass tcTerminator = TypeClass.T_VOID;

            switch (tcDataType)
            {
                case TypeClass.T_WSTRING:
                    isOptimizedMemStringCopy = true;
                    tcTerminator = TypeClass.T_UINT16;
                    nByteSize -= 2; // MemStrings with wrong size can lead to crashes
                    break;
                case TypeClass.T_STRING:
                    isOptimizedMemStringCopy = true;
                    tcTerminator = TypeClass.T_UINT8;
                    nByteSize -= 1; // MemStrings with wrong size can lead to crashes
                    break;
                default:
                    break;
            }

            // Example: STRING of 11 bytes after 2 excess bytes arrives as nByteSize 9 with nOffset
            // 2; the terminator cut leaves 8, one 32-bit loop runs the counter from 2 to 10, and
            // the terminator byte goes to offset 10.
            IRegister r = BackEnd.AllocateRegister(TypeClass.T_UINT32);

            BackEnd.CodeLoadConstant(nOffset, TypeClass.T_INT32, r);

            // do the actual memcopy
            int nSize = Adapter.GetTypeSize(tcUnit);

            // Copies smaller than one unit skip the wide loop and are done entirely by the byte
            // loop.
            if (nByteSize >= nSize)
            {
                CodeMemcopyForLoop(RegSrc, RegDest, r, tcUnit, nByteSize, nOffset);
            }
            // The byte loop exits at nByteSize plus nOffset, so it copies only the bytes the wide
            // loop left over.
            if ((nByteSize % nSize) > 0)
            {
                // copy the excess bytes (less than a unit)
                CodeMemcopyForLoop(RegSrc, RegDest, r, TypeClass.T_UINT8, nByteSize, nOffset);
            }


            if (isOptimizedMemStringCopy)
            {
                // Here the register counter supplies the offset, which after the loops equals
                // nOffset plus the copied byte count.
                WriteStringTerminator(RegDest, r, 0, tcTerminator);
            }

            BackEnd.FreeRegister(r);
        }

        private ICodeAdapter Adapter
        {
            get { return m_codeadapter; }
        }

        private IScope Scope
        {
            get { return m_scope; }
        }

        private IRiscBackEnd BackEnd
        {
            get { return m_backend; }
        }
        /// <summary>
        /// These casts give null when the back end does not implement the newer interface, so
        /// callers must check before use.
        /// </summary>
        private IRiscBackEnd8 BackEnd8
        {
            get { return (m_backend as IRiscBackEnd8); }
        }
        private IRiscBackEnd9 BackEnd9
        {
            get { return (m_backend as IRiscBackEnd9); }
        }
        private IRiscBackEnd10 BackEnd10
        {
            get { return (m_backend as IRiscBackEnd10); }
        }
        private IRiscBackEndVectorUnit VectorBackEnd
        {
            get { return m_backend as IRiscBackEndVectorUnit; }
        }

        /// <summary>
        /// Uses the global compiler version manager, the back end factory singleton and the global
        /// target settings provider.
        /// </summary>
        public RiscFrontEnd()
            : this(APEnvironment.CompilerVersionMgr, PELTELOR.ElreVia.RISCFrontEnd.RiscBackEndFactory.Instance, APEnvironment.TargetSettingsProvider)
        { }

        /// <summary>
        /// No back end exists after construction; Setup creates it through the factory.
        /// </summary>
        public RiscFrontEnd(ICompilerVersionManager6 compilerVersionManager, IRiscBackEndFactory riscBackEndFactory, Core.TargetSettings.ITargetSettingsProvider targetSettingsProvider)
        {
            CompilerVersionMgr = compilerVersionManager;
            LocalTargetSettings = new LocalTargetSettings(targetSettingsProvider);
            RiscBackEndFactory = riscBackEndFactory;
        }

        /// <summary>
        /// True only for the eight _3IL_VEC_ operators listed.
        /// </summary>
        private static bool IsVectorOperator(Operator op)
        {
            switch (op)
            {
                case Operator._3IL_VEC_ADD:
                case Operator._3IL_VEC_SUB:
                case Operator._3IL_VEC_MUL:
                case Operator._3IL_VEC_DIV:
                case Operator._3IL_VEC_EQ:
                case Operator._3IL_VEC_LT:
                case Operator._3IL_VEC_GT:
                case Operator._3IL_VEC_NEG:
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Pushes an entry whose result register is already chosen.
        /// </summary>
        private void PushAttributes(IRegister Register)
        {
            RiscAttributes RiscAttr = new RiscAttributes();
            RiscAttr.Register = Register;
            m_stackAttributes.Push(RiscAttr);
        }
        /// <summary>
        /// Pushes an entry that carries jump information: whether to optimize the jump, its label
        /// and whether it jumps on false.
        /// </summary>
        private void PushAttributes(bool bOptimizeJump, string stLabel, bool bJumpIfFalse)
        {
            RiscAttributes RiscAttr = new RiscAttributes();
            RiscAttr.OptimizeJump = bOptimizeJump;
            RiscAttr.Label = stLabel;
            RiscAttr.JumpIfFalse = bJumpIfFalse;
            m_stackAttributes.Push(RiscAttr);
        }
        private void PushAttributes()
        {
            RiscAttributes RiscAttr = new RiscAttributes();
            m_stackAttributes.Push(RiscAttr);
        }
        /// <summary>
        /// Discards the top entry; each push must be matched here, or the assertion in Generate
        /// fails.
        /// </summary>
        private void PopAttributes()
        {
            m_stackAttributes.Pop();
        }
        private RiscAttributes TopOfStack
        {
            // Returns null on an empty stack, so members that dereference it need an entry pushed
            // first.
            get { return ((m_stackAttributes.Count > 0) ? (m_stackAttributes.Peek() as RiscAttributes) : null); }
        }
        private int ScratchOffset
        {
            set { m_nScratchOffset = value; }
            get { return m_nScratchOffset; }
        }

        public bool GenerateDisassembleCode
        {
            get { return m_bDisassemble; }
            set { m_bDisassemble = value; }
        }

        // ICodegenerator
        public IRegisterManager CreateDefaultRegisterManager()
        {
            // Each call builds a new manager bound to the current back end, so Setup must have
            // run.
            return new RegisterManager(this.BackEnd);
        }

        // ICodegenerator
        public IRiscCompiledCode CreateDefaultCompiledCode()
        {
            return new CompiledCode(this.BackEnd, Adapter as ICodeAdapter2);
        }

        public ICompiledPOU CurrentPOU
        {
            get { return Adapter.CurrentPOU; }
        }

        public IExprement CurrentExpression
        {
            get { return Adapter.CurrentExpression; }
        }

        // ICodegenerator2
        public bool GetProperty(CodegeneratorProperties cgpProperty)
        {
            // False when no back end exists yet or when it does not implement IRiscBackEnd4.
            return (m_backend != null && m_backend is IRiscBackEnd4 && (m_backend as IRiscBackEnd4).GetProperty(cgpProperty));
        }

        public bool TryGetIntProperty(CodegeneratorIntProperty cgpProperty, out int value)
        {
            switch (cgpProperty)
            {
                case CodegeneratorIntProperty.K_VECTOR_UNIT_ALIGNMENT:
                    // Without a vector unit the alignment defaults to 1 and the register size to
                    // 0; any other property yields false with value 0.
                    value = VectorBackEnd != null ? VectorBackEnd.VectorAlignment : 1;
                    return true;
                case CodegeneratorIntProperty.K_VECTOR_UNIT_REGISTER_SIZE:
                    value = VectorBackEnd != null ? VectorBackEnd.VectorRegisterSize : 0;
                    return true;
            }

            value = 0;
            return false;
        }

        // ICodegenerator2
        public int GetExternalInputSize(int iIndexInput, IVariable varInput)
        {
            // Gives -1 when the back end does not implement IRiscBackEnd7.
            return ((BackEnd is IRiscBackEnd7) ? ((IRiscBackEnd7)BackEnd).GetExternalInputSize(iIndexInput, varInput) : -1);
        }

        // ICodegenerator4
        public int GetExternalInputGranularity(IType type)
        {
            // Gives -1 also for compiler versions below 3.5.3.40.
            return ((BackEnd is ICPPCompatibleBackEnd) && (CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)5, (ushort)3, (ushort)40)) ? ((ICPPCompatibleBackEnd)BackEnd).GetExternalInputGranularity(type) : -1);
        }

        // IRiscFrontEnd
        public void Setup(Core.TargetSettings.ITargetSettings targetSettings)
        {
            // Reads breakpoint, runtime version and set-next-statement settings first; the Version
            // and Guid constructors throw on malformed strings.
            m_bGenerateBreakpointMarkAfterExternalCall = LocalTargetSettings.BreakpointMarkAfterExternalCall.GetBoolValue(targetSettings);
            m_runtimeVersion = new Version(LocalTargetSettings.RuntimeVersion.GetStringValue(targetSettings));
            m_bRuntimeFeatureSetNextStatement = LocalTargetSettings.SetNextStatementSupported.GetBoolValue(targetSettings);

            string backendGuidValue = LocalTargetSettings.BackendGuid.GetStringValue(targetSettings);
            Guid backendGuid = new Guid(backendGuidValue);
            // The factory picks the back end by the GUID from the settings, and it is set up with
            // the same settings.
            m_backend = RiscBackEndFactory.CreateRiscBackEnd(backendGuid);

            m_backend.Setup(targetSettings);
        }

        // IRiscFrontEnd
        public void Initialize(ICodeAdapter codeadapter, IScope scope)
        {
            m_codeadapter = codeadapter;
            m_scope = scope;

            // The back end gets this front end too, so it can call back into it.
            m_backend.Initialize(this, codeadapter, scope);
        }

        // IRiscFrontEnd
        public void StartGeneration()
        {}

        // IRiscFrontEnd
        public void EndGeneration()
        {}

        public bool MotorolaByteOrder
        {
            get { return BackEnd.MotorolaByteOrder; }
        }

        public void Generate(ICompiledPOU cpou, bool bKeepCodeList)
        {
            // Uses the parse tree as the main routine, or null if it is not an ISequenceStatement,
            // and generates no subroutines.
            Generate(cpou, cpou.ParseTree as ISequenceStatement, bKeepCodeList, null);
        }

        // IRiscFrontEnd
        public void Generate(ICompiledPOU cpou, ISequenceStatement mainRoutine, bool bKeepCodeList, IEnumerable<ISubroutineStatement> subroutines)
        {
            // All per-POU state is reset, since one instance generates POUs one after another.
            m_stackAttributes.Clear();
            m_nInstancePointerOffset = null;

            ISignature aSignature = Adapter.FindSignature(cpou.SignatureId);
            bool bBigStackFrame = cpou.GetFlag(CompiledPOUFlags.K_BIG_STACK_FRAME);

            ScratchOffset = 0;
            int iStackSize = 0;
            if (aSignature != null) 
            {
                // Example: CalleeSize 16 and ScratchSize 8 give a 24-byte frame with scratch data
                // at offset 16.
                iStackSize = aSignature.CalleeSize + cpou.ScratchSize;
                ScratchOffset = aSignature.CalleeSize;
                if (CPPCompatible(aSignature) || CPPExternal(aSignature))
                {
                    // CPP-compatible and CPP-external signatures always use a big stack frame.
                    bBigStackFrame = true;
                }
            }

            m_stExitLabel = null;

            int areaIndex = Adapter.DataManager.FirstArea;
            BackEnd.GeneratePOUProlog(bBigStackFrame, iStackSize, areaIndex, cpou);


            // fix for memcopies involving WSTRINGS
            ISignature aParentSignature = (aSignature != null) ? Scope[aSignature.ParentSignatureId] : null;
            // The optimized copy is re-enabled for each POU and turned off under a __P2S_STR
            // parent.
            m_bDoOptimizedMemcopy = true;
            if (aParentSignature != null && aParentSignature.POUType == Operator.__P2S_STR)
            {
                m_bDoOptimizedMemcopy = false;
            }

            if ((aSignature != null) && (aSignature.POUType == Operator.K_F_IMPLEMENTATION))
            {
                // In eine lokale Variable den Stackframe-Pointer speichern,
                // um beim Lokalen-Variablenzugriff den Tatsächlichen Frame-Pointer zu holen.
                // Der geht verloren, wenn zur Laufzeit eine Methode aufgerufen wird.
                // Dies muss bereits im Prolog geschehen, da auch im Prolog bereits Codegenerierung durchgeführt wird,
                // z.Bsp. sobald eine Methode einen Pointer zurückgibt.
                m_nInstancePointerOffset = Adapter.GetInstancePtrOffset(aSignature);
                BackEnd.CodeLoad(this.PointerType, BackEnd.FramePointer, null, (int)m_nInstancePointerOffset, BackEnd.InstancePointer, -1);

                // if we are generating code for a CPPCompatible method (which have a different call convention),
                // we generate code to init a struct with adress of instance pointer and pointer of method.
                // That struct is then accessed by external calls to get access to the instance.
                if (CPPCompatible(aSignature))
                {
                    if (this.BackEnd is ICPPCompatibleBackEnd)
                    {
                        ((this.BackEnd as ICPPCompatibleBackEnd)).InitCPPInstancePointer((int)m_nInstancePointerOffset);
                    }
                    else
                    {
                        // A CPP-compatible method on a back end without that interface ends in an
                        // assertion.
                        BackEnd.Assert(false, CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE + " not supported");
                    }
                }
            }

            // The register manager is checked before and after the main routine, around a single
            // pushed entry.
            BackEnd.CheckRegisterManager();

            PushAttributes();
            {
                Adapter.Generate(mainRoutine);
            }
            PopAttributes();

            BackEnd.Assert((m_stackAttributes.Count == 0), "Attributstack not clear!");
            BackEnd.CheckRegisterManager();
            // The epilog comes before the subroutines, so subroutine code follows the main
            // routine's epilog.
            BackEnd.GeneratePOUEpilog(bBigStackFrame, iStackSize);

            if (subroutines != null)
            {
                foreach (ISubroutineStatement rLmg in subroutines)
                {
                    Adapter.Generate(rLmg);
                }
            }

            ICompiledCode compiled_code = BackEnd.GenerateCode(cpou);
            // The code is stored on the POU before the list entries may be cleared.
            cpou.CompiledCode = compiled_code;

            if (!bKeepCodeList && (compiled_code is ICompiledCode3) && CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)3, (ushort)0, (ushort)0))
            {
                ((ICompiledCode3)compiled_code).ClearListEntries();
            }
        }

        // ICodegenerator
        public void GenerateLiteral(ILiteralExpression literalexp)
        {
            // Needs an entry with no register on the stack; the literal's register is stored in
            // it.
            BackEnd.Assert((TopOfStack.Register == null), "Register already allocated");

            // Literal generieren: Konstante auf dem Staks ablegen
            TypeClass tc = literalexp.Type.Class;

            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0))
            {
                tc = literalexp.Type.DeRefType.Class;
            }

            TopOfStack.Register = BackEnd.AllocateRegister(tc);

            ILiteralValue literalvalue = literalexp.LiteralValue;

            if (literalvalue.KindOf == KindOfLiteral.K_STRING_LITERAL)
            {
                // string constant
                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 0) && m_codeadapter is ICodeAdapter5 && BackEnd is IRiscBackEnd5)
                {
                    IRiscBackEnd5 backend = BackEnd as IRiscBackEnd5;
                    // The adapter turns the string into bytes using the target byte order and the
                    // back end's string constant alignment.
                    byte[] aBytes = (m_codeadapter as ICodeAdapter5).GetStringBytes(literalvalue.String, tc, MotorolaByteOrder, backend.StringConstantAlignment);
                    backend.CodeLoadStringByteArray(literalvalue.String, aBytes, tc, TopOfStack.Register);
                }
                else
                {
                    BackEnd.CodeLoadConstant(literalvalue.String, tc, TopOfStack.Register);
                }
                // Alignment of the string constant is recorded on the entry: 4 bytes when implied
                // by the target, else 2 bytes when LDCON16 exists, else left unchanged.
                if (GetProperty(CodegeneratorProperties.K_IMPLICIT_CONSTANT_ALIGNMENT_4))
                {
                    // stringconstants aligned to 4 bytes
                    TopOfStack.Alignment = RiscAttributes.ALIGNMENT_4_BYTE_ALIGNED;
                }
                else if (GetProperty(CodegeneratorProperties.K_HAS_LDCON16))
                {
                    // stringconstants aligned to 2 bytes
                    TopOfStack.Alignment = RiscAttributes.ALIGNMENT_2_BYTE_ALIGNED;
                }
            }
            else
            {
                // Every non-string literal goes through the shared 64-bit union and is loaded from
                // its long field.
                GetLiteral(literalvalue, tc, ref m_Int64Union);
                BackEnd.CodeLoadConstant(m_Int64Union.m_long, tc, TopOfStack.Register);
            }
        }
    }
}
