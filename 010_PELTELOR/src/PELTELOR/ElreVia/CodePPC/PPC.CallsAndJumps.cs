using System;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodePPC
{
	/// <summary>
	/// Interfaceguid for the ppc code generation interface
	/// </summary>
	public partial class PPC : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, ICodeRelocater, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo
	{
		#region Code-Generation				

		#region Booleans

		public void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{
			Assert(nBitNr < 64 && nBitNr >= 0, "Bit number > 64");		// 64-Bit 
			// Bits 32..63 of a 64-bit value live in the partner register, so the register is
			// switched and the bit number is rebased to 0..31 before any encoding; bit 40 becomes
			// bit 8 of the partner.
			if (nBitNr > 31)
			{
				// Only the register holding the 64-bit variable is switched: the source on a read,
				// the destination on write, set and reset.
				if (access == Access.Read)
				{
					Assert(RegSrc.PartnerReg != null, "Register not allocated");
					RegSrc = RegSrc.PartnerReg;
				}
				else
				{
					Assert(RegDest.PartnerReg != null, "Register not allocated");
					RegDest = RegDest.PartnerReg;
				}
				nBitNr -= 32;
			}

			// n is the left-rotate count that brings bit nBitNr down to bit 0 (rotating by
			// 32-nBitNr equals rotating right by nBitNr); for bit 5, n = 27. For nBitNr 0, n = 32,
			// which the 5-bit field stores as 0, still a rotate of zero.
			int n = 32 - nBitNr;
			switch (access)
			{
				case Access.Read:
					if (VLE)
					{
						uint un2;

						un2 = InsertBits(0, 29, 0, 6);		// Primärer Opcode: e_rlwinm
						un2 = InsertBits(un2, RegSrc.Num, 6, 5);	// Source: Variable
						un2 = InsertBits(un2, RegDest.Num, 11, 5);	// Dest: RegDest
						un2 = InsertBits(un2, (uint)n, 16, 5);		// shift left mit n
						// Mask bits 31..31 keep only the lowest bit, so the result is 0 or 1 with
						// the selected bit in bit 0.
						un2 = InsertBits(un2, 31, 21, 5);		// maske von 0 
						un2 = InsertBits(un2, 31, 26, 5);		// bis 31
						un2 = InsertBits(un2, 1, 31, 1);		// mask nicht invertieren
						AppendVLE32Instruction(un2);
					}
					else
					{
						uint un = InsertBits(0, 21, 0, 6);		// Primärer Opcode
						un = InsertBits(un, RegSrc.Num, 6, 5);		// Source: Variable
						un = InsertBits(un, RegDest.Num, 11, 5);	// Dest: RegDest
						un = InsertBits(un, (uint)n, 16, 5);		// shift left mit n
						un = InsertBits(un, 31, 21, 5);			// maske von 0 
						un = InsertBits(un, 31, 26, 5);			// bis 31
						AppendPPCInstruction(un);
					}
					break;

				case Access.Write:
					{
						if (VLE)
						{
							uint un2;

							un2 = InsertBits(0, 29, 0, 6);		// Primärer Opcode: rlwimi
							un2 = InsertBits(un2, RegSrc.Num, 6, 5);	// Source: Bitaccess
							un2 = InsertBits(un2, RegDest.Num, 11, 5);	// Destination: Variable
							// Rotating left by nBitNr moves bit 0 of the source to bit nBitNr;
							// mask start and end n-1 select exactly that one bit, so only that bit
							// of the variable changes.
							un2 = InsertBits(un2, (uint)nBitNr, 16, 5);	// Shiftanzahl
							un2 = InsertBits(un2, (uint)(n - 1), 21, 5);	// maske von n-1 
							un2 = InsertBits(un2, (uint)(n - 1), 26, 5);	// bis n-1
							AppendVLE32Instruction(un2);
						}
						else
						{
							uint un = InsertBits(0, 20, 0, 6);		// Primärer Opcode
							un = InsertBits(un, RegSrc.Num, 6, 5);		// Source: Bitaccess
							un = InsertBits(un, RegDest.Num, 11, 5);	// Destination: Variable
							un = InsertBits(un, (uint)nBitNr, 16, 5);	// Shiftanzahl
							un = InsertBits(un, (uint)(n - 1), 21, 5);	// maske von n-1 
							un = InsertBits(un, (uint)(n - 1), 26, 5);	// bis n-1
							AppendPPCInstruction(un);
						}
					}
					break;
				case Access.Set:
				case Access.Reset:
					{
						// Set and reset are conditional: the jump skips the change when the source
						// register is logically false, so the destination keeps its value.
						String stLabel = Adapter.MakeUniqueLabel("__SetResetLabel__");
						CodeJump(RegSrc, stLabel, true);					// logisch wahr->und	

						switch (access)
						{
							case Access.Set:
								// ori/andi take a 16-bit immediate, so a bit in the lower half is
								// written directly, a bit in the upper half needs the shifted form
								// with nBitNr-16; bit 20 gives the immediate 1 << 4.
								if (nBitNr < 16)			// Unterer Wortanteil ?
								{
									if (VLE)
									{
										VLE_CodeOperatorConst(
													Operator.BitwiseOr,
													TypeClass.DWORD,
													RegDest, (uint)(1 << nBitNr),
													ref RegDest);
									}
									else
									{
										uint un = InsertBits(0, 24, 0, 6);		// Primärer Opcode
										un = InsertBits(un, RegDest.Num, 6, 5);		// Source und 
										un = InsertBits(un, RegDest.Num, 11, 5);	// Destination: Variable
										un = InsertBits(un, (UInt16)(1 << nBitNr), 16, 16);	// oderieren mit Konstante
										AppendPPCInstruction(un);			// ori bzw. orb bei VLE
									}
								}
								else						// Oberer Wortanteil
								{
									if (VLE)
									{
										// ori bzw. orb bei VLE nur bis Version 3.5.16.0
										if(bVersionGreaterEqualV351600)
										{
										VLE_CodeOperatorConst(
													Operator.BitwiseOr,
													TypeClass.DWORD,
													RegDest, (uint)(1 << nBitNr),
													ref RegDest);
                                        }
										else
										{
										VLE_CodeOperatorConst(
													Operator.BitwiseOr,
													TypeClass.DWORD,
													RegDest, (uint)(1 << (nBitNr-16)),
													ref RegDest);                                        
										}
									}
									else
									{
										uint un = InsertBits(0, 25, 0, 6);		// Primärer Opcode
										un = InsertBits(un, RegDest.Num, 6, 5);		// Source und 
										un = InsertBits(un, RegDest.Num, 11, 5);	// Destination: Variable
										un = InsertBits(un, (UInt16)(1 << (nBitNr - 16)), 16, 16);	// oderieren mit Konstante
										AppendPPCInstruction(un);			// oris bzw. orbis bei VLE
									}
								}
								DefineLabel(stLabel);
								break;
							case Access.Reset:
								// From this version the reset mask is built as a full 32-bit
								// constant in a helper register, so one AND serves every bit
								// position; bit 3 gives 0xFFFFFFF7.
								if (bVersionGreaterEqualV351400)
								{
									IRegister AuxReg = AllocateRegister(TypeClass.DWORD);
									uint un = UInt32.MaxValue;
									un &= ~(1u << nBitNr);
									CodeLoadConstant(un, AuxReg, false, -1);

									CodeOperator(
														Operator.BitwiseAnd,
														TypeClass.DWORD,
														RegDest,
														AuxReg,
														ref RegDest);
									// The helper register has to be freed on this path because it
									// is allocated only here.
									FreeRegister(AuxReg);
								}
								else if (nBitNr < 16)			// Unterer Wortanteil ?
								{
									if (VLE)
									{
										VLE_CodeOperatorConst(
													Operator.BitwiseAnd,
													TypeClass.DWORD,
													RegDest, (UInt16)~(1 << nBitNr),
													ref RegDest);
									}
									else
									{
										uint un = InsertBits(0, 28, 0, 6);		// Primärer Opcode
										un = InsertBits(un, RegDest.Num, 6, 5);		// Source und 
										un = InsertBits(un, RegDest.Num, 11, 5);	// Destination: Variable
										un = InsertBits(un, (UInt16)~(1 << nBitNr), 16, 16);	// ant. oderieren mit Konstante
										AppendPPCInstruction(un);			// andi bei VLE
									}
								}
								else						// Oberer Wortanteil
								{
									if (VLE)
									{
										// andi bei VLE nur bis Version 3.5.16.0
										if(bVersionGreaterEqualV351600)
										{
										VLE_CodeOperatorConst(
													Operator.BitwiseAnd,
													TypeClass.DWORD,
													RegDest, (UInt16)~(1 << nBitNr),
													ref RegDest);
                                        }
										else
										{
										VLE_CodeOperatorConst(
													Operator.BitwiseAnd,
													TypeClass.DWORD,
													RegDest, (UInt16)~(1 << (nBitNr - 16)),
													ref RegDest);                                        
										}
									}
									else
									{
										uint un = InsertBits(0, 29, 0, 6);		// Primärer Opcode
										un = InsertBits(un, RegDest.Num, 6, 5);		// Source und 
										un = InsertBits(un, RegDest.Num, 11, 5);	// Destination: Variable
										un = InsertBits(un, (UInt16)~(1 << (nBitNr - 16)), 16, 16);	// oderieren mit Konstante bei VLE
										AppendPPCInstruction(un);			// andis bei VLE
									}
								}
								DefineLabel(stLabel);
								break;
						}
						break;
					}
			}
		}

		#endregion // Booleans


		#region Inline-Code

		public void AppendComment(string stComment)
		{
			// The leading semicolon keeps a comment entry from being taken as a label.
			m_code.AppendEntry(new StringEntry(StringEntryType.Comment, ";" + stComment));	// Semikolon zur Vermeidung der Kollision mit Labels
		}

		#endregion		


		#region PPC-Call-Sequences		

		/// <summary>
		/// Returns the registers pushed for an internal call, or null when nothing was pushed or
		/// the call is external; the same object has to go to FinishCall, which pops them in
		/// reverse order.
		/// </summary>
		public object PrepareCall(bool bExternal)			// Sichern aller Register die bei einem internen Call zu sichern sind
		{
			List<IRegister> RegisterStorage = null;

			if (bExternal)
				return null;

			foreach (IRegister Register in m_RegMan.GetRegisterList(RegisterType.Integer))
			{
				if (Register.Usage > 0 && !IsCalleeSavedRegister(Register))
				{
					if (bVersionGreaterEqualV351500)
					{
						if (RegisterStorage == null)
							RegisterStorage = new List<IRegister>();

						CodePush(Register, false);
						RegisterStorage.Add( Register );
					}
					else
					{
				 		// Before this version live caller-saved registers cannot be kept across an
				 		// internal call, so the expression is rejected.
				 		Assert(false, "Expression too complex: Use temporary results!");
						return null;																	
					}
				}
			}

			if (FPUAny)
			{
				// Live caller-saved floating-point registers are never pushed here, so any of them
				// rejects the expression.
				foreach (IRegister Register in m_RegMan.GetRegisterList(RegisterType.FloatingPoint))
				{
					if (Register.Usage > 0 && !IsCalleeSavedRegister(Register))
					{
			 			Assert(false, "Expression too complex: Use temporary results!");
						return null;
					}
				}
			}
			return RegisterStorage;
		}

		public void FinishCall(bool bExternal, object o)
		{
			if (bVersionGreaterEqualV351500)
			{
				if (o == null)
					return;

				List<IRegister> RegisterStorage = o as List<IRegister>;

				// Pops run in reverse push order, so each register gets back the value it had
				// before the call.
				for (int i = RegisterStorage.Count -1; i >=0 ; i--)
				{
					CodePop(RegisterStorage[i], false);
				}
			}
		}

		public void CodeCall(IRegister RegAddress, bool bExternal)
		{
			CodeCall(RegAddress, bExternal, false);
		}

		public void CodeCall(IRegister RegAddress, bool bExternal, bool bGenerateExceptionInfo)
		{
			// The same list is walked forwards to push and backwards to pop, so pushes and pops
			// pair up on the stack.
			ArrayList CallerRegs = m_RegMan.GetRegisterList(RegisterType.Integer);	// Zu sichernde Register für externen Call

			if (bExternal)											// Extern zu Call: Register mit Wert wegsichern
			{
				foreach (IRegister Register in CallerRegs)
				{
					if (Register.Usage > 0 && !IsCalleeSavedRegister(Register))
						CodePush(Register, false);
				}

				if (FPUAny)
				{
					foreach (IRegister Register in m_RegMan.GetRegisterList(RegisterType.FloatingPoint))
					{
						if (Register.Usage > 0 && !IsCalleeSavedRegister(Register))
							CodePush(Register);		// FPU Register sind immer 64 Bit breit.
					}
				}
				// The helper register carries the count register and the stack marker; under VLE
				// the parameter register serves instead, which is then overwritten with the
				// parameter area address.
				IRegister RegHelper = R_HELP;					// pecdec
				if (VLE)
				{
					RegHelper = R_PARAM;					// pecdec R_HELP not usable
				}

				if (m_Options.UseBPRegister)				// BP Register ist gesetzt
				{
					// The count register holds the BP value and is saved around the external call,
					// then restored after the call in the same helper register.
					CodeMoveCountRegisterTo(RegHelper);
					CodePush(RegHelper);
				}

				// Frame pointer, a stack marker and later the instance pointer are written to the
				// stack only for older versions; the helper is cleared afterwards so the marker
				// value does not remain in it.
				if (bGenerateExceptionInfo && !bVersionGreaterEqualV35900)
				{
					CodePush(R_FP);

					CodeLoadConstant(
						(long)CodegeneratorConstants.STACKMARKER32,
						TypeClass.DWORD,
						RegHelper);
					CodePush(RegHelper);

					CodeLoadConstant(
						0L,
						TypeClass.DWORD,
						RegHelper);
				}

				// Info: Parameter bis 4 Byte werden in r3 - r10 übergeben. Darüber hinausgehende Größen werden in
				//       r3 - r11 + Speicherbereich im Stack übergeben. Zusätzlich zum Stack wird der im ABI-Standard
				//       vorgesehene Platz angelegt.
				if (VLE)
				{
					uint un = InsertBits(0, 7, 0, 6);		// Primärer Opcode: e_add16i
					un = InsertBits(un, R_PARAM.Num, 6, 5);			// Destination: Parameterregister
					un = InsertBits(un, R_SP.Num, 11, 5);			// Source: SP
					un = InsertBits(un, (uint)PPC_PRM_SAVEAREA, 16, 16);// Constante in Register addieren
					AppendVLE32Instruction(un);				// Parameterregister für Funktionscall laden
				}
				else
				{
					// The parameter register points into the stack at PPC_PRM_SAVEAREA, the space
					// set aside for parameters of the external call.
					CodeOperatorConst(
						Operator.Add,
						TypeClass.DINT,
						R_SP, PPC_PRM_SAVEAREA,
						ref R_PARAM,
						false);		// Parameterregister für Funktionscall laden
				}
			}
			CodeMoveToLinkRegister(RegAddress);						// Adresse in Link-Register laden

			// After a call the global data pointer register may hold another value, so it is
			// marked for reloading.
			m_globaldatainfo.Invalidate();
			if (VLE)	// CALL -> E_BL
			{
				AppendVLE16Instruction(5);	// VLE 16Bit mit Funktion 5 (E_BL); Siehe Branch-Info
			}
			else
			{
				uint un = 0;
				un = InsertBits(0, 19, 0, 6);				// Primärer Opcode
				un = InsertBits(un, 20, 6, 5);				// always
				// Secondary opcode 16 branches to the link register, and the link bit set stores
				// the return address; this is a call through the link register loaded above.
				un = InsertBits(un, 16, 21, 10);			// Link. Sekundärer Opcode für blr - Link-Register
				un = InsertBits(un, 1, 31, 1);				// Branch+link
				AppendPPCInstruction(un);
			}

			if (bExternal)
			{
				if (bGenerateExceptionInfo && !bVersionGreaterEqualV35900)
				{
					// Stack bookkeeping wraps the instance pointer push so m_nStackPtrCurrent
					// matches the frame, marker and instance slots laid out before the call.
					m_nStackPtrCurrent -= 4;
					CodePush(R_IP);
					m_nStackPtrCurrent -= 8;
				}

				IRegister RegHelper = R_HELP;					// pecdec
				if (VLE)
				{
					RegHelper = R_PARAM;					// pecdec R_HELP not usable
				}

				if (m_Options.UseBPRegister)				// BP Register ist gesetzt
				{
					CodePop(RegHelper);
					CodeMoveToCountRegister(RegHelper);
				}

				// Restores run in reverse of the pushes: count register first, then
				// floating-point, then integer registers.
				if (FPUAny)
				{
					ArrayList Regs = m_RegMan.GetRegisterList(RegisterType.FloatingPoint);
					for (int i = Regs.Count - 1; i >= 0; i--)
					{
						IRegister Register = Regs[i] as IRegister;
						if (Register.Usage > 0 && !IsCalleeSavedRegister(Register))
							CodePop(Register);
					}
				}

				for (int i = CallerRegs.Count - 1; i >= 0; i--)
				{
					IRegister Register = CallerRegs[i] as IRegister;
					if (Register.Usage > 0 && !IsCalleeSavedRegister(Register))
						CodePop(Register, false);
				}
			}
		}

		#endregion		


		#region Pointers

		public IRegister StackPointer
		{
			get { return R_SP; }
		}

		public IRegister FramePointer
		{
			get { return R_FP; }
		}

		public IRegister InstancePointer
		{
			get 
			{	
				// Reading this property marks the instance pointer as used, so access it only
				// where it is really needed.
				m_bInstancePointerUsed = true;
				return R_IP; 
			}
		}

		public IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
		{
			Assert(false, "Obsolete method called");
			nOffset = 0x7FFFFFFF;
			return null;
		}
		#endregion // Pointers

		#region Operators / Types


		public void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint uiByteSize)
		{
			// The inline copy uses 32-bit loads on arbitrary addresses, so it is used only with
			// big-endian byte order and misaligned access allowed; otherwise the front end does
			// the copy.
			if (!MotorolaByteOrder || !m_Options.MisalignedAccess)
			{
				FrontEnd.CodeMemcopy(RegSrc, RegDest, uiByteSize);		// falls kein misaligned access oder !big endian (Powerpc hat Motorola-Byteorder)
				return;
			}

			AppendComment("memcopy");
			IRegister RegMove = AllocateRegister(TypeClass.DINT);
			IRegister RegCounter = AllocateRegister(TypeClass.DINT);

			// Copy 32 bit Blöcke, then rest
			uint uRest = uiByteSize % 4;
			// Whole words are copied first, then a 16-bit and an 8-bit tail; for 11 bytes: 8 bytes
			// in the loop, 2 at offset 8, 1 at offset 10.
			uint uBloecke = uiByteSize - uRest;	// Anzahl der Bytes mit 32 bit Kopierroutine copieren
			int i32Bitszugriff = (int)uBloecke;
			// A single word is copied without a loop and counter.
			if (uBloecke == (4))	//4 Bytes will copy 4 Bytes, then lw lw;
			{
				CodeLoad(TypeClass.DWORD, RegSrc, null, 0, RegMove, -1);		// short copy 1x
				CodeStore(TypeClass.DWORD, RegDest, null, 0, RegMove, -1);
				uBloecke = 0;	// blockcopy not needed
				i32Bitszugriff = 4;
			}
			// Zero bytes emit no code; the counter runs from 0 by 4 and exits once it reaches
			// uBloecke.
			if (uBloecke != 0)
			{
				CodeLoadConstant(0L, TypeClass.DINT, RegCounter); // sonst disassembled falsch label: 
				String stLoop = Adapter.MakeUniqueLabel("__MemcopyStart__");
				String stExit = Adapter.MakeUniqueLabel("__MemcopyEnd__");

				// Loop
				DefineLabel(stLoop);

				// When no direct compare with the constant is possible, a boolean is computed into
				// RegMove and tested, which is possible because RegMove is not yet in use inside
				// the loop.
				if (!CodeJump(Operator.GreaterEqual, TypeClass.DINT, RegCounter, uBloecke, stExit))
				{
					if (!CodeOperatorConst(Operator.GreaterEqual, TypeClass.DINT, RegCounter, uBloecke, ref RegMove, false))
					{
						CodeLoadConstant((long)uBloecke, TypeClass.DINT, RegMove);
						CodeOperator(Operator.GreaterEqual, TypeClass.DINT, RegCounter, RegMove, ref RegMove);
					}

					// RegMove enthaelt boolsches TRUE/FALSE
					CodeJump(RegMove, stExit, false);
				}

				// Loop-Body
				CodeLoad(TypeClass.DWORD, RegSrc, RegCounter, 0, RegMove, -1);		// ptr[reg]
				CodeStore(TypeClass.DWORD, RegDest, RegCounter, 0, RegMove, -1);
				CodeIncrement(RegCounter, 4);

				CodeJump(stLoop);

				// exitpoint
				DefineLabel(stExit);
			}
			if (uRest != 0)	// Rest: 16/8 bit Zugriff
			{
				if (uRest >= 2)	// 16 bit copy
				{
					CodeLoad(TypeClass.WORD, RegSrc, null, i32Bitszugriff, RegMove, -1);		// short copy 1x
					CodeStore(TypeClass.WORD, RegDest, null, i32Bitszugriff, RegMove, -1);
					i32Bitszugriff += 2;
					uRest -= 2;
				}
				if (uRest > 0)
				{
					CodeLoad(TypeClass.BYTE, RegSrc, null, i32Bitszugriff, RegMove, -1);		// short copy 1x
					CodeStore(TypeClass.BYTE, RegDest, null, i32Bitszugriff, RegMove, -1);

				}
			}
			FreeRegister(RegCounter);
			FreeRegister(RegMove);
		}


		public void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc)
		{
			FrontEnd.CodeStringCopy(RegSrc, RegDest, uiSize, tc);
		}


		public void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest)
		{
			// String constants are put in the constant table and only their address is loaded.
			int iOffs = m_constantTable.InsertConstantReference(st, tc);				// benutzung des im Constant Table eingetragenen Offsets

			CodeLoadAddress(R_CONSTANTTABLE, null, iOffs, RegDest, -1);									// Laden des Konstantenblock Offsets
		}

		public void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest)
		{
			Int64Union u = new Int64Union();
			u.m_long = l;

			Assert(Adapter.IsScalar(tc), "Unknown constant type");

			// REAL and LREAL go through the constant table only with a matching FPU; otherwise the
			// raw bits are loaded as integers.
			switch (tc)
			{
				case TypeClass.REAL:
					if (FPUAny)
					{
						int iOffs = m_constantTable.InsertConstantReference(u.m_float);				// benutzung des im Constant Table eingetragenen Offsets
						CodeLoad(tc, R_CONSTANTTABLE, null, iOffs, RegDest, -1);
						return;
					}
					break;

				case TypeClass.LREAL:
					if (FPU64 || DAPU)
					{
						int iOffs = m_constantTable.InsertConstantReference(u.m_double, bVersionGreaterEqualV35400);				// benutzung des im Constant Table eingetragenen Offsets
						CodeLoad(tc, R_CONSTANTTABLE, null, iOffs, RegDest, -1);
						return;
					}
					break;
			}
			CodeLoadConstant(u.m_uint0, RegDest, false, -1);
			// A 64-bit constant puts its low 32 bits in RegDest and its high 32 bits in the
			// partner register.
			if (Adapter.IsLType(tc))
			{
				CodeLoadConstant(u.m_uint1, RegDest.PartnerReg, false, -1);
			}
		}

		#endregion // Types/Operators

		#region Jumps
		public void CodeJump(string stLabel)
		{
			CodeJump(stLabel, true);
		}
		public void CodeJump(string stLabel, bool bInvalidateGlobalPointer)
		{
			if (bInvalidateGlobalPointer)
				m_globaldatainfo.Invalidate();
			if (VLE)
				m_code.AppendEntry(new VLEBranchInstruction());
			else
				m_code.AppendEntry(new PPCBranchInstruction());
			m_code.UseLabel(stLabel);
		}
		/// <summary>
		/// Conditional branch on the condition register set by a preceding compare; the global data
		/// pointer is not invalidated here.
		/// </summary>
		private void CodeJump(Operator opCond, String stLabel)
		{
			m_code.AppendEntry(new PPCBranchInstruction(opCond, false));
			m_code.UseLabel(stLabel);
		}

		public void CodeJump(IRegister RegCond, String stLabel, bool bJumpIfFalse)
		{
			m_globaldatainfo.Invalidate();
			if (VLE)
			{
				UInt16 unVLE = 0;
				// The register is compared with 0 and the branch goes on equality (false) or
				// inequality (true).
				unVLE = InsertBitsShort(unVLE, 0x15, 0, 7);	// e_cmpi
				unVLE = InsertBitsShort(unVLE, GetVLERegNum(RegCond.Num), 12, 4);	// Euer Regsiter wird verglichen
				AppendVLE16Instruction(unVLE);

				Operator op = Operator.NoOperator;
				if (bJumpIfFalse)
					op = Operator.Equal;					// jump if false == e_bc le
				else
					op = Operator.NotEqual;					// jump if true == e_bc ne
				m_code.AppendEntry(new VLEBranchInstruction(op, false));
			}
			else
			{
				uint un = InsertBits(0, 11, 0, 6);		// Primärer Opcode
				un = InsertBits(un, RegCond.Num, 11, 5);	// Operanden: Bedingungsregister
				AppendPPCInstruction(un);

				m_code.AppendEntry(new PPCBranchInstruction(RegCond, bJumpIfFalse));
			}
			m_code.UseLabel(stLabel);
		}

		public bool CodeJump(Operator opCondition, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, String stLabel)
		{
			// 64-bit and string compares return false so the caller emits them another way; LREAL
			// is handled here only with DAPU.
			if ((Adapter.IsLType(tcOperands) ||
				Adapter.IsString(tcOperands)) &&
				(tcOperands != TypeClass.LREAL || !DAPU)
				)
				return false;

			m_globaldatainfo.Invalidate();
			Assert(Reg1.Type == Reg2.Type, "Can't compare registers of different type");		// MC5.2 Added because in the past often maximal types (UDINT) have been used

			uint un = 0;
			if (Adapter.IsReal(tcOperands) && AnyAPU)
			{
				bool bREAL = (tcOperands == TypeClass.REAL);
				uint unOpc = 0;

				un = InsertBits(0, 4, 0, 6);

				switch (opCondition)
				{
					case Operator.Equal: case Operator.NotEqual:
					case Operator.JmpIfEqual: case Operator.JmpIfNotEqual:
						if (bREAL)											
							unOpc = (VectorUnit ? (uint)0x28E : (uint)0x2CE);	// evfscmpeq / efscmpeq
						else														
							unOpc = (uint)0x2EE;								// efdcmpeq
						break;
					case Operator.Greater: case Operator.LessEqual:
					case Operator.JmpIfLessEqual: case Operator.JmpIfNotGreater:
						if (bREAL)
							unOpc = (VectorUnit ? (uint)0x28C : (uint)0x2CC);	// evfscmpgt / efscmpgt
						else
							unOpc = (uint) 0x2EC;								// efdcmpgt
						break;
					case Operator.GreaterEqual: case Operator.Less:
					case Operator.JmpIfLess: case Operator.JmpIfNotGreaterEqual:
						if (bREAL)
							unOpc = (VectorUnit ? (uint)0x28D : (uint)0x2CD);	// evfscmplt / efscmplt
						else
							unOpc = (uint)0x2ED;								// efdcmplt
						break;
					default:
						Assert(false, "Unknown operator");
						break;
				}

				un = InsertBits(un, unOpc, 21, 11);			// bit 21..31
				un = InsertBits(un, Reg1.Num, 11, 5);		//	A operand
				un = InsertBits(un, Reg2.Num, 16, 5);		//	B operand
				AppendPPCInstruction(un);

				// BranchInstr after cmp
				if (VLE)
					m_code.AppendEntry(new VLEBranchInstruction(opCondition, true));
				else
					m_code.AppendEntry(new PPCBranchInstruction(opCondition, true));

				m_code.UseLabel(stLabel);
				return true;
			}

			if (VLE)
			{
				UInt16 unVLE = 0;
				if (Adapter.IsSigned(tcOperands))
					unVLE = InsertBitsShort(unVLE, 0xC, 0, 8);	// cmp
				else
					unVLE = InsertBitsShort(unVLE, 0xD, 0, 8);	// cmpl

				unVLE = InsertBitsShort(unVLE, GetVLERegNum(Reg2.Num), 8, 4);
				unVLE = InsertBitsShort(unVLE, GetVLERegNum(Reg1.Num), 12, 4);	// Euer Regsiter wird verglichen
				AppendVLE16Instruction(unVLE);

				// BranchInstr after cmp
				m_code.AppendEntry(new VLEBranchInstruction(opCondition, false));
				m_code.UseLabel(stLabel);
				return true;
			}

			if (Adapter.IsReal(tcOperands))
			{
				un = InsertBits(0, 63, 0, 6);		// Primärer Opcode fcmpu
													//	Destination: Cond-Field: CR0
													//  <<  2		reserved
			}
			else
			{
				un = InsertBits(0, 31, 0, 6);		// Primärer Opcode cmp
													// <<  22		Cond-Field: reserved
													// <<  2		reserved
													// <<  4		reserved
			}

			un = InsertBits(un, Reg1.Num, 11, 5);	//	 A
			un = InsertBits(un, Reg2.Num, 16, 5);	//	 B

			// Signed types use cmp, unsigned add secondary opcode 32 for cmpl; the type decides
			// how the condition bits are set.
			if (!Adapter.IsSigned(tcOperands))		//	 Unsigned: Sekundärer Opcode 32: cmpl
			{
				un = InsertBits(un, 32, 21, 10);
			}

			AppendPPCInstruction(un);

			m_code.AppendEntry(new PPCBranchInstruction(opCondition, false));
			m_code.UseLabel(stLabel);
			return true;
		}


		public bool CodeJump(Operator opCondition, TypeClass tcOperands, IRegister Reg, long l, String stLabel)
		{
			return CodeJump(opCondition, tcOperands, Reg, l, stLabel, true);
		}
		public bool CodeJump(Operator opCondition, TypeClass tcOperands, IRegister Reg, long l, String stLabel, bool bInvalidateGlobalDataPointer)
		{
			Int64Union u = new Int64Union();
			u.m_long = l;

			// Only integer compares whose constant fits the immediate are emitted; false tells the
			// caller to load the constant and compare registers.
			if (Adapter.IsLType(tcOperands) ||
				Adapter.IsString(tcOperands) ||
				Adapter.IsReal(tcOperands))
				return false;

			Assert(Reg.Type == RegisterType.Integer, "Invalid register type");

			if (VLE)
			{
				if (!CodeVLECompare(Reg, tcOperands, l))
					return false;

				m_code.AppendEntry(new VLEBranchInstruction(opCondition, false));
			}
			else
			{
				uint un = 0;

				bool bSigned = Adapter.IsSigned(tcOperands);
				if (!bSigned)
				{
					// cmpli takes 0..65535 and cmpi takes -32768..32767; outside these ranges
					// nothing is emitted.
					if (u.m_long > (int)UInt16.MaxValue || u.m_long < 0)
						return false;
				}
				if (bSigned)
				{
					if (u.m_long > Int16.MaxValue || u.m_long < Int16.MinValue)
						return false;
				}

				if (!bSigned)
					un = InsertBits(0, 10, 0, 6);		// Primärer Opcode cmpli
				else
					un = InsertBits(0, 11, 0, 6);		// Primärer Opcode cmpi

				un = InsertBits(un, Reg.Num, 11, 5);	// Operanden
				un = InsertBits(un, u.m_uint0, 16, 16);	// Operanden

				AppendPPCInstruction(un);
				m_code.AppendEntry(new PPCBranchInstruction(opCondition, false));
			}
			m_code.UseLabel(stLabel);

			// falls in l ein Adresszugriff liegt, muss das globale Register neu geladen werden.
			if (bInvalidateGlobalDataPointer)
				m_globaldatainfo.Invalidate();
			return true;
		}

		#endregion // Jumps

		#endregion		

		#region Misc

		public IRiscOptions Options
		{
			get { return m_Options; }
		}

		#endregion // Misc

    }

}
