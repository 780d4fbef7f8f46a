/*
 * Implements PowerPC back-end hooks for the code generator. It chooses the runtime helper routine
 * for operators that are not emitted inline, and patches two-instruction address loads when data
 * is relocated. It also picks a base register and offset for global data, disassembles a finished
 * code buffer, and answers capability queries. GetGlobalDataPointer shares state with later calls
 * through m_globaldatainfo: once it loads a new base into R_GP_FLOATING, it records that address
 * so later accesses to the same area can reuse the register while their offsets still fit.
 * DoRelocation leaves the stream position where it found it.
 */
using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.CoProject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.TargetSettings;
using PELTELOR.ElreVia.ObjectMgr;

namespace PELTELOR.ElreVia.CodePPC
{
    public partial class PPC : IRiscBackEnd12, ICodeRelocater, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo
    {
        #region Imlementation of IRiscBackEnd

        /// <summary>
        /// Returns the name of the helper routine that computes the operator, or String.Empty when
        /// no helper is needed and the operator is coded inline. Four flags are derived from the
        /// result type and the dereferenced operand types: 64-bit integer, LReal, Real and signed.
        /// Operands[0] is always read, so the expression needs at least one operand.
        /// </summary>
        private string GetExternalFunctionName(IOperatorExpression op, TypeClass tcOperator, ref TypeClass tcWithType)
        {
            tcWithType = TypeClass.None; // Operator only depends on operands
            // The operand count decides whether the second operand's type is looked at (binary
            // Bool case) and whether the first operand's sign counts (unary case).
            int nNumOp = op.Operands.Length;
            // A Bool result type (a comparison) says nothing about the width of the compared
            // values, so only in that case are both operand types also checked. Example: an LReal
            // compared with an Int sets bLReal from Operands[0].
            bool bSimpleExpression = tcOperator == TypeClass.Bool;
            bool bLReal = tcOperator == TypeClass.LReal || op.Operands[0].Type.DeRefType.Class == TypeClass.LReal || (bSimpleExpression && nNumOp == 2 && (op.Operands[0].Type.DeRefType.Class == TypeClass.LReal || op.Operands[1].Type.DeRefType.Class == TypeClass.LReal));
            bool b32Bit = tcOperator == TypeClass.Real || op.Operands[0].Type.DeRefType.Class == TypeClass.Real || (bSimpleExpression && nNumOp == 2 && (op.Operands[0].Type.DeRefType.Class == TypeClass.Real || op.Operands[1].Type.DeRefType.Class == TypeClass.Real));
            // True when the result or the first operand is a 64-bit integer class as judged by
            // Adapter.IsLInteger, or, for a binary comparison, when either operand is.
            bool b64Bit = Adapter.IsLInteger(tcOperator) || Adapter.IsLInteger(op.Operands[0].Type.DeRefType.Class)
                || (bSimpleExpression && nNumOp == 2 && (Adapter.IsLInteger(op.Operands[0].Type.DeRefType.Class) || Adapter.IsLInteger(op.Operands[1].Type.DeRefType.Class)));
            // Signedness comes from the result type. For a binary comparison either signed operand
            // makes it signed, and for a unary operator the operand's own sign counts. For
            // example, negating nothing but a binary add of two signed operands with an unsigned
            // result stays unsigned here.
            bool bSigned = Adapter.IsSigned(tcOperator) || (bSimpleExpression && nNumOp == 2 && (Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class) || Adapter.IsSigned(op.Operands[1].Type.DeRefType.Class))) || (nNumOp == 1 && Adapter.IsSigned(op.Operands[0].Type.DeRefType.Class));

            bool bFloat;
            // With FPU64 set, a Real operand also makes bFloat true, so the real64 helper names
            // are picked and the real32 branches below are reached only when FPU64 is not set.
            if (FPU64)
            {
                bFloat = bLReal || b32Bit;
            }
            else
            {
                bFloat = bLReal;
            }

