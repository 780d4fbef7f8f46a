/*
 * Builds the containers and data providers that the Profibus device editor uses to edit user
 * parameter data of slaves and modules, with a flag choosing ordinary user parameters or F
 * parameters. The factories read the parameter tree through the page helper and look up the GSD
 * file attached to the device. They return a provider only when the GSD, and for modules the
 * selected module, declares extended user parameter data. The provider subclasses differ only in
 * which GSD reference list and length they expose. A static helper walks up the object tree from a
 * slave to its Profibus master.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.CommandLine;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.DeviceEditorProfibus;


namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	#region UserProgramParametersHelpers

	class SlaveUsrPrmFactory : BaseUsrPrmFactory
	{
		/// <summary>
		/// When true, both the container component and the provider switch to the F parameter
		/// variant.
		/// </summary>
		private readonly bool _bFParameters;

		public SlaveUsrPrmFactory(DPEditorPageHelper helper, int idSymbolic, bool bFParameters) : base(helper, idSymbolic) 
		{
			this._bFParameters = bFParameters;
		}

		public override IUsrPrmContainer CreateContainer(bool bToModify)
		{

			// Stays null if the slave parameter data or its user parameter component is missing;
			// the container is still built so the symbolic parameter remains reachable.
			IDataElement userParams = null;
			IParameter slaveprmdata = _helper.GetParameter(SlaveParams.SlavePrmData.Id, bToModify);
			if (slaveprmdata != null)
			{
				IDataElement prmdata = _helper.GetComponent(slaveprmdata, SlavePrmDataComponents.userPrmData.Name);
				if (prmdata != null)
				{
					string compName = UsrPrmDataComponents.userParameter.Name;
					if(_bFParameters)
						compName = UsrPrmDataComponents.FParameter.Name;
					userParams = _helper.GetComponent(prmdata, compName);
				}
			}
			IParameter varref = _helper.GetParameter(_idSymbolic, bToModify);
			return  new UsrPrmContainer(userParams, varref);
		}

		public override IExtUsrPrmDataProvider CreateProvider(bool bToModify)
		{
			// All lookups, including dereferencing the device, sit inside the try, so any failure
			// while resolving the GSD yields null rather than an exception.
			PELTELOR.ElreVia.DeviceObject.IDeviceObject parentDevice = _helper.GetDevice(bToModify);
			try
			{
				if (parentDevice.DeviceInfo.AdditionalFiles != null)
				{
					IRepositoryFileReference fileref = parentDevice.DeviceInfo.AdditionalFiles[GsdDeviceDescriptionConverter.FILEKEY_COMMON_DP];
					if (fileref != null)
					{
						GsdFile gsdfile = APEnvironment.ProfibusConfigController.GsdBuffer.GetGsd(fileref);
						// A GSD without extended user parameter data gets no provider, so the
						// caller receives null.
						if (gsdfile.HasExtUserPrmData)
						{
							if (this._bFParameters)
								return new SlaveFPrmDataProvider(gsdfile);
							else
								return new SlaveExtUsrPrmDataProvider(gsdfile);
						}
					}
				}
			}
			catch { }
			return null;
		}
	}

	class SlaveExtUsrPrmDataProvider : BaseExtUsrPrmDataProvider
	{
		public SlaveExtUsrPrmDataProvider(GsdFile gsdfile)
			: base(gsdfile)
		{
		}
	}

	class SlaveFPrmDataProvider : SlaveExtUsrPrmDataProvider
	{
		public SlaveFPrmDataProvider(GsdFile gsdfile)
			: base(gsdfile)
		{
		}
		
		public override System.Collections.IList DataRef
		{
			get
			{
				// The F variant swaps the GSD-level reference list for the F reference list and
				// keeps the base behaviour otherwise.
				return _gsdfile.F_ExtUserPrmDataRef;
			}
		}
	}

	class ModuleUsrPrmFactory : BaseUsrPrmFactory
	{
		private readonly bool _bFParameters;

		public ModuleUsrPrmFactory(DPEditorPageHelper helper, int idSymbolic, bool bFParameters)
			: base(helper, idSymbolic)
		{
			this._bFParameters = bFParameters;
		}

		public override IUsrPrmContainer CreateContainer(bool bToModify)
		{
			IDataElement userParams = null;
			IParameter moduleprmdata = _helper.GetParameter(ModuleParams.ExtPrmData.Id, bToModify);
			if(moduleprmdata != null)
			{
				string compName = UsrPrmDataComponents.userParameter.Name;
				if(_bFParameters)
					compName = UsrPrmDataComponents.FParameter.Name;
				// Module parameters hold the user parameter component directly under the extended
				// parameter data, with no intermediate user parameter level as on slaves.
				userParams = _helper.GetComponent(moduleprmdata, compName);
			}

			IParameter varref = _helper.GetParameter(_idSymbolic, bToModify);
			return  new UsrPrmContainer(userParams, varref);		
		}

		public override IExtUsrPrmDataProvider CreateProvider(bool bToModify)
		{
			PELTELOR.ElreVia.DeviceObject.IDeviceObject parentDevice = _helper.GetDevice(bToModify);

			// Unlike the slave factory, nothing here is caught, so a missing device or a bad
			// module index propagates to the caller.
			if (parentDevice.DeviceInfo.AdditionalFiles != null)
			{
				IRepositoryFileReference fileref = parentDevice.DeviceInfo.AdditionalFiles[GsdDeviceDescriptionConverter.FILEKEY_COMMON_DP];
				if (fileref != null)
				{
					GsdFile gsdfile = APEnvironment.ProfibusConfigController.GsdBuffer.GetGsd(fileref);

					IParameter indexOfModule = _helper.GetParameter(ModuleParams.ModuleIndex.Id, bToModify);
					if (indexOfModule != null)
					{
						// The stored module index selects the module in the GSD module list, for
						// example a value of 2 reads the third module; both that module and the
						// GSD must declare extended user parameter data.
						int i = (int)ParameterUtil.GetNumeric(indexOfModule.Value);
						Module module = gsdfile.Modules[i];
						
						if (module.HasExtUserPrmData)
						{
							if (gsdfile.HasExtUserPrmData)
							{
								if (this._bFParameters)
									return new ModuleFPrmDataProvider(gsdfile, module);
								else
									return new ModuleExtUsrPrmDataProvider(gsdfile, module);
							}
						}
					}
				}
			}

			return null;
		}
	}

	class ModuleExtUsrPrmDataProvider : BaseExtUsrPrmDataProvider
	{
		protected Module _module;

		public ModuleExtUsrPrmDataProvider(GsdFile gsdfile, Module module)
			: base(gsdfile)
		{
			this._module = module;
		}

		public override bool HasData
		{
			get
			{
				// Data exists only when the module declares it and the base check also holds.
				return (_module.HasExtUserPrmData && base.HasData);
			}
		}

		public override System.Collections.IList DataRef
		{
			get
			{
				return _module.ExtUserPrmDataRef;
			}
		}
	}

	class ModuleFPrmDataProvider : ModuleExtUsrPrmDataProvider
	{

		public ModuleFPrmDataProvider(GsdFile gsdfile, Module module)
			: base(gsdfile, module)
		{
		}
		public override int FPARAMETERS_LENGTH
		{
			get
			{
				// F parameter length comes from the module's own declared F parameter data length.
				return (int)this._module.F_ParamDataLen;
			}
		}

		public override System.Collections.IList DataRef
		{
			get
			{
				return _module.F_ExtUserPrmDataRef;
			}
		}
	}
	#endregion

	public static class ProfibusHelper
	{
		/// <summary>
		/// Type codes compared with the device identification type when searching for the master.
		/// </summary>
		public const int PROFIBUS_MASTERTYPE = 32;
		public const int PROFIBUS_SLAVETYPE = 33;
		#region GetMaster
		/// <summary>
		/// Non-device ancestors and devices of other types are skipped; returns null when the root
		/// is reached or a parent cannot be read, so a slave under an intermediate node still finds
		/// its master two levels up.
		/// </summary>
		public static PELTELOR.ElreVia.DeviceObject.IDeviceObject GetMaster(PELTELOR.ElreVia.DeviceObject.IDeviceObject slavedevice)
		{
			IMetaObject metaobj = slavedevice.MetaObject;
			int projHandle = metaobj.ProjectHandle;
			Guid parentGuid = metaobj.ParentObjectGuid;
			while (parentGuid != Guid.Empty)
			{
				IMetaObject tmp = null;
				tmp = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, parentGuid);
				if (tmp != null && tmp.Object is PELTELOR.ElreVia.DeviceObject.IDeviceObject)
				{
					PELTELOR.ElreVia.DeviceObject.IDeviceObject devobj = tmp.Object as PELTELOR.ElreVia.DeviceObject.IDeviceObject;
					if (devobj.DeviceIdentification.Type == PROFIBUS_MASTERTYPE)
						return devobj;
					else
						parentGuid = tmp.ParentObjectGuid;
				}
				else if (tmp != null)
					parentGuid = tmp.ParentObjectGuid;
				else
					break;
			}
			return null;
		}
		#endregion
	}
}
