/*
 * Builds the filter string for a file-open dialog from the fixed project and library entries plus
 * enabled extra filters and converter factories. Each entry keeps a name, its extension patterns
 * and the Guid of its filter or factory (Guid.Empty for project and library). It can later map the
 * chosen filter index, or a file name, back to that Guid.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.FileCommands.Properties;
using PELTELOR.ElreVia.Utilities;

using System;
using System.IO;

namespace PELTELOR.ElreVia.FileCommands
{
	internal class FileOpenFilterCollection
	{
		/// <summary>
		/// Three lists kept in step: index i of each describes entry i. Every pattern is also
		/// collected in _supportedExtensions for the combined entry.
		/// </summary>
		LList<string> _names = new LList<string>();
		LList<string[]> _extensions = new LList<string[]>();
		LList<Guid> _guids = new LList<Guid>();
		LHashSet<string> _supportedExtensions = new LHashSet<string>();

		internal void AddProject()
		{
			AddEntry( Resources.FilterProject, new string[] { "*.project" }, Guid.Empty );
		}

		internal void AddLibrary()
		{
			AddEntry( Resources.FilterLibrary, new string[] { "*.library" }, Guid.Empty );
		}

		internal void AddFilter( IAdditionalFileOpenDialogFilter filter )
		{
			if ( filter == null || !filter.Enabled )
				return;

			AddFilterOrConverter( filter.FileFilter, filter );
		}

		internal void AddConverter( IProjectConverterFactory factory )
		{
			if ( factory == null )
				return;

			AddFilterOrConverter( factory.FileFilter, factory );
		}

		private void AddFilterOrConverter( string fileFilter, object filterOrConverter )
		{
			Guid guid = TypeGuidAttribute.FromObject( filterOrConverter ).Guid;
			// The filter text alternates names and pattern lists, e.g. "A|*.a;*.b|B|*.c" gives
			// entry "A" with "*.a","*.b" and entry "B" with "*.c".
			string[] filters = fileFilter.Split( '|' );
			for ( int i = 0; i < filters.Length; i += 2 )
			{
				string name = filters[ i ];
				string[] extensions = filters[ i + 1 ].Split( ';' );
				AddEntry( name, extensions, guid );
			}
		}

		private void AddEntry( string name, string[] extensions, Guid guid )
		{
			_names.Add( name );
			_extensions.Add( extensions );
			_guids.Add( guid );

			foreach ( string extension in extensions )
			{
				_supportedExtensions.Add( extension );
			}
		}

		internal string GetFilterText()
		{
			string[] names = new string[ _names.Count ];
			for ( int i = 0; i < _names.Count; i++ )
			{
				names[ i ] = string.Format( "{0}\0{1}", _names[ i ], string.Join( ";", _extensions[ i ] ) );
			}

			string[] supportedExtensions = new string[ _supportedExtensions.Count ];
			_supportedExtensions.CopyTo( supportedExtensions );
			string supported = string.Format( "{0}\0{1}", Resources.FilterSupported, string.Join( ";", supportedExtensions ) );
			// Pairs are separated by null characters and end with a double null. The combined
			// "supported" entry comes first, e.g.
			// "Supported\0*.project;*.library\0Project\0*.project\0Library\0*.library\0\0".
			return string.Format( "{0}\0{1}", supported, string.Join( "\0", names ) ) + "\0\0";
		}

		internal bool GetConverterFactoryOrFilterGuid( string fileName, int filterIndex, out Guid filterOrConverterFactoryGuid )
		{
			// Index 0 is the combined entry, so the file is tested against every pattern in entry
			// order, and the first match wins.
			if ( filterIndex == 0 )
			{
				for ( int i = 0; i < _extensions.Count; i++ )
				{
					for ( int e = 0; e < _extensions[ i ].Length; e++ )
					{
						if ( MatchesExtension( fileName, _extensions[ i ][ e ] ) )
						{
							filterOrConverterFactoryGuid = _guids[ i ];
							return true;
						}
					}
				}
				filterOrConverterFactoryGuid = Guid.Empty;
				return false;
			}
			else
			{
				// Because the combined entry takes dialog index 0, entry i sits at index i + 1.
				filterOrConverterFactoryGuid = _guids[ filterIndex - 1 ];
				return true;
			}
		}

		private static bool MatchesExtension( string fileName, string pattern )
		{
			// Matches by listing files in the file's own directory that fit the pattern and
			// comparing full paths case-insensitively, so only a file that exists on disk can
			// match.
			foreach ( string matchingFile in Directory.GetFiles( Path.GetDirectoryName( fileName ), pattern, SearchOption.TopDirectoryOnly ) )
			{
				if ( string.Equals( Path.GetFullPath( matchingFile ), Path.GetFullPath( fileName ), StringComparison.InvariantCultureIgnoreCase ) )
					return true;
			}
			return false;
		}
	}
}
