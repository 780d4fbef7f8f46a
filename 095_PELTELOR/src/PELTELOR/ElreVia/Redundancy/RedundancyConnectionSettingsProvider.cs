/*
 * Writes redundancy connection settings as custom tags on a complex node, and reads them back from
 * a tag stream. The writer adds its tags in a fixed sequence: the first-link address pair and
 * port, the second-link flag, the second-link address pair and port, and last the MAC address. The
 * bPlc1 flag decides which PLC's addresses go under the Plc1 tags. The reader takes tags in
 * whatever order they arrive and copies each known one into the settings object. It skips unknown
 * tags by consuming their bytes and stops with false as soon as the CfgDLLLoaded tag appears.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{2224E01D-F9FE-4E36-A5AF-6EA98A91FC9C}")]
    public class RedundancyConnectionSettingsProvider : ICustomRedundancyConnectionSettingsTagProvider
    {
        #region ICustomRedundancyConnectionSettingsTagProvider Members
        /// <summary>
        /// Vendor tag id reported for this provider's custom block; this implementation always
        /// reports zero.
        /// </summary>
        public ushort VendorSpecificTagID
        {
            get { return 0x0000; }
        }

        /// <summary>
        /// When bPlc1 is false, the PLC1 and PLC2 addresses trade places, so the Plc1 tags carry
        /// the addresses of the PLC this node is written for. Each address tag uses Align42 and is
        /// padded with zero bytes after its ASCII text.
        /// </summary>
        public void WriteCustomRedundancyConnectionSettingsTags(IComplexNodeWriter complexNodeForAddingCustomTags, IRedundancySettings settings, bool bPlc1)
        {
            IDataNodeWriter writer = complexNodeForAddingCustomTags.AddDataTag((ushort)Tag.IpAdrPlc1FirstLink, ContentAlignment.Align42);
            if (bPlc1)
            {
                writer.Write(settings.IpAddressPlc1FirstLink, Encoding.ASCII);
            }
            else
            {
                writer.Write(settings.IpAddressPlc2FirstLink, Encoding.ASCII);
            }
            writer.AlignWithFillByte(byte.MinValue);

            writer = complexNodeForAddingCustomTags.AddDataTag((ushort)Tag.IpAdrPlc2FirstLink, ContentAlignment.Align42);
            if (bPlc1)
            {
                writer.Write(settings.IpAddressPlc2FirstLink, Encoding.ASCII);
            }
            else
            {
                writer.Write(settings.IpAddressPlc1FirstLink, Encoding.ASCII);
            }
            writer.AlignWithFillByte(byte.MinValue);

            // The port is widened to uint, and no fill call follows it, unlike the string and flag
            // tags.
            writer = complexNodeForAddingCustomTags.AddDataTag((ushort)Tag.PortFirstLink, ContentAlignment.Align40);
            writer.Write((uint)settings.PortFirstLink);

            // The boolean is encoded as ushort 1 or 0 and then padded with zero bytes to the tag's
            // alignment.
            writer = complexNodeForAddingCustomTags.AddDataTag((ushort)Tag.SecondLinkAcive, ContentAlignment.Align40);
            if (settings.UseSecondLink)
            {
                writer.Write((ushort)0x0001);
            }
            else
            {
                writer.Write((ushort)0x0000);
            }
            writer.AlignWithFillByte(byte.MinValue);

            writer = complexNodeForAddingCustomTags.AddDataTag((ushort)Tag.IpAdrPlc1SecondLink, ContentAlignment.Align42);
            if (bPlc1)
            {
                writer.Write(settings.IpAddressPlc1SecondLink, Encoding.ASCII);
            }
            else
            {
                writer.Write(settings.IpAddressPlc2SecondLink, Encoding.ASCII);
            }
            writer.AlignWithFillByte(byte.MinValue);

            writer = complexNodeForAddingCustomTags.AddDataTag((ushort)Tag.IpAdrPlc2SecondLink, ContentAlignment.Align42);
            if (bPlc1)
            {
                writer.Write(settings.IpAddressPlc2SecondLink, Encoding.ASCII);
            }
            else
            {
                writer.Write(settings.IpAddressPlc1SecondLink, Encoding.ASCII);
            }
            writer.AlignWithFillByte(byte.MinValue);

            writer = complexNodeForAddingCustomTags.AddDataTag((ushort)Tag.PortSecondLink, ContentAlignment.Align40);
            writer.Write((uint)settings.PortSecondLink);

            // Settings that do not implement IRedundancySettings2 carry no MAC, so this fallback
            // text is parsed and written instead.
            string macAddress = "00-00-00-00-00-00";
            if (settings is IRedundancySettings2)
            {
                if (bPlc1)
                {
                    macAddress = ((IRedundancySettings2)settings).MacAddressPlc1;
                }
                else
                {
                    macAddress = ((IRedundancySettings2)settings).MacAddressPlc2;
                }
            }

            // Write MAC address
            writer = complexNodeForAddingCustomTags.AddDataTag((ushort)Tag.MACAddress, ContentAlignment.Align40);
            MacAddress mac = new MacAddress(macAddress);
            byte[] bytes = mac.GetMacAddressArray;

            // Each of the six MAC bytes is widened to a ushort, so a byte 0x1A is written as
            // 0x001A.
            writer.Write((ushort)bytes[0]);
            writer.Write((ushort)bytes[1]);
            writer.Write((ushort)bytes[2]);
            writer.Write((ushort)bytes[3]);
            writer.Write((ushort)bytes[4]);
            writer.Write((ushort)bytes[5]);
        }

        /// <summary>
        /// Returns true only after every tag has been consumed. On CfgDLLLoaded it returns false at
        /// once and leaves the remaining tags unread. Addresses are stored under the tag they
        /// arrive in, with no swap by PLC side.
        /// </summary>
        public bool ReadCustomRedundancyConnectionSettingsTags(IServiceTagReader reader, ref IRedundancySettings settings)
        {
            foreach (IServiceTagReader srv in reader)
            {
                switch (srv.TagId)
                {
                    case (ushort)Tag.IpAdrPlc1FirstLink:
                        settings.IpAddressPlc1FirstLink = srv.ReadString(Encoding.ASCII);
                        break;
                    case (ushort)Tag.IpAdrPlc2FirstLink:
                        settings.IpAddressPlc2FirstLink = srv.ReadString(Encoding.ASCII);
                        break;
                    case (ushort)Tag.PortFirstLink:
                        settings.PortFirstLink = srv.ReadUShort();
                        break;
                    case (ushort)Tag.SecondLinkAcive:
                        // Any non-zero ushort reads as true, and zero reads as false.
                        settings.UseSecondLink = Convert.ToBoolean(srv.ReadUShort());
                        break;
                    case (ushort)Tag.IpAdrPlc1SecondLink:
                        settings.IpAddressPlc1SecondLink = srv.ReadString(Encoding.ASCII);
                        break;
                    case (ushort)Tag.IpAdrPlc2SecondLink:
                        settings.IpAddressPlc2SecondLink = srv.ReadString(Encoding.ASCII);
                        break;
                    case (ushort)Tag.PortSecondLink:
                        settings.PortSecondLink = srv.ReadUShort();
                        break;
                    case (ushort)Tag.MACAddress:
                        // Each MAC byte is the low byte of a ushort, for example 0x001A becomes
                        // 0x1A. The six bytes are formatted as "00-1A-…" and stored only in
                        // MacAddressPlc1. If settings is not IRedundancySettings2, the values are
                        // read and then dropped.
                        byte[] bytes = new byte[6];
                        bytes[0] = (byte)srv.ReadUShort();
                        bytes[1] = (byte)srv.ReadUShort();
                        bytes[2] = (byte)srv.ReadUShort();
                        bytes[3] = (byte)srv.ReadUShort();
                        bytes[4] = (byte)srv.ReadUShort();
                        bytes[5] = (byte)srv.ReadUShort();
                        if (settings is IRedundancySettings2)
                        {
                            ((IRedundancySettings2)settings).MacAddressPlc1 = string.Format("{0:X02}-{1:X02}-{2:X02}-{3:X02}-{4:X02}-{5:X02}", bytes[0], bytes[1], bytes[2], bytes[3], bytes[4], bytes[5]);
                        }
                        break;
                    case ((ushort)Tag.CfgDLLLoaded):
                        return false;
                    default:
                        // Unrecognised tags are read in full so that the loop moves past them.
                        srv.ReadBytes();
                        break;
                }
            }
            return true;
        }
        #endregion
    }
}
