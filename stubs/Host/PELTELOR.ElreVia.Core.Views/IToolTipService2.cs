// Stands in for the host framework's IToolTipService2.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IToolTipService2
	{
		void SetToolTipCommentSizeCallback(ToolTipCommentSizeCallback callback);

		string CreateInfoToolTip(string stInfo);

		string CreateWatchBoxToolTip(PELTELOR.ElreVia.Core.Online.IOnlineVarRef onlineVarRef, PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef, string stValue);
	}
}
