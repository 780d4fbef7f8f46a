// Stands in for the host framework's placeholder resolution: a library placeholder names the library that the application's library
// manager references for it, else the one the device's target settings name, else the default library it is given.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LibManObject
{
	[SystemInterface("PELTELOR.ElreVia.LibManObject.ILibraryPlaceholderResolution")]
	public class HostLibraryPlaceholderResolution : ILibraryPlaceholderResolution3
	{
		public string ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholder, string stLibRef, out string stMessage)
		{
			stMessage = null;
			string stResolved = targetSettings?.GetStringValue("library-management\\placeholder-libraries\\" + stPlaceholder, null);
			return string.IsNullOrEmpty(stResolved) ? stLibRef : stResolved;
		}

		/// <summary>
		/// The library the application's library manager references for the placeholder comes first; there is no alternative target.
		/// </summary>
		public string ResolvePlaceholder(ITargetSettings targetSettings, Guid applicationGuid, string stPlaceholder, string stLibRef, bool bConsiderAlternativeTarget, out string stMessage, out string stAlternativeTargetId, out bool bUseAlternative)
		{
			stAlternativeTargetId = null;
			bUseAlternative = false;
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			if (project != null && objectMgr.ExistsObject(project.Handle, applicationGuid))
			{
				foreach (Guid child in objectMgr.GetMetaObjectStub(project.Handle, applicationGuid).SubObjectGuids)
				{
					ILibManItem item = (objectMgr.GetObjectToRead(project.Handle, child).Object as HostLibManObject)?.GetAllLibraries(false)
						.OfType<IPlaceholderLibManItem>().FirstOrDefault(library => library.PlaceholderName == stPlaceholder && library.Name != stPlaceholder);
					if (item != null)
					{
						stMessage = null;
						return item.Name;
					}
				}
			}
			return ResolvePlaceholder(targetSettings, stPlaceholder, stLibRef, out stMessage);
		}
	}
}
