// Stands in for the host framework's accepted package signature: a package id and version.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class AcceptedPackageSignature : IAcceptedPackageSignature
	{
		public AcceptedPackageSignature(Guid id, Version version)
		{
			Id = id;
			Version = version;
		}

		public Guid Id { get; }

		public Version Version { get; }
	}
}
