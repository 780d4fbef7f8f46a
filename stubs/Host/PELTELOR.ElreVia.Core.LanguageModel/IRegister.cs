// Stands in for the host framework's IRegister.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRegister
	{
		bool EverUsed { get; set; }
		void Free();
		uint Num { get; set; }
		PELTELOR.ElreVia.Core.LanguageModel.IRegister PartnerReg { get; set; }
		void Reset();
		PELTELOR.ElreVia.Core.LanguageModel.RegisterType Type { get; }
		int Usage { get; set; }
		void Use();
	}
}
