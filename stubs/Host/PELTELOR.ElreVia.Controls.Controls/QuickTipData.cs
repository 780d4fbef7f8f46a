// Stands in for the host framework's QuickTipData: what a quick tip of the source text editor shows.
namespace PELTELOR.ElreVia.Controls.Controls
{
	public struct QuickTipData
	{
		public string Text { get; set; }
	}
}
