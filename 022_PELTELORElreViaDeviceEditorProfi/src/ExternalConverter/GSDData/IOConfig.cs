using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.GSDData
{
    /// <summary>
    /// Reads the I/O channels of a module from its configuration bytes (the DP configuration
    /// identifiers): one channel for each input or output part of an identifier, laid out one
    /// after another, offsets and lengths in bits.
    /// </summary>
    static class IOConfig
    {
        /// <summary>General format: bits 4 and 5 give inputs (01), outputs (10) or both (11).</summary>
        private const byte GENERAL_INPUT = 0x10;
        private const byte GENERAL_OUTPUT = 0x20;
        private const byte GENERAL_WORD = 0x40;

        /// <summary>Special format: bits 6 and 7 tell which length bytes follow, output first.</summary>
        private const byte SPECIAL_OUTPUT = 0x80;
        private const byte SPECIAL_INPUT = 0x40;
        private const byte LENGTH_WORD = 0x40;

        internal static IOChannelInfo GetIOChannels(byte[] config, bool bSafety)
        {
            IOChannelInfo info = new IOChannelInfo();
            if (config == null)
            {
                return info;
            }
            int i = 0;
            while (i < config.Length)
            {
                byte identifier = config[i++];
                if ((identifier & (GENERAL_INPUT | GENERAL_OUTPUT)) != 0)
                {
                    // Length in units: bits 0 to 3 plus one, in bytes or words by bit 6.
                    bool bWord = (identifier & GENERAL_WORD) != 0;
                    uint length = (uint)((identifier & 0x0F) + 1) * (bWord ? 16u : 8u);
                    if ((identifier & GENERAL_OUTPUT) != 0)
                    {
                        AddChannel(info.outChannels, ref info.outputBitLength, length, bWord, bSafety);
                    }
                    if ((identifier & GENERAL_INPUT) != 0)
                    {
                        AddChannel(info.inChannels, ref info.inputBitLength, length, bWord, bSafety);
                    }
                }
                else if (identifier != 0)
                {
                    // Special format: the length bytes, then as many manufacturer bytes as bits 0
                    // to 3 give.
                    if ((identifier & SPECIAL_OUTPUT) != 0 && i < config.Length)
                    {
                        byte lengthByte = config[i++];
                        bool bWord = (lengthByte & LENGTH_WORD) != 0;
                        AddChannel(info.outChannels, ref info.outputBitLength, (uint)((lengthByte & 0x3F) + 1) * (bWord ? 16u : 8u), bWord, bSafety);
                    }
                    if ((identifier & SPECIAL_INPUT) != 0 && i < config.Length)
                    {
                        byte lengthByte = config[i++];
                        bool bWord = (lengthByte & LENGTH_WORD) != 0;
                        AddChannel(info.inChannels, ref info.inputBitLength, (uint)((lengthByte & 0x3F) + 1) * (bWord ? 16u : 8u), bWord, bSafety);
                    }
                    i += identifier & 0x0F;
                }
            }
            return info;
        }

        private static void AddChannel(List<IChannelData> channels, ref uint totalLength, uint length, bool bWord, bool bSafety)
        {
            ChannelData channel = new ChannelData();
            channel.channelType = bSafety ? ChannelType.Safety : bWord ? ChannelType.Word : ChannelType.Byte;
            channel.bitOffset = totalLength;
            channel.bitLength = length;
            channels.Add(channel);
            totalLength += length;
        }
    }
}
