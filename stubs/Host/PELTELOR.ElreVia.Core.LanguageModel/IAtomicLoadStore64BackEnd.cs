// Stands in for the host framework's IAtomicLoadStore64BackEnd.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>
	/// Declares paired load and store calls over registers.
	/// </summary>
	public interface IAtomicLoadStore64BackEnd
	{
		IRegister CodeLoadAbsoluteAtomic64(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, int nScale, out bool bLoaded);
		bool CodeStoreAbsoluteAtomic64(TypeClass tc, IRegister RegBase, IRegister RegIndex, int nOffset, int nScale, IRegister RegSrc);
	}
}
