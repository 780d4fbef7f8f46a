using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Linq;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	/// <summary>
	/// Specification of a RISC code generator front end
	/// </summary>
    public partial class RiscFrontEnd : ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator, IRiscFrontEnd3, IRiscFrontEnd2, IRiscFrontEnd, ICodeRelocater2, ICodeRelocater, IDisassembler2, IDisassembler, ICPPCompatibleCodegenerator, ISubroutineCodegenerator
	{
        /// <summary>
        /// Lays the statement out in four parts: switch evaluation and dispatch, then the else code
        /// or a jump to the end label, then each case body preceded by its labels, then the end
        /// label. Bodies are placed after the dispatch, so every path except the last body must
        /// jump to the end label.
        /// </summary>
        public bool Generate(ICaseStatement casest)
        {
            string sCase = Adapter.GetOperatorText(Operator.Case);
            string sEnd = Adapter.GetOperatorText(Operator.End);

            if (m_bDisassemble)
            {
                // The annotation joins the case operator text, the switch expression and the end
                // operator text, and is emitted only in disassembly mode.
                String switchsure = String.Format("{0} ({1}) {2}", sCase, casest.Switch.ToString(), sEnd);
                AppendComment(switchsure);
            }

            string casenstr = Adapter.GetOperatorText(Operator.Casen);

            // A single unique end label, derived from the Casen operator text, is shared by the
            // else branch and every non-final case body.
            string label = Adapter.MakeUniqueLabel(casenstr);

            // The switch value is read from TopOfStack.Register before PopAttributes restores the
            // previous attribute state.
            this.PushAttributes();
            Adapter.Generate(casest.Switch);
            IRegister switchreg = TopOfStack.Register;
            PopAttributes();
            
            // GenerateJumpTable runs before any case label code and uses the same switch register.
            // That register stays allocated until all labels have been generated.
            GenerateJumpTable(casest, switchreg);

            ICase[] listCases = casest.Cases;

            foreach (ICase scase in listCases)
            {
                // Binds the label to the switch register so that generating the label can test the
                // value already computed rather than evaluating the switch again.
                SetRegSwitch(scase.Label, switchreg);
                PushAttributes();
                Adapter.Generate(scase.Label);
                PopAttributes();
            }

            // Freed once all label code is generated; the bodies and the else branch do not read
            // the switch register.
            BackEnd.FreeRegister(switchreg);
            // Code directly after the dispatch runs when no label test branched away. The else
            // body is placed there and then jumps to the end label so it does not fall into the
            // first case body. Without an else, the bare jump skips over all bodies.
            if (casest.Else != null)
            {
                if (m_bDisassemble)
                {
                    AppendComment(Adapter.GetOperatorText(Operator.Else));
                }
                BackEnd.DefineBreakpoint(casest.Else);
                PushAttributes();
                Adapter.Generate(casest.Else);
                PopAttributes();
                BackEnd.CodeJump(label);
            }
            else
            {
                BackEnd.CodeJump(label);
            }
            // Second pass over the same cases: each body is placed after its labels, in the same
            // order as the dispatch pass.
            for (int i = 0; i < listCases.Length; i++)
            {
                ICase scase = listCases[i];

                // GetLabel may return null, in which case no label is defined for that entry.
                string sCaseLabel = GetLabel(scase.Label);

                if (sCaseLabel != null)
                {
                    BackEnd.DefineLabel(sCaseLabel);
                }

                // Each value or range in the label's cases list gets its own label at the body, so
                // a branch for any single entry lands on the same code.
                for (int j = 0; j < scase.Label.cases.Length; j++)
                {
                    string sRangeLabel = GetLabel(scase.Label.cases[j]);
                    if (sRangeLabel != null)
                    {
                        BackEnd.DefineLabel(sRangeLabel);
                    }
                }
                BackEnd.DefineBreakpoint(scase.Controlled);
                PushAttributes();
                Adapter.Generate(scase.Controlled);
                PopAttributes();

                // The last body falls straight into the end label defined below, so it gets no
                // jump. With three cases, bodies 0 and 1 end with a jump and body 2 does not.
                if (i != listCases.Length - 1)
                {
                    BackEnd.CodeJump(label);
                }
            }
            if (m_bDisassemble)
            {
                AppendComment(casenstr);
            }
            // Target of every jump to label emitted above, placed after the last body.
            BackEnd.DefineLabel(label);
            return true;
        }

        /// <param name="bpstate">code will be generated for this statement.</param>
        /// <returns>true if successful</returns>
        public bool Generate(IBreakPointStatement bpstate)
        {
            // Only records a breakpoint location at the current code position; no instructions are
            // generated for the statement itself.
            BackEnd.DefineBreakpoint(bpstate);
            return true;
        }

        /// <summary>
        /// Generates inline code to load string in the adressRegister-register considering wanted start index and wanted length of the string.
        /// </summary>
        /// <param name="RegSrc">Source address of the string </param>
        /// <param name="RegDest">Target address of the string</param>
        /// <param name="uiSize">Size of the string</param>
        /// <param name="tc">Variable type</param>

        public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
        {
            // The helper call is preferred; the inline loop is generated only when
            // CodeCallStringCopy emitted nothing and returned false.
            if (CodeCallStringCopy(RegSrc, RegDest, uiSize, tc))
            {
                return;
            }
            CodeInlineStringCopy(RegSrc, RegDest, uiSize, tc);
        }

        #region Codegenerator 3x support functions
        /// <summary>
        /// Copies the full uiSize bytes through the memcopy helper and then forces a terminator
        /// into the last character slot, so an unterminated source still yields a terminated
        /// destination. For a STRING of size 81, 81 bytes are copied and a zero byte is stored at
        /// offset 80. For a WSTRING of size 162, a zero word is stored at offset 160.
        /// </summary>
        private bool CodeCallStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
        {
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
            {
                if (CodeCallMemcopy(RegSrc, RegDest, uiSize))
                {
                    // Width of the terminator store: a byte for STRING, a word for WSTRING.
                    TypeClass stringNullTermSize = TypeClass.T_BYTE;
                    switch (tc)
                    {
                        case TypeClass.T_STRING:
                            // This decrement happens after the helper call was emitted, so it only
                            // moves the terminator offset and does not shorten the copy.
                            uiSize--; // Just copy terminating 0 of source, not beyond
                            break;
                        case TypeClass.T_WSTRING:
                            stringNullTermSize = TypeClass.T_WORD;
                            uiSize -= 2; // Just copy terminating 0 of source, not beyond
                            break;
                        default:
                            // For any other type, the assert fires and uiSize is left unchanged,
                            // so the zero byte would land at offset uiSize.
                            BackEnd.Assert(false, "Type STRING expected");
                            break;
                    }

                    // The zero is loaded into a DWORD register, but only stringNullTermSize bytes
                    // of it are stored.
                    IRegister RegTerm = BackEnd.AllocateRegister(TypeClass.T_DWORD);
                    BackEnd.CodeLoadConstant(0, TypeClass.T_DWORD, RegTerm);
                    BackEnd.CodeStore(stringNullTermSize, RegDest, null, (int)uiSize, RegTerm);
                    BackEnd.FreeRegister(RegTerm);

                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Generates inline code to copy string in the RegSE-register to string in the RegDE-register considering wanted start index and wanted length of the string.
        /// </summary>
        /// <param name="RegSrc">Source address of the string </param>
        /// <param name="RegDest">Target address of the string</param>
        /// <param name="uiSize">Size of the string</param>
        /// <param name="tc">Variable type</param>
        public void CodeInlineStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
        {
            // Copies a fixed number of characters by index, without looking for the source
            // terminator, and then writes a zero at the stop index. For a STRING of size 5,
            // offsets 0 to 3 are copied and a zero byte goes to offset 4. For a WSTRING of size
            // 10, words at offsets 0, 2, 4 and 6 are copied and a zero word goes to offset 8.
            if (m_bDisassemble)
            {
                BackEnd.AppendComment("stringcopy");
            }

            // Byte step added to the counter per character: 1 for STRING, 2 for WSTRING.
            byte uiOffsetSourceReg = 1;
            TypeClass internalTc = TypeClass.T_BYTE;
            switch (tc)
            {
                case TypeClass.T_STRING:
                    uiSize--; // Just copy terminating 0 of source, not beyond
                    break;
                case TypeClass.T_WSTRING:
                    uiOffsetSourceReg = 2;
                    internalTc = TypeClass.T_WORD;
                    uiSize -= 2; // Just copy terminating 0 of source, not beyond
                    break;
                default:
                    BackEnd.Assert(false, "Type STRING expected");
                    break;
            }

            // RegChar holds each loaded character and also receives the loop-exit comparison
            // result when no fused compare-and-branch is available.
            IRegister RegChar = BackEnd.AllocateRegister(TypeClass.T_DWORD);
            IRegister RegCounter = BackEnd.AllocateRegister(TypeClass.T_BYTE);
            // The counter is a byte offset shared by the source and destination addresses.
            BackEnd.CodeLoadConstant(0, TypeClass.T_DINT, RegCounter);

            string sStartLabel = Adapter.MakeUniqueLabel("__StringCopyStart__");
            string sEndLabel = Adapter.MakeUniqueLabel("__StringCopyEnd__");
            BackEnd.DefineLabel(sStartLabel);
            // Three-tier exit test. The first choice is a single compare-and-branch against the
            // constant uiSize. If that is not available, the comparison is computed into RegChar
            // against an immediate, and if that also fails the constant is loaded into a register
            // first. In the two fallback tiers the branch is taken when the comparison yields
            // true.
            if (!BackEnd.CodeJump(Operator.GreaterEqual, TypeClass.T_DINT, RegCounter, uiSize, sEndLabel))
            {
                if (!BackEnd.CodeOperatorConst(Operator.GreaterEqual, TypeClass.T_DINT, RegCounter, uiSize, ref RegChar, false))
                {
                    BackEnd.CodeLoadConstant(uiSize, TypeClass.T_DINT, RegChar);
                    BackEnd.CodeOperator(Operator.GreaterEqual, TypeClass.T_DINT, RegCounter, RegChar, ref RegChar);
                }
                BackEnd.CodeJump(RegChar, sEndLabel, false);
            }

            // Load and store both use RegCounter as the index, so the source and destination
            // advance together.
            BackEnd.CodeLoad(internalTc, RegSrc, RegCounter, 0, RegChar);
            BackEnd.CodeStore(internalTc, RegDest, RegCounter, 0, RegChar);

            // Advances by one character width; the counter reaches exactly uiSize only when uiSize
            // is a multiple of the step.
            BackEnd.CodeIncrement(RegCounter, uiOffsetSourceReg);
            BackEnd.CodeJump(sStartLabel);
            BackEnd.DefineLabel(sEndLabel);

            // After the loop, RegCounter holds the stop offset, so the terminator is written right
            // after the last copied character.
            BackEnd.CodeLoadConstant(0, TypeClass.T_DWORD, RegChar);
            BackEnd.CodeStore(internalTc, RegDest, RegCounter, 0, RegChar);

            BackEnd.FreeRegister(RegCounter);
            BackEnd.FreeRegister(RegChar);
        }

        /// <summary>
        /// Generates inline code to copy memory at RegSrc to address RegDest
        /// </summary>
        /// <param name="RegSrc">source address </param>
        /// <param name="RegDest">destination address</param>
        /// <param name="count">amount of bytes to copy</param>
        public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
        {
            // The helper call is preferred; the inline byte loop is used only when CodeCallMemcopy
            // returned false without emitting code.
            if (CodeCallMemcopy(RegSrc, RegDest, count))
            {
                return;
            }
            CodeInlineMemcopy(RegSrc, RegDest, count);
        }

        #region Codegenerator 3x support functions
        /// <summary>
        /// Emits an indirect call to the __MEMCOPY helper. Its address is read from a global
        /// variable named SIGNATURE__&lt;signature id&gt;__FP__ADDRESS inside the
        /// IMPLICIT_FUNCTION_POINTERS signature. Arguments go into a freshly allocated stack frame
        /// in this order: destination, source, byte count.
        /// </summary>
        private bool CodeCallMemcopy(IRegister RegSrc, IRegister RegDest, uint uiCount)
        {
            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
            {
                ISignature Funcsig = null;
                ISignature[] vret = Scope.FindSignature("__MEMCOPY");
                // A lookup that finds nothing, or more than one match, is treated as unavailable,
                // and the method falls through to return false.
                if (vret != null && vret.Length == 1)
                {
                    Funcsig = vret[0];
                }
                if (Funcsig != null)
                {
                    ISignature Intsig = null;
                    vret = Scope.FindSignature("IMPLICIT_FUNCTION_POINTERS");
                    if (vret != null && vret.Length == 1)
                    {
                        Intsig = vret[0];
                    }
                    if (Intsig != null)
                    {
                        string sVar = "SIGNATURE__" + Funcsig.Id.ToString() + "__FP__ADDRESS";
                        IVariable varfp = Intsig[sVar];
                        if (varfp != null)
                        {
                            if (m_bDisassemble)
                            {
                                BackEnd.AppendComment("call __memcopy");
                            }

                            object varFlowState = null;
                            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
                            {
                                varFlowState = BackEnd9.PrepareCall(true);
                            }

                            BackEnd.CodeAllocateStack(Funcsig.Size);
                            // Each parameter slot is as large as the function-pointer variable's
                            // type. With a slot size of 4 and displacement d, the arguments sit at
                            // d, d+4 and d+8.
                            int iSlotSize = varfp.CompiledType.Size(Scope);
                            BackEnd.CodeStore(TypeClass.T_POINTER, BackEnd.StackPointer, null, this.ParameterDisplacement, RegDest);
                            BackEnd.CodeStore(TypeClass.T_POINTER, BackEnd.StackPointer, null, this.ParameterDisplacement + iSlotSize, RegSrc);

                            // RegCount first carries the byte count into its slot and is then
                            // reused to hold the helper's address for the call. It is allocated as
                            // a pointer so it can hold both.
                            IRegister RegCount = BackEnd.AllocateRegister(TypeClass.T_POINTER);
                            BackEnd.CodeLoadConstant(uiCount, TypeClass.T_DWORD, RegCount);
                            BackEnd.CodeStore(TypeClass.T_DWORD, BackEnd.StackPointer, null, this.ParameterDisplacement + (2 * iSlotSize), RegCount);

                            int iOffset = varfp.DataLocation.Offset;
                            int iArea = varfp.DataLocation.Area;
                            int iOff = 0;
                            IRegister Reg = null;
                            // Obtains a base register and a residual offset iOff for the global
                            // variable. The IRiscBackEnd3 overload additionally receives the
                            // access type.
                            if (BackEnd is IRiscBackEnd3)
                            {
                                Reg = ((IRiscBackEnd3)BackEnd).GetGlobalDataPointer(TypeClass.T_POINTER, iOffset, iArea, out iOff);
                            }
                            else
                            {
                                Reg = BackEnd.GetGlobalDataPointer(iOffset, iArea, out iOff);
                            }
                            BackEnd.CodeLoad(TypeClass.T_POINTER, Reg, null, iOff, RegCount);
                            CodeCall(null, RegCount, true, Funcsig);
                            // Releases exactly the Funcsig.Size bytes allocated before the
                            // arguments were stored.
                            BackEnd.CodeFreeStack(Funcsig.Size);
                            BackEnd.FreeRegister(RegCount);

                            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
                            {
                                BackEnd9.FinishCall(true, varFlowState);
                            }

                            // Emits no-ops after the external call when the back end supports it
                            // and breakpoint marks after external calls are enabled.
                            if (BackEnd8 != null && m_bGenerateBreakpointMarkAfterExternalCall)
                            {
                                BackEnd8.CodeNops(-1);
                            }

                            return true;
                        }
                    }
                }
            }
            // Reached when the version is too old or any lookup failed; no code has been emitted
            // at this point.
            return false;
        }
        #endregion

        /// <summary>
        /// Generates inline code to copy memory at RegSrc to address RegDest
        /// </summary>
        /// <param name="RegSrc">source address </param>
        /// <param name="RegDest">destination address</param>
        /// <param name="count">amount of bytes to copy</param>
        public void CodeInlineMemcopy(IRegister RegSrc, IRegister RegDest, uint count)
        {
            // Copies count bytes one at a time with an index counter. A count of 0 takes the exit
            // branch at once and copies nothing. No terminator is written.
            if (m_bDisassemble)
            {
                BackEnd.AppendComment("memcopy");
            }

            // As in the string copy, RegChar holds each byte and may also hold the exit-test
            // result.
            IRegister RegChar = BackEnd.AllocateRegister(TypeClass.T_BYTE);
            IRegister RegCounter = BackEnd.AllocateRegister(TypeClass.T_BYTE);
            BackEnd.CodeLoadConstant(0, TypeClass.T_DINT, RegCounter);

            string sStartLabel = Adapter.MakeUniqueLabel("__MemcopyStart__");
            string sEndLabel = Adapter.MakeUniqueLabel("__MemcopyEnd__");

            BackEnd.DefineLabel(sStartLabel);
            if (!BackEnd.CodeJump(Operator.GreaterEqual, TypeClass.T_DINT, RegCounter, count, sEndLabel))
            {
                if (!BackEnd.CodeOperatorConst(Operator.GreaterEqual, TypeClass.T_DINT, RegCounter, count, ref RegChar, false))
                {
                    BackEnd.CodeLoadConstant(count, TypeClass.T_DINT, RegChar);
                    BackEnd.CodeOperator(Operator.GreaterEqual, TypeClass.T_DINT, RegCounter, RegChar, ref RegChar);
                }
                BackEnd.CodeJump(RegChar, sEndLabel, false);
            }

            BackEnd.CodeLoad(TypeClass.T_BYTE, RegSrc, RegCounter, 0, RegChar);
            BackEnd.CodeStore(TypeClass.T_BYTE, RegDest, RegCounter, 0, RegChar);

            BackEnd.CodeIncrement(RegCounter, 1);
            BackEnd.CodeJump(sStartLabel);

            BackEnd.DefineLabel(sEndLabel);

            BackEnd.FreeRegister(RegCounter);
            BackEnd.FreeRegister(RegChar);
        }

        /// <summary>
        /// Generates inline code to compare two strings (== / <>)
        /// </summary>
        /// <param name="oc">==, != (equal, notequal)</param>
        /// <param name="tc">TypeClass tc (T_STRING, T_WSTRING)</param>
        /// <param name="Reg1">Address of first string</param>
        /// <param name="Reg2">Address of second string</param>
        /// <param name="RegDest">Register with result of comparison, 1 if both strings are equal and '==' is set,</param>
        public void CodeStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
        {
            // The helper call is preferred; the inline character loop is used only when
            // CodeCallStringCompare emitted nothing.
            if (CodeCallStringCompare(oc, tc, Reg1, Reg2, ref RegDest))
            {
                return;
            }
            CodeInlineStringCompare(oc, tc, Reg1, Reg2, ref RegDest);
        }

        #region Codegenerator 3x support functions
        /// <summary>
        /// Calls __STRINGCOMPARE or __WSTRINGCOMPARE with the two string addresses. It then reads
        /// the DWORD in the third parameter slot as the helper's result and applies oc between that
        /// value and 0, so Equal gives true when the result is 0.
        /// </summary>
        private bool CodeCallStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
        {
            BackEnd.Assert(tc == TypeClass.T_STRING || tc == TypeClass.T_WSTRING, "String type expected for string compare");

            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0))
            {
                ISignature Funcsig = null;
                ISignature[] vret = null;
                if (tc == TypeClass.T_STRING)
                {
                    vret = Scope.FindSignature("__STRINGCOMPARE");
                }
                else
                {
                    vret = Scope.FindSignature("__WSTRINGCOMPARE");
                }
                if (vret != null && vret.Length == 1)
                {
                    Funcsig = vret[0];
                }
                if (Funcsig != null)
                {
                    ISignature Intsig = null;
                    vret = Scope.FindSignature("IMPLICIT_FUNCTION_POINTERS");
                    if (vret != null && vret.Length == 1)
                    {
                        Intsig = vret[0];
                    }
                    if (Intsig != null)
                    {
                        string sVar = "SIGNATURE__" + Funcsig.Id.ToString() + "__FP__ADDRESS";
                        IVariable varfp = Intsig[sVar];
                        if (varfp != null)
                        {
                            if (m_bDisassemble)
                            {
                                if (tc == TypeClass.T_STRING)
                                {
                                    BackEnd.AppendComment("call __stringcompare");
                                }
                                else
                                {
                                    BackEnd.AppendComment("call __wstringcompare");
                                }
                            }

                            object varFlowState = null;
                            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
                            {
                                varFlowState = BackEnd9.PrepareCall(true);
                            }

                            BackEnd.CodeAllocateStack(Funcsig.Size);
                            int iSlotSize = varfp.CompiledType.Size(Scope);
                            // Slot layout as in the memcopy call: the first string address at
                            // ParameterDisplacement, the second one slot further on.
                            BackEnd.CodeStore(TypeClass.T_POINTER, BackEnd.StackPointer, null, this.ParameterDisplacement, Reg1);
                            BackEnd.CodeStore(TypeClass.T_POINTER, BackEnd.StackPointer, null, this.ParameterDisplacement + iSlotSize, Reg2);
                            int iOffset = varfp.DataLocation.Offset;
                            int iArea = varfp.DataLocation.Area;
                            int iOff = 0;
                            IRegister Reg = null;
                            if (BackEnd is IRiscBackEnd3)
                            {
                                Reg = ((IRiscBackEnd3)BackEnd).GetGlobalDataPointer(TypeClass.T_POINTER, iOffset, iArea, out iOff);
                            }
                            else
                            {
                                Reg = BackEnd.GetGlobalDataPointer(iOffset, iArea, out iOff);
                            }
                            // Reg2a first receives the helper's address and afterwards the result
                            // value read back from the stack frame.
                            IRegister Reg2a = BackEnd.AllocateRegister(TypeClass.T_POINTER);
                            BackEnd.CodeLoad(TypeClass.T_POINTER, Reg, null, iOff, Reg2a);
                            CodeCall(null, Reg2a, true, Funcsig);
                            // The result is read before CodeFreeStack, while the frame allocated
                            // for the call is still in place.
                            BackEnd.CodeLoad(TypeClass.T_DWORD, BackEnd.StackPointer, null, this.ParameterDisplacement + (2 * iSlotSize), Reg2a);
                            BackEnd.CodeFreeStack(Funcsig.Size);

                            // Tries a compare against the immediate 0 first; otherwise loads 0
                            // into a temporary register. RegDest is passed by ref because the back
                            // end may substitute the register.
                            if (!BackEnd.CodeOperatorConst(oc, TypeClass.T_DINT, Reg2a, 0, ref RegDest, false))
                            {
                                IRegister Reg3 = BackEnd.AllocateRegister(TypeClass.T_DWORD);
                                BackEnd.CodeLoadConstant(0, TypeClass.T_DWORD, Reg3);
                                BackEnd.CodeOperator(oc, TypeClass.T_DINT, Reg2a, Reg3, ref RegDest);
                                BackEnd.FreeRegister(Reg3);
                            }
                            BackEnd.FreeRegister(Reg2a);

                            if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
                            {
                                BackEnd9.FinishCall(true, varFlowState);
                            }

                            if (BackEnd8 != null && m_bGenerateBreakpointMarkAfterExternalCall)
                            {
                                BackEnd8.CodeNops(-1);
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Generates inline code to compare two strings character by character.
        /// </summary>
        /// <param name="oc">Comparison operator applied to the first differing characters</param>
        /// <param name="tc">Variable type (T_STRING, T_WSTRING)</param>
        /// <param name="Reg1">Address of first string</param>
        /// <param name="Reg2">Address of second string</param>
        /// <param name="RegDest">Register with result of comparison</param>
        public void CodeInlineStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
        {
            // The loop stops at the first index where either character is zero or the two
            // characters differ, and then applies oc to that final pair. For "AB" and "AC" it
            // stops at index 1 and compares 'B' with 'C'. For "AB" and "AB" it stops at the
            // terminators and compares 0 with 0. For "A" and "AB" it compares 0 with 'B'.
            IRegister RegChar1 = BackEnd.AllocateRegister(TypeClass.T_WORD);
            IRegister RegChar2 = BackEnd.AllocateRegister(TypeClass.T_WORD);
            IRegister RegComp = BackEnd.AllocateRegister(TypeClass.T_BOOL);
            IRegister RegCounter = BackEnd.AllocateRegister(TypeClass.T_DWORD);
            TypeClass internalTc = TypeClass.T_BYTE;
            byte offset = 1;
            // WSTRING reads word-sized characters and steps the index by 2 bytes; other types use
            // bytes.
            if (tc == TypeClass.T_WSTRING)
            {
                internalTc = TypeClass.T_WORD;
                offset = 2;
            }

            // The union turns an unsigned zero into the long expected by CodeLoadConstant.
            m_Int64Union.m_ulong = 0;
            BackEnd.CodeLoadConstant(m_Int64Union.m_long, TypeClass.T_DWORD, RegCounter);

            string sStartLabel = Adapter.MakeUniqueLabel("__STRCMPSTART__");
            string sEndLabel = Adapter.MakeUniqueLabel("__STRCMPEND__");

            BackEnd.DefineLabel(sStartLabel);
            BackEnd.CodeLoad(internalTc, Reg1, RegCounter, 0, RegChar1);
            BackEnd.CodeLoad(internalTc, Reg2, RegCounter, 0, RegChar2);

            // A zero character in either string ends the loop, with both loaded characters still
            // held for the final comparison.
            BackEnd.CodeJump(RegChar1, sEndLabel, true);
            BackEnd.CodeJump(RegChar2, sEndLabel, true);
            // The index is advanced before the equality test, but the compared characters stay in
            // RegChar1 and RegChar2, so the value after exit does not matter.
            BackEnd.CodeIncrement(RegCounter, offset);
            BackEnd.CodeOperator(Operator.Equal, internalTc, RegChar1, RegChar2, ref RegComp);
            // Loops back only while the two characters are equal.
            BackEnd.CodeJump(RegComp, sStartLabel, false);
            BackEnd.DefineLabel(sEndLabel);

            // The final comparison uses the character width, not the caller's tc.
            BackEnd.CodeOperator(oc, internalTc, RegChar1, RegChar2, ref RegDest);

            BackEnd.FreeRegister(RegCounter);
            BackEnd.FreeRegister(RegComp);
            BackEnd.FreeRegister(RegChar2);
            BackEnd.FreeRegister(RegChar1);
        }

        /// <summary>
        /// min or max operator code generation
        /// </summary>
        public void CodeMinMax(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2)
        {
            // The result is left in Reg1. Reg1 < Reg2 is computed, and the move of Reg2 into Reg1
            // is skipped when Reg1 already holds the wanted value. For Min with 3 and 5, the test
            // is true, the branch is taken and Reg1 stays 3. For Max the branch condition is
            // inverted, so 5 is moved into Reg1.
            string label = Adapter.MakeUniqueLabel("__MINMAXLABEL");
            IRegister reg = BackEnd.AllocateRegister(TypeClass.T_BOOL);
            BackEnd.CodeOperator(Operator.Less, tc, Reg1, Reg2, ref reg);
            BackEnd.CodeJump(reg, label, op == Operator.Max);
            BackEnd.CodeMove(Reg2, Reg1);
            BackEnd.DefineLabel(label);
            BackEnd.FreeRegister(reg);
        }

        /// <summary>
        /// sel operator code genertion
        ///</summary>
        public void CodeSel(TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest)
        {
            // If Reg1 equals 1, RegDest is left unchanged; otherwise Reg2 is copied into RegDest.
            // Reg1 is overwritten with the comparison result.
            string label = Adapter.MakeUniqueLabel(Operator.Sel.ToString() + "_END");
            m_Int64Union.m_ulong = 0x00000001;
            // Tries comparing against the immediate 1 first; otherwise the constant is loaded into
            // a temporary boolean register.
            if (!BackEnd.CodeOperatorConst(Operator.BooleanEqual, TypeClass.T_BOOL, Reg1, m_Int64Union.m_long, ref Reg1, false))
            {
                IRegister RegCmp = BackEnd.AllocateRegister(TypeClass.T_BOOL);
                BackEnd.CodeLoadConstant(m_Int64Union.m_long, TypeClass.T_BOOL, RegCmp);
                BackEnd.CodeOperator(Operator.BooleanEqual, TypeClass.T_BOOL, Reg1, RegCmp, ref Reg1);
                BackEnd.FreeRegister(RegCmp);
            }
            BackEnd.CodeJump(Reg1, label, false);
            BackEnd.CodeMove(Reg2, RegDest);
            BackEnd.DefineLabel(label);
        }

        /// <summary>
        /// compare operator code generation
        ///    CodeLComparison()
        ///    generates code for comparison of long integers
        /// </summary>
        public void CodeLIntegerCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest)
        {
            // Reg1 and Reg2 hold the low dword, and their PartnerReg holds the high dword of each
            // value.
            BackEnd.Assert(Adapter.IsLType(tc) && !Adapter.IsReal(tc), "Invalid type for LCompare");

            switch (op)
            {
                case Operator.GreaterEqual:
                case Operator.Less:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.BooleanGreaterEqual:
                case Operator.BooleanLess:
                case Operator.BooleanGreater:
                case Operator.BooleanLessEqual:
                    break;

                // Equality needs no ordering: each half is compared on its own and the two results
                // are combined. For 0x1_00000002 Equal 0x1_00000003, the low halves give false and
                // the high halves give true, and the AND yields false. NotEqual combines the
                // halves with OR instead.
                case Operator.BooleanEqual:
                case Operator.BooleanNotEqual:
                case Operator.Equal:
                case Operator.NotEqual:
                    {
                        IRegister RegTemp = BackEnd.AllocateRegister(TypeClass.T_DWORD);
                        BackEnd.CodeOperator(op, TypeClass.T_DWORD, Reg1, Reg2, ref RegTemp);
                        BackEnd.CodeOperator(op, TypeClass.T_DWORD, Reg1.PartnerReg, Reg2.PartnerReg, ref RegDest);

                        if ((op == Operator.BooleanEqual) || (op == Operator.Equal))
                        {
                            BackEnd.CodeOperator(Operator.BooleanAnd, TypeClass.T_BOOL, RegDest, RegTemp, ref RegDest);
                        }
                        else
                        {
                            BackEnd.CodeOperator(Operator.BooleanOr, TypeClass.T_BOOL, RegDest, RegTemp, ref RegDest);
                        }

                        BackEnd.FreeRegister(RegTemp);
                        return;
                    }

                // Any other operator returns without emitting code, leaving RegDest unchanged.
                default:
                    return;
            }

            /********************************************************/
            /* Low Dword has Index 0 -> unsigned compare can be done*/
            /********************************************************/

            TopOfStack.OptimizeJump = false;

            // The high dword carries the sign, so for signed types it is compared as DINT, while
            // the low dword is always compared unsigned. For -1 against 0, the high halves are
            // 0xFFFFFFFF against 0, and as DINT that is -1 < 0, so Less yields true.
            TypeClass signLow = TypeClass.T_DWORD;
            if (Adapter.IsSigned(tc))
            {
                // Low Dword has signed (except for T_LWORD)
                signLow = TypeClass.T_DINT;
            }

            // If RegDest is also an input, writing the high-half result into it would destroy an
            // operand that the low-half comparison still reads. A separate boolean register
            // receives the result in that case.
            bool ownsDestReg = false;
            IRegister pDestRegLow = RegDest;
            if ((Reg1 == RegDest) || (Reg2 == RegDest))
            {
                // use local low destination register
                ownsDestReg = true;
                pDestRegLow = BackEnd.AllocateRegister(TypeClass.T_BOOL);
            }

            // LabelLow is reached when the high halves are equal; LabelEnd skips the low-half
            // comparison once the high halves have decided the result.
            string LabelEnd = Adapter.MakeUniqueLabel("__LCompareEnd__");
            string LabelLow = Adapter.MakeUniqueLabel("__LCompareLow__");

            // Compare high part, if equal compare low part
            BackEnd.CodeOperator(Operator.BooleanEqual, signLow, Reg1.PartnerReg, Reg2.PartnerReg, ref pDestRegLow);
            // High Dword not equal -> condition true
            BackEnd.CodeJump(pDestRegLow, LabelLow, false);
            // compare high parts of input register
            BackEnd.CodeOperator(op, signLow, Reg1.PartnerReg, Reg2.PartnerReg, ref pDestRegLow);

            // The high halves differed, so their ordering already decides the result.
            BackEnd.CodeJump(LabelEnd);

            BackEnd.DefineLabel(LabelLow);

            // High Dword equal -> compare low Dword of input register
            BackEnd.CodeOperator(op, TypeClass.T_DWORD, Reg1, Reg2, ref pDestRegLow);

            BackEnd.DefineLabel(LabelEnd);

            if (ownsDestReg)
            {
                // Release ressources
                BackEnd.FreeRegister(RegDest);
                // The aliased input register is freed and the caller receives the new result
                // register through the ref parameter.
                RegDest = pDestRegLow;
            }

        }
    }

}
