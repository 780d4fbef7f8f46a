// Stands in for the host framework's IRiscFrontEnd.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscFrontEnd
	{
		void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count);
		void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc);
	}
}
