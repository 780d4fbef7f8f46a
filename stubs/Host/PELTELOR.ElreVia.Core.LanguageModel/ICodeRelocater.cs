// Stands in for the host framework's ICodeRelocater.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeRelocater
	{
		void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress);
	}
}
