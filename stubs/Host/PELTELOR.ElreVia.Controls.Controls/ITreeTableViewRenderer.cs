// Stands in for the host framework's ITreeTableViewRenderer.
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
	public interface ITreeTableViewRenderer
	{
		void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g);

		int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g);

		Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g);

		string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex);
	}
}
