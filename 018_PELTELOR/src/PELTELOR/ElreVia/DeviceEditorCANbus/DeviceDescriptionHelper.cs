/*
 * Chooses which device description to apply to a device found by a bus scan, and ranks device
 * descriptions by the contents of their EDS files. GetPreferredDeviceScanDevdesc sorts the
 * candidates into safety, basic and normal groups, then tries them in that order and stops at the
 * first group that yields a result. For the safety and normal groups, the two private finders pick
 * the newest candidate. They first look only at the scanned device's major revision, then drop
 * that limit, and they rank candidates with CompareDevdesc, which opens both EDS files and hands
 * them to CompareEDS. Those finders can only return descriptions whose EDS file implements
 * ICanEdsFile6.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using System.Collections.Generic;
using System;
using PELTELOR.ElreVia.CanEdsFile;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal static class DeviceDescriptionHelper
    {
        /// <summary>
        /// bSafety makes safety descriptions the first choice. Without it, safety descriptions are
        /// never returned, because only the basic and normal groups are searched.
        /// </summary>
        public static IDeviceDescription GetPreferredDeviceScanDevdesc(IScannedDevice device, IList<IDeviceDescription> Devdescs, bool bSafety)
        {
            IDeviceDescription toReturn = null;
            try
            {
                // A revision of zero is taken to mean the scan reported none, so the
                // major-revision search is skipped.
                bool bRevisionAvailable = (device.Revision != 0);
                // The major revision is the upper 16 bits of the reported revision; for example,
                // 0x00020005 gives major revision 2.
                uint uiMajorRev = ((uint)device.Revision >> 16);
                List<IDeviceDescription> basic_devdescs = new List<IDeviceDescription>();
                List<IDeviceDescription> safety_devdescs = new List<IDeviceDescription>();

                //different devide descriptions categorized
                List<IDeviceDescription> normal_devdescs = new List<IDeviceDescription>();
                foreach (IDeviceDescription deviceDescription in Devdescs)
                {
                    // The groups do not overlap. The safety type is checked first, so a safety
                    // description whose Id ends in "_SM" is still grouped as safety.
                    if (deviceDescription.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE)
                    { //safty_devdescs
                        safety_devdescs.Add(deviceDescription);
                    }
                    else if ((deviceDescription.DeviceIdentification.Id.ToUpperInvariant().EndsWith("_SM")) ||
                                (deviceDescription.DeviceIdentification.Id.ToUpperInvariant().EndsWith("_SM_E")))
                    { //extra basic if the safty module 
                        // Ids ending in "_SM" or "_SM_E", in any letter case, go to the basic
                        // group.
                        basic_devdescs.Add(deviceDescription);
                    }
                    else
                    { //normal devide description from the scanned CAN device
                        normal_devdescs.Add(deviceDescription);
                    }
                }

                if (bSafety)
                {
                    // If nothing matches the major revision, toReturn stays null and the search
                    // falls through to the newest safety description of any revision.
                    if (bRevisionAvailable) //look for the major revision first
                        toReturn = GetNewestDevdescByMajorRevision(uiMajorRev, safety_devdescs);

                    if (toReturn == null) //if not, look for the newest one
                        toReturn = GetNewestDevdesc(safety_devdescs);
                }

                // Reached when safety was not requested or no safety description qualified.
                if (toReturn == null)
                {
                    //safty support not requested or not device description for the safty is available!
                    //try to find extra "_SM" basic device descriton for the safty module

                    foreach (IDeviceDescription deviceDescription in basic_devdescs)
                    {
                        if (toReturn != null)
                        {
                            System.Version basic_devdesc_version;
                            System.Version toReturn_version;
                            if (System.Version.TryParse(deviceDescription.DeviceIdentification.Version, out basic_devdesc_version) &&
                                System.Version.TryParse(toReturn.DeviceIdentification.Version, out toReturn_version))
                            {
                                if (basic_devdesc_version > toReturn_version)
                                {
                                    toReturn = deviceDescription;
                                }
                            }
                        }
                        else
                        {
                            toReturn = deviceDescription;
                        }
                    }

                    // The normal group is searched only when the basic group is empty, so any
                    // basic description beats every normal one.
                    if (toReturn == null)
                    {
                        if (bRevisionAvailable) //look for the major revision first
                            toReturn = GetNewestDevdescByMajorRevision(uiMajorRev, normal_devdescs);

                        if (toReturn == null) //if not, look for the newest one
                            toReturn = GetNewestDevdesc(normal_devdescs);
                    }
                }
            }
            catch { }
            // Any exception during selection is swallowed, and the method returns whatever
            // candidate had been chosen up to that point, possibly null.
            return toReturn;
        }

        /// <summary>
        /// Positive when devdesc1 ranks newer, negative when older, zero when equal. Each call
        /// opens both EDS files again.
        /// </summary>
        public static int CompareDevdesc(IDeviceDescription devdesc1, IDeviceDescription devdesc2)
        {
            var edsFile = EDSFileHelper.OpenEdsFile(devdesc1);
            var edsFile2 = EDSFileHelper.OpenEdsFile(devdesc2);
            return CompareEDS(edsFile, edsFile2);
        }

        /// <summary>
        /// Compares by product revision first, then file version, then file revision. If either
        /// file is not an ICanEdsFile6, the result is 0 and the two rank as equal.
        /// </summary>
        public static int CompareEDS(ICanEdsFile eds1, ICanEdsFile eds2)
        {
            int toReturn = 0;
            if ((eds1 is ICanEdsFile6) && (eds2 is ICanEdsFile6))
            {
                var DescriptionEdsFile6 = (ICanEdsFile6)eds1;
                uint uiDescriptionProductRevision;
                DescriptionEdsFile6.GetProductRevision(out uiDescriptionProductRevision);
                
                var DescriptionEdsFile62 = (ICanEdsFile6)eds2;
                uint uiDescriptionProductRevision2;
                DescriptionEdsFile62.GetProductRevision(out uiDescriptionProductRevision2);

                // A product revision difference decides the order by itself; for example,
                // 0x00020001 ranks above 0x00010009 whatever the file versions.
                if (uiDescriptionProductRevision != uiDescriptionProductRevision2)
                {
                    toReturn = uiDescriptionProductRevision.CompareTo(uiDescriptionProductRevision2);
                }
                else
                {
                    byte bMajor;
                    DescriptionEdsFile6.GetFileVersion(out bMajor);
                    byte bMajor2;
                    DescriptionEdsFile62.GetFileVersion(out bMajor2);

                    // File version and file revision are bytes and only break ties between equal
                    // product revisions.
                    if (bMajor != bMajor2)
                    {
                        toReturn = bMajor.CompareTo(bMajor2);
                    }
                    else
                    {
                        byte bMinor;
                        DescriptionEdsFile6.GetFileRevision(out bMinor);
                        byte bMinor2;
                        DescriptionEdsFile62.GetFileRevision(out bMinor2);
                        toReturn = bMinor.CompareTo(bMinor2);
                    }
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Returns null when no description in Devdescs has a readable ICanEdsFile6 product
        /// revision with the requested upper 16 bits.
        /// </summary>
        private static IDeviceDescription GetNewestDevdescByMajorRevision(uint uiMajorRevision, IList<IDeviceDescription> Devdescs)
        {
            IDeviceDescription newestDevdesc = null;
            foreach (IDeviceDescription deviceDescription in Devdescs)
            {
                var DescriptionEdsFile6 = EDSFileHelper.OpenEdsFile(deviceDescription) as ICanEdsFile6;
                uint uiDescriptionProductRevision;
                // Candidates whose product revision cannot be read (GetProductRevision returns
                // false) are skipped, as are files that are not ICanEdsFile6.
                if ((DescriptionEdsFile6 != null) && (DescriptionEdsFile6.GetProductRevision(out uiDescriptionProductRevision)) && ((uiDescriptionProductRevision >> 16) == uiMajorRevision))
                {
                    if(newestDevdesc == null)
                    {
                        newestDevdesc = deviceDescription;
                    }
                    else
                    {
                        // Only a strictly newer description replaces the current one, so among
                        // equal-ranking descriptions the first in list order wins.
                        if (CompareDevdesc(deviceDescription, newestDevdesc) > 0)
                        {
                            newestDevdesc = deviceDescription;
                        }
                    }
                }
            }
            return newestDevdesc;
        }

        /// <summary>
        /// Same selection as GetNewestDevdescByMajorRevision but without the revision filter. It
        /// returns null only when no candidate's EDS file is an ICanEdsFile6.
        /// </summary>
        private static IDeviceDescription GetNewestDevdesc(IList<IDeviceDescription> Devdescs)
        {
            IDeviceDescription newestDevdesc = null;
            foreach (IDeviceDescription deviceDescription in Devdescs)
            {
                if (EDSFileHelper.OpenEdsFile(deviceDescription) is ICanEdsFile6)
                {
                    if (newestDevdesc == null)
                    {
                        newestDevdesc = deviceDescription;
                    }
                    else
                    {
                        if (CompareDevdesc(deviceDescription, newestDevdesc) > 0)
                        {
                            newestDevdesc = deviceDescription;
                        }
                    }
                }
            }
            return newestDevdesc;
        }
    }
}
