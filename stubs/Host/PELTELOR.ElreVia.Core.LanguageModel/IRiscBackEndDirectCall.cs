// Stands in for the host framework's IRiscBackEndDirectCall.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEndDirectCall
	{
		void CodeGenerateAbsoluteCallRelocation(IRegister RegDest, int nSignatureId);
	}
}
