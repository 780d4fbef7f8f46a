// Stands in for the host framework's file reference of an external file object: the file's path and, for an embedded file, its contents (kept with
// the project in base64), read in when it is made and on each update; a frozen reference is no longer updated.
using System;
using System.IO;
using PELTELOR.ElreVia.Core.External;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostFileReference : GenericObject2, IFileReference
	{
		[DefaultSerialization("Path")]
		public string Path { get; set; }

		[DefaultSerialization("Data")]
		private string _data;

		[DefaultSerialization("Frozen")]
		private bool _frozen;

		[DefaultSerialization("LastModification")]
		public DateTime LastModification { get; private set; }

		[DefaultSerialization("Embedded")]
		public bool Embedded { get; set; }

		[DefaultSerialization("AutoUpdateMode")]
		public AutoUpdateMode AutoUpdateMode { get; set; }

		public string RelativePath => System.IO.Path.GetFileName(Path);

		/// <summary>
		/// The embedded contents, or those of the referenced file (null when it is missing).
		/// </summary>
		public byte[] GetPhysicalData()
		{
			if (Embedded)
				return _data != null ? Convert.FromBase64String(_data) : null;
			return File.Exists(Path) ? File.ReadAllBytes(Path) : null;
		}

		public void Freeze()
		{
			_frozen = true;
		}

		/// <summary>
		/// Reads the file in again.
		/// </summary>
		public void Update()
		{
			if (_frozen)
				throw new InvalidOperationException("The embedded file is fixed and is not updated.");
			_data = Convert.ToBase64String(File.ReadAllBytes(Path));
			LastModification = File.GetLastWriteTime(Path);
		}

		/// <summary>
		/// The CRC-32 of the contents.
		/// </summary>
		public long GetChecksum()
		{
			PELTELOR.ElreVia.Compression.Checksums.Crc32 crc = new PELTELOR.ElreVia.Compression.Checksums.Crc32();
			crc.Update(GetPhysicalData() ?? new byte[0]);
			return crc.Value;
		}

		/// <summary>
		/// An embedded file is edited in a copy written to the temporary folder under its name.
		/// </summary>
		public string GetEditPath()
		{
			if (!Embedded)
				return Path;
			string stEditPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), RelativePath);
			File.WriteAllBytes(stEditPath, GetPhysicalData() ?? new byte[0]);
			return stEditPath;
		}
	}
}
