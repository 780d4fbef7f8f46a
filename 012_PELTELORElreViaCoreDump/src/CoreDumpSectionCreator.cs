using System;
using System.IO;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CoreDump
{
	/// <summary>
	/// Writes one section of a core dump; the table of contents takes its tag, offset, size and flags.
	/// </summary>
	internal abstract class CoreDumpSectionCreator
	{
		protected CoreDumpSectionCreator(TOC_TAGS tag)
		{
			Tag = tag;
		}

		internal TOC_TAGS Tag { get; }

		/// <summary>
		/// Where the section starts in the dump.
		/// </summary>
		internal long Offset { get; private set; }

		internal long Size { get; private set; }

		internal TocEntryFlags Flags { get; private set; }

		protected IProgressCallback ProgressCallback { get; private set; }

		/// <summary>
		/// Set when the user cancels; the section stops at the next check.
		/// </summary>
		internal bool AbortCreation { get; set; }

		protected string LocalizedTagName => Strings.ResourceManager.GetString(Tag.ToString()) ?? Tag.ToString();

		protected void SetSectionFlag(TocEntryFlags flag)
		{
			Flags |= flag;
		}

		/// <summary>
		/// False when the section has nothing to write or cannot be read; the dump then leaves it out.
		/// </summary>
		protected abstract bool CreateSection(BinaryWriter binWriter);

		/// <summary>
		/// Writes the section at the writer's position.
		/// </summary>
		internal bool Create(BinaryWriter binWriter, IProgressCallback progress)
		{
			ProgressCallback = progress;
			Offset = binWriter.BaseStream.Position;
			Flags = TocEntryFlags.None;
			bool bCreated = CreateSection(binWriter);
			binWriter.Flush();
			Size = binWriter.BaseStream.Position - Offset;
			return bCreated;
		}
	}
}
