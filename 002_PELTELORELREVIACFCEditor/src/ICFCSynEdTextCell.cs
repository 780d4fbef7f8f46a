#region Using directives
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
#endregion

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// SynEdit 用テキストセルの機能を提供します。
	/// </summary>
	internal interface ICFCSynEdTextCell : ICFCTextCell
	{
		/// <summary>
		/// 特別な文字列か
		/// </summary>
		bool AutoTextPrepared { get; set; }
	}
}
