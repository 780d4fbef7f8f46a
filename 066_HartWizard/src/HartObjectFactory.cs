using System;
using System.Globalization;
using System.Windows.Forms;
using CdsObjectsHelper.Editors;
using CodeBase.Guids;
using CodeBase.Helper;
using CodeObject;
using System.Linq;
using System.Drawing;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ImplementationObject;

namespace HartWizard
{
	/// <summary>
	/// Class <c>HartObjectFactory</c> defines a <c>IObjectFactory</c> that will construct a wizard 
	/// based on the <c>IPOUObject</c> used to add HART variables to the application.
	/// </summary>
	[TypeGuid("AEBFA533-ACB8-42E5-9ABA-8EAF391BCBA4")]
	public class HartObjectFactory : IObjectFactory
	{
		/// <summary>
		/// Only Local and PROFIBUS have templates, so Poupulate throws KeyNotFoundException for any
		/// other IoType.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<IoType, string> _deviceImplementationTemplate = new System.Collections.Generic.Dictionary<IoType, string>()
		{
			{ IoType.Local, Properties.Resources.LocalImplementationTemplate },
			{ IoType.PROFIBUS, Properties.Resources.ProfibusImplementationTemplate }
		};

		private HartWizardPageControl _wizardPageControl;
		/// <summary>
		/// Guid.Empty means no object is waiting for configuration. ObjectCreated sets it, and
		/// WizardPage_HandleDestroyed clears it.
		/// </summary>
		private Guid _currentPouGuid;

		public HartObjectFactory()
		{
			// One page control serves the factory's whole lifetime. When its handle is destroyed
			// after the wizard closes, the second stage runs: the configuration dialog.
			_wizardPageControl = new HartWizardPageControl();
			_wizardPageControl.HandleDestroyed += WizardPage_HandleDestroyed;
		}

		#region IObjectFactory Implementation

		/// <summary>
		/// Gets the base name of the <see cref="IObject"/> that this factory creates, without any unsupported characters.
		/// </summary>
		/// <value>The object base name.</value>
		public string ObjectBaseName { get => Name; }

		/// <summary>
		/// Gets the "friendly" name of this factory that is used for text display, for instance in source code download dialogs.
		/// </summary>
		public string Name { get => "HART"; }

		/// <summary>
		/// Gets a description text to document the current version of the <see cref="IObjectFactory"/> implementation.
		/// </summary>
		public string Description { get => "Wizard to configure HART variables reading"; }

		/// <summary>
		/// Gets an array of <see cref="Type"/> instances that identify <see cref="IEmbeddedObject"/> types that this factory allows to be embedded in the parent <see cref="IObject"/>.
		/// </summary>
		/// <value>The embedded object types.</value>
		public Type[] EmbeddedObjectTypes { get => new Type[] { typeof(IVarDeclObject), typeof(IImplementationObject) }; }

		/// <summary>
		/// Gets an <see cref="Icon" /> instance associated with this factory.
		/// </summary>
		public Icon LargeIcon { get => Properties.Resources.HartIcon; }

		/// <summary>
		/// Gets an <see cref="Icon" /> instance associated with this factory.
		/// </summary>
		public Icon SmallIcon { get => Properties.Resources.HartIcon; }

		/// <summary>
		/// Gets the <see cref="Guid"/> namespace of this factory, which identifies the namespace all <see cref="IObject"/> s created by this factory are a part of. An object namespace is what ensures the uniqueness of the instance <see cref="Guid"/> s created by the factory.
		/// </summary>
		public Guid Namespace { get => ObjectGuids.PouNamespace; }

		/// <summary>
		/// Gets the "Object Name" <see cref="Control"/> of the <see cref="WizardPage" />.
		/// </summary>
		public Control ObjectNameControl { get => _wizardPageControl.ObjectNameControl; }

		/// <summary>
		/// Gets the <see cref="Type"/> of <see cref="IObject"/> that this factory instantiates.
		/// </summary>
		public Type ObjectType { get => typeof(IPOUObject); }

		/// <summary>
		/// Gets a wizard dialog <see cref="Control" /> for this factory.
		/// </summary>
		public Control WizardPage { get => _wizardPageControl.WizardPage;  }

		/// <summary>
		/// <see cref="Dispose"/> pattern to gracefully remove object.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Construct a new instance of the <see cref="IObject">object</see> that this factory is responsible for.
		/// </summary>
		/// <param name="stBatchArguments">Either the array of single-argument command line tokens used calling the SourceDownload subcommand to instantiate a new object; or <c>null</c> if the object was instantiated through the IDE.</param>
		/// <returns>A freshly instantiated <see cref="IObject"/>.</returns>
		public IObject Create(string[] stBatchArguments)
		{
			// Both the batch and IDE paths pass here. The array needs at least five entries, index
			// 1 must be the ST implementation factory Guid, and index 4 must parse as an invariant
			// Int32.
			ValidateBatchArguments(stBatchArguments);
			return AP.PouFactory.Create(stBatchArguments);
		}

		public IObject Create()
		{
			// The arguments are built from the page in the same layout a batch call uses, so they
			// pass the same validation.
			return Create(CreateBatchArgumentsFromWizardPage(_wizardPageControl));
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			AP.PouFactory.ObjectCreated(nProjectHandle, guidObject, CreateBatchArgumentsFromWizardPage(_wizardPageControl));
			// The redundancy registration comes before the Guid is recorded. Once recorded, the
			// handle-destroyed handler treats the object as ready to configure.
			RegisterNonRedundantArea(nProjectHandle, guidObject);
			_currentPouGuid = guidObject;
		}

