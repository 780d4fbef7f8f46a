// Stands in for the host framework's POU compare view: it compares two versions of a POU by the viewer of its implementation that a part hands in (the declaration side is not shown).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuid("{0C7E4B92-5A13-4D68-B2F9-8E1D3A6C5F07}")]
	public class HostPOUEmbeddedDiffViewer : IPOUEmbeddedDiffViewer
	{
		public int LeftProjectHandle { get; private set; }

		public Guid LeftObjectGuid { get; private set; }

		public int RightProjectHandle { get; private set; }

		public Guid RightObjectGuid { get; private set; }

		public IEmbeddedDiffViewer ImplementationViewer { get; private set; }

		public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, IEmbeddedDiffViewer implementationViewer)
		{
			LeftProjectHandle = nLeftProjectHandle;
			LeftObjectGuid = leftObjectGuid;
			RightProjectHandle = nRightProjectHandle;
			RightObjectGuid = rightObjectGuid;
			ImplementationViewer = implementationViewer;
		}
	}
}
