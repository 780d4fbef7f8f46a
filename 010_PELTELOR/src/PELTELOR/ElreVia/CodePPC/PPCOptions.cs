/*
 * Holds PPC code-generation switches with fixed defaults, plus a tracker of which global data area
 * is currently loaded. PPCOptions is a set of flags and a reserved-register list that is checked
 * one register at a time. GlobalDataInfo keeps two area register numbers and a current address and
 * area pair, where -1 means nothing is loaded. SetCurrent records a load, Invalidate clears it,
 * and IsAreaValid returns true only for the area most recently set.
 */
namespace PELTELOR.ElreVia.CodePPC
{
	using PELTELOR.ElreVia.Core.LanguageModel;
	
	public class PPCOptions : IRiscOptions
	{
		
		public bool MotorolaByteOrder
		{
			get {return m_bMotorola;}
			set {m_bMotorola = value;}
		}
		
		public bool MisalignedAccess
		{
			get {return m_bMisalignedAccess;}
			set {m_bMisalignedAccess = value;}
		}

		public bool GenerateRealToIntegerNative
		{
			get { return m_bGenerateRealToIntegerNative; }
			set { m_bGenerateRealToIntegerNative = value; }
		}
		
		public bool VectorUnit
		{
			get {return m_bVectorUnit;}
			set {m_bVectorUnit = value;}
		}
		
		public bool SingleAPU
		{
			get {return m_bAPUSinglePrecision;}
			set {m_bAPUSinglePrecision = value;}
		}
		
		public bool DoubleAPU
		{
			get {return m_bAPUDoublePrecision;}
			set {m_bAPUDoublePrecision = value;}
		}
		
		public bool FPU64
		{
			get {return m_bFPU64;}
			set {m_bFPU64 = value;}
		}
		
		public bool FPU32
		{
			get {return m_bFPU32;}
			set {m_bFPU32 = value;}
		}
		
		/// <summary>
		/// Write-only. The field keeps the caller's array reference, so later edits to that array
		/// change what IsReservedRegister reports.
		/// </summary>
		public int[] ReservedRegisters
		{
			set {m_anReservedRegisters = value;}
		}

		/// <summary>
		/// Linear scan that returns false when no list was set. For example, with {1, 13} set, 13
		/// gives true and 2 gives false.
		/// </summary>
		public bool IsReservedRegister(int nRegister)
		{
			if(m_anReservedRegisters == null)
				return false;
			foreach(int n in m_anReservedRegisters)
				if(n == nRegister)
					return true;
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
		/// Auto-property with no initializer, so it starts false.
		/// </summary>
		public bool SupportMultiCore
		{
			get;
			set;
		}
		
		/// <summary>
		/// Motorola order, FPU64, BP register use and misaligned access start on. Every other flag
		/// starts off.
		/// </summary>
		private bool m_bMotorola = true;
		private bool m_bFPU64 = true;
		private bool m_bUseBPRegister = true;
		private bool m_bMisalignedAccess = true;
		private bool m_bVectorUnit = false;
		private bool m_bFPU32 = false;
		private bool m_bAPUSinglePrecision = false;
		private bool m_bAPUDoublePrecision = false;
		private bool m_bGenerateRealToIntegerNative = false;
		private bool m_bEABIStackFrame = false;
		private int[] m_anReservedRegisters = null;
	}

	internal class GlobalDataInfo
	{
		public int AreaGP1
		{
			get { return m_nAreaGP1; }
			set { m_nAreaGP1 = value; }
		}

		public int AreaGP2
		{
			get { return m_nAreaGP2; }
			set { m_nAreaGP2 = value; }
		}

		public void Invalidate()
		{
			m_nCurrentLoadedAddress= -1;
			m_nCurrentLoadedArea = -1;
		}
		public void SetCurrent(int nAddress, int nArea)
		{
			m_nCurrentLoadedAddress= nAddress;
			m_nCurrentLoadedArea = nArea;
		}
		public bool IsAreaValid(int nArea)
		{
			// no address has been delivered
			if(m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
				return false;

			// if the area is the same as the already loaded area, return true
			if(nArea == m_nCurrentLoadedArea)
				return true;

			// otherwise return false
			return false;
		}
		public int CurrentLoadedAddress { get { return m_nCurrentLoadedAddress; } }
		public int CurrentLoadedArea { get { return m_nCurrentLoadedArea; } }

		private int m_nAreaGP1 = -1; // area register of GP1
		private int m_nAreaGP2 = -1; // area register of GP2
		/// <summary>
		/// Stays -1 until SetCurrent. IsAreaValid treats -1 in either current field as nothing
		/// loaded.
		/// </summary>
		private int m_nCurrentLoadedAddress = -1;
		private int m_nCurrentLoadedArea = -1; // GP1 or GP2
	}

}
