/*
 * Holds byte-order and reserved-register settings for the IRiscOptions interface;
 * ReservedRegisters can only be written, and IsReservedRegister scans that array in order.
 */
namespace PELTELOR.ElreVia.CodeCortexM3
{
	using PELTELOR.ElreVia.Core.LanguageModel;
	
	public class Options : PELTELOR.ElreVia.Core.LanguageModel.IRiscOptions
	{		
		private bool m_bMotorolaByteOrder;
		private uint[] m_arReservedRegisters;
		
		
		public bool MotorolaByteOrder
		{
			get { return m_bMotorolaByteOrder; }
			set { m_bMotorolaByteOrder = value; }
		}
		
		public uint[] ReservedRegisters
		{
			set { m_arReservedRegisters = value; }
		}
		
		public bool IsReservedRegister(uint uiRegister)
		{
			// An unset array means no register is reserved; duplicate entries are harmless because
			// the first match returns.
			if(m_arReservedRegisters == null)
				return false;
			foreach(uint ReservedRegister in m_arReservedRegisters)
			{
				if(ReservedRegister == uiRegister)
					return true;
			}
			return false;
		}
		
	}
}
