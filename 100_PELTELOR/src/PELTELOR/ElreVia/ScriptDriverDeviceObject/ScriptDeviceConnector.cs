/*
 * Represents one connector for scripts by remembering only its parent set and its connector id,
 * and resolves the actual connector from the parent's current collection on every property read.
 * Reads pass through Connector. Writes, such as io_always_mapping and host parameter changes
 * through IParameterSetContainer, run inside the parent's PerformWithWriteableCopy and look the
 * connector up again by id in the writeable collection. Two wrappers are equal when their ids
 * match and their parent sets are equal.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    class ScriptDeviceConnector
        : IScriptDeviceConnector3, IScriptDeviceConnectorForPatches, IEquatable<IScriptDeviceConnector>, IEquatable<ScriptDeviceConnector>, IParameterSetContainer, IScriptConnector2
    {
        readonly ScriptConnectorSet _parent;
        readonly int _connectorId;

        /// <summary>
        /// Resolved anew on each access, so the wrapper follows the parent's current state; GetById
        /// is used when the collection supports it, otherwise the linear scan below.
        /// </summary>
        internal IConnector Connector
        {
            get
            {
                if (this._parent.Connectors2 != null)
                    return this._parent.Connectors2.GetById(this._connectorId);
                else
                    return GetConnectorById(this._connectorId, this._parent.Connectors);
            }
        }

        /// <summary>
        /// The action receives the connector with the same id from the parent's writeable
        /// collection, not the readable one that Connector returns.
        /// </summary>
        internal void PerformWithWriteableCopy<TConnector>(Action<TConnector> action) where TConnector: IConnector
        {
            this._parent.PerformWithWriteableCopy((coll) =>
                action((TConnector)coll.GetById(this._connectorId)));
        }

        /// <summary>
        /// Returns the first connector with the given id, or null when none matches or the
        /// collection is empty.
        /// </summary>
        public static IConnector GetConnectorById(int id, IConnectorCollection cc)
        {
            foreach (IConnector conn in cc)
                if (conn.ConnectorId == id)
                    return conn;

            return null;
        }

        /// <summary>
        /// Hands the host parameter set of this connector, located again by id inside a writeable
        /// copy, to the action.
        /// </summary>
        void IParameterSetContainer.PerformWithWriteableCopy(Action<IParameterSet> action)
        {
            _parent.PerformWithWriteableCopy((collection) =>
            {
                action(collection.GetById(_connectorId).HostParameterSet);
            });
        }

        #region IScriptDeviceConnector Members

        public int module_type
        {
            get { return this.Connector.ModuleType; }
        }

        public string @interface
        {
            get { return this.Connector.Interface; }
        }

        public string interface_name
        {
            get { return this.Connector.VisibleInterfaceName; }
        }

        public int connector_id
        {
            get { return this._connectorId; }
        }

        public int host_path
        {
            get { return this.Connector.HostPath; }
        }

        public PELTELOR.ElreVia.DeviceObject.ConnectorRole connector_role
        {
            get { return this.Connector.ConnectorRole; }
        }

        public bool is_explicit
        {
            get { return this.Connector.IsExplicit; }
        }

        /// <summary>
        /// A new wrapper is built around this connector on each read.
        /// </summary>
        public IScriptDeviceParameterSet host_parameters
        {
            get { return new ScriptDeviceParameterSet(this); }
        }

        /// <summary>
        /// Liefert das .NET-Interface PELTELOR.ElreVia.DeviceObject.IParameterSet, aus dem die Verbindung herausgefunden wird.
        /// </summary>
        public IParameterSet ParameterSet
        {
            get { return this.Connector.HostParameterSet; }
        }

        #endregion

        public System.Collections.Generic.IList<object> additional_interfaces
        {
            get
            {
                // Connectors without IConnector7, or with no additional interfaces, yield an empty
                // tuple rather than null.
                if (this.Connector is IConnector7 tConnector7)
                {
                    var tAdditionalInterfaces = tConnector7.AdditionalInterfaces;
                    if (tAdditionalInterfaces != null)
                        return APEnvironment.ScriptEngine.CreatePythonTuple(tAdditionalInterfaces.ToArray());
                }
                return APEnvironment.ScriptEngine.CreatePythonTuple(Array.Empty<object>());
            }
        }


        #region IScriptDeviceConnector2 Members

        public IExtendedObject<IScriptObject> get_device_object()
        {
            return this._parent.get_device_object();
        }

        public IScriptDeviceConnectorSet parent
        {
            get { return this._parent; }
        }

        /// <summary>
        /// Only the id is captured; the connector object itself is not kept.
        /// </summary>
        public ScriptDeviceConnector(ScriptConnectorSet parent, IConnector connector)
        {
            this._parent = parent;
            this._connectorId = connector.ConnectorId;
        }

        #endregion

        #region IEquatable<IScriptDeviceConnector> implementation

        /// <summary>
        /// Parent sets are compared through Equals(object), which matches ScriptConnectorSet by
        /// device object or by description.
        /// </summary>
        public bool Equals(IScriptDeviceConnector other)
        {
            if (other == null)
                return false;

            if (other.connector_id != connector_id)
                return false;

            return other.parent.Equals((object)parent);
        }

        public bool Equals(ScriptDeviceConnector other)
        {
            return Equals(other as IScriptDeviceConnector);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IScriptDeviceConnector);
        }

        /// <summary>
        /// Example: id 4 in a set whose hash is 100 gives 4 * 13 + 100 = 152.
        /// </summary>
        public override int GetHashCode()
        {
            return _connectorId * 13 + this._parent.GetHashCode();
        }
        #endregion

        public bool io_always_mapping
        {
            get
            {
                // Reads false for connectors that do not implement IConnector6.
                if (!(this.Connector is IConnector6 tConnector6))
                    return false;

                return tConnector6.AlwaysMapping;
            }
            set
            {
                // An unchanged value returns before any writeable copy is made.
                if (value == this.io_always_mapping)
                    return;

                this._parent.PerformWithWriteableCopy((collection) =>
                {
                    var tConnector = (IConnector6)collection.GetById(this._connectorId);

                    // Throws InvalidOperationException inside the writeable-copy action when the
                    // connector has always-mapping disabled, so the value is not set.
                    if (tConnector is IConnector9 tConnector9 && tConnector9.AlwaysMappingDisabled)
                        throw new InvalidOperationException(Strings.AlwaysMappingDisabledMessage);

                    tConnector.AlwaysMapping = value;
                });
            }
        }

        public IScriptDriverInfo driver_info
        {
            get
            {
                // Returns null unless the connector implements IConnector2 and has driver
                // information; the wrapper is given this connector, not the driver info.
                if (this.Connector is IConnector2 tConnector2 && tConnector2.DriverInfo != null)
                    return new ScriptDriverInfo(this);
                return null;
            }
        }
    }
}
