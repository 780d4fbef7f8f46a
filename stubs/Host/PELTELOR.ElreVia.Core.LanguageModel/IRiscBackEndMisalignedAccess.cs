// Stands in for the host framework's IRiscBackEndMisalignedAccess.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRiscBackEndMisalignedAccess
	{
		void CodeLoadMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegDestOrig, int nScale = 1);
		void CodeStoreMisaligned(TypeClass tcOrig, IRegister RegBase, IRegister RegIndex, int nOffset, IRegister RegSrcOrig, int nScale = 1);
		IRegister GetGlobalDataPointer(int nAddress, int iArea, out int nOffset);
		IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset);
		IRegister GetGlobalDataPointer(TypeClass tc, int nAddress, int iArea, out int nOffset, out bool bMisaligned);
	}
}
