// Stands in for the host framework's external file object: it holds a file in the project through its file reference; every reference mode but
// Ref embeds the file's contents, and EmbFixed freezes them.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ExternalFileObject
{
	[TypeGuid("{A56744FF-693F-4597-95F9-0E1C529FFFC2}")]
	public class HostExternalFileObject : HostObject, IExternalFileObject4
	{
		[DefaultSerialization("ReferenceMode")]
		public ReferenceMode ReferenceMode { get; private set; }

		[DefaultSerialization("FileReference")]
		private HostFileReference _fileReference = new HostFileReference();

		public string Path => _fileReference.Path;

		public AutoUpdateMode AutoUpdateMode => _fileReference.AutoUpdateMode;

		public IFileReference FileReference => _fileReference;

		public void Initialize(string stPath, ReferenceMode referenceMode, AutoUpdateMode autoUpdateMode)
		{
			ReferenceMode = referenceMode;
			_fileReference = new HostFileReference { Path = stPath, Embedded = referenceMode != ReferenceMode.Ref, AutoUpdateMode = autoUpdateMode };
			if (_fileReference.Embedded)
				_fileReference.Update();
			if (referenceMode == ReferenceMode.EmbFixed)
				_fileReference.Freeze();
		}
	}
}
