// Stands in for the host framework's ITryCatchBackEnd.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ITryCatchBackEnd
	{
		void GenerateTryEpilog();
		void GenerateTryProlog();
	}
}
