/*
 * Decides, for the PowerPC backend, whether an operator or a type conversion must be emitted as a
 * call to a runtime helper instead of inline code, and if so hands back the helper name from
 * CGConstants and a working type class through the ref parameters. The operator check first routes
 * a few operators to fixed helpers. It then derives flags for 32-bit real, 64-bit real and 64-bit
 * integer operands, combines them with the FPU/APU capability flags and the version flags, and
 * decides per operator group. The conversion check branches on the source class, then on the
 * target class. Both DefineLabel overloads forward to m_code; the first always invalidates
 * m_globaldatainfo beforehand, and the second does so only on request.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Targets;
using PELTELOR.ElreVia.Core.Persistence;

namespace PELTELOR.ElreVia.CodePPC
{
	/// <summary>
	/// This class implements the backend for the PowerPC ElreVia.
	/// </summary>
	public partial class PPC : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, ICodeRelocater,IRiscBackEndDisassembler, IRiscBackEndExceptionInfo
	{
		#region Helper methods, which check the datatypes and operators

		/// <summary>
		/// Helper method, which gets information on whether the operators should be performed on a variable or a constant.
		/// </summary>
		/// <param name="op">the operator information</param>
		/// <param name="tcOperator">type class of the operator</param>
		/// <param name="stFunctionName">represents a place for the compiler to 
		///					store the function to be called for operator implementation</param>
		/// <param name="tcWithType">if any conversion is needed, it can be done on this type</param>
		/// <returns>true if the parameters are setted, otherwise false</returns>
		public bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, 
			ref string stFunctionName, ref TypeClass tcWithType)
		{
			// CompareExchange and Exchange use a helper only while bVersionGreaterEqualV351600 is
			// false; from that version on they return false and leave the caller's stFunctionName
			// unchanged.
			if(op.Code == Operator.CompareExchange)
			{
				if(bVersionGreaterEqualV351600)
					return false;

				stFunctionName = CGConstants.compare_and_swap;
				return true;
			}
			// Sigmoid returns false before any operand inspection, so its operand types never
			// matter.
			if(op.Code == Operator.Sigmoid)
			{
				return false;
			}
			if(op.Code == Operator.Exchange)
			{
				if(bVersionGreaterEqualV351600)
					return false;

				stFunctionName = CGConstants.exchange_and_add;
				return true;
			}

			// The three time operators always need a helper, whatever the types. GetSystemTime and
			// GetSystemTimeNsec both map to get_ltime, and GetSystemTimeUsec maps to get_time.
			if (op.Code == Operator.GetSystemTime)
			{
				stFunctionName = CGConstants.get_ltime;
				return true;
			}

			if (op.Code == Operator.GetSystemTimeUsec)
			{
				stFunctionName = CGConstants.get_time;
				return true;
			}

			if (op.Code == Operator.GetSystemTimeNsec)
			{
				stFunctionName = CGConstants.get_ltime;
				return true;
			}

			//Check operation
			int count = op.Operands.Length;

			// An operation counts as 32-bit real if the operator class is REAL, or the first
			// operand dereferences to REAL, or it is a two-operand BOOL operation where either
			// side is REAL. The count checks guard the Operands indexing. A REAL < LREAL
			// comparison sets both bIsReal32 and bIsReal64.
			bool bIsReal32 =
				tcOperator == TypeClass.REAL ||
				count > 0 && op.Operands[0].Type.DeRefType.Class == TypeClass.REAL ||
				tcOperator == TypeClass.BOOL && count == 2 && (op.Operands[0].Type.DeRefType.Class == TypeClass.REAL || op.Operands[1].Type.DeRefType.Class == TypeClass.REAL);

			bool bIsReal64 =
				tcOperator == TypeClass.LREAL ||
				count > 0 && op.Operands[0].Type.DeRefType.Class == TypeClass.LREAL ||
				tcOperator == TypeClass.BOOL && count == 2 && (op.Operands[0].Type.DeRefType.Class == TypeClass.LREAL || op.Operands[1].Type.DeRefType.Class == TypeClass.LREAL);

			// Same pattern as the real flags, using Adapter.IsLInteger to detect 64-bit integer
			// classes on the result or the operands.
			bool bIsInteger64 =
				Adapter.IsLInteger(tcOperator) ||
				count > 0 && Adapter.IsLInteger(op.Operands[0].Type.DeRefType.Class) ||
				tcOperator == TypeClass.BOOL && count == 2 && (Adapter.IsLInteger(op.Operands[0].Type.DeRefType.Class) || Adapter.IsLInteger(op.Operands[1].Type.DeRefType.Class));
						
			bool bIsReal = bIsReal32|| bIsReal64;

			// bIsRealAnd64NoAPU marks real work the FPU cannot do: any real with no FPU at all, or
			// a 64-bit real on a 32-bit FPU. For example, LREAL addition with FPU32 set and DAPU
			// clear gives true here and false for bDAPU, so the arithmetic case below picks a
			// helper.
			bool bIsRealAnd64NoAPU = bIsReal && !FPUAny || bIsReal64 && FPU32;
			bool bAPU = bIsReal32 && AnyAPU ;
			bool bDAPU = bIsReal64 && DAPU;

			//use this flag for signed/unsigned operation checking			
			bool bIsSignedOp =
				Adapter.IsSigned(tcOperator) ||
				tcOperator == TypeClass.BOOL && count == 2 
				&& (Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class) || Adapter.IsSigned(op.Operands[1].Type.DeRefType.Class)) ||
				count == 1 && Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class);


			// Cases that never assign this flag, such as the trace operators, end with false and
			// return false at the tail.
			bool bUseExternalFunction = false;
			switch (op.Code)
			{
				case Operator.Multiplication:
				case Operator.Addition:
				case Operator.Subtraction:
				case Operator.MultiplicationAssignment:
				case Operator.AdditionAssignment:
				case Operator.SubstractionAssignment:
				case Operator.StringAddAssignment:
				case Operator.Division:
				case Operator.DivisionAssignment:
					// The APU check comes first, so hardware support for the real operation wins
					// over the 64-bit integer flag. Otherwise, 64-bit integers and reals the FPU
					// cannot handle go to a helper.
					if (bAPU || bDAPU) 
						bUseExternalFunction = false;
					else if (bIsInteger64 || bIsRealAnd64NoAPU)
						bUseExternalFunction = true;
					// Division gets a second chance to go external when the first test kept it
					// inline. Reals follow m_bFDIVExternal and other types follow m_bDIVExternal,
					// so a REAL division with an APU still calls a helper when m_bFDIVExternal is
					// set.
					if (op.Code == Operator.Division || op.Code == Operator.DivisionAssignment)
					{
						if(!bUseExternalFunction)
						{
							if (bIsReal)
							{
								if (m_bFDIVExternal)
									bUseExternalFunction = true;
							}
							else
							{
								if (m_bDIVExternal)
									bUseExternalFunction = true;
							}
						}
					}
					break;
				// Unlike arithmetic, 64-bit integers stay inline for modulo, power, shifts and
				// comparisons. Only reals the hardware cannot process go to a helper.
				case Operator.Modulo:
				case Operator.ModuloAssignment:
				case Operator.Power:
				case Operator.PowerAssignment:
				case Operator.Left:
				case Operator.Right:
				case Operator.LeftAssignment:
				case Operator.RightAssignment:
				case Operator.Equal:
				case Operator.NotEqual:
				case Operator.Less:
				case Operator.Greater:
				case Operator.LessOrEqual:
				case Operator.GreaterOrEqual:
					if (bAPU || bDAPU) 
						bUseExternalFunction = false;
					else if (bIsRealAnd64NoAPU)
						bUseExternalFunction = true;
					break;
				// Trace operators never need a helper. On targets older than V33100 the assert
				// only checks that the operands are not real.
				case Operator.TraceError:
				case Operator.TraceErrorString:
				case Operator.TraceErrorWString:
				case Operator.TraceErrorInt:
				case Operator.TraceErrorUint:
				case Operator.TraceErrorDInt:
				case Operator.TraceErrorUDint:
					if(!bVersionGreaterEqualV33100)
						Assert(!bIsReal,"Operator not defined");
					break;
				// String-making operators need a helper only when a 64-bit integer is involved;
				// real operands are asserted against on older targets.
				case Operator.StringMakeString:
				case Operator.StringMakeWString:
				case Operator.WStringMakeString:
				case Operator.WStringMakeWString:
				case Operator.StringEscapeCheck:
					if (bIsInteger64)
						bUseExternalFunction = true;
					if(!bVersionGreaterEqualV33100)
						Assert(!bIsReal,"Operator not defined");
					break;
				// SingleOutPointer always uses a helper.
				case Operator.SingleOutPointer:
					bUseExternalFunction = true;
					if(!bVersionGreaterEqualV33100)
						Assert(bIsReal,"Operator not defined");
					break;
				// Here only DAPU keeps the operation inline. A 32-bit real with an APU (bAPU) is
				// sent to a helper, unlike in the arithmetic group.
				case Operator.OutPointerAssignment:
					if (bDAPU)
						bUseExternalFunction = false;
					else if (bIsRealAnd64NoAPU || bAPU)
						bUseExternalFunction = true;
					if(!bVersionGreaterEqualV33100)
						Assert(bIsReal,"Operator not defined");
					break;
				// These operators always use a helper. The version-dependent assert requires a
				// real operand on targets older than V33100.
				case Operator.Minus:
				case Operator.Negation:
				case Operator.Not:
				case Operator.CheckRange:
				case Operator.Check:
				case Operator.StringEscapeCheckWithType:
				case Operator.Mux:
				case Operator.Or:
				case Operator.Xor:
				case Operator.StepCheck:
					bUseExternalFunction = true;
					if(!bVersionGreaterEqualV33100)
						Assert(bIsReal,"Operator not defined");
					break;
				// And stays inline when an APU handles the reals. It goes external for unsupported
				// reals or for signed 64-bit integers, so unsigned 64-bit operands stay inline.
				case Operator.And: 
					if (bAPU || bDAPU)
						bUseExternalFunction = false;
					else if(bIsRealAnd64NoAPU || bIsSignedOp &&  bIsInteger64)
						bUseExternalFunction = true;
					break;				
				// These operators are listed explicitly so they reach the common tail with false,
				// whereas the default case returns at once.
				case Operator.LabelAccess:
				case Operator.Contentof:
				case Operator.Addressof:
				case Operator.StringAppend:
				case Operator.WStringAppend:
				case Operator.Assignment:
				case Operator.OutParAssignment:
					bUseExternalFunction = false;
					break;
				// Unlisted operators return false without writing either ref parameter.
				default:
					return false;
			}
			// GetExternalFunctionName may also set tcWithType. An empty name is reported by the
			// assert, but true is still returned.
			if (bUseExternalFunction)
			{
				stFunctionName = GetExternalFunctionName(op, tcOperator, ref tcWithType);
				Assert (stFunctionName != String.Empty, "External function not defined");
				return true;
			}
			else
				return false;
		}
		
		/// <summary>
		///  Gets information on whether the conversion that should be performed 
		///  on a variable or a constant. Converions can't be translated by the coder, both parameters 
		///  can't be strings
		/// </summary>
		/// <param name="conv">the conversion information</param>
		/// <param name="stFunctionName">represents a place for the compiler to 
		///					store the function to be called for conversion implementation</param>
		/// <param name="tcWithType">if any conversion is needed, it can be done on this type</param>
		/// <returns>true, if the parameters are setted, otherwise false</returns>
		/// <remarks>both TypeClasses can't be strings</remarks>
		public bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, 
			ref TypeClass tcWithType)
		{
			// Identical source and target classes return before either ref parameter is written.
			TypeClass tcFrom = conv.From;
			TypeClass tcTo = conv.To;
			if (tcFrom == tcTo)  // no conversion needed for the same type classes
				return false;

			// Past this point both ref parameters are overwritten even on paths that return false,
			// so callers see an empty name and __COERCE_TO_NEW_TYPE unless a branch sets something
			// else.
			stFunctionName = string.Empty;
			//Default, erst mal echt umrechnen (kein overflow)
			tcWithType = TypeClass.__COERCE_TO_NEW_TYPE;
			switch (tcFrom)
			{
				// STRING to REAL uses the 32-bit helper when there is no FPU or only a 32-bit one,
				// and the 64-bit helper otherwise. Targets other than REAL, LREAL and WSTRING also
				// set tcWithType to the target. The seven 64-bit classes use string_to_any64 and
				// the rest use string_to_any32.
				case TypeClass.STRING:
					switch(tcTo)
					{
						case TypeClass.REAL:
							if(!FPUAny || FPU32)
								stFunctionName = CGConstants.string_to_real32;
							else 
								stFunctionName = CGConstants.string_to_real64;
							return true;
						case TypeClass.LREAL:
							stFunctionName = CGConstants.string_to_real64;
							return true;
						case TypeClass.WSTRING:
							stFunctionName = CGConstants.string_to_wstring;
							return true;
						case TypeClass.LWORD:
						case TypeClass.LINT:
						case TypeClass.ULINT:
						case TypeClass.LTIME:
						case TypeClass.LDATE:
						case TypeClass.LDT:
						case TypeClass.LTOD:
							tcWithType = tcTo;
							stFunctionName = CGConstants.string_to_any64;
							return true;
						default:
							tcWithType = tcTo;
							stFunctionName = CGConstants.string_to_any32;
							return true;
					}
				// Mirrors the STRING branch for WSTRING sources, with wstring helpers and STRING
				// as the string target.
				case TypeClass.WSTRING:
					switch(tcTo)
					{
						case TypeClass.REAL:
							if(!FPUAny || FPU32)
								stFunctionName = CGConstants.wstring_to_real32;
							else
								stFunctionName = CGConstants.wstring_to_real64;
							return true;
						case TypeClass.LREAL:
							stFunctionName = CGConstants.wstring_to_real64;
							return true;
						case TypeClass.STRING:
							stFunctionName = CGConstants.wstring_to_string;
							return true;
						case TypeClass.LWORD:
						case TypeClass.LINT:
						case TypeClass.ULINT:
						case TypeClass.LTIME:
						case TypeClass.LDATE:
						case TypeClass.LDT:
						case TypeClass.LTOD:
							tcWithType = tcTo;
							stFunctionName = CGConstants.wstring_to_any64;
							return true;
						default:
							tcWithType = tcTo;
							stFunctionName = CGConstants.wstring_to_any32;
							return true;
					}
				// From here the source is not a string, so the outer branch selects on the target:
				// string targets first, then numeric targets.
				default:
					switch(tcTo)
					{
						// Number-to-STRING conversions always return true and set tcWithType to
						// the source class, so the helper receives the value in its own type.
						case TypeClass.STRING:
							switch(tcFrom)
							{
								case TypeClass.REAL:
									if(!FPUAny || FPU32)
									{
										tcWithType = tcFrom;
										// Without a 64-bit FPU, the newer 32-bit helper is chosen
										// when either version flag is set, because the second
										// operand of the OR reduces to bVersionGreaterEqualV34570.
										if(bVersionGreaterEqualV35000 
											|| bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000)
											stFunctionName = CGConstants.new_real32_to_string;
										else
											stFunctionName = CGConstants.real32_to_string;
									}
									else 
									{
										tcWithType = tcFrom;
										// With a 64-bit FPU, REAL goes through real64_to_string
										// until bVersionGreaterEqualV35900, after which
										// new_real32_to_string is used.
										if(bVersionGreaterEqualV35900)
											stFunctionName = CGConstants.new_real32_to_string;
										else
											stFunctionName = CGConstants.real64_to_string;
									}
									return true;
								case TypeClass.LREAL:
									tcWithType = tcFrom;
									stFunctionName = CGConstants.real64_to_string;
									return true;
								case TypeClass.LWORD:
								case TypeClass.LINT:
								case TypeClass.ULINT:
								case TypeClass.LTIME:
								case TypeClass.LDATE:
								case TypeClass.LDT:
								case TypeClass.LTOD:
									tcWithType = tcFrom;
									stFunctionName = CGConstants.any64_to_string;
									return true;
								default:
									tcWithType = tcFrom;
									stFunctionName = CGConstants.any32_to_string;
									return true;
							}
						// Same choices as the STRING target, except that a 64-bit FPU always uses
						// real64_to_wstring because there is no V35900 switch here.
						case TypeClass.WSTRING:
							switch(tcFrom)
							{
								case TypeClass.REAL:
									if(!FPUAny || FPU32)
									{
										tcWithType = tcFrom;
										if(bVersionGreaterEqualV35000
											|| bVersionGreaterEqualV34570 && !bVersionGreaterEqualV35000)
											stFunctionName = CGConstants.new_real32_to_wstring;
										else
											stFunctionName = CGConstants.real32_to_wstring;
									}
									else 
									{
										tcWithType = tcFrom;
										stFunctionName = CGConstants.real64_to_wstring;
									}
									return true;
								case TypeClass.LREAL:
									tcWithType = tcFrom;
									stFunctionName = CGConstants.real64_to_wstring;
									return true;
								case TypeClass.LWORD:
								case TypeClass.LINT:
								case TypeClass.ULINT:
								case TypeClass.LTIME:
								case TypeClass.LDATE:
								case TypeClass.LDT:
								case TypeClass.LTOD:
									tcWithType = tcFrom;
									stFunctionName = CGConstants.any64_to_wstring;
									return true;
								default:
									tcWithType = tcFrom;
									stFunctionName = CGConstants.any32_to_wstring;
									return true;
							}
						// Numeric-to-numeric conversions: real sources first, then integer and
						// time sources.
						default:
							switch(tcFrom)
							{
								// real to integer
								case TypeClass.LREAL:
									// LREAL to REAL is native with FPU64 or DAPU. LREAL to a
									// 64-bit class always uses real64_to_any64. Other targets
									// become native when GenerateRealToIntegerNative is set, and
									// otherwise use real64_to_any32.
									switch(tcTo)
									{		
										case TypeClass.REAL:
											if(FPU64 || DAPU) 
												return false;
											stFunctionName = CGConstants.real64_to_real32;
											return true;
										case TypeClass.LWORD:
										case TypeClass.LINT:
										case TypeClass.ULINT:
										case TypeClass.LTIME:
										case TypeClass.LDATE:
										case TypeClass.LDT:
										case TypeClass.LTOD:
											// Time and date targets use LWORD as the working type,
											// and LWORD, LINT and ULINT keep their own class. For
											// example, LREAL to LTIME gives tcWithType LWORD,
											// while LREAL to LINT gives LINT.
											switch(tcTo)
											{
												case TypeClass.LTIME:
												case TypeClass.LDATE:
												case TypeClass.LDT:
												case TypeClass.LTOD:
													tcWithType = TypeClass.LWORD;
													break;
												default:
													tcWithType = tcTo;
													break;
											}
											stFunctionName = CGConstants.real64_to_any64;
											return true;
										default:
											if (m_Options.GenerateRealToIntegerNative)
												return false;
											tcWithType = tcTo;
											stFunctionName = CGConstants.real64_to_any32;
											return true;
									}
								// REAL sources follow the same pattern as LREAL, except that the
								// helper width follows the FPU: 32-bit helpers without an FPU or
								// with FPU32, 64-bit helpers otherwise.
								case TypeClass.REAL:
									switch(tcTo)
									{		
										// 32bit float to anything
										case TypeClass.LREAL:
											if(FPU64 || DAPU) 
												return false;
											stFunctionName = CGConstants.real32_to_real64;
											return true;
										case TypeClass.LWORD:
										case TypeClass.LINT:
										case TypeClass.ULINT:
										case TypeClass.LTIME:
										case TypeClass.LDATE:
										case TypeClass.LDT:
										case TypeClass.LTOD:
											switch(tcTo)
											{
												case TypeClass.LTIME:
												case TypeClass.LDATE:
												case TypeClass.LDT:
												case TypeClass.LTOD:
													tcWithType = TypeClass.LWORD;
													break;
												default:
													tcWithType = tcTo;
													break;
											}
											if(!FPUAny || FPU32)
											{
												stFunctionName = CGConstants.real32_to_any64;
												return true;
											}
											else
											{
												stFunctionName = CGConstants.real64_to_any64;
												return true;
											}
										default:
											if (m_Options.GenerateRealToIntegerNative)
												return false;
											tcWithType = tcTo;
											if(!FPUAny || FPU32)
											{
												stFunctionName = CGConstants.real32_to_any32;
												return true;
											}
											else
											{
												stFunctionName = CGConstants.real64_to_any32;
												return true;
											}
									}
								// Integer and time sources converted to a real type, or to another
								// integer type.
								default:
									// 64bit integer to float
									switch(tcTo)
									{
										// 64-bit sources to LREAL always use any64_to_real64, with
										// time and date classes again worked through LWORD.
										case TypeClass.LREAL:
											switch(tcFrom)
											{                                                                                           
												case TypeClass.LWORD:
												case TypeClass.LINT:
												case TypeClass.ULINT:
												case TypeClass.LTIME:
												case TypeClass.LDATE:
												case TypeClass.LDT:
												case TypeClass.LTOD:
													switch(tcFrom)
													{
														case TypeClass.LTIME:
														case TypeClass.LDATE:
														case TypeClass.LDT:
														case TypeClass.LTOD:
															tcWithType = TypeClass.LWORD;
															break;
														default:
															tcWithType = tcFrom;
															break;
													}															
													stFunctionName = CGConstants.any64_to_real64;
													return true;
												default:
													// Narrower integers to LREAL stay native on DAPU
													// targets. From V35800 they also stay native when
													// both the FPU64 and MotorolaByteOrder options are
													// set; otherwise any32_to_real64 is used.
													if(DAPU) 
														return false;
                                                                                                        if (bVersionGreaterEqualV35800)
                                                                                                        {
                                                                                                                if (m_Options.FPU64 && m_Options.MotorolaByteOrder)
                                                                                                                {
                                                                                                                        return false;
                                                                                                                }
                                                                                                        }

														tcWithType = tcFrom;
														stFunctionName = CGConstants.any32_to_real64;
														return true;
											}
										// Same as the LREAL target, but SAPU also keeps narrow
										// sources native, and the helper width depends on the FPU
										// flags.
										case TypeClass.REAL:
											switch(tcFrom)
											{
												case TypeClass.LWORD:
												case TypeClass.LINT:
												case TypeClass.ULINT:
												case TypeClass.LTIME:
												case TypeClass.LDATE:
												case TypeClass.LDT:
												case TypeClass.LTOD:
													switch(tcFrom)
													{
														case TypeClass.LTIME:
														case TypeClass.LDATE:
														case TypeClass.LDT:
														case TypeClass.LTOD:
															tcWithType = TypeClass.LWORD;
															break;
														default:
															tcWithType = tcFrom;
															break;
													}															
													if(!FPUAny || FPU32)
													{
														stFunctionName = CGConstants.any64_to_real32;
														return true;
													}
													else
													{
														stFunctionName = CGConstants.any64_to_real64;
														return true;
													}
												default:
													if(DAPU || SAPU) 
														return false;
                                                                                                        if (bVersionGreaterEqualV35800)
                                                                                                        {
                                                                                                                if (m_Options.FPU64 && m_Options.MotorolaByteOrder)
                                                                                                                {
                                                                                                                        return false;
                                                                                                                }
                                                                                                        }
														tcWithType = tcFrom;
													if(!FPUAny || FPU32)
													{
														stFunctionName = CGConstants.any32_to_real32;
														return true;
													}
													else
													{
														stFunctionName = CGConstants.any32_to_real64;
														return true;
													}
											}
										// Integer-to-integer conversions. They need a helper only
										// when narrowing a 64-bit class to INT64 or when
										// sign-extending a signed 32-bit-or-narrower source.
										default:
											switch (tcFrom)
											{
												case TypeClass.LWORD:
												case TypeClass.LINT:
												case TypeClass.ULINT:
												case TypeClass.LTIME:
													// LWORD, LINT, ULINT or LTIME converted to INT64
													// uses int64_to_any32 with INT64 as the working
													// type. Other targets fall through to the widening
													// check below.
													if (tcTo == TypeClass.INT64)
													{
														tcWithType = tcTo;	// target can be converted to TypeClass.INT64:
														stFunctionName = CGConstants.int64_to_any32;
														return true;
													}
													break;
											}
											// Between two 64-bit classes no call is needed. A
											// narrower source that Adapter.IsSigned reports as
											// signed gets any32_to_int64 before V35800, and from
											// V35800 it is native. Unsigned narrower sources
											// return false.
											switch (tcTo)
											{
												case TypeClass.LWORD:
												case TypeClass.LINT:
												case TypeClass.ULINT:
												case TypeClass.LTIME:
													switch (tcFrom)
													{
														case TypeClass.LWORD:
														case TypeClass.LINT:
														case TypeClass.ULINT:
														case TypeClass.LTIME:
															// no conversion needed
															return false;
														default:
															if (Adapter.IsSigned(tcFrom))
															{
																if (bVersionGreaterEqualV35800)
																{
																	return false;
																}

																// any32 converted to int64 (sign converted to 64 bits)
																tcWithType = tcFrom;
																stFunctionName = CGConstants.any32_to_int64;
																return true;
															}
															break;
													}
													break;
											}
											// All remaining integer pairs are native, and
											// tcWithType keeps the __COERCE_TO_NEW_TYPE default
											// set above.
											return false;
									}
							}
					}
			}
		}
		#endregion
		
		/// <summary>
		/// Really defines a label in the compiled code of the ppc
		/// </summary>
		/// <param name="stLabel">name of the label</param>
		/// <returns>returns the result information</returns>
		public string DefineLabel(string stLabel)
		{
			// m_globaldatainfo is always invalidated before the label is placed, and the result of
			// m_code.DefineLabel is returned unchanged.
			m_globaldatainfo.Invalidate();
			return m_code.DefineLabel(stLabel);
		}

		/// <summary>
		/// implements IRiscBackEnd2.DefineLabel
		/// </summary>
		/// <param name="stLabel"></param>
		/// <param name="bInvalidateGlobalPointer"></param>
		/// <returns>result of basic DefineLabel</returns>
		public string DefineLabel(string stLabel, bool bInvalidateGlobalPointer)
		{
			// Passing true behaves like the one-argument overload; passing false defines the label
			// and leaves m_globaldatainfo as it is.
			if (bInvalidateGlobalPointer)
			{
				m_globaldatainfo.Invalidate();
			}
			return m_code.DefineLabel(stLabel);
		}
	}
}
