// Stands in for the host framework's core-dump driver and its command ("online coredump <file>"): on the logged-in active application it writes a core
// dump through the core-dump plug-in's section creators and reads its table of contents back through the plug-in's reader, reporting each section.
// The file layout is the stand-in's own: a byte each for the byte order of the metadata and of the native data (0: Intel), the offset of the table of
// contents (8 bytes), the sections, then the table of contents (the number of entries; per entry tag, offset, size and flags).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	[TypeGuid("{c9fba91b-c7da-4598-a4d3-1c78eb11a262}")]
	public class HostCoreDumpCommand : ICommand
	{
		/// <summary>
		/// The project menu's category.
		/// </summary>
		public Guid Category => new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

		public string Name => "Core dump";

		public string Description => "Writes a core dump of the logged-in active application";

		public string ToolTipText => Name;

		public Icon SmallIcon => null;

		public Icon LargeIcon => null;

		public bool Enabled => ActiveApplication?.IsLoggedIn == true;

		public string[] BatchCommand => new[] { "online", "coredump" };

		/// <summary>
		/// The one argument is the dump file's path. The sections are the call stack, the device log, each memory area of the application's last
		/// build, the properties monitored by call and the raw stack; a section that has nothing to write is left out.
		/// </summary>
		public void ExecuteBatch(params string[] arguments)
		{
			if (arguments.Length < 1)
				throw new BatchTooFewArgumentsException(BatchCommand, arguments.Length, 1);
			if (arguments.Length > 1)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 1);
			IOnlineApplication application = ActiveApplication;
			if (application == null || !application.IsLoggedIn)
				throw new BatchExecutionException(BatchCommand, "The active application is not logged in.");
			Guid appGuid = application.ApplicationGuid;
			HostCompileContext compileContext = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().GetCompileContext(appGuid) as HostCompileContext;
			if (compileContext == null)
				throw new BatchExecutionException(BatchCommand, "The active application has not been built.");
			List<CoreDumpSectionCreator> creators = new List<CoreDumpSectionCreator>
			{
				new CallstackSectionCreator(TOC_TAGS.TAG_CALLSTACK, appGuid),
				new DeviceLogSectionCreator(TOC_TAGS.TAG_DEVICELOG, appGuid)
			};
			foreach (IArea2 area in compileContext.Areas)
				creators.Add(new MemoryAreaSectionCreator(TOC_TAGS.TAG_MEMORYAREA, area, appGuid));
			creators.Add(new MonitoringCallSectionCreator(TOC_TAGS.TAG_MONITORINGCALL, appGuid));
			creators.Add(new RawStackSectionCreator(TOC_TAGS.TAG_RAWSTACK, appGuid));
			Write(arguments[0], creators);
			IMessageService messageService = ComponentManager.Singleton.GetSystemInstance<IEngine>().MessageService;
			foreach (string stSection in Read(arguments[0]))
				messageService.Information(stSection);
		}

		private static void Write(string stPath, List<CoreDumpSectionCreator> creators)
		{
			using (BinaryWriter writer = new BinaryWriter(File.Create(stPath)))
			{
				writer.Write((byte)0);
				writer.Write((byte)0);
				writer.Write(0UL);
				List<CoreDumpSectionCreator> created = new List<CoreDumpSectionCreator>();
				HostProgressCallback progress = new HostProgressCallback();
				foreach (CoreDumpSectionCreator creator in creators)
				{
					long start = writer.BaseStream.Position;
					if (creator.Create(writer, progress))
						created.Add(creator);
					else
						writer.BaseStream.SetLength(writer.BaseStream.Position = start);
				}
				long tocOffset = writer.BaseStream.Position;
				writer.Write(created.Count);
				foreach (CoreDumpSectionCreator creator in created)
				{
					writer.Write((uint)creator.Tag);
					writer.Write((ulong)creator.Offset);
					writer.Write((ulong)creator.Size);
					writer.Write((uint)creator.Flags);
				}
				writer.Seek(2, SeekOrigin.Begin);
				writer.Write((ulong)tocOffset);
			}
		}

		/// <summary>
		/// Each section of the table of contents as "tag offset size flags".
		/// </summary>
		private static IEnumerable<string> Read(string stPath)
		{
			List<string> sections = new List<string>();
			using (BinaryReader binReader = new BinaryReader(File.OpenRead(stPath)))
			{
				bool bMetadataMotorola = binReader.ReadByte() != 0;
				SwappingBinaryReader reader = new SwappingBinaryReader(binReader, bMetadataMotorola, binReader.ReadByte() != 0);
				reader.Position = (long)reader.MetaReadUInt64();
				int nCount = reader.MetaReadInt32();
				for (int i = 0; i < nCount; i++)
					sections.Add(string.Format("{0} {1} {2} {3}", (TOC_TAGS)reader.MetaReadUInt32(), reader.MetaReadUInt64(), reader.MetaReadUInt64(), (TocEntryFlags)reader.MetaReadUInt32()));
			}
			return sections;
		}

		public bool IsVisible(bool bContextMenu) => !bContextMenu;

		public void AddedToUI()
		{
		}

		public void RemovedFromUI()
		{
		}

		private static IOnlineApplication ActiveApplication
		{
			get
			{
				IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
				return project == null || project.ActiveApplication == Guid.Empty ? null : ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetApplication(project.ActiveApplication);
			}
		}
	}
}
