// Stands in for the host framework's project file contents: the profile name, the active application, every object of the project with its place and the auxiliary file entries, written
// and read through the archive.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
	public class HostProjectContents : GenericObject2
	{
		[DefaultSerialization("ProfileName")]
		public string ProfileName { get; set; }

		[DefaultSerialization("ActiveApplication")]
		public Guid ActiveApplication { get; set; }

		[DefaultSerialization("Objects")]
		public List<HostStoredObject> Objects { get; set; } = new List<HostStoredObject>();

		/// <summary>
		/// The auxiliary file entries of the project, by name, their contents in base64.
		/// </summary>
		[DefaultSerialization("AuxiliaryFiles")]
		public Dictionary<string, string> AuxiliaryFiles { get; set; } = new Dictionary<string, string>();

		/// <summary>
		/// The objects of the project, parents before their children, in the order of the children.
		/// </summary>
		public static HostProjectContents Of(int nProjectHandle, string stProfileName)
		{
			HostObjectManager objectMgr = (HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			HostProjectContents contents = new HostProjectContents { ProfileName = stProfileName };
			Queue<Guid> guids = new Queue<Guid>(objectMgr.TopObjectsOf(nProjectHandle));
			while (guids.Count > 0)
			{
				IMetaObject meta = objectMgr.GetObjectToRead(nProjectHandle, guids.Dequeue());
				contents.Objects.Add(new HostStoredObject { ObjectGuid = meta.ObjectGuid, ParentObjectGuid = meta.ParentObjectGuid, Name = meta.Name, Object = meta.Object });
				foreach (Guid child in meta.SubObjectGuids)
					guids.Enqueue(child);
			}
			foreach (KeyValuePair<string, byte[]> entry in objectMgr.AuxiliaryFileEntriesOf(nProjectHandle))
				contents.AuxiliaryFiles[entry.Key] = Convert.ToBase64String(entry.Value);
			return contents;
		}

		/// <summary>
		/// Adds the objects that could be read to the project.
		/// </summary>
		public void AddTo(int nProjectHandle)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			foreach (HostStoredObject stored in Objects.Where(stored => stored.Object != null))
				objectMgr.AddObject(nProjectHandle, stored.ParentObjectGuid, stored.ObjectGuid, stored.Object, stored.Name, -1);
			foreach (KeyValuePair<string, string> entry in AuxiliaryFiles ?? new Dictionary<string, string>())
				objectMgr.PutAuxiliaryFileEntry(nProjectHandle, entry.Key, new System.IO.MemoryStream(Convert.FromBase64String(entry.Value)));
		}
	}
}
