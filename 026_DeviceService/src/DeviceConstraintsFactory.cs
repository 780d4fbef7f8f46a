/*
 * Builds device constraints, relationships, filters and includes, and exposes shared default
 * includes and filters that match any device or connector. The defaults are static lazies created
 * through AP.Deps.DeviceConstraintsFactory, the injected shared factory, rather than through this
 * instance. Reading the any-device filter for the first time also creates the any-device include.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Devices;
namespace DeviceService
{
	[TypeGuid("{639ef6dd-0120-4343-a8aa-ff76b001bb0f}")]
	public class DeviceConstraintsFactory : IDeviceConstraintsFactory
	{
		/// <summary>
		/// Passing XElement.EmptySequence gives the default include an empty interface-name list.
		/// </summary>
		private static readonly Lazy<IDeviceInclude> LazyDefaultIncludeAnyDevice = new Lazy<IDeviceInclude>(() => AP.Deps.DeviceConstraintsFactory.CreateInclude(XElement.EmptySequence, AP.Deps.MatchDeviceFactory.DefaultMatchAnyDevice));

		private static readonly Lazy<IDeviceInclude> LazyDefaultIncludeAnyConnector = new Lazy<IDeviceInclude>(() => AP.Deps.DeviceConstraintsFactory.CreateInclude(AP.Deps.MatchConnectorFactory.DefaultMatchAnyConnector));

		/// <summary>
		/// Wraps the single any-device include in a filter without passing a child-count limit.
		/// </summary>
		private static readonly Lazy<IDeviceFilter> LazyDefaultFilterAnyDevice = new Lazy<IDeviceFilter>(() => AP.Deps.DeviceConstraintsFactory.CreateFilter(new IDeviceInclude[1] { AP.Deps.DeviceConstraintsFactory.DefaultIncludeAnyDevice }));

		public IDeviceFilter DefaultFilterAnyDevice => LazyDefaultFilterAnyDevice.Value;

		public IDeviceInclude DefaultIncludeAnyDevice => LazyDefaultIncludeAnyDevice.Value;

		public IDeviceInclude DefaultIncludeAnyConnector => LazyDefaultIncludeAnyConnector.Value;

		/// <summary>
		/// Forwards to the DeviceConstraints constructor that takes no connector relationships, so
		/// the result has none.
		/// </summary>
		public IDeviceConstraints CreateConstraints(MatchDeviceCriteria matchPlc, IEnumerable<IDeviceRelationship> deviceRelationships = null, ILibraryRelationship libraryRelationship = null, IObjectRelationship objectRelationship = null)
		{
			return new DeviceConstraints(matchPlc, deviceRelationships, libraryRelationship, objectRelationship);
		}

		public IDeviceConstraints CreateConstraints(MatchDeviceCriteria matchPlc, IEnumerable<IDeviceRelationship> deviceRelationships = null, IEnumerable<IConnectorRelationship> connectorRelationships = null, ILibraryRelationship libraryRelationship = null, IObjectRelationship objectRelationship = null)
		{
			return new DeviceConstraints(matchPlc, deviceRelationships, connectorRelationships, libraryRelationship, objectRelationship);
		}

		public IDeviceRelationship CreateRelationship(MatchDeviceCriteria matchDevice, IDeviceFilter filter)
		{
			return new DeviceRelationship(matchDevice, filter);
		}

		public IConnectorRelationship CreateConnectorRelationship(MatchConnectorCriteria matchConnector, IDeviceFilter filter)
		{
			return new ConnectorRelationship(matchConnector, filter);
		}

		public IDeviceFilter CreateFilter(IEnumerable<IDeviceInclude> includes, int? maxChildrenCount = null)
		{
			return new DeviceFilter(includes, maxChildrenCount);
		}

		public IDeviceInclude CreateInclude(IEnumerable<XElement> interfacesElements, MatchDeviceCriteria matchDevice, int? maxCount = null)
		{
			List<string> list = new List<string>();
			// Null input or the EmptySequence instance skips parsing and leaves an empty interface
			// array.
			if (interfacesElements != null && interfacesElements != XElement.EmptySequence)
			{
				foreach (XElement interfacesElement in interfacesElements)
				{
					// Only direct Interface children of each element are read. For an element
					// holding Interface Name="A" and Interface Name="B", the list becomes A, B,
					// and names across several elements keep their input order.
					foreach (XElement item in interfacesElement.XPathSelectElements("./Interface"))
					{
						XAttribute xAttribute = item.Attribute("Name");
						list.Add(xAttribute.Value);
					}
				}
			}
			return new DeviceInclude(list.ToArray(), matchDevice, maxCount);
		}

		/// <summary>
		/// Uses DeviceInclude's connector-only constructor, which is also how the any-connector
		/// default is built.
		/// </summary>
		public IDeviceInclude CreateInclude(MatchConnectorCriteria matchConnector)
		{
			return new DeviceInclude(matchConnector);
		}
	}
}
