// Stands in for the host framework's StringHelper of the online UI: the text that tells which application and instance an editor shows online.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public static class StringHelper
	{
		/// <summary>
		/// Empty offline; online the instance path, or the application's guid when the editor shows no instance.
		/// </summary>
		public static string GetOnlineStateString(Guid applicationGuid, string stInstancePath)
		{
			if (applicationGuid == Guid.Empty)
				return string.Empty;
			return string.IsNullOrEmpty(stInstancePath) ? applicationGuid.ToString() : stInstancePath;
		}
	}
}
