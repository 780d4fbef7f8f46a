// Stands in for the host framework's ITargetDescription.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ITargetDescription
	{
		IDeviceAddress Address { get; }

		string Name { get; }

		string TypeName { get; }

		ITargetIdent Ident { get; }

		IDeviceAddress ParentAddress { get; }

		bool LockToCache { get; }
	}
}
