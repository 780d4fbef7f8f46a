// Stands in for the host framework's IRiscBackEnd6.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEnd6 : IRiscBackEnd5
	{
		void CodeExtendRegister(TypeClass tc, IRegister Reg);
		IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget);
	}
}
