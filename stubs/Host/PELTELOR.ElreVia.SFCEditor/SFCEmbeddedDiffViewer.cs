// Stands in for the SFC graphical editor's embedded diff viewer (the editor and its renderer are not in the repository): it pairs the elements
// of the two versions of a chart and lays out the cells of both sides through the comparing cell layouter, without drawing them.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCEditor
{
	public class SFCEmbeddedDiffViewer : IEmbeddedDiffViewer
	{
		public SFCGfxAdapter LeftCells { get; } = new SFCGfxAdapter();

		public SFCGfxAdapter RightCells { get; } = new SFCGfxAdapter();

		/// <summary>
		/// The top-level elements of the two charts are paired where they are equal (a longest common run); an element of the left chart only is
		/// added, one of the right chart only deleted. The left chart's first pass gives the heights that both sides are aligned to.
		/// </summary>
		public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties)
		{
			ISFCImplementationObject left = GetChart(nLeftProjectHandle, leftObjectGuid);
			ISFCImplementationObject right = GetChart(nRightProjectHandle, rightObjectGuid);
			IDiffComparer comparer = new SFCElementsComparer();
			int nLeft = left.Root.ElementCount, nRight = right.Root.ElementCount;
			int[,] common = new int[nLeft + 1, nRight + 1];
			for (int i = nLeft - 1; i >= 0; i--)
				for (int j = nRight - 1; j >= 0; j--)
					common[i, j] = comparer.Equals(left.Root.GetElement(i), right.Root.GetElement(j), bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties)
						? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);
			SFCDiff diff = new SFCDiff();
			for (int i = 0, j = 0; i < nLeft || j < nRight; )
			{
				if (i < nLeft && j < nRight && comparer.Equals(left.Root.GetElement(i), right.Root.GetElement(j), bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties))
				{
					foreach (var pair in WithParts(left.Root.GetElement(i++)).Zip(WithParts(right.Root.GetElement(j++)), (l, r) => new { l, r }))
						diff.Add(pair.l, pair.r, DiffState.Equal, AcceptState.Off);
				}
				else if (j == nRight || (i < nLeft && common[i + 1, j] >= common[i, j + 1]))
				{
					foreach (ISFCElement element in WithParts(left.Root.GetElement(i++)))
						diff.Add(element, null, DiffState.Added, AcceptState.Off);
				}
				else
				{
					foreach (ISFCElement element in WithParts(right.Root.GetElement(j++)))
						diff.Add(null, element, DiffState.Deleted, AcceptState.Off);
				}
			}
			LDictionary<int, HeightInfo> heights = Layout(nLeftProjectHandle, leftObjectGuid, left, diff, true, null, new SFCGfxAdapter());
			Layout(nLeftProjectHandle, leftObjectGuid, left, diff, true, heights, LeftCells);
			Layout(nRightProjectHandle, rightObjectGuid, right, diff, false, heights, RightCells);
		}

		private static ISFCImplementationObject GetChart(int nProjectHandle, Guid objectGuid)
		{
			IMetaObject metaObject = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(nProjectHandle, objectGuid);
			return (ISFCImplementationObject)((IPOUObject)metaObject.Object).Implementation;
		}

		/// <summary>
		/// The element with the elements the layouter visits below it: a step's action associations, a branch's segments.
		/// </summary>
		private static IEnumerable<ISFCElement> WithParts(ISFCElement element)
		{
			yield return element;
			ISFCStep step = element as ISFCStep;
			for (int i = 0; step != null && i < step.ActionCount; i++)
				yield return step.GetActionAssociation(i);
			ISFCBranch branch = element as ISFCBranch;
			for (int i = 0; branch != null && i < branch.SegmentCount; i++)
				for (int j = 0; j < branch.GetSegment(i).ElementCount; j++)
					foreach (ISFCElement part in WithParts(branch.GetSegment(i).GetElement(j)))
						yield return part;
		}

		private static LDictionary<int, HeightInfo> Layout(int nProjectHandle, Guid objectGuid, ISFCImplementationObject sfc, SFCDiff diff, bool bLeft, LDictionary<int, HeightInfo> heights, SFCGfxAdapter adapter)
		{
			SFCComparisingCellLayouter layouter = new SFCComparisingCellLayouter(nProjectHandle, objectGuid, adapter, default(OnlineState), true, false, true, diff, bLeft, heights);
			((ISFCElementVisitor)layouter).VisitSegment(sfc.Root);
			return layouter.Heights;
		}
	}
}
