using System;

namespace PELTELOR.ElreVia.Utilities.SystemUtilities
{
	/// <summary>
	/// The format check of one object, identified by its project handle and guid.
	/// </summary>
	public class AdapterFormatCheck : IAdapterFormatCheck
	{
		public int ProjectHandle { get; private set; }

		public Guid ObjectGuid { get; private set; }

		public void Initialize(int nProjectHandle, Guid objectGuid)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}
	}
}
