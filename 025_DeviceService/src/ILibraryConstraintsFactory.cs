/*
 * Builds library constraints: excludes pair a library match with excepted names, filters collect
 * excludes, relationships wrap a filter; defaults supply no-exclude and any-library variants.
 */
using System.Collections.Generic;

namespace DeviceService
{
    public interface ILibraryConstraintsFactory
    {
		ILibraryExclude DefaultExcludeNoLibrary
		{
			get;
		}

		ILibraryFilter DefaultFilterAnyLibrary
		{
			get;
		}

		ILibraryRelationship CreateRelationship(ILibraryFilter filter);

		ILibraryFilter CreateFilter(IEnumerable<ILibraryExclude> excludes);

		ILibraryExclude CreateExclude(MatchLibraryCriteria matchLibrary, IEnumerable<string> excepts);
    }
}
