// Stands in for the host framework's IMemoryAllocationCallback.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IMemoryAllocationCallback
	{
	}
}
