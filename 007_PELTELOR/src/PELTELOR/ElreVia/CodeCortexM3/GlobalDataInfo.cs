/*
 * Tracks one loaded address and area pair, with -1 meaning unset; SetCurrent records the pair,
 * Invalidate resets it, and IsAreaValid compares a requested area against it.
 */
namespace PELTELOR.ElreVia.CodeCortexM3
{
	using PELTELOR.ElreVia.Core.Documents;
	
	class GlobalDataInfo
	{
		private int m_nCurrentLoadedAddress = -1;
		private int m_nCurrentLoadedArea = -1;
		
		public void Invalidate()
		{
			m_nCurrentLoadedAddress = -1;
			m_nCurrentLoadedArea = -1;
		}
		
		public void SetCurrent(int nAddress, int nArea)
		{
			m_nCurrentLoadedAddress = nAddress;
			m_nCurrentLoadedArea = nArea;
		}
		
		public bool IsAreaValid(int nArea)
		{
			// If either field is -1, including after SetCurrent(-1, x), no area matches, not even
			// an nArea of -1.
			if(m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
				return false;
				
			if(nArea == m_nCurrentLoadedArea)
				return true;

			return false;
		}
		
		public int CurrentLoadedAddress
		{
			get{ return m_nCurrentLoadedAddress; }
		}

		public int CurrentLoadedArea
		{
			get{ return m_nCurrentLoadedArea; }
		}
	}
}
