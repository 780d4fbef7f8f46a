// Stands in for the host framework's ParamType.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum ParamType
	{
		vt_i1,
		vt_ui1,
		vt_i2,
		vt_ui2,
		vt_i4,
		vt_ui4,
		vt_i8,
		vt_ui8,
		vt_wchar,
		vt_r4,
		vt_r8,
		vt_bool,
		vt_lpstr,
		vt_bstr
	}
}
