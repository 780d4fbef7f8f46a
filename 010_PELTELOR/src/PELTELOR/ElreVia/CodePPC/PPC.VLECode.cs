/*
 * Emits PowerPC VLE machine code for one program unit: register setup, the entry and exit
 * sequences that build and release the stack frame, a branch-encoding pass, and in-place
 * operations with an immediate operand. VLE_GeneratePOUEpilog runs the branch pass first, then
 * either hands off to the EABI frame builder or builds its own frame. In both cases the entry code
 * is collected into m_InstrPouProlog and the exit sequence is appended to m_code. The
 * constant-operation helpers return false with nothing emitted when no single encoding fits, so
 * callers fall back to loading the constant into a register. Frame sizes accumulate in
 * m_nMaxStackFrame and are reported to the current unit as CodeGeneratorStackSize.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodePPC
{
	public partial class PPC : IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, ICodeRelocater, IRiscBackEndDisassembler, IRiscBackEndExceptionInfo
	{
		/// <summary>
		/// Creates the fixed-purpose registers and leaves R_HELP and R_GP2 null. Only registers 26,
		/// 25, 24, 7, 6, 5, 4 and 0 are passed to AddRegister; the special registers are created
		/// but not added.
		/// </summary>
		private void VLE_Initialize()
		{
			this.R_HELP = null;
			this.R_SP = this.m_RegMan.CreateRegister(1u, RegisterType.Direct);
			this.R_PARAM = this.m_RegMan.CreateRegister(3u, RegisterType.Direct);
			this.R_GP1 = this.m_RegMan.CreateRegister(27u, RegisterType.Direct);
			this.R_GP2 = null;
			this.R_GP_FLOATING = this.m_RegMan.CreateRegister(28u, RegisterType.Direct);
			this.R_FP = this.m_RegMan.CreateRegister(29u, RegisterType.Direct);
			this.R_IP = this.m_RegMan.CreateRegister(30u, RegisterType.Direct);
			this.R_CONSTANTTABLE = this.m_RegMan.CreateRegister(31u, RegisterType.Direct);
			this.m_RegMan.AddRegister(this.m_RegMan.CreateRegister(26u, RegisterType.Direct));
			this.m_RegMan.AddRegister(this.m_RegMan.CreateRegister(25u, RegisterType.Direct));
			this.m_RegMan.AddRegister(this.m_RegMan.CreateRegister(24u, RegisterType.Direct));
			this.m_RegMan.AddRegister(this.m_RegMan.CreateRegister(7u, RegisterType.Direct));
			this.m_RegMan.AddRegister(this.m_RegMan.CreateRegister(6u, RegisterType.Direct));
			this.m_RegMan.AddRegister(this.m_RegMan.CreateRegister(5u, RegisterType.Direct));
			this.m_RegMan.AddRegister(this.m_RegMan.CreateRegister(4u, RegisterType.Direct));
			this.m_RegMan.AddRegister(this.m_RegMan.CreateRegister(0u, RegisterType.Direct));
			// The frame code saves GP1, the floating GP register and FP as callee-saved, and it
			// addresses the constant-table, instance and GP1 registers by these fixed numbers, so
			// these asserts pin both properties.
			Assert(this.IsCalleeSavedRegister(this.R_GP_FLOATING), "Register is not callee save");
			Assert(this.IsCalleeSavedRegister(this.R_GP1), "Register is not callee save");
			Assert(this.IsCalleeSavedRegister(this.R_FP), "Register is not callee save");
			Assert(this.R_CONSTANTTABLE.Num == 31u, "Pointer to constant table must be register 31");
			Assert(this.R_IP.Num == 30u, "Instance pointer must be register 14");
			Assert(this.R_GP1.Num == 27u, "GP1 must be register 11");
		}

		/// <summary>
		/// Builds an EABI-style frame. Its size is the register save area returned by
		/// EpilogCodeStoreUsedGPRegister, plus m_nMaxCalleeSize, plus 12 bytes, rounded up to 8.
		/// R_FP ends up holding the stack pointer from before the allocation, and the exit code
		/// reaches the saved values through that layout.
		/// </summary>
		private void VLE_GenerateEABIEpilog(bool bSystemExit, int nStackSize)
		{
			Assert(!this.DAPU, "APU not implemented vor VLE");
			this.m_CurrentInstructionEntry = this.m_InstrPouProlog;
			// The link value is stored at SP+4 before the frame is allocated, so it lies above the
			// new frame. The exit sequence reads it back from R_FP+4, because R_FP is set to this
			// same pre-allocation SP.
			this.CodeMoveLinkRegisterTo(this.R_PARAM);
			this.CodeStore(TypeClass.DWord, this.R_SP, null, 4, this.R_PARAM, -1);
			// The register stores are generated first, in their own entry, because their byte
			// count is needed to size the frame. They are placed after the allocation when both
			// entries are added to the prolog.
			MultipleInstructionEntry registerStores = new MultipleInstructionEntry();
			this.m_CurrentInstructionEntry = registerStores;
			this.m_nMaxStackFrame += this.EpilogCodeStoreUsedGPRegister(bSystemExit, this.m_nMaxCalleeSize + 12);
			this.m_nMaxStackFrame += this.m_nMaxCalleeSize;
			this.m_nMaxStackFrame += 12;
			// Rounding by adding 4 relies on the total already being a multiple of 4. For example,
			// m_nMaxCalleeSize 16 plus 24 bytes of saved registers plus 12 gives 52, which becomes
			// 56.
			if (this.m_nMaxStackFrame % 8 != 0)
			{
				this.m_nMaxStackFrame += 4;
			}
			MultipleInstructionEntry frameAllocation = new MultipleInstructionEntry();
			this.m_CurrentInstructionEntry = frameAllocation;
			this.CodeStoreWithUpdate(this.R_SP, this.R_SP, -this.m_nMaxStackFrame, this.R_PARAM);
			// The caller's R_FP is saved at m_nMaxCalleeSize+8 from the new SP, just below the
			// register save area, and is restored from the same slot on exit.
			this.CodeStore(TypeClass.DWord, this.R_SP, null, this.m_nMaxCalleeSize + 8, this.R_FP, -1);
			// VLE_CodeOperatorConst only emits when source and destination are the same register
			// object. When it declines, the frame size is loaded into R_PARAM and added with the
			// general operator.
			if (!this.VLE_CodeOperatorConst(Operator.OP_Add, TypeClass.DInt, this.R_SP, (long)this.m_nMaxStackFrame, ref this.R_FP))
			{
				this.VLE_CodeLoadConstant((uint)this.m_nMaxStackFrame, this.R_PARAM, false, -1);
				this.CodeOperator(Operator.OP_Add, TypeClass.DInt, this.R_SP, this.R_PARAM, ref this.R_FP);
			}
			// The allocation must come before the register stores, because those stores are
			// addressed from the lowered SP.
			this.m_InstrPouProlog.AddRange(frameAllocation);
			this.m_InstrPouProlog.AddRange(registerStores);
			this.m_CurrentInstructionEntry = null;
			// The link value is read through R_FP here, while R_FP still holds the pre-allocation
			// SP; R_FP itself is reloaded only afterwards.
			this.CodeLoad(TypeClass.DWord, this.R_FP, null, 4, this.R_PARAM, -1);
			this.CodeMoveToLinkRegister(this.R_PARAM);
			this.EpilogCodeLoadUsedGPRegister(bSystemExit, this.m_nMaxCalleeSize + 12);
			this.CodeLoad(TypeClass.DWord, this.R_SP, null, this.m_nMaxCalleeSize + 8, this.R_FP, -1);
			if (!this.VLE_CodeOperatorConst(Operator.OP_Add, TypeClass.DInt, this.R_SP, (long)this.m_nMaxStackFrame, ref this.R_SP))
			{
				this.VLE_CodeLoadConstant((uint)this.m_nMaxStackFrame, this.R_PARAM, false, -1);
				this.CodeOperator(Operator.OP_Add, TypeClass.DInt, this.R_SP, this.R_PARAM, ref this.R_SP);
			}
			this.AddConstantTable(this.m_code.AppendEntry(new VLE16InstructionEntry(4)));
			this.m_CurrentInstructionEntry = null;
			(this.Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = this.m_nMaxStackFrame - nStackSize;
		}

		/// <summary>
		/// Generates entry and exit code once the body is complete. Non-EABI frames push an 8-byte
		/// link area holding the caller's FP and the link value, set R_FP to that new SP, and
		/// allocate the register save area below it. On exit, registers are restored relative to
		/// SP, the link value and FP are reloaded through R_FP, and both areas are released with a
		/// single add.
		/// </summary>
		private void VLE_GeneratePOUEpilog(bool bSystemExit, int nStackSize)
		{
			// Branch encodings are settled before any prolog or exit code is produced.
			this.OptimizeVLEJumpInstructions();
			if (this.EABIStackFrame)
			{
				this.VLE_GenerateEABIEpilog(bSystemExit, nStackSize);
				return;
			}
			this.m_CurrentInstructionEntry = this.m_InstrPouProlog;
			this.CodeMoveLinkRegisterTo(this.R_PARAM);
			if (this.EABIStackFrame)
			{
				this.CodeStore(TypeClass.DWord, this.R_SP, null, 4, this.R_PARAM, -1);
			}
			// The store-with-update pushes 8 bytes and leaves the caller's R_FP at the new SP+0.
			// The link value goes to SP+4, the slot that is read back through R_FP on exit.
			this.CodeStoreWithUpdate(this.R_FP, this.R_SP, -8, null);
			this.CodeStore(TypeClass.DWord, this.R_SP, null, 4, this.R_PARAM, -1);
			this.CodeMove(this.R_SP, this.R_FP);
			// Registers to save: every direct register the allocator ever used, the instance
			// pointer and constant-table register when needed, and, on system exit, GP1 and the
			// floating GP register if they are callee-saved.
			List<IRegister> savedRegs = new List<IRegister>();
			foreach (IRegister reg in this.m_RegMan.GetRegisterList(RegisterType.Direct))
			{
				if (reg.EverUsed)
				{
					savedRegs.Add(reg);
				}
			}
			if (this.m_bInstancePointerUsed)
			{
				savedRegs.Add(this.R_IP);
			}
			if (!this.m_constantTable.Empty)
			{
				savedRegs.Add(this.R_CONSTANTTABLE);
			}
			if (bSystemExit)
			{
				if (this.IsCalleeSavedRegister(this.R_GP1))
				{
					savedRegs.Add(this.R_GP1);
				}
				if (this.IsCalleeSavedRegister(this.R_GP_FLOATING))
				{
					savedRegs.Add(this.R_GP_FLOATING);
				}
			}
			// Each register takes four bytes, rounded up to 8, so three registers give 12 bytes
			// and are stored in a 16-byte area.
			int nRegSaveSize = savedRegs.Count * 4;
			if (nRegSaveSize % 8 != 0)
			{
				nRegSaveSize += 4;
			}
			this.m_nMaxStackFrame += nRegSaveSize;
			this.m_CurrentInstructionEntry = this.m_InstrPouProlog;
			if (this.EABIStackFrame)
			{
				this.m_nMaxStackFrame += 8;
			}
			int nFirstStoreIndex = 0;
			int nStoreOffset = 0;
			if (this.EABIStackFrame)
			{
				nStoreOffset = 8;
			}
			// When the frame fits a signed 8-bit offset and at least one register is saved, the
			// first register store also decrements SP. The remaining stores then start at offset
			// 4, skipping savedRegs[0].
			if (FitsInSigned8((uint)this.m_nMaxStackFrame) && savedRegs.Count > 0)
			{
				this.CodeStoreWithUpdate(savedRegs[0], this.R_SP, -this.m_nMaxStackFrame, null);
				nFirstStoreIndex = 1;
				if (!this.EABIStackFrame)
				{
					nStoreOffset = 4;
				}
			}
			else if (FitsInShort(this.m_nMaxStackFrame))
			{
				// Otherwise SP is lowered by a 16-bit immediate subtraction. Larger frames use a
				// constant loaded into R_PARAM instead, which is possible because the link value
				// was already stored from R_PARAM.
				this.CodeOperatorConst(Operator.OP_Sub, TypeClass.DInt, this.R_SP, (long)this.m_nMaxStackFrame, ref this.R_SP, false);
			}
			else
			{
				this.CodeLoadConstant((uint)this.m_nMaxStackFrame, this.R_PARAM, false, -1);
				this.CodeOperator(Operator.OP_Sub, TypeClass.DInt, this.R_SP, this.R_PARAM, ref this.R_SP);
				if (this.EABIStackFrame)
				{
					this.CodeMoveLinkRegisterTo(this.R_PARAM);
				}
			}
			if (this.EABIStackFrame)
			{
				if (FitsInShort(this.m_nMaxStackFrame + 8))
				{
					this.CodeOperatorConst(Operator.OP_Add, TypeClass.DInt, this.R_SP, (long)(this.m_nMaxStackFrame + 8), ref this.R_PARAM, false);
				}
				else
				{
					this.CodeLoadConstant((uint)(this.m_nMaxStackFrame + 8), this.R_PARAM, false, -1);
					this.CodeOperator(Operator.OP_Add, TypeClass.DInt, this.R_SP, this.R_PARAM, ref this.R_PARAM);
				}
				this.CodeStore(TypeClass.DWord, this.R_SP, null, 0, this.R_PARAM, -1);
			}
			// The stores go four bytes apart from the lowered SP, so the save area is contiguous
			// and matches the restore loop's offsets.
			if (nRegSaveSize > 0)
			{
				for (int i = nFirstStoreIndex; i < savedRegs.Count; i++)
				{
					this.CodeStore(TypeClass.DWord, this.R_SP, null, nStoreOffset, savedRegs[i], -1);
					nStoreOffset += 4;
				}
			}
			this.m_CurrentInstructionEntry = null;
			if (nRegSaveSize > 0)
			{
				int nLoadOffset = 0;
				if (this.EABIStackFrame)
				{
					nLoadOffset = 8;
				}
				// Restores every register, savedRegs[0] included, from offset 0 upward, matching the
				// store layout.
				for (int j = 0; j < savedRegs.Count; j++)
				{
					this.CodeLoad(TypeClass.DWord, this.R_SP, null, nLoadOffset, savedRegs[j], -1);
					nLoadOffset += 4;
				}
			}
			// R_FP still points at the 8-byte link area. The link value must be read from R_FP+4
			// before R_FP is overwritten with the caller's value from R_FP+0.
			this.CodeLoad(TypeClass.DWord, this.R_FP, null, 4, this.R_PARAM, -1);
			this.CodeMoveToLinkRegister(this.R_PARAM);
			this.CodeLoad(TypeClass.DWord, this.R_FP, null, 0, this.R_FP, -1);
			// m_nMaxStackFrame already includes the register area; the extra 8 releases the link
			// area pushed at entry. For example, a frame of 40 raises SP by 48.
			if (FitsInShort(this.m_nMaxStackFrame + 8))
			{
				this.CodeOperatorConst(Operator.OP_Add, TypeClass.DInt, this.R_SP, (long)(this.m_nMaxStackFrame + 8), ref this.R_SP, false);
			}
			else
			{
				this.CodeLoadConstant((uint)(this.m_nMaxStackFrame + 8), this.R_PARAM, false, -1);
				this.CodeOperator(Operator.OP_Add, TypeClass.DInt, this.R_SP, this.R_PARAM, ref this.R_SP);
			}
			this.AddConstantTable(this.m_code.AppendEntry(new VLE16InstructionEntry(4)));
			this.m_CurrentInstructionEntry = null;
			(this.Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = this.m_nMaxStackFrame - nStackSize;
			// Cleared so that the next unit adds the instance pointer to its save list only if
			// that unit uses it.
			this.m_bInstancePointerUsed = false;
		}

		/// <summary>
		/// Re-encodes every branch that references a label, based on its current distance to that
		/// label. Each usage must be a VLEBranchInstruction or a JumpTable, and jump tables are
		/// left unchanged. The sweep repeats until no Code call reports a change, so the final
		/// encodings match distances measured after all earlier changes.
		/// </summary>
		private void OptimizeVLEJumpInstructions()
		{
			IList<IRiscCompiledCodeEntry> instructionList = this.m_code.InstructionList;
			ICollection<IRiscLabel> labels = this.m_code.LabelTable.Values;
			bool bChanged;
			do
			{
				bChanged = false;
				using (IEnumerator<IRiscLabel> enumerator = labels.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						IRiscLabel label = enumerator.Current;
						int[] usages = label.Usages;
						int instructionIndex = label.InstructionIndex;
						for (int i = 0; i < usages.Length; i++)
						{
							int nUsage = usages[i];
							VLEBranchInstruction vLEBranchInstruction = instructionList[usages[i]] as VLEBranchInstruction;
							if (vLEBranchInstruction == null)
							{
								JumpTable jumpTable = instructionList[usages[i]] as JumpTable;
								Assert(jumpTable != null, "Invalid branch instruction");
							}
							else
							{
								// The distance is taken between the label's instruction index and
								// the index just before the branch.
								int distance = this.m_code.GetDistance(instructionIndex, nUsage - 1);
								if (vLEBranchInstruction.Code(distance, this))
								{
									bChanged = true;
								}
							}
						}
					}
				}
			}
			while (bChanged);
		}

		/// <summary>
		/// Tries to emit one instruction for RegDest = Reg1 op l. It returns true once an
		/// instruction is appended, or when adding zero makes one unnecessary. It returns false,
		/// with nothing appended, when the operation is not in place, when Adapter.IsLInteger holds
		/// for the type, or when the constant fits no encoding.
		/// </summary>
		private bool VLE_CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest)
		{
			// Only in-place forms are produced here, even though some of the 32-bit forms below
			// carry separate source and destination fields.
			if (!object.ReferenceEquals(Reg1, RegDest))
			{
				return false;
			}
			ushort usInstruction = 0;
			uint uiInstruction = 0u;
			switch (op)
			{
			case Operator.OP_And:
			case Operator.OP_BitAnd:
				if (this.Adapter.IsLInteger(tc))
				{
					return false;
				}
				// Constants accepted by FitsInUI5 go in the 5-bit immediate field of a 16-bit
				// form, with a 4-bit register field produced by GetVLERegNum.
				if (FitsInUI5(l))
				{
					usInstruction = InsertBitsShort(0, 23u, 0, 7);
					usInstruction = InsertBitsShort(usInstruction, (uint)l, 7, 5);
					usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegDest.Num), 12, 4);
					this.AppendVLE16Instruction(usInstruction);
					return true;
				}
				// Otherwise a 32-bit form takes a 16-bit constant from either half. If the low
				// half is zero, the value is shifted down and marked with 29 instead of 25 in the
				// field at 16. For example, 0x00FF0000 is encoded as 0xFF with 29 and 0x1234 as is
				// with 25; a constant with both halves nonzero is rejected.
				if (BitHelper.LoWord((uint)((int)l)) == 0 || BitHelper.HiWord((uint)((int)l)) == 0)
				{
					uiInstruction = InsertBits(0u, 28u, 0, 6);
					if (BitHelper.LoWord((uint)((int)l)) == 0)
					{
						l >>= 16;
						uiInstruction = InsertBits(uiInstruction, 29u, 16, 5);
					}
					else
					{
						uiInstruction = InsertBits(uiInstruction, 25u, 16, 5);
					}
					uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
					// The 16-bit constant is split into a 5-bit part starting at bit 11 and an
					// 11-bit part starting at bit 0, which go in separate fields.
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 11, 5), 11, 5);
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 0, 11), 21, 11);
					this.AppendVLE32Instruction(uiInstruction);
					return true;
				}
				return false;
			case Operator.OP_Xor:
			case Operator.OP_BitXor:
				if (this.Adapter.IsLInteger(tc))
				{
					return false;
				}
				// Constants accepted by FitsInUI8 go in the 8-bit field at 24 of a 32-bit form.
				// This operator has no 16-bit form and no halfword-shifted form.
				if (FitsInUI8(l))
				{
					uiInstruction = InsertBits(0u, 6u, 0, 6);
					uiInstruction = InsertBits(uiInstruction, Reg1.Num, 6, 5);
					uiInstruction = InsertBits(uiInstruction, RegDest.Num, 11, 5);
					uiInstruction = InsertBits(uiInstruction, 14u, 16, 4);
					uiInstruction = InsertBits(uiInstruction, (byte)l, 24, 8);
					this.AppendVLE32Instruction(uiInstruction);
					return true;
				}
				return false;
			case Operator.OP_Or:
			case Operator.OP_BitOr:
				if (this.Adapter.IsLInteger(tc))
				{
					return false;
				}
				// Uses the same halfword rule as the AND case, with 26 marking a high-half
				// constant and 24 a low-half one. There is no 16-bit form.
				if (BitHelper.LoWord((uint)((int)l)) == 0 || BitHelper.HiWord((uint)((int)l)) == 0)
				{
					uiInstruction = InsertBits(0u, 28u, 0, 6);
					if (BitHelper.LoWord((uint)((int)l)) == 0)
					{
						l >>= 16;
						uiInstruction = InsertBits(uiInstruction, 26u, 16, 5);
					}
					else
					{
						uiInstruction = InsertBits(uiInstruction, 24u, 16, 5);
					}
					uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 11, 5), 11, 5);
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 0, 11), 21, 11);
					this.AppendVLE32Instruction(uiInstruction);
					return true;
				}
				return false;
			case Operator.OP_ROL:
			case Operator.OP_ROR:
			case Operator.OP_ShiftLeft:
			case Operator.OP_ShiftRight:
				if (this.Adapter.IsLInteger(tc))
				{
					return false;
				}
				// When bVersionGreaterEqualV35800 is set, a signed 4-byte right shift by 0..31
				// gets a 16-bit form. Other shifts and rotates go on to the type switch.
				if (this.bVersionGreaterEqualV35800 && op == Operator.OP_ShiftRight && this.Adapter.GetTypeSize(tc) == 4 && this.Adapter.IsSigned(tc))
				{
					if (l < 0L || l >= 32L)
					{
						return false;
					}
					usInstruction = InsertBitsShort(0, 53u, 0, 7);
					usInstruction = InsertBitsShort(usInstruction, (uint)l, 7, 5);
					usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegDest.Num), 12, 4);
					this.AppendVLE16Instruction(usInstruction);
					return true;
				}
				// Only DWord and UDInt use the 32-bit rotate-and-mask form; other type classes
				// return false.
				switch (tc)
				{
				case TypeClass.DWord:
				case TypeClass.UDInt:
					if (l < 0L || l >= 32L)
					{
						return false;
					}
					uiInstruction = InsertBits(0u, 29u, 0, 6);
					uiInstruction = InsertBits(uiInstruction, Reg1.Num, 6, 5);
					uiInstruction = InsertBits(uiInstruction, RegDest.Num, 11, 5);
					uint uiRotate = 0u;
					uint uiMaskBegin = 0u;
					uint uiMaskEnd = 0u;
					// Each case is a rotate plus a mask range. A right shift by 5 rotates by 27
					// and keeps mask 5..31, while a left shift by 5 rotates by 5 and keeps 0..26.
					// The rotates keep 0..31, with ROR by 8 encoded as a rotate by 24.
					switch (op)
					{
					case Operator.OP_ShiftRight:
						uiRotate = (uint)(32L - l);
						uiMaskBegin = (uint)l;
						uiMaskEnd = 31u;
						break;
					case Operator.OP_ShiftLeft:
						uiRotate = (uint)l;
						uiMaskBegin = 0u;
						uiMaskEnd = (uint)(31L - l);
						break;
					case Operator.OP_ROL:
						uiRotate = (uint)l;
						uiMaskBegin = 0u;
						uiMaskEnd = 31u;
						break;
					case Operator.OP_ROR:
						uiRotate = (uint)(32L - l);
						uiMaskBegin = 0u;
						uiMaskEnd = 31u;
						break;
					}
					uiInstruction = InsertBits(uiInstruction, uiRotate, 16, 5);
					uiInstruction = InsertBits(uiInstruction, uiMaskBegin, 21, 5);
					uiInstruction = InsertBits(uiInstruction, uiMaskEnd, 26, 5);
					uiInstruction = InsertBits(uiInstruction, 1u, 31, 1);
					this.AppendVLE32Instruction(uiInstruction);
					return true;
				}
				return false;
			// Eq, Gt and Lt and their Cmp forms are encoded directly. Ne, Ge and Le reuse the same
			// compare with bNegate set.
			case Operator.OP_Eq:
			case Operator.OP_Gt:
			case Operator.OP_Lt:
			case Operator.OP_CmpLt:
			case Operator.OP_CmpGt:
			case Operator.OP_CmpEq:
				return this.VLE_CodeCompareConst(op, tc, l, RegDest, false);
			case Operator.OP_Ne:
			case Operator.OP_Ge:
			case Operator.OP_Le:
			case Operator.OP_CmpLe:
			case Operator.OP_CmpGe:
			case Operator.OP_CmpNe:
				return this.VLE_CodeCompareConst(op, tc, l, RegDest, true);
			case Operator.OP_Mul:
			case Operator.OP_MUL_ASSIGN:
				if (this.Adapter.IsLInteger(tc))
				{
					return false;
				}
				// Multiplication accepts a signed 16-bit constant. RegDest goes in the field at
				// 11, and the constant is split across the fields at 6 and 21.
				if (FitsInSignedShort(l))
				{
					uiInstruction = InsertBits(0u, 28u, 0, 6);
					uiInstruction = InsertBits(uiInstruction, 20u, 16, 5);
					uiInstruction = InsertBits(uiInstruction, RegDest.Num, 11, 5);
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 11, 5), 6, 5);
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 0, 11), 21, 11);
					this.AppendVLE32Instruction(uiInstruction);
					return true;
				}
				return false;
			// Subtraction is coded as adding -l, so it shares VLE_CodeAddConst's ranges;
			// subtracting 4 becomes adding -4 in the signed 16-bit form.
			case Operator.OP_Sub:
			case Operator.OP_SUB_ASSIGN:
				return this.VLE_CodeAddConst(tc, Reg1, -l, RegDest);
			case Operator.OP_Add:
			case Operator.OP_ADD_ASSIGN:
				return this.VLE_CodeAddConst(tc, Reg1, l, RegDest);
			default:
				return false;
			}
		}

		/// <summary>
		/// Compares RegDest with l, then replaces RegDest with one selected condition bit. The Lt
		/// forms use bit 1, Gt and Le bit 2, and Eq and Ne bit 3. Ne, Ge and Le arrive with bNegate
		/// set and share the bit of their opposite operator.
		/// </summary>
		private bool VLE_CodeCompareConst(Operator op, TypeClass tc, long l, IRegister RegDest, bool bNegate)
		{
			if (this.Adapter.IsLInteger(tc))
			{
				return false;
			}
			uint uiConditionBit = 1u;
			switch (op)
			{
			case Operator.OP_Gt:
			case Operator.OP_Le:
			case Operator.OP_CmpGt:
			case Operator.OP_CmpLe:
				uiConditionBit = 2u;
				break;
			case Operator.OP_Eq:
			case Operator.OP_Ne:
			case Operator.OP_CmpEq:
			case Operator.OP_CmpNe:
				uiConditionBit = 3u;
				break;
			}
			// CodeVLECompare appends nothing when it returns false, so returning here leaves the
			// caller free to fall back.
			if (!this.CodeVLECompare(RegDest, tc, l))
			{
				return false;
			}
			// After the compare, a fixed non-VLE instruction targets RegDest. With bNegate, a
			// second instruction naming RegDest in all three register fields is added before the
			// bit is taken.
			uint uiInstruction = InsertBits(0u, 31u, 0, 6);
			uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
			uiInstruction = InsertBits(uiInstruction, 19u, 21, 10);
			this.AppendPPCInstruction(uiInstruction);
			if (bNegate)
			{
				uiInstruction = InsertBits(0u, 31u, 0, 6);
				uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
				uiInstruction = InsertBits(uiInstruction, RegDest.Num, 11, 5);
				uiInstruction = InsertBits(uiInstruction, RegDest.Num, 16, 5);
				uiInstruction = InsertBits(uiInstruction, 476u, 21, 10);
				this.AppendPPCInstruction(uiInstruction);
			}
			// The bit is taken with the same field layout as the rotate-and-mask shift above: a
			// rotate by uiConditionBit with mask begin and end both 31, which leaves a single bit.
			// Non-VLE code uses 21 in the top field and leaves bit 31 clear.
			if (this.VLE)
			{
				uiInstruction = InsertBits(0u, 29u, 0, 6);
				uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
				uiInstruction = InsertBits(uiInstruction, RegDest.Num, 11, 5);
				uiInstruction = InsertBits(uiInstruction, uiConditionBit, 16, 5);
				uiInstruction = InsertBits(uiInstruction, 31u, 21, 5);
				uiInstruction = InsertBits(uiInstruction, 31u, 26, 5);
				uiInstruction = InsertBits(uiInstruction, 1u, 31, 1);
				this.AppendVLE32Instruction(uiInstruction);
			}
			else
			{
				uiInstruction = InsertBits(0u, 21u, 0, 6);
				uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
				uiInstruction = InsertBits(uiInstruction, RegDest.Num, 11, 5);
				uiInstruction = InsertBits(uiInstruction, uiConditionBit, 16, 5);
				uiInstruction = InsertBits(uiInstruction, 31u, 21, 5);
				uiInstruction = InsertBits(uiInstruction, 31u, 26, 5);
				this.AppendPPCInstruction(uiInstruction);
			}
			return true;
		}

		/// <summary>
		/// Adds l to RegDest in place, choosing the shortest form the constant allows. Zero needs
		/// no instruction and returns true, even before the IsLInteger check.
		/// </summary>
		private bool VLE_CodeAddConst(TypeClass tc, IRegister Reg1, long l, IRegister RegDest)
		{
			if (l == 0L)
			{
				return true;
			}
			if (this.Adapter.IsLInteger(tc))
			{
				return false;
			}
			// The 16-bit form stores l-1 in its 5-bit field, so 32 becomes 31 and 1 becomes 0. It
			// names only RegDest, which is enough because callers pass Reg1 equal to RegDest.
			if (l > 0L && l < 33L)
			{
				ushort usInstruction = InsertBitsShort(0, 16u, 0, 7);
				usInstruction = InsertBitsShort(usInstruction, (uint)l - 1u, 7, 5);
				usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(RegDest.Num), 12, 4);
				this.AppendVLE16Instruction(usInstruction);
				return true;
			}
			uint uiInstruction;
			// Other signed 16-bit values, negatives included, use the 32-bit form with the
			// constant in the low 16 bits.
			if (FitsInSignedShort(l))
			{
				uiInstruction = InsertBits(0u, 7u, 0, 6);
				uiInstruction = InsertBits(uiInstruction, RegDest.Num, 6, 5);
				uiInstruction = InsertBits(uiInstruction, Reg1.Num, 11, 5);
				uiInstruction = InsertBits(uiInstruction, (ushort)((int)l), 16, 16);
				this.AppendVLE32Instruction(uiInstruction);
				return true;
			}
			// A constant whose low half is zero is encoded by its high half, so 0x30000 becomes 3.
			// When bVersionGreaterEqualV351020 is set, this form is refused and the caller falls
			// back.
			if (BitHelper.LoWord((uint)((int)l)) == 0)
			{
				if (this.bVersionGreaterEqualV351020)
				{
					return false;
				}
				uiInstruction = InsertBits(0u, 28u, 0, 6);
				uiInstruction = InsertBits(uiInstruction, RegDest.Num, 11, 5);
				uiInstruction = InsertBits(uiInstruction, 18u, 16, 5);
				uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)(l >> 16), 11, 5), 6, 5);
				uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)(l >> 16), 0, 11), 21, 11);
				this.AppendVLE32Instruction(uiInstruction);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Emits one compare of Reg against l, or returns false with nothing emitted. Signed types
		/// use signed compares and unsigned types use unsigned ones. Without
		/// bVersionGreaterEqualV351300, an unsigned compare against zero takes the signed path.
		/// </summary>
		private bool CodeVLECompare(IRegister Reg, TypeClass tc, long l)
		{
			Assert(!this.Adapter.IsReal(tc), "Invalid type for operation");
			if (this.Adapter.IsLInteger(tc))
			{
				return false;
			}
			bool bUnsignedCompare = !this.Adapter.IsSigned(tc) && l != 0L;
			if (this.bVersionGreaterEqualV351300)
			{
				bUnsignedCompare = !this.Adapter.IsSigned(tc);
			}
			if (bUnsignedCompare)
			{
				// The unsigned 16-bit form stores l-1, so l = 32 is encoded as 31. Under
				// bVersionGreaterEqualV351300 a zero constant also reaches this path, and the l >
				// 0 test keeps it out of the short form.
				bool bShortForm = FitsInUI5(l - 1L);
				if (this.bVersionGreaterEqualV351300)
				{
					bShortForm = (l > 0L & bShortForm);
				}
				if (bShortForm)
				{
					ushort usInstruction = InsertBitsShort(0, 17u, 0, 7);
					usInstruction = InsertBitsShort(usInstruction, (uint)(l - 1L), 7, 5);
					usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(Reg.Num), 12, 4);
					this.AppendVLE16Instruction(usInstruction);
					return true;
				}
				// Larger unsigned constants accepted by FitsInUShort use a 32-bit form with 21 in
				// the field at 16.
				if (FitsInUShort(l))
				{
					uint uiInstruction = InsertBits(0u, 28u, 0, 6);
					uiInstruction = InsertBits(uiInstruction, 21u, 16, 5);
					uiInstruction = InsertBits(uiInstruction, Reg.Num, 11, 5);
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 11, 5), 6, 5);
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 0, 11), 21, 11);
					this.AppendVLE32Instruction(uiInstruction);
					return true;
				}
				return false;
			}
			else
			{
				// Unlike the unsigned path, the signed path stores l itself in the short form.
				// Otherwise it takes any signed 16-bit constant in a 32-bit form with 19 in the
				// field at 16.
				if (FitsInUI5(l))
				{
					ushort usInstruction = InsertBitsShort(0, 21u, 0, 7);
					usInstruction = InsertBitsShort(usInstruction, (uint)l, 7, 5);
					usInstruction = InsertBitsShort(usInstruction, GetVLERegNum(Reg.Num), 12, 4);
					this.AppendVLE16Instruction(usInstruction);
					return true;
				}
				if (FitsInSignedShort(l))
				{
					uint uiInstruction = InsertBits(0u, 28u, 0, 6);
					uiInstruction = InsertBits(uiInstruction, 19u, 16, 5);
					uiInstruction = InsertBits(uiInstruction, Reg.Num, 11, 5);
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 11, 5), 6, 5);
					uiInstruction = InsertBits(uiInstruction, BitHelper.GetBits((uint)l, 0, 11), 21, 11);
					this.AppendVLE32Instruction(uiInstruction);
					return true;
				}
				return false;
			}
		}
	}
}
