// Stands in for the host framework's IRiscBackEnd3.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd3 : IRiscBackEnd2
	{
		IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset);
		IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset);
	}
}
