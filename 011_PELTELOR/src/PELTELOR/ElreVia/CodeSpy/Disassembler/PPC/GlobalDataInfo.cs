/*
 * Tracks which global data area is currently loaded and at what address, with -1 meaning unset for
 * every field. SetCurrent records both values, Invalidate clears them, and IsAreaValid answers
 * whether a given area is the loaded one.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CodeSpy.Disassembler.PPC
{
    class GlobalDataInfo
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
            m_nCurrentLoadedAddress = -1;
            m_nCurrentLoadedArea = -1;
        }

        public void SetCurrent(int nAddress, int nArea)
        {
            m_nCurrentLoadedAddress = nAddress;
            m_nCurrentLoadedArea = nArea;
        }

        /// <summary>
        /// True only when both address and area are set and the area matches. After
        /// SetCurrent(0x100, 2), IsAreaValid(2) is true and IsAreaValid(3) is false, while
        /// SetCurrent(-1, 2) makes both false.
        /// </summary>
        public bool IsAreaValid(int nArea)
        {
            if (m_nCurrentLoadedAddress == -1 || m_nCurrentLoadedArea == -1)
                return false;
            if (nArea == m_nCurrentLoadedArea)
                return true;
            return false;
        }

        public int CurrentLoadedAddress
        {
            get { return m_nCurrentLoadedAddress; }
        }

        public int CurrentLoadedArea
        {
            get { return m_nCurrentLoadedArea; }
        }

        private int m_nAreaGP1 = -1;
        private int m_nAreaGP2 = -1;

        private int m_nCurrentLoadedAddress = -1;
        private int m_nCurrentLoadedArea = -1;
    }
}
