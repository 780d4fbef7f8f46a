// Stands in for the host framework's package reference checker: the stand-in's manifests name no references,
// so it checks that each package file of the folder can be read.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.PackageManagement
{
	[TypeGuid("{F774B3F5-A88A-4F1D-B715-8C5B63DF4731}")]
	public class PackageReferenceChecker : IPackageReferenceChecker
	{
		public bool AssertPackageReferences(string packageFolder, out Exception exception)
		{
			exception = null;
			foreach (string file in Directory.GetFiles(packageFolder, "*.package", SearchOption.AllDirectories))
			{
				try
				{
					using (Stream stream = File.OpenRead(file))
						new PackageEngine().LoadManifestFromCompressedPackage(stream, true);
				}
				catch (Exception ex)
				{
					exception = new InvalidDataException(file + ": " + ex.Message, ex);
					return false;
				}
			}
			return true;
		}
	}
}
