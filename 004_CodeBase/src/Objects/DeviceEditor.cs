/*
 * Reads and writes device parameter values on top of GenericEditor. A value is addressed by a
 * connector, given by id or by predicate, then a parameter id and an optional slash-separated
 * sub-element path. The last connector and parameter found are cached; the cache is cleared when
 * the meta object changes or when a modifiable object is requested while a read-only one is held.
 * Reads go through the read-only object. A write first reads the current value and, only when it
 * differs, fetches the element again from the modifiable object and assigns it. Changes reach the
 * object manager through the inherited Save.
 */
namespace CodeBase.Objects
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    [Obsolete("Duplicate code. Use 'CdsObjectsHelper.Editors.IEditorDevice'.")]
    public class DeviceEditor : GenericEditor
    {
        /// <summary>
        /// Reused while it still satisfies the selector and no upgrade from read-only to modifiable
        /// is requested.
        /// </summary>
        private IConnector _lastConnector;

        /// <summary>
        /// Matched only by Id, so it must belong to _lastConnector; ClearLastInstances therefore
        /// resets both fields together.
        /// </summary>
        private IParameter _lastParameter;

        public DeviceEditor(int projectHandle, Guid objectGuid)
            : this()
        {
            this.SetObject(projectHandle, objectGuid);
        }

        public DeviceEditor(IMetaObject metaObject)
            : this()
        {
            this.SetObject(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        public DeviceEditor(IMetaObjectStub mos)
            : this()
        {
            this.SetObject(mos.ProjectHandle, mos.ObjectGuid);
        }

        /// <summary>
        /// Every public constructor chains here, so the cache is dropped on each MetaObject
        /// assignment, including the null assignments made by SetObject, reload and save.
        /// </summary>
        private DeviceEditor()
        {
            this.MetaObjectChanged += (s, e) => this.ClearLastInstances();
        }

        [SuppressMessage("Microsoft.Design", "CA1023:IndexersShouldNotBeMultidimensional", Justification = "The MasterTool code will be only C# compatible.")]
        public string this[int connectorId, long paramId, string subElementName = null, bool isIgnoreNull = false]
        {
            get
            {
                var selector = new SelectConnectorById(connectorId);
                return this.GetValue(selector.Select, paramId, subElementName, isIgnoreNull);
            }

            set
            {
                var selector = new SelectConnectorById(connectorId);
                this.SetValue(value, selector.Select, paramId, subElementName, isIgnoreNull);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1023:IndexersShouldNotBeMultidimensional", Justification = "The MasterTool code will be only C# compatible.")]
        public string this[Func<IConnector, bool> selectConnector, long paramId, string subElementName = null, bool isIgnoreNull = false]
        {
            get
            {
                return this.GetValue(selectConnector, paramId, subElementName, isIgnoreNull);
            }

            set
            {
                this.SetValue(value, selectConnector, paramId, subElementName, isIgnoreNull);
            }
        }

        /// <summary>
        /// Return the device for read purpose only.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "To keep the same interface from 3S original code.")]
        public IDeviceObject GetDeviceToRead()
        {
            return (IDeviceObject)this.GetObjectToRead().Object;
        }

        /// <summary>
        /// Return the device for all editions!!!
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "To keep the same interface from 3S original code.")]
        public IDeviceObject GetDeviceToModify()
        {
            // Moving from a read-only to a modifiable object replaces the meta object, so
            // connectors and parameters cached from the read-only copy must not be reused.
            if (!this.IsToModify)
            {
                this.ClearLastInstances();
            }

            return (IDeviceObject)this.GetObjectToModify().Object;
        }

        /// <summary>
        /// To keep the code compatible with 3S original code.
        /// </summary>
        /// <param name="isToModify">Indicate if the returned object is to modify or read only.</param>
        /// <returns>The device object.</returns>
        public IDeviceObject GetDevice(bool isToModify)
        {
            if (isToModify)
            {
                return this.GetDeviceToModify();
            }

            return this.GetDeviceToRead();
        }

        /// <summary>
        /// Get the connector with support for to modify object (the default is only to read).
        /// </summary>
        /// <param name="connectorId">The connector Id.</param>
        /// <param name="isToModify">Indicate if the returned object is to modify or read only.</param>
        /// <returns>The connector.</returns>
        public IConnector GetConnector(int connectorId, bool isToModify = false)
        {
            var selector = new SelectConnectorById(connectorId);
            return this.GetConnector(selector.Select, isToModify);
        }

        public IConnector GetConnector(Func<IConnector, bool> selectConnector, bool isToModify = false)
        {
            // The lookup is repeated when nothing is cached, when the cached connector fails this
            // selector, or when a modifiable connector is wanted while only a read-only object is
            // held. A read-only request while a modifiable object is held reuses the modifiable
            // connector. A failed lookup caches null, so the next call searches again.
            if (this._lastConnector == null || !selectConnector(this._lastConnector) || (!this.IsToModify && isToModify))
            {
                this.ClearLastInstances();
                this._lastConnector = this.GetDevice(isToModify).Connectors.Cast<IConnector>().FirstOrDefault(selectConnector);
                return this._lastConnector;
            }

            return this._lastConnector;
        }

        public IParameter GetParameter(int connectorId, long paramId, bool isToModify = false)
        {
            var selector = new SelectConnectorById(connectorId);
            return this.GetParameter(selector.Select, paramId, isToModify);
        }

        public IParameter GetParameter(Func<IConnector, bool> selectConnector, long paramId, bool isToModify = false)
        {
            var connector = this.GetConnector(selectConnector, isToModify);
            if (connector == null)
            {
                return null;
            }

            // A change of connector has already cleared this cache in GetConnector. An unknown
            // parameter id yields null, and that null is cached.
            if (this._lastParameter == null || this._lastParameter.Id != paramId)
            {
                this._lastParameter = connector.HostParameterSet.Contains(paramId) ? connector.HostParameterSet.GetParameter(paramId) : null;
            }

            return this._lastParameter;
        }

        public IDataElement GetDataElement(int connectorId, long paramId, string subElementName = null, bool isToModify = false)
        {
            var selector = new SelectConnectorById(connectorId);
            return this.GetDataElement(selector.Select, paramId, subElementName, isToModify);
        }

        public IDataElement GetDataElement(Func<IConnector, bool> selectConnector, long paramId, string subElementName = null, bool isToModify = false)
        {
            var parameter = this.GetParameter(selectConnector, paramId, isToModify);
            if (parameter == null)
            {
                return null;
            }

            // A null, empty or whitespace path returns the parameter itself.
            if (!string.IsNullOrWhiteSpace(subElementName))
            {
                if (!parameter.HasSubElements)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.InvariantCulture, "The parameter '{0}' from device '{1}' has not sub-elements.", parameter.Id, this.GetDeviceToRead().MetaObject.Name));
                }

                // Each segment descends one level. For example, 'A/B' goes from the parameter to
                // child 'A' and then to its child 'B'. A missing segment returns null, whereas a
                // parameter with no sub-elements at all throws.
                string[] subElementArray = subElementName.Split('/');
                IDataElement dataElement = parameter;

                foreach (var item in subElementArray)
                {
                    if (dataElement.SubElements.Contains(item))
                    {
                        dataElement = dataElement[item];
                    }
                    else
                    {
                        return null;
                    }
                }

                return dataElement;
            }

            return parameter;
        }

        private void ClearLastInstances()
        {
            this._lastConnector = null;
            this._lastParameter = null;
        }

        private string GetValue(Func<IConnector, bool> selectConnector, long paramId, string subElementName = null, bool isIgnoreNull = false)
        {
            var dataElement = this.GetDataElement(selectConnector, paramId, subElementName);
            if (dataElement == null && isIgnoreNull)
            {
                return null;
            }

            return dataElement.Value;
        }

        private void SetValue(string value, Func<IConnector, bool> selectConnector, long paramId, string subElementName = null, bool isIgnoreNull = false)
        {
            // The first lookup is read-only, so an unchanged value never causes a modifiable
            // object to be fetched. Only a differing value triggers the second lookup with
            // isToModify true, which reloads the connector from the modifiable object before
            // assigning.
            var dataElement = this.GetDataElement(selectConnector, paramId, subElementName);
            if (dataElement != null)
            {
                if (dataElement.Value != value)
                {
                    this.GetDataElement(selectConnector, paramId, subElementName, true).Value = value;
                }
            }
            else if (!isIgnoreNull)
            {
                throw new ArgumentException("The DataElement doesn't exist and 'isIgnoreNull' is not enabled.", "isIgnoreNull");
            }
        }

        /// <summary>
        /// Holds the id so that its Select method can serve as the Func&lt;IConnector, bool&gt;
        /// predicate used by the selector overloads.
        /// </summary>
        private class SelectConnectorById
        {
            private readonly int _connectorId;

            public SelectConnectorById(int connectorId)
            {
                this._connectorId = connectorId;
            }

            public bool Select(IConnector connector)
            {
                return connector.ConnectorId == this._connectorId;
            }
        }
    }
}
