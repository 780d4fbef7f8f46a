// Stands in for the host framework's IRiscBackEnd2.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd2 : IRiscBackEnd
	{
		void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr, TypeClass tc);
		void CodeMemoryBitAccess(IRegister RegSrc, IRegister RegDest, Access access, int nBitNr);
	}
}
