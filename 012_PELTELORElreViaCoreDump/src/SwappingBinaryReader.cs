/*
 * Reads values from one BinaryReader's stream and passes each multi-byte integer through one of
 * two Swapper objects, picked by whether the value is metadata or native data, each built from its
 * own byte-order flag. Position moves that shared stream, so every read continues from the offset
 * last set.
 */
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
  internal class SwappingBinaryReader
  {
    private Swapper _metaDataSwapper;
    private Swapper _nativeDataSwapper;
    private BinaryReader _binReader;

    /// <summary>
    /// The two flags are independent, so metadata and native data can have different byte orders.
    /// </summary>
    internal SwappingBinaryReader(BinaryReader binReader, bool bMetadataMotorolaByteOrder, bool bNativeDataMotorolaByteOrder)
    {
      _binReader = binReader;
      _metaDataSwapper = new Swapper(bMetadataMotorolaByteOrder);
      _nativeDataSwapper = new Swapper(bNativeDataMotorolaByteOrder);
    }
    internal BinaryReader BinReader{get{return _binReader;}}
    internal Swapper MetaSwapper{get{return _metaDataSwapper;}}
    internal Swapper NativeSwapper{get{return _nativeDataSwapper;}}

    internal long Position
    {
      get{return _binReader.BaseStream.Position;}
      // The next read of any kind starts at the new offset.
      set{_binReader.BaseStream.Position = value;}
    }

    internal byte ReadByte()
    {
      return _binReader.ReadByte();
    }

    /// <summary>
    /// Returns fewer than count bytes if the stream ends first. Neither byte read is swapped.
    /// </summary>
    internal byte[] ReadBytes(int count)
    {
      return _binReader.ReadBytes(count);
    }

    internal ushort MetaReadUInt16()
    {
      return _metaDataSwapper.Swap(_binReader.ReadUInt16());
    }

    internal int MetaReadInt32()
    {
      return _metaDataSwapper.Swap(_binReader.ReadInt32());
    }

    internal uint MetaReadUInt32()
    {
      return _metaDataSwapper.Swap(_binReader.ReadUInt32());
    }

    internal ulong MetaReadUInt64()
    {
      return _metaDataSwapper.Swap(_binReader.ReadUInt64());
    }

    /// <summary>
    /// Native reads use the swapper built from the native-data flag rather than the metadata one.
    /// </summary>
    internal uint NativeReadUInt32()
    {
      return _nativeDataSwapper.Swap(_binReader.ReadUInt32());
    }

    internal ulong NativeReadUInt64()
    {
      return _nativeDataSwapper.Swap(_binReader.ReadUInt64());
    }
  }
}
