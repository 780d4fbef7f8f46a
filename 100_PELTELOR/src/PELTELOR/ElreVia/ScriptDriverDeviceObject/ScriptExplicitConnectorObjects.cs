/*
 * Exposes an explicit connector object to scripts. Connector properties come from GetReadable(),
 * cast to IConnector, and changes go through PerformWithWriteableCopy from the generic base class.
 * Newer features are reached by testing for the optional IConnector7 and IConnector2 interfaces,
 * with an empty or null result when they are missing. Host parameters are reachable in two ways:
 * read-only through ParameterSet, and for writing through the explicit IParameterSetContainer
 * implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    internal class ScriptExplicitConnectorObjects : ScriptCommonBaseGeneric<IExplicitConnector>,
        IScriptExplicitConnectorObject3,
        IScriptExplicitConnectorObject2,
        IScriptExplicitConnectorObject,
        IScriptExplicitConnectorObjectMarker,
        IScriptConnector,
        IScriptExplicitConnectorObjectForPatches,
        IParameterSetContainer,
        IScriptConnector2
    {
        public ScriptExplicitConnectorObjects(IScriptObject baseObject)
            : base(baseObject)
        { }

        public bool is_explicit_connector
        {
            get { return true; }
        }

        public IList<string> allowed_interfaces_at(int index)
        {
            // The index is passed unchanged to GetPossibleInterfacesForInsert, and its result is
            // cast to IList<string> before it is wrapped.
            return ((IList<string>)GetReadable().GetPossibleInterfacesForInsert(index)).ToReadonlyList();
        }

        public int module_type
        {
            get
            {
                return ((IConnector)GetReadable()).ModuleType;
            }
        }

        public string @interface
        {
            get { return ((IConnector)GetReadable()).Interface; }
        }

        public string interface_name
        {
            get { return ((IConnector)GetReadable()).VisibleInterfaceName; }
        }

        public int connector_id
        {
            get { return ((IConnector)GetReadable()).ConnectorId; }
        }

        public int host_path
        {
            get { return ((IConnector)GetReadable()).HostPath; }
        }

        public ConnectorRole connector_role
        {
            get { return ((IConnector)GetReadable()).ConnectorRole; }
        }

        public bool is_explicit
        {
            get { return ((IConnector)GetReadable()).IsExplicit; }
        }

        public IScriptDeviceParameterSet host_parameters
        {
            // A new wrapper around this object is made on each access rather than cached.
            get { return new ScriptMappableDeviceParameterSet(this); }
        }

        public IParameterSet ParameterSet
        {
            get { return ((IConnector)GetReadable()).HostParameterSet; }
        }

        void IParameterSetContainer.PerformWithWriteableCopy(Action<IParameterSet> action)
        {
            // The action gets the HostParameterSet of the writeable connector copy, not of the
            // readable connector that ParameterSet returns, so changes made inside the action take
            // the base class's write path.
            PerformWithWriteableCopy(connector => action(((IConnector)connector).HostParameterSet));
        }

        public IExtendedObject<IScriptObject> get_device_object()
        {
            // Get corrsponing device object (via the IMetaObjectStub::ParentObjectGuid)
            var project = BaseObject.project;
            // The connector's own handle and guid find its meta-object stub, whose
            // ParentObjectGuid names the device that holds the connector.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(BaseObject.handle, BaseObject.guid);
            // An empty parent guid means there is no parent object, so null is returned instead of
            // building a script object from Guid.Empty.
            if (stub.ParentObjectGuid == System.Guid.Empty)
                return null;

            return APEnvironment.ScriptDriverProjects.CreateScriptObject(project, stub.ParentObjectGuid);
        }

        public IList<object> additional_interfaces
        {
            get
            {
                // A connector without IConnector7, or with a null AdditionalInterfaces list, gives
                // an empty tuple, so scripts receive a tuple in both cases.
                if (GetReadable() is IConnector7 connector)
                {
                    var result = connector.AdditionalInterfaces;
                    if (result != null)
                        return APEnvironment.ScriptEngine.CreatePythonTuple(result.ToArray());
                }
                return APEnvironment.ScriptEngine.CreatePythonTuple();
            }
        }

        protected override IDeviceIdentification GetInternalDeviceId()
        {
            // An explicit connector supplies no device identification of its own to the base
            // class.
            return null;
        }

        public void export_io_mappings_as_csv(string file_path)
        {
            // Export and import address the mappings through the handle and guid of the wrapped
            // object.
            Common.ExportCsv(file_path, BaseObject.handle, BaseObject.guid);
        }

        public void import_io_mappings_from_csv(string file_path)
        {
            Common.ImportCsv(file_path, BaseObject.handle, BaseObject.guid);
        }

        /// <summary>
        /// Gets the driver info object. Maybe null, if the driver info does not exist.
        /// </summary>
        public IScriptDriverInfo driver_info
        {
            get
            {
                // Null is returned both when the connector lacks IConnector2 and when its
                // DriverInfo is null. The ScriptDriverInfo is built from this wrapper, not from
                // the DriverInfo value just read.
                if (GetReadable() is IConnector2 conn &&
                    conn.DriverInfo != null)
                {
                    return new ScriptDriverInfo(this);
                }

                return null;
            }
        }
    }
}
