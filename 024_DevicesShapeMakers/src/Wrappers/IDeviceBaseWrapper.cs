using System;
using System.Drawing;
using DevicesShapeMakers.ShapeMakers.DevicesBase;

namespace DevicesShapeMakers.Wrappers
{
	public interface IDeviceBaseWrapper
	{
		#region Properties

		string Name { get; }
		

		/// <summary>
		/// Exposed as object so this contract stays free of client-specific device types.
		/// </summary>
		object DeviceBaseObject { get; }

		/// <summary>
		/// The returned bitmap is meant to be as a visual representation of the device on the treeview, and maybe other places.
		/// This is to decouple the dependencies on Client-specific projects.
		/// The implementation should just point to the appropriate Images.* bitmap.
		/// </summary>
		
		Bitmap DeviceBitmap { get; }

		DeviceShapeMaker DeviceShapeMaker { get; }

		#endregion

		Bitmap GetBackgroundImage();
		
		bool CanConnectTo(IDeviceBaseWrapper deviceWrapper);

		/// <summary>
		/// Takes a device by its identifier, plus a wrapper to use alongside it, as cable shapes do
		/// when checking a port.
		/// </summary>
		bool CanConnectTo(Guid deviceGuid, IDeviceBaseWrapper alternativeDeviceWrapper);

		/// <summary>
		/// Maps a diagram shape object back to the device wrapper it draws.
		/// </summary>
		IDeviceBaseWrapper GetDeviceByShape(object shapeObject);
	}
}
