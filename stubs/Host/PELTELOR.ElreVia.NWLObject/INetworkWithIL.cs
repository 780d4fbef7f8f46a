// Stands in for the host framework's INetworkWithIL (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface INetworkWithIL : INetwork
	{
		bool ILActive { get; }

		int ILLineCount { get; }

		IILStatement GetILLine(int nLine);
	}
}
