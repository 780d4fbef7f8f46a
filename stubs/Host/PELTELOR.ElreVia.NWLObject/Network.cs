// Stands in for the host framework's Network (the NWL object's network: its box trees, texts and, when written in IL, its IL lines).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.NWLObject
{
	public class Network : INetworkWithIL, ICloneable
	{
		private List<IBoxTree> _trees = new List<IBoxTree>();
		private List<IILStatement> _ilLines = new List<IILStatement>();

		public int Id { get; set; }

		public string Title { get; set; }

		public string Comment { get; set; }

		public string Label { get; set; }

		public bool OutCommented { get; set; }

		public int NetworkItemCount => _trees.Count;

		public IBoxTree GetTree(int nIndex)
		{
			return _trees[nIndex];
		}

		public void AppendTree(IBoxTree ibt)
		{
			_trees.Add(ibt);
		}

		public void RemoveNetworkItem(int nIndex)
		{
			_trees.RemoveAt(nIndex);
		}

		public bool ILActive { get; set; }

		public int ILLineCount => _ilLines.Count;

		public IILStatement GetILLine(int nLine)
		{
			return _ilLines[nLine];
		}

		public void AppendILLine(IILStatement line)
		{
			_ilLines.Add(line);
		}

		public object Clone()
		{
			Network clone = (Network)MemberwiseClone();
			clone._trees = new List<IBoxTree>(_trees);
			clone._ilLines = new List<IILStatement>(_ilLines);
			return clone;
		}
	}
}
