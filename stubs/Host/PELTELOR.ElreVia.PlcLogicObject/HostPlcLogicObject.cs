// Stands in for the host framework's PLC-logic object, which a PLC device holds: the host adds it with an application and the
// application's library manager when the device is created.
using System;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.PlcLogicObject
{
	[TypeGuid("{40b404f9-e5dc-42c6-907f-c89f4a517386}")]
	public class HostPlcLogicObject : HostObject, IPlcLogicObject
	{
		/// <summary>
		/// Adds "Plc Logic" with its "Application" and the application's "Library Manager" under the device; the application becomes the
		/// project's active one when the project has none yet.
		/// </summary>
		public static Guid AddTo(int nProjectHandle, Guid deviceGuid)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Guid plcLogic = objectMgr.AddObject(nProjectHandle, deviceGuid, Guid.NewGuid(), new HostPlcLogicObject(), "Plc Logic", -1);
			Guid application = objectMgr.AddObject(nProjectHandle, plcLogic, Guid.NewGuid(), new HostApplicationObject(), "Application", -1);
			objectMgr.AddObject(nProjectHandle, application, Guid.NewGuid(), new HostLibManObject(), "Library Manager", -1);
			PELTELOR.ElreVia.Core.IProject project = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Projects.GetProjectByHandle(nProjectHandle);
			if (project != null && project.ActiveApplication == Guid.Empty)
				project.ActiveApplication = application;
			return application;
		}
	}
}
