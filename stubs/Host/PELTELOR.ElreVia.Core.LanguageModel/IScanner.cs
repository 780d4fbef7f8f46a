// Stands in for the host framework's IScanner.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IScanner
	{
	}
}
