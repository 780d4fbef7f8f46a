/*
 * Wraps an editor over a device meta object and reads and writes connector parameter values
 * through it. Each accessor asks the wrapped editor for the meta object, read-only or for
 * modification, finds the connector by id, the parameter in its host parameter set, and optionally
 * a sub-element along a slash-separated path. A write only asks for the modifiable object when the
 * object is already modifiable or the value differs. When built from a meta object, the private
 * InnerEditor caches that object, fetches it again from the object manager after Reload or Save,
 * and passes it to the object manager on Save.
 */
namespace DeviceBinding
{
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase.Helper;
    using CodeBase.Extensions;
    using System;
    using System.Linq;

    public class DeviceEditorWrapper : IDeviceEditorWrapper
    {
        private readonly IEditor _editorWrapped;

        public DeviceEditorWrapper(int projectHandle, Guid objectGuid)
            : this(AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid))
        {
        }

        public DeviceEditorWrapper(IMetaObject deviceMetaObject)
            : this(new InnerEditor(deviceMetaObject))
        {
        }

        public DeviceEditorWrapper(IEditor editorWrapped)
        {
            if (editorWrapped is null)
            {
                throw new ArgumentNullException(nameof(editorWrapped));
            }

            _editorWrapped = editorWrapped;
        }

        public int ProjectHandle => _editorWrapped.ProjectHandle;

        public Guid ObjectGuid => _editorWrapped.ObjectGuid;

        /// <summary>
        /// Reflects whichever object the wrapped editor currently returns for reading.
        /// </summary>
        public bool IsToModify => GetObjectToRead().IsToModify;

        public static IDataElement? GetDataElement(IConnector connector, long parameterId, string? subElement = null)
        {
            // Checking Contains first makes a missing parameter id give null instead of calling
            // GetParameter with it.
            if (connector.HostParameterSet.Contains(parameterId))
            {
                return GetDataElement(connector.HostParameterSet.GetParameter(parameterId), subElement);
            }

            return null;
        }

        public static IDataElement? GetDataElement(IParameter? parameter, string? subElement = null)
        {
            // With no path, or a parameter that has no sub-elements, the parameter itself is
            // returned.
            if (!(parameter is null) &&
                parameter.HasSubElements &&
                !string.IsNullOrWhiteSpace(subElement))
            {
                // Each path segment indexes one level deeper: "Outer/Inner" yields
                // parameter.SubElements["Outer"].SubElements["Inner"].
                string[] subElementSplitted = subElement!.Split('/');

                IDataElement result = parameter;

                foreach (string paramName in subElementSplitted)
                {
                    result = result.SubElements[paramName];
                }

                return result;
            }

            return parameter;
        }

        public string? GetDataElementValue(ParameterReference paramRef)
        {
            return this.GetDataElement(paramRef, isToModify: false)?.Value;
        }

        public void SetDataElementValue(string? value, ParameterReference paramRef)
        {
            SetDataElementValue(value, paramRef.ConnectorId, paramRef.ParameterId, paramRef.SubElementPath);
        }

        public void SetDataElementValue(
            string? value, int connectorId, long parameterId, string? subElementPath = null)
        {
            // Example: stored "5", new "5", object read-only gives no write and the object is
            // never opened for modification; new "6" writes. The comparison is ordinal, so "5" and
            // "5 " count as different, and two nulls as equal.
            if (IsToModify ||
                !StringComparer.Ordinal.Equals(this.GetDataElement(
                        connectorId,
                        parameterId,
                        subElementPath,
                        isToModify: false).Value, value))
            {
                // The element is looked up again through the modifiable object so the value lands
                // on the object that Save will persist.
                this.GetDataElement(connectorId, parameterId, subElementPath, isToModify: true).Value = value;
            }
        }

        public bool ContainsParameter(ParameterReference paramRef)
        {
            return GetParameter(paramRef) != null;
        }

        public bool ContainsDataElement(ParameterReference paramRef)
        {
            return this.GetDataElement(paramRef) != null;
        }

        public IMetaObject GetObjectToModify()
        {
            // Reading first lets an object already opened for modification be reused without
            // another GetObjectToModify call.
            IMetaObject dev = _editorWrapped.GetObjectToRead();

            if (!dev.IsToModify)
            {
                dev = _editorWrapped.GetObjectToModify();
            }

            return dev;
        }

