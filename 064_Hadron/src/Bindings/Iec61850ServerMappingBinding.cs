/*
 * Binds one row of an IEC 61850 server mapping list: an IEC variable name and an origin variable
 * name, each held in its own mapping variable. Each name is written to its own parameter
 * sub-element and checked by attributes for name, non-array and type compatibility.
 * SetDeviceBinding passes the meta object to both mapping variables. SuspendReload and
 * ResumeReload forward to both, so reloads of the pair are paused and resumed together.
 */
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Mappings.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Engineering.Common;
using PELTELOR.ElreVia.Core.Objects;
using Hadron;
using OEM;
using System;
using Hadron.Bindings.Verifiers;
using CodeBaseUI.Grid;

namespace Hadron.Bindings
{
	[TypeGuid("{2ABE29CF-BCA3-4EE7-B39A-361FD6F6C4CE}")]
	[DeviceBind("160E 0001", "")]
	[ConnectorBind("Nexto.ETH")]
	[ParametersListHeader(HeaderParameterId)]
	public sealed class Iec61850ServerMappingBinding : IDeviceBinding, IDeviceIndexed, IPropertyReload
	{
		public Iec61850ServerMappingBinding()
		{
			// Both mapping variables exist from construction, so the string properties can be read
			// or set before SetDeviceBinding runs.
			this.Iec61850MappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
			this.OriginMappingVariable = AP.Deps.MappingVariableFactory.Create(false, false, false, false, false, false, true, false);
		}

		public IMetaObject MetaObject
		{ get; private set; }

		public int Index
		{ get; set; }

		[PropertyDescription(ParameterSubElementName = IecVariableNameSubelement)]
		[PositionId(FirstParameterId, IecVariableNameOffSet)]
		[MappingVariableNameVerifier("Iec61850MappingVariable")]
		[Iec61850MappingNotArrayVerifier]
		[Iec61850MappingCompatibleTypeVerifier(IecVariableNameOffSet)]
		[VisibleInGrid]
		public string Iec61850Variable
		{
			get => this.Iec61850MappingVariable.VariableName;
			set => this.Iec61850MappingVariable.VariableName = value;
		}

		[ParameterBind(IecVariableNameSubelement)]
		[MappingVariableAccessProvider]
		public IMappingVariable Iec61850MappingVariable
		{ get; private set; }

		[PropertyDescription(ParameterSubElementName = OriginVariableNameSubelement)]
		[PositionId(FirstParameterId, OriginVariableNameOffSet)]
		[MappingVariableNameVerifier("OriginMappingVariable")]
		[Iec61850MappingNotArrayVerifier]
		[Iec61850MappingCompatibleTypeVerifier(OriginVariableNameOffSet)]
		[VisibleInGrid]
		public string OriginVariable
		{
			get => this.OriginMappingVariable.VariableName;
			set => this.OriginMappingVariable.VariableName = value;
		}

		[ParameterBind(OriginVariableNameSubelement)]
		[MappingVariableAccessProvider]
		public IMappingVariable OriginMappingVariable
		{ get; private set; }

		public void SetDeviceBinding(IMetaObject metaObject)
		{
			this.MetaObject = metaObject;
			this.Iec61850MappingVariable.SetMetaObject(metaObject);
			this.OriginMappingVariable.SetMetaObject(metaObject);
		}

		/// <summary>
		/// Pauses reload on both mapping variables; each call should be paired with ResumeReload.
		/// </summary>
		public void SuspendReload()
		{
			this.Iec61850MappingVariable.SuspendPropertyReload();
			this.OriginMappingVariable.SuspendPropertyReload();
		}

		public void ResumeReload()
		{
			this.Iec61850MappingVariable.ResumePropertyReload();
			this.OriginMappingVariable.ResumePropertyReload();
		}

		/// <summary>
		/// Id used by the ParametersListHeader attribute on this class.
		/// </summary>
		public const long HeaderParameterId = 10000;

		public const long FirstParameterId = 10002;

		public const string IecVariableNameSubelement = "IecVariableName";

		/// <summary>
		/// Offsets 0 and 1 select the IEC and origin columns; Iec61850MappingCompatibleTypeVerifier
		/// compares its stored id against these two values to pick its checks.
		/// </summary>
		public const short IecVariableNameOffSet = 0;

		public const string OriginVariableNameSubelement = "OriginVariableName";

		public const short OriginVariableNameOffSet = 1;
	}
}
