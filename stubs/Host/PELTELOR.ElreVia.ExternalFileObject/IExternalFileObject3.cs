// Stands in for the host framework's IExternalFileObject3.
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ExternalFileObject
{
	/// <summary>
	/// Declares an external file's path, modes, file reference and Initialize method.
	/// </summary>
	public interface IExternalFileObject3 : IExternalFileObject
	{
		string Path { get; }

		ReferenceMode ReferenceMode { get; }

		AutoUpdateMode AutoUpdateMode { get; }

		IFileReference FileReference { get; }
		void Initialize(string stPath, ReferenceMode referenceMode, AutoUpdateMode autoUpdateMode);
	}
}
