/*
 * Chooses when an operator has to become a call to a runtime helper routine, and builds and
 * appends 32-bit Thumb-2 instruction words to the code stream. NeedsExternalFunctionCall answers
 * the first question only, from the operator code and the operand and result types. The push, pop,
 * load and store helpers first offer each instruction to m_16Bit. Only when m_16Bit declines do
 * they encode a 32-bit word themselves. Every append goes through CheckConstantTable first, so a
 * pending constant table is placed before an entry that would run into its planned start.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using BYTE	= System.Byte;
using LREAL	= System.Double;

namespace PELTELOR.ElreVia.CodeCortexM3
{
	public partial class CodeCortexM3 : IRiscBackEnd13
	{
		#region backend interface
		/// <summary>
		/// Returns true and sets stFunctionName when op needs a helper call; false means it is
		/// coded inline. The checks run in order: operator-only cases first, then 32/64-bit
		/// floating point, then 64-bit integer types. Any operator that reaches past the first
		/// switch must have at least one operand.
		/// </summary>
		public bool NeedsExternalFunctionCall (IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType)
		{
			// tcWithType is reset on every path; no branch here picks a type for it.
			tcWithType = TypeClass.T_NONE;

			switch (op.Code)
			{
				// The atomic operators use helpers only when _bLoadStoreRegisterExclusive is not
				// set.
				case Operator.CompareAndSwap:
					if (_bLoadStoreRegisterExclusive)
						return false;
					stFunctionName = CGConstants.compare_and_swap;
					return true;
				case Operator.XAdd:
					if (_bLoadStoreRegisterExclusive)
						return false;
					stFunctionName = CGConstants.exchange_and_add;
					return true;
				case Operator.TestAndSet:
					// If bVersionGreaterEqualV351400 is not set, TestAndSet falls through to the
					// type-based checks below.
					if (bVersionGreaterEqualV351400)
					{
						if (_bLoadStoreRegisterExclusive)
							return false;
						stFunctionName = CGConstants.test_and_set;
						return true;
					}
					break;
				// These logic, negate and exchange operators are always inline, whatever their
				// types.
				case Operator.Mux:
				case Operator.And:
				case Operator.Or:
				case Operator.Xor:
				case Operator.And_Then:
				case Operator.Or_Else:
				case Operator.Not:
				case Operator.Neg:
				case Operator.Exchange:
					return false;
				case Operator.GetLTime:
					if (bVersionGreaterEqualV351300)
					{
						stFunctionName = CGConstants.get_ltime;
						return true;
					}
					return false;
				// Comparisons between 64-bit integer operands are inline. Real comparisons, and
				// all other comparisons, fall through to the type-based checks.
				case Operator.EQ:
				case Operator.NE:
				case Operator.GE:
				case Operator.GT:
				case Operator.LE:
				case Operator.LT:
				case Operator.LT_Negative:
				case Operator.GT_Negative:
				case Operator.LE_Negative:
				case Operator.GE_Negative:
				case Operator.EQ_Negative:
				case Operator.NE_Negative:
				{
					TypeClass tcOperand = op.Operands[0].Type.DeRefType.Class;
					if (Adapter.IsLType (tcOperand) && !Adapter.IsReal (tcOperand))
						return false;
					break;
				}
				// 32-bit integer Mod always calls a helper, and the signedness of tcOperator picks
				// int32_mod or uint32_mod.
				case Operator.Mod:
					if (!Adapter.IsLType (tcOperator) && !Adapter.IsReal (tcOperator))
					{
						stFunctionName = CGConstants.uint32_mod;
						if (Adapter.IsSigned (tcOperator))
							stFunctionName = CGConstants.int32_mod;
						return true;
					}
					break;
				// For 32-bit integer division, _bDIV keeps it inline. Otherwise a signed INT DIV
				// gets int32_div and an unsigned one gets uint32_div.
				case Operator.Div:
				case Operator.Div_Assign:
					if (!Adapter.IsLType (tcOperator) && !Adapter.IsReal (tcOperator))
					{
						if (_bDIV)
							return false;
						stFunctionName = CGConstants.uint32_div;
						if (Adapter.IsSigned (tcOperator))
							stFunctionName = CGConstants.int32_div;
						return true;
					}
					break;
				// Time and LTime always become calls, with no version check, unlike GetLTime
				// above.
				case Operator.Time:
					stFunctionName = CGConstants.get_time;
					return true;
				case Operator.LTime:
					stFunctionName = CGConstants.get_ltime;
					return true;
			}

			int nOperands = op.Operands.Length;
			// A BOOL result with two operands marks a comparison, so the second operand's type is
			// checked as well. For example, an LREAL compared with an LREAL gives bStruct true
			// even though tcOperator is T_BOOL.
			bool bAssignment = tcOperator == TypeClass.T_BOOL;
			bool bStruct = tcOperator == TypeClass.T_LREAL || op.Operands[0].Type.DeRefType.Class == TypeClass.T_LREAL ||
				(bAssignment && nOperands == 2 && (op.Operands[0].Type.DeRefType.Class == TypeClass.T_LREAL || op.Operands[1].Type.DeRefType.Class == TypeClass.T_LREAL));
			bool bReal = Adapter.IsReal (tcOperator) ||
				Adapter.IsReal (op.Operands[0].Type.DeRefType.Class) ||
				(bAssignment && nOperands == 2 && (Adapter.IsReal (op.Operands[0].Type.DeRefType.Class) || Adapter.IsReal (op.Operands[1].Type.DeRefType.Class)));
			// bFPU stays false for non-real operations. When bStruct holds, the T_LREAL answer
			// replaces the T_REAL one.
			bool bFPU = false;
			if (bReal)
				bFPU = this.bFPU (TypeClass.T_REAL);
			if (bStruct)
				bFPU = this.bFPU (TypeClass.T_LREAL);

			// Inside this block each real operator is decided here. Unlisted ones return false and
			// never reach the 64-bit integer block.
			if (bReal)
			{
				switch (op.Code)
				{
					// Trunc and the transcendental functions call a helper even when bFPU is true.
					case Operator.Trunc:
						if (bStruct)	stFunctionName = CGConstants.real64_trunc;
						else			stFunctionName = CGConstants.real32_trunc;
						return true;
					case Operator.Tan:
						if (bStruct)	stFunctionName = CGConstants.real64_tan;
						else			stFunctionName = CGConstants.real32_tan;
						return true;
					case Operator.Atan:
						if (bStruct)	stFunctionName = CGConstants.real64_atan;
						else			stFunctionName = CGConstants.real32_atan;
						return true;
					case Operator.Asin:
						if (bStruct)	stFunctionName = CGConstants.real64_asin;
						else			stFunctionName = CGConstants.real32_asin;
						return true;
					case Operator.Acos:
						if (bStruct)	stFunctionName = CGConstants.real64_acos;
						else			stFunctionName = CGConstants.real32_acos;
						return true;
					case Operator.Ln:
						if (bStruct)	stFunctionName = CGConstants.real64_ln;
						else			stFunctionName = CGConstants.real32_ln;
						return true;
					case Operator.Log:
						if (bStruct)	stFunctionName = CGConstants.real64_log;
						else			stFunctionName = CGConstants.real32_log;
						return true;
					case Operator.Exp:
						if (bStruct)	stFunctionName = CGConstants.real64_exp;
						else			stFunctionName = CGConstants.real32_exp;
						return true;
					case Operator.Expt:
						if (bStruct)	stFunctionName = CGConstants.real64_expt;
						else			stFunctionName = CGConstants.real32_expt;
						return true;
					// The remaining operators call a helper only when bFPU is false, with real64_
					// or real32_ chosen by bStruct.
					case Operator.Abs:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_abs;
						else			stFunctionName = CGConstants.real32_abs;
						return true;
					case Operator.Sin:
						if (bStruct)	stFunctionName = CGConstants.real64_sin;
						else			stFunctionName = CGConstants.real32_sin;
						return true;
					case Operator.Cos:
						if (bStruct)	stFunctionName = CGConstants.real64_cos;
						else			stFunctionName = CGConstants.real32_cos;
						return true;
					case Operator.Sqrt:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_sqrt;
						else			stFunctionName = CGConstants.real32_sqrt;
						return true;
					case Operator.Sub:
					case Operator.Sub_Assign:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_sub;
						else			stFunctionName = CGConstants.real32_sub;
						return true;
					case Operator.Add:
					case Operator.Add_Assign:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_add;
						else			stFunctionName = CGConstants.real32_add;
						return true;
					case Operator.Mul:
					case Operator.Mul_Assign:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_mul;
						else			stFunctionName = CGConstants.real32_mul;
						return true;
					case Operator.Div:
					case Operator.Div_Assign:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_div;
						else			stFunctionName = CGConstants.real32_div;
						return true;
					case Operator.EQ:
					case Operator.EQ_Negative:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_eq;
						else			stFunctionName = CGConstants.real32_eq;
						return true;
					case Operator.NE:
					case Operator.NE_Negative:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_ne;
						else			stFunctionName = CGConstants.real32_ne;
						return true;
					case Operator.LT:
					case Operator.LT_Negative:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_lt;
						else			stFunctionName = CGConstants.real32_lt;
						return true;
					case Operator.LE:
					case Operator.LE_Negative:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_le;
						else			stFunctionName = CGConstants.real32_le;
						return true;
					case Operator.GT:
					case Operator.GT_Negative:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_gt;
						else			stFunctionName = CGConstants.real32_gt;
						return true;
					case Operator.GE:
					case Operator.GE_Negative:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_ge;
						else			stFunctionName = CGConstants.real32_ge;
						return true;
					case Operator.Min:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_min;
						else			stFunctionName = CGConstants.real32_min;
						return true;
					case Operator.Max:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_max;
						else			stFunctionName = CGConstants.real32_max;
						return true;
					case Operator.Limit:
						if (bFPU)		return false;
						if (bStruct)	stFunctionName = CGConstants.real64_limit;
						else			stFunctionName = CGConstants.real32_limit;
						return true;
					default:
						return false;
				}
			}

			// Same operand rule as bReal, applied to 64-bit integer types.
			if (Adapter.IsLType(tcOperator) || Adapter.IsLType(op.Operands[0].Type.DeRefType.Class) ||
				(bAssignment && nOperands == 2 && (Adapter.IsLType(op.Operands[0].Type.DeRefType.Class) || Adapter.IsLType(op.Operands[1].Type.DeRefType.Class))))
			{
				// Signedness comes from the result type, or from either operand of a two-operand
				// BOOL comparison, or from the operand of a one-operand operation.
				bool bSigned = Adapter.IsSigned (tcOperator) ||
					(bAssignment && nOperands == 2 && (Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class) || Adapter.IsSigned(op.Operands[1].Type.DeRefType.Class))) ||
					(nOperands == 1 &&  Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class));

				switch (op.Code)
				{
					case Operator.Min:
						if (bSigned)	stFunctionName = CGConstants.int64_min;
						else			stFunctionName = CGConstants.uint64_min;
						return true;
					case Operator.Max:
						if (bSigned)	stFunctionName = CGConstants.int64_max;
						else			stFunctionName = CGConstants.uint64_max;
						return true;
					// Abs of an unsigned 64-bit value needs no call.
					case Operator.Abs:
						if (bSigned)	stFunctionName = CGConstants.int64_abs;
						else			return false;
						return true;
					case Operator.Shr:
						if (bSigned)	stFunctionName = CGConstants.int64_shr;
						else			stFunctionName = CGConstants.uint64_shr;
						return true;
					// Shl, Rol and Ror use the uint64_ helper regardless of sign.
					case Operator.Shl:
						stFunctionName = CGConstants.uint64_shl;
						return true;
					case Operator.Rol:
						stFunctionName = CGConstants.uint64_rol;
						return true;
					case Operator.Ror:
						stFunctionName = CGConstants.uint64_ror;
						return true;
					case Operator.Limit:
						if (bSigned)		stFunctionName = CGConstants.int64_limit;
						else				stFunctionName = CGConstants.uint64_limit;
						return true;
					case Operator.Div:
					case Operator.Div_Assign:
						if (bSigned)	stFunctionName = CGConstants.int64_div;
						else			stFunctionName = CGConstants.uint64_div;
						return true;
					case Operator.Mod:
						if (bSigned)	stFunctionName = CGConstants.int64_mod;
						else			stFunctionName = CGConstants.uint64_mod;
						return true;
					default:
						return false;
					
				}
			}

			// 32-bit integer operations not caught by the first switch are inline.
			return false;
		}

		/// <summary>
		/// One register is pushed with a single STR that pre-decrements SP by 4. For two or more,
		/// each register's Num sets that bit of the PUSH mask. Registers numbered 4 and 5, for
		/// example, set 0x30, giving 0xE92D0030.
		/// </summary>
		uint MakePush (params IRegister[] regs)
		{
			Assert (regs.Length != 0,		"Invalid push");
			uint uiInstr = 0;

			if (regs.Length < 2)
			{
				uint uiStr = 0xF8400D04;
				SetRegN (ref uiStr, R_SP);
				SetRegT (ref uiStr, regs[0]);
				return uiStr;			// STR[T4]		T, [SP, #-4]!
			}

			// The multi-register encoding rejects SP and PC, and the single-register form has no
			// such check.
			foreach (IRegister reg in regs)
				Assert (reg != R_SP && reg != R_PC,	"Invalid register");

			foreach (IRegister reg in regs)
				SetBit (ref uiInstr, reg.Num, true);
			return 0xE92D0000 | uiInstr;	// PUSH		{}
		}

		/// <summary>
		/// This mirrors MakePush. A single register uses a post-increment LDR.W, and a list uses a
		/// POP mask built bit by bit.
		/// </summary>
		uint MakePop (params IRegister[] regs)
		{
			Assert (regs.Length != 0,		"Invalid push");
			if (regs.Length < 2)
			{
				uint uiLdr = 0xF8500B04;
				SetRegN (ref uiLdr, R_SP);
				SetRegT (ref uiLdr, regs[0]);
				return uiLdr;			// LDR.W T, [SP], #4
			}

			// Only SP is rejected from a POP list; PC is not checked.
			uint uiInstr = 0;
			foreach (IRegister reg in regs)
				Assert (reg != R_SP,		"Invalid register");
			foreach (IRegister reg in regs)
				SetBit (ref uiInstr, reg.Num, true);
			return 0xE8BD0000 | uiInstr;	// POP	{}
		}

		/// <summary>
		/// The 16-bit encoder gets the first chance. The 32-bit fallback is appended without
		/// alignment.
		/// </summary>
		void CodePush (IRegister Reg)
		{
			if (!m_16Bit.CodePush (Reg))
				AppendInstruction (MakePush (Reg), false);
		}
		void CodePop (IRegister Reg)
		{
			if (!m_16Bit.CodePop (Reg))
				AppendInstruction (MakePop (Reg), false);
		}

		/// <summary>
		/// m_nCodegenStack is a running total that grows with positive nStack and shrinks with
		/// negative nStack. m_nMaxCodegenStack keeps its highest value seen.
		/// </summary>
		void RecordCodegenStack (int nStack)
		{
			m_nCodegenStack += nStack;
			if (m_nCodegenStack > m_nMaxCodegenStack)
				m_nMaxCodegenStack = m_nCodegenStack;
		}

		/// <summary>
		/// This must run before an entry is appended. Then, when the entry would reach the table's
		/// planned start, the table is placed first. For example: offset 0x100, start 0x102 and 4
		/// bytes gives 0x104 &gt;= 0x102, so the table is emitted at 0x100.
		/// </summary>
		void CheckConstantTable (uint uiSpaceRequired)
		{
			if (_constantTableNew != null && m_code.CurrentOffset + uiSpaceRequired >= _constantTableNew.StartAddress)
			{
				// The planned start is moved back to where the table actually lands.
				_constantTableNew.StartAddress = m_code.CurrentOffset;
				m_code.AppendEntry (_constantTableNew);

				// The emitted table becomes _constantTableOld. No table is pending until another
				// is assigned to _constantTableNew.
				_constantTableOld = _constantTableNew;
				_constantTableNew = null;
			}
		}

		/// <summary>
		/// A prebuilt 32-bit entry reserves 4 bytes, and the method returns whatever
		/// m_code.AppendEntry returns.
		/// </summary>
		int AppendInstruction (Instruction32 instr)
		{
			CheckConstantTable (4);
			return m_code.AppendEntry (instr);
		}

		/// <summary>
		/// Wraps a raw word in a new Instruction32 and returns it, so the caller holds the appended
		/// entry. An aligned request checks for 8 bytes instead of 4, so a pending table is placed
		/// sooner.
		/// </summary>
		Instruction32 AppendInstruction (uint uiInstruction, bool bAlign = false)
		{
			if (bAlign)
				CheckConstantTable (8);
			else
				CheckConstantTable (4);
			Instruction32 instr = new Instruction32 (uiInstruction, false);
			instr.Align = bAlign;
			m_code.AppendEntry (instr);
			return instr;
		}

		/// <summary>
		/// A 16-bit entry reserves 2 bytes.
		/// </summary>
		public void AppendInstruction (Instruction16 instr)
		{
			CheckConstantTable (2);
			m_code.AppendEntry (instr);
		}

		/// <summary>
		/// A placeholder reserves its own CodeSize, which may differ from a single instruction's
		/// size.
		/// </summary>
		void AppendBranchePlaceholderInstruction (BranchPlaceholderInstruction branchPlaceholder)
		{
			CheckConstantTable (branchPlaceholder.CodeSize);
			m_code.AppendEntry (branchPlaceholder);
		}

		/// <summary>
		/// Loads RegDest from RegBase plus RegOffset shifted by uiShift. The type size picks the
		/// opcode: sizes 0 and 1 load a byte and size 2 a halfword. Signed types of those sizes use
		/// the sign-extending loads, and size 4 ignores sign.
		/// </summary>
		void CodeLoadRegisterRegister (TypeClass tc, IRegister RegBase, IRegister RegOffset, IRegister RegDest, uint uiShift)
		{
			if (m_16Bit.CodeLoadRegisterRegister (tc, RegBase, RegOffset, RegDest, uiShift))
				return;

			int iSize1 = Adapter.GetTypeSize(tc);
			bool bSigned = Adapter.IsSigned (tc);
		 
			uint uiInstr = 0;
			switch (iSize1)
			{
				case 0:// T_BIT
				case 1:
					if (!bSigned)	uiInstr = 0xF8100000;			// LDR[BT]
					else			uiInstr = 0xF9100000;			// LDRSB[W]
					break;
				case 2:
					if (!bSigned)	uiInstr = 0xF8300000;			// LDR[HT]
					else			uiInstr = 0xF9300000;			// LDRSH[W]
					break;
				case 4:
					uiInstr =			 0xF8500000;			// LDR[T]
					break;
				default:
					Assert (false, "Unknown type size");
					break;
			}

			// The base word carries only the opcode; these calls fill the register and shift
			// fields before the word is appended unaligned.
			SetRegN (ref uiInstr, RegBase);
			SetRegT (ref uiInstr, RegDest);
			SetRegM (ref uiInstr, RegOffset);
			SetShift (ref uiInstr, uiShift);
			AppendInstruction (uiInstr);
		}

		/// <summary>
		/// This mirrors CodeLoadRegisterRegister for stores. Only the type size picks the opcode,
		/// because signedness is never consulted.
		/// </summary>
		void CodeStoreRegisterRegister (TypeClass tc, IRegister RegBase, IRegister RegOffset, IRegister RegSrc, uint uiShift)
		{
			if (m_16Bit.CodeStoreRegisterRegister (tc, RegBase, RegOffset, RegSrc, uiShift))
				return;

			int iSize = Adapter.GetTypeSize (tc);
			uint uiInstr = 0;
			switch (iSize)
			{
				case 0:     // T_BIT
				case 1:
					uiInstr =					0xF8000000;		// STRB[T12]	T, Rn, Rm
					break;
				case 2:
					uiInstr =					0xF8200000;		// STRH[T12]	T, Rn, Rm
					break;
				case 4:
					uiInstr =					0xF8400000;		// STR[T12]		T, Rn, Rm
					break;
				default:
					Assert (false, "Unknown type size");
					break;
			}

			SetRegN (ref uiInstr, RegBase);
			SetRegT (ref uiInstr, RegSrc);
			SetRegM (ref uiInstr, RegOffset);
			SetShift (ref uiInstr, uiShift);
			AppendInstruction (uiInstr);
		}
		#endregion
	}
}
