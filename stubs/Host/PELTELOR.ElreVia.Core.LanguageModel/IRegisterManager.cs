// Stands in for the host framework's IRegisterManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRegisterManager
	{
		void AddRegister(PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg);
		PELTELOR.ElreVia.Core.LanguageModel.IRegister AllocateRegister(PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType);
		PELTELOR.ElreVia.Core.LanguageModel.IRegister AllocateRegisterPair(bool bAligned);
		PELTELOR.ElreVia.Core.LanguageModel.IRegister AllocateRegisterPair(PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType, bool bAligned);
		bool CheckState();
		PELTELOR.ElreVia.Core.LanguageModel.IRegister CreateRegister(uint uiRegNum, PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType);
		void FreeRegister(PELTELOR.ElreVia.Core.LanguageModel.IRegister Reg);
		void Reset();
		ArrayList GetRegisterList(PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType);
	}
}
