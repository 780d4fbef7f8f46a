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
		void CodeLIntegerCompare(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest);
		void CodeSel(TypeClass tc, IRegister Reg1, IRegister Reg2, IRegister RegDest);
		void CodeMinMax(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2);
		void CodeStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest);
		IRiscCompiledCode CreateDefaultCompiledCode();
		IRegisterManager CreateDefaultRegisterManager();
		void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count);
		void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc);
	}
}
