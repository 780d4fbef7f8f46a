/*
 * Part of the RISC front end: it patches relocated 32-bit words in a code stream, provides
 * code-generation helpers for conditions, short-circuit logic and operations with a literal
 * operand, and reports what the back end supports. Most helpers first try a more specific back-end
 * interface or call and fall back to a more general one when the cast gives null or the call
 * returns false. Sub-expressions are generated between PushAttributes and PopAttributes, and their
 * result register is read from TopOfStack before the frame is popped. Whoever takes a register
 * from TopOfStack must free it, and a null TopOfStack.Label tells the caller a conditional jump
 * was already emitted.
 */
using System;
using System.Text;
using System.IO;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.RISCFrontEnd
{   
    #region RiscFrontEnd

    public partial class RiscFrontEnd : 
        ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8,
        ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4,
        ICodegenerator3, ICodegenerator2, ICodegenerator, IRiscFrontEnd3, 
        IRiscFrontEnd2, IRiscFrontEnd, ICodeRelocater2, ICodeRelocater, 
        IDisassembler2, IDisassembler, ICPPCompatibleCodegenerator, ISubroutineCodegenerator
    {

        #region ICodeRelocater 

        /// <summary>
        /// When the back end implements ICodeRelocater2 it does the whole job; otherwise a
        /// direct-call relocation first has its 4 bytes zeroed, so the following add leaves exactly
        /// the base address in the word. Example: a word holding 0x1234 at reloc.Offset becomes
        /// 0x8000 for a base of 0x8000.
        /// </summary>
        public void DoRelocation(Stream bytestream, IRelocation reloc, int uiDataBaseAddress)
        {
            ICodeRelocater2 cr2 = BackEnd as ICodeRelocater2;
            if (cr2 != null)
            {
                cr2.DoRelocation(bytestream, reloc, uiDataBaseAddress);
            }
            else
            {
                if (reloc is IDirectCallRelocation)
                {
                    byte[] bytes = { 0, 0, 0, 0 };
                    // The caller's stream position is saved and restored so later writes continue
                    // where they were.
                    long bytepos = bytestream.Position;
                    bytestream.Position = reloc.Offset;
                    bytestream.Write(bytes, 0, 4);
                    bytestream.Position = bytepos;
                }
                // The offset overload may in turn hand the work to a back end implementing
                // ICodeRelocater.
                DoRelocation(bytestream, reloc.Offset, uiDataBaseAddress);
            }
        }

        /// <summary>
        /// Adds uiDataBaseAddress to the 32-bit word at uiCodeOffset, in place, and restores the
        /// stream position afterwards.
        /// </summary>
        public void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress)
        {
            ICodeRelocater cr = BackEnd as ICodeRelocater;
            if (cr != null)
            {
                cr.DoRelocation(bytestream, uiCodeOffset, uiDataBaseAddress);
            }
            else
            {
                long oldbytepos = bytestream.Position;
                byte[] bytes = new byte[4];
                Int32Union value = Int32Union.Empty();

                // read from codestream
                bytestream.Position = uiCodeOffset;
                // The four bytes are read in stream order and loaded into the union as they are.
                bytestream.Read(bytes, 0, 4);
                value.SetBytes(bytes);
                // For Motorola byte order the word is swapped before the add and swapped back
                // after it, so the carry runs across the real value and not across reversed bytes.
                if (BackEnd.MotorolaByteOrder)
                    BitHelper.Swap(ref value.m_uint);
                // The int base is cast to uint, so a negative base acts as a subtraction modulo
                // 2^32.
                value.m_uint += (uint)uiDataBaseAddress;
                if (BackEnd.MotorolaByteOrder)
                    BitHelper.Swap(ref value.m_uint);
                value.GetBytes(bytes);

                // write to codestream
                bytestream.Position = uiCodeOffset;
                bytestream.Write(bytes, 0, 4);

                bytestream.Position = oldbytepos;
            }
        }

        #endregion

        private void AppendComment(string stComment)
        {
            BackEnd.AppendComment(stComment);
        }
        /// <summary>
        /// Outputs null and 0 when there is no index info or no index expression; otherwise the
        /// index is evaluated into its own register and the scale comes from BaseSize. Calls must
        /// be paired with HandleIndexPostLoad using the same indexinfo, which frees that register.
        /// </summary>
        private void HandleIndexPreLoad(IIndexInfo indexinfo, IAccessMode am, out IRegister RegIndex, out int nScale)
        {
            RegIndex = null;
            nScale = 0;

            IExpression expr = null;
            if (indexinfo != null)
            {
                expr = indexinfo.IndexExpression;
                nScale = indexinfo.BaseSize;
                AppendComment(string.Format("IndexExpression: {0}, nScale: {1}", expr, nScale));
            }

            if (expr != null)
            {
                // A fresh attribute frame keeps the index evaluation from seeing the caller's jump
                // settings, and the result register must be read before PopAttributes drops the
                // frame.
                PushAttributes();
                Adapter.Generate(expr);
                RegIndex = TopOfStack.Register;
                PopAttributes();
            }
        }

        private void HandleIndexPostLoad(IIndexInfo indexinfo, IRegister RegIndex)
        {
            // The test mirrors HandleIndexPreLoad, so a register is freed only when one was
            // generated there.
            if (indexinfo != null && indexinfo.IndexExpression != null)
            {
                BackEnd.Assert(RegIndex != null, "No index register!");
                BackEnd.FreeRegister(RegIndex);
            }
        }

        /// <summary>
        /// Attributes are created on demand and attached to the expression; SetLabel and
        /// SetRegSwitch use the same pattern, so any of them can run first on a given expression.
        /// </summary>
        private void OverwriteAccessMode(IExpression expr, AccessModeFlags am)
        {
            ExpressionAttribures attributes = GetCGAttributes(expr);
            if (attributes == null)
            {
                attributes = new ExpressionAttribures();
                SetCGAttributes(expr, attributes);
            }
            attributes.OverwriteAM = am;
        }
        private void SetLabel(IExprement expr, string stLabel)
        {
            ExpressionAttribures attributes = GetCGAttributes(expr);
            if (attributes == null)
            {
                attributes = new ExpressionAttribures();
                SetCGAttributes(expr, attributes);
            }
            attributes.Label = stLabel;
        }
        /// <summary>
        /// Returns null both when no attributes are attached and when no label was set.
        /// </summary>
        private string GetLabel(IExprement expr)
        {
            ExpressionAttribures attributes = GetCGAttributes(expr);
            if (attributes == null)
                return null;
            return attributes.Label;
        }
        private void SetRegSwitch(IExprement expr, IRegister RegSwitch)
        {
            ExpressionAttribures attributes = GetCGAttributes(expr);
            if (attributes == null)
            {
                attributes = new ExpressionAttribures();
                SetCGAttributes(expr, attributes);
            }
            attributes.RegSwitch = RegSwitch;
        }
        /// <summary>
        /// Returns null when no attributes are attached or no switch register was stored.
        /// </summary>
        private IRegister GetRegSwitch(IExprement expr)
        {
            ExpressionAttribures attributes = GetCGAttributes(expr);
            if (attributes == null)
                return null;
            return attributes.RegSwitch;
        }

        private void GenerateConditionalJump(IExpression exprCond, string stLabel, bool bJumpIfFalse)
        {
            // Asks the condition's generator to branch straight to stLabel where it can; a
            // generator that does so clears TopOfStack.Label, which is how this method learns that
            // the jump is already in place.
            PushAttributes(true, stLabel, bJumpIfFalse);
            Adapter.Generate(exprCond);
            IRegister Reg = TopOfStack.Register;
            string stTopOfStackLabel = TopOfStack.Label;
            PopAttributes();
            // A label still present means the condition was only computed into Reg, so the jump on
            // that register is emitted here and the register is freed.
            if (stTopOfStackLabel != null)
            {
                BackEnd.Assert(stTopOfStackLabel == stLabel, "Label redefined");
                BackEnd.Assert(Reg != null, "Condition register not defined!");
                BackEnd.CodeJump(Reg, stLabel, bJumpIfFalse);
                BackEnd.FreeRegister(Reg);
            }
        }

        /// <summary>
        /// All three types must be BOOL or BIT. In jump mode (the enclosing frame's OptimizeJump,
        /// as set by GenerateConditionalJump) the branches target the caller's label and no result
        /// register is left. In value mode the result is left in regOp0 in TopOfStack.Register.
        /// </summary>
        private void GenerateShortCircuit(IOperatorExpression op, ICompiledType type)
        {
            TypeClass tc = type.Class;
            TypeClass tc0 = op.Operands[0].Type.DeRefType.Class;
            TypeClass tc1 = op.Operands[1].Type.DeRefType.Class;
            // check type (expression and subexpressions must be boolean)
            if (tc != TypeClass.BOOL && tc != TypeClass.BIT ||
                tc0 != TypeClass.BOOL && tc0 != TypeClass.BIT ||
                tc1 != TypeClass.BOOL && tc1 != TypeClass.BIT)
            {
                BackEnd.Assert(false, "Invalid type for short-circuit evaluation");
            }
            else
            {
                switch (op.Code)
                {
                    // OR: if(op0) op1: opRes=true else opRes=op2 fi
                    case Operator.LOGIC_OR:
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            IRegister regOp0 = TopOfStack.Register;
                            PopAttributes();

                            // Read after PopAttributes, so these flags are the caller's frame and
                            // not the operand's.
                            bool bOptimizeJump = TopOfStack.OptimizeJump;

                            // The end label is defined only on paths that can jump to it; in
                            // jump-if-false mode the first operand's test goes to the caller's
                            // label, so no end label is emitted.
                            string stEndLabel = Adapter.MakeUniqueLabel("ShortCircuit");
                            if (bOptimizeJump)
                            {
                                BackEnd.Assert(TopOfStack.Label != null, "Label not known");

                                if (TopOfStack.JumpIfFalse)
                                {
                                    CodeJump(Operator.JMPIF, regOp0, 0, TopOfStack.Label);
                                }
                                else
                                {
                                    CodeJump(Operator.JMPIF, regOp0, 0, stEndLabel);
                                }
                            }
                            else
                            {
                                CodeJump(Operator.JMPIF, regOp0, 0, stEndLabel);
                            }

                            // evaluate expr1 and assign to result register
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            IRegister regOp1 = TopOfStack.Register;
                            PopAttributes();

                            if (bOptimizeJump)
                            {
                                if (TopOfStack.JumpIfFalse)
                                {
                                    CodeJump(Operator.JMPIF, regOp1, 0, TopOfStack.Label);
                                }
                                else
                                {
                                    CodeJump(Operator.JMPIFNOT, regOp1, 0, TopOfStack.Label);
                                    BackEnd.DefineLabel(stEndLabel);
                                }
                                // A cleared Label tells GenerateConditionalJump the jump is done,
                                // and a cleared Register stops anyone from freeing the operand
                                // registers freed just below.
                                TopOfStack.Register = null;
                                TopOfStack.Label = null;
                                BackEnd.FreeRegister(regOp0);
                                BackEnd.FreeRegister(regOp1);
                            }
                            else
                            {
                                // Value mode: regOp0 already holds the result when the first jump
                                // is taken; otherwise the second operand's value is copied into
                                // it, so regOp0 is the result on both paths reaching the end
                                // label.
                                BackEnd.CodeMove(regOp1, regOp0);
                                BackEnd.DefineLabel(stEndLabel);
                                BackEnd.FreeRegister(regOp1);
                                TopOfStack.Register = regOp0;
                            }
                        }
                        break;

                    // AND: if NOT(op0) op1: opRes=false else opRes=op2 fi
                    case Operator.LOGIC_AND:
                        {
                            PushAttributes();
                            Adapter.Generate(op.Operands[0]);
                            IRegister regOp0 = TopOfStack.Register;
                            PopAttributes();

                            bool bOptimizeJump = TopOfStack.OptimizeJump;

                            // Mirror of the OR case: in jump-if-false mode the first test goes to
                            // the local end label, which is then defined after the second test; in
                            // jump-if-true mode it goes to the caller's label and the end label is
                            // not used.
                            string stEndLabel = Adapter.MakeUniqueLabel("ShortCircuit");
                            if (bOptimizeJump)
                            {
                                BackEnd.Assert(TopOfStack.Label != null, "Label not known");

                                if (TopOfStack.JumpIfFalse)
                                {
                                    CodeJump(Operator.JMPIFNOT, regOp0, 0, stEndLabel);
                                }
                                else
                                {
                                    CodeJump(Operator.JMPIFNOT, regOp0, 0, TopOfStack.Label);
                                }
                            }
                            else
                            {
                                CodeJump(Operator.JMPIFNOT, regOp0, 0, stEndLabel);
                            }

                            // evaluate expr1 and assign to result register
                            PushAttributes();
                            Adapter.Generate(op.Operands[1]);
                            IRegister regOp1 = TopOfStack.Register;
                            PopAttributes();

                            if (bOptimizeJump)
                            {
                                if (TopOfStack.JumpIfFalse)
                                {
                                    CodeJump(Operator.JMPIF, regOp1, 0, TopOfStack.Label);
                                    BackEnd.DefineLabel(stEndLabel);
                                }
                                else
                                {
                                    CodeJump(Operator.JMPIFNOT, regOp1, 0, TopOfStack.Label);
                                }
                                // Same clean-up as in the OR case, so the caller emits no further
                                // jump and frees nothing.
                                TopOfStack.Register = null;
                                TopOfStack.Label = null;
                                BackEnd.FreeRegister(regOp0);
                                BackEnd.FreeRegister(regOp1);
                            }
                            else
                            {
                                BackEnd.CodeMove(regOp1, regOp0);
                                BackEnd.DefineLabel(stEndLabel);
                                BackEnd.FreeRegister(regOp1);
                                TopOfStack.Register = regOp0;
                            }
                        }
                        break;
                    default:
                        BackEnd.Assert(false, "Invalid operator for short-circuit evaluation");
                        break;
                }
            }
        }
        /// <summary>
        /// Tries three forms in turn: compare with the immediate and branch; load the immediate
        /// into a temporary and do a register-register compare and branch; compute the condition
        /// into the temporary and branch if it is true. The temporary is freed on both fallback
        /// paths.
        /// </summary>
        private void CodeJump(Operator opCondition, IRegister Reg, long lValue, string stEndLabel)
        {
            if (!BackEnd.CodeJump(opCondition, TypeClass.BOOL, Reg, lValue, stEndLabel))
            {
                IRegister RegImm = BackEnd.AllocateRegister(TypeClass.BOOL);
                BackEnd.CodeLoadConstant(lValue, TypeClass.BOOL, RegImm);
                if (!BackEnd.CodeJump(opCondition, TypeClass.BOOL, Reg, RegImm, stEndLabel))
                {
                    // RegImm is both the second operand and the destination, so the constant is
                    // overwritten by the condition result once used.
                    BackEnd.CodeOperator(opCondition, TypeClass.BOOL, Reg, RegImm, ref RegImm);
                    BackEnd.CodeJump(RegImm, stEndLabel, false);
                }
                BackEnd.FreeRegister(RegImm);
            }
        }
        /// <summary>
        /// Frees and clears any result register still in the current frame, so a result nobody
        /// consumed does not stay allocated.
        /// </summary>
        private void FreeLeftOverRegister()
        {
            if (TopOfStack.Register != null)
            {
                BackEnd.FreeRegister(TopOfStack.Register);
                TopOfStack.Register = null;
            }
        }
        /// <summary>
        /// Packs a literal into a 64-bit union and returns true when it fits there; strings return
        /// false so callers take the general path, and an unknown kind asserts and also returns
        /// false.
        /// </summary>
        private bool GetLiteral(ILiteralValue literal, TypeClass tc, ref Int64Union int64union)
        {
            // Zeroing first makes every byte the chosen field does not cover read as zero when
            // m_long is passed on, for example a bool or a single-precision float.
            int64union.m_ulong = 0L;
            switch (literal.KindOf)
            {
                case KindOfLiteral.BOOL:
                    if (literal.Bool)
                        int64union.m_byte0 = 1;
                    return true;

                case KindOfLiteral.INTEGER:
                    int64union.m_long = (Int64)literal.SignedLong;
                    return true;

                case KindOfLiteral.REAL:
                    // A REAL target stores the single-precision bits; any other target type stores
                    // the double.
                    if (tc == TypeClass.REAL)
                        int64union.m_float = (float)literal.Float;
                    else
                        int64union.m_double = literal.Float;
                    return true;

                case KindOfLiteral.UINT:
                    int64union.m_ulong = literal.UnsignedLong;
                    return true;

                case KindOfLiteral.STRING:
                    return false;

                default:
                    BackEnd.Assert(false, "Unknown literal!");
                    return false;
            }
        }


        /// <summary>
        /// Special shortcut for simple operations like add, sub or and, 
        /// where one argument is an constant.
        /// The constant is not load in an extra register, but added as
        /// immediate value.
        /// </summary>
        /// <returns>true, if code was generated, false if code wasn't generated.</returns>
        private bool GenerateOpConst(Operator op, TypeClass tc, IExpression op0, IExpression op1, out IExpression opGenerated, out IRegister regGenerated)
        {
            opGenerated = null;
            regGenerated = null;

            Int64Union int64union = new Int64Union();
            bool bSwapped = false;

            // The right-hand literal is preferred; only when just the left operand is a literal
            // are the operands swapped, and the literal itself is never generated into a register.
            if (op1.IsLiteral && GetLiteral(op1.Literal(m_scope), tc, ref int64union))
            {
                bSwapped = false;
                opGenerated = op0;
            }
            else if (op0.IsLiteral && GetLiteral(op0.Literal(m_scope), tc, ref int64union))
            {
                bSwapped = true;
                opGenerated = op1;
            }
            else
            {
                opGenerated = null;
                regGenerated = null;
                return false;
            }

            if (opGenerated != null)
            {
                PushAttributes();
                Adapter.Generate(opGenerated);
                regGenerated = TopOfStack.Register;
                PopAttributes();

                // Sign extend register if it is an intermediate result because it could be dirty
                if (op == Operator.ADD && !bSwapped && IsIntermediateResult(opGenerated))
                {
                    CodeExtendRegister(tc, regGenerated);
                }

                // Comparisons get extra handling: the swapped operator is mirrored and, in jump
                // mode, a direct compare-and-branch is tried first.
                bool bComparison = Adapter.IsComparison(op);
                if (bComparison)
                {
                    // Swapping the operands mirrors the comparison: 5 < x becomes x > 5. Equality
                    // operators need no change. A signed comparison stays signed.
                    if (bSwapped)
                    {
                        switch (op)
                        {
                            case Operator.LESS:
                                op = Operator.GREATER;
                                break;
                            case Operator.SLESS:
                                op = Operator.SGREATER;
                                break;
                            case Operator.LESSEQ:
                                op = Operator.GREATEREQ;
                                break;
                            case Operator.SLESSEQ:
                                op = Operator.SGREATEREQ;
                                break;
                            case Operator.GREATER:
                                op = Operator.LESS;
                                break;
                            case Operator.SGREATER:
                                op = Operator.SLESS;
                                break;
                            case Operator.GREATEREQ:
                                op = Operator.LESSEQ;
                                break;
                            case Operator.SGREATEREQ:
                                op = Operator.SLESSEQ;
                                break;
                        }
                        // After mirroring, the constant counts as the right operand, so the back
                        // end must not be told the operands were swapped.
                        bSwapped = false;
                    }
                    // In jump mode the operator is negated for jump-if-false and a
                    // compare-with-immediate branch is tried; on success the frame is cleared in
                    // the same way as for short-circuit code, so GenerateConditionalJump emits
                    // nothing more.
                    if (TopOfStack.OptimizeJump)
                    {
                        Operator opJmpOp = op;
                        if (TopOfStack.JumpIfFalse == true)
                            opJmpOp = Adapter.NegateCondition(opJmpOp);
                        if (BackEnd.CodeJump(opJmpOp, tc, regGenerated, int64union.m_long, TopOfStack.Label))
                        {
                            BackEnd.FreeRegister(regGenerated);
                            TopOfStack.Label = null;
                            TopOfStack.Register = null;
                            opGenerated = null;
                            regGenerated = null;
                            return true;
                        }
                    }
                }
                // A float comparison yields a bool, so it gets a separate BOOL target register;
                // integer operations write back into the operand register.
                IRegister RegTarget = regGenerated;
                if (bComparison && regGenerated.Type == RegisterType.FLOAT)
                    RegTarget = BackEnd.AllocateRegister(TypeClass.BOOL);
                if (BackEnd.CodeOperatorConst(op, tc, regGenerated, int64union.m_long, ref RegTarget, bSwapped))
                {
                    if (bComparison)
                    {
                        // On success the float source is no longer needed; for integer comparisons
                        // a partner register attached to the target is freed and unlinked, so only
                        // the result register stays live.
                        if (regGenerated.Type == RegisterType.FLOAT)
                            BackEnd.FreeRegister(regGenerated);
                        else if (RegTarget.PartnerReg != null)
                        {
                            BackEnd.FreeRegister(RegTarget.PartnerReg);
                            RegTarget.PartnerReg = null;
                        }
                    }
                    TopOfStack.Register = RegTarget;
                    opGenerated = null;
                    regGenerated = null;
                    return true;
                }
                // On failure the extra BOOL register is released, while opGenerated and
                // regGenerated stay set, giving the caller the already evaluated operand and its
                // register.
                if (bComparison && regGenerated.Type == RegisterType.FLOAT)
                    BackEnd.FreeRegister(RegTarget);
            }

            return false;
        }
        /// <summary>
        /// Tries four forms in turn: compare with the immediate and branch; compute the condition
        /// against the immediate into a temporary and branch on it; load the immediate and do a
        /// register-register compare and branch; compute the register-register condition and branch
        /// on it. The temporary is freed on every fallback path.
        /// </summary>
        private void GenerateJump(Operator opCond, TypeClass tc, IRegister Reg, long lImm, string stLabel)
        {
            if (!BackEnd.CodeJump(opCond, tc, Reg, lImm, stLabel))
            {
                IRegister RegImm = BackEnd.AllocateRegister(tc);
                if (BackEnd.CodeOperatorConst(opCond, tc, Reg, lImm, ref RegImm, false))
                {
                    BackEnd.CodeJump(RegImm, stLabel, false);
                    BackEnd.FreeRegister(RegImm);
                }
                else
                {
                    BackEnd.CodeLoadConstant(lImm, tc, RegImm);
                    if (BackEnd.CodeJump(opCond, tc, Reg, RegImm, stLabel))
                    {
                        BackEnd.FreeRegister(RegImm);
                    }
                    else
                    {
                        BackEnd.CodeOperator(opCond, tc, Reg, RegImm, ref RegImm);
                        BackEnd.CodeJump(RegImm, stLabel, false);
                        BackEnd.FreeRegister(RegImm);
                    }
                }
            }
        }

        /// <summary>
        /// 8 bytes when the back end reports 64-bit support, otherwise 4; PointerType follows the
        /// same test, with LWORD and DWORD.
        /// </summary>
        public int RegisterSize
        {
            get
            { 
                if (BackEnd10.GetProperty(CodegeneratorProperties.CGPROP_SUPPORTS_64_BIT))
                {
                    return 8;
                }
                else
                {
                    return 4;
                }
            }
        }

        /// <summary>
        /// Lowest runtime version for which set-next-statement is reported as supported.
        /// </summary>
        private static Version s_runtimeVersion_351200 = new Version(3, 5, 12, 0);
        public bool SupportSetNextStatement
        {
            get
            {
               
                if (!m_bRuntimeFeatureSetNextStatement)
                {
                    return false;
                }

                if (m_runtimeVersion < s_runtimeVersion_351200)
                {
                    return false;
                }

                IRiscBackEnd11 backend = m_backend as IRiscBackEnd11;
                return (backend != null) && backend.SupportSetNextStatement;
            }
        }
        public int FloatingGPRegister
        {
            get
            {
                // -1 when the back end does not implement IRiscBackEnd11.
                IRiscBackEnd11 backend = m_backend as IRiscBackEnd11;
                if (backend != null)
                {
                    return backend.FloatingGPRegister;
                }
                return -1;
            }
        }
        #region IDisassembler
        /// <summary>
        /// The compiled code's own disassembly is tried first; only when it returns false and the
        /// back end can disassemble is the raw code stream passed to it. The result is true in
        /// every case.
        /// </summary>
        public bool DisassembleCode(ICompiledCode2 code, IBreakpointList2 bplist, ICompiledPOU5 cpou, TextWriter textwriter)
        {
            if (!code.GenerateDisassembly(textwriter))
            {
                if (BackEnd is IRiscBackEndDisassembler)
                {
                    Stream st = code.GetCode();
                    (BackEnd as IRiscBackEndDisassembler).
                        DisassembleCodeBuffer(st, bplist, cpou, textwriter);
                }
            }
            return true;
        }
        #endregion
        #region IRiscFrontEnd3 Members

        public bool IsIntermediateResult(IExpression expr)
        {
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
            {
                ICodeAdapter6 v6 = m_codeadapter as ICodeAdapter6;
                if (v6 != null)
                {
                    object o = v6.GetExpressionProperty(ExpressionProperties.EXPRPROP_USED_EXPR_IS_RESULT_OF_SUBEXPR, expr);
                    if (o != null && o is bool)
                    {
                        return (bool)o;
                    }
                }
            }
            return false;
        }

        #endregion

        private void CodeCall(ICallExpression call, IRegister RegAddress, bool bExternal, ISignature signToCall)
        {
            if (call != null)
            {
                IRiscBackEnd12 backend = this.BackEnd as IRiscBackEnd12;

                if (backend != null && CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0))
                {
                    backend.DefineBeforeCallBreakpoint(call);
                }
            }
            // Without all three conditions the plain back-end call is used and no exception info
            // is produced.
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0) && ((m_codeadapter as ICodeAdapter6) != null) && (BackEnd as IRiscBackEndExceptionInfo) != null)
            {
                bool bCatchableException = false;
                if (bExternal)
                {
                    bCatchableException = ((ICodeAdapter6)m_codeadapter).GenerateExceptionInfo(signToCall);
                }
                ((IRiscBackEndExceptionInfo)BackEnd).CodeCall(RegAddress, bExternal, bCatchableException);
            }
            else
            {
                BackEnd.CodeCall(RegAddress, bExternal);
            }
        }

        /// <summary>
        /// Does nothing when the back end does not implement IRiscBackEnd6.
        /// </summary>
        public void CodeExtendRegister(TypeClass tc, IRegister Reg)
        {
            if (BackEnd is IRiscBackEnd6)
                ((IRiscBackEnd6)BackEnd).CodeExtendRegister(tc, Reg);
        }
        private bool CPPCompatible(ISignature sign)
        {
            if (sign.POUType == Operator.PROGRAM || sign.POUType == Operator.FUNCTION)
            {
                if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE) 
                && CompilerVersionMgr.CompilerVersionGreaterEq(3,5,3,40))
                        return true;
            }
            return false;
        }
        private bool CPPExternal(ISignature sign)
        {
            if (sign.POUType == Operator.PROGRAM || sign.POUType == Operator.FUNCTION)
            {
                if (sign.HasAttribute(CompileAttributes.ATTRIBUTE_CPPCOMPATIBLE) 
                && CompilerVersionMgr.CompilerVersionGreaterEq(3,5,3,40))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Asserts and returns when the back end has no try/catch support. Otherwise the
        /// breakpoint, the prolog, the optional reload of the instance pointer from its frame slot,
        /// the body in its own attribute frame and the epilog are emitted in that order, so the
        /// reload and the body lie between prolog and epilog.
        /// </summary>
        public void GenerateTrySubroutine(ICompiledPOU cpou, ISequenceStatement seq)
        {
            ITryCatchBackEnd tryCatchBackEnd = this.BackEnd as ITryCatchBackEnd;
            if (tryCatchBackEnd == null)
            {
                BackEnd.Assert(false, "Try/Catch not implemented");
                return;
            }

            this.BackEnd.DefineBreakpoint(seq);
            this.AppendComment("Begin of TryBlock");
            tryCatchBackEnd.GenerateTryProlog();
            if (m_nInstancePointerOffset.HasValue)
            {
                this.BackEnd.CodeLoad(this.PointerType, this.BackEnd.FramePointer, null, m_nInstancePointerOffset.Value, this.BackEnd.InstancePointer, -1);
            }
            PushAttributes();
            Generate(seq);
            PopAttributes();
            tryCatchBackEnd.GenerateTryEpilog();
            this.AppendComment("End of TryBlock");
        }
        
        public bool SupportsTryCatch
        {
            get
            {
                // The reflection test gives the same answer as an is check against
                // ITryCatchBackEnd.
                return typeof(ITryCatchBackEnd).IsAssignableFrom(BackEnd.GetType());
            }
        }


        /// <summary>
        /// Copies the frame pointer into a newly allocated pointer register and leaves it in
        /// TopOfStack for the caller, who must free it.
        /// </summary>
        public void GenerateFramePointer()
        {
            IRegister reg = BackEnd.AllocateRegister(TypeClass.POINTER);
            BackEnd.CodeMove(BackEnd.FramePointer, reg);
            TopOfStack.Register = reg;
        }

        public void GenerateProgramCounter()
        {
        }
        public bool FPUSupport
        {
            get
            {
                // False when the back end does not implement IRiscBackEnd8.
                return (BackEnd is IRiscBackEnd8) && ((BackEnd as IRiscBackEnd8).FPUSupport);
            }
        }
        bool DestIsSecondOp
        {
            get
            {
                // False when there is no back end or it does not implement IRiscBackEnd4;
                // otherwise the back end's own property decides.
                return this.m_backend != null && m_backend is IRiscBackEnd4 && ((m_backend as IRiscBackEnd4).GetProperty(CodegeneratorProperties.CGPROP_DESTINATIONISSECONDOP));
            }
        }
        public bool NeedsAtomicAccessCall(PELTELOR.ElreVia.Core.LanguageModel.TypeClass tc, bool bWrite)
        {
            // False when BackEnd10 is null, so callers take the non-atomic path.
            return BackEnd10 != null && BackEnd10.NeedsAtomicAccessCall(tc, bWrite);
        }
        TypeClass PointerType
        {
            get
            {
                // DWORD by default and LWORD on 64-bit back ends, matching the 4 and 8 bytes of
                // RegisterSize.
                TypeClass type = TypeClass.DWORD;
                if (this.BackEnd10.GetProperty(CodegeneratorProperties.CGPROP_SUPPORTS_64_BIT))
                {
                    type = TypeClass.LWORD;
                }
                return type;
            }
        }
    }
    #endregion
}
