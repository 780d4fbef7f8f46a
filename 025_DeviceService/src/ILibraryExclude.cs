/*
 * Pairs a library match criterion with a list of excepted names.
 */
using System.Collections.Generic;

namespace DeviceService
{
    public interface ILibraryExclude
    {
		MatchLibraryCriteria MatchLibrary
		{
			get;
		}

		IEnumerable<string> Excepts
		{
			get;
		}
    }
}
