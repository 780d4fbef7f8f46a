// Stands in for the host framework's INetwork (the NWL object's box-tree model).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface INetwork : INWLItem
	{
		string Title { get; set; }

		string Comment { get; set; }

		string Label { get; set; }

		bool OutCommented { get; set; }

		int NetworkItemCount { get; }

		IBoxTree GetTree(int nIndex);

		void AppendTree(IBoxTree ibt);

		void RemoveNetworkItem(int nIndex);
	}
}
