// Stands in for the host framework's IAcceptedPackageSignature: a package whose signature is accepted.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IAcceptedPackageSignature
	{
		Guid Id { get; }

		Version Version { get; }
	}
}
