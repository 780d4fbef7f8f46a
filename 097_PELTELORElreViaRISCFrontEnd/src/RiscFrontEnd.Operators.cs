/*
 * Turns one operator expression into back-end instructions by register allocation. Each operand is
 * generated recursively through Adapter, with its result register read from TopOfStack. The
 * operator is emitted with BackEnd.CodeOperator, or as jumps and labels for conditional forms, and
 * the result register is written back to TopOfStack for the caller. Operand registers that are not
 * reused as the destination are freed along the way. Some operators are handed off early: thread
 * and cycle-counter operators, register/memory forms, and vector operators. Constant operands are
 * offered first to GenerateOpConst before falling back to registers.
 */
#region Using directives

using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.CustomErrors;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

#endregion


namespace PELTELOR.ElreVia.RISCFrontEnd
{
	public partial class RiscFrontEnd :
		ICodegenerator11, ICodegenerator10, ICodegenerator9,
		ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5,
		ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator,
		IRiscFrontEnd3, IRiscFrontEnd2, IRiscFrontEnd,
		ICodeRelocater2, ICodeRelocater,
		IDisassembler2, IDisassembler,
		ICPPCompatibleCodegenerator,
		ISubroutineCodegenerator
	{
		#region ICodegenerator interface

        /// <summary>
        /// Returns true when code was emitted or the operator was otherwise accepted, and false
        /// only from the default case. Most cases follow one pattern: PushAttributes,
        /// Adapter.Generate, read TopOfStack.Register, PopAttributes. The register is captured
        /// before the pop and assigned after it, so the result ends up in the entry that is current
        /// once the operand frame is gone. anNestingDepths holds one depth per operand and is used
        /// to pick evaluation order for two-operand forms.
        /// </summary>
        public bool Generate(IOperatorExpression op, int[] anNestingDepths, ICompiledType type)
        {
            // These two locals only serve as ref slots for NeedsExternalFunctionCall; their values
            // afterwards are not read here.
            string strFBName = "";
            TypeClass funcInstanceMode = TypeClass.MaxValue;
            // Operators that need an external function block call must never reach this method, so
            // the check is an assertion rather than a branch.
            BackEnd.Assert(!NeedsExternalFunctionCall(op, op.Type, ref strFBName, ref funcInstanceMode), "Operator needs external function call");

            // Thread and SetCycleCounter take no operands: a fresh register is allocated and
            // passed as the destination with both source registers null, and it becomes the
            // expression's value.
            if (op.Code == Operator.Thread)
            {
                IRegister regTaskReady = BackEnd.AllocateRegister(TypeClass.Dword);
                BackEnd.CodeOperator(op.Code, TypeClass.Dword, null, null, ref regTaskReady);
                TopOfStack.Register = regTaskReady;
                return true;
            }
            else if (op.Code == Operator.SetCycleCounter)
            {
                IRegister regIgnore = BackEnd.AllocateRegister(TypeClass.Int);
                BackEnd.CodeOperator(op.Code, TypeClass.Int, null, null, ref regIgnore);
                TopOfStack.Register = regIgnore;
                return true;              
            }
            else if (GenerateRegMemOp(op,type))
            {
                return true;
            }
            else if (op.Code == Operator.VecSet || op.Code == Operator.VecSetAt)
            {
                return GenerateOpVecSet(op, anNestingDepths, type.Class);
            }
            else if (op.Code == Operator.VecGet || op.Code == Operator.VecGetAt)
            {
                return GenerateVecLoad(op);
            }
            else if (op.Code == Operator.VecStore)
            {
                return GenerateVecStore(op);
            }
            else if (IsVectorOperator(op.Code))
            {
                return GenerateOpVec(op, anNestingDepths);
            }

            TypeClass opType = op.Operands[0].Type.Class;
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0))
                opType = op.Operands[0].Type.DeRefType.Class;
            // Only MultiCompare reads the operand count; every other case indexes fixed operand
            // positions.
            int nOpCount = op.Operands.Length;
            switch (op.Code)
            {
                // Assign and ActionCall just generate their first operand. The register left on
                // top is carried across PopAttributes and restored, because the pop would
                // otherwise drop it.
                case Operator.Assign:
                case Operator.ActionCall:
                {
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    IRegister rRegAfter = TopOfStack.Register;
                    PopAttributes();
                    TopOfStack.Register = rRegAfter;
                    break;
                }
                // AndThen and OrElse are delegated so the second operand can be skipped at run
                // time.
                case Operator.AndThen:
                case Operator.OrElse:
                    GenerateShortCircuit(op, type);
                    break;
                // Three operands (two start values and a count) are generated in order. The count
                // register is passed as the destination and holds the result, so only the two
                // start registers are freed. The element class comes from the first operand's base
                // type.
                case Operator.CompareBytes:
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    IRegister rRegStart0 = TopOfStack.Register;
                    PopAttributes();
                    PushAttributes();
                    Adapter.Generate(op.Operands[1]);
                    IRegister rRegStart1 = TopOfStack.Register;
                    PopAttributes();
                    PushAttributes();
                    Adapter.Generate(op.Operands[2]);
                    IRegister rRegCount = TopOfStack.Register;
                    PopAttributes();
                    BackEnd.CodeOperator(op.Code, op.Operands[0].Type.BaseType.Class, rRegStart0, rRegStart1, ref rRegCount);
                    BackEnd.FreeRegister(rRegStart0);
                    BackEnd.FreeRegister(rRegStart1);
                    TopOfStack.Register = rRegCount;

                    break;
                // The flag register serves as both second source and destination, and it carries
                // the result; only rRegCurrent is released.
                case Operator.FillStringBits:
                    PushAttributes();
                    Adapter.Generate(op.Operands[0]);
                    IRegister rRegCurrent = TopOfStack.Register;
                    PopAttributes();
                    PushAttributes();
                    Adapter.Generate(op.Operands[1]);
                    IRegister rRegFlag = TopOfStack.Register;
                    PopAttributes();
                    BackEnd.CodeOperator(op.Code, op.Operands[0].Type.BaseType.Class, rRegCurrent, rRegFlag, ref rRegFlag);
                    BackEnd.FreeRegister(rRegCurrent);
                    TopOfStack.Register = rRegFlag;
                    break;
                case Operator.Add:
                case Operator.Sub:
                case Operator.Div:
                case Operator.Mul:
                case Operator.Exp:
                case Operator.BitAnd:
                case Operator.BitOr:
                case Operator.BitXor:
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                case Operator.Rem:
                case Operator.Mod:
                case Operator.Ror:
                case Operator.Rol:
                case Operator.Shl:
                case Operator.Shr:
                case Operator.SignExtend:
                    {
                    // Every case grouped here, including SignExtend and the shifts, must have
                    // exactly two operands.
                    BackEnd.Assert(op.Operands.Length == 2, "Only 2 operands exptected!");

                    TypeClass resultType = type.Class;
                    IExpression expr0 = op.Operands[0];
                    IExpression expr1 = op.Operands[1];
                    IExpression exprReg = null;
                    IRegister regReg = null;
                    // GenerateOpConst returns true when it has emitted the whole operation with a
                    // constant form, and then this case is finished. When it returns false it may
                    // still have loaded one operand into regReg, reported as exprReg. That operand
                    // is then reused below instead of being generated again.
                    if (GenerateOpConst(op.Code, resultType, expr0, expr1, out exprReg, out regReg) == false)
                    {
                        bool reverse = false;
                        // The deeper operand is generated first. For example, depths {1, 3} swap
                        // the expressions, so operand 1 is evaluated before operand 0. The reverse
                        // flag still routes operand 0's register to reg0 and operand 1's to reg1,
                        // which keeps non-commutative operators such as Sub, Div and Shl in the
                        // right order.
                        if (anNestingDepths[0] < anNestingDepths[1])
                        {
                            expr0 = op.Operands[1];
                            expr1 = op.Operands[0];
                            reverse = true;
                        }
                        IRegister reg0 = null;
                        IRegister reg1 = null;
                        if (expr0 != exprReg)
                        {
                            PushAttributes();
                            Adapter.Generate(expr0);
                            if (reverse)
                                reg1 = TopOfStack.Register;
                            else
                                reg0 = TopOfStack.Register;
                            PopAttributes();
                        }
                        else
                            if (reverse)
                                reg1 = regReg;
                            else
                                reg0 = regReg;
                        if (expr1 != exprReg)
                        {
                            PushAttributes();
                            Adapter.Generate(expr1);
                            if (reverse)
                                reg0 = TopOfStack.Register;
                            else
                                reg1 = TopOfStack.Register;
                            PopAttributes();
                        }
                        else
                            if (reverse)
                                reg0 = regReg;
                            else
                                reg1 = regReg;

                        // Writing into reg1 is allowed only for commutative operators, since reg0
                        // and reg1 keep their operand order. Otherwise reg0 is always the
                        // destination, and the source register not chosen is freed.
                        if (DestIsSecondOp && Adapter.IsCommutative(op.Code))
                        {
                            BackEnd.CodeOperator(op.Code, resultType, reg0, reg1, ref reg1);
                            BackEnd.FreeRegister(reg0);
                            TopOfStack.Register = reg1;
                        }
                        else
                        {
                            BackEnd.CodeOperator(op.Code, resultType, reg0, reg1, ref reg0);
                            BackEnd.FreeRegister(reg1);
                            TopOfStack.Register = reg0;
                        }
                    }
                    break;
                    }
                case Operator.BitNot:
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        IRegister reg0 = TopOfStack.Register;
                        PopAttributes();
                        // BitNot writes into a newly allocated register of the result class and
                        // then frees the operand register, unlike the unary cases below, which
                        // overwrite the operand register in place.
                        IRegister reg1 = BackEnd.AllocateRegister(type.Class);
                        BackEnd.CodeOperator(op.Code, type.Class, reg0, null, ref reg1);
                        BackEnd.FreeRegister(reg0);
                        TopOfStack.Register = reg1;
                        break;
                    }
                case Operator.Neg:
                case Operator.Sin:
                case Operator.Cos:
                case Operator.Sqrt:
                case Operator.Log:
                case Operator.Ln:
                case Operator.Tan:
                case Operator.ASin:
                case Operator.ACos:
                case Operator.ATan:
                case Operator.Trunc:
                case Operator.Round:
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        IRegister reg0 = TopOfStack.Register;
                        PopAttributes();
                        // The operand register is both source and destination, so nothing needs
                        // freeing and the same register becomes the result.
                        BackEnd.CodeOperator(op.Code, type.Class, reg0, null, ref reg0);
                        TopOfStack.Register = reg0;
                        break;
                    }
                case Operator.Abs:
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        IRegister reg0 = TopOfStack.Register;
                        PopAttributes();
                        // Abs emits an instruction only for signed operand classes. For an
                        // unsigned operand the generated value is passed through unchanged as the
                        // result.
                        TopOfStack.Register = reg0;
                        if (Adapter.IsSigned(opType))
                            BackEnd.CodeOperator(op.Code, type.Class, reg0, null, ref reg0);
                        break;
                    }
                // Addr and the TestMode operators share the comparison path, so each must have two
                // operands, since Operands[1] is read unconditionally.
                case Operator.Eq:
                case Operator.Neq:
                case Operator.Lt:
                case Operator.Gt:
                case Operator.Le:
                case Operator.Ge:
                case Operator.Addr:
                case Operator.TestModeSet:
                case Operator.TestModeReset:
                case Operator.TestModeChange:
                case Operator.TestModeHold:
                case Operator.TestModeToggle:
                    {
                        // OptimizeJump is read from the entry current on entry, before any operand
                        // is generated, because a surrounding condition uses it to ask for a
                        // direct jump instead of a boolean value.
                        bool optJump = TopOfStack.OptimizeJump;
                        IExpression expr0 = op.Operands[0];
                        IExpression expr1 = op.Operands[1];
                        IExpression exprReg = null;
                        IRegister regReg = null;
                        // The constant attempt here is typed with opType, the operand class,
                        // because the comparison is made on the operands rather than on the
                        // boolean result.
                        if (GenerateOpConst(op.Code, opType, expr0, expr1, out exprReg, out regReg) == false)
                        {
                            expr0 = op.Operands[0];
                            expr1 = op.Operands[1];
                            bool reverse = false;
                            if (anNestingDepths[0] < anNestingDepths[1])
                            {
                                expr0 = op.Operands[1];
                                expr1 = op.Operands[0];
                                reverse = true;
                            }
                            IRegister reg0 = null;
                            IRegister reg1 = null;
                            if (expr0 != exprReg)
                            {
                                PushAttributes();
                                Adapter.Generate(expr0);
                                if (reverse)
                                    reg1 = TopOfStack.Register;
                                else
                                    reg0 = TopOfStack.Register;
                                PopAttributes();
                            }
                            else
                                if (reverse)
                                    reg1 = regReg;
                                else
                                    reg0 = regReg;
                            if (expr1 != exprReg)
                            {
                                PushAttributes();
                                Adapter.Generate(expr1);
                                if (reverse)
                                    reg0 = TopOfStack.Register;
                                else
                                    reg1 = TopOfStack.Register;
                                PopAttributes();
                            }
                            else
                                if (reverse)
                                    reg0 = regReg;
                                else
                                    reg1 = regReg;
                            // In jump mode the condition is negated when the caller wants the jump
                            // taken on false. If BackEnd.CodeJump succeeds, Register and Label are
                            // cleared to tell the caller that the branch was emitted and no value
                            // exists, and both operand registers are freed.
                            if (optJump)
                            {
                                BackEnd.Assert(TopOfStack.Label != null, "Label not known");
                                Operator jumpOp = op.Code;
                                if (TopOfStack.JumpIfFalse)
                                    jumpOp = Adapter.NegateCondition(jumpOp);
                                if (BackEnd.CodeJump(jumpOp, opType, reg0, reg1, TopOfStack.Label))
                                {
                                    TopOfStack.Register = null;
                                    TopOfStack.Label = null;
                                    BackEnd.FreeRegister(reg0);
                                    BackEnd.FreeRegister(reg1);
                                    break;
                                }
                            }
                            // Reached when no jump was requested or CodeJump declined. The result
                            // normally overwrites reg0, but a Reference register is never
                            // overwritten: a separate Bit register receives the result.
                            IRegister regDest = reg0;
                            if (reg0.Type == RegisterType.Reference)
                                regDest = BackEnd.AllocateRegister(TypeClass.Bit);
                            if (reg0.Type == RegisterType.ReferenceLessOperatorCmp)
                            {
                                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                                    regDest = BackEnd.AllocateRegister(TypeClass.Bit);
                            }
                            BackEnd.CodeOperator(op.Code, opType, reg0, reg1, ref regDest);
                            // A Reference operand was not reused, so it is released here.
                            // Otherwise any partner register the back end attached to the
                            // destination is freed and detached, so it does not outlive the
                            // comparison.
                            if (reg0.Type == RegisterType.Reference)
                            {
                                BackEnd.FreeRegister(reg0);
                            }
                            else if (regDest.PartnerReg != null)
                            {
                                BackEnd.FreeRegister(regDest.PartnerReg);
                                regDest.PartnerReg = null;
                            }
                            if (reg0.Type == RegisterType.ReferenceLessOperatorCmp)
                            {
                                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0))
                                    BackEnd.FreeRegister(reg0);
                            }
                            BackEnd.FreeRegister(reg1);

                            TopOfStack.Register = regDest;
                        }
                        break;
                    }
                // INI and time have no code here; reaching either case trips the assertion, after
                // which the method still returns true.
                case Operator.Ini:
                    BackEnd.Assert(false, "Operator INI not defined!");
                    break;
                case Operator.Time:
                    BackEnd.Assert(false, "Operator time needs external function call");
                    break;
                // The dereference forms keep operands in source order regardless of nesting depth,
                // and the result always lands in reg0.
                case Operator.Deref:
                case Operator.DerefLeft:
                case Operator.DerefRight:
                case Operator.DerefStrCopy:
                    {
                        TypeClass resultType = type.Class;
                        IExpression expr0 = op.Operands[0];
                        IExpression expr1 = op.Operands[1];
                        IExpression exprReg = null;
                        IRegister regReg = null;
                        if (GenerateOpConst(op.Code, resultType, expr0, expr1, out exprReg, out regReg) == false)
                        {
                            IRegister reg0 = null;
                            IRegister reg1 = null;
                            if (expr0 != exprReg)
                            {
                                PushAttributes();
                                Adapter.Generate(expr0);
                                reg0 = TopOfStack.Register;
                                PopAttributes();
                                // For DerefStrCopy, a first operand that is an intermediate result
                                // is extended to the result class before the operation is emitted.
                                if (op.Code == Operator.DerefStrCopy)
                                    if (IsIntermediateResult(expr0))
                                        CodeExtendRegister(resultType, reg0);
                            }
                            else
                                reg0 = regReg;
                            if (expr1 != exprReg)
                            {
                                PushAttributes();
                                Adapter.Generate(expr1);
                                reg1 = TopOfStack.Register;
                                PopAttributes();
                            }
                            else
                                reg1 = regReg;

                            BackEnd.CodeOperator(op.Code, resultType, reg0, reg1, ref reg0);

                            BackEnd.FreeRegister(reg1);
                            TopOfStack.Register = reg0;
                        }
                        break;
                    }
                // Range computes (operand0 - operand1) + operand2. For example, operands 10, 3 and
                // 5 give 7 after the Sub and 12 after the Add. DestIsSecondOp decides whether the
                // running value is kept in reg1/reg2 or in reg0.
                case Operator.Range:
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        IRegister reg0 = TopOfStack.Register;
                        PopAttributes();
                        PushAttributes();
                        Adapter.Generate(op.Operands[1]);
                        IRegister reg1 = TopOfStack.Register;
                        PopAttributes();
                        if (DestIsSecondOp)
                        {
                            BackEnd.CodeOperator(Operator.Sub, type.Class, reg0, reg1, ref reg1);
                            BackEnd.FreeRegister(reg0);
                        }
                        else
                        {
                            BackEnd.CodeOperator(Operator.Sub, type.Class, reg0, reg1, ref reg0);
                            BackEnd.FreeRegister(reg1);
                        }

                        // The third operand is generated only after the subtraction, so only one
                        // of reg0 and reg1 is still allocated while it is evaluated.
                        PushAttributes();
                        Adapter.Generate(op.Operands[2]);
                        IRegister reg2 = TopOfStack.Register;
                        PopAttributes();
                        if (DestIsSecondOp)
                        {
                            BackEnd.CodeOperator(Operator.Add, type.Class, reg1, reg2, ref reg2);
                            BackEnd.FreeRegister(reg1);
                            TopOfStack.Register = reg2;
                        }
                        else
                        {
                            BackEnd.CodeOperator(Operator.Add, type.Class, reg0, reg2, ref reg0);
                            BackEnd.FreeRegister(reg2);
                            TopOfStack.Register = reg0;
                        }
                        break;
                    }
                // Operand 0 is a selector and operands 1 to n-1 are candidate values. Candidate i
                // is chosen when the selector equals i-1, and the last candidate is taken without
                // a test as the fallback. With four operands, selector 0 gives operand 1, selector
                // 1 gives operand 2, and any other value gives operand 3. With two operands there
                // is no test at all.
                case Operator.MultiCompare:
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        IRegister regVal = TopOfStack.Register;
                        PopAttributes();
                        string strLastLabel = Adapter.MakeUniqueLabel(Operator.MultiCompare + "_END");
                        string strNextLabel = Operator.MultiCompare + "_NEXT";
                        string strActLabel = "";
                        // Every branch moves its value into this single register, so the result is
                        // in the same place whichever path runs.
                        IRegister regOutReg = BackEnd.AllocateRegister(type.Class);
                        for (int i = 1; i < nOpCount; i++)
                        {
                            // The label created in the previous iteration is defined here, at the
                            // start of the next candidate, which is where a failed selector test
                            // lands.
                            if (i > 1)
                                BackEnd.DefineLabel(strActLabel);
                            IRegister regCmpValReg;
                            // Skip last compare
                            if (i < nOpCount - 1)
                            {
                                strActLabel = Adapter.MakeUniqueLabel(strNextLabel + i);
                                // Compare register and constant value
                                IRegister regCmpVal;
                                if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
                                    regCmpVal = BackEnd.AllocateRegister(opType);
                                else
                                    regCmpVal = BackEnd.AllocateRegister(TypeClass.Dint);
                                // The candidate index i-1 goes through the shared m_Int64Union
                                // field as a long constant. The immediate form is tried first, and
                                // the constant is loaded into the compare register only if
                                // CodeOperatorConst declines.
                                m_Int64Union.m_long = i - 1;
                                if (!BackEnd.CodeOperatorConst(Operator.Neq, opType, regVal, m_Int64Union.m_long, ref regCmpVal, false))
                                {
                                    BackEnd.CodeLoadConstant(m_Int64Union.m_long, opType, regCmpVal);
                                    BackEnd.CodeOperator(Operator.Neq, opType, regVal, regCmpVal, ref regCmpVal);
                                }
                                // Skip to next label if the selector differs
                                BackEnd.CodeJump(regCmpVal, strActLabel, false);
                                BackEnd.FreeRegister(regCmpVal);
                            }
                            PushAttributes();
                            Adapter.Generate(op.Operands[i]);
                            regCmpValReg = TopOfStack.Register;
                            PopAttributes();
                            // Move compare value to output register
                            BackEnd.CodeMove(regCmpValReg, regOutReg);
                            // The candidate's own register is released once its value has been
                            // copied into regOutReg.
                            BackEnd.FreeRegister(regCmpValReg);
                            // Last product was evaluated. Jump to end
                            if (i < nOpCount - 1)
                                BackEnd.CodeJump(strLastLabel);
                        }
                        // Last products are evaluated
                        BackEnd.DefineLabel(strLastLabel);

                        // The selector register stays live through the whole chain, because each
                        // test reads it, and is freed only after the end label.
                        BackEnd.FreeRegister(regVal);
                        TopOfStack.Register = regOutReg;
                        break;
                    }
                // Operand 0 is a condition; operand 1 is generated on the fall-through path and
                // operand 2 after strNoLabel. Both labels are unique per use, so nested Sel
                // expressions do not clash.
                case Operator.Sel:
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        IRegister regCon = TopOfStack.Register;
                        PopAttributes();
                        string strEndLabel = Adapter.MakeUniqueLabel(Operator.Sel + "_END");
                        string strNoLabel = Adapter.MakeUniqueLabel(Operator.Sel + "_NEXT");
                        IRegister regJumpReg;
                        // A direct compare-against-zero jump is tried first. If the back end
                        // declines, the condition is compared with zero into regCon, using an
                        // immediate if possible or otherwise a zero loaded into a temporary Bit
                        // register, and a plain conditional jump follows.
                        if (!BackEnd.CodeJump(Operator.Neq, TypeClass.Bit, regCon, 0, strNoLabel))
                        {
                            if (!BackEnd.CodeOperatorConst(Operator.Neq, TypeClass.Bit, regCon, 0, ref regCon, false))
                            {
                                regJumpReg = BackEnd.AllocateRegister(TypeClass.Bit);
                                BackEnd.CodeLoadConstant(0, TypeClass.Bit, regJumpReg);
                                BackEnd.CodeOperator(Operator.Neq, TypeClass.Bit, regCon, regJumpReg, ref regCon);
                                BackEnd.FreeRegister(regJumpReg);
                            }
                            BackEnd.CodeJump(regCon, strNoLabel, false);
                        }
                        // The condition register is freed before either branch is generated, so
                        // the branches may reuse it.
                        BackEnd.FreeRegister(regCon);
                        PushAttributes();
                        Adapter.Generate(op.Operands[1]);
                        IRegister regYes = TopOfStack.Register;
                        PopAttributes();
                        BackEnd.CodeJump(strEndLabel);
                        BackEnd.DefineLabel(strNoLabel);
                        PushAttributes();
                        Adapter.Generate(op.Operands[2]);
                        IRegister regNo = TopOfStack.Register;
                        PopAttributes();
                        // The second branch copies its value into regYes, so both paths leave the
                        // result in regYes after the end label.
                        BackEnd.CodeMove(regNo, regYes);
                        BackEnd.DefineLabel(strEndLabel);

                        BackEnd.FreeRegister(regNo);
                        TopOfStack.Register = regYes;
                        break;
                    }
                case Operator.OperatorCall:
                    {
                        PushAttributes();
                        Adapter.Generate(op.Operands[0]);
                        IRegister regLeft = TopOfStack.Register;
                        PopAttributes();
                        PushAttributes();
                        Adapter.Generate(op.Operands[1]);
                        IRegister regRight = TopOfStack.Register;
                        PopAttributes();

                        IRegister regDest = null;
                        // The back end receives Dint with a null destination. The left operand's
                        // register is taken as the result, and only the right one is freed.
                        BackEnd.CodeOperator(op.Code, TypeClass.Dint, regLeft, regRight, ref regDest);
                        BackEnd.FreeRegister(regRight);
                        TopOfStack.Register = regLeft;
                        break;
                    }
                default:
                    // Any operator not matched above trips the assertion and is reported to the
                    // caller as not generated.
                    BackEnd.Assert(false, "RiscFrontEnd: Unknown operator");
                    return false;
            }
            // Every handled case arrives here, including comparisons that became a direct jump, in
            // which case TopOfStack.Register is null.
            return true;
        }
        #endregion
	}
}
