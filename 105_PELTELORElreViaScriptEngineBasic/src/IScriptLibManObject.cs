using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality {

	/// <summary>
	/// Provides access to a libman instances
	/// </summary>
	[ReleasedInterface]
    [Extends("All library manager objects", "3.4.3.0", typeof(IScriptObject))]
	public interface IScriptLibManObject : IScriptLibManObjectMarker {

		/// <summary>
		/// return the list of all library names
		/// </summary>
		/// <param name="recursive">specifies whether the libraries referenced by other libraries should be included.</param>
		IList<string> get_libraries([Optional] bool recursive);

		/// <summary>
		/// add a library with given name
		/// throws an exception if library could not be found.
		/// The matching version will be determined automatically when adding the library. 
		/// </summary>
		/// <param name="name">the name of the library</param>
		void add_library(string name);

		/// <summary>
		/// add a library with given name and default resolution.
		/// A placeholder will be created which attempts to resolve to the given default version.
		/// throws an exception if the "version" specifier cannot be used to find a suitable library.
		/// </summary>
		/// <param name="name">the name of the library</param>
		/// <param name="default_resolution">the default resolution for this placeholder. Normally " *" is used here.</param>
		void add_placeholder(string name, string default_resolution);

		/// <summary>
		/// remove the library with given name from the library manager
		/// throws an exception if the library is not currently contained in the library manager
		/// </summary>
		/// <param name="name">the name of the library</param>
		void remove_library(string name);
	}

	/// <summary>
	/// Adds library handling with IManagedLib objects as well as by name, plus access to the
	/// current references.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.5.0")]
	public interface IScriptLibManObject2 : IScriptLibManObject
	{
		/// <summary>
		/// Gets an object representing the current library references.
		/// </summary>
		IScriptLibraryReferences references { get; }

		/// <summary>
		/// Adds a specific library.
		/// </summary>
		/// <param name="library">The library to add.</param>
		void add_library(IManagedLib library);

		/// <summary>
		/// add a library with given name and default resolution.
		/// A placeholder will be created which attempts to resolve to the given default version.
		/// throws an exception if the "version" specifier cannot be used to find a suitable library.
		/// </summary>
		/// <param name="name">the name of the library</param>
		/// <param name="default_resolution">the default resolution for this placeholder.</param>
		void add_placeholder(string name, IManagedLib default_resolution);
	}

	/// <summary>
	/// Adds download of missing libraries. The ELREVIA user interface stays blocked until every
	/// download has finished.
	/// </summary>
	[ReleasedInterface]
	[VersionHint("3.5.17.0")]
	public interface IScriptLibManObject3 : IScriptLibManObject2
	{
		/// <summary>
		/// Download missing libraries from the repository. This method blocks the user interface within ELREVIA until all downloads have successfully completed.
		/// </summary>
		void download_missing_libraries();
	}
}
