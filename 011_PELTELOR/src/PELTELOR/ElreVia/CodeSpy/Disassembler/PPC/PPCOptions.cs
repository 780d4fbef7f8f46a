/*
 * Holds RISC code generation options as plain settable flags behind IRiscOptions, plus a
 * reserved-register set. MotorolaByteOrder, FPU64, UseBPRegister and MisalignedAccess default to
 * true; every other flag starts false.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
    class PPCOptions : IRiscOptions
    {
        public bool MotorolaByteOrder
        {
            get { return m_bMotorola; }
            set { m_bMotorola = value; }
        }
        public bool MisalignedAccess
        {
            get { return m_bMisalignedAccess; }
            set { m_bMisalignedAccess = value; }
        }
        public bool GenerateRealToIntegerNative
        {
            get { return m_bGenerateRealToIntegerNative; }
            set { m_bGenerateRealToIntegerNative = value; }
        }
        public bool VectorUnit
        {
            get { return m_bVectorUnit; }
            set { m_bVectorUnit = value; }
        }
        public bool SingleAPU
        {
            get { return m_bAPUSinglePrecision; }
            set { m_bAPUSinglePrecision = value; }
        }
        public bool DoubleAPU
        {
            get { return m_bAPUDoublePrecision; }
            set { m_bAPUDoublePrecision = value; }
        }
        public bool FPU64
        {
            get { return m_bFPU64; }
            set { m_bFPU64 = value; }
        }
        public bool FPU32
        {
            get { return m_bFPU32; }
            set { m_bFPU32 = value; }
        }
        /// <summary>
        /// Write-only. The array is kept by reference, so later changes by the caller to its
        /// elements affect IsReservedRegister.
        /// </summary>
        public int[] ReservedRegisters
        {
            set { m_anReservedRegisters = value; }
        }
        /// <summary>
        /// Linear search over the stored array. With no array set, or an empty one, every register
        /// is reported as not reserved, and duplicate entries make no difference. For example, with
        /// {13, 2}, IsReservedRegister(2) is true and IsReservedRegister(3) is false.
        /// </summary>
        public bool IsReservedRegister(int nRegister)
        {
            if (m_anReservedRegisters == null)
                return false;
            foreach (int nReg in m_anReservedRegisters)
            {
                if (nReg == nRegister)
                    return true;
            }
            return false;
        }
        public bool EABIStackFrame
        {
            get { return m_bEABIStackFrame; }
            set { m_bEABIStackFrame = value; }
        }
        public bool UseBPRegister
        {
            get { return m_bUseBPRegister; }
            set { m_bUseBPRegister = value; }
        }

        /// <summary>
        /// These initializers are what a fresh instance reports before any setter runs.
        /// </summary>
        private Boolean m_bMotorola = true;
        private Boolean m_bVectorUnit;
        private Boolean m_bFPU32;
        private Boolean m_bFPU64 = true;
        private Boolean m_bAPUSinglePrecision;
        private Boolean m_bAPUDoublePrecision;
        private Boolean m_bGenerateRealToIntegerNative;
        private Boolean m_bEABIStackFrame;
        private Boolean m_bUseBPRegister = true;
        private Boolean m_bMisalignedAccess = true;
        /// <summary>
        /// Null until ReservedRegisters is set.
        /// </summary>
        private int[] m_anReservedRegisters;
    }
}
