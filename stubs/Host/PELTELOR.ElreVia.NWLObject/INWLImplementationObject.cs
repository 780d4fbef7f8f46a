// Stands in for the host framework's INWLImplementationObject (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
namespace PELTELOR.ElreVia.NWLObject
{
	public interface INWLImplementationObject
	{
		IObject OwnerObject { get; }

		string DefaultViewMode { get; set; }

		INetwork[] NetworkList { get; }

		INetwork GetNetwork(int nIndex);

		void AppendNetwork(INetwork network);

		void InsertNetwork(int nIndex, INetwork network);

		void RemoveNetwork(int nIndex);
	}
}
