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
		ArrayList GetRegisterList(PELTELOR.ElreVia.Core.LanguageModel.RegisterType RegType);
	}
}
