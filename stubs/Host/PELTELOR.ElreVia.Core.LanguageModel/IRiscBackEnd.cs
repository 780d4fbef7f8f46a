// Stands in for the host framework's IRiscBackEnd.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd
	{
		IRegister AllocateRegister(TypeClass tc);
		void AppendComment(string stComment);
		void Assert(bool bAssert, string stError);
		bool CheckRegisterManager();
		void CodeAllocateStack(int nSize);
		void CodeCall(IRegister RegAddressParam, bool bExternal);
		void CodeCall(IRegister RegAddressParam, bool bExternal, bool bGenerateExceptionInfo);
		IRegister CodeConvert(IRegister RegSrc, TypeClass tcFrom, TypeClass tcTo, bool bImplicit);
		void CodeFreeStack(int nSize);
		void CodeIncrement(IRegister Reg, byte byCount);
		void CodeJump(IRegister RegCond, string stLabel, bool bJumpIfFalse);
		void CodeJump(string stLabel);
		bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg1, IRegister Reg2, string stLabel);
		bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel);
		bool CodeJump(Operator op, TypeClass tcOperands, IRegister Reg, long l, string stLabel, bool bInvalidateGlobalPointer);
		void CodeJumpTable(IRegister RegSwitch, IRiscJumpTable rjt);
		void CodeLoad(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale = 1);
		void CodeLoadAddress(IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDest, int nScale = 1);
		void CodeLoadConstant(long l, TypeClass tc, IRegister RegDest);
		void CodeLoadConstant(string st, TypeClass tc, IRegister RegDest);
		void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count);
		void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc);
		void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);
		void CodeMove(IRegister RegSource, IRegister RegDest);
		void CodeOperator(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest);
		bool CodeOperatorConst(Operator op, TypeClass tc, IRegister Reg1, long l, ref IRegister RegDest, bool bOp1IsConst = false);
		void CodeRegisterBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);
		void CodeStore(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrc, int nScale = 1);
		void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc);
		IRiscJumpTable CreateJumpTable(TypeClass tc, long lStart, long lEnd);
		void DefineBreakpoint(IExprement expr);
		string DefineLabel(string stLabel);
		string DefineLabel(string stLabel, bool bInvalidateGlobalPointer);
		IRegister FramePointer { get; }
		void FreeRegister(IRegister Reg);
		string[] FunctionsToLinkAlways { get; }
		ICompiledCode GenerateCode(ICompiledPOU cpou);
		void GeneratePOUEpilog(bool bSystemExit, int nStackSize);
		void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iArea, ICompiledPOU cpou);
		IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset);
		IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset);
		bool HasDirectAccess(TypeClass tc, Access access);
		void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope);
		IRegister InstancePointer { get; }
		bool MotorolaByteOrder { get; }
		bool NeedsExternalFunctionCall(IOperatorExpression op, TypeClass tcOperator, ref string stFunctionName, ref TypeClass tcWithType);
		bool NeedsExternalFunctionCall(IConversionExpression conv, ref string stFunctionName, ref TypeClass tcWithType);
		IRiscOptions Options { get; }
		int ParameterDisplacement { get; }
		void Setup(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings);
		int StackDisplacement { get; }
		IRegister StackPointer { get; }
	}
}
