/*
 * Builds value accessors over either an editor device or a device description. Both kinds share
 * the injected connector lookup and parameter helper; they differ only in the connector provider
 * they wrap. The parameterless constructor takes both dependencies from AP.Deps.
 */
namespace CdsObjectsHelper.Devices.Values.BuiltInConverters
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using CdsObjectsHelper.Devices;
    using CdsObjectsHelper.Devices.Services;
    using CdsObjectsHelper.Editors;
    using CommunityToolkit.Diagnostics;

    [TypeGuid("{5763FAF7-FBDB-4164-9F16-6DD170A2D6FE}")]
    internal class ValueAccessorFactory : IValueAccessorFactory
    {
        private readonly IGetConnector getConnector;
        private readonly IParameterHelper parameterHelper;

        public ValueAccessorFactory()
            : this(CdsObjectsHelper.AP.Deps.GetConnector, CdsObjectsHelper.AP.Deps.ParameterHelper)
        {
        }

        public ValueAccessorFactory(IGetConnector getConnector, IParameterHelper parameterHelper)
        {
            Guard.IsNotNull(getConnector, nameof(getConnector));
            Guard.IsNotNull(parameterHelper, nameof(parameterHelper));

            this.getConnector = getConnector;
            this.parameterHelper = parameterHelper;
        }

        public IValueAccessor Create(IEditorDevice editor)
        {
            Guard.IsNotNull(editor, nameof(editor));
            // Accessors made here can read and write, because the editor provider passes the
            // modifiable flag through to the device object it fetches.
            var connectorProvider = new ConnectorProviderFromEditorDevice(editor, this.getConnector);
            return new ValueAccessor(connectorProvider, this.parameterHelper);
        }

        public IValueAccessor Create(IDeviceDescription deviceDescription)
        {
            Guard.IsNotNull(deviceDescription, nameof(deviceDescription));
            // Accessors made from a description can read only. Every write asks for a modifiable
            // connector, and this provider refuses it, so the write reports false.
            var connectorProvider = new ConnectorProviderFromDeviceDescription(deviceDescription, this.getConnector);
            return new ValueAccessor(connectorProvider, this.parameterHelper);
        }
    }
}
