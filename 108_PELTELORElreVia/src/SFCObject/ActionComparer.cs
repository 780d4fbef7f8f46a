using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Orders action associations by their variable name, ignoring case as IEC identifiers do.
	/// </summary>
	internal class ActionComparer : IComparer<ISFCActionAssociation>
	{
		public static readonly ActionComparer Default = new ActionComparer();

		public int Compare(ISFCActionAssociation x, ISFCActionAssociation y)
		{
			return string.Compare(x.VariableName, y.VariableName, StringComparison.OrdinalIgnoreCase);
		}
	}
}
