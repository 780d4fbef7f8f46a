using System;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// A box whose signature had no inputs or outputs yet while the project was loading: its EN/ENO are checked again
	/// once the project is loaded.
	/// </summary>
	internal class ObjectToCheckAfterProjectLoad
	{
		internal ObjectToCheckAfterProjectLoad(Guid objectGuid, Guid signatureGuid, string stSignatureName)
		{
			ObjectGuid = objectGuid;
			SignatureGuid = signatureGuid;
			SignatureName = stSignatureName;
		}

		internal Guid ObjectGuid { get; }

		internal Guid SignatureGuid { get; }

		internal string SignatureName { get; }
	}
}
