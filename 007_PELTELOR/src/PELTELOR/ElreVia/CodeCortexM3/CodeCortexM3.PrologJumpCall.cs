/*
 * Emits Cortex-M3 Thumb-2 machine code for function prologs and epilogs, conditional and
 * unconditional jumps, labels, calls and register moves. GeneratePOUProlog resets the per-POU
 * state and leaves NOP slots where register pushes belong. Once the body has been generated and
 * register usage is known, GeneratePOUEpilog overwrites those slots with the real pushes and
 * appends the matching pops. GenerateCode then resolves branches, constant tables and relocation
 * loads before finalizing the code. PrepareCall and FinishCall bracket a call: the CallInfo
 * returned by the first is handed back to the second.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CodeCortexM3
{
	public partial class CodeCortexM3 : IRiscBackEnd13, IRiscBackEnd12, IRiscBackEnd11, IRiscBackEnd10, IRiscBackEnd9, IRiscBackEnd8, IRiscBackEnd7, IRiscBackEnd6, IRiscBackEnd5, IRiscBackEnd4, IRiscBackEnd3, IRiscBackEnd2, IRiscBackEnd, IRiscBackEndDirectCall, ICodeRelocater2, ICodeRelocater, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, IAtomicLoadStore64BackEnd, ITryCatchBackEnd
	{
		/// <summary>
		/// Must run before any body code for a POU, because it replaces m_code and clears the
		/// register manager, the stack counters and the C++-compatibility flags that later calls
		/// read.
		/// </summary>
		public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou)
		{
			_constantTableOld = null;
			_constantTableNew = null;
			m_code = FrontEnd.CreateDefaultCompiledCode() as IRiscCompiledCode2;
			m_globaldatainfo.Invalidate();
			RegMan.Reset();
			m_bInstancePointerUsed = false;
			m_nCodegenStack = 0;
			m_nMaxCodegenStack = 0;
			_bDoDirectCall = false;
			m_nCPPCompatibleStack = 0;
			m_bCPPCompatible = false;
			m_Signature = null;
			// Sets bit 0 of the link register (the Thumb state bit on ARM) before LR is pushed
			// below, so the saved return address keeps bit 0 set.
			CodeOperatorConst(Operator.Or, TypeClass.DWORD, R_LR, 1, ref R_LR, false);
			m_Signature = m_scope[cpou.SignatureId];
			// The C++-compatible prolog is emitted before the FP/LR push, so its stack area sits
			// above the frame; GeneratePOUEpilog frees it only after FP and LR are popped.
			if (m_Signature != null && CPPCompatible(m_Signature)) {
				// cpp compatible prolog
				AppendComment("cpp compatible prolog");
				m_nCPPCompatibleStack = GenerateCPPCompatibleProlog(m_Signature);
				RecordCodegenStack(m_nCPPCompatibleStack);
				m_bCPPCompatible = true;
				AppendComment("end cpp compatible prolog");
			}
			// Each push and pop in this file first tries the 16-bit encoding through m_16Bit and
			// appends a 32-bit instruction only if that fails.
			if (!(m_16Bit.CodePush(R_FP, R_LR))) {
				AppendInstruction(MakePush(R_FP, R_LR), false);
			}
			// Eight bytes for FP and LR; GeneratePOUEpilog balances this with
			// RecordCodegenStack(-8).
			RecordCodegenStack(8);
			// FP takes SP after the FP/LR push and before locals are allocated, so it marks the
			// frame base.
			CodeMove(R_SP, R_FP);
			if (nStackSize > 0) {
				CodeAllocateStack(nStackSize, R_TEMP);
			}
			// Which registers the body uses is not known yet, so a NOP holds this place and its
			// index is kept; GeneratePOUEpilog replaces it with the real push.
			m_nPrologPushInstruction = AppendInstruction(new Instruction32(NOP));
			if (_FPUType != FPUType.None) {
				// The FPU slot exists only when an FPU is configured, matching the same check in
				// GeneratePOUEpilog. If no FPU register is used, the NOP stays in place.
				m_nPrologFPUPushInstruction = AppendInstruction(new Instruction32(NOP));
			}
			// System entries other than __RELOCATE__CODE load the debug handler into R_BP, but
			// only if exactly one signature named SysCpuDebugHandler exists.
			if (bSystemEntry && cpou.Name != "__RELOCATE__CODE") {
				// Load system debug handler
				ISignature[] si = m_scope.FindSignature("SysCpuDebugHandler");
				if (si != null && si.Length == 1) {
					int dummy = 0;
					// Loads the address of the handler's data location into R_BP, and the next
					// line replaces it with the DWORD stored at that address.
					CodeLoadAddressConstant((uint)si[0].FPDataLocation.Offset, R_BP, si[0].FPDataLocation.Area, -1, ref dummy);
					CodeLoad(TypeClass.DWORD, R_BP, null, 0, R_BP, 0);
				}
			}
		}

		/// <summary>
		/// Also fills the prolog placeholders, so it must run after the whole body; it then checks
		/// that the tracked codegen stack is back to zero.
		/// </summary>
		public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
		{
			uint nPushRegCount = 0;
			if (_FPUType != FPUType.None) {
				System.Collections.ArrayList list = RegMan.GetRegisterList(RegisterType.FPUType);
				uint FirstFPUReg = uint.MaxValue;
				uint LastFPUReg = uint.MaxValue;
				foreach (IRegister register in list) {
					// A register qualifies when the version flag is at least V34120, or this is
					// not a system exit, or the register is callee-saved; only the old-version
					// system exit is limited to callee-saved registers.
					if (!(!bVersionGreaterEqualV34120 & bSystemExit) || IsCalleeSavedRegister(register)) {
						if (register.EverUsed) {
							// FirstFPUReg is the first used register met in the list and
							// LastFPUReg the last; used registers 2 to 5 give a count of 5 - 2 + 1
							// = 4.
							if (FirstFPUReg == uint.MaxValue) {
								FirstFPUReg = register.Num;
							}
							LastFPUReg = register.Num;
						}
					}
				}
				if (FirstFPUReg != uint.MaxValue) {
					uint FPURegCount = LastFPUReg - FirstFPUReg + 1;
					// If the list order gives First > Last, the range cannot be expressed, so all
					// 32 FPU registers are saved.
					if (FirstFPUReg > LastFPUReg) {
						FirstFPUReg = 0;
						LastFPUReg = 31;
						FPURegCount = 32;
					}
					nPushRegCount += FPURegCount;
					m_code.InstructionList[m_nPrologFPUPushInstruction] = new Instruction32(GetPushPopFPURegs(true, R_SP, FirstFPUReg, FPURegCount));
					AppendInstruction(GetPushPopFPURegs(false, R_SP, FirstFPUReg, FPURegCount), false);
				}
			}
			System.Collections.ArrayList gprList = RegMan.GetRegisterList(RegisterType.GPR);
			_regList.Clear();
			foreach (IRegister register in gprList) {
				if (!(!bVersionGreaterEqualV34120 & bSystemExit) || IsCalleeSavedRegister(register)) {
					// In C++-compatible mode, registers numbered below R4 are left out of the save
					// list.
					if (!m_bCPPCompatible || register.Num >= (uint)GenRegister.R4) {
						if (register.EverUsed) {
							_regList.Add(register);
						}
					}
				}
			}
			if (m_bInstancePointerUsed) {
			    _regList.Add(R_IP);
			}
			if (bSystemExit) {
				if (IsCalleeSavedRegister(R_GP)) {
					_regList.Add(R_GP);
				}
				if (IsCalleeSavedRegister(R_PRM)) {
					_regList.Add(R_PRM);
				}
				if (IsCalleeSavedRegister(R_BP)) {
					_regList.Add(R_BP);
				}
			}
			nPushRegCount += (uint)_regList.Count;
			// With alignment above 4 bytes, an odd total of saved words gets one padding register;
			// three GPRs plus no FPU registers become four pushes, or 16 bytes.
			if (m_nStackAlignment > 4 && nPushRegCount % 2 != 0) {
				_regList.Add(R_FP);
			}
			if (_regList.Count > 0) {
				// Recording the push and then the pop leaves the net stack unchanged but lets
				// m_nMaxCodegenStack capture the peak.
				RecordCodegenStack(_regList.Count * 4);
				ushort instr = 0;
				// The placeholder becomes an Instruction16 when a 16-bit push encoding exists,
				// otherwise an Instruction32.
				if (!m_16Bit.MakePush(out instr, _regList.ToArray())) {
					m_code.InstructionList[m_nPrologPushInstruction] = new Instruction32(MakePush(_regList.ToArray()));
				}
				else
				{
					m_code.InstructionList[m_nPrologPushInstruction] = new Instruction16(instr);
				}
				// Pops run before the locals are freed because the prolog pushed after allocating
				// them, so the restore order is the reverse of the save order.
				if (!(m_16Bit.CodePop(_regList.ToArray()))) {
					AppendInstruction(MakePop(_regList.ToArray()), false);
				}
				RecordCodegenStack(-_regList.Count * 4);
			}
			if (m_bCPPCompatible) {
				GenerateCPPCompatibleEpilog(m_Signature);
			}
			if (nStackSize > 0) {
				CodeFreeStack(nStackSize, R_TEMP);
			}
			// In C++-compatible mode FP and LR are popped, the extra stack is freed, and a move
			// from LR to PC returns; otherwise popping into PC returns at once.
			if (m_bCPPCompatible) {
				if (!(m_16Bit.CodePop(R_FP, R_LR))) {
					AppendInstruction(MakePop(R_FP, R_LR), false);
				}
			} else {
				if (!(m_16Bit.CodePop(R_FP, R_PC))) {
					AppendInstruction(MakePop(R_FP, R_PC), false);
				}
			}
			if (m_nCPPCompatibleStack > 0) {
				// free cpp compatible stack
				AppendComment("free cpp compatible stack");
				CodeFreeStack(m_nCPPCompatibleStack);
				RecordCodegenStack(-m_nCPPCompatibleStack);
			}
			if (m_bCPPCompatible) {
				// cpp compatible epilog, part 2 (movs to PC are separated by CodeFreeStack() calls)
				CodeMove(R_LR, R_PC);
			}
			RecordCodegenStack(-8);
			// Any pending constant table is placed after the return, so no branch around it is
			// needed.
			if (_constantTableNew != null) {
				_constantTableNew.WithBranch = false;
				_constantTableNew.StartAddress = m_code.CurrentOffset;
				m_code.AppendEntry(_constantTableNew);
			}

			// Stores the peak stack depth reached during code generation on the current POU.
			ICompiledPOU5 cpou = Adapter.CurrentPOU as ICompiledPOU5;
			cpou.CodeGeneratorStackSize = m_nMaxCodegenStack;

			Assert(m_nCodegenStack == 0, "Stack not clear");

			_constantTableNew = null;
			_constantTableOld = null;
			RegMan.Reset();
			m_bInstancePointerUsed = false;
		}

		/// <summary>
		/// Runs the post-passes over m_code in a fixed sequence: branch placeholders are replaced,
		/// then constant table offsets are corrected, then relocation loads are optimized, aligned
		/// and resolved, and finally the code is generated.
		/// </summary>
		public ICompiledCode GenerateCode(ICompiledPOU cpou)
		{
			BranchInstructionReplacer.ReplaceBranchInstructions(m_code, this);

			CorrectConstatTableOffsets();

			OptimizeRelocationLoadsAndAlign();

			ResolveRelocationLoads();

			m_code.Generate(cpou);

			return m_code;
		}

		public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse)
		{
			CodeJump(RegCond, stLabel, bJumpIfFalse, true);
		}

		/// <summary>
		/// Tests RegCond against zero and branches on NE, or on EQ when bJumpIfFalse is set; the
		/// target address is filled in later from the label.
		/// </summary>
		public void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse, bool bInvalidateGlobalPointer)
		{
			if (bInvalidateGlobalPointer) {
				m_globaldatainfo.Invalidate();
			}
				
			if (!(m_16Bit.CodeCompareImmediate(RegCond, 0)))
			{
				// A 32-bit compare-with-immediate encoding, used when the 16-bit form cannot
				// encode RegCond, with Rn set to RegCond and imm12 set to 0.
				uint Instruction = 0xf1b00f00;
				SetRegN(ref Instruction, RegCond);
				SetImm12(ref Instruction, 0);
				AppendInstruction(Instruction, false);
			}
			Condition cond = Condition.NE;
			if (bJumpIfFalse) {
				cond = Condition.EQ;
			}
			// The placeholder holds only the condition; BranchInstructionReplacer turns it into a
			// real branch in GenerateCode.
			BranchPlaceholderInstruction instr = new BranchPlaceholderInstruction(cond);
			AppendBranchePlaceholderInstruction(instr);
			m_code.UseLabel(stLabel);
		}

		public void CodeJump(string stLabel)
		{
			m_globaldatainfo.Invalidate();

			// An always-taken branch with offset 0, recorded as a label use so the offset is
			// resolved later.
			BranchInstruction32 instr = new BranchInstruction32(MakeBranchInstruction(Condition.AL, 0, false), Condition.AL);
			AppendInstruction(instr);
			m_code.UseLabel(stLabel);
		}

		/// <summary>
		/// Returns false without emitting anything for 64-bit integer types, for strings, or for
		/// reals without an FPU; the caller must then produce the comparison some other way.
		/// </summary>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel)
		{
			if (Adapter.IsLType(tcOperands) && !Adapter.IsReal(tcOperands) || Adapter.IsString(tcOperands))
				return false;

			if (Adapter.IsReal(tcOperands) && !bFPU(tcOperands))
			{
				// No floating point unit
				return false;
			}

			// The global data info is invalidated only after the checks that can reject the
			// request, so a false return leaves it unchanged.
			m_globaldatainfo.Invalidate();

			if (Adapter.IsReal(tcOperands))
			{
				// Use same operation as when floating point calculation result is needed,
				// but don't put a register on the operands' stack.

				CodeFPUOperator(op, tcOperands, Reg1, Reg2, null);

			}
			else
			{
				if (!(m_16Bit.CodeCompareRegister(Reg1, Reg2)))
				{
					// A 32-bit register compare, used when the 16-bit form cannot encode Reg1 and
					// Reg2.
					uint Instruction = 0xebb00f00;
					SetRegN(ref Instruction, Reg1);
					SetRegM(ref Instruction, Reg2);
					AppendInstruction(Instruction, false);
				}
			}

			// The branch condition comes from the operator and the signedness of the operand type.
			BranchPlaceholderInstruction instr = new BranchPlaceholderInstruction(TranslateCondition(op, Adapter.IsSigned(tcOperands)));
			AppendBranchePlaceholderInstruction(instr);
			m_code.UseLabel(stLabel);
			return true;
		}

		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel)
		{
			return CodeJump(op, tcOperands, Reg, l, stLabel, true);
		}

		/// <summary>
		/// Compares Reg against a constant, except that integer constants rejected by
		/// FitsInImmediate8U make it return false.
		/// </summary>
		public bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel, bool bInvalidateGlobalPointer)
		{
			if (Adapter.IsLType(tcOperands) && !Adapter.IsReal(tcOperands) || Adapter.IsString(tcOperands))
				return false;

			if (Adapter.IsReal(tcOperands) && !bFPU(tcOperands))
			{
				// No floating point unit
				return false;
			}
			if (bInvalidateGlobalPointer) {
				m_globaldatainfo.Invalidate();
			}

			if (Adapter.IsReal(tcOperands))
			{
				// Use same operation as when floating point calculation result is needed,
				// but don't put a register on the operands' stack.
				Int64Union union = new Int64Union();
				union.m_long = l;
				if (!CodeFPUOperatorConst(op, tcOperands, Reg, union, null, false))
					return false;
			}
			else
			{
				if (!FitsInImmediate8U(l))
					return false;

				// Only the low 8 bits of the constant go into the imm12 field.
				uint imm12 = (uint)(l & 0xFF);

				if (!(m_16Bit.CodeCompareImmediate(Reg, (byte)l)))
				{
					uint Instruction = 0xf1b00f00;
					SetRegN(ref Instruction, Reg);
					SetImm12(ref Instruction, imm12);
					AppendInstruction(Instruction, false);
				}
			}
			BranchPlaceholderInstruction instr = new BranchPlaceholderInstruction(TranslateCondition(op, Adapter.IsSigned(tcOperands)));
			AppendBranchePlaceholderInstruction(instr);
			m_code.UseLabel(stLabel);
			return true;
		}


		public string DefineLabel(string stLabel)
		{
			return DefineLabel(stLabel, true);	// Default
		}

		public string DefineLabel(string stLabel, bool bInvalidateGlobalPointer)
		{
			if (bInvalidateGlobalPointer) {
				m_globaldatainfo.Invalidate();
			}
			return m_code.DefineLabel(stLabel);
		}

		/// <summary>
		/// Saves live registers that are not callee-saved before an internal call; external calls
		/// return null because CodeCall does its own saving.
		/// </summary>
		public object PrepareCall(bool bExternal)
		{
			if (bExternal)
				return null;

			System.Collections.Generic.List<IRegister> toBeSavedRegisters = new System.Collections.Generic.List<IRegister>();
			System.Collections.ArrayList list = RegMan.GetRegisterList(RegisterType.GPR);
			foreach (IRegister reg in list)
			{
				if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
				{
					toBeSavedRegisters.Add(reg);
				}
			}

			uint nGPRRegCount = (uint)toBeSavedRegisters.Count;

			uint FirstFPUReg = uint.MaxValue;
			uint LastFPUReg = uint.MaxValue;
			uint FPURegCount = 0;

			if (bFPU(TypeClass.REAL) || bFPU(TypeClass.LREAL))
			{
				System.Collections.ArrayList fpuList = RegMan.GetRegisterList(RegisterType.FPUType);
				foreach (IRegister reg in fpuList)
				{
					if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
					{
						if (FirstFPUReg == uint.MaxValue)
							FirstFPUReg = reg.Num;
						LastFPUReg = reg.Num;
					}
				}

				if (FirstFPUReg != uint.MaxValue)
					FPURegCount = LastFPUReg - FirstFPUReg + 1;
				// Reached only when the range order is inverted; an empty range leaves both ends
				// at uint.MaxValue and does not enter this branch.
				if (FirstFPUReg > LastFPUReg)
				{
					FirstFPUReg = 0;
					LastFPUReg = 31;
					FPURegCount = 32;
				}

				nGPRRegCount += FPURegCount;
			}

			// If the combined GPR and FPU word count is odd, R_PRM is pushed as padding; two GPRs
			// plus three FPU registers make five, so R_PRM is added.
			if (m_nStackAlignment > 4 && (nGPRRegCount % 2) != 0)
			{
				toBeSavedRegisters.Add(R_PRM);
			}

			CallInfo ret = null;

			if (toBeSavedRegisters.Count > 0)
			{
				if (!(m_16Bit.CodePush(toBeSavedRegisters.ToArray())))
				{
					AppendInstruction(MakePush(toBeSavedRegisters.ToArray()), false);
				}
				RecordCodegenStack(toBeSavedRegisters.Count * 4);
				ret = new CallInfo();
				ret._regList = toBeSavedRegisters;
			}

			// The FPU registers are pushed after the GPRs, so FinishCall pops them first.
			if (FirstFPUReg != uint.MaxValue)
			{
				AppendInstruction(GetPushPopFPURegs(true, R_SP, FirstFPUReg, FPURegCount));
				if (ret == null)
					ret = new CallInfo();
				ret._uiFirstFPUReg = FirstFPUReg;
				ret._uiFPURegCount = FPURegCount;
			}
			return ret;
		}

		/// <summary>
		/// A null token means PrepareCall saved nothing.
		/// </summary>
		public void FinishCall(bool bExternal, object o)
		{
			if (o == null)
				return;

			CallInfo ci = o as CallInfo;
			if (ci._uiFirstFPUReg != uint.MaxValue)
			{
				AppendInstruction(GetPushPopFPURegs(false, R_SP, ci._uiFirstFPUReg, ci._uiFPURegCount));
			}
			
			if (ci._regList != null && ci._regList.Count > 0)
			{
				if (!(m_16Bit.CodePop(ci._regList.ToArray())))
				{
					AppendInstruction(MakePop(ci._regList.ToArray()), false);
				}
				RecordCodegenStack(-ci._regList.Count*4);
			}
		}

		/// <summary>
		/// Evaluates the call target into a register, sets its bit 0 and emits a 16-bit BLX; the Rm
		/// field sits at bits 3 to 6 of 0x4780.
		/// </summary>
		private void CodeCall(IExpression expCallTarget)
		{
			IRegister RegTarget = FrontEnd.Generate(expCallTarget);
			CodeOperatorConst(Operator.Or, TypeClass.DWORD, RegTarget, 1, ref RegTarget, false);
			uint Instruction = 0x4780;
			BitHelper.SetBits(ref Instruction, 3, 4, RegTarget.Num);
			AppendInstruction(new Instruction16((ushort)Instruction));
			m_globaldatainfo.Invalidate();

			FreeRegister(RegTarget);
		}

		public void CodeCall(IRegister RegAddressParam, bool bExternal)
		{
			CodeCall(RegAddressParam, bExternal, false);
		}

		/// <summary>
		/// For external calls, R_PRM is saved, R_SP is copied into it and every live register that
		/// is not callee-saved is stored around the BLX; the restores run in the reverse order.
		/// </summary>
		public void CodeCall(IRegister RegAddressParam, bool bExternal, bool bGenerateExceptionInfo)
		{
			uint FirstFPUReg = uint.MaxValue;
			uint LastFPUReg = uint.MaxValue;
			uint FPURegCount = 0;

			IRegister RegPointerTarget = RegAddressParam;
			IRegister RegPointerBackup = null;
			IRegister PRMPartner = null;

			if (bExternal)
			{
				uint nSave = 0;

				if (bVersionGreaterEqualV35100)
				{
					// On V35100 or later a live R_PRM is moved into a fresh register instead of
					// being pushed. Its partner is detached during the call and reattached
					// afterwards. If the call address was in R_PRM, the call goes through the
					// backup.
					if (R_PRM.Usage > 0)
					{
						RegPointerBackup = AllocateRegister(TypeClass.DWORD);

						if (bVersionGreaterEqualV35540 && R_PRM.PartnerReg != null)
						{
							PRMPartner = R_PRM.PartnerReg;
							R_PRM.PartnerReg = null;
						}

						CodeMove(R_PRM, RegPointerBackup);

						R_PRM.Free();
						if (RegAddressParam == R_PRM)
							RegPointerTarget = RegPointerBackup;
					}
				}
				else
				{
					// On older versions, an address held in R_PRM is copied to a new register;
					// otherwise a live R_PRM is pushed and counted in nSave for the alignment
					// check.
					if (RegAddressParam == R_PRM && bVersionGreaterEqualV34200)
					{
						RegPointerTarget = AllocateRegister(TypeClass.DWORD);
						CodeMove(RegAddressParam, RegPointerTarget);
					}
					else if (R_PRM.Usage > 0)
					{
						CodePush(R_PRM);
						RecordCodegenStack(4);
						nSave++;
					}
				}

				if (bVersionGreaterEqualV35600)
					R_PRM.Use();	// <PRM> must be "used" by stdcall() before <SP> is copied to it because of tail calls to <EXTRA> functions

				CodeMove(R_SP, R_PRM);

				if (bVersionGreaterEqualV35600)
					R_PRM.Free();

				System.Collections.ArrayList list = RegMan.GetRegisterList(RegisterType.GPR);
				_regList.Clear();
				foreach (IRegister reg in list)
				{
					// R_PRM is left out here because it now holds the copy of SP.
					if (reg != R_PRM && reg.Usage > 0 && !IsCalleeSavedRegister(reg))
					{
						_regList.Add(reg);
					}
				}

				if (!IsCalleeSavedRegister(R_FP))
				{
					_regList.Add(R_FP);
				}
				if (!IsCalleeSavedRegister(R_GP))
				{
					_regList.Add(R_GP);
				}
				if (!IsCalleeSavedRegister(R_BP))
				{
					_regList.Add(R_BP);
				}
				if (m_bInstancePointerUsed && !IsCalleeSavedRegister(R_IP))
				{
					_regList.Add(R_IP);
				}

				nSave += (uint)_regList.Count;

				if (bFPU(TypeClass.REAL) || bFPU(TypeClass.LREAL))
				{
					System.Collections.ArrayList fpuList = RegMan.GetRegisterList(RegisterType.FPUType);
					foreach (IRegister reg in fpuList)
					{
						if (reg.Usage > 0 && !IsCalleeSavedRegister(reg))
						{
							if (FirstFPUReg == uint.MaxValue)
								FirstFPUReg = reg.Num;
							LastFPUReg = reg.Num;
						}
					}

					// On V35120 or later the count is taken only when a used register was found;
					// the older path computes it without that check.
					if (bVersionGreaterEqualV35120)
					{
						if (FirstFPUReg != uint.MaxValue)
							FPURegCount = LastFPUReg - FirstFPUReg + 1;
					}
					else
						FPURegCount = LastFPUReg - FirstFPUReg + 1;

					if (FirstFPUReg > LastFPUReg)
					{
						FirstFPUReg = 0;
						LastFPUReg = 31;
						FPURegCount = 32;
					}

					nSave += FPURegCount;
				}

				if (m_nStackAlignment > 4 && (nSave % 2) != 0)
				{
					_regList.Add(R_PRM);
				}

				if (_regList.Count > 0)
				{
					if (!(m_16Bit.CodePush(_regList.ToArray())))
					{
						AppendInstruction(MakePush(_regList.ToArray()), false);
					}
					RecordCodegenStack(_regList.Count * 4);
				}

				if (FirstFPUReg != uint.MaxValue)
				{
					AppendInstruction(GetPushPopFPURegs(true, R_SP, FirstFPUReg, FPURegCount));
				}

				if (bGenerateExceptionInfo)
				{
					// Pushes the saved FP and then a marker word, and clears the scratch register.
					// V351400 and later use R_GP as the scratch, older versions use R_FP.
					if (bVersionGreaterEqualV351400)
					{
						CodePush(R_FP);
						CodeLoadConstant(CodegeneratorConstants.STACKMARKER32, TypeClass.DWORD, R_GP);
						CodePush(R_GP);
						RecordCodegenStack(8);
						CodeLoadConstant(0, TypeClass.DWORD, R_GP);
					}
					else
					{
						CodePush(R_FP);
						CodeLoadConstant(CodegeneratorConstants.STACKMARKER32, TypeClass.DWORD, R_FP);
						CodePush(R_FP);
						RecordCodegenStack(8);
						CodeLoadConstant(0, TypeClass.DWORD, R_FP);
					}
				}
			}

			// The OR that sets bit 0 is skipped once when _bDoDirectCall is set; the flag is
			// cleared immediately, so it covers only this call.
			if (!_bDoDirectCall)
			{
				CodeOperatorConst(Operator.Or, TypeClass.DWORD, RegPointerTarget, 1, ref RegPointerTarget, false);
			}

			_bDoDirectCall = false;

			uint uiNewInstruction = 0x4780;	// blx REG
			BitHelper.SetBits(ref uiNewInstruction, 3, 4, RegPointerTarget.Num);
			AppendInstruction(new Instruction16((ushort)uiNewInstruction));
			m_globaldatainfo.Invalidate();

			if (bExternal)
			{
				if (bGenerateExceptionInfo)
				{
					if (bVersionGreaterEqualV351400)
					{
						if (bVersionGreaterEqualV351600)
						{
							CodeStore(TypeClass.DWORD, R_SP, null, 0, R_FP, -1);
						}
						// The marker slot is popped into the scratch register first, then the next
						// pop restores the saved FP.
						CodePop(R_GP);
					}
					else
					{
						CodePop(R_FP);
					}
					CodePop(R_FP);
					RecordCodegenStack(-8);
				}

				if (FirstFPUReg != uint.MaxValue)
				{
					AppendInstruction(GetPushPopFPURegs(false, R_SP, FirstFPUReg, FPURegCount));
				}

				if (_regList.Count > 0)
				{
					if (!(m_16Bit.CodePop(_regList.ToArray())))
					{
						AppendInstruction(MakePop(_regList.ToArray()), false);
					}

					RecordCodegenStack(-_regList.Count*4);
				}

				// The backup goes back into R_PRM only if the address was not in R_PRM. R_PRM is
				// marked used again and its partner is reattached.
				if (bVersionGreaterEqualV35100)
				{
					if (RegPointerBackup != null)
					{
						R_PRM.Use();

						if (RegAddressParam != R_PRM)
							CodeMove(RegPointerBackup, R_PRM);

						if (PRMPartner != null)
							R_PRM.PartnerReg = PRMPartner;

						FreeRegister(RegPointerBackup);
					}
				}
				else
				{
					if (RegAddressParam == R_PRM && bVersionGreaterEqualV34200)
					{
						FreeRegister(RegPointerTarget);
					}
					else if (R_PRM.Usage > 0)
					{
						CodePop(R_PRM);
						RecordCodegenStack(-4);
					}
				}
			}
		}

		/// <summary>
		/// Moves between two registers of the same kind. A partner register on the source marks a
		/// 64-bit value, so an FPU move uses double precision and a GPR move also copies the
		/// partner. Mixed register kinds fail the assert.
		/// </summary>
		public void CodeMove(IRegister RegSource, IRegister RegDest)
		{
			if (RegDest == RegSource)
				return;

			if (RegSource.Type == RegisterType.FPUType && RegDest.Type == RegisterType.FPUType)
			{
				uint uiInstruction = 0xe0000000;		// vmov.f32 <Sd>, <Sm>; T1; no condition evaluation
				
				BitHelper.SetBits(ref uiInstruction, 24, 4, (uint)Condition.AL);
				SetPQRS(ref uiInstruction, 15);
				BitHelper.SetBit(ref uiInstruction, 7, false);	// Multiple Length and Vector Stride = 1
				BitHelper.SetBits(ref uiInstruction, 16, 4, 0);	// opc2
					
				if (RegSource.PartnerReg != null)
				{
					Assert(RegDest.PartnerReg != null, "Incompatible register type");
					SetPrecision(ref uiInstruction, TypeClass.LREAL);
					SetFPUReg(ref uiInstruction, RegDest, TypeClass.LREAL, FPURegister.Fd);
					SetFPUReg(ref uiInstruction, RegSource, TypeClass.LREAL, FPURegister.Fm);
				}
				else
				{
					SetPrecision(ref uiInstruction, TypeClass.REAL);
					SetFPUReg(ref uiInstruction, RegDest, TypeClass.REAL, FPURegister.Fd);
					SetFPUReg(ref uiInstruction, RegSource, TypeClass.REAL, FPURegister.Fm);
				}
				
				AppendInstruction(uiInstruction);
			}
			else if (RegSource.Type == RegisterType.GPR && RegDest.Type == RegisterType.GPR)
			{
				m_16Bit.CodeMove(RegSource, RegDest);
				if (RegSource.PartnerReg != null)
				{
					Assert(RegDest.PartnerReg != null, "Incompatible register type");
					m_16Bit.CodeMove(RegSource.PartnerReg, RegDest.PartnerReg);
				}
			}
			else
			{
				Assert(false, "Incompatible register type");
			}
		}

		private void CodeMoveFPR_to_GPR(IRegister RegFPU, IRegister RegGPR)
		{
			Assert(RegFPU.Type == RegisterType.FPUType && RegGPR.Type == RegisterType.GPR, "Incompatible register type");

			// Single-precision register n is half of double register n/2, with even n in the low
			// half and odd n in the high half; S5 is read from D2[1].
			if (RegFPU.Num % 2 == 0)
			{
				uint uiInstruction = 0xee100b10;		// vmov<c> <Rt>, <Dn[0]>
				BitHelper.SetBits(ref uiInstruction, 16, 4, RegFPU.Num / 2);
				BitHelper.SetBits(ref uiInstruction, 12, 4, RegGPR.Num);
				AppendInstruction(uiInstruction);
			}
			else
			{
				uint uiInstruction = 0xee300b10;		// vmov<c> <Rt>, <Dn[1]>
				BitHelper.SetBits(ref uiInstruction, 16, 4, RegFPU.Num / 2);
				BitHelper.SetBits(ref uiInstruction, 12, 4, RegGPR.Num);
				AppendInstruction(uiInstruction);
			}

			// For a value with a partner register, the partner is moved into the GPR's partner by
			// the same method.
			if (RegFPU.PartnerReg != null)
			{
				Assert(RegGPR.PartnerReg != null, "Invalid register usage");
				CodeMoveFPR_to_GPR(RegFPU.PartnerReg, RegGPR.PartnerReg);
			}
		}

	}
}
