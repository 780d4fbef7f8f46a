// Stands in for the host framework's view factory manager: editor view factories are the components the component manager creates by their guid.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Views
{
	public class HostViewFactoryManager : IViewFactoryManager
	{
		/// <summary>
		/// The stand-in registers no default editors for object types: the empty guid, with which OpenEditorView opens the device editor for a device.
		/// </summary>
		public Guid GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes) => Guid.Empty;

		public IEditorViewFactory GetEditorViewFactory(Guid editorViewFactoryGuid)
		{
			if (editorViewFactoryGuid == Guid.Empty)
				return null;
			try
			{
				return ComponentManager.Singleton.CreateInstance(editorViewFactoryGuid) as IEditorViewFactory;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
