// Stands in for the host framework's PromptChoice.

namespace PELTELOR.ElreVia.Core
{
	public enum PromptChoice
	{
		OK, OKCancel, YesNo, YesNoCancel,
		OkCancel = OKCancel, YESNO = YesNo, YESNOCANCEL = YesNoCancel
	}
}
