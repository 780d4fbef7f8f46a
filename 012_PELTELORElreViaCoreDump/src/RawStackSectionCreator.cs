/*
 * Writes the raw stack memory behind an application's call stack as a core dump section. The frame
 * count comes first, then for each frame the running end offset of its data and its pointer, 4 or
 * 8 bytes by the target's pointer size. All frame data follows back to back. A partial read still
 * writes the section but flags it incomplete.
 */
using System;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CoreDump
{
	internal class RawStackSectionCreator : CoreDumpSectionCreator
	{
		private Guid _appGuid;
		private readonly StackDataLoader _dataLoader;
		private readonly ICompileContext10 _comcon;

		public RawStackSectionCreator(TOC_TAGS tag, Guid appGuid) : base(tag)
		{
			_appGuid = appGuid;
			_comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(_appGuid) as ICompileContext10;
			// Needs a compile context for the pointer size; without one the section is skipped.
			_dataLoader = _comcon != null ? new StackDataLoader(_appGuid, _comcon.PointerSize) : null;
		}

		protected override bool CreateSection(BinaryWriter binWriter)
        {
			var app = APEnvironment.OnlineMgr.GetApplication(_appGuid);
			if (app == null || _dataLoader == null)
			{
				return false;
			}

			bool isIncomplete;
			if (!_dataLoader.ReadStackValues(app.CallStack, out RawStackFrame[] frames, out isIncomplete))
			{
				return false;
			}

			binWriter.Write(frames.Length);
			// Running total of frame sizes: frames of 16 and 32 bytes give 16 and 48, the end of
			// each frame within the data block that follows.
			uint offset = 0;
			foreach (var frame in frames)
			{
				offset += frame.Size;
				binWriter.Write(offset);
				if (_comcon.PointerSize == 4)
				{
					binWriter.Write(Convert.ToUInt32(frame.Pointer));
				}
				else
				{
					binWriter.Write(Convert.ToUInt64(frame.Pointer));
				}
			}
			foreach (var frame in frames)
			{
				binWriter.Write(frame.Data);
			}

			if (isIncomplete)
			{
				SetSectionFlag(TocEntryFlags.Incomplete);
			}

			return true;
		}
	}
}
