/*
 * Creates a datalogger program by delegating to a shared POU factory, then completes it through a
 * second configuration dialog. Create builds batch arguments from the wizard page and validates
 * them. ObjectCreated forwards those arguments, marks the new object as a non-redundant area when
 * a redundancy object exists, and remembers its Guid. When the wizard page's handle is destroyed
 * while that Guid is set, the dialog is shown. OK writes the generated declaration and
 * implementation, cancel removes the POU, and either way the Guid is then cleared.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.VarDeclObject;
using CodeBase;
using CodeBase.Extensions;
using CodeBase.Helper;
using CodeObject;
using DataloggerWizard.Properties;

namespace DataloggerWizard
{
	[TypeGuid("2433AB9F-D760-484D-830A-AB5F1EA7F0B9")]
	public class DataloggerObjectFactory : IObjectFactory
	{
		public DataloggerObjectFactory()
		{
			// The POU factory is static, so every instance shares the one created by the first
			// constructor.
			if (DataloggerObjectFactory._pouObjectFactory == null)
			{
				DataloggerObjectFactory._pouObjectFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory2>(new Guid("{39C4ED2B-903C-464c-9041-7DF4ECEE9609}"));
			}
			this._wizardPageControl = new DataloggerWizardPageControl();
			this._wizardPageControl.HandleDestroyed += this.WizardPage_HandleDestroyed;
		}

		public string ObjectBaseName
		{
			get
			{
				return this.Name.Replace(" ", string.Empty);
			}
		}

		public string Name
		{
			get
			{
				// Formatting with an empty string fills the resource's placeholder.
				return string.Format(CultureInfo.InvariantCulture, Resources.DataloggerObjectFactory_Name, string.Empty);
			}
		}

		public string Description
		{
			get
			{
				return Resources.DataloggerObjectFactory_Description;
			}
		}

		public Type[] EmbeddedObjectTypes
		{
			get
			{
				return new Type[]
				{
					typeof(IVarDeclObject),
					typeof(IImplementationObject)
				};
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return Resources.DataloggerIcon;
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return Resources.DataloggerIcon;
			}
		}

		public Guid Namespace
		{
			get
			{
				return CodeBase.Guids.ObjectGuids.PouNamespace;
			}
		}

		public Control ObjectNameControl
		{
			get
			{
				return this._wizardPageControl.ObjectNameControl;
			}
		}

		public Type ObjectType
		{
			get
			{
				return typeof(IPOUObject);
			}
		}

		public Control WizardPage
		{
			get
			{
				return this._wizardPageControl.WizardPage;
			}
		}

		public IObject Create(string[] stBatchArguments)
		{
			this.ValidateBatchArguments(stBatchArguments);
			return DataloggerObjectFactory._pouObjectFactory.Create(stBatchArguments);
		}

		public IObject Create()
		{
			return this.Create(DataloggerObjectFactory.CreateBatchArgumentsFromWizardPage(this._wizardPageControl));
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			DataloggerObjectFactory._pouObjectFactory.ObjectCreated(nProjectHandle, guidObject, DataloggerObjectFactory.CreateBatchArgumentsFromWizardPage(this._wizardPageControl));
			// This is null when the application has no redundancy object, and then that step is
			// skipped.
			IRedundancyObject redundancyObject = CodeObject.Finder.GetApplicationChildFrom<IRedundancyObject>(CodeObject.Stubber.ToStub(nProjectHandle, guidObject))?.To<IRedundancyObject>(false);
			if (redundancyObject != null)
			{
				// The change is made on a modify copy, which is then saved.
				IRedundancyObject modifyCopy = (IRedundancyObject)redundancyObject.MetaObject.GetModifyCopy().Object;
				modifyCopy.RegisterNonRedundantArea(guidObject);
				modifyCopy.MetaObject.Save(true, null);
			}
			// Storing the Guid is what arms WizardPage_HandleDestroyed for this object.
			this._currentPouGuid = guidObject;
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			// Accepts only a non-null application parent whose target device can be found.
			return parentObject != null && CodeObject.Stubber.ToStub(parentObject).IsType<IApplicationObject>() & AP.NextoSystem.GetTargetDeviceFrom(CodeObject.Stubber.ToStub(parentObject)) != null;
		}

		/// <summary>
		/// At least five arguments are required. Index 1 must be the ST implementation factory Guid
		/// and index 4 must be an integer, while indexes 0, 2 and 3 are not checked.
		/// </summary>
		private void ValidateBatchArguments(string[] stBatchArguments)
		{
			if (stBatchArguments == null)
			{
				throw new ArgumentNullException("stBatchArguments");
			}
			if (stBatchArguments.Length < 5)
			{
				throw new BatchTooFewArgumentsException(new string[0], stBatchArguments.Length, 5);
			}
			Guid guid;
			if (!Guid.TryParse(stBatchArguments[1], out guid))
			{
				throw new BatchWrongArgumentTypeException(new string[0], 1, "Guid");
			}
			if (guid != CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid)
			{
				throw new BatchExecutionException(new string[0], "The 2nd argument must be the Guid of STImplementationObjectFactory");
			}
			if (!int.TryParse(stBatchArguments[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
			{
				throw new BatchWrongArgumentTypeException(new string[0], 4, "Int32");
			}
		}

		/// <summary>
		/// The values are built to pass ValidateBatchArguments: the ST factory Guid at index 1 and
		/// 4 at index 4.
		/// </summary>
		private static string[] CreateBatchArgumentsFromWizardPage(DataloggerWizardPageControl wizardPage)
		{
			return new string[]
			{
				Guid.Empty.ToString(),
				CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid.ToString(),
				string.Empty,
				wizardPage.InterfaceText,
				4.ToString(CultureInfo.InvariantCulture)
			};
		}

		/// <summary>
		/// Adds #LibDatalogger, then replaces the POU's declaration and implementation with code
		/// generated from the dialog's parameters, then adds the POU to MainTask.
		/// </summary>
		private void Populate()
		{
			IMetaObjectStub metaObjectStub = CodeObject.Stubber.ToStub((IObject)CodeBase.Helper.PouHelper.GetPou(AP.PrimaryProject.Handle, _currentPouGuid));
			DataloggerParameters parameters = this._wizardConfigurationPageControl.DataloggerParameters;
			LibraryHelper.AddLibraryFrom(metaObjectStub, "#LibDatalogger");
			PouHelper.UpdatePouDeclaration(metaObjectStub, CodeGenerator.GeneratePouDeclaration(parameters, metaObjectStub));
			PouHelper.UpdatePouImplementation(metaObjectStub, CodeGenerator.GeneratePouImplementation(parameters));
			TaskHelper.AddPouToTask(metaObjectStub, "MainTask");
		}

		private void RemovePou()
		{
			int handle = AP.PrimaryProject.Handle;
			// Removal is done only when the object still exists.
			if (AP.Deps.ObjectMgr.ExistsObject(handle, _currentPouGuid))
			{
				AP.Deps.ObjectMgr.RemoveObject(handle, _currentPouGuid);
			}
		}

		private void WizardPage_HandleDestroyed(object sender, EventArgs e)
		{
			if (this._currentPouGuid != Guid.Empty)
			{
				this._wizardConfigurationPageControl = new DataloggerWizardConfigurationPageForm();
				if (this._wizardConfigurationPageControl.ShowDialog() == DialogResult.OK)
				{
					this.Populate();
				}
				else
				{
					this.RemovePou();
				}
				// Clearing the Guid stops a later handle destruction from showing the dialog
				// again.
				this._currentPouGuid = Guid.Empty;
			}
		}

		private static IObjectFactory2 _pouObjectFactory = null;

		private DataloggerWizardPageControl _wizardPageControl;

		private DataloggerWizardConfigurationPageForm _wizardConfigurationPageControl;

		private Guid _currentPouGuid;
	}
}
