// Stands in for the host framework's IRegisterManager3.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IRegisterManager3 : IRegisterManager2
	{
		PELTELOR.ElreVia.Core.LanguageModel.IRegister NextRegister { get; set; }
	}
}
