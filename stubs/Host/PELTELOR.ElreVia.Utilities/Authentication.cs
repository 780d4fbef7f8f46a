// Stands in for the host framework's Authentication helper, a sign-in prompt of the operating system: the stand-in shows none, so no credentials are entered.
using System;

namespace PELTELOR.ElreVia.Utilities
{
	public static class Authentication
	{
		public static bool PromptForPassword(IntPtr hwndParent, string stTarget, string stCaption, string stMessage, bool bSaveChecked, bool bShowSave, out string stUserName, out string stPassword)
		{
			stUserName = null;
			stPassword = null;
			return false;
		}
	}
}
