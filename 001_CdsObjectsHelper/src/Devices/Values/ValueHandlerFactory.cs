/*
 * Creates value handlers bound to one connector of either an editor device or a device
 * description. Each call builds a fresh value accessor for the source through the accessor factory
 * and pairs it with the shared value manager. The parameterless constructor takes both
 * dependencies from AP.Deps.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using CdsObjectsHelper.Editors;
    using CommunityToolkit.Diagnostics;

    [TypeGuid("{411F5573-52C8-41A1-ABC3-F51C2C2DF487}")]
    internal class ValueHandlerFactory : IValueHandlerFactory
    {
        private readonly IValueAccessorFactory valueAccessorFactory;
        private readonly IValueManager valueManager;

        public ValueHandlerFactory()
            : this(CdsObjectsHelper.AP.Deps.ValueAccessorFactory, CdsObjectsHelper.AP.Deps.ValueManager)
        {
        }

        public ValueHandlerFactory(IValueAccessorFactory valueAccessorFactory, IValueManager valueManager)
        {
            Guard.IsNotNull(valueManager, nameof(valueManager));
            Guard.IsNotNull(valueAccessorFactory, nameof(valueAccessorFactory));

            this.valueManager = valueManager;
            this.valueAccessorFactory = valueAccessorFactory;
        }

        public IValueHandler Create(IEditorDevice editor, int connectorId)
        {
            // The source is checked first, so a null editor throws ArgumentNullException here, not
            // inside the accessor factory.
            Guard.IsNotNull(editor, nameof(editor));

            var valueAccessor = this.valueAccessorFactory.Create(editor);
            return this.Create(valueAccessor, connectorId);
        }

        public IValueHandler Create(IDeviceDescription deviceDescription, int connectorId)
        {
            Guard.IsNotNull(deviceDescription, nameof(deviceDescription));

            // Handlers built from a description can read. Any update that needs a write fails:
            // UpdateValue throws and TryUpdateValue returns false.
            var valueAccessor = this.valueAccessorFactory.Create(deviceDescription);
            return this.Create(valueAccessor, connectorId);
        }

        private IValueHandler Create(IValueAccessor valueAccessor, int connectorId)
        {
            // The id is checked after the accessor is built. A negative id throws
            // ArgumentOutOfRangeException only once the accessor already exists.
            Guard.IsGreaterThanOrEqualTo(connectorId, 0, nameof(connectorId));
            return new ValueHandler(connectorId, valueAccessor, this.valueManager);
        }
    }
}
