/*
 * Dumps one memory area of an online application into a core dump section, leaving compiled code
 * regions out. SetupCodeFiltering gathers the code regions that lie in the area, sorted by offset
 * and with adjacent ones merged. CreateSection then writes a header of area index, size and start
 * address sized by the pointer size. It walks the area, reading each gap between code regions from
 * the device and RLE-encoding it, while each code region is written as encoded zeros.
 * DataLoadProgress reports bytes read against the total that ComputeNumBytesToTransfer derives
 * from the same regions.
 */
using System;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
	internal class MemoryAreaSectionCreator : CoreDumpSectionCreator
	{
        /// <summary>
        /// Reports read progress to the callback at most about once a second, except on Finish.
        /// LastReportTime starts at DateTime.MinValue, so the first OnRead always reports.
        /// </summary>
        private sealed class DataLoadProgress
        {
            static readonly TimeSpan ReportEvery = TimeSpan.FromSeconds(1);

			private readonly IProgressCallback ProgressCallback;
			private readonly int TotalSize;
			private readonly string Name;
			private readonly string Unit;
			private readonly int UnitFactor;

			private int HandledSize;
			private DateTime LastReportTime;

			public DataLoadProgress(IProgressCallback progress, int totalSize, string name, string unit, int unitFactor)
			{
				ProgressCallback = progress ?? throw new ArgumentNullException("progress");
                TotalSize = totalSize;
                Name = name ?? throw new ArgumentNullException("name");
                Unit = unit;
                UnitFactor = unitFactor;
            }

			public void OnRead(int count)
			{
                // Clamped so that reads beyond the expected total never show more than the total.
                HandledSize = Math.Min(HandledSize + count, TotalSize);
                Display(false);
			}

			public void Finish()
			{
                HandledSize = TotalSize;
                Display(true);
            }

			private void Display(bool force)
			{
				if (force || (DateTime.Now - LastReportTime) > ReportEvery)
				{
					ProgressCallback.TaskProgress(ToString(), 0);
					LastReportTime = DateTime.Now;
				}
			}

			/// <summary>
			/// Uses integer division. With a total of 2,500,000 bytes, 1,200,400 bytes read and a
			/// factor of 1000, the text reads "Name (1200/2500 KB)".
			/// </summary>
			public override string ToString()
			{
				return string.Format("{0} ({1}/{2} {3})", Name, HandledSize / UnitFactor, TotalSize / UnitFactor, Unit);
			}
		}
        /// <summary>
        /// A code region as area, start offset and length. CodeSize is writable so that
        /// SetupCodeFiltering can grow a region when it merges the next one into it.
        /// </summary>
        private sealed class CodeLocation
        {
            public CodeLocation(ushort areaCodeLocation, int offsetCodeLocation, int codeSize)
            {
                this.AreaCodeLocation = areaCodeLocation;
                this.OffsetCodeLocation = offsetCodeLocation;
                this.CodeSize = codeSize;
            }

			public ushort AreaCodeLocation { get; }

            public int OffsetCodeLocation { get; }

			public int CodeSize { get; set; }
		}

		private readonly IArea2 _area;
        private readonly ICompileContext12 _comcon;
        private readonly ICompression _compression;

        public MemoryAreaSectionCreator(TOC_TAGS tag, IArea2 area, Guid appGuid) : base(tag)
		{
			_area = area;
            // Null when no compile context is available for the application; CreateSection then
            // writes nothing.
            _comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(appGuid) as ICompileContext12;
            _compression = new RLECompression();
        }

		protected override bool CreateSection(BinaryWriter binWriter)
		{
			SetupCodeFiltering(out bool bCodeLocationKnown, out LList<CodeLocation> codeLocations);
            // An online-readable area is only dumped when its code regions are known; otherwise
            // code would be read in full.
            // Without a compile context the application and pointer size are unknown.
            if (_comcon == null || ((_area.Flags & AreaFlags.AREA_FLAG_READABLE_ONLINE) != 0 && !bCodeLocationKnown))
            {
                return false;
            }

            // Writing starts at the section's own offset in the dump, and the header comes first:
            // area index, area size as uint, then the start address.
            binWriter.Seek((int)Offset, SeekOrigin.Begin);

            binWriter.Write(_area.Index);
            binWriter.Write((uint)_area.Size);
            IOnlineApplication22 onlapp = APEnvironment.OnlineMgr.GetApplication(_comcon.ApplicationGuid) as IOnlineApplication22;
            ulong areaAddress;
            // A start address of 0 is treated as not known locally, and the address is asked from
            // the online application.
            if (_area.StartAddress > 0)
            {
                areaAddress = (ulong)_area.StartAddress;
            }
            else
            {
                areaAddress = onlapp.GetAreaStartAddress(_comcon.PointerSize, _area.Index);
            }
            // The address takes 4 bytes on 32-bit targets and 8 bytes otherwise. Convert.ToUInt32
            // throws an OverflowException for a value above uint.MaxValue.
            if (_comcon.PointerSize == 4)
            {
                binWriter.Write(Convert.ToUInt32(areaAddress));
            }
            else
            {
                binWriter.Write(Convert.ToUInt64(areaAddress));
            }
            int totalSize = ComputeNumBytesToTransfer(codeLocations);
            var progress = new DataLoadProgress(ProgressCallback, totalSize, LocalizedTagName, "KB", 1000);

            int offset = 0;
            int size;
            // Example: an area of 100 bytes with code at 10..29 and 50..59 reads 0..9, writes 20
            // zeros, reads 30..49 and writes 10 zeros, then 60..99 is read after the loop. The
            // regions must be sorted and non-overlapping for offset to move forward.
            foreach (var cl in codeLocations)
            {
                size = cl.OffsetCodeLocation - offset;
                if (!ReadAndStoreAreaPart(onlapp, binWriter, offset, size, progress))
                {
                    return false;
                }

                _compression.WriteZero(binWriter, cl.CodeSize);

                offset = cl.OffsetCodeLocation + cl.CodeSize;
            }
            size = _area.Size - offset;
            if (!ReadAndStoreAreaPart(onlapp, binWriter, offset, size, progress))
            {
                return false;
            }
            progress.Finish();

            return true;
        }

        /// <summary>
        /// Sums the gaps between code regions plus the tail. For the example above this is 10 + 20
        /// + 40 = 70 bytes, which becomes the progress total.
        /// </summary>
        private int ComputeNumBytesToTransfer(LList<CodeLocation> codeLocations)
        {
            int n = 0;
            int offset = 0;
            foreach (var cl in codeLocations)
            {
                n += cl.OffsetCodeLocation - offset;
                offset = cl.OffsetCodeLocation + cl.CodeSize;
            }

            return n + (_area.Size - offset);
        }

        /// <summary>
        /// Reads size bytes from offset in the device area and encodes them. The first request asks
        /// for the whole size, and each later request asks for at most what the previous read
        /// returned, so the chunk size adapts to what the device delivers. Example: size 100000
        /// with reads of 16384 takes six full chunks and a last one of 1696. A read returning 0
        /// bytes fails the part, while a size of zero or less reads nothing and returns true.
        /// </summary>
        private bool ReadAndStoreAreaPart(IOnlineApplication22 onlapp,
                                         BinaryWriter binWriter,
                                         int offset,
                                         int size,
                                         DataLoadProgress progress)
        {
            int chunkSize = size;
            int sizeRead;
            // Setting AbortCreation stops the loop between chunks.
            while (size > 0 && !AbortCreation)
            {
                int readSize = Math.Min(chunkSize, size);
                byte[] data = onlapp.ReadFromArea(_comcon.PointerSize, _area.Index, offset, readSize, out sizeRead);
                if (sizeRead == 0)
                {
                    return false;
                }
                progress.OnRead(sizeRead);
                _compression.Encode(binWriter, data, sizeRead);
                offset += sizeRead;
                size -= sizeRead;
                chunkSize = sizeRead;
            }

            return true;
        }

        /// <summary>
        /// Collects the code regions of compiled POUs in this area. It skips POUs hidden from
        /// call-by-trace or IEC debugging and POUs without compiled code or a location. Without a
        /// compile context it leaves the list empty and the flag false.
        /// </summary>
        private void SetupCodeFiltering(out bool bCodeLocationKnown, out LList<CodeLocation> codeLocations)
        {
            codeLocations = new LList<CodeLocation>();

            bCodeLocationKnown = false;
            if (_comcon == null)
            {
                return;
            }

            foreach (var cpou in _comcon.GetAllCompiledPOUsEx())
            {
                if (!cpou.GetFlag(CompiledPOUFlags.CmpflagHideInCBTrace) &&
                    !cpou.GetFlag(CompiledPOUFlags.CmpflagHideInIecDebug) &&
                    cpou.CompiledCode != null && cpou.CompiledCode.Location != null)
                {
                    var codeLocation = cpou.CompiledCode;
                    if (codeLocation.Location.Area == _area.Index)
                    {
                        codeLocations.Add(new CodeLocation(codeLocation.Location.Area, codeLocation.Location.Offset, codeLocation.CodeSize));
                    }
                }
            }
            // Sorting by start offset lets CreateSection and ComputeNumBytesToTransfer walk the
            // area in one forward pass.
            codeLocations.Sort(delegate (CodeLocation x, CodeLocation y)
            {
                return x.OffsetCodeLocation.CompareTo(y.OffsetCodeLocation);
            });
            // Merges regions that touch. If next starts exactly where prev ends, next is removed
            // and its size added to prev, and i-- makes the loop compare the grown prev with its
            // new neighbour. For example, 0..9, 10..14 and 15..19 become one region 0..19, while a
            // region starting at 25 stays separate.
            for (int i = 0; i < codeLocations.Count - 1; i++)
            {
                var prev = codeLocations[i];
                var next = codeLocations[i + 1];
                if (next.OffsetCodeLocation - (prev.OffsetCodeLocation + prev.CodeSize) == 0)
                {
                    codeLocations.Remove(next);
                    prev.CodeSize += next.CodeSize;
                    i--;
                }
            }
            bCodeLocationKnown = true;
        }
	}
}
