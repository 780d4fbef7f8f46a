/*
 * Exposes named device parameters as string values for export and import. AddParameter records a
 * connector id, parameter id, optional sub-element path and optional data type under each name.
 * SetDeviceBinding then attaches a DeviceEditor for one metaobject, and Names, the indexer and
 * Save all go through it. It must therefore be called before any of those three, since the editor
 * is null until then. Parameters may be added before or after binding, and an instance can be
 * rebound to another metaobject.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

using CodeBase.Objects;

using ImportExport.Attributes;
using ImportExport.Commands;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace ImportExport
{
    [TypeGuid("{637975A6-500D-4B75-B8AC-05829B4B226A}")]
    public class ExportableExtraParameters : IExportableExtraParameters, IDeviceExportableExtraData
    {
        private DeviceEditor _deviceEditor;
        /// <summary>
        /// Keyed by parameter name with the default comparer, so names are case-sensitive and must
        /// be unique.
        /// </summary>
        private Dictionary<string, Parameter> _parameters;
        private string[] _names;

        public ExportableExtraParameters()
        {
            _parameters = new Dictionary<string, Parameter>();
        }

        public string[] Names
        {
            get
            {
                // The list is cached after the first read and cleared by SetDeviceBinding and
                // AddParameter, so it matches the current device and parameter set. Only
                // parameters for which the bound device returns a data element are listed.
                if (_names == null)
                {
                    var q = from p in _parameters.Values
                            let dataElement = _deviceEditor.GetDataElement(p.ConnectorId, p.ParameterId, p.SubElements, false)
                            where dataElement != null
                            select p.Name;

                    _names = q.ToArray();
                }
                return _names;
            }
        }

        public string this[string name]
        {
            get
            {
                // An unknown name throws KeyNotFoundException from the dictionary lookup before
                // the device is touched.
                var p = _parameters[name];
                return _deviceEditor[p.ConnectorId, p.ParameterId, p.SubElements, true];
            }

            set
            {
                var p = _parameters[name];

                // With a data type set, the string must pass that type's converter check before it
                // is written. For example, with typeof(int), "12" is written but "abc" throws
                // InvalidDataException and leaves the device value unchanged. With no data type,
                // any string is passed through.
                if (p.DataType != null)
                {
                    var converter = TypeDescriptor.GetConverter(p.DataType);
                    if (!converter.IsValid(value))
                        throw new InvalidDataException(Strings.ExportableExtraParameter_InvalidDataException);
                }

                _deviceEditor[p.ConnectorId, p.ParameterId, p.SubElements, true] = value;
            }
        }

        public void SetDeviceBinding(IMetaObject metaObject)
        {
            _deviceEditor = new DeviceEditor(metaObject);
            _names = null;
        }

        public void Save(bool commit)
        {
            _deviceEditor.Save(commit);
        }

        public void AddParameter(string name, int connectorId, long parameterId)
        {
            AddParameter(name, null, connectorId, parameterId, null);
        }

        public void AddParameter(string name, int connectorId, long parameterId, string subElements)
        {
            AddParameter(name, null, connectorId, parameterId, subElements);
        }

        public void AddParameter(string name, Type dataType, int connectorId, long parameterId)
        {
            AddParameter(name, dataType, connectorId, parameterId, null);
        }

        public void AddParameter(string name, Type dataType, int connectorId, long parameterId, string subElements)
        {
            var p = new Parameter
            {
                Name = name,
                ConnectorId = connectorId,
                ParameterId = parameterId,
                SubElements = subElements,
                DataType = dataType
            };

            // Dictionary.Add throws ArgumentException for a name already present, so a parameter
            // cannot be redefined.
            _parameters.Add(name, p);
            _names = null;
        }

        private class Parameter
        {
            public string Name { get; set; }

            public Type DataType { get; set; }

            public int ConnectorId { get; set; }

            public long ParameterId { get; set; }

            public string SubElements { get; set; }
        }
    }
}
