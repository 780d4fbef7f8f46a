// Stands in for the host framework's Folding: whether the source text editor shows folding marks.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public enum Folding
	{
		None,
		IndicatorControl
	}
}
