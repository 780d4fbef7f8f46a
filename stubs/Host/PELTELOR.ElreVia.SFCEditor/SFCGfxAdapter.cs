// Stands in for the SFC graphical editor's SFCGfxAdapter: holds the cells of a chart, each tagged with its element id.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SFCEditor
{
	public class SFCGfxAdapter
	{
		public List<SFCCell> Cells { get; } = new List<SFCCell>();

		/// <summary>
		/// The nIndex-th cell tagged with the element id, or null.
		/// </summary>
		public SFCCell GetCell(long nId, int nIndex)
		{
			return Cells.Where(cell => Equals(cell.Tag, nId)).ElementAtOrDefault(nIndex);
		}

		public void AddCell(SFCCell cell)
		{
			Cells.Add(cell);
		}

		public void RemoveCell(SFCCell cell)
		{
			Cells.Remove(cell);
		}
	}
}
