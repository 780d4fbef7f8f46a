// Stands in for the host framework's ICPPCompatibleBackEnd.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICPPCompatibleBackEnd
	{
		int GetExternalInputGranularity(IType type);
		void InitCPPInstancePointer(int nInstancePtrOffset);
	}
}
