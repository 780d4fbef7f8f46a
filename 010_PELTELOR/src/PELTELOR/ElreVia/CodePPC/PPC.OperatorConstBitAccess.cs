/*
 * Turns integer operations that have a constant operand into encoded PowerPC instruction words,
 * and emits atomic single-bit writes to memory for multicore targets. Each instruction word is
 * assembled field by field with InsertBits and appended with AppendPPCInstruction (or
 * AppendVLE32Instruction). The opcode always sits in the 6 bits at position 0, so positions follow
 * PowerPC numbering with bit 0 as the most significant. A bit write first calls
 * NormalizeToDWordBitAccess to reduce the access to an aligned 32-bit word, then runs a
 * reserve-load / conditional-store retry loop with a sync before and after it. Every register
 * allocated for a bit write is freed before returning, which is the state CheckRegisterManager
 * asserts.
 */
using System.Diagnostics;
using System.Resources;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodePPC
{
	public partial class PPC : IRiscBackEnd12
	{
		/// <summary>
		/// Emits one immediate-form instruction, or a short sequence, computing Reg1 op l into
		/// RegDest. It returns false without emitting anything when the constant or type has no
		/// immediate encoding. For long integers the second word is handled through PartnerReg.
		/// </summary>
		public bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst)
		{
			Int64Union conv = new Int64Union();
			uint uns = 0;
			conv.m_long = l;

			// The immediate forms always take the constant as the second operand, so a constant
			// first operand is accepted only for commutative operators.
			if (bOp1IsConst && !this.Adapter.IsCommutative(op)) return false;

			if (!this.Adapter.IsScalar(tc) || this.Adapter.IsReal(tc))
                return false;

            if (this.Adapter.IsReal(tc))
                return false;

            // On VLE the whole job is delegated, and the PPC encodings below are never reached.
            if (VLE)
            {
                if (VLE_CodeOperatorConst(op, tc, Reg1, l, ref RegDest))
                    return true;

                return false;
            }

			long lValue = conv.m_long;
			bool isSigned = this.Adapter.IsSigned(tc);

            switch (op)
			{
				case Operator.And:
				case Operator.DataAnd:
					// The immediate field is 16 bits unsigned. A negative constant such as -1
					// becomes 0xFFFFFFFFFFFFFFFF in m_ulong and is rejected.
					if (conv.m_ulong > 0xffff)
						return false;
					uns = InsertBits(0, 28, 0, 6);
					uns = InsertBits(uns, Reg1.Num, 6, 5);
					uns = InsertBits(uns, RegDest.Num, 11, 5);
					uns = InsertBits(uns, conv.m_ushort0, 16, 16);		// andi.
					AppendPPCInstruction(uns);
					// The constant fits in 16 bits, so the high word of a long integer is ANDed
					// with an immediate of zero, which clears it.
					if (this.Adapter.IsLInteger(tc))
					{
						uns = InsertBits(0, 28, 0, 6);
						uns = InsertBits(uns, Reg1.PartnerReg.Num, 6, 5);
						uns = InsertBits(uns, RegDest.PartnerReg.Num, 11, 5);
						// high word with zero
						AppendPPCInstruction(uns);						// andi.
					}
					return true;

				case Operator.Xor:
				case Operator.DataXor:
					{
						if (conv.m_ulong > 0xffff)
							return false;

						// xori 	rDest, rSrc, constant
						uns = InsertBits(0, 26, 0, 6);
						uns = InsertBits(uns, Reg1.Num, 6, 5);
						uns = InsertBits(uns, RegDest.Num, 11, 5);
						uns = InsertBits(uns, conv.m_ushort0, 16, 16);
						AppendPPCInstruction(uns);
						// With an immediate of zero, xori copies the high word of a long integer
						// unchanged, which matches XOR with a zero-extended constant.
						if (this.Adapter.IsLInteger(tc))
						{
							uns = InsertBits(0, 26, 0, 6);
							uns = InsertBits(uns, Reg1.PartnerReg.Num, 6, 5);
							uns = InsertBits(uns, RegDest.PartnerReg.Num, 11, 5);
							// high word with zero
							AppendPPCInstruction(uns);						// xori
						}
					}
					return true;

				case Operator.Or:
				case Operator.DataOr:
					{
						if (conv.m_ulong > 0xffff)
							return false;

						// ori 	rDest, rSrc, constant
						uns = InsertBits(0, 24, 0, 6);
						uns = InsertBits(uns, Reg1.Num, 6, 5);
						uns = InsertBits(uns, RegDest.Num, 11, 5);
						uns = InsertBits(uns, conv.m_ushort0, 16, 16);
						AppendPPCInstruction(uns);
						// With an immediate of zero, ori copies the high word unchanged, just as
						// the xori case does.
						if (this.Adapter.IsLInteger(tc))
						{
							uns = InsertBits(0, 24, 0, 6);
							uns = InsertBits(uns, Reg1.PartnerReg.Num, 6, 5);
							uns = InsertBits(uns, RegDest.PartnerReg.Num, 11, 5);
							// high word with zero
							AppendPPCInstruction(uns);						// ori
						}
					}
					return true;

				case Operator.Rol:
				case Operator.Ror:
				case Operator.Shl:
				case Operator.Shr:
					{
						// Shifts and rotates on long integers have no immediate encoding here, so
						// they are rejected.
						if (this.Adapter.IsLInteger(tc))
							return false;

						// An arithmetic right shift of a signed 32-bit value uses srawi (extended
						// opcode 824), which copies the sign bit into the vacated bits. The shift
						// amount must be 0..31 to fit the 5-bit field.
						if (this.bVersionGreaterEqualV35800 && op == Operator.Shr && this.Adapter.GetTypeSize(tc) == 4 && this.Adapter.IsSigned(tc))
						{
							if (conv.m_long < 0 || conv.m_long >= 32)
								return false;

							uns = InsertBits(0, 31, 0, 6);			// srawi
							uns = InsertBits(uns, Reg1.Num, 6, 5);
							uns = InsertBits(uns, RegDest.Num, 11, 5);
							uns = InsertBits(uns, ((uint)conv.m_long), 16, 5);
							uns = InsertBits(uns, 824, 21, 10);
							AppendPPCInstruction(uns);
							return true;
						}

						switch (tc)
						{
							case TypeClass.DWORD:
							case TypeClass.UDINT:
								if (conv.m_long < 0 || conv.m_long >= 32)
									return false;

								// All four operations become one rlwinm: rotate left by nSh, then
								// keep the bits from uMb to uMe in PowerPC bit numbering. Only the
								// DWORD and UDINT type classes reach it.
								uns = InsertBits(0, 21, 0, 6);  // rlwinm
								uns = InsertBits(uns, Reg1.Num, 6, 5);
								uns = InsertBits(uns, RegDest.Num, 11, 5);

								uint nSh = 0;
								uint uMb = 0;
								uint uMe = 0;
								switch (op)
								{
									// A logical right shift by n is a left rotation by 32-n that
									// clears the n high bits. For example, n=4 gives SH=28, MB=4,
									// ME=31.
									case Operator.Shr:
										nSh = (uint)(32 - conv.m_long);
										uMb = (uint)conv.m_long;
										uMe = 31;
										break;

									// A left shift by n rotates left by n and clears the n low
									// bits. For example, n=4 gives ME=27.
									case Operator.Shl:
										nSh = (uint)conv.m_long;
										uMb = 0;
										uMe = (uint)(31 - conv.m_long);
										break;

									case Operator.Rol:
										nSh = (uint)conv.m_long;
										uMb = 0;
										uMe = 31;
										break;

									// A right rotation by n equals a left rotation by 32-n. For
									// example, Ror 8 is encoded as rotate left 24 with a full
									// mask.
									case Operator.Ror:
										nSh = (uint)(32 - conv.m_long);
										uMb = 0;
										uMe = 31;
										break;
								}

								uns = InsertBits(uns, nSh, 16, 5);
								uns = InsertBits(uns, uMb, 21, 5);
								uns = InsertBits(uns, uMe, 26, 5);
								AppendPPCInstruction(uns);
								return true;

							default:
								return false;
						}
					}

				// comparisons
				case Operator.Eq:
				case Operator.Ne:
				case Operator.Ge:
				case Operator.Gt:
				case Operator.Le:
				case Operator.Lt:
				case Operator.DataLt:
				case Operator.DataGt:
				case Operator.DataLe:
				case Operator.DataGe:
				case Operator.DataEq:
				case Operator.DataNe:
					{
						// Ne, Ge and Le are produced by computing Eq, Lt and Gt respectively and
						// then inverting the result.
						bool bInvertResult = false;
						switch (op)
						{
							case Operator.Ne:
							case Operator.Ge:
							case Operator.Le:
							case Operator.DataLe:
							case Operator.DataGe:
							case Operator.DataNe:
								bInvertResult = true;
								break;
						}

						if (this.Adapter.IsLInteger(tc))
							return false;

						// nCrBit is the left-rotation count that brings the wanted CR0 bit to bit
						// 31 after mfcr. CR0 holds LT, GT and EQ at bits 0, 1 and 2, so the counts
						// are 1, 2 and 3.
						uint nCrBit = 1;					// lt
						switch (op)
						{
							case Operator.Gt:
							case Operator.Le:
							case Operator.DataGt:
							case Operator.DataLe:
								nCrBit = 2;					// gt
								break;
							case Operator.Eq:
							case Operator.Ne:
							case Operator.DataEq:
							case Operator.DataNe:
								nCrBit = 3;					// eq
								break;
						}

						// cmpli takes an unsigned 16-bit immediate (0..0xFFFF) and cmpi a signed
						// one (-0x8000..0x7FFF). Values outside the range for the type's
						// signedness are rejected.
						if (!isSigned)
						{
							if (conv.m_ulong > 0xffff)
								return false;
							if (conv.m_long < 0)
								return false;
						}

						if (isSigned)
						{
							if (conv.m_long > 0x7fff)
								return false;
							if (conv.m_long < -0x8000)
								return false;
						}

						// The CR field bits at position 6 stay zero, so the comparison result
						// lands in CR0.
						if (isSigned)
							uns = InsertBits(0, 11, 0, 6);			// cmpi
						else
							uns = InsertBits(0, 10, 0, 6);			// cmpli

						uns = InsertBits(uns, Reg1.Num, 11, 5);
						// Only the low 16 bits of lValue are kept. For example, -1 is encoded as
						// 0xFFFF, which cmpi sign-extends back to -1.
						uns = InsertBits(uns, (uint)lValue, 16, 16);
						AppendPPCInstruction(uns);

						// mfcr (extended opcode 19) copies the whole condition register into
						// RegDest, so the CR0 bits are available as data.
						uns = InsertBits(0, 31, 0, 6);			// mfcr
						uns = InsertBits(uns, RegDest.Num, 6, 5);
						uns = InsertBits(uns, 19, 21, 10);
						AppendPPCInstruction(uns);

						// nand of a register with itself is bitwise NOT. It runs before the
						// rlwinm, so only the inverted copy of the selected bit survives.
						if (bInvertResult)
						{
							uns = InsertBits(0, 31, 0, 6);		// nand
							uns = InsertBits(uns, RegDest.Num, 6, 5);
							uns = InsertBits(uns, RegDest.Num, 11, 5);
							uns = InsertBits(uns, RegDest.Num, 16, 5);
							uns = InsertBits(uns, 476, 21, 10);
							AppendPPCInstruction(uns);
						}

						// Rotate left by nCrBit with MB=ME=31 leaves a 0 or 1 in RegDest. For
						// example, Lt rotates by 1, moving the LT bit from position 0 to position
						// 31.
						uns = InsertBits(0, 21, 0, 6);			// rlwinm
						uns = InsertBits(uns, RegDest.Num, 6, 5);
						uns = InsertBits(uns, RegDest.Num, 11, 5);
						uns = InsertBits(uns, nCrBit, 16, 5);
						uns = InsertBits(uns, 31, 21, 5);
						uns = InsertBits(uns, 31, 26, 5);
						AppendPPCInstruction(uns);

						return true;
					}

				case Operator.Sub:
				case Operator.DataSub:
				case Operator.Add:
				case Operator.DataAdd:
				case Operator.Mul:
				case Operator.DataMul:
					{
						// For example, x - 5 is emitted as addi rD, rA, -5. A constant first
						// operand was already rejected, because Sub is not commutative.
						if (op == Operator.Sub || op == Operator.DataSub)
						{
							if (this.Adapter.IsLInteger(tc))
								return false;

							// subtraction is an addition of the negated constant
							op = Operator.Add;
							lValue = -lValue;
						}

						if (this.bVersionGreaterEqualV35500)
						{
							// In this version the constant must fit the signed immediate, and long
							// integers are never handled here.
							if (this.Adapter.IsLInteger(tc) || !FitsInSignedImmediate((ulong)lValue))
								return false;
						}
						else
						{
							int nTypeSize = this.Adapter.GetTypeSize(tc);
							// For unsigned types wider than 2 bytes, the sign-extended immediate
							// must stay non-negative, so 0x8000 and above are refused. For 1- and
							// 2-byte unsigned types, up to 0xFFFF is accepted, because sign
							// extension changes only bits above the low 16.
							if (!isSigned && nTypeSize > 2 && (ulong)lValue > 0x7fff)
								return false;

							if (isSigned)
							{
								if ((short)lValue != lValue)
									return false;
							}
							else
							{
								uint uValue = (uint)lValue;
								if ((ushort)uValue != uValue)
									return false;
							}
						}

						// mulli takes the place of the add when op is Mul or DataMul. For long
						// integers under V34300, addic is used so that the low-word add records
						// the carry for the high word.
						if (op == Operator.Mul || op == Operator.DataMul)
							uns = InsertBits(0, 7, 0, 6);			// mulli
						else if (this.bVersionGreaterEqualV34300 && this.Adapter.IsLInteger(tc))
							uns = InsertBits(0, 12, 0, 6);			// addic
						else
							uns = InsertBits(0, 14, 0, 6);			// addi

						uns = InsertBits(uns, RegDest.Num, 6, 5);
						uns = InsertBits(uns, Reg1.Num, 11, 5);
						uns = InsertBits(uns, (uint)lValue, 16, 16);
						AppendPPCInstruction(uns);

						if (this.Adapter.IsLInteger(tc))
						{
							if (op == Operator.Add || op == Operator.DataAdd)
							{
								// addze (extended opcode 202) adds the carry from the low-word
								// addic to the high word. The other branch adds zero to the high
								// word with addic.
								if (this.bVersionGreaterEqualV34300)
								{
									uns = InsertBits(0, 31, 0, 6);		// addze
									uns = InsertBits(uns, RegDest.PartnerReg.Num, 6, 5);
									uns = InsertBits(uns, Reg1.PartnerReg.Num, 11, 5);
									uns = InsertBits(uns, 202, 22, 9);
								}
								else
								{
									uns = InsertBits(0, 12, 0, 6);		// addic
									uns = InsertBits(uns, RegDest.PartnerReg.Num, 6, 5);
									uns = InsertBits(uns, Reg1.PartnerReg.Num, 11, 5);
									uns = InsertBits(uns, 0, 16, 16);
								}
								AppendPPCInstruction(uns);
							}
						}
						return true;
					}

				default:
					return false;
			}
		}

		/// <summary>
		/// Names returned here are linked in regardless of references. SysCpuDebugHandler is added
		/// only from V35000 on.
		/// </summary>
		public string[] FunctionsToLinkAlways
		{
			get
			{
				if (this.bVersionGreaterEqualV35000)
					return new string[] { "SysCpuDebugHandler" };
				return new string[0];
			}
		}

		/// <summary>
		/// Without the EABI stack frame layout, 8 extra bytes lie in front of the parameter save
		/// area.
		/// </summary>
		public int StackDisplacement
		{
			get
			{
				if (this.EABIStackFrame)
					return PPC_PRM_SAVEAREA;
				return 8 + PPC_PRM_SAVEAREA;
			}
		}

		public int ParameterDisplacement
		{
			get
			{
				return PPC_PRM_SAVEAREA;
			}
		}

		public bool MotorolaByteOrder
		{
			get
			{
				return this.Options.MotorolaByteOrder;
			}
		}

		/// <summary>
		/// Fails with an assertion when the register manager reports a register that was allocated
		/// and never freed, as happens if a generator such as CodeMemoryBitAccess misses a
		/// FreeRegister.
		/// </summary>
		public bool CheckRegisterManager()
		{
			if (!this.m_RegMan.CheckState())
			{
				this.Assert(false, "Register not freed");
				return false;
			}
			return true;
		}

		#region atomic accesses on PPC

		/// <summary>
		/// sync (extended opcode 598) orders memory accesses. The bit writes place it before the
		/// reservation loop and after the successful store.
		/// </summary>
		private void CodeMemoryBarrier()
		{
			uint r = InsertBits(0, 31, 0, 6);
			r = InsertBits(r, 598, 21, 10);          // sync
			AppendPPCInstruction(r);
		}

		/// <summary>
		/// Only asserts and emits no code. The overload that takes a TypeClass performs the bit
		/// write.
		/// </summary>
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr)
		{
			Debug.Assert(false, "Use of obsolete function CodeMemoryBitAccess");
		}

		/// <summary>
		/// Direct atomic bit writes exist only for Assign, Set and Reset, from V351600 on, with
		/// multicore support, and outside VLE. tc does not affect the result.
		/// </summary>
		public bool HasDirectAccess(TypeClass tc, Access access)
		{
			if (this.bVersionGreaterEqualV351600 && (
				access == Access.Assign ||
				access == Access.Set ||
				access == Access.Reset) && m_Options.SupportMultiCore)
			{
				if (this.VLE)
				{
					Assert(false, "Atomic bit access not implemented for VLE instruction set!");
					return false;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reduces a bit access of 1, 2, 4 or 8 bytes to a bit within an aligned 32-bit word. It
		/// loads the word's byte offset into RegByteOffset. It returns false when nBitNr stays a
		/// compile-time constant, and true when the bit number is computed at run time into
		/// RegBitNr (the caller frees it). The 8-, 2- and 1-byte paths may also rewrite nBitNr or
		/// RegAddress.
		/// </summary>
		private bool NormalizeToDWordBitAccess(IRegister RegAddress, IRegister RegByteOffset, out IRegister RegBitNr, ref int nBitNr, TypeClass tc)
		{
			RegBitNr = null;
			int nTypeSize = this.Adapter.GetTypeSize(tc);

			// The bit number must fit the access width: bits 32..63 need 8 bytes, 16..31 need at
			// least 4, and 8..15 need at least 2.
			if (nBitNr > 63)						// be sure that bitnr is inclusive 0..63
			{
				Assert(false, "Unexpected bit number!");
			}
			else if (nBitNr > 31)					// be sure that access type matches
			{
				Assert(nTypeSize == 8, "Unexpected type for bit access!");
			}
			else if (nBitNr > 15)
			{
				Assert(nTypeSize >= 4, "Unexpected type for bit access!");
			}
			else if (nBitNr > 7)
			{
				Assert(nTypeSize >= 2, "Unexpected type for bit access!");
			}

			// Picks the 32-bit half that holds the bit. With Motorola byte order, bits 0..31 live
			// at offset 4. For example, bit 40 big-endian uses offset 0 and becomes bit 8.
			if (nTypeSize == 8)						// 64 bit access
			{
				if (nBitNr < 32)										// set byte offset to access 0 .. 31
					CodeLoadConstant(MotorolaByteOrder ? 4 : 0, TypeClass.DWORD, RegByteOffset);
				else
				{														// set byte offset to access 32 .. 63
					CodeLoadConstant(MotorolaByteOrder ? 0 : 4, TypeClass.DWORD, RegByteOffset);
					nBitNr = nBitNr - 32;								// normalize bit offset
				}
				return false;
			}

			if (nTypeSize == 4)						// 32 bit access
			{
				CodeLoadConstant(0, TypeClass.DWORD, RegByteOffset);
				return false;
			}

			// For 8- and 16-bit data the containing word depends on the run-time address, so the
			// bit number is computed in code. For example, a little-endian byte at an address
			// ending in 3, bit 5, gives 3*8+5 = 29. A big-endian byte there gives (3-3)*8+5 = 5.
			if ((nTypeSize == 2) || (nTypeSize == 1))	// 16/8 bit access
			{
				RegBitNr = AllocateRegister(TypeClass.DWORD);

				// calculate the bit number inside the aligned 32 bit dword
				// little endian: bit_nr = (adr & 3) * 8 + bit
				// big endian:    bit_nr = (offset - (adr & 3)) * 8 + bit
				// offset = 2 for 16 bit access, offset = 3 for 8 bit access

				// 1. bit_nr = adr & 3
				Assert(CodeOperatorConst(Operator.And, TypeClass.DWORD, RegAddress, 3, ref RegBitNr, false), "Invalid bit access");

				// In big-endian order the lowest-addressed byte holds the most significant bits,
				// so the byte position is counted back from the offset. For example, a 16-bit
				// value at address&3 = 2 gives 2-2 = 0.
				if (MotorolaByteOrder)							// adaption for endian and offset
				{
					if (nTypeSize == 2)								// the offset of the address we are accessing
						CodeLoadConstant(2, TypeClass.DWORD, RegByteOffset);		// 16 bit access
					else if (nTypeSize == 1)
						CodeLoadConstant(3, TypeClass.DWORD, RegByteOffset);		// 8 bit access
					else
					{
						Assert(false, "Invalid type size for bit access!");
					}

					// 2. bit_nr = offset - (adr & 3)
					CodeOperator(Operator.Sub, TypeClass.DWORD, RegByteOffset, RegBitNr, ref RegBitNr);
				}

				// 3. bit_nr = bit_nr * 8
				Assert(CodeOperatorConst(Operator.Shl, TypeClass.DWORD, RegBitNr, 3, ref RegBitNr, false), "Invalid bit access");

				// 4. bit_nr = bit_nr + bit
				if(nBitNr > 0)
					Assert(CodeOperatorConst(Operator.Add, TypeClass.DWORD, RegBitNr, nBitNr, ref RegBitNr, false), "Invalid bit access");

				// 5. adr &= ~3
				if (!this.VLE)
				{
					// rlwinm with no rotation and MB=0, ME=29 clears the low two address bits.
					// This aligns RegAddress in place to the containing word, which the caller
					// then uses.
					uint nInstruction = InsertBits(0, 21, 0, 6);			// rlwinm
					nInstruction = InsertBits(nInstruction, RegAddress.Num, 6, 5);
					nInstruction = InsertBits(nInstruction, RegAddress.Num, 11, 5);
					nInstruction = InsertBits(nInstruction, 29, 26, 5);
					AppendPPCInstruction(nInstruction);
				}
				else
				{
					Assert(false, "Atomic bit access not implemented for VLE instruction set!");
				}

				// After alignment the word lies at the address itself, so the byte offset is zero.
				CodeLoadConstant(0, TypeClass.DWORD, RegByteOffset);

				return true;
			}

			Assert(false, "Invalid type size for bit access!");
			return true;
		}

		/// <summary>
		/// Emits an atomic Set, Reset or Assign of one bit at the address in RegDest. For Assign
		/// the value comes from RegSrc. A read or modify of the word is retried until the
		/// conditional store succeeds, so concurrent writers to other bits of the same word are not
		/// lost. Any other access kind is ignored.
		/// </summary>
		public void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc)
		{
			Assert(this.bVersionGreaterEqualV351600, "No direct memory access possible");
			if (access == Access.Read)
			{
				Assert(false, "Must be done in CodeRegisterBitAccess!");
				return;
			}
			if ((access != Access.Assign) && (access != Access.Set) && (access != Access.Reset))
				return;

			IRegister RegStoreServed = AllocateRegister(TypeClass.DWORD);
			IRegister RegBitMask = AllocateRegister(TypeClass.DWORD);

			IRegister RegBitNr = null;						// holds the bit number, if it is not constant
			IRegister RegShiftedSrc = null;
			// Aligns RegDest if needed, and fills RegStoreServed with the byte offset used by both
			// the reserve-load and the conditional store.
			bool bNeedBitNr = NormalizeToDWordBitAccess(RegDest, RegStoreServed, out RegBitNr, ref nBitNr, tc);

			// Used by the constant-bit rlwimi. For example, bit 5 gives 27, so the mask begins and
			// ends at PowerPC bit 26, which is bit 5 counted from the least significant end.
			int nBitNrForRotation = 32 - nBitNr;			// for left rotation

			IRegister RegReadData = AllocateRegister(TypeClass.DWORD);

			switch (access)
			{
				// set/reset bit on destination
				case Access.Set:
				case Access.Reset:
					{
						string sLblOut = this.Adapter.MakeUniqueLabel("__SetResetLabel__");
						// RegSrc controls a jump to sLblOut, past the barriers and the retry loop,
						// so the update can be skipped entirely.
						CodeJump(RegSrc, sLblOut, true);

						// The mask 1 << bit is built once outside the retry loop, because it does
						// not depend on the loaded word.
						if (bNeedBitNr)
						{
							CodeLoadConstant(1, TypeClass.DWORD, RegBitMask);
							CodeOperator(Operator.Shl, TypeClass.DWORD, RegBitMask, RegBitNr, ref RegBitMask);
						}

						// start sync
						CodeMemoryBarrier();

						// start reading
						string sLblRetry = this.Adapter.MakeUniqueLabel("__BitaccessRetryLabel__");
						DefineLabel(sLblRetry);

						// The load places a reservation on the word. Every step up to the
						// conditional store must work on RegReadData only.
						CodeLoadWordAndReserve(RegDest, RegStoreServed, RegReadData);

						if (access == Access.Set)
						{
							if (!bNeedBitNr)
							{
								// ori covers bits 0..15. Higher bits use oris, which ORs into the
								// upper halfword. For example, bit 20 uses oris 0x0010, giving
								// 0x00100000.
								if (nBitNr < 16)
								{
									if (this.VLE)
									{
										VLE_CodeOperatorConst(Operator.Or, TypeClass.DWORD, RegReadData, (uint)(1 << nBitNr), ref RegReadData);
									}
									else
									{
										uint nInstruction = InsertBits(0, 24, 0, 6);		// ori
										nInstruction = InsertBits(nInstruction, RegReadData.Num, 6, 5);
										nInstruction = InsertBits(nInstruction, RegReadData.Num, 11, 5);
										nInstruction = InsertBits(nInstruction, (ushort)(1 << nBitNr), 16, 16);
										AppendPPCInstruction(nInstruction);
									}
								}
								else if (this.VLE)
								{
									VLE_CodeOperatorConst(Operator.Or, TypeClass.DWORD, RegReadData, (uint)(1 << nBitNr), ref RegReadData);
								}
								else
								{
									uint nInstruction = InsertBits(0, 25, 0, 6);		// oris
									nInstruction = InsertBits(nInstruction, RegReadData.Num, 6, 5);
									nInstruction = InsertBits(nInstruction, RegReadData.Num, 11, 5);
									nInstruction = InsertBits(nInstruction, (ushort)(1 << (nBitNr - 16)), 16, 16);
									AppendPPCInstruction(nInstruction);
								}
							}
							else
							{
								CodeOperator(Operator.Or, TypeClass.DWORD, RegReadData, RegBitMask, ref RegReadData);
							}
						}
						else if (access == Access.Reset)
						{
							if (!bNeedBitNr)
							{
								// For example, bit 3 gives the mask 0xFFFFFFF7, which clears only
								// that bit when ANDed with the loaded word.
								uint uMask = uint.MaxValue;
								uMask &= ~(1u << nBitNr);
								CodeLoadConstant(uMask, RegBitMask, false, -1);
								CodeOperator(Operator.And, TypeClass.DWORD, RegReadData, RegBitMask, ref RegReadData);
							}
							else
							{
								// andc clears every bit that is set in RegBitMask, leaving the
								// other bits as loaded.
								CodeAndWithComplement(RegReadData, RegBitMask, RegReadData);
							}
						}
						else
						{
							Assert(false, "Invalid bit access");
						}

						// try to write the state back
						CodeStoreWordConditional(RegDest, RegStoreServed, RegReadData);
						// A failed conditional store means the reservation was lost, so the jump
						// goes back to reload the word and apply the change again.
						CodeJump(Operator.Ne, sLblRetry);

						// done with the bit
						CodeMemoryBarrier();
						DefineLabel(sLblOut);
						break;
					}

				// assign bit on destination
				case Access.Assign:
					{
						// The bit number is known only at run time, so the value is shifted into
						// place and a mask is prepared. The loop then clears the bit and ORs in
						// the shifted value.
						if (bNeedBitNr)
						{
							RegShiftedSrc = AllocateRegister(TypeClass.DWORD);
							CodeOperator(Operator.Shl, TypeClass.DWORD, RegSrc, RegBitNr, ref RegShiftedSrc);
							CodeLoadConstant(1, TypeClass.DWORD, RegBitMask);
							CodeOperator(Operator.Shl, TypeClass.DWORD, RegBitMask, RegBitNr, ref RegBitMask);
						}

						// start sync
						CodeMemoryBarrier();

						// start reading
						string sLblRetry = this.Adapter.MakeUniqueLabel("__bitaccessRetryLabel__");
						DefineLabel(sLblRetry);

						CodeLoadWordAndReserve(RegDest, RegStoreServed, RegReadData);
						if (bNeedBitNr)
						{
							CodeAndWithComplement(RegReadData, RegBitMask, RegReadData);
							CodeOperator(Operator.Or, TypeClass.DWORD, RegReadData, RegShiftedSrc, ref RegReadData);
						}
						else if (this.VLE)
						{
							// e_rlwimi rotates RegSrc left by nBitNr and inserts only its lowest
							// bit into the same position of RegReadData. The rest of the word is
							// unchanged.
							uint nInstruction = InsertBits(0, 29, 0, 6);			// e_rlwimi
							nInstruction = InsertBits(nInstruction, RegSrc.Num, 6, 5);
							nInstruction = InsertBits(nInstruction, RegReadData.Num, 11, 5);
							nInstruction = InsertBits(nInstruction, (uint)nBitNr, 16, 5);
							nInstruction = InsertBits(nInstruction, (uint)(nBitNrForRotation - 1), 21, 5);
							nInstruction = InsertBits(nInstruction, (uint)(nBitNrForRotation - 1), 26, 5);
							AppendVLE32Instruction(nInstruction);
						}
						else
						{
							// Same insert as the VLE form, using the PPC rlwimi encoding (primary
							// opcode 20).
							uint nInstruction = InsertBits(0, 20, 0, 6);			// rlwimi
							nInstruction = InsertBits(nInstruction, RegSrc.Num, 6, 5);
							nInstruction = InsertBits(nInstruction, RegReadData.Num, 11, 5);
							nInstruction = InsertBits(nInstruction, (uint)nBitNr, 16, 5);
							nInstruction = InsertBits(nInstruction, (uint)(nBitNrForRotation - 1), 21, 5);
							nInstruction = InsertBits(nInstruction, (uint)(nBitNrForRotation - 1), 26, 5);
							AppendPPCInstruction(nInstruction);
						}

						// try to write the state back
						CodeStoreWordConditional(RegDest, RegStoreServed, RegReadData);

						CodeJump(Operator.Ne, sLblRetry);

						// done with assignment of the bit
						CodeMemoryBarrier();
						break;
					}
			}

			// Every register allocated above is freed here. RegBitNr and RegShiftedSrc are freed
			// only if they were allocated.
			FreeRegister(RegReadData);

			FreeRegister(RegStoreServed);
			FreeRegister(RegBitMask);

			if (RegShiftedSrc != null)
				FreeRegister(RegShiftedSrc);

			if (RegBitNr != null)
				FreeRegister(RegBitNr);
		}

		/// <summary>
		/// Emits andc (extended opcode 60), so RegDest = Reg1 AND NOT Reg2. In the encoding Reg1 is
		/// the source field and RegDest the target field.
		/// </summary>
		private void CodeAndWithComplement(IRegister Reg1, IRegister Reg2, IRegister RegDest)
		{
			Assert(!this.VLE, "Atomic bit access not implemented for VLE instruction set!");
			uint nInstruction = InsertBits(0, 31, 0, 6);			// andc
			nInstruction = InsertBits(nInstruction, Reg1.Num, 6, 5);
			nInstruction = InsertBits(nInstruction, RegDest.Num, 11, 5);
			nInstruction = InsertBits(nInstruction, Reg2.Num, 16, 5);
			nInstruction = InsertBits(nInstruction, 60, 21, 10);
			AppendPPCInstruction(nInstruction);
		}
		#endregion
	}
}
