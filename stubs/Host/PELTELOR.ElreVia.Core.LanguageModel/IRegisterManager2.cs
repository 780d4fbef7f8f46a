// Stands in for the host framework's IRegisterManager2.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRegisterManager2 : IRegisterManager
	{
		PELTELOR.ElreVia.Core.LanguageModel.IRegister GetRegister(uint uiRegNum, PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType);
		ArrayList GetRegisterList(PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType);
		void RemoveClone(PELTELOR.ElreVia.Core.LanguageModel.IRegisterManager RegManClone);
	}
}