		/// <summary>
		/// Implementations of this <see cref="Dispose(bool)" /> method should make sure to release all unmanaged references of the <see cref="IObjectFactory">factory instance</see>, and to dispose all unmanaged references if <paramref name="disposing" /> equals <c>true</c>.
		/// </summary>
		/// <param name="disposing">Defines whether references identifying managed types should be released or not.</param>
		/// <seealso cref="IDisposable" />
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_wizardPageControl != null)
				{
					// Disposing the control destroys its handle. Unsubscribing first keeps that
					// from opening the configuration dialog.
					_wizardPageControl.HandleDestroyed -= WizardPage_HandleDestroyed;
					_wizardPageControl.Dispose();
					_wizardPageControl = null;
				}
			}
		}

		/// <summary>
		/// The factory is offered only under an application object and only when the feature
		/// constraint allows it. A null parent is refused.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
			if (parentObject is null)
			{
				return false;
			}

			var metaObject = CodeObject.Stubber.ToStub(parentObject);
			var enableHart = AP.Deps.HartWizardConstraints.ShouldEnableHartWizardFeature(metaObject);
			return metaObject.IsType<IApplicationObject>() && enableHart;
		}

		#endregion

		private void RegisterNonRedundantArea(int nProjectHandle, Guid guidObject)
		{
			var redundancyObject = Finder.GetApplicationChildFrom<IRedundancyObject>(Stubber.ToStub(nProjectHandle, guidObject));
			if (redundancyObject is null)
			{
				return;
			}

			AP.Deps.EditorHelper.TryModifyAndSave<IRedundancyObject>(redundancyObject, editor => editor.GetObject(true).RegisterNonRedundantArea(guidObject));
		}

		private void ValidateBatchArguments(string[] stBatchArguments)
		{
			if (stBatchArguments == null)
			{
				throw new ArgumentNullException(nameof(stBatchArguments));
			}

			if (stBatchArguments.Length < 5)
			{
				throw new BatchTooFewArgumentsException(new string[]{}, stBatchArguments.Length, 5);
			}

			Guid guid;
			if (!Guid.TryParse(stBatchArguments[1], out guid))
			{
				throw new BatchWrongArgumentTypeException(new string[]{}, 1, "Guid");
			}

			if (guid != CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid)
			{
				throw new BatchExecutionException(new string[]{}, "The 2nd argument must be the Guid of STImplementationObjectFactory");
			}

			int code;
			if (!int.TryParse(stBatchArguments[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
			{
				throw new BatchWrongArgumentTypeException(new string[]{}, 4, "Int32");
			}
		}

		private static string[] CreateBatchArgumentsFromWizardPage(HartWizardPageControl wizardPage)
		{
			// The layout is [0] empty Guid, [1] ST implementation factory Guid, [2] empty, [3]
			// declaration, [4] "4". For example, InterfaceText "HartRead" gives "PROGRAM
			// HartRead\nVAR\nEND_VAR\n".
			return new string[]
			{
				Guid.Empty.ToString(),
				CodeBase.Guids.ObjectGuids.STImplementationObjectFactoryGuid.ToString(),
				string.Empty,
				string.Format(CultureInfo.InvariantCulture, "PROGRAM {0}\nVAR\nEND_VAR\n", wizardPage.InterfaceText),
				4.ToString(CultureInfo.InvariantCulture)
			};
		}

		/// <summary>
		/// This adds the library reference, replaces the declaration and implementation of the
		/// recorded POU, then adds it to "MainTask".
		/// </summary>
		private void Poupulate(System.Collections.Generic.List<HartParameters> hartParametersSet)
		{
			var upstreamParent = Stubber.ToStub(AP.PrimaryProject.Handle, _currentPouGuid);
			LibraryHelper.AddLibraryFrom(upstreamParent, "#LibHART");
			PouHelper.UpdatePouDeclaration(upstreamParent, DeclarationGenerator.Generate(hartParametersSet, upstreamParent, _wizardPageControl.IoTypeValue));
			PouHelper.UpdatePouImplementation(upstreamParent, _deviceImplementationTemplate[_wizardPageControl.IoTypeValue]);
			TaskHelper.AddPouToTask(upstreamParent, "MainTask");
		}

		private void RemovePou()
		{
			var projectHandle = AP.PrimaryProject.Handle;
			// The check keeps removal from running against an object that no longer exists.
			if (AP.Deps.ObjectMgr.ExistsObject(projectHandle, _currentPouGuid))
			{
				AP.Deps.ObjectMgr.RemoveObject(projectHandle, _currentPouGuid);
			}
		}

		private void WizardPage_HandleDestroyed(object sender, EventArgs e)
		{
			// An empty Guid means no object was created, for example when the wizard was
			// cancelled, so there is nothing to configure or remove.
			if (_currentPouGuid == Guid.Empty)
			{
				return;
			}
			
			using (var wizardForm = new HartWizardConfigurationPageForm(_wizardPageControl.IoTypeValue))
			{
				if (wizardForm.ShowDialog() == DialogResult.OK)
				{
					// GetHartParameters is a lazy iterator. ToList reads the grid here, before the
					// using block disposes the form.
					Poupulate(wizardForm.GetHartParameters().ToList());
				}
				else
				{
					// Closing the dialog without Generate removes the POU created by the wizard.
					RemovePou();
				}
			}

			// Resetting the Guid keeps a later handle destruction from reopening the dialog for
			// the same object.
			_currentPouGuid = Guid.Empty;
		}
	}
}
