// Stands in for the host framework's native export: it writes the objects of the nodes, with their own serialised values, through the archive into one file (or one file a subtree into the destination folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectCommands
{
	[TypeGuid("{5C0D2E61-7A3B-4E8C-9D17-0F1E2A3B4C5D}")]
	public class HostNativeXmlExportService : INativeXmlExportService2
	{
		public ErrorHandling ErrorHandling { get; set; }

		/// <summary>
		/// A node whose parent is exported too keeps its place under it; the others are written as top objects.
		/// </summary>
		public void Export(IEnumerable<IPSNode> nodes, string stDestination, bool bOneFilePerSubtree, Profile profile, string stProfileName, IArchiveReporter reporter)
		{
			List<IPSNode> exported = nodes.ToList();
			HashSet<Guid> guids = new HashSet<Guid>(exported.Select(n => n.ObjectGuid));
			IEnumerable<IGrouping<IPSNode, IPSNode>> files = exported.GroupBy(n => bOneFilePerSubtree ? TopOf(n, guids) : null);
			foreach (IGrouping<IPSNode, IPSNode> file in files)
			{
				HostProjectContents contents = new HostProjectContents { ProfileName = stProfileName };
				foreach (IPSNode node in file)
				{
					Guid parent = node.ParentNode != null && guids.Contains(node.ParentNode.ObjectGuid) ? node.ParentNode.ObjectGuid : Guid.Empty;
					contents.Objects.Add(new HostStoredObject { ObjectGuid = node.ObjectGuid, ParentObjectGuid = parent, Name = node.GetName(false), Object = node.GetObject(false) });
				}
				string stPath = file.Key == null ? stDestination : Path.Combine(stDestination, file.Key.GetName(false) + ".export");
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(stPath)));
				HostXmlArchiveWriter writer = new HostXmlArchiveWriter();
				writer.Initialize(stPath, System.Text.Encoding.UTF8);
				writer.Save(contents);
			}
		}

		private static IPSNode TopOf(IPSNode node, HashSet<Guid> guids)
		{
			while (node.ParentNode != null && guids.Contains(node.ParentNode.ObjectGuid))
				node = node.ParentNode;
			return node;
		}
	}
}
