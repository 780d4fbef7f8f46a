/*
 * Object filter exposing a collection of object factories as excludes.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceService
{
    public interface IObjectFilter
    {
		IEnumerable<IObjectFactory> Excludes
		{
			get;
		}
    }
}
