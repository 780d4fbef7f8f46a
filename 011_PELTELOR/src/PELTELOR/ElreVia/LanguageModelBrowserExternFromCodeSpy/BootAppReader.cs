/*
 * Parses a boot project file into a BootAppInfo. Read first resets the stream, checks and skips
 * the outer header tag, and detects the byte order from a two-byte marker. It then reads the
 * services one after another, each through a service reader from the component manager, and walks
 * their nested tags. HandleTag matches each data tag's path of tag ids against enum member names
 * registered by the constructor, and copies the matching values into the shared _appInfo. Finally,
 * ReadAppContent builds the application content from the POU code found at the recorded
 * application info location. Close should be called when done; otherwise the finalizer closes the
 * binary reader.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using PELTELOR.ElreVia.CodeSpy;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    class BootAppReader
    {
        private static readonly Guid SERVICE_READER_FACTORY_GUID = new Guid("{9B6D311B-A19A-4882-B618-C5CB0CF9CB8D}");

        /// <summary>
        /// The tag id the outer header must carry; this is checked only by a Debug.Assert.
        /// </summary>
        private const ushort TAG_BOOT_PROJECT = 0x81;

        /// <summary>
        /// Number of bytes removed from the front of the application info POU's code before it is
        /// handed to the language model.
        /// </summary>
        private const int TAG_AND_LEN_FIELD_SIZE = 4;


        bool _closed;
        FileStream _stream;
        BinaryReader _binaryReader;
        TargetByteOrder _byteOrder;

        BootAppInfo _appInfo;


        /// <summary>
        /// Maps each enum member name to its tag id. If two enums share a name, the one registered
        /// later overwrites the earlier entry.
        /// </summary>
        private LDictionary<string, ushort> _tags = new LDictionary<string, ushort>();

        /// <summary>
        /// The POU opened by the last PouInfo tag. The next PouCode tag stores its bytes here.
        /// </summary>
        PouInfo _currentPOU;

        public BootAppReader(FileStream stream)
        {
            _stream = stream;
            UpdateTags();
        }

        public void UpdateTags<T>() where T : struct
        {
            // By name, as several names share a value and a value gives back only one of them.
            foreach (string name in Enum.GetNames(typeof(T)))
            {
                // Unboxing to uint works only for enums whose underlying type is uint. The value
                // is then narrowed to 16 bits.
                _tags[name] = (ushort)(uint)Enum.Parse(typeof(T), name);
            }
        }

        private void UpdateTags()
        {
            UpdateTags<CreateBootProjectTags>();
            UpdateTags<DownloadTags>();
            UpdateTags<AppReadInfoTags>();
        }


        /// <summary>
        /// Returns true only when the tag path has exactly as many entries as names, and each id
        /// equals the id registered for the name at the same position. For example, the path [Info
        /// id, Version id] matches ("Info", "Version") but not ("Info").
        /// </summary>
        bool IsTag(LList<UInt16> tags, params string[] names)
        {
            var _tags = tags.ToArray();
            for (int i = 0; i < tags.Count; i++)
            {
                if (this._tags[names[i]] != _tags[i])
                {
                    return false;
                }
            }
            return tags.Count == names.Count();
        }


        /// <summary>
        /// Decodes a little-endian base-128 number: each byte adds its low seven bits at the next
        /// 7-bit position, and a set high bit means another byte follows. For example, 0x85 0x01
        /// gives 5 + (1 &lt;&lt; 7) = 133. The assert expects no more than five bytes.
        /// </summary>
        private uint Read7bitStreamValue()
        {
            uint v = 0;
            byte b = 0;
            int i = 0;
            do
            {
                b = _binaryReader.ReadByte();
                v += (UInt32)((b & 0x7F) << (7 * i));
                Debug.Assert(i <= 4);
                i++;
            }
            while ((b & 0x80) != 0);

            return v;
        }

        /// <summary>
        /// A tag starts with its id followed by its content length, and both are stored as 7-bit
        /// encoded values. The length is returned.
        /// </summary>
        private int ReadTag(out UInt16 tag)
        {
            tag = (ushort)Read7bitStreamValue();
            return (int)Read7bitStreamValue();
        }

        private void Skip(int nBytes)
        {
            for (int i = 0; i < nBytes; i++)
                _binaryReader.ReadByte();
        }

        /// <summary>
        /// Creates the binary reader that every later read uses, so this must run before anything
        /// else in Read. It leaves the stream just past the outer header's content.
        /// </summary>
        private void CheckAndSkipHeader()
        {
            _binaryReader = new BinaryReader(_stream);
            UInt16 tag;
            int nLen = ReadTag(out tag);

            Debug.Assert(tag == TAG_BOOT_PROJECT && nLen >= 0, "Invalid format");
            Skip(nLen);
        }

        /// <summary>
        /// Writes the tag tree to debug output, indenting nested tags by four more spaces per
        /// level, and reads every data byte so the reader moves past the content.
        /// </summary>
        private void DumpTag(IServiceTagReader reader, int indent = 0)
        {
            string sIdent = new string(' ', indent);
            if (reader.IsDataTag)
            {
                Debug.WriteLine($"{sIdent}Data tag 0x{reader.TagId:X2} ({reader.ContentSize} bytes)");

                LStringBuilder sb = new LStringBuilder();
                for (int i = 0; i < reader.ContentSize; i++)
                {
                    byte val = reader.ReadByte();
                    sb.AppendFormat("{0:X2}", val);
                }
                return;
            }
            Debug.WriteLine($"{sIdent}Nested tag 0x{reader.TagId:X2}");
            foreach (IServiceTagReader subReader in reader)
            {
                DumpTag(subReader, indent + 4);
            }
        }

        /// <summary>
        /// Each call works on its own copy of the parent path with its own id appended, so sibling
        /// tags never see each other's ids. Nested tags recurse, and each data tag is matched
        /// against the known paths, with the first match consuming its content.
        /// </summary>
        private void HandleTag(IServiceTagReader reader, LList<UInt16> tags = null)
        {
            var tag = (UInt16)reader.TagId;
            tags = tags == null ? new LList<UInt16>() :
                new LList<UInt16>(tags.Select(t => t));
            tags.Add(tag);

            if (!reader.IsDataTag)
            {
                foreach (IServiceTagReader r in reader)
                {
                    HandleTag(r, tags);
                }
                return;
            }

            do
            {
                if (IsTag(tags, "ApplicationDesc", "ApplicationName"))
                {
                    _appInfo.ApplicationName = reader.ReadString(Encoding.ASCII);
                    break;
                }
                // The table of contents holds 44 bytes of fixed fields, 2+2+4+4+16+16, then 8
                // bytes per segment. Per-segment checksums are read only when the size also
                // includes 4 bytes per segment; for two segments that is 44 + 16 + 8 = 68.
                if (IsTag(tags, "Toc"))
                {
                    int size = reader.ContentSize;
                    Int16 nSegments = reader.ReadShort();
                    reader.ReadShort();
                    reader.ReadInt();
                    reader.ReadInt();
                    Guid guidCode = new Guid(reader.ReadBytes(16));
                    Guid guidData = new Guid(reader.ReadBytes(16));
                    _appInfo.guidCode = guidCode;
                    _appInfo.guidData = guidData;

                    for (Int16 i = 0; i < nSegments; i++)
                    {
                        AreaInfo info = new AreaInfo();
                        info.Size = reader.ReadInt();
                        info.Index = reader.ReadUShort();
                        info.Flags = (DataSegmentFlags)reader.ReadUShort();
                        _appInfo.Areas.Add(info);
                    }
                    if (size == 11 * 4 + nSegments * 8 + nSegments * 4)
                    {
                        for (Int16 i = 0; i < nSegments; i++)
                        {
                            _appInfo.Areas[i].Checksum = reader.ReadUInt();
                        }
                    }
                    break;

                }
                // Starts a new POU and records its location. This tag must come before the PouCode
                // tag of the same POU, which writes into _currentPOU.
                if (IsTag(tags, "Code", "Pou", "PouInfo"))
                {
                    _currentPOU = new PouInfo();
                    _currentPOU.Location.Area = reader.ReadShort();
                    _currentPOU.Location.Offset = reader.ReadInt();
                    _appInfo.POUs.Add(_currentPOU);
                    break;
                }
                if (IsTag(tags, "Info", "ProjectName"))
                {
                    _appInfo.ProjectName = reader.ReadString(Encoding.ASCII);
                    break;
                }
                if (IsTag(tags, "Info", "Version"))
                {
                    _appInfo.Version = reader.ReadString(Encoding.ASCII);
                    break;
                }
                if (IsTag(tags, "Info", "LastModification"))
                {
                    // The value is seconds since 1970-01-01 UTC, so 86400 gives 1970-01-02 00:00
                    // UTC.
                    uint value = reader.ReadUInt();
                    var time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    _appInfo.LastModification = time.AddSeconds(value);
                    break;
                }
                if (IsTag(tags, "Info", "Author"))
                {
                    _appInfo.Author = reader.ReadString(Encoding.ASCII);
                    break;
                }
                if (IsTag(tags, "Info", "Description"))
                {
                    _appInfo.Description = reader.ReadString(Encoding.ASCII);
                    break;
                }
                if (IsTag(tags, "Info", "Profile"))
                {
                    _appInfo.Profile = reader.ReadString(Encoding.ASCII);
                    break;
                }
                if (IsTag(tags, "Info", "CompilerVersion"))
                {
                    _appInfo.CompilerVersion = reader.ReadString(Encoding.ASCII);
                    break;
                }
                if (IsTag(tags, "Finish", "PSVersion"))
                {
                    _appInfo.PSVersion = reader.ReadUInt();
                    break;
                }
                if (IsTag(tags, "Finish", "TargetSettingsVersion"))
                {
                    _appInfo.TargetSettingsVersion = reader.ReadUInt();
                    break;
                }
                if (IsTag(tags, "Finish", "ApplicationInfo"))
                {
                    var appInfoLoc = new LocationInfo();
                    appInfoLoc.Area = reader.ReadShort();
                    appInfoLoc.Offset = reader.ReadInt();
                    _appInfo.ApplicationInfoLocation = appInfoLoc;
                    break;
                }
                if (IsTag(tags, "Code", "Pou", "PouCode"))
                {
                    //Location should already be stored
                    _currentPOU.Code = reader.ReadBytes();
                }
            } while (false);
        }

        /// <summary>
        /// Uses the POU whose area and offset equal the application info location. First throws
        /// InvalidOperationException if no POU matches. The leading tag and length bytes are
        /// dropped from its code, and the byte order found by Read is passed along.
        /// </summary>
        private void ReadAppContent()
        {
            if(_appInfo.ApplicationInfoLocation != null)
            {
                var appCodeSeg = _appInfo.POUs.Where(pouInfo => 
                pouInfo.Location.Area == _appInfo.ApplicationInfoLocation.Area && 
                pouInfo.Location.Offset == _appInfo.ApplicationInfoLocation.Offset).First();

                var appContent = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).BuildApplicationContentFromUpload(
                    appCodeSeg.Code.Skip(TAG_AND_LEN_FIELD_SIZE).ToArray(),
                    _byteOrder == TargetByteOrder.BigEndian);

              
                _appInfo.ApplicationContent = appContent;
            }
        }

        /// <summary>
        /// Builds a new BootAppInfo on each call and always starts from the beginning of the
        /// stream.
        /// </summary>
        public BootAppInfo Read()
        {
            _appInfo = new BootAppInfo();
            _stream.Seek(0, SeekOrigin.Begin);

            CheckAndSkipHeader();

            long pos = _binaryReader.BaseStream.Position;
            byte[] bytes = _binaryReader.ReadBytes(2);
            // The marker bytes 0x55 0xCD mean little-endian and 0xCD 0x55 mean big-endian. Any
            // other pair stops parsing.
            if (bytes[0] == 0x55 && bytes[1] == 0xCD)
            {
                _byteOrder = TargetByteOrder.LittleEndian;
            }
            else if (bytes[0] == 0xCD && bytes[1] == 0x55)
            {
                _byteOrder = TargetByteOrder.BigEndian;
            }
            else
            {
                throw new InvalidDataException("Error parsing file. Invalid content or unknown byte order");
            }

            // The marker is only peeked at: the position goes back, so the first service is parsed
            // from its start.
            _binaryReader.BaseStream.Position = pos;

            long nCurrentOffset = _stream.Position;
            while (nCurrentOffset < _stream.Length)
            {
                Debug.WriteLine($"New service at offset: 0x{nCurrentOffset:X02}");
                using (var memStream = new MemoryStream())
                {
                    // Copies everything from the current file position to the end. The service
                    // reader then parses the first service at the start of this copy.
                    _stream.CopyTo(memStream);
                    memStream.Seek(0, SeekOrigin.Begin);

                    IServiceReaderFactory readerFactory = ComponentManager.Singleton.
                        CreateInstance<IServiceReaderFactory>(SERVICE_READER_FACTORY_GUID);

                    IServiceReader reader = readerFactory.Create(memStream, _byteOrder);
                                       
                    // The service's total size is taken from its header. For example, a header
                    // length of 20 and a content length of 100 give 124 bytes, so the next service
                    // starts 124 bytes further on.
                    long byteCount = reader.Header.Length + 4 + reader.Header.ContentLength;
                    memStream.SetLength(byteCount);

                    foreach (IServiceTagReader r in reader)
                    {
                        HandleTag(r);
                    }
                    
                    nCurrentOffset += byteCount;
                    // CopyTo moved the file position to the end, so the stream must be sought back
                    // to the next service.
                    _stream.Seek(nCurrentOffset, SeekOrigin.Begin);
                }
            }

            // Runs after all services have been read, because it needs both the POU list and the
            // application info location.
            ReadAppContent();


            return _appInfo;
        }

        public void Close()
        {
            _binaryReader.Close();
            _closed = true;
        }

        /// <summary>
        /// Closes the reader only when Read has created one and Close has not already run.
        /// </summary>
        ~BootAppReader()
        {
            if (_binaryReader != null && !_closed)
                _binaryReader.Close();
        }

    }
}
