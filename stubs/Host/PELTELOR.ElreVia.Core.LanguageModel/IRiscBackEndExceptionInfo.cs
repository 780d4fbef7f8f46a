// Stands in for the host framework's IRiscBackEndExceptionInfo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEndExceptionInfo
	{
		void CodeCall(IRegister RegAddressParam, bool bExternal);
		void CodeCall(IRegister RegAddressParam, bool bExternal, bool bGenerateExceptionInfo);
	}
}
