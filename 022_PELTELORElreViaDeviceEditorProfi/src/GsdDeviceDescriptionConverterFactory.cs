/*
 * Serves as the engine's factory, tagged with a fixed type GUID, for GSD device description
 * converters. Create returns a fresh GsdDeviceDescriptionConverter on each call, and the display
 * name and file filter are looked up in the Strings resources on every get rather than cached.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	[TypeGuid("{BC118CC4-7273-4ba0-AD4C-07EB2B94F315}")]
    public class GsdDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
	{
	    public string Name
        {
            get
            {
                return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "GsdDeviceDescriptionConverter_Name");
            }
        }
				
		public IDeviceDescriptionConverter Create()
		{
			// No instance is shared, so each caller gets its own converter.
			return new GsdDeviceDescriptionConverter();
		}

	    public string FileFilter
	    {
	        get
	        {
                return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "GsdDeviceDescriptionConverter_Filter");
	        }
	    }
    }
}
