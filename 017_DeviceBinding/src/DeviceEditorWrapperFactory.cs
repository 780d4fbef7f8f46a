namespace DeviceBinding
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using System;

    /// <summary>
    /// Factory that creates instances of <see cref="IDeviceEditorWrapper"/>.
    /// </summary>
    [TypeGuid("{481867fa-d86a-4752-8231-fe190f577d49}")]
    public class DeviceEditorWrapperFactory : IDeviceEditorWrapperFactory
    {
        /// <summary>
        /// Create an instance of <see cref="IDeviceEditorWrapper"/>,
        /// the device meta object is retrieved with read only access from the given project handle
        /// and object guid.
        /// </summary>
        /// <param name="projectHandle">Handle to project.</param>
        /// <param name="objectGuid">Guid of device meta object.</param>
        /// <returns>An instance of <see cref="IDeviceEditorWrapper"/>.</returns>
        public IDeviceEditorWrapper Create(int projectHandle, Guid objectGuid)
        {
            // The meta object is fetched read-only right away, inside the wrapper constructor.
            return new DeviceEditorWrapper(projectHandle, objectGuid);
        }

        /// <summary>
        /// Creates an instance of <see cref="IDeviceEditorWrapper"/>.
        /// </summary>
        /// <param name="deviceMetaObject">The device meta object.</param>
        /// <returns>An instance of <see cref="IDeviceEditorWrapper"/>.</returns>
        public IDeviceEditorWrapper Create(IMetaObject deviceMetaObject)
        {
            // Uses the given meta object as is, whether it was fetched read-only or for
            // modification.
            return new DeviceEditorWrapper(deviceMetaObject);
        }

        /// <summary>
        /// Create an instance of <see cref="IDeviceEditorWrapper"/>.
        /// The decorated editor is to wrap; Needed to set the correct project handle and device object guid.
        /// </summary>
        /// <param name="editorWrapped">Decorated editor.</param>
        /// <returns>An instance of <see cref="IDeviceEditorWrapper"/>.</returns>
        public IDeviceEditorWrapper Create(IEditor editorWrapped)
        {
            // Throws ArgumentNullException when the editor is null.
            return new DeviceEditorWrapper(editorWrapped);
        }

        /// <summary>
        /// Searches the parameter or one of its sub elements by its sub element path.
        /// </summary>
        /// <param name="parameter">The parameter (if null returns null).</param>
        /// <param name="subElement">The sub element path (optional).</param>
        /// <returns>
        /// The data element of the specified parameter.
        /// </returns>
        public IDataElement GetDataElement(IParameter parameter, string subElement = null)
        {
            // Returns the parameter itself when the path is empty or it has no sub-elements.
            return DeviceEditorWrapper.GetDataElement(parameter, subElement);
        }

        /// <summary>
        /// Searches the connectors with the matching parameterId or one of its sub elements by its sub element path.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <param name="parameterId">The parameter id (if not exists returns null).</param>
        /// <param name="subElement">The sub element path (optional).</param>
        /// <returns>
        /// The data element of the specified parameter.
        /// </returns>
        public IDataElement GetDataElement(IConnector connector, long parameterId, string subElement = null)
        {
            // Returns null when the connector lacks the parameter id.
            return DeviceEditorWrapper.GetDataElement(connector, parameterId, subElement);
        }
    }
}
