// Stands in for the host framework's ICodeRelocater2.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>
	/// Adds a DoRelocation taking one relocation.
	/// </summary>
	public interface ICodeRelocater2 : ICodeRelocater
	{
		void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress);
		void DoRelocation(Stream bytestream, IRelocation reloc, int uiDataBaseAddress);
	}
}
