/*
 * Generates PowerPC machine code for one compiled unit (POU) at a time, with separate VLE and EABI
 * variants. Setup turns target settings into m_Options, and Initialize builds the register
 * manager: it fixes the special registers and fills the pool the allocator may hand out.
 * GeneratePOUProlog resets the per-POU state, creates a fresh code object and appends an empty
 * prolog entry, then chooses the retain areas reached through R_GP1 and R_GP2. The unit's body is
 * then emitted. GeneratePOUEpilog runs last: once register use and frame size are known, it goes
 * back to fill the prolog entry, then appends the restore sequence, the return and the constant
 * table. Many steps depend on the compiler-version properties.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CodePPC
{
    [TypeGuid("{F21EA3A3-23D3-4d1b-B90B-A65960403063}")]
    public partial class PPC :
        IRiscBackEnd12,
        IRiscBackEnd11,
        IRiscBackEnd10,
        IRiscBackEnd9,
        IRiscBackEnd8,
        IRiscBackEnd7,
        IRiscBackEnd6,
        IRiscBackEnd5,
        IRiscBackEnd4,
        IRiscBackEnd3,
        IRiscBackEnd2,
        IRiscBackEnd,
        ICodeRelocater,
        IRiscBackEndDisassembler,
        IRiscBackEndExceptionInfo
    {
        #region Special Register

        /// <summary>
        /// Scratch register r0. It is created but never added to the allocatable pool. The epilog
        /// uses it to hold the link register and frame sizes too large for an immediate.
        /// </summary>
        private IRegister R_HELP;
        /// <summary>
        /// r12 is used as a second scratch register only when EABIStackFrame is set; otherwise r12
        /// goes into the allocatable pool instead.
        /// </summary>
        private IRegister R_HELP2;
        /// <summary>
        /// Stack pointer r1. The non-EABI epilog lowers it by the final frame size and raises it
        /// again by frame size plus 8 before returning.
        /// </summary>
        private IRegister R_SP;
        /// <summary>
        /// Frame pointer: r14 normally, r29 when r14 is a reserved register. The frame header saved
        /// by the epilog is read through it: the caller's frame pointer at offset 0 and the link
        /// register at offset 4.
        /// </summary>
        private IRegister R_FP;
        /// <summary>
        /// Created together with R_GP1 and R_GP2 from registers 26–28 or 15–17, depending on the
        /// compiler version. Initialize asserts that each of them is callee-saved.
        /// </summary>
        private IRegister R_GP_FLOATING;
        /// <summary>
        /// Instance pointer, which Initialize asserts is r30. Its number is also the default upper
        /// limit for the non-EABI store-multiple in the epilog.
        /// </summary>
        private IRegister R_IP;
        /// <summary>
        /// Holds the start address of area AreaGP1, which a system entry loads at the very start of
        /// the prolog.
        /// </summary>
        private IRegister R_GP1;
        /// <summary>
        /// Holds the start address of area AreaGP2, which is loaded only when a second retain area
        /// was chosen.
        /// </summary>
        private IRegister R_GP2;
        /// <summary>
        /// Pointer to the constant table. Initialize asserts that it is r31.
        /// </summary>
        private IRegister R_CONSTANTTABLE;
        /// <summary>
        /// r3. It is not in the allocatable pool. The prolog uses it briefly to load the debug
        /// handler address into the count register.
        /// </summary>
        private IRegister R_PARAM; //Is only used if BP-Register will be used! -> GPR

        #endregion

        #region Constants

        /// <summary>
        /// Standard 32-bit PowerPC no-op encoding (ori 0,0,0).
        /// </summary>
        const int PPC_NOP = unchecked((int)0x60000000);
        /// <summary>
        /// 16-bit VLE counterpart of PPC_NOP.
        /// </summary>
        const UInt16 VLE_NOP = 0x4400;

        /// <summary>
        /// Special-purpose register numbers for the link register (8) and the count register (9).
        /// </summary>
        const int PPC_LRSPR = 0x0008;	// SPR to select address to branch to |
        const int PPC_CTRSPR = 0x0009;	// SPR to select address to branch to |
        /// <summary>
        /// BO field value 20, meaning an unconditional branch.
        /// </summary>
        const int PPC_BCALWAYS = 0x14;

        /// <summary>
        /// Standard 32-bit PowerPC blr encoding. The epilog appends it as the final instruction
        /// before the constant table.
        /// </summary>
        const int PPC_RET = unchecked((int)0x4E800020);
        /// <summary>
        /// 16-bit VLE return encoding.
        /// </summary>
        const UInt16 VLE_RET = 0x0004;

        #endregion

        /// <summary>
        /// Set only by the three-argument Initialize; FrontEnd returns it unchanged.
        /// </summary>
        private IRiscFrontEnd m_frontend;
        private ICodeAdapter m_adapter;
        private IScope m_scope;
        /// <summary>
        /// Replaced for each POU by GeneratePOUProlog, so the code of one unit never carries over
        /// into the next.
        /// </summary>
        private IRiscCompiledCode2 m_code;
        /// <summary>
        /// The epilog points this first at the prolog entry and then at a nested entry while it
        /// emits the frame setup. It sets it back to null before it emits the restore sequence.
        /// </summary>
        private MultipleInstructionEntry m_CurrentInstructionEntry;
        private IRegisterManager m_RegMan;
        /// <summary>
        /// Recreated for each POU. It is attached after the final return instruction by
        /// AddConstantTable.
        /// </summary>
        private ConstantTable m_constantTable;
        protected bool m_bVLE;
        /// <summary>
        /// Starts each POU at nStackSize. The non-EABI epilog adds the register save sizes and
        /// alignment padding to it. The difference from nStackSize is reported as
        /// CodeGeneratorStackSize.
        /// </summary>
        private int m_nMaxStackFrame;
        /// <summary>
        /// Set to true by Setup when the ExternalLinkage list contains DIV. Setup never resets it
        /// to false.
        /// </summary>
        private bool m_bDIVExternal;
        /// <summary>
        /// Set to true by Setup when the ExternalLinkage list contains FDIV.
        /// </summary>
        private bool m_bFDIVExternal;
        private bool m_bInstancePointerUsed;
        /// <summary>
        /// Reset to 0 per POU. The epilog asserts that it is 0 again, so any nesting the body opens
        /// must also be closed.
        /// </summary>
        private int m_nNestingDepth;
        private int m_nMaxCalleeSize;
        /// <summary>
        /// The first entry of m_code. It stays empty until the epilog fills it, because the
        /// registers to save and the frame size are only known after the body is generated.
        /// </summary>
        private MultipleInstructionEntry m_InstrPouProlog;

        IRiscFrontEnd FrontEnd
        {
            get { return m_frontend; }
        }

        public ICodeAdapter Adapter
        {
            get { return m_adapter; }
        }

        /// <summary>
        /// Null when the current code object does not implement IRiscCompiledCode4.
        /// </summary>
        IRiscCompiledCode4 Code4
        {
            get
            {
                return m_code as IRiscCompiledCode4;
            }
        }

        /// <summary>
        /// Null when the current code object does not implement IRiscCompiledCode5.
        /// </summary>
        IRiscCompiledCode5 Code5
        {
            get
            {
                return m_code as IRiscCompiledCode5;
            }
        }

        bool SAPU
        {
            get { return m_Options.SingleAPU; }
        }

        bool DAPU
        {
            get { return m_Options.DoubleAPU; }
        }

        /// <summary>
        /// True if the single-precision APU, the double-precision APU or the vector unit is
        /// enabled.
        /// </summary>
        bool AnyAPU
        {
            get { return SAPU || DAPU || m_Options.VectorUnit; }
        }

        //VLE
        public bool VLE
        {
            get
            {
                return m_bVLE;
            }
        }

        public bool bVersionGreaterEqualV3212
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 2);
            }
        }

        public bool bVersionGreaterEqualV33100
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0);
            }
        }

        public bool bVersionGreaterEqualV34000
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0);
            }
        }

        public bool bVersionGreaterEqualV34120
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 1, 0x14);
            }
        }

        public bool bVersionGreaterEqualV34300
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0);
            }
        }

        public bool bVersionGreaterEqualV34310
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 3, 0xA);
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

        public bool bVersionGreaterEqualV35400
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 4, 0);
            }
        }

        public bool bVersionGreaterEqualV35500
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 5, 0);
            }
        }

        public bool bVersionGreaterEqualV35700
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0);
            }
        }

        public bool bVersionGreaterEqualV35710
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 10);
            }
        }

        public bool bVersionGreaterEqualV35800
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0);
            }
        }

        public bool bVersionGreaterEqualV35810
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 10);
            }
        }

        public bool bVersionGreaterEqualV35900
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 0);
            }
        }

        public bool bVersionGreaterEqualV35960
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 9, 60);
            }
        }

        public bool bVersionGreaterEqualV351000
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0);
            }
        }

        public bool bVersionGreaterEqualV351010
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 10);
            }
        }
        public bool bVersionGreaterEqualV351020
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 20);
            }
        }
        public bool bVersionGreaterEqualV351200
        {
            get
            {
                return APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 12, 0);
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

        public bool EABIStackFrame
        {
            get { return m_Options.EABIStackFrame; }
        }

        /// <summary>
        /// Copies target settings into m_Options. A null settings object leaves every option
        /// unchanged. The floating-point units are ranked: a 64-bit FPU clears all APU and vector
        /// flags, and otherwise the double-precision APU takes priority over the single-precision
        /// APU, which takes priority over the vector unit.
        /// </summary>
        public virtual void Setup(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings)
        {
            if (targetSettings != null)
            {
                m_Options.MotorolaByteOrder = CodePPC.LocalTargetSettings.MotorolaByteOrder.GetBoolValue(targetSettings);
                m_Options.FPU64 = CodePPC.LocalTargetSettings.FloatingPointUnit.GetBoolValue(targetSettings);
                m_Options.DoubleAPU = CodePPC.LocalTargetSettings.DoublePrecisionFloatingPointAPU.GetBoolValue(targetSettings);

                // SingleAPU and VectorUnit are switched off, if Double Precision APU is selected
                if (!m_Options.DoubleAPU)
                {
                    m_Options.SingleAPU = CodePPC.LocalTargetSettings.SinglePrecisionFloatingPointAPU.GetBoolValue(targetSettings);

                    // VectorUnit is switched off, if Signle Precision APU is selected
                    if (!m_Options.SingleAPU)
                    {
                        m_Options.VectorUnit = CodePPC.LocalTargetSettings.VectorUnit.GetBoolValue(targetSettings);
                    }
                }

                // FPU32 is read only without a 64-bit FPU. If either FPU is present, the three APU
                // flags are cleared afterwards, whatever was read above.
                if (!m_Options.FPU64)
                {
                    m_Options.FPU32 = CodePPC.LocalTargetSettings.EmbeddedFloatingPointUnit.GetBoolValue(targetSettings);
                }
                if (m_Options.FPU64 || m_Options.FPU32)
                {
                    m_Options.VectorUnit = false;
                    m_Options.DoubleAPU = false;
                    m_Options.SingleAPU = false;
                }
                m_Options.MisalignedAccess = CodePPC.LocalTargetSettings.MisalignedAccess.GetBoolValue(targetSettings);
                m_Options.GenerateRealToIntegerNative = false;
                if (bVersionGreaterEqualV35900)
                {
                    if (m_Options.FPU64 && m_Options.MotorolaByteOrder) 
                    {
                        m_Options.GenerateRealToIntegerNative = CodePPC.LocalTargetSettings.GenerateRealToIntegerNative.GetBoolValue(targetSettings);
                    }
                }

                // A comma-separated list of register numbers. int.Parse accepts surrounding
                // spaces, and an entry that fails to parse stays 0. For example, "13, 14,x" gives
                // [13, 14, 0]. An empty string keeps the previous ReservedRegisters.
                string reservedRegs = CodePPC.LocalTargetSettings.ReservedRegisters.GetStringValue(targetSettings);
                if (reservedRegs != string.Empty)
                {
                    string[] st = reservedRegs.Split(',');
                    int[] regs = new int[st.Length];
                    for (int i = 0; i < st.Length; i++)
                    {
                        try
                        {
                            regs[i] = int.Parse(st[i]);
                        }
                        catch { }
                    }
                    m_Options.ReservedRegisters = regs;
                }
                // Tokens are trimmed and upper-cased before comparison, so " div,Fdiv" sets both
                // flags. Unknown tokens are ignored.
                string extLinkage = CodePPC.LocalTargetSettings.ExternalLinkage.GetStringValue(targetSettings);
                if (extLinkage != string.Empty)
                {
                    string[] st = extLinkage.Split(',');
                    foreach (string sd in st)
                    {
                        string s = sd.Trim().ToUpperInvariant();
                        if (s == "DIV")
                        {
                            m_bDIVExternal = true;
                        }
                        if (s == "FDIV")
                        {
                            m_bFDIVExternal = true;
                        }
                    }
                }
                m_Options.EABIStackFrame = CodePPC.LocalTargetSettings.EABIStackFrame.GetBoolValue(targetSettings);
                m_Options.UseBPRegister = CodePPC.LocalTargetSettings.UseBreakpointRegister.GetBoolValue(targetSettings);
                m_Options.SupportMultiCore = CodePPC.LocalTargetSettings.SupportMulticore.GetBoolValue(targetSettings);
            }
        }

        /// <summary>
        /// Does nothing; all register setup happens in the three-argument overload.
        /// </summary>
        public void Initialize(bool firstCall)
        {
        }

        /// <summary>
        /// Stores the front end, adapter and scope, then builds the register manager. The VLE path
        /// returns right after its own setup. Registers are added from high numbers to low. r0–r3,
        /// r13, r30, r31, the frame pointer and the three global-pointer registers are never added,
        /// so the allocator cannot hand them out.
        /// </summary>
        public void Initialize(IRiscFrontEnd frontend, ICodeAdapter adapter, IScope scope)
        {
            m_frontend = frontend;
            m_adapter = adapter;
            m_scope = scope;
            m_RegMan = FrontEnd.CreateDefaultRegisterManager();
            //VLE
            if (VLE)
            {
                VLE_Initialize();
                return;
            }
            if (FPUAny)
            {
                // FPU registers are added from the highest number down to 0, and only when some
                // FPU is configured.
                for (int i = NUM_OF_FPUREGISTERS - 1; i >= 0; i--)
                {
                    IRegister r = m_RegMan.CreateRegister((uint)i, RegisterType.FPUREG);
                    m_RegMan.AddRegister(r);
                }
            }

            R_HELP = m_RegMan.CreateRegister(0, RegisterType.GENREG);
            //EABI
            if (EABIStackFrame)
            {
                R_HELP2 = m_RegMan.CreateRegister(12, RegisterType.GENREG);
            }
            R_SP = m_RegMan.CreateRegister(1, RegisterType.GENREG);
            R_PARAM = m_RegMan.CreateRegister(3, RegisterType.GENREG);
            // If r14 is reserved, the frame pointer moves to r29. r29 is then left out of the
            // pool, and r14 is never added either.
            if (m_Options.IsReservedRegister(14))
                R_FP = m_RegMan.CreateRegister(29, RegisterType.GENREG);
            else
                R_FP = m_RegMan.CreateRegister(14, RegisterType.GENREG);
            if (bVersionGreaterEqualV351200)
            {
                R_GP1 = m_RegMan.CreateRegister(26, RegisterType.GENREG);
                R_GP2 = m_RegMan.CreateRegister(27, RegisterType.GENREG);
                R_GP_FLOATING = m_RegMan.CreateRegister(28, RegisterType.GENREG);
            }
            else
            {
                R_GP1 = m_RegMan.CreateRegister(15, RegisterType.GENREG);
                R_GP2 = m_RegMan.CreateRegister(16, RegisterType.GENREG);
                R_GP_FLOATING = m_RegMan.CreateRegister(17, RegisterType.GENREG);
            }
            R_IP = m_RegMan.CreateRegister(30, RegisterType.GENREG);
            R_CONSTANTTABLE = m_RegMan.CreateRegister(31, RegisterType.GENREG);

            if (!m_Options.IsReservedRegister(14))
                m_RegMan.AddRegister(m_RegMan.CreateRegister(29, RegisterType.GENREG));
            if (!bVersionGreaterEqualV351200)
            {
                m_RegMan.AddRegister(m_RegMan.CreateRegister(28, RegisterType.GENREG));
                m_RegMan.AddRegister(m_RegMan.CreateRegister(27, RegisterType.GENREG));
                m_RegMan.AddRegister(m_RegMan.CreateRegister(26, RegisterType.GENREG));
            }
            m_RegMan.AddRegister(m_RegMan.CreateRegister(25, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(24, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(23, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(22, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(21, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(20, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(19, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(18, RegisterType.GENREG));
            if (bVersionGreaterEqualV351200)
            {
                m_RegMan.AddRegister(m_RegMan.CreateRegister(17, RegisterType.GENREG));
                m_RegMan.AddRegister(m_RegMan.CreateRegister(16, RegisterType.GENREG));
                m_RegMan.AddRegister(m_RegMan.CreateRegister(15, RegisterType.GENREG));
            }
            if (!EABIStackFrame)
            {
                //must be added after parameter register
                m_RegMan.AddRegister(m_RegMan.CreateRegister(12, RegisterType.GENREG));
            }

            m_RegMan.AddRegister(m_RegMan.CreateRegister(11, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(10, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(9, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(8, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(7, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(6, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(5, RegisterType.GENREG));
            m_RegMan.AddRegister(m_RegMan.CreateRegister(4, RegisterType.GENREG));

            // These checks hold the register layout to what the prolog and epilog expect: the
            // fixed pointer registers must be callee-saved, and r0 must not be.
            Assert(IsCalleeSavedRegister(R_GP_FLOATING), "Register is not callee save");
            Assert(IsCalleeSavedRegister(R_GP2), "Register is not callee save");
            Assert(IsCalleeSavedRegister(R_GP1), "Register is not callee save");
            Assert(IsCalleeSavedRegister(R_FP), "Register is not callee save");
            Assert(R_CONSTANTTABLE.Num == 31, "Pointer to constant table must be register 31");
            Assert(R_IP.Num == 30, "Instance pointer must be register 30");
            Assert(!IsCalleeSavedRegister(R_HELP), "Register is not callee save");
        }

        /// <summary>
        /// Starts a new POU. It resets the per-POU counters, creates a fresh code object, resets
        /// the registers and creates an empty constant table. It appends the still-empty prolog
        /// entry, so the epilog can fill it in front of the body later. Then it selects the
        /// global-pointer areas.
        /// </summary>
        public void GeneratePOUProlog(bool bSystemEntry, int nStackSize, int iFirstArea, ICompiledPOU cpou)
        {
            m_globaldatainfo.Invalidate();
            m_bInstancePointerUsed = false;
            m_nNestingDepth = 0;
            m_nMaxCalleeSize = 0;
            m_nStackPtrCurrent = 0;

            m_code = FrontEnd.CreateDefaultCompiledCode() as IRiscCompiledCode2;
            m_RegMan.Reset();
            m_constantTable = new ConstantTable();

            m_InstrPouProlog = new MultipleInstructionEntry();
            m_code.AppendEntry(m_InstrPouProlog);

            m_nMaxStackFrame = nStackSize;
            // The epilog asserts the tracker is back at nStackSize + 4. With nStackSize 24, the
            // body must leave it at 28.
            m_nStackPtrCurrent = m_nMaxStackFrame + 4;
            // VLE uses only one global pointer: the first retain area found, skipping
            // online-change areas. AreaGP2 stays -1.
            if (VLE)
            {
                m_globaldatainfo.AreaGP1 = -1;
                m_globaldatainfo.AreaGP2 = -1;
                foreach (IArea iarea in ((Adapter as ICodeAdapter3).GetAreasRecursive()))
                {
                    if ((bVersionGreaterEqualV351010 || (bVersionGreaterEqualV35960 && !bVersionGreaterEqualV351000)) == true && (iarea as IArea3).OnlineChangeArea == true)
                    {
                        continue;
                    }
                    if ((iarea.Flags & AreaFlags.RETAIN) != 0)
                    {
                        m_globaldatainfo.AreaGP1 = iarea.Index;
                        break;
                    }
                }
            }
            else
            {
                IDataManager2 pDatMan = Adapter.DataManager as IDataManager2;
                IDataManager3 pDatMan3 = Adapter.DataManager as IDataManager3;
                if (!(bVersionGreaterEqualV35500))
                    pDatMan3 = null;
                IArea[] areas = pDatMan.Areas;
                // Takes the first two non-empty retain areas, in the order returned recursively.
                // For example, retain areas 2 (empty), 4, 5 and 7 give GP1=4 and GP2=5, and the
                // loop stops at 7.
                if (bVersionGreaterEqualV34000 && (Adapter as ICodeAdapter3) != null)
                {
                    areas = (Adapter as ICodeAdapter3).GetAreasRecursive();
                    m_globaldatainfo.AreaGP1 = -1;
                    m_globaldatainfo.AreaGP2 = -1;
                    foreach (IArea iarea in areas)
                    {
                        if ((bVersionGreaterEqualV351010 || (bVersionGreaterEqualV35960 && !bVersionGreaterEqualV351000)) == true && (iarea as IArea3).OnlineChangeArea == true)
                        {
                            continue;
                        }
                        if ((iarea.Flags & AreaFlags.RETAIN) != 0)
                        {

                            if (m_globaldatainfo.AreaGP1 == -1)
                            {
                                if (pDatMan3 == null || pDatMan3.IsEmptyArea(iarea.Index) == false)
                                    m_globaldatainfo.AreaGP1 = iarea.Index;
                            }
                            else if (m_globaldatainfo.AreaGP2 == -1)
                            {
                                if (pDatMan3 == null || pDatMan3.IsEmptyArea(iarea.Index) == false)
                                    m_globaldatainfo.AreaGP2 = iarea.Index;
                            }
                            else
                                break;
                        }
                    }
                }
                else if (bVersionGreaterEqualV3212) //start at 0; a greater value doesn't work anymore
                {
                    m_globaldatainfo.AreaGP1 = 0;
                    foreach (IArea iarea in areas)
                    {
                        if ((iarea.Flags & AreaFlags.RETAIN) != 0 && iarea.Index == 1)
                        {
                            m_globaldatainfo.AreaGP2 = 1;
                            break;
                        }
                    }
                }
                else
                {
                    // GP1 is iFirstArea, and GP2 is the first other retain area, if any.
                    m_globaldatainfo.AreaGP1 = iFirstArea;
                    m_globaldatainfo.AreaGP2 = -1;
                    foreach (IArea iarea in areas)
                    {
                        if ((iarea.Flags & AreaFlags.RETAIN) != 0 && iarea.Index != iFirstArea)
                        {
                            m_globaldatainfo.AreaGP2 = iarea.Index;
                            break;
                        }
                    }
                }
            }

            // Only for a system entry. The global pointers are loaded as relocated area addresses
            // before any other code runs.
            if (bSystemEntry)
            {
                //load the global data pointers before anything else
                if (m_globaldatainfo.AreaGP1 >= 0)
                    CodeLoadConstant((uint)PPC_VGP_STARTADDRESS, R_GP1, true, m_globaldatainfo.AreaGP1);
                if (m_globaldatainfo.AreaGP2 >= 0)
                    CodeLoadConstant((uint)PPC_VGP_STARTADDRESS, R_GP2, true, m_globaldatainfo.AreaGP2);
                // Skipped for the relocation POU. When exactly one SysCpuDebugHandler signature
                // exists, its address is loaded, dereferenced once and moved into the count
                // register.
                if (cpou.Name != "__RELOCATE__CODE" && m_Options.UseBPRegister == true)
                {
                    ISignature[] sigs = m_scope.FindSignature("SysCpuDebugHandler");
                    if (sigs != null && sigs.Length == 1)
                    {
                        CodeLoadConstant((uint)sigs[0].FPDataLocation.Offset, R_PARAM, true, (int)sigs[0].FPDataLocation.Area);
                        CodeLoad(TypeClass.DWORD, R_PARAM, null, 0, R_PARAM, 0);
                        CodeMoveToCountRegister(R_PARAM);
                    }
                }
            }
        }

        /// <summary>
        /// Called after the body. It first checks that the stack tracker, the alignment and the
        /// nesting are balanced. VLE and EABI frames use their own epilogs. Otherwise it fills the
        /// prolog entry with the frame setup and register saves, then appends the restore sequence
        /// and the return.
        /// </summary>
        public void GeneratePOUEpilog(bool bSystemExit, int nStackSize)
        {
            Assert(m_nStackPtrCurrent == nStackSize + 4, "Stackframe");
            Assert(m_nMaxStackFrame % 4 == 0, "Stack not aligned");
            Assert(m_nNestingDepth == 0, "Unbalanced stack");

            if (VLE)
            {
                VLE_GeneratePOUEpilog(bSystemExit, nStackSize);
                return;
            }
            OptimizePPCJumpInstructions();

            if (EABIStackFrame)
            {
                GenerateEABIEpilog(bSystemExit, nStackSize);
                return;
            }

            // From here on, instructions go into the prolog entry created by GeneratePOUProlog
            // rather than to the end of the code.
            m_CurrentInstructionEntry = m_InstrPouProlog;

            CodeMoveLinkRegisterTo(R_HELP);
            // Both branches build an 8-byte header below the caller's stack pointer, with the
            // caller's frame pointer at offset 0 and the link register at offset 4. The restore
            // code depends on this layout.
            if (bVersionGreaterEqualV34000)
            {
                // MPC5 has separate save areas for LR and CR
                CodeStoreWithUpdate(R_FP, R_SP, -8, null);
                CodeStore(TypeClass.DWORD, R_SP, null, 4, R_HELP);
            }
            else
            {
                CodeStoreWithUpdate(R_HELP, R_SP, -4, null);
                CodeStoreWithUpdate(R_FP, R_SP, -4, null);
            }
            CodeMove(R_SP, R_FP);
            // The nested entry sits ahead of the register saves. This lets the stack subtraction
            // be emitted later, once the final frame size is known, while still coming first in
            // the prolog.
            MultipleInstructionEntry dummy = new MultipleInstructionEntry();
            m_InstrPouProlog.Add(dummy);
            ArrayList list = m_RegMan.GetRegisterList(RegisterType.GENREG);

            // Store all general purpose registers used in prolog

            uint nStoreGpReg = 0;


            int nStoredFPURegSize = 0;  		// size of stored FPU registers in bytes
            if (DAPU && bVersionGreaterEqualV35810)
            {
                m_nMaxStackFrame += EpilogCodeStoreUsedGPRegister(bSystemExit, 0);
            }
            else
            {
                if (!(bVersionGreaterEqualV34120) && bSystemExit)
                    nStoreGpReg = 15;
                else
                {
                    nStoreGpReg = R_IP.Num;
                    if (bSystemExit && bVersionGreaterEqualV34310) nStoreGpReg = 15;
                    if (bSystemExit && bVersionGreaterEqualV351200) nStoreGpReg = R_GP1.Num;
                    foreach (IRegister reg in list)
                    {
                        if (reg.EverUsed && reg.Num < nStoreGpReg)
                        {
                            nStoreGpReg = reg.Num;
                        }
                    }
                }
                // Four bytes per register from nStoreGpReg to the last general register. If there
                // are 32 general registers and r25 is the lowest saved, this is 7 × 4 = 28 bytes.
                nStoredFPURegSize = (int)((NUM_OF_PPCGPREGISTERS - nStoreGpReg) * 4);
                CodeStoreMultiple(nStoreGpReg, R_SP, 0);

                m_nMaxStackFrame += nStoredFPURegSize;
                m_nMaxStackFrame += CodeStoreUsedFPURegs(bSystemExit, nStoredFPURegSize, R_SP);  //additional size of stored FPU registers (double size if DoublePrecisionAPU)
            }
            if (bVersionGreaterEqualV34000)
                if ((m_nMaxStackFrame % 8) == 4)
                    m_nMaxStackFrame += 4;

            m_CurrentInstructionEntry = dummy;
            // A frame that fits a signed 16-bit immediate is subtracted directly. Otherwise the
            // size is loaded into r0, which is free again because the link register copy it held
            // was already stored.
            if (FitsInShort(m_nMaxStackFrame))
            {
                CodeOperatorConst(Operator.Sub, TypeClass.DINT, R_SP, m_nMaxStackFrame, ref R_SP, false);
            }
            else
            {
                CodeLoadConstant((uint)m_nMaxStackFrame, R_HELP, false, -1);
                CodeOperator(Operator.Sub, TypeClass.DINT, R_SP, R_HELP, ref R_SP);
            }
            // With the target cleared, the restore sequence is appended after the body rather than
            // placed in the prolog.
            m_CurrentInstructionEntry = null;

            if (DAPU && bVersionGreaterEqualV35810)
            {
                EpilogCodeLoadUsedGPRegister(bSystemExit, 0);
            }
            else
            {
                CodeLoadUsedFPURegs(bSystemExit, nStoredFPURegSize, R_SP);
                CodeLoadMultiple(nStoreGpReg, R_SP, 0);
            }
            // The link register is read through the frame pointer before the frame pointer itself
            // is reloaded, because both loads use it as their base.
            CodeLoad(TypeClass.DWORD, R_FP, null, 4, R_HELP);
            CodeMoveToLinkRegister(R_HELP);



            CodeLoad(TypeClass.DWORD, R_FP, null, 0, R_FP);

            // Adding frame size plus 8 also drops the 8-byte header. For example, a 48-byte frame
            // gives an addition of 56.
            if (FitsInShort(m_nMaxStackFrame + 8))
            {
                CodeOperatorConst(Operator.Add, TypeClass.DINT, R_SP, m_nMaxStackFrame + 8, ref R_SP, false);
            }
            else
            {
                CodeLoadConstant((uint)(m_nMaxStackFrame + 8), R_HELP, false, -1);
                CodeOperator(Operator.Add, TypeClass.DINT, R_SP, R_HELP, ref R_SP);
            }
            // The return instruction's index is passed to AddConstantTable, so the constant table
            // follows the return.
            int ret = m_code.AppendEntry(new PPCInstructionEntry(PPC_RET));
            AddConstantTable(ret);
            m_CurrentInstructionEntry = null;
            (Adapter.CurrentPOU as ICompiledPOU5).CodeGeneratorStackSize = m_nMaxStackFrame - nStackSize;
        }
    }
}
