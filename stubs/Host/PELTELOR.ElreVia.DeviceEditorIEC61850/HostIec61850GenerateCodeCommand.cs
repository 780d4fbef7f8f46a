// Stands in for the host framework's IEC 61850 code generation command: it makes the folder of the generated POUs under the primary project's active application; the mapping POUs themselves are the IEC 61850 configurator's, which is not rebuilt.
using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorIEC61850
{
	[TypeGuid("{A77B75B1-BBE3-4961-80DB-C65BF2A3E716}")]
	public class HostIec61850GenerateCodeCommand : ICommand
	{
		public const string FolderName = "IEC61850 Generated POUs";

		public Guid Category => new Guid("{61ACA6D6-F298-47be-972E-99601E7E9410}");

		public string Name => "IEC 61850 Generate Code";

		public string Description => "Generates the POUs of the IEC 61850 server";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject != null;

		public string[] BatchCommand => new[] { "iec61850", "generatecode" };

		public void ExecuteBatch(params string[] arguments)
		{
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IMetaObjectStub application = objectManager.GetMetaObjectStub(project.Handle, project.ActiveApplication);
			if (!application.SubObjectGuids.Any(g => objectManager.GetMetaObjectStub(project.Handle, g).Name == FolderName))
				objectManager.AddObject(project.Handle, application.ObjectGuid, Guid.NewGuid(), new HostFolderObject(), FolderName);
		}

		public bool IsVisible(bool bContextMenu) => false;

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}
	}
}
