using System;

namespace PELTELOR.ElreVia.Utilities.SystemUtilities
{
	/// <summary>
	/// Checks the format of names and expressions for the object it is initialized with.
	/// </summary>
	public interface IAdapterFormatCheck
	{
		void Initialize(int nProjectHandle, Guid objectGuid);
	}
}
