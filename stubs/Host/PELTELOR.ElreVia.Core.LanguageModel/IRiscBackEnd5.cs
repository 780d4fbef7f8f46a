// Stands in for the host framework's IRiscBackEnd5.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd5 : IRiscBackEnd4
	{
		void CodeLoadStringByteArray(string st, byte[] bytes, TypeClass tc, IRegister RegDest);
		int StringConstantAlignment { get; }
	}
}
