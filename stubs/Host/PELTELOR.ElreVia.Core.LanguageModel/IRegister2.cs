// Stands in for the host framework's IRegister2.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRegister2 : IRegister
	{
		PELTELOR.ElreVia.Core.LanguageModel.IRegister Clone();
		bool EverUsed { get; set; }
		uint Num { get; set; }
		PELTELOR.ElreVia.Core.LanguageModel.IRegister PartnerReg { get; set; }
		void Use();
	}
}
