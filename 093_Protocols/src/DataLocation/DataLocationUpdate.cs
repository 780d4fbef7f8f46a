/*
 * Gathers device binding types, and after each code generation hands the compiled application's
 * guid to UpdateDataLocations. Binding types come from two places: AddDeviceBindingType calls, and
 * the data location providers queried once all system instances exist. GetReferences enumerates
 * parameter references through a device adapter built with those types. It shares one DeviceEditor
 * per object stub through a dictionary the caller supplies, and pairs each reference with its
 * mapped variable name. ReferenceHelper then writes size, total size, base type and bit offset as
 * invariant-culture strings into sub-elements below the parameter's sub-element path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using DeviceBinding.Mappings;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using CodeBase.Objects;
using DeviceBinding;
using NetExtensions;
using static Protocols.AP;

namespace Protocols.DataLocation
{
	[TypeGuid("{6f6e9f69-fe7c-432b-b3c5-38d6e206f7ed}")]
	[SystemInterface("Protocols.DataLocation.IDataLocationUpdate")]
	/// <summary>
	/// Provides methods to update <see cref="Parameter"/> <see cref="DataLocation"/> entries
	/// </summary>
	public partial class DataLocationUpdate : IDataLocationUpdate
	{
		public DataLocationUpdate()
		{
			// The list must exist at construction because AddDeviceBindingType may run before all
			// system instances are created; provider types are appended to it later.
			_deviceBindTypes = new List<Type>();
			// Event manager and provider lookups are deferred to this callback, so they only
			// happen once every system instance exists.
			ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
		}

		public void AddDeviceBindingType(Type deviceBindingType)
		{
			// Duplicates are not filtered.
			_deviceBindTypes.Add(deviceBindingType);
		}

		private void OnAllSystemInstancesCreated(object sender, EventArgs e)
		{
			Deps.EventMgr.AfterGenerateCode += this.OnAfterGenerateCode;
			// Each provider's list of binding types is flattened and appended after any types
			// added earlier.
			_deviceBindTypes.AddRange(Deps.TryCreateDataLocationProviders().Select(p => p.GetDeviceBindingTypes()).SelectMany());
		}

		private void OnAfterGenerateCode(object sender, CompileEventArgs e)
		{
			this.UpdateDataLocations(e.ApplicationGuid);
		}

		private readonly List<Type> _deviceBindTypes;

		private bool HasMappingVariableAccessProvider(PropertyInfo propertyInfo)
		{
			// Filter passed to GetParametersReferences: a property qualifies when it carries at
			// least one MappingVariableAccessProviderAttribute.
			return propertyInfo.GetCustomAttributes(typeof(MappingVariableAccessProviderAttribute), true).Any();
		}

		private IEnumerable<ReferenceHelper> GetReferences(int projectHandle, Dictionary<IMetaObjectStub, DeviceEditor> deviceEditors)
		{
			MappingVariableAccessProviderAttribute accessProvider = new MappingVariableAccessProviderAttribute();

			var deviceAdapter = Deps.DeviceAdapterFactory.Create();
			// The adapter receives a snapshot array of every binding type known at this moment.
			deviceAdapter.AddDeviceBindType(this._deviceBindTypes.ToArray());
			var paramRefs = deviceAdapter.GetParametersReferences(projectHandle, HasMappingVariableAccessProvider);
			// As an iterator, this loop only runs while the caller enumerates the result, and it
			// fills deviceEditors as it goes.
			foreach (var paramRef in paramRefs)
			{
				//Collect all devices that exist
				var mos = Deps.ObjectMgr.GetMetaObjectStub(paramRef.ProjectHandle, paramRef.ObjectGuid);
				DeviceEditor deviceEditor = null;
				// Two references to the same object share one editor, so all their edits
				// accumulate in it and the caller can reach that editor through the dictionary.
				if (!deviceEditors.ContainsKey(mos))
				{
					deviceEditor = new DeviceEditor(mos.ProjectHandle, mos.ObjectGuid);
					deviceEditors[mos] = deviceEditor;
				}
				else
				{
					deviceEditor = deviceEditors[mos];
				}

				string variableName =
					(string)accessProvider.GetValue(Deps.DeviceEditorWrapperFactory.Create(deviceEditor), paramRef);
				yield return new ReferenceHelper(mos, deviceEditor, paramRef, variableName);
			}
		}

		private class ReferenceHelper
		{
			public ReferenceHelper(IMetaObjectStub mos, DeviceEditor deviceEditor, ParameterReference paramRef, string variableName)
			{
				Mos = mos;
				_deviceEditor = deviceEditor;
				_paramRef = paramRef;
				VariableName = variableName;

				// Paths are combined once per reference; for example "Struct" gives
				// "Struct/Address", and an empty path gives "/Address", which is trimmed to
				// "Address".
				_addressSubElement = CombineSubElement(paramRef.SubElementPath, "Address");
				_sizeInBitsSubElement = CombineSubElement(paramRef.SubElementPath, "SizeInBits");
				_totalSizeInBitsSubElement = CombineSubElement(paramRef.SubElementPath, "TotalSizeInBits");
				_baseTypeSubElement = CombineSubElement(paramRef.SubElementPath, "BaseType");
				_bitOffsetSubElement = CombineSubElement(paramRef.SubElementPath, "BitOffset");
			}

			public IMetaObjectStub Mos { get; }

			public IMetaObject MetaObject => _deviceEditor.GetObjectToRead();

			public string VariableName { get; }

			/// <summary>
			/// Writes four sub-elements; the Address sub-element is not set here. Base type is
			/// stored as the enum's integer value.
			/// </summary>
			public void SetDataLocation(int sizeInBits, int totalSizeInBits, TypeClass baseType, int bitOffset)
			{
				_deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _sizeInBitsSubElement, true] =
					sizeInBits.ToString(CultureInfo.InvariantCulture);
				_deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _totalSizeInBitsSubElement, true] =
					totalSizeInBits.ToString(CultureInfo.InvariantCulture);
				_deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _baseTypeSubElement, true] =
					((int)baseType).ToString(CultureInfo.InvariantCulture);
				_deviceEditor[_paramRef.ConnectorId, _paramRef.ParameterId, _bitOffsetSubElement, true] =
					bitOffset.ToString(CultureInfo.InvariantCulture);
			}

			private static string CombineSubElement(string first, string second)
			{
				return string.Join("/", first, second).Trim('/');
			}

			private readonly ParameterReference _paramRef;
			private readonly DeviceEditor _deviceEditor;

			private readonly string _addressSubElement;
			private readonly string _sizeInBitsSubElement;
			private readonly string _totalSizeInBitsSubElement;
			private readonly string _baseTypeSubElement;
			private readonly string _bitOffsetSubElement;
		}
	}
}