        public IMetaObject GetObjectToRead()
        {
            return _editorWrapped.GetObjectToRead();
        }

        public void Reload()
        {
            _editorWrapped.Reload();
        }

        public void Save(bool bCommit)
        {
            _editorWrapped.Save(bCommit);
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            _editorWrapped.SetObject(nProjectHandle, objectGuid);
        }

        public IMetaObject GetMetaObject(bool isToModify = false)
        {
            return isToModify ? GetObjectToModify() : GetObjectToRead();
        }

        public IDeviceObject GetDeviceObject(bool isToModify = false)
        {
            return GetMetaObject(isToModify).Cast<IDeviceObject>();
        }

        public IConnector GetConnector(int connectorId, bool isToModify = false)
        {
            // The connector whose ConnectorId equals connectorId is looked up on the read or the
            // modifiable object as requested.
            return DeviceBindHelper.GetConnector(
                GetMetaObject(isToModify),
                c => c.ConnectorId == connectorId);
        }

        public IDataElement? GetDataElement(ParameterReference paramRef, bool isToModify = false)
        {
            return this.GetDataElement(paramRef.ConnectorId, paramRef.ParameterId, paramRef.SubElementPath, isToModify);
        }

        public string? GetDataElementBaseType(ParameterReference paramRef)
        {
            IDataElement dataElement = this.GetDataElement(paramRef);

            if (dataElement is null)
            {
                return null;
            }

            return dataElement.BaseType;
        }

        public string? GetParameterType(ParameterReference paramRef)
        {
            // A parameter that does not implement IParameter10 gives null, the same as a missing
            // one.
            var param = GetParameter(paramRef) as IParameter10;

            if (param is null)
            {
                return null;
            }

            return param.ParamType;
        }

        private IParameter? GetParameter(ParameterReference paramRef)
        {
            // Reads the read-only object and ignores the sub-element path, so only the top-level
            // parameter is found.
            return GetDataElement(this.GetConnector(paramRef.ConnectorId), paramRef.ParameterId) as IParameter;
        }

        private IDataElement? GetDataElement(int connectorId, long parameterId, string? subElementPath, bool isToModify = false)
        {
            return GetDataElement(GetConnector(connectorId, isToModify), parameterId, subElementPath);
        }

        private class InnerEditor : IEditor
        {
            /// <summary>
            /// Null means the object is fetched from the object manager on next access.
            /// </summary>
            private IMetaObject? _metaObject;

            public InnerEditor(IMetaObject metaObject)
            {
                this.ProjectHandle = metaObject.ProjectHandle;
                this.ObjectGuid = metaObject.ObjectGuid;
                this._metaObject = metaObject;
            }

            public int ProjectHandle { get; private set; }

            public Guid ObjectGuid { get; private set; }

            public IMetaObject GetObjectToRead()
            {
                if (this._metaObject is null)
                {
                    this._metaObject = AP.Deps.ObjectMgr.GetObjectToRead(this.ProjectHandle, this.ObjectGuid);
                }

                return this._metaObject;
            }

            public IMetaObject GetObjectToModify()
            {
                // A cached read-only object is replaced by a modifiable one; an already modifiable
                // one is returned as is.
                if (this._metaObject is null || !this._metaObject.IsToModify)
                {
                    this._metaObject = AP.Deps.ObjectMgr.GetObjectToModify(this.ProjectHandle, this.ObjectGuid);
                }

                return this._metaObject;
            }

            public void Reload()
            {
                // Only drops the cache; the next Get call fetches the object again by the current
                // project handle and guid.
                this._metaObject = null;
            }

            public void Save(bool commit)
            {
                // Does nothing unless a modifiable object is cached; afterwards the cache is
                // cleared so later reads fetch the saved state.
                if (this._metaObject != null && this._metaObject.IsToModify)
                {
                    AP.Deps.ObjectMgr.SetObject(this._metaObject, commit, this);
                    this._metaObject = null;
                }
            }

            public void SetObject(int projectHandle, Guid objectGuid)
            {
                // The cached object is kept, so the new ids take effect only after Reload or Save
                // clears it.
                this.ProjectHandle = projectHandle;
                this.ObjectGuid = objectGuid;
            }
        }
    }
}
