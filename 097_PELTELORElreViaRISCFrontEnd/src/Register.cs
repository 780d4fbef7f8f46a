/*
 * Represents one register of a given number and type with a usage count: Use increments it and
 * marks the register as ever used, Free decrements it, and Reset clears both and drops the partner
 * link used for register pairs.
 */
using System;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	public class Register : PELTELOR.ElreVia.Core.LanguageModel.IRegister2
	{
		public Register(uint nRegNum, PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType)
		{
			m_uiRegNum	= nRegNum;
			m_RegType	= RegType;
			m_nUsage	= 0;
			m_bEverUsed = false;
		}

		public void Reset()
		{
			m_nUsage	= 0;
			m_bEverUsed = false;
			m_RegPartner = null;
		}

		public PELTELOR.ElreVia.Core.LanguageModel.RegisterType Type
		{
			get{	
				return m_RegType;
			}
		}

		public uint Num 
		{
			get
			{	
				return m_uiRegNum;
			}
			set
			{	
				m_uiRegNum = value;
			}
		}

		public void Free()
		{
			m_nUsage--;
		}

		public void Use()
		{
			m_nUsage++;
			m_bEverUsed = true;
		}

		public int Usage
		{
			get
			{
				return m_nUsage;
			}
			set
			{
				m_nUsage = value;
			}
		}

		public bool EverUsed
		{
			get 
			{
				return m_bEverUsed;
			}
			set
			{
				m_bEverUsed =value;
			}
		}

		/// <summary>
		/// Reports the EverUsed flag; it keeps no separate state.
		/// </summary>
		public bool UpToDate
		{
			get
			{
				return EverUsed;
			}
		}
		
		public PELTELOR.ElreVia.Core.LanguageModel.IRegister PartnerReg
		{
			get
			{
				return m_RegPartner;
			}
			set
			{
				m_RegPartner = value;
			}
		}
	#region "IClonable Members"

		/// <summary>
		/// The copy keeps number, type, usage count and ever-used flag but not PartnerReg, so a
		/// cloned pair is no longer linked.
		/// </summary>
		public PELTELOR.ElreVia.Core.LanguageModel.IRegister Clone()
		{
			return new Register(m_uiRegNum, m_RegType)
					{Usage = m_nUsage, EverUsed = m_bEverUsed};
		}


	#endregion 
		private int							m_nUsage;
		private uint						m_uiRegNum							= 0xFFFFFFFF;
		private PELTELOR.ElreVia.Core.LanguageModel.RegisterType m_RegType;
		private PELTELOR.ElreVia.Core.LanguageModel.IRegister m_RegPartner;
		private bool m_bEverUsed;
	};
}
