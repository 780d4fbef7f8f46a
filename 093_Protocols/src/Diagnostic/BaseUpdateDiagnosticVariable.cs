using System;
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;
using NetExtensions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using static Protocols.AP;

namespace Protocols.Diagnostic
{
	/// <summary>
	/// Provides a base class for updating diagnostic variables.
	/// </summary>
	public abstract class BaseUpdateDiagnosticVariable : ISystemInstanceRequiresInitialization, IDiagnosticVariable
	{
		/// <summary>
		/// Gets variable declarations based on the target stub and diagnostic kind.
		/// </summary>
		/// <param name="targetStub">The target meta object stub.</param>
		/// <param name="diagnosticKind">The kind of diagnostic.</param>
		/// <param name="gvlName">The name of the global variable list.</param>
		/// <returns>An enumerable of variable declarations.</returns>
		public abstract IEnumerable<IVarDeclaration> GetVariables(IMetaObjectStub targetStub, DiagnosticKind diagnosticKind, string gvlName);

		/// <inheritdoc/>
		public void OnAllSystemInstancesAvailable()
		{
			// Registers with the store first, so the store knows this provider before any object
			// event can call NeedUpdate.
			this.AttachStoreDiagnosticVariable();
			this.AttachObjectManager();
		}

		/// <inheritdoc/>
		public virtual bool IsUpdateDiagnosticVariable(int projectHandle, Guid objectGuid)
		{
			// The default flags every add, rename or remove for refresh, and derived classes
			// narrow it.
			return true;
		}

		private void AttachStoreDiagnosticVariable()
		{
			Deps.StoreDiagnosticVariable.Add(this);
		}

		private void AttachObjectManager()
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			objectMgr.ObjectAdded += this.OnObjectAdded;
			objectMgr.ObjectRenamed += this.OnObjectRenamed;
			// Hooks the Removing event rather than a removed event, so the check runs while the
			// object still exists. The update is flagged even if the removal is cancelled later.
			objectMgr.ObjectRemoving += OnObjectRemoving;
		}

		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			if (IsUpdateDiagnosticVariable(e.ProjectHandle, e.ObjectGuid))
			{
				Deps.StoreDiagnosticVariable.NeedUpdate();
			}
		}

		private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (IsUpdateDiagnosticVariable(e.ProjectHandle, e.ObjectGuid))
			{
				Deps.StoreDiagnosticVariable.NeedUpdate();
			}
		}

		private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			if (IsUpdateDiagnosticVariable(e.ProjectHandle, e.ObjectGuid))
			{
				Deps.StoreDiagnosticVariable.NeedUpdate();
			}
		}
	}

	/// <summary>
	/// A class to define diagnostic variable from plugin.
	/// </summary>
	internal class DiagnosticVariableFromPlugin
	{
		public DiagnosticVariableFromPlugin(string title, DiagnosticKind diagnosticKind, IEnumerable<Type> deviceBindingTypes)
		{
			// Rejects null or empty titles, because ToString returns the title as the display
			// text.
			Guard.IsNotNullOrEmpty(title, nameof(title));
			Guard.IsNotNull(deviceBindingTypes, nameof(deviceBindingTypes));

			Title = title;
			this.DiagnosticKind = diagnosticKind;
			// Copied into a read-only collection, so later changes to the source sequence are not
			// seen.
			DeviceBindingTypes = deviceBindingTypes.ToReadOnlyCollection();
		}
		
		public string Title { get; }
		public DiagnosticKind DiagnosticKind { get; }
		public IList<Type> DeviceBindingTypes { get; }
		
		public override string ToString()
		{
			return Title;
		}
	}
}
