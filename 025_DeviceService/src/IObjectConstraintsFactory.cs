/*
 * Builds an object filter from a set of object factories passed as excludes, wraps a filter in an
 * object relationship, and offers a default filter.
 */
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace DeviceService
{
    public interface IObjectConstraintsFactory
    {
		IObjectFilter DefaultFilterAnyObject
		{
			get;
		}

		IObjectFilter CreateFilter(IEnumerable<IObjectFactory> excludes);

		IObjectRelationship CreateRelationship(IObjectFilter filter);
    }
}
