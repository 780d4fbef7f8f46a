// Stands in for the host framework's PLCopenXML export objects: an object of the project with the objects below it.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public class HostPLCopenXMLExportObject : IPLCopenXMLExportObject
	{
		public HostPLCopenXMLExportObject(int nProjectHandle, Guid objectGuid, IPLCopenXMLExportObject parent)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
			Parent = parent;
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Children = objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).SubObjectGuids.Select(g => (IPLCopenXMLExportObject)new HostPLCopenXMLExportObject(nProjectHandle, g, this)).ToArray();
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }

		public IPLCopenXMLExportObject Parent { get; }

		public IPLCopenXMLExportObject[] Children { get; }

		/// <summary>
		/// An object below another one is written with it.
		/// </summary>
		public bool RequiresParentObject => false;

		public bool MarkedForExport { get; set; }
	}
}
