/*
 * Keeps three ordered pools of registers (general purpose, FPU and address), filled through
 * AddRegister by register type. Allocation scans a pool in list order and takes the first register
 * whose usage count is zero, so list order sets preference; MoveRegister changes that order. Pairs
 * are linked through PartnerReg, and FreeRegister walks that chain. CreateClone and RemoveClone
 * let a caller allocate on a copy and then merge only the ever-used flags back.
 */
using System;
using System.Collections;

namespace PELTELOR.ElreVia.RISCFrontEnd
{
	public class RegisterManager : PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager3, PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager2
	{
		public RegisterManager(PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd BackEnd)
		{
			m_BackEnd = BackEnd;
		}

		public PELTELOR.ElreVia.Core.LanguageModel.IRegister CreateRegister(uint uiRegNum, PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType)
		{
			return new Register(uiRegNum, RegType) as PELTELOR.ElreVia.Core.LanguageModel.IRegister;
		}
		public void Reset()
		{
			// Clears the pending NextRegister value along with every register's usage, ever-used
			// flag and partner link.
			m_regNext = null;
			
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg in m_alGPRegs)
			{
				Reg.Reset();
			}
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg in m_alFPURegs)
			{
				Reg.Reset();
			}
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg in m_alADRRegs)
			{
				Reg.Reset();
			}
		}

		/// <summary>
		/// True only when every register in all three pools has a usage count of exactly zero,
		/// meaning allocations and frees balanced.
		/// </summary>
		public bool CheckState()
		{
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg in m_alGPRegs)
			{
				if (Reg.Usage!=0)
					return false;
			}
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg in m_alFPURegs)
			{
				if (Reg.Usage!=0)
					return false;
			}
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg in m_alADRRegs)
			{
				if (Reg.Usage!=0)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Registers are appended, so the order of AddRegister calls within a type is the order in
		/// which allocation tries them. An unknown type goes to the back end's Assert and is not
		/// stored.
		/// </summary>
		public void AddRegister(PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg)
		{
			switch (Reg.Type)
			{
			case PELTELOR.ElreVia.Core.LanguageModel.RegisterType.Normal:
				m_alGPRegs.Add(Reg);
				break;
			case PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU:
				m_alFPURegs.Add(Reg);
				break;
			case PELTELOR.ElreVia.Core.LanguageModel.RegisterType.ADR:
				m_alADRRegs.Add(Reg);
				break;
			default:
				m_BackEnd.Assert(false, "Unknown register type");
				break;
			}
		}

		public PELTELOR.ElreVia.Core.LanguageModel.IRegister NextRegister
		{
			get
			{
				return m_regNext;
			}
			set
			{
				m_regNext=value;
			}
		}

		/// <summary>
		/// Counts one use on the first free register of the type and returns it. When none is free,
		/// the back end's Assert gets the message about complex expressions and null is returned.
		/// </summary>
		public PELTELOR.ElreVia.Core.LanguageModel.IRegister AllocateRegister(PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType)
		{
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister2 Reg in GetRegisterList(RegType))
			{
				if (CanAllocRegister(Reg))
				{
					Reg.Use();
					return Reg;
				}
			}
			m_BackEnd.Assert(false, "Expression too complex: Use temporary results!");
			return null;
		}

		public PELTELOR.ElreVia.Core.LanguageModel.IRegister AllocateRegisterPair(bool bAligned)
		{
			return AllocateRegisterPair(PELTELOR.ElreVia.Core.LanguageModel.RegisterType.Normal, bAligned);
		}

		/// <summary>
		/// Looks for two neighbouring list entries that are both free and whose numbers differ by
		/// one, such as 4 and 5 or 5 and 4. With bAligned the first must be even, so 5 and 6 is
		/// skipped but 6 and 7 is taken. The last entry is never a first, since it has no following
		/// entry.
		/// </summary>
		public PELTELOR.ElreVia.Core.LanguageModel.IRegister AllocateRegisterPair(PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType, bool bAligned)
		{
			ArrayList list = GetRegisterList(RegType);
			for (int  i=0; i<list.Count; i++)
			{
				PELTELOR.ElreVia.Core.LanguageModel.IRegister2 Reg = list[i] as PELTELOR.ElreVia.Core.LanguageModel.IRegister2;
				if (CanAllocRegister(Reg) && i<list.Count-1)
				{
					if (!bAligned || (Reg.Num % 2 == 0))
					{
						PELTELOR.ElreVia.Core.LanguageModel.IRegister2 RegPartner = list[i+1] as PELTELOR.ElreVia.Core.LanguageModel.IRegister2;
						if (CanAllocRegister(RegPartner))
						{
							if (Reg.Num+1 == RegPartner.Num || Reg.Num-1 == RegPartner.Num)
							{
								Reg.Use();
								RegPartner.Use();
								// The returned first register carries the link, so freeing it
								// later also frees the partner.
								Reg.PartnerReg = RegPartner;
								return Reg;
							}
						}
					}
				}
			}
			m_BackEnd.Assert(false, "Expression too complex: Use temporary results!");
			return null;
		}

		/// <summary>
		/// Decrements and asserts the register is free, then follows the PartnerReg chain, freeing
		/// and unlinking each partner in turn.
		/// </summary>
		public void FreeRegister(PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg)
		{
			Reg.Free();
			m_BackEnd.Assert(Reg.Usage == 0, "Internal error: Register not freed");
			while (Reg.PartnerReg != null)
			{
				Reg.PartnerReg.Free();
				m_BackEnd.Assert(Reg.PartnerReg.Usage == 0, "Internal error: Register not freed");
				PELTELOR.ElreVia.Core.LanguageModel.IRegister RegPartner = Reg.PartnerReg;
				Reg.PartnerReg = null;
				Reg = RegPartner;
			}
		}

		/// <summary>
		/// Linear search within one pool; returns null when no register has that number.
		/// </summary>
		public PELTELOR.ElreVia.Core.LanguageModel.IRegister GetRegister(uint uiRegNum, PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType)
		{
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg in GetRegisterList(RegType))
			{
				if (Reg.Num == uiRegNum)
				{
					return Reg;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the live list rather than a copy, so changes by callers change the pool itself.
		/// </summary>
		public ArrayList GetRegisterList(PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType)
		{
			switch (RegType)
			{
				case PELTELOR.ElreVia.Core.LanguageModel.RegisterType.Normal:
					return m_alGPRegs;
				case PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU:
					return m_alFPURegs;
				case PELTELOR.ElreVia.Core.LanguageModel.RegisterType.ADR:
					return m_alADRRegs;
				default:
					m_BackEnd.Assert(false, "Unknown register type");
					break;
			}
			return null;
		}

		/// <summary>
		/// The clone gets its own register objects with the same numbers, order, usage counts and
		/// ever-used flags. Partner links and NextRegister are not copied, and allocations on the
		/// clone leave this manager untouched.
		/// </summary>
		public PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager CreateClone()
		{
			PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager2 RegManClone = new RegisterManager(m_BackEnd) as PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager2;
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister2 Reg in m_alGPRegs)
			{
				RegManClone.AddRegister(Reg.Clone());
			}
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister2 Reg in m_alFPURegs)
			{
				RegManClone.AddRegister(Reg.Clone());
			}
			foreach (PELTELOR.ElreVia.Core.LanguageModel.IRegister2 Reg in m_alADRRegs)
			{
				RegManClone.AddRegister(Reg.Clone());
			}
			return RegManClone;
		}

		/// <summary>
		/// Any register the clone ever used is marked ever used here too, matched by number and
		/// type. Usage counts here are left unchanged, and numbers absent here are skipped.
		/// </summary>
		public void RemoveClone(PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager RegManClone)
		{
			ArrayList list = RegManClone.GetRegisterList(PELTELOR.ElreVia.Core.LanguageModel.RegisterType.Normal);
			for (int  i=0; i<list.Count; i++)
			{
				PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg = list[i] as PELTELOR.ElreVia.Core.LanguageModel.IRegister;
				if ( Reg.EverUsed )
				{
					PELTELOR.ElreVia.Core.LanguageModel.IRegister2 EverUsedReg = GetRegister(Reg.Num, Reg.Type) as PELTELOR.ElreVia.Core.LanguageModel.IRegister2;
					if (EverUsedReg != null)
						EverUsedReg.EverUsed = true;
				}
			}
			list = RegManClone.GetRegisterList(PELTELOR.ElreVia.Core.LanguageModel.RegisterType.FPU);
			for (int  i=0; i<list.Count; i++)
			{
				PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg = list[i] as PELTELOR.ElreVia.Core.LanguageModel.IRegister;
				if ( Reg.EverUsed )
				{
					PELTELOR.ElreVia.Core.LanguageModel.IRegister2 EverUsedReg = GetRegister(Reg.Num, Reg.Type) as PELTELOR.ElreVia.Core.LanguageModel.IRegister2;
					if (EverUsedReg != null)
						EverUsedReg.EverUsed = true;
				}
			}
			list = RegManClone.GetRegisterList(PELTELOR.ElreVia.Core.LanguageModel.RegisterType.ADR);
			for (int  i=0; i<list.Count; i++)
			{
				PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg = list[i] as PELTELOR.ElreVia.Core.LanguageModel.IRegister;
				if ( Reg.EverUsed )
				{
					PELTELOR.ElreVia.Core.LanguageModel.IRegister2 EverUsedReg = GetRegister(Reg.Num, Reg.Type) as PELTELOR.ElreVia.Core.LanguageModel.IRegister2;
					if (EverUsedReg != null)
						EverUsedReg.EverUsed = true;
				}
			}
		}

		/// <summary>
		/// Clamps the target index, so with four entries -3 becomes 0 and 10 becomes 3. Removing
		/// before inserting keeps the clamped index valid. An unknown number does nothing.
		/// </summary>
		public void MoveRegister(uint uiRegNum, PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType, int nNewIndex)
		{
			ArrayList list = GetRegisterList(RegType);
			PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg = GetRegister(uiRegNum, RegType);
			if (Reg!=null)
			{
				if (nNewIndex<0)
					nNewIndex=0;
				else if (nNewIndex>=list.Count)
					nNewIndex=list.Count-1;
				list.Remove(Reg);
				list.Insert(nNewIndex, Reg);
 			}
		}

		#region "Implementation"
		/// <summary>
		/// A register counts as free when its usage count is zero or below.
		/// </summary>
		private bool CanAllocRegister(PELTELOR.ElreVia.Core.LanguageModel.IRegister reg)
		{
			if (reg.Usage>0)
				return false;
			return true;
		}

		private PELTELOR.ElreVia.Core.LanguageModel.IRiscBackEnd m_BackEnd;
		private PELTELOR.ElreVia.Core.LanguageModel.IRegister m_regNext;
		
		private ArrayList m_alGPRegs = new ArrayList();
		private ArrayList m_alFPURegs= new ArrayList();
		private ArrayList m_alADRRegs= new ArrayList();


		#endregion
	}
}
