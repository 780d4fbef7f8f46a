/*
 * Creates library match criteria from a company string, combines several into one, and offers a
 * match-any default.
 */
using System.Collections.Generic;

namespace DeviceService
{
    public interface IMatchLibraryFactory
    {
		MatchLibraryCriteria DefaultMatchAnyLibrary
		{
			get;
		}

		MatchLibraryCriteria Create(string company);

		MatchLibraryCriteria CreateAny(IEnumerable<MatchLibraryCriteria> matches);
    }
}
