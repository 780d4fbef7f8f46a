// Stands in for the host framework's IFileReference.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IFileReference
	{
		DateTime LastModification { get; }

		string RelativePath { get; }

		bool Embedded { get; set; }

		PELTELOR.ElreVia.Core.External.AutoUpdateMode AutoUpdateMode { get; set; }

		byte[] GetPhysicalData();

		void Freeze();

		void Update();

		long GetChecksum();

		string GetEditPath();
	}
}
