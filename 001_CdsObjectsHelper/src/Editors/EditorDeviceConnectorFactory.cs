/*
 * Gives callers a connector-shaped view of a device editor. Create wraps the editor in a value
 * accessor obtained from AP.Deps.ValueAccessorFactory and pairs it with a connector id. Each
 * GetParameter call then forwards that stored id, together with the parameter id and the
 * modifiable flag, to the accessor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Devices.Values;
using CommunityToolkit.Diagnostics;

namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// Opens one connector of an edited device, reached through a value accessor on the editor.
    /// </summary>
    [TypeGuid("{0E5B2D7A-3C41-4F6B-8A9D-5F1E2B3C4D6A}")]
    internal class EditorDeviceConnectorFactory : IEditorDeviceConnectorFactory
    {
        public IEditorDeviceConnector Create(IEditorDevice editor, int connectorId)
        {
            // A null editor fails here with an argument error, before any value accessor is built
            // around it.
            Guard.IsNotNull(editor, nameof(editor));
            return new EditorDeviceConnector(AP.Deps.ValueAccessorFactory.Create(editor), connectorId);
        }

        private class EditorDeviceConnector : IEditorDeviceConnector
        {
            private readonly IValueAccessor valueAccessor;
            private readonly int connectorId;

            public EditorDeviceConnector(IValueAccessor valueAccessor, int connectorId)
            {
                this.valueAccessor = valueAccessor;
                this.connectorId = connectorId;
            }

            /// <summary>
            /// modifiable is passed through unchanged; because it defaults to false, calls that
            /// omit it pass false to the accessor.
            /// </summary>
            public IParameter GetParameter(long parameterId, bool modifiable = false)
            {
                return this.valueAccessor.GetParameter(this.connectorId, parameterId, modifiable);
            }
        }
    }
}
