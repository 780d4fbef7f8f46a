/*
 * Library filter exposing only its collection of exclude rules.
 */
using System.Collections.Generic;

namespace DeviceService
{
    public interface ILibraryFilter
    {
		IEnumerable<ILibraryExclude> Excludes
		{
			get;
		}
    }
}
