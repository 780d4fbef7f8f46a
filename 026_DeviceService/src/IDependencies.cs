/*
 * Declares, as read-only members, what the device service code takes from one place. These are the
 * constraint factories and services, the parser, engine, event and object managers and the match
 * factories. Two methods return sequences of catalogue customizations and relationship checkers.
 * The interface fixes only the shapes; implementations decide how each is obtained.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Devices;
using CodeBase.CommonInterfaces;
using System.Collections.Generic;
namespace DeviceService
{
	/// <summary>
	/// The platform services and sibling components the plugin reaches through AP.Deps.
	/// </summary>
	internal interface IDependencies
	{
		IDeviceConstraintsFactory DeviceConstraintsFactory { get; }

		/// <summary>
		/// A sequence, so any number of providers, including none, can be supplied.
		/// </summary>
		IEnumerable<IDeviceConstraintsProvider> DeviceConstraintsProviders { get; }

		IDeviceConstraintsService DeviceConstraintsService { get; }

		IDisplayNameParser DisplayNameParser { get; }

		IEngine Engine { get; }

		IEventManager EventMgr { get; }

		ILibraryConstraintsFactory LibraryConstraintsFactory { get; }

		IMatchConnectorFactory MatchConnectorFactory { get; }

		IMatchDeviceFactory MatchDeviceFactory { get; }

		IObjectConstraintsFactory ObjectConstraintsFactory { get; }

		IObjectManager ObjectMgr { get; }

		IEnumerable<IDeviceCatalogueCustom> TryCreateDeviceCatalogueCustoms();

		IEnumerable<IDeviceRelationshipChecker> TryCreateDeviceRelationshipCheckers();
	}
}
