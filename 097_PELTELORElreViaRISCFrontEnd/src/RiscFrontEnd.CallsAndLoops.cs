/*
 * Emits RISC code for call expressions, expression evaluation, statement sequences and WHILE,
 * REPEAT and FOR loops. Every call path follows the same order: an optional conditional skip,
 * argument assignments, evaluation of the call target, the call itself, output assignments, then
 * loading the return value from the stack and freeing the stack area. CompilerVersionMgr checks
 * decide where the stack is freed and whether BackEnd9.PrepareCall and FinishCall bracket the
 * call. The loop generators share m_stExitLabel and m_stContinueLabel. They save and restore these
 * around each body, so Exit and Continue statements jump to the innermost enclosing loop. Each
 * nested Adapter.Generate runs between PushAttributes and PopAttributes.
 */
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Debugger;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TargetSettings;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
#pragma warning disable 419, 1584, 1581, 1580
	public partial class RiscFrontEnd : ICodegenerator11, ICodegenerator10, ICodegenerator9, ICodegenerator8, ICodegenerator7, ICodegenerator6, ICodegenerator5, ICodegenerator4, ICodegenerator3, ICodegenerator2, ICodegenerator,
		IRiscFrontEnd3, IRiscFrontEnd2, IRiscFrontEnd, ICodeRelocater2, ICodeRelocater, IDisassembler2, IDisassembler, ICPPCompatibleCodegenerator, ISubroutineCodegenerator
	{
		#region Interface
		#region ICodegenerator
		/// <summary>
		/// Handles calls that carry an instance assignment. The instance expression is evaluated
		/// into a register first, and that register is held until the end of the call. When
		/// expInstanceAssignment is null, or the call is a method call, the work goes to
		/// GenerateCall instead. The rest mirrors GenerateCall. The differences are that the
		/// instance register is passed to IRiscBackEnd13 external calls, and where the stack is
		/// freed for compiler versions at or above 3.5.10.0.
		/// </summary>
		public void GenerateCall2(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget, IAssignmentExpression expInstanceAssignment)
		{
			if (expInstanceAssignment == null || calltype == KindOfCall.Method)
			{
				GenerateCall(call, signToCall, calltype, expCallTarget);
			}
			else
			{
				if (m_bDisassemble)
				{
					string sDisassembled = call.ToString();
					AppendComment(sDisassembled);
				}

				string sConditionLabel = null;
				if (call.Condition != null)
				{
					// A unique label marks the end of the call code, so the whole call, argument
					// and output assignments included, can be branched over depending on
					// call.Condition.
					sConditionLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.CONDITIONAL_CALL));
					GenerateConditionalJump(call.Condition, sConditionLabel, true);
				}

				bool bFlagAllowBreakpoint = signToCall.GetFlag(SignatureFlag.ALLOWBREAKPOINT);

				PushAttributes();

				// The instance assignment is generated before any arguments, and its left-hand
				// value's location is read back as the register holding the instance. That
				// register is freed only after the call sequence is complete.
				Adapter.Generate(expInstanceAssignment);
				Register instanceReg = (Register)((ICallInstanceExpression)expInstanceAssignment.LValue).IntermediateValueLocation.ValueLocation;

				PopAttributes();
				if (calltype == KindOfCall.Function || calltype == KindOfCall.Program || calltype == KindOfCall.FunctionBlock
					)
				{
					bool bFlagCCallingConvention = bFlagAllowBreakpoint && (GetProperty(CodegeneratorProperties.ALWAYS_C_CALLING_CONVENTION)
						|| (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION)));

					bool bIsCPPExternalCall = CPPCompatible(signToCall)
												|| CPPExternal(signToCall);

					if (bIsCPPExternalCall)
					{
						// C++ compatible or external calls require a back end implementing
						// ICPPCompatibleBackEnd, otherwise the back end assertion reports the
						// attribute as unsupported.
						BackEnd.Assert(BackEnd is ICPPCompatibleBackEnd, CompileAttributes.ATTRIBUTE_CPPEXTERNAL + " not supported");
					}

					if (bIsCPPExternalCall || bFlagCCallingConvention)
					{
						// use backend for external function call
						IRiscBackEnd13 backEnd13 = m_backend as IRiscBackEnd13;
						if (backEnd13 != null && CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0))
						{
							IRegister regResult = backEnd13.GenerateExternalFunctionCall(call, signToCall, expCallTarget, new IRegister[] { instanceReg });
							TopOfStack.Register = regResult;
						}
						else
						{
							IRegister regResult = ((IRiscBackEnd6)m_backend).GenerateExternalFunctionCall(call, signToCall, expCallTarget);
							TopOfStack.Register = regResult;
						}
					}
					else
					{
                        object CallHandle = null;
                        if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
                        {
                            CallHandle = BackEnd9.PrepareCall(bFlagAllowBreakpoint);
                        }
                        
                        // Space of signToCall.Size is reserved before the arguments are assigned.
                        // The arguments and the return slot are then addressed through the stack
                        // pointer, at the variable's offset plus ParameterDisplacement.
                        BackEnd.CodeAllocateStack(signToCall.Size);	// make stack space for return value	

						// generate all argument assignments
						// all argument assignments must be done before loading the target address for indirect calls
						// if there is a regular call inside a parameter list the target address must not be occupied
						// otherwise it may be overwritten on later calls
						for (int i = 0; i < call.InputAssigns.Length; ++i)
						{
							PushAttributes();
							Adapter.Generate(call.InputAssigns[i]);
							// Any register an argument assignment leaves behind is released, so
							// that registers do not accumulate across a long argument list.
							FreeLeftOverRegister();
							PopAttributes();
						}

						PushAttributes();

						IRegister regTarget = null;
						// A direct call loads the callee address through an absolute relocation on
						// the signature Id instead of evaluating expCallTarget. It is used only
						// for plain functions without ALLOWBREAKPOINT, and only when the target
						// supports direct calls.
						if (calltype == KindOfCall.Function && !bFlagAllowBreakpoint && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_DIRECTCALL) && GetProperty(CodegeneratorProperties.SUPPORTS_DIRECT_CALL))
						{
							// has special target back end		  
							regTarget = BackEnd.AllocateRegister(PointerType);
							((IRiscBackEndDirectCall)BackEnd).CodeGenerateAbsoluteCallRelocation(regTarget, signToCall.Id);
						}
						else
						{
							Adapter.Generate(expCallTarget);	// evaluate call target (address of called program)
							regTarget = TopOfStack.Register;
						}

						PopAttributes();

						CodeCall(call, regTarget, bFlagAllowBreakpoint, signToCall);

						// The breakpoint is defined after CodeCall, so it refers to the position
						// following the emitted call sequence.
						BackEnd.DefineBreakpoint(call);

						BackEnd.FreeRegister(regTarget);

						if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
						{
							if (signToCall.Outputs.Length == 0)
							{
								BackEnd.CodeFreeStack(signToCall.Size);   // erase function parameters
								BackEnd9.FinishCall(bFlagAllowBreakpoint, CallHandle);
							}
						}

						// generate all output assignments
						for (int i = 0; i < call.OutputAssigns.Length; ++i)
						{
							PushAttributes();
							Adapter.Generate(call.OutputAssigns[i]);
							FreeLeftOverRegister();
							PopAttributes();
						}

						// get return value for functions from stack
						if (signToCall.Outputs.Length >= 1)
						{
							IVariable variable = signToCall.Outputs[0];
							TypeClass tyReturn = variable.CompiledType.DeRefType.Class;
							if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
							{
								tyReturn = variable.CompiledType.Class;
							}
							if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 3, 40))
							{
								if (tyReturn != TypeClass.OBJPTR)
								{
									tyReturn = variable.CompiledType.DeRefType.Class;
								}
							}

							TypeClass tyElement = variable.CompiledType.DeRefType.Class;

							// get class of referenced type for references as return type
							if (IsLikeScalar(variable.CompiledType))
							{
								tyReturn = PointerType;
								tyElement = PointerType;
							}

							IRegister regRet = null;

							if (!Adapter.IsScalar(tyReturn)) // aggregate
							{
								// An aggregate result is copied from its stack slot into this
								// call's scratch area in the frame, and regRet ends up holding the
								// scratch address rather than a value. For example, with
								// ScratchOffset 16 and a call ScratchOffset of 8, the copy goes to
								// FramePointer minus 24.
								regRet = BackEnd.AllocateRegister(TypeClass.UINT);
								IRegister regCopy = BackEnd.AllocateRegister(TypeClass.UINT);
								int retOffset = variable.DataLocation.Offset + BackEnd.ParameterDisplacement;
								BackEnd.CodeLoadAddress(BackEnd.StackPointer, null, retOffset, regCopy);
								int iRegDisp = -(ScratchOffset + ((IExpression)call).ScratchOffset);
								BackEnd.CodeLoadAddress(BackEnd.FramePointer, null, iRegDisp, regRet);
								// The byte count comes from the type two dereference levels down.
								// CodeOptimizedMemStringCopy is tried first, and a string or
								// memory copy is emitted only when it returns false.
								uint uSize = (uint)variable.CompiledType.DeRefType.DeRefType.Size(Scope);

								if (!CodeOptimizedMemStringCopy(regCopy, retOffset, regRet, iRegDisp, uSize, tyReturn))
								{
									if (Adapter.IsString(tyReturn))
										BackEnd.CodeStringCopy(regCopy, regRet, uSize, tyReturn);
									else
										BackEnd.CodeMemcopy(regCopy, regRet, uSize);
								}

								// Only the source address register is freed, because regRet
								// carries the copied result to TopOfStack.
								BackEnd.FreeRegister(regCopy);
							}
							else			// scalar
							{
								int retOffset = variable.DataLocation.Offset + BackEnd.ParameterDisplacement;
								// A non-OBJPTR output whose element class is VECTOR is loaded
								// through the vector back end. The dimension comes from the vector
								// type, and CodeLoadVec fills regRet by reference.
								if (tyReturn != TypeClass.OBJPTR && tyElement == TypeClass.VECTOR)
								{
									IVectorType vt = (IVectorType)variable.CompiledType.DeRefType;
									bool bAllocateTmpReg;
									VectorBackEnd.CodeLoadVec(vt.Base.Class, vt.DimensionInt(Scope, out bAllocateTmpReg), true,
										BackEnd.StackPointer, null, retOffset, -1, ref regRet);
								}
								else
								{
									regRet = BackEnd.AllocateRegister(tyReturn);
									if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
									{
										if (tyReturn == TypeClass.OBJPTR)
											BackEnd.CodeLoad(PointerType, BackEnd.StackPointer, null, retOffset, regRet);
										else
											BackEnd.CodeLoad(tyElement, BackEnd.StackPointer, null, retOffset, regRet);
									}
									else
									{
										if (variable.CompiledType.Class == TypeClass.OBJPTR)
											BackEnd.CodeLoad(PointerType, BackEnd.StackPointer, null, retOffset, regRet);
										else
											BackEnd.CodeLoad(tyReturn, BackEnd.StackPointer, null, retOffset, regRet);
									}
								}
							}

							TopOfStack.Register = regRet;
						}

						if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
						{
							if (signToCall.Outputs.Length >= 1)
							{
								BackEnd.CodeFreeStack(signToCall.Size);   // erase function parameters
								BackEnd9.FinishCall(bFlagAllowBreakpoint, CallHandle);
							}
						}
						else
						{
							BackEnd.CodeFreeStack(signToCall.Size);   // erase function parameters
							if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
							{
								BackEnd9.FinishCall(bFlagAllowBreakpoint, CallHandle);
							}
						}
					}
				}
				// Every call kind releases the instance register, including kinds where no call
				// sequence was emitted.
				BackEnd.FreeRegister(instanceReg);

				// When enabled and supported, breakpoint-capable calls are followed by a
				// no-operation mark, with -1 passed as the count.
				if (bFlagAllowBreakpoint && BackEnd8 != null && m_bGenerateBreakpointMarkAfterExternalCall)
				{
					BackEnd8.CodeNops(-1);
				}

				if (sConditionLabel != null)
				{
					// branch target to skip statement
					BackEnd.DefineLabel(sConditionLabel);
				}
			}
		}
        #endregion

        #region ISTCodegenerator
        /// <summary>
        /// Evaluates an expression under its own attribute frame and returns the register the
        /// adapter left on TopOfStack.
        /// </summary>
        public IRegister Generate(IExpression expr)
		{
			PushAttributes();
			Adapter.Generate(expr);
			IRegister register = TopOfStack.Register;
			PopAttributes();
			return register;
		}

		public IRegister GenerateRValue(IAssignmentExpression assign)
		{
			// The assignment is marked RValueOnly, reusing existing codegen attributes or
			// attaching new ones, before it is generated. The returned register therefore holds
			// the assigned value.
			ExpressionAttribures attr = GetCGAttributes(assign);
			if (attr != null)
			{
				attr.RValueOnly = true;
			}
			else
			{
				attr = new ExpressionAttribures();
				attr.RValueOnly = true;
				SetCGAttributes(assign, attr);
			}

			PushAttributes();
			Adapter.Generate(assign);
			IRegister register = TopOfStack.Register;
			PopAttributes();
			return register;
		}
		#endregion

		#region ICodegenerator
		/// <summary>
		/// Generates a call without a separate instance assignment. Method calls skip stack
		/// allocation and return value handling. Only their output assignments run between
		/// PrepareCall and FinishCall. Program, function block and function calls either go through
		/// the back end's external call path, or reserve stack space, call, load the first output
		/// from the stack and free the space.
		/// </summary>
		public void GenerateCall(ICallExpression call, ISignature signToCall, KindOfCall calltype, IExpression expCallTarget)
		{
			if (m_bDisassemble)
			{
				string sDisassembled = call.ToString();
				AppendComment(sDisassembled);
			}

			string sConditionLabel = null;
			// make conditional call of function block
			if (call.Condition != null)
			{
				sConditionLabel = Adapter.MakeUniqueLabel(Adapter.GetOperatorText(Operator.CONDITIONAL_CALL));
				GenerateConditionalJump(call.Condition, sConditionLabel, true);
			}

			// This flag decides the calling convention, whether direct calls are allowed, the
			// PrepareCall and FinishCall arguments, and the trailing breakpoint mark.
			bool bFlagAllowBreakpoint = signToCall.GetFlag(SignatureFlag.ALLOWBREAKPOINT); ;

			if (calltype == KindOfCall.Method)
			{
				object CallKey = null;
				if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
				{
					CallKey = BackEnd9.PrepareCall(bFlagAllowBreakpoint);
				}
				
				// generate all argument assignments
				// all argument assignments must be done before loading the target address for indirect calls
				// if there is a regular call inside a parameter list the target address must not be occupied
				// otherwise it may be overwritten on later calls
				for (int i = 0; i < call.InputAssigns.Length; ++i)
				{
					PushAttributes();
					Adapter.Generate(call.InputAssigns[i]);
					FreeLeftOverRegister();
					PopAttributes();
				}

				PushAttributes();

				IRegister regTarget = null;
				// Unlike the function path below, a method may use a direct call without any check
				// on the call kind.
				if (!bFlagAllowBreakpoint && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_DIRECTCALL) && GetProperty(CodegeneratorProperties.SUPPORTS_DIRECT_CALL))
				{
					// has special target back end		  
					regTarget = BackEnd.AllocateRegister(PointerType);
					((IRiscBackEndDirectCall)BackEnd).CodeGenerateAbsoluteCallRelocation(regTarget, signToCall.Id);
				}
				else
				{
					Adapter.Generate(expCallTarget);	// evaluate call target (address of called program)
					regTarget = TopOfStack.Register;
				}

				PopAttributes();

				CodeCall(call, regTarget, bFlagAllowBreakpoint, signToCall);

				BackEnd.DefineBreakpoint(call);
				BackEnd.FreeRegister(regTarget);

				// generate all output assignments
				for (int i = 0; i < call.OutputAssigns.Length; ++i)
				{
					PushAttributes();
					Adapter.Generate(call.OutputAssigns[i]);
					FreeLeftOverRegister();
					PopAttributes();
				}

				if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
				{
					BackEnd9.FinishCall(bFlagAllowBreakpoint, CallKey);
				}
			}
			else if (calltype == KindOfCall.Program || calltype == KindOfCall.FunctionBlock || calltype == KindOfCall.Function)
			{
				bool bFlagCCallingConvention = bFlagAllowBreakpoint && (GetProperty(CodegeneratorProperties.ALWAYS_C_CALLING_CONVENTION)
						|| (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0) && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_C_CALLING_CONVENTION)));

				bool bIsCPPExternalCall = CPPCompatible(signToCall)
											|| CPPExternal(signToCall);
				if (bIsCPPExternalCall)
				{
					BackEnd.Assert(BackEnd is ICPPCompatibleBackEnd, CompileAttributes.ATTRIBUTE_CPPEXTERNAL + " not supported");
				}

				// On this path the external call never receives an instance register, and no stack
				// is reserved or freed by this method.
				if ( bIsCPPExternalCall || bFlagCCallingConvention)
				{
					// use backend for external function call
					IRegister regResult = ((IRiscBackEnd6)m_backend).GenerateExternalFunctionCall(call, signToCall, expCallTarget);
					TopOfStack.Register = regResult;
				}
				else
				{
					object CallKey = null;
					if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
					{
						CallKey = BackEnd9.PrepareCall(bFlagAllowBreakpoint);
					}
					
					BackEnd.CodeAllocateStack(signToCall.Size);	// make stack space for return value	

					// generate all argument assignments
					// all argument assignments must be done before loading the target address for indirect calls
					// if there is a regular call inside a parameter list the target address must not be occupied
					// otherwise it may be overwritten on later calls
					for (int i = 0; i < call.InputAssigns.Length; ++i)
					{
						PushAttributes();
						Adapter.Generate(call.InputAssigns[i]);
						FreeLeftOverRegister();
						PopAttributes();
					}

					PushAttributes();

					IRegister regTarget = null;
					if (calltype == KindOfCall.Function && !bFlagAllowBreakpoint && signToCall.HasAttribute(CompileAttributes.ATTRIBUTE_DIRECTCALL) && GetProperty(CodegeneratorProperties.SUPPORTS_DIRECT_CALL))
					{
						// has special target back end		  
						regTarget = BackEnd.AllocateRegister(PointerType);
						((IRiscBackEndDirectCall)BackEnd).CodeGenerateAbsoluteCallRelocation(regTarget, signToCall.Id);
					}
					else
					{
						Adapter.Generate(expCallTarget);	// evaluate call target (address of called program)
						regTarget = TopOfStack.Register;
					}

					PopAttributes();

					CodeCall(call, regTarget, bFlagAllowBreakpoint, signToCall);

					BackEnd.DefineBreakpoint(call);
					BackEnd.FreeRegister(regTarget);

					// generate all output assignments
					for (int i = 0; i < call.OutputAssigns.Length; ++i)
					{
						PushAttributes();
						Adapter.Generate(call.OutputAssigns[i]);
						FreeLeftOverRegister();
						PopAttributes();
					}

					// get return value for functions from stack
					if (signToCall.Outputs.Length >= 1)
					{
						IVariable variable = signToCall.Outputs[0];
						TypeClass tyReturn = variable.CompiledType.DeRefType.Class;
						if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
						{
							tyReturn = variable.CompiledType.Class;
						}
						if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
						{
							if (tyReturn != TypeClass.OBJPTR)
							{
								tyReturn = variable.CompiledType.DeRefType.Class;
							}
						}

						TypeClass tyElement = variable.CompiledType.DeRefType.Class;

						// get class of referenced type for references as return type
						if (IsLikeScalar(variable.CompiledType))
						{
							tyReturn = PointerType;
							tyElement = PointerType;
						}

						IRegister regRet = null;

						if (!Adapter.IsScalar(tyReturn)) // aggregate
						{
							regRet = BackEnd.AllocateRegister(TypeClass.UINT);
							IRegister regCopy = BackEnd.AllocateRegister(TypeClass.UINT);
							int retOffset = variable.DataLocation.Offset + BackEnd.ParameterDisplacement;
							BackEnd.CodeLoadAddress(BackEnd.StackPointer, null, retOffset, regCopy);
							int iRegDisp = -(ScratchOffset + ((IExpression)call).ScratchOffset);
							BackEnd.CodeLoadAddress(BackEnd.FramePointer, null, iRegDisp, regRet);
							uint uSize = (uint)variable.CompiledType.DeRefType.DeRefType.Size(Scope);

							if (!CodeOptimizedMemStringCopy(regCopy, retOffset, regRet, iRegDisp, uSize, tyReturn))
							{
								if (Adapter.IsString(tyReturn))
									BackEnd.CodeStringCopy(regCopy, regRet, uSize, tyReturn);
								else
									BackEnd.CodeMemcopy(regCopy, regRet, uSize);
							}

							BackEnd.FreeRegister(regCopy);
						}
						else			// scalar
						{
							int retOffset = variable.DataLocation.Offset + BackEnd.ParameterDisplacement;
							if (tyReturn != TypeClass.OBJPTR && tyElement == TypeClass.VECTOR)
							{
								IVectorType vt = (IVectorType)variable.CompiledType.DeRefType;
								bool bAllocateTmpReg;
								VectorBackEnd.CodeLoadVec(vt.Base.Class, vt.DimensionInt(Scope, out bAllocateTmpReg), true,
									BackEnd.StackPointer, null, retOffset, -1, ref regRet);
							}
							else
							{
								regRet = BackEnd.AllocateRegister(tyReturn);
								if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 4, 0))
								{
									if (tyReturn == TypeClass.OBJPTR)
										BackEnd.CodeLoad(PointerType, BackEnd.StackPointer, null, retOffset, regRet);
									else
										BackEnd.CodeLoad(tyElement, BackEnd.StackPointer, null, retOffset, regRet);

								}
								else
								{
									if (variable.CompiledType.Class == TypeClass.OBJPTR)
										BackEnd.CodeLoad(PointerType, BackEnd.StackPointer, null, retOffset, regRet);
									else
										BackEnd.CodeLoad(tyReturn, BackEnd.StackPointer, null, retOffset, regRet);
								}
							}
						}

						TopOfStack.Register = regRet;
					}

					// This method always frees the stack after the output assignments and the
					// return value load, whatever the compiler version.
					BackEnd.CodeFreeStack(signToCall.Size);   // erase function parameters
					if (CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 30))
					{
						BackEnd9.FinishCall(bFlagAllowBreakpoint, CallKey);
					}
				}
			}
			if (bFlagAllowBreakpoint && BackEnd8 != null && m_bGenerateBreakpointMarkAfterExternalCall)
			{
				BackEnd8.CodeNops(-1);
			}

			if (sConditionLabel != null)
			{
				// branch target to skip statement
				BackEnd.DefineLabel(sConditionLabel);
			}
		}

		/// <summary>
		/// An empty statement emits no code and returns false, where the loop generators return
		/// true.
		/// </summary>
		public bool Generate(IEmptyStatement empty)
		{
			return false;
		}

		public void Generate(ISequenceStatement seq)
		{
			IEnumerable<IStatement> lstStatements = null;
			// An ISequenceStatement3 supplies its statements through StatementList. Other
			// sequences use Statements.
			if (seq is ISequenceStatement3)
			{
				lstStatements = ((ISequenceStatement3)seq).StatementList;
			}
			else
			{
				lstStatements = seq.Statements;
			}
			foreach (IStatement statement in lstStatements)
			{
				// The register manager is checked before and after each statement, with leftover
				// registers freed in between, so each statement starts and ends with the same
				// register state.
				BackEnd.CheckRegisterManager();
				PushAttributes();
				// The breakpoint is defined before the statement's code, so it marks the
				// statement's first instruction.
				BackEnd.DefineBreakpoint(statement);
				Adapter.Generate(statement);
				FreeLeftOverRegister();
				PopAttributes();
				BackEnd.CheckRegisterManager();
			}
		}

		/// <summary>
		/// The layout is: the loop label, a conditional jump to the exit label, the body, and an
		/// unconditional jump back to the loop label. The exit label follows. Continue jumps to the
		/// loop label, so the condition is tested again.
		/// </summary>
		public bool Generate(IWhileStatement whilst)
		{
			string sWhile = Adapter.GetOperatorText(Operator.WHILE);
			string sEnd = Adapter.GetOperatorText(Operator.END);

			if (m_bDisassemble)
			{
				string sDisassembled = string.Format("{0} ({1}) DO", sWhile, whilst.Condition.ToString());
				AppendComment(sDisassembled);
			}

			string sLoopLabel = BackEnd.DefineLabel(Adapter.MakeUniqueLabel(sWhile));
			string sExitLabel = Adapter.MakeUniqueLabel(sEnd);
			GenerateConditionalJump(whilst.Condition, sExitLabel, true);

			// The outer loop's labels are saved and restored after the body, so Exit and Continue
			// after a nested loop still target this loop. Outside any loop they return to their
			// previous values.
			string stOldExit = m_stExitLabel;
			m_stExitLabel = sExitLabel;
			string stOldContinue = m_stContinueLabel;
			m_stContinueLabel = sLoopLabel;
			
			PushAttributes();

			Adapter.Generate(whilst.Controlled);

			PopAttributes();

			m_stExitLabel = stOldExit;
			m_stContinueLabel = stOldContinue;

			BackEnd.CodeJump(sLoopLabel);

			BackEnd.DefineLabel(sExitLabel);
			if (m_bDisassemble)
			{
				AppendComment(sEnd);
			}
			return true;
		}

		/// <summary>
		/// The body comes first. The condition test is emitted after the continue label, and it
		/// branches back to the loop label depending on the condition, otherwise falling through to
		/// the exit label. A Continue inside the body therefore still evaluates the UNTIL
		/// condition.
		/// </summary>
		public bool Generate(IRepeatStatement repeat)
		{
			string sRepeat = Adapter.GetOperatorText(Operator.REPEAT);
			if (m_bDisassemble)
			{
				AppendComment(sRepeat);
			}
			string sLoopLabel = BackEnd.DefineLabel(Adapter.MakeUniqueLabel(sRepeat));
			// The continue label gets its own unique name with a "__COND" suffix, so it stays
			// distinct from the loop label.
			string stContinueLabel = Adapter.MakeUniqueLabel(sRepeat + "__COND");
			string sUntil = Adapter.GetOperatorText(Operator.UNTIL);
			string sExitLabel = Adapter.MakeUniqueLabel(sUntil);

			// if a continue occurs in loop, then the continue label is at the begin of the condition
			string stOldExit = m_stExitLabel;
			m_stExitLabel = sExitLabel;
			string stOldContinue = m_stContinueLabel;
			m_stContinueLabel = stContinueLabel;

			PushAttributes();

			Adapter.Generate(repeat.Controlled);

			PopAttributes();

			m_stExitLabel = stOldExit;
			m_stContinueLabel = stOldContinue;

			// generate condition test
			if (m_bDisassemble)
			{
				string sDisassembled = string.Format("{0} ({1})", Adapter.GetOperatorText(Operator.END_REPEAT), repeat.Condition.ToString());
				AppendComment(sDisassembled);
			}
			BackEnd.DefineBreakpoint(repeat.Condition);
			BackEnd.DefineLabel(stContinueLabel);
			GenerateConditionalJump(repeat.Condition, sLoopLabel, true);
			// Unlike the other comments here, the UNTIL comment is appended whether or not
			// disassembly is enabled.
			AppendComment(sUntil);
			BackEnd.DefineLabel(sExitLabel);
			return true;
		}

		/// <summary>
		/// The counter start assignment runs once, before the loop label. Each pass then tests the
		/// condition and jumps to the exit label depending on it, runs the body, and at the count
		/// label runs the counter assignment before jumping back. Continue targets the count label,
		/// so the counter is still stepped.
		/// </summary>
		public bool Generate(IForStatement forloop)
		{
			string stFor = Adapter.GetOperatorText(Operator.FOR);
			string stEnd = Adapter.GetOperatorText(Operator.END);

			if (m_bDisassemble)
			{
				string sDisassembled = string.Format("{0} {1} TO {2} BY {3} DO", stFor, forloop.CounterStart.ToString(), forloop.UpperBound.ToString(), forloop.By.ToString());
				AppendComment(sDisassembled);
			}
			// generate counter start assignments
			PushAttributes();

			Adapter.Generate(forloop.CounterStart);
			FreeLeftOverRegister();

			PopAttributes();

			string sExitLabel = Adapter.MakeUniqueLabel(stEnd);
			string stCountLabel = Adapter.MakeUniqueLabel(stFor + "__COUNT");

			string sLoopLabel = BackEnd.DefineLabel(Adapter.MakeUniqueLabel(stFor));
			BackEnd.DefineBreakpoint(forloop.Condition);
			GenerateConditionalJump(forloop.Condition, sExitLabel, true);

			// if a continue occurs in loop, then the continue label is the count label!
			string stOldExit = m_stExitLabel;
			m_stExitLabel = sExitLabel;
			string stOldContinue = m_stContinueLabel;
			m_stContinueLabel = stCountLabel;
			
			PushAttributes();

			Adapter.Generate(forloop.Controlled);

			PopAttributes();

			m_stExitLabel = stOldExit;
			m_stContinueLabel = stOldContinue;

			BackEnd.DefineLabel(stCountLabel);
			// A FOR loop without a BY part has no breakpoint at the count step.
			if (forloop.By != null)
			{
				BackEnd.DefineBreakpoint(forloop.By);
			}

			// generate counter assignment
			PushAttributes();

			Adapter.Generate(forloop.Counter);
			FreeLeftOverRegister();

			PopAttributes();

			BackEnd.CodeJump(sLoopLabel);

			BackEnd.DefineLabel(sExitLabel);
			AppendComment(stEnd);
			return true;
		}

		/// <summary>
		/// An Exit outside any loop finds m_stExitLabel null and fails the back end assertion.
		/// Inside loops it jumps to the innermost loop's exit label.
		/// </summary>
		public bool Generate(IExitStatement exit)
		{
			BackEnd.Assert(m_stExitLabel != null, "Exit label not defined!");
			BackEnd.CodeJump(m_stExitLabel);
			return true;
		}

		/// <summary>
		/// Continue jumps to the label the innermost loop set: the loop head for WHILE, the
		/// condition for REPEAT, and the count step for FOR.
		/// </summary>
		public bool Generate(IContinueStatement cont)
		{
			BackEnd.Assert(m_stContinueLabel != null, "Continue label not defined!");
			BackEnd.CodeJump(m_stContinueLabel);
			return true;
		}
		#endregion

	}
	#endregion
#pragma warning restore 419, 1584, 1581, 1580
}
