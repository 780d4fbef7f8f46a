// Stands in for the host framework's OptionEventHandler.

namespace PELTELOR.ElreVia.Core.Options
{
	public delegate void OptionEventHandler(object sender, OptionEventArgs e);
}
