/*
 * Adds a filter callback and an icon callback to the navigator, and no rendering callback. The
 * filter hides objects that are `NX3810` devices. The icon callback shows the `Locker` image for
 * objects recorded as imported in the primary project.
 */
namespace SafetySupport
{
	using System.Drawing;
	using Evsatro.Devices.ShapeControllers.Modules;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.NavigatorControl;

	[TypeGuid("{5a32b138-bf59-4d5b-830c-5b9f0938bb7e}")]
	public class NavigatorControlExtension : INavigatorControlExtension2
	{
		public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
		{
			return new NavigatorControlFilterCallback(FilterNavigatorControl);
		}

		public NavigatorIconCallback GetAdditionalIconCallback(INavigatorControl control)
		{
			return new NavigatorIconCallback(NavigateIcon);
		}

		public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
		{
			return null;
		}

		private bool FilterNavigatorControl(
			INavigatorControl control,
			IMetaObjectStub metaObject,
			object data)
		{
			// An empty GUID skips the lookup and keeps the entry visible. Otherwise the stub is
			// fetched again from the object manager before the device check.
			if (metaObject.ObjectGuid != System.Guid.Empty)
			{
				var metaStub = AP.Deps.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);

				if (DeviceHelper.IsDevice(metaStub, NX3810.DeviceIdentificationId))
				{
					return false;
				}
			}

			return true;
		}

		private void NavigateIcon(INavigatorControl control, IMetaObjectStub metaObject, object data, ref Image icon)
		{
			var primaryProject = AP.Projects.PrimaryProject;

			// Only objects in the primary project can get the lock icon; otherwise the icon passed
			// in stays unchanged.
			if (primaryProject != null &&
			    primaryProject.Handle == metaObject.ProjectHandle)
			{
				var meta = ObjectsImportedManager.Instance.IsObjectImported(primaryProject.Handle, metaObject.ObjectGuid);
				if (meta)
				{
					icon = Resources.Locker;
				}
			}
		}
	}
}