            // Each case returns a name or breaks. A break falls through to String.Empty, which
            // tells the caller to emit the operation inline.
            switch (op.Code)
            {
                case CGOperators.OP_ADDITION:
                case CGOperators.OP_ADDITION_NW:
                    // b64Bit is tested before bFloat, so an expression flagged as both a 64-bit
                    // integer and a float takes the integer helper.
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_add;
                        else
                            return CGConstants.uint64_add;
                    }
                    else if (bFloat)
                        return CGConstants.real64_add;
                    else if (b32Bit)
                        return CGConstants.real32_add;
                    // 32-bit integer addition (no 64-bit, float or Real flag) needs no helper and
                    // is coded inline.
                    break;
                case CGOperators.OP_MINUS:
                case CGOperators.OP_MINUS_NW:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_sub;
                        else
                            return CGConstants.uint64_sub;
                    }
                    else if (bFloat)
                        return CGConstants.real64_sub;
                    else if (b32Bit)
                        return CGConstants.real32_sub;
                    break;
                case CGOperators.OP_MULTIPLICATION:
                case CGOperators.OP_MULTIPLICATION_NW:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_mul;
                        else
                            return CGConstants.uint64_mul;
                    }
                    else if (bFloat)
                        return CGConstants.real64_mul;
                    else if (b32Bit)
                        return CGConstants.real32_mul;
                    break;
                // Unlike the other arithmetic cases, every path here returns a name. Plain 32-bit
                // integer division also goes through int32_div or uint32_div, picked by bSigned.
                case CGOperators.OP_DIVISION:
                case CGOperators.OP_ASSIGN_DIV:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_div;
                        else
                            return CGConstants.uint64_div;
                    }
                    else if (bFloat)
                        return CGConstants.real64_div;
                    else if (b32Bit)
                        return CGConstants.real32_div;
                    else
                    {
                        if (bSigned)
                            return CGConstants.int32_div;
                        else
                            return CGConstants.uint32_div;
                    }
                // The modulo case has no float branch: every path returns a 32-bit or 64-bit
                // integer helper chosen by b64Bit and bSigned.
                case CGOperators.OP_MODE:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_mod;
                        else
                            return CGConstants.uint64_mod;
                    }
                    else
                    {
                        if (bSigned)
                            return CGConstants.int32_mod;
                        else
                            return CGConstants.uint32_mod;
                    }
                // Bitwise operators need a helper only for 64-bit operands, and one unsigned
                // routine serves both signs because the result bits do not depend on sign.
                case CGOperators.OP_ASSIGN_XOR:
                case CGOperators.OP_XOR:
                    if (b64Bit)
                        return CGConstants.uint64_xor;
                    break;
                case CGOperators.OP_ASSIGN_AND:
                case CGOperators.OP_AND:
                    if (b64Bit)
                        return CGConstants.uint64_and;
                    break;
                case CGOperators.OP_ASSIGN_OR:
                case CGOperators.OP_OR:
                    if (b64Bit)
                        return CGConstants.uint64_or;
                    break;
                // Only 64-bit operands get a helper, uint64_not. Narrower operands are coded
                // inline.
                case CGOperators.OP_CO:
                    if (b64Bit)
                        return CGConstants.uint64_not;
                    break;
                // Minimum and maximum follow the arithmetic pattern: 64-bit integer by sign first,
                // then the 64-bit float helper, then the 32-bit one.
                case CGOperators.OP_CMP_MIN:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_min;
                        else
                            return CGConstants.uint64_min;
                    }
                    else if (bFloat)
                        return CGConstants.real64_min;
                    else if (b32Bit)
                        return CGConstants.real32_min;
                    break;
                case CGOperators.OP_CMP_MAX:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_max;
                        else
                            return CGConstants.uint64_max;
                    }
                    else if (bFloat)
                        return CGConstants.real64_max;
                    else if (b32Bit)
                        return CGConstants.real32_max;
                    break;
                // From here through OP_EXP, only float helpers exist. An integer operand with
                // neither float flag breaks and gets String.Empty.
                case CGOperators.OP_EXPT:
                    if (bFloat)
                        return CGConstants.real64_expt;
                    else if (b32Bit)
                        return CGConstants.real32_expt;
                    break;
                case CGOperators.OP_TRUNC:
                    if (bFloat)
                        return CGConstants.real64_trunc;
                    else if (b32Bit)
                        return CGConstants.real32_trunc;
                    break;
                case CGOperators.OP_COS:
                    if (bFloat)
                        return CGConstants.real64_cos;
                    else if (b32Bit)
                        return CGConstants.real32_cos;
                    break;
                case CGOperators.OP_SIN:
                    if (bFloat)
                        return CGConstants.real64_sin;
                    else if (b32Bit)
                        return CGConstants.real32_sin;
                    break;
                case CGOperators.OP_SQRT:
                    if (bFloat)
                        return CGConstants.real64_sqrt;
                    else if (b32Bit)
                        return CGConstants.real32_sqrt;
                    break;
                case CGOperators.OP_TAN:
                    if (bFloat)
                        return CGConstants.real64_tan;
                    else if (b32Bit)
                        return CGConstants.real32_tan;
                    break;
                case CGOperators.OP_ATAN:
                    if (bFloat)
                        return CGConstants.real64_atan;
                    else if (b32Bit)
                        return CGConstants.real32_atan;
                    break;
                case CGOperators.OP_ASIN:
                    if (bFloat)
                        return CGConstants.real64_asin;
                    else if (b32Bit)
                        return CGConstants.real32_asin;
                    break;
                case CGOperators.OP_ACOS:
                    if (bFloat)
                        return CGConstants.real64_acos;
                    else if (b32Bit)
                        return CGConstants.real32_acos;
                    break;
                case CGOperators.OP_LN:
                    if (bFloat)
                        return CGConstants.real64_ln;
                    else if (b32Bit)
                        return CGConstants.real32_ln;
                    break;
                case CGOperators.OP_LOG:
                    if (bFloat)
                        return CGConstants.real64_log;
                    else if (b32Bit)
                        return CGConstants.real32_log;
                    break;
                case CGOperators.OP_EXP:
                    if (bFloat)
                        return CGConstants.real64_exp;
                    else if (b32Bit)
                        return CGConstants.real32_exp;
                    break;
                // Only signed 64-bit values get int64_abs. An unsigned 64-bit operand skips it and
                // goes on to the float checks, and if neither float flag is set it ends with
                // String.Empty.
                case CGOperators.OP_ABS:
                    if (b64Bit && bSigned)
                        return CGConstants.int64_abs;
                    if (bFloat)
                        return CGConstants.real64_abs;
                    else if (b32Bit)
                        return CGConstants.real32_abs;
                    break;
                // The _SN variants share the helpers of the plain comparisons. Example: LReal <
                // Int gives tcOperator Bool, so bSimpleExpression holds, bLReal is set from
                // Operands[0], bFloat is true and the result is real64_lt.
                case CGOperators.OP_EQ:
                case CGOperators.OP_EQ_SN:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_eq;
                        else
                            return CGConstants.uint64_eq;
                    }
                    else if (bFloat)
                        return CGConstants.real64_eq;
                    else if (b32Bit)
                        return CGConstants.real32_eq;
                    break;
                case CGOperators.OP_NE:
                case CGOperators.OP_NE_SN:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_ne;
                        else
                            return CGConstants.uint64_ne;
                    }
                    else if (bFloat)
                        return CGConstants.real64_ne;
                    else if (b32Bit)
                        return CGConstants.real32_ne;
                    break;
                case CGOperators.OP_LT:
                case CGOperators.OP_LT_SN:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_lt;
                        else
                            return CGConstants.uint64_lt;
                    }
                    else if (bFloat)
                        return CGConstants.real64_lt;
                    else if (b32Bit)
                        return CGConstants.real32_lt;
                    break;
                case CGOperators.OP_LE:
                case CGOperators.OP_LE_SN:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_le;
                        else
                            return CGConstants.uint64_le;
                    }
                    else if (bFloat)
                        return CGConstants.real64_le;
                    else if (b32Bit)
                        return CGConstants.real32_le;
                    break;
                case CGOperators.OP_GT:
                case CGOperators.OP_GT_SN:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_gt;
                        else
                            return CGConstants.uint64_gt;
                    }
                    else if (bFloat)
                        return CGConstants.real64_gt;
                    else if (b32Bit)
                        return CGConstants.real32_gt;
                    break;
                case CGOperators.OP_GE:
                case CGOperators.OP_GE_SN:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_ge;
                        else
                            return CGConstants.uint64_ge;
                    }
                    else if (bFloat)
                        return CGConstants.real64_ge;
                    else if (b32Bit)
                        return CGConstants.real32_ge;
                    break;
                // Right shift keeps separate signed and unsigned 64-bit helpers. Left shift and
                // both rotates use one unsigned helper each, since their bit results do not depend
                // on sign.
                case CGOperators.OP_SHIFT_RIGHT:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_shr;
                        else
                            return CGConstants.uint64_shr;
                    }
                    break;
                case CGOperators.OP_SHIFT_LEFT:
                    if (b64Bit)
                        return CGConstants.uint64_shl;
                    break;
                case CGOperators.OP_ROTATE_LEFT:
                    if (b64Bit)
                        return CGConstants.uint64_rol;
                    break;
                case CGOperators.OP_ROTATE_RIGHT:
                    if (b64Bit)
                        return CGConstants.uint64_ror;
                    break;
                case CGOperators.OP_LIMIT:
                    if (b64Bit)
                    {
                        if (bSigned)
                            return CGConstants.int64_limit;
                        else
                            return CGConstants.uint64_limit;
                    }
                    else if (bFloat)
                        return CGConstants.real64_limit;
                    else if (b32Bit)
                        return CGConstants.real32_limit;
                    break;
            }
            // Reached by every case that breaks and by any operator code without a case.
            return String.Empty;
        }

        /// <summary>
        /// Adds uiDataBaseAddress to a 32-bit address that is split across the two consecutive
        /// 32-bit instruction words at uiCodeOffset, then writes both words back in place. The
        /// stream must allow seeking, reading and writing.
        /// </summary>
        public void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress)
        {
            // The caller's stream position is saved here and restored at the end, so relocation
            // leaves it unchanged.
            long lOldPos = bytestream.Position;
            byte[] buffer = new byte[4];

            Int32Union unionInstructionHigh = Int32Union.Empty();
            Int32Union unionInstructionLow = Int32Union.Empty();

            bytestream.Position = uiCodeOffset;
            bytestream.Read(buffer, 0, 4);
            unionInstructionHigh.SetBytes(buffer);
            bytestream.Position = uiCodeOffset + 4;
            bytestream.Read(buffer, 0, 4);
            unionInstructionLow.SetBytes(buffer);

            if (MotorolaByteOrder || VLE)
            {
                // swap to instructions to read or write as in a litte endian stream, so bit orders hold right (important for VLE!)
                BitHelper.Swap(ref unionInstructionHigh.m_uint);
                // The words are swapped back before writing, so each swap here must be matched by
                // the one after patching.
                BitHelper.Swap(ref unionInstructionLow.m_uint);
            }
            // In VLE form each instruction carries 16 address bits as an 11-bit field at bit 0 and
            // a 5-bit field at bit 16 (in BitHelper's numbering). The two parts are joined as low
            // 11 and high 5 bits, and the high instruction supplies the upper halfword.
            if (VLE)
            {
                uint val = BitHelper.GetBits(unionInstructionHigh.m_uint, 0, 11);
                val |= BitHelper.GetBits(unionInstructionHigh.m_uint, 16, 5) << 11;

                // The upper halfword is shifted into place before the low instruction's 16 bits
                // are ORed in, giving the full 32-bit address.
                val = val << 16;

                val |= BitHelper.GetBits(unionInstructionLow.m_uint, 0, 11);
                val |= BitHelper.GetBits(unionInstructionLow.m_uint, 16, 5) << 11;

                // Adding on the whole 32-bit value lets a carry move from the lower to the upper
                // halfword. Example: 0x0001FFF0 plus base 0x20 gives 0x00020010, so both
                // instructions change.
                val += (uint)uiDataBaseAddress;
                // Under this version flag both words are rebuilt from zero. Only the 5-bit
                // register field read at bit 21 of the high word is kept, and the same register is
                // placed in both words. The two words differ only in the constant inserted at
                // position 16.
                if (bVersionGreaterEqualV35700)
                {
                    // preserve reg #A
                    uint regA = BitHelper.GetBits(unionInstructionHigh.m_uint, 21, 5);

                    unionInstructionHigh.m_uint = this.InsertBits(0, 28, 0, 6);
                    unionInstructionHigh.m_uint = this.InsertBits(unionInstructionHigh.m_uint, 28, 16, 5);
                    unionInstructionHigh.m_uint = this.InsertBits(unionInstructionHigh.m_uint, regA, 6, 5);
                    unionInstructionHigh.m_uint = this.InsertBits(unionInstructionHigh.m_uint, BitHelper.GetBits(val >> 16, 11, 5), 11, 5);
                    unionInstructionHigh.m_uint = this.InsertBits(unionInstructionHigh.m_uint, BitHelper.GetBits(val >> 16, 0, 11), 21, 11);

                    unionInstructionLow.m_uint = this.InsertBits(0, 28, 0, 6);
                    unionInstructionLow.m_uint = this.InsertBits(unionInstructionLow.m_uint, 24, 16, 5);
                    unionInstructionLow.m_uint = this.InsertBits(unionInstructionLow.m_uint, regA, 6, 5);
                    unionInstructionLow.m_uint = this.InsertBits(unionInstructionLow.m_uint, BitHelper.GetBits(val, 11, 5), 11, 5);
                    unionInstructionLow.m_uint = this.InsertBits(unionInstructionLow.m_uint, BitHelper.GetBits(val, 0, 11), 21, 11);
                }
                else
                {
                    // Without the version flag, only the immediate fields are overwritten, and
                    // every other bit of the existing words is kept.
                    unionInstructionHigh.m_uint = this.InsertBits(unionInstructionHigh.m_uint, BitHelper.GetBits(val >> 16, 11, 5), 11, 5);
                    unionInstructionHigh.m_uint = this.InsertBits(unionInstructionHigh.m_uint, BitHelper.GetBits(val >> 16, 0, 11), 21, 11);

                    unionInstructionLow.m_uint = this.InsertBits(unionInstructionLow.m_uint, BitHelper.GetBits(val, 11, 5), 11, 5);
                    unionInstructionLow.m_uint = this.InsertBits(unionInstructionLow.m_uint, BitHelper.GetBits(val, 0, 11), 21, 11);
                }
            }
            else
            {
                // In the non-VLE form, the m_ushort0 halfword of each word holds the address: the
                // high instruction's goes into val.m_ushort1 and the low one's into val.m_ushort0.
                // Example: 0x0001 and 0x8000 plus base 0x9000 gives 0x00021000, which is written
                // back as 0x0002 and 0x1000.
                Int32Union val = Int32Union.Empty();
                val.m_ushort1 = unionInstructionHigh.m_ushort0;
                val.m_ushort0 = unionInstructionLow.m_ushort0;
                val.m_uint = val.m_uint + (uint)uiDataBaseAddress;
                unionInstructionHigh.m_ushort0 = val.m_ushort1;
                unionInstructionLow.m_ushort0 = val.m_ushort0;
            }
            // Undoes the earlier swap so the words go back to the stream in their stored byte
            // order.
            if (MotorolaByteOrder || VLE)
            {
                BitHelper.Swap(ref unionInstructionHigh.m_uint);
                BitHelper.Swap(ref unionInstructionLow.m_uint);
            }
            bytestream.Position = uiCodeOffset;
            unionInstructionHigh.ToArray(0, buffer);
            bytestream.Write(buffer, 0, 4);
            bytestream.Position = uiCodeOffset + 4;
            unionInstructionLow.ToArray(0, buffer);
            bytestream.Write(buffer, 0, 4);
            bytestream.Position = lOldPos;
        }

        /// <summary>
        /// Registers the string bytes in the constant table and loads the address R_CONSTANTTABLE
        /// plus the returned offset into RegDest.
        /// </summary>
        public void CodeLoadStringByteArray(String st, byte[] bytes, TypeClass tc, IRegister RegDest)
        {
            int iOffset = m_constantTable.InsertConstantReference(st, bytes, tc);
            CodeLoadAddress(R_CONSTANTTABLE, null, iOffset, RegDest, -1);
        }

        /// <summary>
        /// Only CGP_NO_SYMBOL, and CGP_REGISTERARGLINKAGE when EABIStackFrame is set, report true.
        /// </summary>
        public bool GetProperty(CodegeneratorProperties cgpProperty)
        {
			// Waehrend der Code-Generierung ist ein Nachschauen in der Symboltabelle unnoetig und würde (nicht vorhandene) Symbole einfuegen
            if (cgpProperty == CodegeneratorProperties.CGP_NO_SYMBOL)
                return true;
        	
			// always add some space on the stack for arg0-arg3 held in registers
            if (cgpProperty == CodegeneratorProperties.CGP_REGISTERARGLINKAGE && EABIStackFrame)
                return true;
            
            // Every other property, and CGP_REGISTERARGLINKAGE without EABIStackFrame, is reported
            // as unsupported.
            return false;            
        }

        /// <summary>
        /// Picks a base register for global address nAddress in area iArea and sets nOffset to the
        /// displacement from it. It tries R_GP1, then R_GP2 (not under VLE), then the already
        /// loaded R_GP_FLOATING. Only when none of these reaches the address does it emit a load of
        /// a new base.
        /// </summary>
        public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
        {
            // Under DAPU an LReal is accessed as a doubleword, so its offset must fit FitsInUIMM5
            // after dividing by 8. Every other access needs a signed 16-bit offset from
            // FitsInShort.
            bool bDoubleWord = DAPU && tc == TypeClass.LReal;
			if (bDoubleWord)
            {
                Assert((nAddress % 8) == 0, "Unaligned address for LREAL");
            }
            if (iArea == m_globaldatainfo.AreaGP1)
            {
                int nRelativeAddress = nAddress - PPC_VGP_STARTADDRESS;
                // Example: nAddress = PPC_VGP_STARTADDRESS + 256 in area AreaGP1, not a
                // doubleword, gives 256, which fits a short, so R_GP1 is returned with nOffset
                // 256.
                if (bDoubleWord && FitsInUIMM5((nRelativeAddress / 8)) || !bDoubleWord && FitsInShort(nRelativeAddress))
                {
                    nOffset = nRelativeAddress;
                    return R_GP1;
                }
            }
            // R_GP2 is never offered under VLE, so VLE code for that area goes on to the floating
            // register.
            if (!VLE && (iArea == m_globaldatainfo.AreaGP2))
            {
                int nRelativeAddress = nAddress - PPC_VGP_STARTADDRESS;
                if (bDoubleWord && FitsInUIMM5((nRelativeAddress / 8)) || !bDoubleWord && FitsInShort(nRelativeAddress))
                {
                    nOffset = nRelativeAddress;
                    return R_GP2;
                }
            }
			// Code-Generierung für fliegendes GD
			if (m_globaldatainfo.IsAreaValid(iArea))
			{
				// CurrentLoadedAddress is the base recorded by SetCurrent at the end of an earlier
				// call. If the area is still valid and the offset fits, that base is reused
				// without emitting any code.
				int nRelativeAddress = nAddress - m_globaldatainfo.CurrentLoadedAddress;
				if (bDoubleWord && FitsInUIMM5((nRelativeAddress / 8)) || !bDoubleWord && FitsInShort(nRelativeAddress))
				{
					nOffset = nRelativeAddress;
					return R_GP_FLOATING;
				}
			}
            // From here a new base is loaded. A pending breakpoint has its GP area and offset
            // cleared, and the assertion after the load expects no breakpoint to be pending
            // anymore.
            var breakpoint = Code4.PendingBreakpoint as IBreakpoint2;
            if (breakpoint != null)
            {
                // set registers to invalid values
                breakpoint.AreaGPRegister = -1;
                breakpoint.OffsetGPRegister = 0;
            }
            nOffset = 0;
            // Under DAPU the loaded base is rounded down to a multiple of 8, and the difference
            // moves into nOffset. Example: 0x1005 gives base 0x1000 and nOffset 5.
            if (DAPU && nAddress > 8) 
            {
                while ((nAddress % 8) != 0) 
                {
                    nAddress--;
                    ++nOffset;
                }
            }
            // Under VLE with this version flag, the base is also rounded down to a multiple of 4,
            // adding to nOffset. Example: 0x1006 gives base 0x1004 and nOffset 2. After the DAPU
            // step the base is already a multiple of 8, so this loop does nothing.
            if (bVersionGreaterEqualV35710 && VLE)
            {
                while ((nAddress % 4) != 0) 
                {
                    nAddress--;
                    ++nOffset;
                }
            }
            // Emits the load of the rounded base into R_GP_FLOATING. Then SetCurrent records it so
            // later calls can reach nearby addresses of the same area through the check above.
            CodeLoadConstant((uint)nAddress, R_GP_FLOATING, true, iArea);
            Assert(Code4.PendingBreakpoint == null, "Invalid breakpoint data");
			m_globaldatainfo.SetCurrent(nAddress, iArea);
            return R_GP_FLOATING;
        }

        public int StringConstantAlignment { get { return 4; } }

        /// <summary>
        /// Writes a text listing of the code buffer to tw, one instruction per 4 bytes, with the
        /// expression source of each breakpoint position printed before its instruction. Under VLE
        /// nothing is written.
        /// </summary>
        public void DisassembleCodeBuffer(Stream stream, IBreakpointList bpTable, ICompiledPOU cpou, TextWriter tw)
        {
            if (VLE)
                return; // not implemaneted

            // Reading starts at position 0 whatever the caller's position was, and the position is
            // not restored afterwards.
            stream.Position = 0;
            BinaryReader br = new BinaryReader(stream);
            try
            {
                uint uiAddress = 0;
                while (true)
                {
                    // Every word is byte-swapped after BinaryReader's little-endian read, so the
                    // buffer is decoded as big-endian words regardless of MotorolaByteOrder.
                    uint uiRawData = BitHelper.Swap(br.ReadUInt32());
                    // uiAddress is the byte offset from the start of the buffer, and it is also
                    // used as the code position for the breakpoint lookup.
                    IBreakpoint bp = bpTable.GetByCodePosition((int)uiAddress);
                    if (cpou != null && bp != null)
                    {
                        ISourcePosition pos = cpou.GetSourcePositionOfBreakpoint(bp);

                        IExprement ex = APEnvironment.LanguageModelMgr.FindExpressionAtSourcePosition(pos, WhatToFind.FindIssueExpressionOnly, out IPreCompileContext pcc);
                        if (ex != null)
                            tw.WriteLine(ex.ToString());
                    }
                    PPCInstructionEntry instruction = new PPCInstructionEntry(uiRawData);
                    StringBuilder sb = new StringBuilder();
                    instruction.Breakpoint = bp;
                    if (instruction.Disassemble(uiAddress, sb, this))
                    {
                        // Some disassembled text already ends with a line break, and adding
                        // another would produce an empty line.
                        if (sb.ToString().EndsWith("\r\n"))
                        {
                            tw.Write("{0}", sb.ToString());
                        }
                        else
                        {
                            tw.WriteLine("{0}", sb.ToString());
                        }
                    }
                    else
                    {
                        // An undecodable word still prints whatever text was produced, followed by
                        // a marker line, and the listing goes on with the next word.
                        tw.WriteLine("{0}", sb.ToString());
                        tw.WriteLine("{0}", "INVALID INSTRUCTION!");
                    }
                    // The loop has no exit of its own. It ends when ReadUInt32 throws
                    // EndOfStreamException, so trailing bytes that do not make a full word are not
                    // listed.
                    uiAddress += 4;
                }
            }
            catch (EndOfStreamException)
            {
            }

        }

        /// <summary>
        /// Implementation of IRiscBackEnd2
        /// </summary>
        public IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget)
        {
            Assert(false, "Not implemented");
            return null;
        }

        /// <summary>
        /// Widens the value in Reg to full register width according to the type's sign: sign
        /// extension for signed classes and zero extension otherwise.
        /// </summary>
        public void CodeExtendRegister(TypeClass tc, IRegister Reg)
        {
            if (Adapter.IsSigned(tc))
            {
                CodeSignExtend(Reg, tc);
            }
            else
            {
                CodeZeroExtend(Reg, tc);
            }
        }

        public int GetExternalInputSize(int iIndexInput, IVariable varInput)
        {
            return -1; // not implemented
        }

        #endregion

        #region IRiscBackEnd3

        public bool FPUSupport
        {
            // True when any FPU variant is present, as reported by FPUAny.
            get { return FPUAny; }
        }

        /// <summary>
        /// 64-bit integers always need an atomic access call. LReal needs one only without FPU64,
        /// and all other classes need none. The result is the same for reads and writes.
        /// </summary>
        public bool NeedsAtomicAccessCall(TypeClass tc, bool bWrite)
        {
            if (Adapter.IsLInteger(tc))
                return true;
            else if (tc == TypeClass.LReal)
            {
                if (FPU64)
                    return false;
                else
                    return true;
            }
            return false;
        }

        #endregion

        #region IRiscBackEnd5

        /// <summary>
        /// Setting the next statement is always reported as supported.
        /// </summary>
        public bool SupportSetNextStatement { get { return true; } }

        /// <summary>
        /// Implementation of IRiscBackEnd4
        /// </summary>
        public int FloatingGPRegister
        {
            // Exposes the number of R_GP_FLOATING, the register GetGlobalDataPointer loads with a
            // new base when neither fixed GP register reaches the address.
            get { return (int)R_GP_FLOATING.Num; }
        }
        #endregion

    }

}
