using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.ObjectStore;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.CodeCortexM3
{
	#region #*** CodeARM ***#

	[TypeGuid("{66F31C7B-3DF3-4493-9C8C-546FC2F5FBF6}")]
	public partial class CodeCortexM3 : IRiscBackEnd13, IRiscBackEndDirectCall, ICodeRelocater2, IRiscBackEndExceptionInfo, ICPPCompatibleBackEnd, IRiscBackEndMisalignedAccess, IAtomicLoadStore64BackEnd, ITryCatchBackEnd
	{
		// Register Set Ausstatttung und Verwendung
		private IRegister R_GP;  // Global Pointer
		private IRegister R_PRM { get { return RegMan.GetRegister(0, RegisterType.Normal); } }  // Return ( Parameter) Register
		private IRegister R_IP;  // Instance Pointer
		private IRegister R_FP;  //  FramePointer
		private IRegister R_BP;  // Base Pointer   A4

		private IRegister R_SP;  // Stack Pointer
		private IRegister R_LR;  // Link Register  must store return address in R_LR before call of code block if calling return backend methods
		private IRegister R_PC;  // PC
		private IRegister R_TEMP { get { return RegMan.GetRegister(12, RegisterType.Normal); } }  // will be destroyed   

		private IRiscFrontEnd2 m_frontend;
		private ICodeAdapter4 m_adapter;
		private IScope m_scope;
		private IRiscCompiledCode2 m_code;
		private List<IRegisterManager2> m_regmanListUnused = new List<IRegisterManager2>();
		private FPUType _FPUType;
		private bool m_bInstancePointerUsed;
		private ConstantTable _constantTableOld = new ConstantTable();
		private ConstantTable _constantTableNew = new ConstantTable();
		public Code16Bit m_16Bit;
		private int m_nCodegenStack;
		private int m_nMaxCodegenStack;
		private bool _bDoDirectCall;
		private bool _bDIV;
		private int m_nCPPCompatibleStack;
		private bool m_bCPPCompatible;
		private ISignature m_Signature;
		private bool _bAtomicReadWrite64;
		private bool _bLoadStoreRegisterExclusive;

		private IRiscFrontEnd2 FrontEnd
		{
			get { return m_frontend; }
		}

		public ICodeAdapter4 Adapter
		{
			get { return m_adapter; }
		}

		private IRiscCompiledCode4 Code4
		{
			get { return m_code as IRiscCompiledCode4; }
		}

		private IRiscCompiledCode5 Code5
		{
			get { return m_code as IRiscCompiledCode5; }
		}

		public IRegisterManager2 RegMan { get { return m_regmanList[m_regmanList.Count - 1]; } }
		private bool Clang { get; set; } = true;
		public bool UnalignedMemoryAccess { get; set; }
		private bool UnalignedMemoryAccessPossible(TypeClass tc) => UnalignedMemoryAccess && !Adapter.IsReal(tc);

		public bool bVersionGreaterEqualV34120
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 20);
			}
		}
		public bool bVersionGreaterEqualV34200
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 2, 0);
			}
		}
		public bool bVersionGreaterEqualV34570
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 5, 70);
			}
		}
		public bool bVersionGreaterEqualV35000
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0);
			}
		}
		public bool bVersionGreaterEqualV35100
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0);
			}
		}
		public bool bVersionGreaterEqualV35120
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 20);
			}
		}
		public bool bVersionGreaterEqualV35200
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0);
			}
		}
		public bool bVersionGreaterEqualV35400
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
			}
		}
		public bool bVersionGreaterEqualV35540
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 40);
			}
		}
		public bool bVersionGreaterEqualV35600
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 6, 0);
			}
		}
		public bool bVersionGreaterEqualV35700
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
			}
		}
		public bool bVersionGreaterEqualV35800
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
			}
		}
		public bool bVersionGreaterEqualV351000
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0);
			}
		}
		public bool bVersionGreaterEqualV351060
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 60);
			}
		}
		public bool bVersionGreaterEqualV351100
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);
			}
		}
		public bool bVersionGreaterEqualV351120
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 20);
			}
		}
		public bool bVersionGreaterEqualV351200
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0);
			}
		}
		public bool bVersionGreaterEqualV351210
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 10);
			}
		}
		public bool bVersionGreaterEqualV351300
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 13, 0);
			}
		}
		public bool bVersionGreaterEqualV351400
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 14, 0);
			}
		}
		public bool bVersionGreaterEqualV351500
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 15, 0);
			}
		}
		public bool bVersionGreaterEqualV351600
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 16, 0);
			}
		}
		public bool bVersionGreaterEqualV351700
		{
			get
			{
				return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 17, 0);
			}
		}

		public void Setup(
			PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings)
		{
			// With null settings, all options keep their previous values.
			if (targetSettings == null)
			{
				return;
			}

			m_Options.MotorolaByteOrder = LocalTargetSettings.MotorolaByteOrder.GetBoolValue(targetSettings);
			_bLoadStoreRegisterExclusive= LocalTargetSettings.LoadStoreRegisterExclusive.GetBoolValue(targetSettings);

			// now it is possible to use double all values type are casted to double == REAL
			if (LocalTargetSettings.FloatingPointUnit.GetBoolValue(targetSettings))
			{
				_FPUType = FPUType.Double;
			}

			// Single precision can only narrow an FPU that is already enabled. An empty or missing
			// precision string keeps double.
			if (_FPUType == FPUType.Double && bVersionGreaterEqualV35400)
			{
				string stFloatingPointPrecision = LocalTargetSettings.FloatingPointPrecision.GetStringValue(targetSettings);
				if (stFloatingPointPrecision != null && stFloatingPointPrecision != string.Empty)
				{
					if (stFloatingPointPrecision == "single")
					{
						_FPUType = FPUType.Single;
					}
				}
			}
			
			m_nStackAlignment = LocalTargetSettings.StackAlignment.GetIntValue(targetSettings);

			if (bVersionGreaterEqualV35200)
			{
				string stReservedRegisters = LocalTargetSettings.ReservedRegisters.GetStringValue(targetSettings);
				// Entries that fail to parse stay 0 in RegArray, so a malformed list ends up
				// marking R0 as reserved.
				if (stReservedRegisters != string.Empty)
				{
					string[] stRegisters = stReservedRegisters.Split(',');
					uint[] RegArray = new uint[stRegisters.Length];
					for (int i = 0; i<stRegisters.Length; i++)
					{
						try
						{
							RegArray[i] = uint.Parse(stRegisters[i]);
						}
						catch { }
					}
					m_Options.ReservedRegisters = RegArray;
				}
			}

			_bDIV = false;
			if (bVersionGreaterEqualV35700)
			{
				_bDIV = LocalTargetSettings.GenerateDIV.GetBoolValue(targetSettings);
			}

			if (bVersionGreaterEqualV351200)
			{
				_bAtomicReadWrite64 = LocalTargetSettings.AtomicReadWrite64.GetBoolValue(targetSettings);
			}

			if (bVersionGreaterEqualV351700)
			{
				UnalignedMemoryAccess = LocalTargetSettings.UnalignedMemoryAccess.GetBoolValue(targetSettings);
			}

			Clang = APEnvironment.CodeCortexM3TargetSettings.Clang.GetBoolValue(targetSettings);
		}

		public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope)
		{
			m_frontend = frontend as IRiscFrontEnd2;
			m_adapter = adapter as ICodeAdapter4;
			m_scope = scope;
			// Starts with a single register manager; RegMan always refers to the last one in the
			// list.
			m_regmanList.Clear();
			m_regmanList.Add(CreateRegisterManager());

			// create special registers
			m_16Bit = new Code16Bit(this);
			// These fixed registers are created but never added to the allocation pool, so the
			// allocator cannot hand them out.
			R_GP = RegMan.CreateRegister(6, RegisterType.Normal);
			R_FP = RegMan.CreateRegister(7, RegisterType.Normal);

			R_IP = RegMan.CreateRegister(9, RegisterType.Normal);
			R_BP = RegMan.CreateRegister(11, RegisterType.Normal);

			R_SP = RegMan.CreateRegister(13, RegisterType.Normal);
			R_LR = RegMan.CreateRegister(14, RegisterType.Normal);

			R_PC = RegMan.CreateRegister(15, RegisterType.Normal);
		}

		private IRegisterManager2 CreateRegisterManager()
		{
			IRegisterManager2 RegMan = FrontEnd.CreateDefaultRegisterManager() as IRegisterManager2;
			RegMan.AddRegister(RegMan.CreateRegister(4, RegisterType.Normal)); // R4
			RegMan.AddRegister(RegMan.CreateRegister(5, RegisterType.Normal)); // R5
			
			RegMan.AddRegister(RegMan.CreateRegister(1, RegisterType.Normal));  // R1  Register Tripel that will be extended in future
			RegMan.AddRegister(RegMan.CreateRegister(2, RegisterType.Normal));  // R2  ( R1/R2 Register Pair. R1 low, R2 high )
			RegMan.AddRegister(RegMan.CreateRegister(3, RegisterType.Normal));  // R3                 
			RegMan.AddRegister(RegMan.CreateRegister(8, RegisterType.Normal));  // R8  will be set to 0 if VAR_INPUT RETAIN! variable is the last parameter
			RegMan.AddRegister(RegMan.CreateRegister(10, RegisterType.Normal)); // R10
			RegMan.AddRegister(RegMan.CreateRegister(12, RegisterType.Normal)); // R12 (will be destroyed)

			// R0 must be last in normal registers because it may be a internal register 
			// for the pointer to a registered address in the loadtime data section
			RegMan.AddRegister(RegMan.CreateRegister(0, RegisterType.Normal));  // R0

			// remove reserved registers
			// For Version 3.4 and higher you can set the R10 register ( A7 ) to be reserved.
			ArrayList reglist = RegMan.GetRegisterList(RegisterType.Normal);
			// Iterates from the end so that removing a reserved register from the list does not
			// shift entries not yet checked.
			for (int i = reglist.Count - 1; i >= 0 ; i--)
			{
				IRegister Reg = reglist[i] as IRegister;
				if (m_Options.IsReservedRegister(Reg.Num))
				{
					reglist.Remove(Reg);
				}
			}

			// Float registers are added only when a floating-point unit was enabled in Setup;
			// without it, REAL values stay in normal registers.
			if (_FPUType != default(FPUType))
			{
				// Float registers 16 to 31 are added before 0 to 15, so the allocator tends to
				// take the upper bank first and leaves 0 to 15 for the 4-adic mode and for
				// parameters.
				for (uint i = 16; i < 32; i++)
				{
					IRegister FPUReg = RegMan.CreateRegister(i, RegisterType.Float);
					RegMan.AddRegister(FPUReg);
				}

				// 4-adic mode
				for (uint i = 0; i < 16; i++)
				{
					IRegister FPUReg = RegMan.CreateRegister(i, RegisterType.Float);
					RegMan.AddRegister(FPUReg);
				}

			}

			return RegMan;
		}

		private IRegisterManager2 CreateFPUParameterRegisterManager()
		{
			IRegisterManager2 RegMan = FrontEnd.CreateDefaultRegisterManager() as IRegisterManager2;
			// Only float registers 0 to 15 are added; no normal registers are created here.
			for (uint i = 0; i < 16; i++)
			{
				IRegister FPUReg = RegMan.CreateRegister(i, RegisterType.Float);
				RegMan.AddRegister(FPUReg);
			}
			return RegMan;
		}

		private IRegisterManager2 CreateMinimalRegisterManager(params uint[] regNumbers)
		{
			IRegisterManager2 registerManager = FrontEnd.CreateDefaultRegisterManager() as IRegisterManager2;
			foreach (uint regNumber in regNumbers)
			{
				registerManager.AddRegister(registerManager.CreateRegister(regNumber, RegisterType.Normal));
			}
			return registerManager;
		}


		public IRiscOptions Options { get { return m_Options; } }

		/// <summary>
		/// if one of those libraries is used:
		/// - Library "SysLibCpu" No "SysCpuDebugHandler" will be available!
		/// - Library "SysLibCpuCC1" No "SysCpuDebugHandler" will be available!
		/// then no function SysCpuDebugHandler will be linked into the final PLC program. 
		/// Because it is a weak function it will also not be used for final linking.
		/// Solution: this Adapter Interface will ensure a linking
		/// with the SysCpuDebugHandler from the RuntimeSystem 
		/// So after BuildRuntimeSystem for allways having a exception handler implementation
		/// we might also have to check nm RuntimeSystem.o for T SysCpuDebugHandler
		/// </summary>
		public string[] FunctionsToLinkAlways
		{
			get
			{
				if (bVersionGreaterEqualV35000)
				{
					return new string[] { "SysCpuDebugHandler" };
				}
				return new String[0];
			}
		}

		/// <summary>
		/// defines the offset to 16 Byte stack frame in word accesses to it
		/// The ElreVia stack starts at a lower address than FP. So addresses of FP+x have to be corrected by +StackDisplacement.
		/// For example: if the frame pointer is 0x2000 and stack grows from 0x1FF8 down ==> First Element to push is at 0x1FF8, second element at 0x1FF4, third at 0x1FF0 and fourth at 0x1FEC.
		/// </summary>
		public int StackDisplacement { get { return 8; } }

		public int ParameterDisplacement { get { return 0; } }
		public bool MotorolaByteOrder { get { return m_Options.MotorolaByteOrder; } }

		public void DefineBreakpoint(IExprement expr)
		{
			m_code.DefineBreakpoint(expr);
			// The global pointer state is attached to the breakpoint so the GP register can be
			// restored after the breakpoint replaces the code. The offset stays 0 when no area is
			// loaded (area below 0).
			if (Code4 != null)
			{
				IBreakpoint2 Breakpoint = Code4.PendingBreakpoint as IBreakpoint2;

				// store global register informations to update the PC register after Breakpoint replacement
				Breakpoint.AreaGPRegister = m_globaldatainfo.CurrentLoadedArea;
				Breakpoint.OffsetGPRegister = 0;
				if (m_globaldatainfo.CurrentLoadedArea >= 0)
				{
					Breakpoint.OffsetGPRegister = m_globaldatainfo.CurrentLoadedAddress;
				}
			}
		}

		public void DefineBeforeCallBreakpoint(ICallExpression call)
		{
			if(Code5 != null)
			{
				Code5.DefineBeforeCallBreakpoint(call);
			}
		}

		public void AppendComment(string stComment)
		{
			m_code.AppendEntry(new StringEntry(StringEntryType.Comment, ";" + stComment));
		}

		public void AppendError(string stError)
		{
			m_code.AppendEntry(new StringEntry(StringEntryType.Error, stError));
		}

		public void Assert(bool bAssert, string stError)
		{
			if (!bAssert)
			{
				// try to add some error message
				if (!Adapter.AddError("Internal Error (CortexM3): " + stError))
				{
					m_code.AppendEntry(new StringEntry(StringEntryType.Error, "Internal Error (Cortex-M3): " + stError));
				}
			}
		}

		private void FreeRegisterOrPair(IRegister reg)
		{
			reg.Free();
			if (reg.PartnerReg != null)
			{
				reg.PartnerReg.Free();
			}
		}

		private void UseRegisterOrPair(IRegister reg)
		{
			reg.Use();
			if (reg.PartnerReg != null)
			{
				reg.PartnerReg.Use();
			}
		}

		private bool IsSuitableRegister(IRegister Reg, TypeClass tc)
		{
			// Aggregate types ought to have less register requirements
			if (Adapter.IsLType(tc))  // LINT .  But maybe this is uneccessary.
				return false;

			// check register type
			RegisterType regtype = RegisterType.Normal;
			// REAL types use float registers only when the FPU handles that width; otherwise they
			// go in normal registers.
			if (Adapter.IsReal(tc) && bFPU(tc))
			{
				regtype = RegisterType.Float;
			}
			if (regtype != Reg.Type)
				return false;

			return true;
		}

		public IRegister AllocateRegister(TypeClass tc)
		{
			IRegister Reg = NextRegister;
			// check if register is suitable after applying all restriction rules

			if (Reg != null && IsSuitableRegister(Reg, tc) && Reg.Usage == 0)
			{
				// allocate it and return it
				Reg.Use();
				// Single registers from this path must not carry a partner; a leftover pairing
				// would make FreeRegisterOrPair free a second register.
				Assert(Reg.PartnerReg == null, "Invalid register usage");
				return Reg;
			}

			//allocate real value
			if (tc == TypeClass.REAL && bFPU(tc))
			{
				return RegMan.AllocateRegister(RegisterType.Float);
			}
			if (tc == TypeClass.LREAL && bFPU(tc))
			{	
				return RegMan.AllocateRegisterPair(RegisterType.Float, true);
			}

			// allocate aggregate variables

			if (Adapter.IsLType(tc))
			{
				IRegister Reg1 = RegMan.AllocateRegister(RegisterType.Normal);
				IRegister Reg2 = RegMan.AllocateRegister(RegisterType.Normal);

				// the pointer to the aggregate type is taken from the low part of this pair.
				// depending on endianess we must select the high part 
				// to be the register with the higher register number

				if (MotorolaByteOrder)
				{
					if (Reg1.Num > Reg2.Num)
					{
						Reg1.PartnerReg = Reg2;
						return Reg1;
					}
					Reg2.PartnerReg = Reg1;
					return Reg2;
				}
				else
				{
					if (Reg1.Num > Reg2.Num)
					{
						Reg2.PartnerReg = Reg1;
						return Reg2;
					}
					Reg1.PartnerReg = Reg2;
					return Reg1;
				}
			}

			// allocate a single base integer register 
			return RegMan.AllocateRegister(RegisterType.Normal);
		}

		public void FreeRegister(IRegister Reg)
		{
			RegMan.FreeRegister(Reg);
		}

		public bool CheckRegisterManager()
		{
			if (!RegMan.CheckState())
			{
				Assert(false, "Register not freed");
				return false;
			}
			return true;
		}

		public IRegister InstancePointer
		{
			get
			{
				// Reading this property marks the instance pointer as used, so a read just for
				// inspection has that side effect too.
				m_bInstancePointerUsed = true;
				return R_IP;
			}
		}
		public IRegister StackPointer { get { return R_SP; } }
		public IRegister FramePointer { get { return R_FP; } }

		public IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset)
		{
			// This overload never provides a pointer; it always returns null with offset -1.
			nOffset = -1;
			return null;
		}

		public static bool FitsInGlobalOffset(int nOffset)
		{
			// Accepts offsets that fit either the 12-bit unsigned or the 8-bit form.
			if (FitsInOffset12U(nOffset) || FitsInOffset8(nOffset))
			{
				return true;
			}
			return false;
		}

		public IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset)
		{
			// check old loaded address
			if (m_globaldatainfo.IsAreaValid(iArea))
			{
				// load address with old loaded address 
				int nOffsetNew = nAddress - m_globaldatainfo.CurrentLoadedAddress;

				// check for valid offset value at address
				if (Adapter.IsReal(tc) && bFPU(tc))
				{
					// FPU loads need a word-aligned offset within PC offset range, so the integer
					// range check does not apply to them.
					if ((nOffsetNew % 4 == 0) && (FitsInPCOffset(nOffsetNew, true)))
					{
						// yes there is a valid address
						nOffset = nOffsetNew;
						return R_GP;  // only the pointer that was given in IRiscCompiledCodeSegment constructor is valid!
					}
				}
				else
				{
					// For non-FPU access the offset must fit the 12-bit unsigned or the 8-bit
					// form.
					if (FitsInGlobalOffset(nOffsetNew))
					{
						// yes there is a valid address
						nOffset = nOffsetNew;
						return R_GP;  // only the pointer that was given in IRiscCompiledCodeSegment constructor is valid!
					}
				}
			}

			// Reached when the area is not loaded or the offset is out of range. Code4 is
			// dereferenced without a null check, so this path needs IRiscCompiledCode4. The
			// pending breakpoint's GP data is cleared because R_GP is about to be reloaded.
			IBreakpoint2 Breakpoint = Code4.PendingBreakpoint as IBreakpoint2;
			if (Breakpoint != null)
			{
				Breakpoint.AreaGPRegister = -1;
				Breakpoint.OffsetGPRegister = 0;
			}

			nOffset = 0;
			// get address of code line
			int absAddress = (int)Align((uint)nAddress,4);
			nOffset = nAddress - absAddress;
			// load it with code
			ConstantTableEntry Constant = CodeLoadAddressConstant((uint)absAddress, R_GP, iArea, -1, ref nOffset);
			// The reload must not leave a breakpoint pending, or the GP data just cleared would be
			// attached to it.
			Assert(Code4.PendingBreakpoint == null, "Invalid breakpoint data");

			// correct loaded address 
			m_globaldatainfo.SetCurrent((int)Constant.Constant, iArea);

			return R_GP;
		}

		public IRegister GetGlobalDataPointer(
			TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned)
		{
			bMisaligned = false;
			// Below this compiler version, bMisaligned always stays false.
			if (bVersionGreaterEqualV351000)
			{
				switch (Adapter.GetTypeSize(tc))
				{
					case 1:
						bMisaligned = false;
						break;
					case 2:
						bMisaligned = nAddress % 2 != 0;
						break;
					// A 3-byte size is never reported as misaligned.
					case 3:
						break;
					case 4:
						bMisaligned = nAddress % 4 != 0;
						break;
					case 8:
						// FPU LREAL needs 8-byte alignment; other 8-byte values only need 4. For
						// example, 0x1004 is misaligned for FPU LREAL but not for LINT.
						if (tc == TypeClass.LREAL && bFPU(tc))
						{
							bMisaligned = nAddress % 8 != 0;
						}
						else
						{
							bMisaligned = nAddress % 4 != 0;
						}
						break;
				}
			}
			return GetGlobalDataPointer(tc, nAddress, iArea, out nOffset);
		}
	}
	#endregion

}
