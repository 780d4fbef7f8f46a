/*
 * Builds and caches lists of object indexes for a device profile number, grouped by input or
 * output kind. The constructor is private, so GetProfile is the only way to get an instance. It
 * looks the number up in a static dictionary and creates and stores a new instance only for 401 or
 * 406; any other number returns null. Each new instance fills its two lists once through
 * InitializeProfile, and later callers get the same cached object.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    class DeviceProfile
    {
        /// <summary>
        /// Pairs an object kind with its object indexes; because this is a struct, copies share the
        /// same list reference.
        /// </summary>
        public struct DeviceProfileEntry
        {
            public ObjectType eInputType;
            public List<int> lObjectList;
        }
		
        /// <summary>
        /// The property cannot be reassigned, but the list can still be changed, and every caller
        /// of GetProfile for this number shares it.
        /// </summary>
        public List<DeviceProfileEntry> lInputDeviceProfiles { get; } = new List<DeviceProfileEntry>();
        public List<DeviceProfileEntry> lOutputDeviceProfiles { get; } = new List<DeviceProfileEntry>();

        private DeviceProfile(ushort usProfile)
        {
            InitializeProfile(usProfile);
        }

        /// <summary>
        /// Lives for the whole process and entries are never removed, so each profile is built at
        /// most once.
        /// </summary>
        static readonly Dictionary<ushort, DeviceProfile> s_dtProfiles = new Dictionary<ushort, DeviceProfile>();

        public static DeviceProfile GetProfile(ushort usProfile)
        {
            if (!s_dtProfiles.TryGetValue(usProfile, out var theProfile))
            {
                if (usProfile == 0x191 /* 401 */ || usProfile == 0x196 /* 406 */)
                {
                    //create it!
                    theProfile = new DeviceProfile(usProfile);
                    s_dtProfiles.Add(usProfile, theProfile);
                }
            }

			return theProfile;
		}

        private void InitializeProfile(ushort usProfile)
        {
            switch (usProfile)
            {
                case 0x191:		/* 401 */
				{
                    // One local is reused for every entry, and Add stores a copy of it, so each
                    // entry needs its own new List before Add; otherwise all entries would share
                    // one list.
                    DeviceProfileEntry oEntry;
					//Input list
                    oEntry.eInputType = ObjectType.DigInputs;
                    oEntry.lObjectList = new List<int>();
                    oEntry.lObjectList.Add(0x6000 /* 24576 */);
                    oEntry.lObjectList.Add(0x6020 /* 24608 */);
                    oEntry.lObjectList.Add(0x6100 /* 24832 */);
                    oEntry.lObjectList.Add(0x6120 /* 24864 */);
                    lInputDeviceProfiles.Add(oEntry);

                    oEntry.eInputType = ObjectType.AnaInputs;
                    oEntry.lObjectList = new List<int>();
                    oEntry.lObjectList.Add(0x6401 /* 25601 */);
                    lInputDeviceProfiles.Add(oEntry);

					//Output list
                    oEntry.eInputType = ObjectType.DigOutputs;
                    oEntry.lObjectList = new List<int>();
                    oEntry.lObjectList.Add(0x6200 /* 25088 */);
                    oEntry.lObjectList.Add(0x6220 /* 25120 */);
                    oEntry.lObjectList.Add(0x6300 /* 25344 */);
                    oEntry.lObjectList.Add(0x6320 /* 25376 */);
                    lOutputDeviceProfiles.Add(oEntry);

                    oEntry.eInputType = ObjectType.AnaOutputs;
                    oEntry.lObjectList = new List<int>();
                    oEntry.lObjectList.Add(0x6411 /* 25617 */);
                    lOutputDeviceProfiles.Add(oEntry);
                    break;
				}
				// Profile 406 adds a single input entry and no outputs, so lOutputDeviceProfiles
				// stays empty for it.
				case 0x196:		/* 406 */
				{
                    DeviceProfileEntry oEntry;
                    oEntry.eInputType = ObjectType.Encoder;
                    oEntry.lObjectList = new List<int>();
                    oEntry.lObjectList.Add(0x6020);
                    lInputDeviceProfiles.Add(oEntry);
					break;
				}
            }
        }
    }
}
