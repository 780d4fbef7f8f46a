/*
 * Read-only view of one directory entry: name, timestamps, file or directory flags and size.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
	[ReleasedInterface]
	[VersionHint("3.5.9.0")]
	public interface IScriptDirectoryInfo
	{
		string name { get; }
		DateTime creation_time { get; }
		DateTime last_access_time { get; }
		DateTime last_modification_time { get; }
		bool is_directory { get; }
		bool is_file { get; }
		/// <summary>
		/// Unsigned 32-bit, so at most 4294967295.
		/// </summary>
		uint size { get; }
		Core.Online.AdditionalDirInfo additional_dir_info { get; }
	}
}
