// Stands in for the host framework's accepted package signature service: it reads a list of "{id};{version}" lines.
// No signing service is rebuilt, so a signature compares equal only when it was verified and has a certificate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
	[TypeGuid("{BF8B1FDE-8F98-446C-A899-506B7148FE5A}")]
	public class AcceptedPackageSignatureService : IAcceptedPackageSignatureService
	{
		public IAcceptedPackageSignature[] DeserializeArray(Stream stream)
		{
			var result = new List<IAcceptedPackageSignature>();
			using (var reader = new StreamReader(stream))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string[] parts = line.Split(';');
					if (parts.Length != 2 || !Guid.TryParse(parts[0], out Guid id) || !Version.TryParse(parts[1], out Version version))
					{
						if (line.Trim().Length == 0)
							continue;
						return null;
					}
					result.Add(new AcceptedPackageSignature(id, version));
				}
			}
			return result.ToArray();
		}

		public bool Compare(IAcceptedPackageSignature acceptedPackageSignature, SignatureVerificationStates state, X509Certificate2 eeCert, DateTime tsaResponseTime, X509Certificate2 tsaCert)
		{
			return acceptedPackageSignature != null && state.HasFlag(SignatureVerificationStates.Valid | SignatureVerificationStates.Verified) && eeCert != null;
		}
	}
}
