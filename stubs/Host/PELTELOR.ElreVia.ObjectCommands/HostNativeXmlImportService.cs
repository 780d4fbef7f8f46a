// Stands in for the host framework's native import: it reads the objects that the native export wrote and adds those the filter keeps and the project lacks, under their exported parent (else under the node or at the top).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ObjectCommands
{
	[TypeGuid("{6D1E3F72-8B4C-4F9D-AE28-1F2E3A4B5C6E}")]
	public class HostNativeXmlImportService : INativeXmlImportService2
	{
		public ErrorHandling ErrorHandling { get; set; }

		public NativeImportResult Import(int nProjectHandle, IEnumerable<string> filenames, EntryFilter filter, INativeImportProgressReporter reporter)
		{
			return Import(nProjectHandle, Guid.Empty, filenames, filter);
		}

		public NativeImportResult Import(IPSNode parentNode, IEnumerable<string> filenames, EntryFilter filter, INativeImportProgressReporter reporter)
		{
			return Import(parentNode.ProjectHandle, parentNode.ObjectGuid, filenames, filter);
		}

		/// <summary>
		/// ok when objects were added, skipped when the filter left some out, no_changes when the project held them all.
		/// </summary>
		private static NativeImportResult Import(int nProjectHandle, Guid parentGuid, IEnumerable<string> filenames, EntryFilter filter)
		{
			HostObjectManager objectMgr = (HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			bool bAdded = false, bSkipped = false;
			foreach (string stFile in filenames)
			{
				HostXmlArchiveReader reader = new HostXmlArchiveReader();
				reader.Initialize(stFile);
				HostProjectContents contents = (HostProjectContents)reader.Load();
				Entry[] entries = contents.Objects.Where(o => o.Object != null && !objectMgr.ExistsObject(nProjectHandle, o.ObjectGuid))
					.Select(o => new Entry(new HostMetaObject(objectMgr, nProjectHandle, o.ObjectGuid, o.ParentObjectGuid, o.Name, o.Object, false))).ToArray();
				ISVObjectStreamEntry[] kept = filter != null ? filter(entries) : entries;
				bSkipped |= kept.Length < entries.Length;
				foreach (ISVObjectStreamEntry entry in kept)
				{
					Guid parent = objectMgr.ExistsObject(nProjectHandle, entry.MetaObject.ParentObjectGuid) ? entry.MetaObject.ParentObjectGuid : parentGuid;
					objectMgr.AddObject(nProjectHandle, parent, entry.MetaObject.ObjectGuid, entry.Object, entry.MetaObject.Name, -1);
					bAdded = true;
				}
			}
			return bSkipped ? NativeImportResult.skipped : bAdded ? NativeImportResult.ok : NativeImportResult.no_changes;
		}

		private class Entry : ISVObjectStreamEntry
		{
			public Entry(IMetaObject metaObject)
			{
				MetaObject = metaObject;
			}

			public IMetaObject MetaObject { get; }

			public IObject Object => MetaObject.Object;

			public object[] Path => new object[] { MetaObject.Name };
		}
	}
}
