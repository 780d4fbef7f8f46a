// Stands in for the host framework's VisibilityUtil: tells which variables a view hides.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public static class VisibilityUtil
	{
		/// <summary>
		/// A variable is hidden when it carries the 'hide' attribute.
		/// </summary>
		public static bool IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags flags)
		{
			return variable.HasAttribute("hide");
		}
	}
}
